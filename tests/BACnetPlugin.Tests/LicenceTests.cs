using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VideoOS.CustomDevelopment.BACnetPlugin;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.License;
using Xunit;
using Message = VideoOS.Platform.Messaging.Message;

namespace BACnetPlugin.Tests
{
	/// <summary>
	/// The plug-in's licence state lives in the process, so each start of the plug-in here runs in a fresh
	/// application domain on a configuration folder of its own, as a restarted host would.
	/// </summary>
	[Collection("Host")]
	public class LicenceTests
	{
		static readonly string LicenceType = (string)typeof(BACnetDefinition).GetField("BACnetLicenseId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

		readonly Host host;

		public LicenceTests(Host host)
		{
			this.host = host;
		}

		/// <summary>One start of the plug-in in a host process of its own.</summary>
		public class Start : MarshalByRefObject
		{
			BACnetDefinition definition;

			public void Folder(string folder)
			{
				Environment.SetEnvironmentVariable("VIDEOOS_PLATFORM_DIR", folder);
			}

			/// <summary>The licence the plug-in requests: trial mode and expiry.</summary>
			public Tuple<bool, DateTime, int> Request()
			{
				LicenseInformation licence = new BACnetDefinition().PluginLicenseRequest.Single();
				return Tuple.Create(licence.TrialMode, licence.Expire, licence.Counter);
			}

			/// <summary>What the plug-in saved as its trial in an earlier start, now past its expiry.</summary>
			public void ExpiredTrial(DateTime expire)
			{
				EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.SaveLicenseInformation(new LicenseInformation
				{
					PluginId = Host.PluginId, LicenseType = LicenceType, Counter = 1, Expire = expire, TrialMode = true
				});
			}

			/// <summary>Starts the device server with the given instance number, as the host's service does.</summary>
			public void DeviceServer(int instance)
			{
				definition = new BACnetDefinition();
				definition.Init();
				Host.SaveOptions(definition, DialogResult.OK, "numericUpDownInstanceNumber", instance);
				definition.BackgroundPlugins.Single(p => p.GetType().Name == "BACnetDeviceBackgroundPlugin").Init();
				EnvironmentManager.Instance.PostMessage(new Message(VideoOS.Platform.Messaging.MessageId.System.SystemConfigurationChangedIndication));
			}
		}

		static T InDomain<T>(string folder, Func<Start, T> run)
		{
			string saved = Environment.GetEnvironmentVariable("VIDEOOS_PLATFORM_DIR");
			AppDomainSetup setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(Start).Assembly.Location) };
			AppDomain domain = AppDomain.CreateDomain("host", null, setup);
			try
			{
				Start start = (Start)domain.CreateInstanceAndUnwrap(typeof(Start).Assembly.FullName, typeof(Start).FullName);
				start.Folder(folder);
				return run(start);
			}
			finally
			{
				AppDomain.Unload(domain);
				Environment.SetEnvironmentVariable("VIDEOOS_PLATFORM_DIR", saved);
			}
		}

		[Fact]
		public void WithoutHostLicenceTheTrialKeepsItsFirstExpiryAcrossRestarts()
		{
			string folder = Host.NewFolder();
			var first = InDomain(folder, s => s.Request());
			Assert.True(first.Item1);
			Assert.Equal(1, first.Item3);
			Assert.InRange(first.Item2, DateTime.UtcNow.AddDays(30).AddMinutes(-1), DateTime.UtcNow.AddDays(30));

			var restarted = InDomain(folder, s => s.Request());
			Host.Delete(folder);
			Assert.Equal(first.Item2, restarted.Item2);
		}

		[Fact]
		public void ExpiredTrialKeepsTheDeviceServerSilent()
		{
			string folder = Host.NewFolder();
			DateTime expire = DateTime.UtcNow.AddDays(-1);
			bool answered = InDomain(folder, s =>
			{
				s.ExpiredTrial(expire);
				Assert.Equal(expire, s.Request().Item2);
				s.DeviceServer(4321);
				string log = Path.Combine(folder, "platform.log");
				Assert.True(Host.Pump(() => File.Exists(log) && File.ReadAllText(log).Contains("License is expired. No functionality until valid license is acquired!"), 20000));
				using (TestClient client = new TestClient(host.HolderUri))
					return client.Find(4321, 2000) != null;
			});
			Host.Delete(folder);
			Assert.False(answered);
		}
	}
}
