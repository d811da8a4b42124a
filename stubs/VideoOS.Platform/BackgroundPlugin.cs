// Stand-in for the host platform's SDK: the base of a plug-in part that runs without UI in the environments it
// names (Init at start, Close at stop).
using System;
using System.Collections.Generic;
using System.Xml;
using VideoOS.Platform.Config;

namespace VideoOS.Platform.Background
{
	public abstract class BackgroundPlugin
	{
		public abstract Guid Id { get; }
		public abstract string Name { get; }
		public abstract void Init();
		public abstract void Close();
		public abstract List<EnvironmentType> TargetEnvironments { get; }

		/// <summary>The shared options XML that the tools-options plug-in with that id saved, or null.</summary>
		protected XmlNode LoadSettingsXml(Guid toolsOptionsDialogPluginId)
		{
			return ConfigurationStore.LoadOptions(toolsOptionsDialogPluginId, false);
		}
	}
}
