/*
 * Drives the plug-in's administration side through the shared Host fixture, as the management
 * client would. Each test builds an object item and property items, saves them in the platform
 * configuration under the plug-in id, then calls the item managers, add and detail pages,
 * configuration reports and options page, and checks what is saved or shown. A property item takes
 * its object's id as its parent id, which is how the managers find it as a child. Tests that save
 * items delete the object at the end, and the options test saves the poll interval back to 3,
 * because the one Host is shared by every test in the collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetPlugin;
using VideoOS.CustomDevelopment.BACnetPlugin.Admin;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using Xunit;
using Message = VideoOS.Platform.Messaging.Message;

namespace BACnetPlugin.Tests
{
	/// <summary>The plug-in's administration side, driven as the host's management client drives it.</summary>
	[Collection("Host")]
	public class AdminTests
	{

		readonly Host host;

		/// <summary>
		/// xUnit passes the single Host built for the "Host" collection, so every test here sees
		/// the same definition, item managers and configuration folder.
		/// </summary>
		public AdminTests(Host host)
		{
			this.host = host;
		}

		/// <summary>An object item as the scan page saves it, with a property list of three properties.</summary>
		static Item ObjectItem(string name)
		{
			// A fresh object id on each call keeps items with the same name apart; Guid.Empty is
			// the server id, as in the Host's own items.
			Item item = new Item(new FQID(Guid.Empty, Guid.NewGuid(), Host.ObjectKind), name);
			item.Properties["DeviceId"] = "77";
			item.Properties["ObjectType"] = "AnalogValue";
			item.Properties["ObjectId"] = "3";
			// These three properties are what the add page offers later; each pairs the raw value
			// with its text form.
			item.Properties["PropertiesXml"] = BACnetItemManager.GeneratePropertiesXml(new Dictionary<PropertyId, Tuple<object, string>>
			{
				{ PropertyId.PresentValue, Tuple.Create<object, string>(21.5f, "21.5") },
				{ PropertyId.ObjectName, Tuple.Create<object, string>("Room", "Room") },
				{ PropertyId.OutOfService, Tuple.Create<object, string>(false, "false") }
			});
			return item;
		}

		[Fact]
		public void DefinitionOffersItsPartsAndHelpPage()
		{
			BACnetDefinition definition = host.Definition;
			Assert.Equal(Host.PluginId, definition.Id);
			Assert.Equal("BACnet", definition.Name);
			Assert.NotNull(definition.Icon);
			Assert.IsType<HelpPage>(definition.GenerateUserControl());
			// Assert.Equal compares the sequences in order, so the two background plug-ins must
			// also come in this order.
			Assert.Equal(new[] { "BACnetBackgroundPlugin", "BACnetDeviceBackgroundPlugin" }, definition.BackgroundPlugins.Select(p => p.GetType().Name));
			Assert.IsType<BACnetToolsOptionsDialogPlugin>(definition.ToolsOptionsDialogPlugins.Single());
			ItemNode node = definition.ItemNodes.Single();
			Assert.Equal(new[] { Host.ObjectKind, Host.PropertyKind }, new[] { node.Kind, node.Children.Single().Kind });
		}

		[Fact]
		public void ItemManagersListTheirItemsAndDeleteWithChildren()
		{
			ItemManager objects = host.Manager(Host.ObjectKind), properties = host.Manager(Host.PropertyKind);
			Item obj = ObjectItem("AHU.Room");
			Item prop = Host.PropertyItem(obj, "present-value", "numeric");
			// Items must be saved before the managers can list them; the property item is found
			// under the object because its parent id is the object's id.
			Configuration.Instance.SaveItemConfiguration(Host.PluginId, obj);
			Configuration.Instance.SaveItemConfiguration(Host.PluginId, prop);

			Assert.Contains(objects.GetItems(), i => i.FQID.ObjectId == obj.FQID.ObjectId);
			Assert.Equal(prop.FQID.ObjectId, properties.GetItems(obj).Single().FQID.ObjectId);
			Assert.Equal("77", objects.GetItem(obj.FQID).Properties["DeviceId"]);

			// Deleting the object alone also removes its property, as the next two assertions
			// check.
			objects.DeleteItem(obj);
			Assert.Null(objects.GetItem(obj.FQID));
			Assert.Null(properties.GetItem(prop.FQID));
		}

		[Fact]
		public void PropertyAddPageOffersOnlyPropertiesNotYetWatched()
		{
			ItemManager properties = host.Manager(Host.PropertyKind);
			Item obj = ObjectItem("AHU.Room");
			Configuration.Instance.SaveItemConfiguration(Host.PluginId, obj);
			Configuration.Instance.SaveItemConfiguration(Host.PluginId, Host.PropertyItem(obj, "object-name", "string"));
			FQID fqid = new FQID(obj.FQID.ObjectId, Guid.NewGuid(), Host.PropertyKind);

			// The page is built for the object and the property id that CreateItem will use later.
			BACnetAddPropertyUserControl page = (BACnetAddPropertyUserControl)properties.GenerateAddUserControl(obj, fqid);
			using (Host.Show(page))
			{
				ListView list = (ListView)Host.Find(page, "listViewProperties");
				// All three properties from the XML are listed, sorted by name rather than in the
				// XML's order, including the already watched object-name; choosing that one fails
				// validation, while present-value passes.
				Assert.Equal(new[] { "object-name", "out-of-service", "present-value" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
				list.Items[0].Selected = true;
				Assert.False(properties.ValidateAddUserControl(page));
				list.Items[0].Selected = false;
				list.Items[2].Selected = true;
				Assert.True(properties.ValidateAddUserControl(page));
				properties.CreateItem(obj, fqid, page);
			}
			Item stored = properties.GetItem(fqid);
			// The stored name joins the object name and the property name with a dot.
			Assert.Equal("AHU.Room.present-value", stored.Name);
			Assert.Equal("numeric", stored.Properties["PropertyType"]);
			// Two children: the object-name item saved at the start and the present-value item
			// just created.
			Assert.Equal(2, obj.GetChildren().Count);
			host.Manager(Host.ObjectKind).DeleteItem(obj);
		}

		[Fact]
		public void DetailPagesSaveTheirSettings()
		{
			ItemManager objects = host.Manager(Host.ObjectKind), properties = host.Manager(Host.PropertyKind);
			Item obj = ObjectItem("AHU.Room");
			Item prop = Host.PropertyItem(obj, "present-value", "numeric");
			Configuration.Instance.SaveItemConfiguration(Host.PluginId, obj);
			Configuration.Instance.SaveItemConfiguration(Host.PluginId, prop);
			int changes = 0;
			// Counts UserChanged from both managers; the finally block removes the handler so
			// later tests on the same managers do not call it.
			EventHandler changed = (s, e) => changes++;
			objects.UserChanged += changed;
			properties.UserChanged += changed;
			try
			{
				UserControl page = objects.GenerateDetailUserControl();
				// FillUserControl loads the saved item into the page made just before, and the
				// checkboxes are then found by control name.
				objects.FillUserControl(objects.GetItem(obj.FQID));
				((CheckBox)Host.Find(page, "checkBoxUseCOV")).Checked = true;
				((RadioButton)Host.Find(page, "radioButtonConfirmedCOV")).Checked = true;
				((CheckBox)Host.Find(page, "checkBoxPolling")).Checked = true;
				// The rename is made before ValidateAndSaveUserControl so that it is saved along
				// with the three options, which come back as the strings "True".
				objects.SetItemName("Supply");
				Assert.True(objects.ValidateAndSaveUserControl());
				Item saved = objects.GetItem(obj.FQID);
				Assert.Equal("Supply", saved.Name);
				Assert.Equal(new[] { "True", "True", "True" }, new[] { "UseCOV", "UseConfNotifications", "UseObjectPolling" }.Select(k => saved.Properties[k]));

				page = properties.GenerateDetailUserControl();
				properties.FillUserControl(properties.GetItem(prop.FQID));
				// The four comparisons offered to a numeric property.
				Assert.Equal(new[] { "<", "=", ">", "!=" }, ((ComboBox)Host.Find(page, "comboBoxValueMatchA")).Items.Cast<string>());
				((CheckBox)Host.Find(page, "checkBoxValueChanged")).Checked = true;
				((CheckBox)Host.Find(page, "checkBoxValueMatchA")).Checked = true;
				((ComboBox)Host.Find(page, "comboBoxValueMatchA")).SelectedItem = ">";
				Host.Find(page, "textBoxValueMatchA").Text = "25";
				Assert.True(properties.ValidateAndSaveUserControl());
				saved = properties.GetItem(prop.FQID);
				Assert.Equal(new[] { "True", "True", ">", "25" }, new[] { "ValueChangedEvent", "ValueMatchAChecked", "ValueMatchASelectedValue", "ValueMatchATextField" }.Select(k => saved.Properties[k]));
				Assert.True(changes > 0);
			}
			finally
			{
				objects.UserChanged -= changed;
				properties.UserChanged -= changed;
				objects.DeleteItem(obj);
			}
		}

		[Theory]
		[InlineData("numeric", true)]
		[InlineData("string", false)]
		public void ValueMatchTextRefusesLettersOnlyForNumbers(string type, bool refused)
		{
			ItemManager properties = host.Manager(Host.PropertyKind);
			Item obj = ObjectItem("AHU.Keys");
			Item prop = Host.PropertyItem(obj, "present-value", type);
			Configuration.Instance.SaveItemConfiguration(Host.PluginId, obj);
			Configuration.Instance.SaveItemConfiguration(Host.PluginId, prop);
			try
			{
				UserControl page = properties.GenerateDetailUserControl();
				properties.FillUserControl(properties.GetItem(prop.FQID));
				TextBox box = (TextBox)Host.Find(page, "textBoxValueMatchB");
				// Calls the protected OnKeyPress by reflection to run the box's key filter without
				// a keyboard; Handled set to true means the key was refused.
				Func<char, bool> refuses = key =>
				{
					KeyPressEventArgs press = new KeyPressEventArgs(key);
					typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { press });
					return press.Handled;
				};
				Assert.Equal(refused, refuses('x'));
				// A minus sign is accepted both in an empty box and with the caret before an
				// existing digit.
				Assert.False(refuses('-'));
				box.Text = "5";
				box.SelectionStart = 0;
				Assert.False(refuses('-'));
			}
			finally
			{
				host.Manager(Host.ObjectKind).DeleteItem(obj);
			}
		}

		[Theory]
		[InlineData("True", "False", "True", "Use Unconfirmed COV Subscription And Polling of Properties")]
		[InlineData("True", "True", "False", "Use Confirmed COV Subscription")]
		[InlineData("False", "True", "True", "Use Polling of Properties")]
		[InlineData("False", "False", "False", "None")]
		public void ConfigurationReportTellsTheMethodOfAnObject(string cov, string confirmed, string polling, string method)
		{
			// The report is built from the unsaved item's properties alone: DeviceName AHU with
			// DeviceId 77 gives "AHU (77)", and ObjectName Room with id 3 and type AnalogValue
			// gives "Room (3|AnalogValue)".
			Item obj = ObjectItem("AHU.Room");
			obj.Properties["DeviceName"] = "AHU";
			obj.Properties["ObjectName"] = "Room";
			obj.Properties["UseCOV"] = cov;
			obj.Properties["UseConfNotifications"] = confirmed;
			obj.Properties["UseObjectPolling"] = polling;
			Dictionary<string, string> report = host.Manager(Host.ObjectKind).GetConfigurationReportProperties(obj);
			Assert.Equal("AHU (77)", report["BACnet Device"]);
			Assert.Equal("Room (3|AnalogValue)", report["BACnet Object"]);
			// Per the cases: with COV on, the confirmed flag picks confirmed or unconfirmed and
			// polling is added when set; with COV off, the confirmed flag is ignored; with nothing
			// set the method is None.
			Assert.Equal(method, report["Method"]);
		}

		[Theory]
		[InlineData("string", "Equal to", "On", "Value Equal to 'On'")]
		[InlineData("numeric", ">", "25", "Value > 25")]
		[InlineData("boolean", "Is True", "", "Value Is True")]
		[InlineData("Enum[X]:A,B,", "B", "", "Value is B")]
		[InlineData("null", "=", "1", "Disabled")]
		public void ConfigurationReportTellsTheMatchOfAProperty(string type, string compare, string text, string match)
		{
			// The text of Value Match A depends on the property type: a string shows its
			// comparison and quoted text, a number the operator and value, a boolean and an Enum
			// only the choice, and the type "null" reports Disabled even though the match is
			// checked.
			Item prop = Host.PropertyItem(ObjectItem("AHU.Room"), "present-value", type);
			prop.Properties["ValueMatchAChecked"] = "True";
			prop.Properties["ValueMatchASelectedValue"] = compare;
			prop.Properties["ValueMatchATextField"] = text;
			Dictionary<string, string> report = host.Manager(Host.PropertyKind).GetConfigurationReportProperties(prop);
			Assert.Equal("present-value", report["BACnet Property"]);
			Assert.Equal("Disabled", report["Value Changed"]);
			Assert.Equal(match, report["Value Match A"]);
			Assert.Equal("Disabled", report["Value Match B"]);
		}

		[Fact]
		public void OptionsReportHasClientAndServerSections()
		{
			ToolsOptionsDialogPlugin options = host.Definition.ToolsOptionsDialogPlugins.Single();
			options.Init();
			Dictionary<Guid, string> sections = options.GetConfigurationReportSections();
			Assert.Equal(new[] { "BACnet Client", "BACnet Server" }, sections.Values);
			// Who Is Interval is the 1 that the Host saved through the options page; Instance
			// Number 1234 is the device instance the Host looks for.
			Assert.Equal("1", options.GetConfigurationReportProperties(sections.Keys.First())["Who Is Interval"]);
			Assert.Equal("1234", options.GetConfigurationReportProperties(sections.Keys.Last())["Instance Number"]);
		}

		[Fact]
		public void OnlyPropertiesOfferTheBACnetEvents()
		{
			// Only the property manager offers events: one group and four types, each with that
			// group and the property kind as default source.
			Assert.Empty(host.Manager(Host.ObjectKind).GetKnownEventGroups(CultureInfo.InvariantCulture));
			Assert.Empty(host.Manager(Host.ObjectKind).GetKnownEventTypes(CultureInfo.InvariantCulture));
			var group = host.Manager(Host.PropertyKind).GetKnownEventGroups(CultureInfo.InvariantCulture).Single();
			var types = host.Manager(Host.PropertyKind).GetKnownEventTypes(CultureInfo.InvariantCulture);
			Assert.Equal("BACnet Events", group.Name);
			Assert.Equal(new[] { "Value Changed", "Value Match A", "Value Match B", "Value Match C" }, types.Select(t => t.Message));
			Assert.All(types, t => Assert.Equal(new[] { group.ID, Host.PropertyKind }, new[] { t.GroupID, t.DefaultSourceKind }));
		}

		[Fact]
		public void OptionsPageSeesAnEditOfAClientField()
		{
			ToolsOptionsDialogPlugin options = host.Definition.ToolsOptionsDialogPlugins.Single();
			options.Init();
			using (BACnetToolsOptionsDialogUserControl page = (BACnetToolsOptionsDialogUserControl)options.GenerateUserControl())
			{
				// The flag is cleared first so that only the edit below can set it.
				page.SettingsChanged = false;
				((NumericUpDown)Host.Find(page, "numericUpDownPollTimerInterval")).Value = 9;
				Assert.True(page.SettingsChanged);
			}
		}

		[Theory]
		[InlineData(DialogResult.OK, true, "7")]
		[InlineData(DialogResult.Cancel, false, "3")]
		public void OptionsAreSavedOnlyWhenConfirmed(DialogResult answer, bool saved, string pollInterval)
		{
			System.Collections.Concurrent.BlockingCollection<Message> changed = new System.Collections.Concurrent.BlockingCollection<Message>();
			// Collects every settings-changed message the plug-in posts while the test runs.
			object token = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { changed.Add(m); return null; },
				new MessageIdFilter("BACnetIntegration.ConfigurationSettingsChanged"));
			try
			{
				Assert.Equal(saved, Host.SaveOptions(host.Definition, answer, "numericUpDownPollTimerInterval", 7));
				Message message;
				// An OK save posts the message within 2 s; a cancelled one posts none, so TryTake
				// times out.
				Assert.Equal(saved, changed.TryTake(out message, 2000));

				// A fresh options plug-in reads the stored settings; Who Is stays at 1, showing
				// that only the edited field changed.
				BACnetToolsOptionsDialogPlugin readBack = new BACnetToolsOptionsDialogPlugin();
				readBack.Init();
				Assert.Equal(pollInterval, readBack.Settings["PollTimerInterval"]);
				Assert.Equal("1", readBack.Settings["WhoIsInterval"]);
			}
			finally
			{
				// Saves the poll interval back to 3, the value the Cancel case expects to still be
				// stored, then waits up to 2 s for that save's message before the receiver is
				// removed.
				Host.SaveOptions(host.Definition, DialogResult.OK, "numericUpDownPollTimerInterval", 3);
				Message restored;
				changed.TryTake(out restored, 2000);
				EnvironmentManager.Instance.UnRegisterReceiver(token);
			}
		}
	}
}
