// Stand-in for the host platform's SDK: item configurations (plug-in items and the host's own cameras and trigger
// events), kept in the stand-in's configuration file (see ConfigurationStore.cs). Saving or deleting an item
// posts MessageId.Server.ConfigurationChangedIndication with the item's FQID to the registered receivers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using VideoOS.Platform.Config;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
	/// <summary>Identifies an item: its own id, its parent's id (Guid.Empty at the top) and its kind.</summary>
	public class FQID
	{
		public FQID(Guid parentId, Guid objectId, Guid kind)
		{
			ParentId = parentId;
			ObjectId = objectId;
			Kind = kind;
		}

		public Guid ParentId { get; }
		public Guid ObjectId { get; }
		public Guid Kind { get; }
	}

	/// <summary>Kinds of the host's own items.</summary>
	public static class Kind
	{
		public static readonly Guid Camera = new Guid("611d1a01-9572-49e5-bafb-f2a1454d6ddb");
		public static readonly Guid TriggerEvent = new Guid("5059fbba-1715-4182-9843-0679b71b7069");
	}

	public class Item
	{
		public Item(FQID fqid, string name)
		{
			FQID = fqid;
			Name = name;
		}

		public FQID FQID { get; }
		public string Name { get; set; }
		public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

		/// <summary>The stored items whose parent is this item.</summary>
		public List<Item> GetChildren()
		{
			return Configuration.Instance.GetChildren(FQID.ObjectId);
		}
	}

	/// <summary>
	/// File format, one element per item under the root &lt;Configuration&gt;:
	/// &lt;Item PluginId="guid" Kind="Camera|TriggerEvent|guid" ParentId="guid" ObjectId="guid" Name="text"&gt;
	/// &lt;Property Key="k" Value="v"/&gt;...&lt;/Item&gt;. PluginId and ParentId may be left out (Guid.Empty): the
	/// host's cameras and trigger events are written that way.
	/// </summary>
	public class Configuration
	{
		public static Configuration Instance { get; } = new Configuration();

		public void SaveItemConfiguration(Guid pluginId, Item item)
		{
			ConfigurationStore.Change(root =>
			{
				XElement element = new XElement("Item",
					new XAttribute("PluginId", pluginId),
					new XAttribute("Kind", KindText(item.FQID.Kind)),
					new XAttribute("ParentId", item.FQID.ParentId),
					new XAttribute("ObjectId", item.FQID.ObjectId),
					new XAttribute("Name", item.Name ?? ""),
					item.Properties.Select(p => new XElement("Property", new XAttribute("Key", p.Key), p.Value == null ? null : new XAttribute("Value", p.Value))));
				XElement stored = Find(root, item.FQID.ObjectId);
				if (stored != null)
					stored.ReplaceWith(element);
				else
					root.Add(element);
			});
			PostChanged(item.FQID);
		}

		/// <summary>Deletes the item with all items below it.</summary>
		public void DeleteItemConfiguration(Guid pluginId, Item item)
		{
			ConfigurationStore.Change(root => Delete(root, item.FQID.ObjectId));
			PostChanged(item.FQID);
		}

		/// <summary>The plug-in's items of a kind, below the given parent (null: wherever they are).</summary>
		public List<Item> GetItemConfigurations(Guid pluginId, Item parentItem, Guid kind)
		{
			return Read(e => PluginId(e) == pluginId && KindOf(e) == kind && (parentItem == null || ParentId(e) == parentItem.FQID.ObjectId));
		}

		/// <summary>The plug-in's item of that kind and id, or null.</summary>
		public Item GetItemConfiguration(Guid pluginId, Guid kind, Guid objectId)
		{
			return Read(e => PluginId(e) == pluginId && KindOf(e) == kind && ObjectId(e) == objectId).FirstOrDefault();
		}

		/// <summary>Every stored item of a kind, e.g. Kind.Camera or Kind.TriggerEvent for the host's own items.</summary>
		public List<Item> GetItemsByKind(Guid kind)
		{
			return Read(e => KindOf(e) == kind);
		}

		internal List<Item> GetChildren(Guid objectId)
		{
			return Read(e => ParentId(e) == objectId);
		}

		static List<Item> Read(Func<XElement, bool> match)
		{
			return ConfigurationStore.Read(root => root.Elements("Item").Where(match).Select(ToItem).ToList());
		}

		static Item ToItem(XElement e)
		{
			Item item = new Item(new FQID(ParentId(e), ObjectId(e), KindOf(e)), (string)e.Attribute("Name"));
			foreach (XElement property in e.Elements("Property"))
				item.Properties[(string)property.Attribute("Key")] = (string)property.Attribute("Value");
			return item;
		}

		static void Delete(XElement root, Guid objectId)
		{
			foreach (XElement child in root.Elements("Item").Where(e => ParentId(e) == objectId).ToList())
				Delete(root, ObjectId(child));
			XElement stored = Find(root, objectId);
			if (stored != null)
				stored.Remove();
		}

		static void PostChanged(FQID fqid)
		{
			EnvironmentManager.Instance.PostMessage(new Message(MessageId.Server.ConfigurationChangedIndication) { RelatedFQID = fqid });
		}

		static XElement Find(XElement root, Guid objectId)
		{
			return root.Elements("Item").FirstOrDefault(e => ObjectId(e) == objectId);
		}

		static Guid PluginId(XElement e)
		{
			return (Guid?)e.Attribute("PluginId") ?? Guid.Empty;
		}

		static Guid ParentId(XElement e)
		{
			return (Guid?)e.Attribute("ParentId") ?? Guid.Empty;
		}

		static Guid ObjectId(XElement e)
		{
			return (Guid)e.Attribute("ObjectId");
		}

		// The host's kinds are written by name (Camera, TriggerEvent), every other kind as its Guid.
		static Guid KindOf(XElement e)
		{
			string text = (string)e.Attribute("Kind");
			Guid kind;
			return Guid.TryParse(text, out kind) ? kind : (Guid)typeof(Kind).GetField(text).GetValue(null);
		}

		static string KindText(Guid kind)
		{
			var field = typeof(Kind).GetFields().FirstOrDefault(f => (Guid)f.GetValue(null) == kind);
			return field != null ? field.Name : kind.ToString();
		}
	}
}
