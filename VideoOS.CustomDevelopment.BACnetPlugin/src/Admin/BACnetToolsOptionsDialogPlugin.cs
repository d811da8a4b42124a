/*
 * Loads the plugin's settings, stored as XML of key/value entries, into a string dictionary, shows
 * them in an options user control, and writes them back when the dialog saves. Init and
 * GenerateUserControl both call ReadSettings, which replaces the shared _settings dictionary. The
 * configuration report and the Settings property read that same dictionary. SaveChanges does
 * nothing until GenerateUserControl has created the control, and after a successful save it posts
 * a configuration-changed message through the EnvironmentManager.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using VideoOS.CustomDevelopment.BACnetPlugin.Properties;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    public class BACnetToolsOptionsDialogPlugin : ToolsOptionsDialogPlugin
    {
        public override Guid Id
        {
            get { return BACnetDefinition.BACnetToolsOptionsDialogPluginId; }
        }

        public override string Name
        {
            get { return Resources.ToolsOptionsDialogPluginName; }
        }

        public override bool OptionsEnabled
        {
            get { return true; }
        }

        public Dictionary<string, string> Settings
        {
            get
            {
                // An empty dictionary counts as not loaded. When the stored XML holds no entries
                // or failed to parse, every access calls ReadSettings again and replaces
                // _settings.
                if (_settings.Count == 0)
                {
                    ReadSettings();
                }
                return _settings;
            }
        }

        public override void Close()
        {
        }

        /// <summary>
        /// These two GUIDs are the only section ids GetConfigurationReportProperties recognises;
        /// any other id yields an empty dictionary.
        /// </summary>
        public override Dictionary<Guid, string> GetConfigurationReportSections()
        {
            return new Dictionary<Guid, string>
                {
                    {_reportClientGuid, Resources.ClientSettingsUserControlBACnetClient},
                    {_reportServerGuid, Resources.ClientSettingsUserControlBACnetServer}
                };
        }

        public override Dictionary<string, string> GetConfigurationReportProperties(Guid sectionId)
        {
            var returnValues = new Dictionary<string, string>();
            // Missing keys are reported as empty strings rather than left out, so the client
            // section always has 12 rows and the server section 2. For example, if _settings holds
            // only Enabled=True, the client section gets 12 rows and 11 of them are empty. The
            // lookups through Settings run only after ContainsKey succeeded, so the dictionary is
            // non-empty and the getter returns _settings without re-reading.
            if (sectionId.Equals(_reportClientGuid))
            {
                returnValues.Add(Resources.ClientSettingsUserControlEnabled, _settings.ContainsKey("Enabled") ? _settings["Enabled"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlApduTimeout, _settings.ContainsKey("ApduTimeout") ? Settings["ApduTimeout"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlMaxRetries, _settings.ContainsKey("MaxRetries") ? Settings["MaxRetries"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlClientTsmPoolSize, _settings.ContainsKey("ClientTsmPoolSize") ? Settings["ClientTsmPoolSize"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlMaxApduLength, _settings.ContainsKey("MaxApduLength") ? Settings["MaxApduLength"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlSegmentation, _settings.ContainsKey("Segmentation") ? Settings["Segmentation"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlMaxSegmentAccepted, _settings.ContainsKey("MaxSegmentAccepted") ? Settings["MaxSegmentAccepted"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlWindowSize, _settings.ContainsKey("WindowSize") ? Settings["WindowSize"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlSegmentTimeout, _settings.ContainsKey("SegmentTimeout") ? Settings["SegmentTimeout"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlPollTimerInterval, _settings.ContainsKey("PollTimerInterval") ? Settings["PollTimerInterval"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlCovLifetime, _settings.ContainsKey("CovLifetime") ? Settings["CovLifetime"] : "");
                returnValues.Add(Resources.ClientSettingsUserControlWhoIsInterval, _settings.ContainsKey("WhoIsInterval") ? Settings["WhoIsInterval"] : "");
            }
            else if (sectionId.Equals(_reportServerGuid))
            {
                returnValues.Add(Resources.ServerSettingsUserControlEnabled, _settings.ContainsKey("ServerEnabled") ? Settings["ServerEnabled"] : "");
                returnValues.Add(Resources.ServerSettingsUserControlInstanceNumber, _settings.ContainsKey("InstanceNumber") ? Settings["InstanceNumber"] : "");
            }
            return returnValues;
        }

        public override ToolsOptionsDialogUserControl GenerateUserControl()
        {
            // Re-reads on every call, so the new control is filled from the stored values and any
            // earlier in-memory dictionary is dropped.
            ReadSettings();
            _toolsOptionsDialogUserControl = new BACnetToolsOptionsDialogUserControl();

            if (_toolsOptionsDialogUserControl != null)
            {
                _toolsOptionsDialogUserControl.FillContent(_settings);
            }
            return _toolsOptionsDialogUserControl;
        }

        public override void Init()
        {
            ReadSettings();
        }

        /// <summary>
        /// Static parser for callers that already hold a node. A null node gives an empty
        /// dictionary. Unlike ReadSettings it catches nothing: malformed XML makes Deserialize
        /// throw, and a repeated key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, string> ParseSettings(XmlNode node)
        {
            Dictionary<string, string> returnValue = new Dictionary<string, string>();

            if (node != null)
            {
                List<Setting<string, string>> settingCollection = new List<Setting<string, string>>();
                string NodeOuterXML = node.OuterXml;

                // The serializer is built for List<Setting<string, string>>, so the node's outer
                // XML must be that list's serialized form, the same shape SaveChanges produces.
                XmlSerializer deserializerObj = new XmlSerializer(settingCollection.GetType());

                StringReader stringReader = new StringReader(NodeOuterXML);
                settingCollection = (List<Setting<string, string>>) deserializerObj.Deserialize(stringReader);

                foreach (var entry in settingCollection)
                {
                    returnValue.Add(entry.Key, entry.Value);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns false only when parsing fails. A null node (nothing stored) yields an empty
        /// dictionary and true. In every path _settings ends up as a newly created dictionary
        /// object.
        /// </summary>
        private bool ReadSettings()
        {
            bool returnValue = true;

            XmlNode node = LoadSettingsXml(false);

            if (node != null)
            {
                try
                {
                    List<Setting<string, string>> settingCollection = new List<Setting<string, string>>();
                    string NodeOuterXML = node.OuterXml;

                    XmlSerializer deserializerObj = new XmlSerializer(settingCollection.GetType());

                    StringReader stringReader = new StringReader(NodeOuterXML);
                    settingCollection = (List<Setting<string, string>>)deserializerObj.Deserialize(stringReader);

                    // _settings is replaced only after deserialization succeeds. A duplicate key
                    // during the loop throws into the catch, which swaps in a fresh empty
                    // dictionary instead of the partial one.
                    _settings = new Dictionary<string, string>();
                    foreach (var entry in settingCollection)
                    {
                        _settings.Add(entry.Key, entry.Value);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(_className, "ReadSettings", ex);
                    _settings = new Dictionary<string, string>();
                    returnValue = false;
                }
            }
            else
            {
                _settings = new Dictionary<string, string>();
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true when there is nothing to save, because no control was created or nothing
        /// changed. Returns false when validation fails, the control's Settings is null, the
        /// serialized root is not found, saving fails or an exception occurs.
        /// </summary>
        public override bool SaveChanges()
        {
            if (_toolsOptionsDialogUserControl == null)
                return true;

            if (_toolsOptionsDialogUserControl.SettingsChanged)
            {
                if (!_toolsOptionsDialogUserControl.ValidateFieldsWhichMayBeIncomplete())
                {
                    return false;
                }

                if (_toolsOptionsDialogUserControl.Settings != null)
                {
                    XmlNode settingsNode = null;
                    try
                    {
                        List<Setting<string, string>> settingCollection = new List<Setting<string, string>>();

                        // The XML is built from the entries of _settings; the control's Settings
                        // is only checked for null above.
                        foreach (KeyValuePair<string, string> setting in _settings)
                        {
                            Setting<string, string> entry = new Setting<string, string>();
                            entry.Key = setting.Key;
                            entry.Value = setting.Value;

                            settingCollection.Add(entry);
                        }

                        XmlSerializer SerializerObj = new XmlSerializer(settingCollection.GetType());

                        // Serializing to a string and reloading it into an XmlDocument turns the
                        // serializer output into an XmlNode, the form SaveSettingsXml takes.
                        StringBuilder sb = new StringBuilder();
                        StringWriter textWriter = new StringWriter(sb);

                        SerializerObj.Serialize(textWriter, settingCollection);

                        string strSettings = sb.ToString();

                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.LoadXml(strSettings);

                        // If the serialized root element is not named ArrayOfSetting, the node is
                        // null and the method returns false without saving or showing the failure
                        // message.
                        settingsNode = xmlDocument.SelectSingleNode("ArrayOfSetting");

                        if (settingsNode != null)
                        {
                            bool wasSavedOk = SaveSettingsXml(settingsNode, false);
                            if (!wasSavedOk)
                            {
                                _toolsOptionsDialogUserControl.ShowFailedToSaveSettingsMessage();
                                return wasSavedOk;
                            }
                            // The changed flag is cleared only after a successful save, so a
                            // failed save leaves it set and the next SaveChanges call tries again.
                            _toolsOptionsDialogUserControl.SettingsChanged = false;
                            EnvironmentManager.Instance.PostMessage(new VideoOS.Platform.Messaging.Message(BACnetDefinition.BACnetConfigurationSettingsChanged));
                            return wasSavedOk;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(_className, "SaveChanges", ex);
                        return false;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts empty. ReadSettings swaps in a new instance, so references obtained earlier from
        /// Settings or passed to FillContent do not see later reloads.
        /// </summary>
        private Dictionary<string, string> _settings = new Dictionary<string, string>();

        private static string _className = "BACnetToolsOptionsDialogPlugin";
        /// <summary>
        /// Fixed ids that tie each report section to its property set;
        /// GetConfigurationReportSections and GetConfigurationReportProperties must use the same
        /// values.
        /// </summary>
        private static Guid _reportClientGuid = new Guid("FF6873E2-BBE6-4531-861F-0F620ACAE0E8");
        private static Guid _reportServerGuid = new Guid("E154471A-B4A9-4C54-BBDC-B64E9EA2AF1A");
        private BACnetToolsOptionsDialogUserControl _toolsOptionsDialogUserControl;
    }
}
