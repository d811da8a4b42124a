// Stand-in for the host platform's SDK: the administration side of a plug-in - tree nodes with their item managers
// (item pages, add, delete, reports, event definitions) and the tools-options pages with their stored options XML.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using VideoOS.Platform.Config;
using VideoOS.Platform.Data;

namespace VideoOS.Platform.Admin
{
	public enum OperationalState
	{
		Ok
	}

	/// <summary>A node of the host's tree: the items of one kind, handled by an item manager, with child nodes.</summary>
	public class ItemNode
	{
		public ItemNode(Guid kind, string name, Image image, string namePlural, Image imagePlural, ItemManager itemManager, List<ItemNode> children)
		{
			Kind = kind;
			Name = name;
			Image = image;
			NamePlural = namePlural;
			ImagePlural = imagePlural;
			ItemManager = itemManager;
			Children = children;
		}

		public Guid Kind { get; }
		public string Name { get; }
		public Image Image { get; }
		public string NamePlural { get; }
		public Image ImagePlural { get; }
		public ItemManager ItemManager { get; }
		public List<ItemNode> Children { get; }
	}

	public abstract class ItemManager
	{
		/// <summary>The item shown on the detail page.</summary>
		protected Item CurrentItem { get; set; }

		/// <summary>Raised by NotifyUserChanged: the user changed the detail page, the host enables Save.</summary>
		public event EventHandler UserChanged;

		protected void NotifyUserChanged()
		{
			EventHandler handler = UserChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public abstract void Init();
		public abstract void Close();
		public abstract UserControl GenerateDetailUserControl();
		public abstract Dictionary<string, string> GetConfigurationReportProperties(Item item);
		public abstract void ReleaseUserControl();
		public abstract void ClearUserControl();
		public abstract void FillUserControl(Item item);
		public abstract UserControl GenerateAddUserControl(Item parentItem, FQID suggestedFQID);
		public abstract bool ValidateAddUserControl(UserControl addUserControl);
		public abstract string GetItemName();
		public abstract void SetItemName(string name);
		public abstract bool ValidateAndSaveUserControl();
		public abstract Item CreateItem(Item parentItem, FQID suggestedFQID);
		public abstract Item CreateItem(Item parentItem, FQID suggestedFQID, UserControl addUserControl);
		public abstract void DeleteItem(Item item);
		public abstract List<Item> GetItems();
		public abstract List<Item> GetItems(Item parentItem);
		public abstract Item GetItem(FQID fqid);
		public abstract Collection<EventGroup> GetKnownEventGroups(CultureInfo culture);
		public abstract Collection<EventType> GetKnownEventTypes(CultureInfo culture);
		public abstract OperationalState GetOperationalState(Item item);
		public abstract bool IsContextMenuValid(string command);
	}

	public class ToolsOptionsDialogUserControl : UserControl
	{
	}

	/// <summary>A page of the host's Tools > Options dialog; its options are kept as XML under its Id.</summary>
	public abstract class ToolsOptionsDialogPlugin
	{
		public abstract Guid Id { get; }
		public abstract string Name { get; }
		public abstract bool OptionsEnabled { get; }
		public abstract void Init();
		public abstract void Close();
		public abstract Dictionary<Guid, string> GetConfigurationReportSections();
		public abstract Dictionary<string, string> GetConfigurationReportProperties(Guid sectionId);
		public abstract ToolsOptionsDialogUserControl GenerateUserControl();
		/// <summary>Called when the user presses OK; false keeps the dialog open.</summary>
		public abstract bool SaveChanges();

		/// <summary>The options XML saved under this plug-in's Id (userPrivate false: shared by all users), or null.</summary>
		protected XmlNode LoadSettingsXml(bool userPrivate)
		{
			return ConfigurationStore.LoadOptions(Id, userPrivate);
		}

		protected bool SaveSettingsXml(XmlNode node, bool userPrivate)
		{
			ConfigurationStore.SaveOptions(Id, node, userPrivate);
			return true;
		}
	}
}
