// Stand-in for the host platform's SDK: the host's configuration storage, here one XML file in the folder that the
// environment variable VIDEOOS_PLATFORM_DIR names (default: <temp>/VideoOS.Platform). The file is read on every
// access, so what a plug-in saved survives a restart and is shared by processes that use the same folder.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace VideoOS.Platform.Config
{
	internal static class ConfigurationStore
	{
		internal const string FolderVariable = "VIDEOOS_PLATFORM_DIR";
		static readonly object _lock = new object();

		internal static string Folder
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable(FolderVariable);
				return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "VideoOS.Platform") : folder;
			}
		}

		static string FilePath
		{
			get { return Path.Combine(Folder, "configuration.xml"); }
		}

		static XElement Load()
		{
			return File.Exists(FilePath) ? XElement.Load(FilePath) : new XElement("Configuration");
		}

		internal static T Read<T>(Func<XElement, T> read)
		{
			lock (_lock)
				return read(Load());
		}

		internal static void Change(Action<XElement> change)
		{
			lock (_lock)
			{
				XElement root = Load();
				change(root);
				Directory.CreateDirectory(Folder);
				string temp = FilePath + ".tmp";
				root.Save(temp);
				if (File.Exists(FilePath))
					File.Replace(temp, FilePath, null);
				else
					File.Move(temp, FilePath);
			}
		}

		// Options XML of a tools-options plug-in, kept per plug-in id, shared or private to the user.
		static XElement FindOptions(XElement root, Guid id, bool userPrivate)
		{
			return root.Elements("Options").FirstOrDefault(e => (Guid)e.Attribute("Id") == id && (bool)e.Attribute("Private") == userPrivate);
		}

		internal static XmlNode LoadOptions(Guid id, bool userPrivate)
		{
			XElement options = Read(root => FindOptions(root, id, userPrivate));
			if (options == null || options.Elements().FirstOrDefault() == null)
				return null;
			XmlDocument document = new XmlDocument();
			document.LoadXml(options.Elements().First().ToString());
			return document.DocumentElement;
		}

		internal static void SaveOptions(Guid id, XmlNode node, bool userPrivate)
		{
			Change(root =>
			{
				XElement options = FindOptions(root, id, userPrivate);
				if (options != null)
					options.Remove();
				root.Add(new XElement("Options", new XAttribute("Id", id), new XAttribute("Private", userPrivate), XElement.Parse(node.OuterXml)));
			});
		}
	}
}
