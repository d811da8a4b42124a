using TeldeTor.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using VideoOS.CustomDevelopment.BACnetDeviceScan;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using VideoOS.CustomDevelopment.BACnetPlugin.Properties;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using EventType = VideoOS.Platform.Data.EventType;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    /// <summary>
    /// Handle generating and configuration of BACnet object and property Items.
    /// </summary>
    public class BACnetItemManager : ItemManager
    {
        // This item manager handles 2 kinds: A kind for objects and a kind for properties.
        private UserControl _userControl;
        private Guid _kind;

        private BACnetToolsOptionsDialogPlugin _optionPlugin;
        private object _configurationSettingsReceiver;

        private int _apduTimeout = Constants.ClientSettingDefaultApduTimeout;
        private int _maxRetries = Constants.ClientSettingDefaultMaxRetries;
        private int _clientTsmPoolSize = Constants.ClientSettingDefaultClientTsmPoolSize;
        private int _maxApduLength = Constants.ClientSettingDefaultMaxApduLength;
        private TeldeTor.Types.Segmentation _segmentation;
        private ushort _maxSegmentAccepted = Constants.ClientSettingDefaultMaxSegmentsAccepted;
        private int _segmentTimeout = Constants.ClientSettingDefaultSegmentTimeout;
        private int _covLifetime = Constants.ClientSettingDefaultCOVLifetime;
        private int _pollTimerInterval = Constants.ClientSettingDefaultPollTimerInterval;
        private int _whoIsInterval = Constants.ClientSettingDefaultWhoIsInterval;
        private bool _clientEnabled = Constants.ClientSettingDefaultEnabled;
        private byte _windowSize = Constants.ClientSettingDefaultWindowSize;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="optionPlugin"></param>
        /// <param name="kind"></param>
        public BACnetItemManager(BACnetToolsOptionsDialogPlugin optionPlugin, Guid kind)
        {
            _kind = kind;
            _optionPlugin = optionPlugin;
        }

        /// <summary>
        /// Let configuration be reloaded if changes are made
        /// </summary>
        public override void Init()
        {
            // Only the object-kind manager subscribes to settings changes and loads client
            // settings. The property-kind manager never registers, so Close has nothing to
            // unregister for it.
            if(_kind == BACnetDefinition.BACnetObjectKind)
            {
                // The returned registration token is kept so Close can unregister the same
                // receiver.
                _configurationSettingsReceiver = EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(ConfigurationSettingsChangedHandler), new Platform.Messaging.MessageIdFilter(BACnetDefinition.BACnetConfigurationSettingsChanged));
                LoadConfigurationSettings();
            }
        }

        /// <summary>
        /// Load the configuration settings of the BACnet master
        /// </summary>
        private void LoadConfigurationSettings()
        {
            try
            {
                Dictionary<String, String> properties = _optionPlugin.Settings;
                if (properties.ContainsKey("Enabled"))
                    Boolean.TryParse(properties["Enabled"], out _clientEnabled);
                if (properties.ContainsKey("ApduTimeout"))
                    Int32.TryParse(properties["ApduTimeout"], out _apduTimeout);
                if (properties.ContainsKey("MaxRetries"))
                    Int32.TryParse(properties["MaxRetries"], out _maxRetries);
                if (properties.ContainsKey("ClientTsmPoolSize"))
                    Int32.TryParse(properties["ClientTsmPoolSize"], out _clientTsmPoolSize);
                if (properties.ContainsKey("MaxApduLength"))
                    Int32.TryParse(properties["MaxApduLength"], out _maxApduLength);
                if (properties.ContainsKey("Segmentation"))
                    _segmentation = Enum.TryParse<Segmentation>(properties["Segmentation"], out _segmentation) ? _segmentation : default(Segmentation);
                if (properties.ContainsKey("MaxSegmentAccepted"))
                    UInt16.TryParse(properties["MaxSegmentAccepted"], out _maxSegmentAccepted);
                if (properties.ContainsKey("WindowSize"))
                    Byte.TryParse(properties["WindowSize"], out _windowSize);
                if (properties.ContainsKey("SegmentTimeout"))
                    Int32.TryParse(properties["SegmentTimeout"], out _segmentTimeout);
                if (properties.ContainsKey("PollTimerInterval"))
                    Int32.TryParse(properties["PollTimerInterval"], out _pollTimerInterval);
                if (properties.ContainsKey("CovLifetime"))
                    Int32.TryParse(properties["CovLifetime"], out _covLifetime);
                if (properties.ContainsKey("WhoIsInterval"))
                    Int32.TryParse(properties["WhoIsInterval"], out _whoIsInterval);
            }
            catch (Exception ex)
            {
                Logger.LogException(_className, "LoadConfigurationSettins", ex);
            }
        }

        /// <summary>
        /// Reload settings of the BACnet master when changed.
        /// </summary>
        private object ConfigurationSettingsChangedHandler(Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            //reload settings for BACnet master
            LoadConfigurationSettings();
            // No reply is sent to the messaging system; the handler only reloads the settings.
            return null;
        }

        /// <summary>
        /// The user changed the detail page: tell the host, so that it offers to save.
        /// </summary>
        private void ConfigurationChangedByUserHandler(object sender, EventArgs e)
        {
            NotifyUserChanged();
        }

        /// <summary>
        /// Handle closing behaviors. Called when the user has switched to a completely differnt tree or a child component is closing.
        /// </summary>
        public override void Close()
        {
            if(_configurationSettingsReceiver != null)
                EnvironmentManager.Instance.UnRegisterReceiver(_configurationSettingsReceiver);
        }
        /// <summary>
        /// Generates a detail UserControl object that will be placed on the page.
        /// </summary>
        public override UserControl GenerateDetailUserControl()
        {
            if(_kind == BACnetDefinition.BACnetObjectKind)
            {
                _userControl = new BACnetObjectDetailsUserControl();
                ((BACnetObjectDetailsUserControl)_userControl).ConfigurationChangedByUser += ConfigurationChangedByUserHandler;
            }
            else if(_kind == BACnetDefinition.BACnetPropertyKind)
            {
                _userControl = new BACnetPropertyDetailsUserControl();
                ((BACnetPropertyDetailsUserControl)_userControl).ConfigurationChangedByUser += ConfigurationChangedByUserHandler;
            }
            else
            {
                Logger.LogError(_className, "GenerateDetailUserControl", "Unknown kind. Kind: " + _kind);
            }
            return _userControl;
        }

        /// <summary>
        /// Convert value match settings to string
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="type"></param>
        /// <param name="compare"></param>
        /// <param name="txt"></param>
        /// <returns></returns>
        private string ToFilterString(string enabled, string type, string compare, string txt)
        {
            // A missing enabled flag or property type means no filter was ever configured, so the
            // report shows it as disabled. The later branches need type to be non-null because
            // they call StartsWith on it.
            if (enabled == null || type == null)
            {
                return Properties.Resources.Disabled;
            }
            else if (enabled.ToLower() == "true" && type == "string" && compare != null && txt != null)
            {
                // String operands are quoted so leading or trailing spaces stay visible. For
                // example, compare "=" and txt "On" give "<Value> = 'On'".
                return Properties.Resources.ItemManagerConfigurationReportValue + " " + compare + " '" + txt + "'";
            }
            else if (enabled.ToLower() == "true" && type == "numeric" && compare != null && txt != null)
            {
                return Properties.Resources.ItemManagerConfigurationReportValue + " " + compare + " " + txt;
            }
            else if (enabled.ToLower() == "true" && type == "boolean" && compare != null)
            {
                return Properties.Resources.ItemManagerConfigurationReportValue + " " + compare;
            }
            else if (enabled.ToLower() == "true" && type.StartsWith("Enum") && compare != null)
            {
                return Properties.Resources.ItemManagerConfigurationReportValueIs + " " + compare;
            }
            return Properties.Resources.Disabled;
        }

        /// <summary>
        /// When an Item in the tree is selected this method is called in order to retrieve the current configuration for the Item.
        /// The configuration is shown as a list of key, value pairs, i.e. Dictionary<String,String> where the key is a specific text 
        /// for the configuration property and the value is the configuration itself.
        /// The returnvalue should be null if there is no configuration planned for the selected type of Item.
        /// </summary>
        public override Dictionary<string, string> GetConfigurationReportProperties(Item item)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (item.FQID.Kind == BACnetDefinition.BACnetObjectKind)
            {
                try
                {
                    result.Add(Resources.ObjectDetailsUserControlBACnetDevice, (item.Properties.ContainsKey(Constants.OBJPROP_DEVICENAME) ? item.Properties[Constants.OBJPROP_DEVICENAME] : Resources.UnknownName) + " (" + (item.Properties.ContainsKey(Constants.OBJPROP_DEVICEID) ? item.Properties[Constants.OBJPROP_DEVICEID] : "?") + ")");
                    result.Add(Resources.ObjectDetailsUserControlBACnetObject, (item.Properties.ContainsKey(Constants.OBJPROP_OBJECTNAME) ? item.Properties[Constants.OBJPROP_OBJECTNAME] : Resources.UnknownName) + " (" + (item.Properties.ContainsKey(Constants.OBJPROP_OBJECTID) ? item.Properties[Constants.OBJPROP_OBJECTID] : "?") + "|" + (item.Properties.ContainsKey(Constants.OBJPROP_OBJECTTYPE) ? item.Properties[Constants.OBJPROP_OBJECTTYPE] : "?") + ")");
                    string text = "";
                    // Both COV and polling can be enabled together, so the text is joined with
                    // "and". When neither is enabled, the "none" text is shown.
                    if (item.Properties.ContainsKey(Constants.OBJPROP_USE_OBJECT_COV) && item.Properties[Constants.OBJPROP_USE_OBJECT_COV].ToLower() == "true")
                        text = Resources.ItemManagerConfigurationReportUse + " " + (item.Properties.ContainsKey(Constants.OBJPROP_USE_CONF_NOTIFICATIONS) && item.Properties[Constants.OBJPROP_USE_CONF_NOTIFICATIONS].ToLower() == "true" ? Resources.ItemManagerConfigurationReportConfirmed : Resources.ItemManagerConfigurationReportUnconfirmed) + " " + Resources.ItemManagerConfigurationReportCOVSubscription;
                    
                    if (item.Properties.ContainsKey(Constants.OBJPROP_USE_OBJECTPOLLING) && item.Properties[Constants.OBJPROP_USE_OBJECTPOLLING].ToLower() == "true")
                        text += (text == "" ? Resources.ItemManagerConfigurationReportUse + " " : " " + Resources.ItemManagerConfigurationReportAnd + " ") + Resources.ItemManagerConfigurationReportPollingOfProperties;

                    if (text == "")
                        text = Resources.ItemManagerConfigurationReportNone;
                    result.Add(Resources.ItemManagerConfigurationReportMethod, text);
                }
                catch (Exception ex)
                {
                    Logger.LogException(_className, "GetConfigurationReportProperties", ex);
                }
            }
            else if (item.FQID.Kind == BACnetDefinition.BACnetPropertyKind)
            {
                try
                {
                    result.Add(Properties.Resources.ItemManagerConfigurationReportBACnetProperty, item.Properties.ContainsKey(Constants.PROPPROP_PROPERTYNAME) ? item.Properties[Constants.PROPPROP_PROPERTYNAME] : Resources.UnknownName);
                    result.Add(Resources.PropertyDetailsUserControlValueChanged, item.Properties.ContainsKey(Constants.PROPPROP_VALUECHANGEEVENT) && item.Properties[Constants.PROPPROP_VALUECHANGEEVENT].ToLower() == "true" ? Resources.Enabled : Resources.Disabled);
                    result.Add(Resources.PropertyDetailsUserControlValueMatchA, ToFilterString(item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHACHECKED) ? item.Properties[Constants.PROPPROP_VALUEMATCHACHECKED] : null, item.Properties.ContainsKey(Constants.PROPPROP_PROPERTYTYPE) ? item.Properties[Constants.PROPPROP_PROPERTYTYPE] : null, item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHASELECTEDVALUE) ? item.Properties[Constants.PROPPROP_VALUEMATCHASELECTEDVALUE] : null, item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHATEXTFIELD) ? item.Properties[Constants.PROPPROP_VALUEMATCHATEXTFIELD] : null));
                    result.Add(Resources.PropertyDetailsUserControlValueMatchB, ToFilterString(item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHBCHECKED) ? item.Properties[Constants.PROPPROP_VALUEMATCHBCHECKED] : null, item.Properties.ContainsKey(Constants.PROPPROP_PROPERTYTYPE) ? item.Properties[Constants.PROPPROP_PROPERTYTYPE] : null, item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHBSELECTEDVALUE) ? item.Properties[Constants.PROPPROP_VALUEMATCHBSELECTEDVALUE] : null, item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHBTEXTFIELD) ? item.Properties[Constants.PROPPROP_VALUEMATCHBTEXTFIELD] : null));
                    result.Add(Resources.PropertyDetailsUserControlValueMatchC, ToFilterString(item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHCCHECKED) ? item.Properties[Constants.PROPPROP_VALUEMATCHCCHECKED] : null, item.Properties.ContainsKey(Constants.PROPPROP_PROPERTYTYPE) ? item.Properties[Constants.PROPPROP_PROPERTYTYPE] : null, item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHCSELECTEDVALUE) ? item.Properties[Constants.PROPPROP_VALUEMATCHCSELECTEDVALUE] : null, item.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHCTEXTFIELD) ? item.Properties[Constants.PROPPROP_VALUEMATCHCTEXTFIELD] : null));
                }
                catch (Exception ex)
                {
                    Logger.LogException(_className, "GetConfigurationReportProperties", ex);
                }
            }
            else
            {
                // Returning null tells the client that items of other kinds have no configuration
                // report.
                result = null;
            }

            return result;
        }

        /// <summary>
        /// This method is useful if the Item manager has to do additional cleaning of the usercontrol after an item is added for this ItemManager.
        /// </summary>
        public override void ReleaseUserControl()
        {
            if(_userControl != null && _userControl is BACnetObjectDetailsUserControl)
            {
                // The detail control is rebuilt with a fresh instance and its handler rewired, and
                // then the field is cleared at the end of the method anyway. The framework is
                // expected to call GenerateDetailUserControl again afterwards.
                _userControl = new BACnetObjectDetailsUserControl();
                ((BACnetObjectDetailsUserControl)_userControl).ConfigurationChangedByUser += ConfigurationChangedByUserHandler;
            }
            else if(_userControl != null && _userControl is BACnetPropertyDetailsUserControl)
            {
                _userControl = new BACnetPropertyDetailsUserControl();
                ((BACnetPropertyDetailsUserControl)_userControl).ConfigurationChangedByUser += ConfigurationChangedByUserHandler;
            }
            else
            {
                Logger.LogError(_className, "ReleaseUserControl", "Failed to identify usercontrol as a valid usercontrol. " + (_userControl == null ? "Usercontrol is null" : "") + ".");
            }
            _userControl = null;
        }

        /// <summary>
        /// Clears contents of item manager usercontrol
        /// </summary>
        public override void ClearUserControl()
        {
            //this item needs to be cleared
            this.CurrentItem = null;

            //clear usercontrol
            if (_userControl != null && _userControl is BACnetPropertyDetailsUserControl)
            {
                ((BACnetPropertyDetailsUserControl)_userControl).ClearContent();
            }
            else if (_userControl != null && _userControl is BACnetObjectDetailsUserControl)
            {
                ((BACnetObjectDetailsUserControl)_userControl).ClearContent();
            }
            else
            {
                Logger.LogError(_className, "ClearUserControl", "Failed to identify usercontrol as a valid usercontrol. " + (_userControl == null ? "Usercontrol is null" : "") + ".");
            }
        }

        /// <summary>
        /// This method provides the possibility to populate the usercontrol with content from the item's configuration.
        /// </summary>
        public override void FillUserControl(Item item)
        {
            //set displayed item
            CurrentItem = item;

            //update usercontrol
            if (_userControl != null && _userControl is BACnetObjectDetailsUserControl)
            {
                ((BACnetObjectDetailsUserControl)_userControl).FillContent(item);
            }
            else if (_userControl != null && _userControl is BACnetPropertyDetailsUserControl)
            {
                ((BACnetPropertyDetailsUserControl)_userControl).FillContent(item);
            }
            else
            {
                Logger.LogError(_className, "ClearUserControl", "Failed to identify usercontrol as a valid usercontrol. " + (_userControl == null ? "Usercontrol is null" : "") + ".");
            }
        }

        /// <summary>
        /// This method is called when the user selects the add button in the admin client.
        /// The return value should be null if the parent does not allow new children of the kind this itemmanager supports or if the itemmanager does not support add.
        /// If it is valid to add a new item a UserControl object must be returned that enables required user input during add.
        /// </summary>
        public override UserControl GenerateAddUserControl(Item parentItem, FQID suggestedFQID)
        {
            if(_kind == BACnetDefinition.BACnetObjectKind)
            {
                // The scan uses the client settings loaded in Init. These stay at their defaults
                // if this manager was built for the property kind, since only the object kind
                // loads settings.
                return new DeviceScanUserControl(_maxApduLength, _apduTimeout, _maxRetries, _segmentation, _maxSegmentAccepted, _segmentTimeout);
            }
            else if(_kind == BACnetDefinition.BACnetPropertyKind)
            {
                //get parent item BACnet properties and current items with corresponding kind
                List<BACnetProperty> properties = DecodePropertyXml(parentItem.Properties[Constants.OBJPROP_PROPERTIESXML]);
                List<Item> knownPropItems = parentItem.GetChildren();

                //determine all properties that have already been added so we can skip those in the add properties user control
                List<Tuple<bool, BACnetProperty>> BACnetProperties = new List<Tuple<bool, BACnetProperty>>();
                bool found;
                foreach (BACnetProperty property in properties)
                {
                    found = false;
                    foreach (Item propItem in knownPropItems)
                    {
                        // Properties are matched to existing children by PropertyID text. The flag
                        // lets the add control mark or skip each property that is already watched,
                        // instead of dropping it from the list.
                        if (propItem.Properties.ContainsKey(Constants.PROPPROP_PROPERTYNAME) && propItem.Properties[Constants.PROPPROP_PROPERTYNAME].ToString() == property.PropertyID)
                        {
                            found = true;
                            break;
                        }
                    }
                    BACnetProperties.Add(new Tuple<bool, BACnetProperty>(found, property));
                }

                return new BACnetAddPropertyUserControl() 
                {
                    ParentItem = parentItem,
                    BACnetProperties = BACnetProperties
                };

            }
            return null;
        }
        /// <summary>
        /// This method is used to validate the info given on the add usercontrol page.
        /// </summary>
        public override bool ValidateAddUserControl(UserControl addUserControl)
        {
            if (addUserControl is BACnetAddPropertyUserControl)
            {
                // For the property add page, only a selection is needed. Properties already
                // present were flagged when the control was built in GenerateAddUserControl.
                return ((BACnetAddPropertyUserControl)addUserControl).SelectedProperty != null;
            }
            DeviceScanUserControl deviceScan = addUserControl as DeviceScanUserControl;
            // Each step of the chain must be non-null, because the duplicate check below
            // dereferences the device ID and object ID. If any one is missing, the add is refused
            // with no message.
            if (deviceScan != null && deviceScan.SelectedObject != null)
            {
                if (deviceScan.SelectedObject.ObjectId != null)
                {
                    if (deviceScan.SelectedObject.Device != null)
                    {
                        if (deviceScan.SelectedObject.Device.DeviceId != null)
                        {
                            //get all known items
                            List<Item> items = GetItems();
                            int deviceId, objectId;

                            //check if item is already known by comparing device instance number and object instance number and type
                            foreach (Item item in items)
                            {
                                // Existing items whose device or object ID is missing or not an
                                // integer are skipped, so they can never block a new add as a
                                // duplicate.
                                if (item.Properties.ContainsKey(Constants.OBJPROP_DEVICEID) && Int32.TryParse(item.Properties[Constants.OBJPROP_DEVICEID], out deviceId))
                                {
                                    if (deviceId == deviceScan.SelectedObject.Device.DeviceId.InstanceNumber)
                                    {
                                        if (item.Properties.ContainsKey(Constants.OBJPROP_OBJECTID) && Int32.TryParse(item.Properties[Constants.OBJPROP_OBJECTID], out objectId))
                                        {
                                            if (objectId == deviceScan.SelectedObject.ObjectId.InstanceNumber)
                                            {
                                                // An object counts as a duplicate only when device
                                                // instance, object instance and object type all
                                                // match. The same instance number under a different
                                                // type is a separate object.
                                                if (item.Properties.ContainsKey(Constants.OBJPROP_OBJECTTYPE) && item.Properties[Constants.OBJPROP_OBJECTTYPE].ToString() == deviceScan.SelectedObject.ObjectId.ObjectType.ToString())
                                                {
                                                    MessageBox.Show(Resources.ItemManagerSelectedObjectAlreadyExists);
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// This method is used to retrieve the name of the item as specified by the end user.
        /// </summary>
        public override string GetItemName()
        {
            if (_userControl != null && _userControl is BACnetObjectDetailsUserControl)
            {
                return ((BACnetObjectDetailsUserControl)_userControl).DisplayName;
            }
            else if (_userControl != null && _userControl is BACnetPropertyDetailsUserControl)
            {
                return ((BACnetPropertyDetailsUserControl)_userControl).DisplayName;
            }
            Logger.LogError(_className, "GetItemName", "Failed to identify usercontrol as a valid usercontrol. " + (_userControl == null ? "Usercontrol is null" : "") + ".");
            return "";
        }
        /// <summary>
        /// This method is used to set the name of the item as used in the admin client. The name may be specified by the end user in which case there is no need for this method.
        /// </summary>
        public override void SetItemName(string name)
        {
            if (_userControl != null && _userControl is BACnetObjectDetailsUserControl)
            {
                ((BACnetObjectDetailsUserControl)_userControl).DisplayName = name;
                return;
            }
            else if (_userControl != null && _userControl is BACnetPropertyDetailsUserControl)
            {
                ((BACnetPropertyDetailsUserControl)_userControl).DisplayName = name;
                return;
            }
            Logger.LogError(_className, "SetItemName",  "Failed to identify usercontrol as a valid usercontrol. " + (_userControl == null ? "Usercontrol is null" : "") + ".");
        }

        /// <summary>
        /// Validate and save configuration to the Video Management Software.
        /// </summary>
        public override bool ValidateAndSaveUserControl()
        {
            if (CurrentItem != null)
            {
                if (_userControl != null && _userControl is BACnetObjectDetailsUserControl)
                {
                    ((BACnetObjectDetailsUserControl)_userControl).UpdateItem(CurrentItem);
                }
                else if (_userControl != null && _userControl is BACnetPropertyDetailsUserControl)
                {
                    ((BACnetPropertyDetailsUserControl)_userControl).UpdateItem(CurrentItem);
                }
                else
                {
                    Logger.LogError(_className, "ValidateAndSaveUserControl", "Failed to identify usercontrol as a valid usercontrol. " + (_userControl == null ? "Usercontrol is null" : "") + ".");
                    return false;
                }
                // Nothing is saved when no item is selected, yet the method still reports success.
                Configuration.Instance.SaveItemConfiguration(BACnetDefinition.BACnetPluginId, CurrentItem);
            }
            return true;
        }
        /// <summary>
        /// This method is used for initial set up of properties on the item. No UI is invoked so it is possible to set up default values.
        /// </summary>
        public override Item CreateItem(Item parentItem, FQID suggestedFQID)
        {
            // This runs before any user input, so it saves a placeholder name. The add-control
            // overload replaces CurrentItem later.
            CurrentItem = new Item(suggestedFQID, "Enter a name");
            if (_userControl is BACnetObjectDetailsUserControl)
            {
                ((BACnetObjectDetailsUserControl)_userControl).FillContent(CurrentItem);
            }
            else if (_userControl is BACnetPropertyDetailsUserControl)
            {
                ((BACnetPropertyDetailsUserControl)_userControl).FillContent(CurrentItem);
            }
            else
            {
                Logger.LogError(_className, "CreateItem", "Failed to identify usercontrol as a valid usercontrol. " + (_userControl == null ? "Usercontrol is null" : "") + ".");
            }
            Configuration.Instance.SaveItemConfiguration(BACnetDefinition.BACnetPluginId, CurrentItem);
            return CurrentItem;
        }
        /// <summary>
        /// Generates an XML string of BACnet properties
        /// </summary>
        public static string GeneratePropertiesXml(Dictionary<PropertyId, Tuple<object, string>> properties)
        {
            try
            {
                List<BACnetProperty> bacnetProperties = new List<BACnetProperty>();
                foreach (var kvp in properties)
                {
                    string type = "";
                    object value = kvp.Value.Item1;
                    if (value == null)
                    {
                        // A property with no value is tagged "null". ToFilterString has no branch
                        // for that tag, so a match on it always reports as disabled.
                        type = "null";
                    }
                    else if (value is TeldeTor.Types.CharString || value is String)
                    {
                        type = "string";
                    }
                    else if (value is SByte || value is Byte || value is Int16 || value is UInt16 || value is Int32 || value is UInt32 || value is Int64 || value is UInt64 || value is Single || value is Double  || value is Decimal)
                    {
                        type = "numeric";
                    }
                    else if (value is Boolean)
                    {
                        type = "boolean";
                    }
                    else if (value.GetType().IsEnum)
                    {
                        // Enum properties carry their full list of member names, so the
                        // value-match UI can offer them without loading the enum type. For
                        // example, a two-member enum yields "Enum[Type]:A,B,". Each name keeps a
                        // trailing comma, and ToFilterString only checks the "Enum" prefix.
                        type = "Enum[" + value.GetType().ToString() + "]:";
                        foreach (object val in Enum.GetValues(value.GetType()))
                        {
                            type = type + val.ToString() + ",";
                        }
                    }
                    else
                    {
                        type = value.GetType().ToString();
                        // The BitArray type defined in the device-scan namespace is reduced to the
                        // short name "BitArray". Any other unmatched type keeps its full type name
                        // as its Type text.
                        if (type.StartsWith("VideoOS.CustomDevelopment.BACnetDeviceScan.BitArray")) //custom definition
                        {
                            type = "BitArray";
                        }
                    }
                    // The stored Value is the display text in Item2, not the raw object. Only the
                    // type tag is derived from the object itself.
                    BACnetProperty bacnetProperty = new BACnetProperty() { PropertyID = Dumper.ToString(kvp.Key), Type = type, Value = kvp.Value.Item2 };
                    bacnetProperties.Add(bacnetProperty);
                }
                StringWriter stringwriter = new System.IO.StringWriter();
                XmlSerializer serializer = new XmlSerializer(typeof(List<BACnetProperty>));
                // The XmlWriter is never flushed or disposed, so the buffer holds only what the
                // serializer has already pushed through to the StringWriter. Adding a using block
                // or a Flush before ToString would change what reaches the buffer.
                serializer.Serialize(XmlWriter.Create(stringwriter), bacnetProperties);
                return stringwriter.ToString();
            }
            catch (Exception ex)
            {
                Logger.LogError(_className, "GeneratePropertiesXml", "Failed to generate PropertyXML. Exception:" + ex.ToString());
                // An empty string is what gets stored as the properties XML when generation fails.
                // DecodePropertyXml then throws on it when a property is added under that object.
                return "";
            }
        }

        /// <summary>
        /// Deserializes an XML string of BACnet properties
        /// </summary>
        public static List<BACnetProperty> DecodePropertyXml(string XmlString)
        {
            // A null XmlString makes the StringReader constructor throw, so callers must pass a
            // stored properties XML. Malformed XML throws from Deserialize; this method catches
            // nothing.
            StringReader strreader = new StringReader(XmlString);
            // DTDs are prohibited and no resolver is set, so the stored XML cannot pull in
            // external entities or expand entity definitions while it is read back.
            XmlReaderSettings readerSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            List<BACnetProperty> BACnetProperties = (List<BACnetProperty>)new XmlSerializer(typeof(List<BACnetProperty>)).Deserialize(XmlReader.Create(strreader, readerSettings));
            // Property IDs are compared as plain strings with the current culture, so the list
            // order is textual, not the numeric BACnet identifier order. Callers such as the
            // add-property control receive the list in this order.
            BACnetProperties.Sort(delegate (BACnetProperty prop1, BACnetProperty prop2) { return prop1.PropertyID.CompareTo(prop2.PropertyID); });
            return BACnetProperties;
        }

        /// <summary>
        /// This method is used for final set up of properties on the item after it has been added.
        /// </summary>
        public override Item CreateItem(Item parentItem, FQID suggestedFQID, UserControl addUserControl)
        {
            if (addUserControl is DeviceScanUserControl)
            {
                BACnetObject bacnetObject = ((DeviceScanUserControl)addUserControl).SelectedObject;
                // The MAC address is the fallback display name. It is replaced by "device.object"
                // only when both names are known, for example "AHU1.SupplyTemp".
                string itemName = bacnetObject.Device.Address.Mac.ToString();
                if (bacnetObject.DeviceProperties.ContainsKey(PropertyId.ObjectName) &&
                    bacnetObject.Properties.ContainsKey(PropertyId.ObjectName))
                {
                    itemName = bacnetObject.DeviceProperties[PropertyId.ObjectName].Item2 + "." + bacnetObject.Properties[PropertyId.ObjectName].Item2;
                }
                CurrentItem = new Item(suggestedFQID, itemName);
                if (bacnetObject.DeviceProperties.ContainsKey(PropertyId.ObjectName))
                {
                    CurrentItem.Properties[Constants.OBJPROP_DEVICENAME] = bacnetObject.DeviceProperties[PropertyId.ObjectName].Item2;
                }
                // Device ID, object type and object instance are always stored.
                // ValidateAddUserControl relies on these three keys to detect duplicates.
                CurrentItem.Properties[Constants.OBJPROP_DEVICEID] = bacnetObject.Device.DeviceId.InstanceNumber.ToString();
                if (bacnetObject.Properties.ContainsKey(PropertyId.ObjectName))
                {
                    CurrentItem.Properties[Constants.OBJPROP_OBJECTNAME] = bacnetObject.Properties[PropertyId.ObjectName].Item2;
                }
                CurrentItem.Properties[Constants.OBJPROP_OBJECTTYPE] = bacnetObject.ObjectId.ObjectType.ToString();
                CurrentItem.Properties[Constants.OBJPROP_OBJECTID] = bacnetObject.ObjectId.InstanceNumber.ToString();
                // The object's property list is frozen into XML at add time. The property add page
                // reads this snapshot rather than querying the device again.
                CurrentItem.Properties[Constants.OBJPROP_PROPERTIESXML] = GeneratePropertiesXml(bacnetObject.Properties);
            }
            else if (addUserControl is BACnetAddDeviceUserControl)
            {
                CurrentItem = new Item(suggestedFQID, ((BACnetAddDeviceUserControl)addUserControl).ItemName);
            }
            else if (addUserControl is BACnetAddPropertyUserControl)
            {
                BACnetProperty selectedBACnetProperty = ((BACnetAddPropertyUserControl)addUserControl).SelectedProperty;
                if (selectedBACnetProperty != null)
                {
                    // Property items are named "<parent name>.<PropertyID>". Their type tag is
                    // copied so ToFilterString can choose the right report format.
                    string itemName = ((BACnetAddPropertyUserControl)addUserControl).ParentItem.Name + "." + selectedBACnetProperty.PropertyID;
                    CurrentItem = new Item(suggestedFQID, itemName);
                    CurrentItem.Properties[Constants.PROPPROP_PROPERTYNAME] = selectedBACnetProperty.PropertyID;
                    CurrentItem.Properties[Constants.PROPPROP_PROPERTYTYPE] = selectedBACnetProperty.Type;
                }
            }
            else
            {
                // An unknown add control produces no item and nothing is saved. A
                // selected-property control with no selection leaves CurrentItem holding its
                // previous value, which is then saved again.
                CurrentItem = null;
            }
            if (CurrentItem != null)
            {
                Configuration.Instance.SaveItemConfiguration(BACnetDefinition.BACnetPluginId, CurrentItem);
            }
            return CurrentItem;
        }

        /// <summary>
        /// This method is called when items are attempting to be deleted.
        /// </summary>
        public override void DeleteItem(Item item)
        {
            if (item != null)
            {
                Configuration.Instance.DeleteItemConfiguration(BACnetDefinition.BACnetPluginId, item);
            }
        }
        /// <summary>
        /// Called when the Item has to retrieve its child items.
        /// </summary>
        public override List<Item> GetItems()
        {
            return Configuration.Instance.GetItemConfigurations(BACnetDefinition.BACnetPluginId, null, _kind);
        }
        /// <summary>
        /// Called when the Item has to retrieve its child items.
        /// </summary>
        public override List<Item> GetItems(Item parentItem)
        {
            return Configuration.Instance.GetItemConfigurations(BACnetDefinition.BACnetPluginId, parentItem, _kind);
        }
        /// <summary>
        /// This method is called when retrieving the current configuration for an Item.
        /// </summary>
        public override Item GetItem(FQID fqid)
        {
            return Configuration.Instance.GetItemConfiguration(BACnetDefinition.BACnetPluginId, _kind, fqid.ObjectId);
        }
        /// <summary>
        /// Retrieves EventGroup objects.
        /// </summary>
        public override Collection<EventGroup> GetKnownEventGroups(CultureInfo culture)
        {
            Collection<EventGroup> result = new Collection<EventGroup>();
            if (_kind == BACnetDefinition.BACnetPropertyKind)
            {
                // Only property items raise events, so only the property kind publishes the event
                // group and the four event types: value changed and value matches A, B and C.
                result.Add(Constants.BACnetEventGroup);
            }
            else if (_kind == BACnetDefinition.BACnetObjectKind)
            {
                //Object don't have event groups or event types
            }
            else
            {
                Logger.LogError(_className, "GetKnownEventGroups", "Unknown kind. Kind:" + _kind);
            }
            return result;
        }
        /// <summary>
        /// Retrieves EventType objects.
        /// </summary>
        public override Collection<EventType> GetKnownEventTypes(CultureInfo culture)
        {
            Collection<EventType> result = new Collection<EventType>();
            if (_kind == BACnetDefinition.BACnetPropertyKind)
            {
                result.Add(Constants.BACnetPropertyValueChanged);
                result.Add(Constants.BACnetPropertyValueMatchA);
                result.Add(Constants.BACnetPropertyValueMatchB);
                result.Add(Constants.BACnetPropertyValueMatchC);
            }
            else if (_kind == BACnetDefinition.BACnetObjectKind)
            {
                //Object don't have event groups or event types
            }
            else
            {
                Logger.LogError(_className, "GetKnownEventTypes", "Unknown kind. Kind:" + _kind);
            }
            return result;
        }
        /// <summary>
        /// This method is called when the Management Client wants to calculate the OperationalState of the item.
        /// </summary>
        public override OperationalState GetOperationalState(Item item)
        {
            // Items always report Ok. No device state is examined here.
            return OperationalState.Ok;
        }
        /// <summary>
        /// Add a custom context menu to the drop down.
        /// This method provides the possibility to customize the standard context menu 
        /// that is defined by the context menu manager. If the call returns false, the 
        /// standard context menu will be used. Otherwise a derived class may use current 
        /// context menu as well as coupling into the UI to provide additional commands.
        /// <param name="command">Command name from the context menu.</param>
        /// Return false: the command is not suppported. Standard implementaion will be invoked. 
        /// Return true: derived implementaion of context menu.</returns>
        /// </summary>
        public override bool IsContextMenuValid(string command)
        {
            // Returning true for every command marks the whole standard context menu as valid.
            return true;
        }
        private static string _className = "BACnetItemManager";
    }
}
