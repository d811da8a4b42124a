// Stand-in for the host platform's SDK: licences. This host has no activated licence for any plug-in; the reserved
// licence manager gives back only what a plug-in itself saved in it (kept in the stand-in's configuration file).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using VideoOS.Platform.Config;

namespace VideoOS.Platform.License
{
	public class LicenseInformation
	{
		public Guid PluginId { get; set; }
		public int Counter { get; set; }
		public string CustomData { get; set; }
		public string LicenseType { get; set; }
		public string Name { get; set; }
		public DateTime Expire { get; set; }
		public bool TrialMode { get; set; }
		public Collection<LicenseItem> ItemIdentifications { get; set; }

		public LicenseInformation Clone()
		{
			return (LicenseInformation)MemberwiseClone();
		}
	}

	public class LicenseItem
	{
	}

	public class LicenseManager
	{
		internal LicenseManager()
		{
		}

		public ReservedLicenseManager ReservedLicenseManager { get; } = new ReservedLicenseManager();

		/// <summary>The activated licence: there is none in this host, for anyone.</summary>
		public LicenseInformation GetLicense(Guid pluginId, string licenseType)
		{
			return null;
		}
	}

	public class ReservedLicenseManager
	{
		internal ReservedLicenseManager()
		{
		}

		/// <summary>What the plug-in last saved under its id and licence type, or null.</summary>
		public LicenseInformation GetLicenseInformation(Guid pluginId, string licenseType)
		{
			XElement e = ConfigurationStore.Read(root => Find(root, pluginId, licenseType));
			if (e == null)
				return null;
			return new LicenseInformation
			{
				PluginId = pluginId,
				LicenseType = licenseType,
				Name = (string)e.Attribute("Name"),
				CustomData = (string)e.Attribute("CustomData"),
				Counter = (int)e.Attribute("Counter"),
				Expire = (DateTime)e.Attribute("Expire"),
				TrialMode = (bool)e.Attribute("TrialMode"),
				ItemIdentifications = new Collection<LicenseItem>()
			};
		}

		public void SaveLicenseInformation(LicenseInformation license)
		{
			ConfigurationStore.Change(root =>
			{
				XElement stored = Find(root, license.PluginId, license.LicenseType);
				if (stored != null)
					stored.Remove();
				root.Add(new XElement("License",
					new XAttribute("PluginId", license.PluginId),
					new XAttribute("LicenseType", license.LicenseType),
					license.Name == null ? null : new XAttribute("Name", license.Name),
					license.CustomData == null ? null : new XAttribute("CustomData", license.CustomData),
					new XAttribute("Counter", license.Counter),
					new XAttribute("Expire", license.Expire),
					new XAttribute("TrialMode", license.TrialMode)));
			});
		}

		static XElement Find(XElement root, Guid pluginId, string licenseType)
		{
			return root.Elements("License").FirstOrDefault(e => (Guid)e.Attribute("PluginId") == pluginId && (string)e.Attribute("LicenseType") == licenseType);
		}
	}
}
