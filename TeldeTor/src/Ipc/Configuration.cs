using System;

namespace TeldeTor.Ipc
{
	/// <summary> Where the holder process listens. </summary>
	static class Configuration
	{
		/// <summary> Name of the setting (environment variable, else appSettings key) that holds the holder's URI. </summary>
		public const string SettingName = "TELDETOR_HOLDER_URI";

		const string Fallback = "tcp://127.0.0.1:47808";

		public static Uri DefaultUri
		{
			get {
				string s = Environment.GetEnvironmentVariable(SettingName);
				if (string.IsNullOrEmpty(s))
					s = System.Configuration.ConfigurationManager.AppSettings[SettingName];
				return new Uri(string.IsNullOrEmpty(s) ? Fallback : s);
			}
		}
	}
}
