/*
 * Shows one BACnet object item for editing: FillContent copies the item's name and string
 * properties into the controls and turns the stored property XML into list rows, and UpdateItem
 * writes the name and the COV and polling flags back as "True"/"False" strings. Every change to
 * the name box, the polling box or either radio button raises ConfigurationChangedByUser,
 * including changes made in code by FillContent and ClearContent. ClearContent resets only the
 * editable mapping controls.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
	/// <summary>
	/// One row of the properties list, as returned in the list from
	/// BACnetItemManager.DecodePropertyXml; all three values are kept as strings.
	/// </summary>
	public class BACnetProperty
	{
		public string PropertyID;
		public string Type;
		public string Value;
	}
    public partial class BACnetObjectDetailsUserControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Backing delegate for the event; it is null while no handler is attached, which
        /// OnUserChange checks before invoking.
        /// </summary>
        private EventHandler ConfigurationChangedByUserDelegate;
        internal event EventHandler ConfigurationChangedByUser
        {
            add { ConfigurationChangedByUserDelegate += value; }
            remove { ConfigurationChangedByUserDelegate -= value; }
        }

        /// <summary>
        /// The designer texts are replaced with resource strings, so this must run after
        /// InitializeComponent has created the controls; the column indexes 0 to 2 rely on the
        /// three columns the designer adds.
        /// </summary>
        public BACnetObjectDetailsUserControl()
        {
            InitializeComponent();

            groupBoxMapping.Text = Properties.Resources.ObjectDetailsUserControlMilestoneMapping;
            checkBoxUseCOV.Text = Properties.Resources.ObjectDetailsUserControlUseCOV;
            radioButtonConfirmedCOV.Text = Properties.Resources.ObjectDetailsUserControlUseObjectConfCOV;
            radioButtonUnconfirmedCOV.Text = Properties.Resources.ObjectDetailsUserControlUseObjectUnconfCOV;
            labelMappingName.Text = Properties.Resources.ObjectDetailsUserControlMappingName;
            groupBoxDeviceInfo.Text = Properties.Resources.ObjectDetailsUserControlBACnetDevice;
            labelDeviceName.Text = Properties.Resources.ObjectDetailsUserControlDeviceName;
            labelDeviceId.Text = Properties.Resources.ObjectDetailsUserControlDeviceId;
            groupBoxObjectInfo.Text = Properties.Resources.ObjectDetailsUserControlBACnetObject;
            labelObjectName.Text = Properties.Resources.ObjectDetailsUserControlObjectName;
            labelObjectId.Text = Properties.Resources.ObjectDetailsUserControlObjectId;
            labelObjectType.Text = Properties.Resources.ObjectDetailsUserControlObjectType;
            labelProperties.Text = Properties.Resources.ObjectDetailsUserControlProperties;
            listViewProperties.Columns[0].Text = Properties.Resources.ObjectDetailsUserControlPropertyColumnName0;
            listViewProperties.Columns[1].Text = Properties.Resources.ObjectDetailsUserControlPropertyColumnName1;
            listViewProperties.Columns[2].Text = Properties.Resources.ObjectDetailsUserControlPropertyColumnName2;
            checkBoxPolling.Text = Properties.Resources.ObjectDetailsUserControlUsePolling;
		}
        internal string DisplayName
        {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }

        /// <summary>
        /// A null item changes nothing. Each flag is applied only when its key exists and parses
        /// with bool.TryParse, so a missing or unparsable value leaves the control as it was; clear
        /// first when reusing the control for another item.
        /// </summary>
        internal void FillContent(VideoOS.Platform.Item item)
        {
            if (item != null)
            {
                textBoxName.Text = item.Name;
                bool abool;
                if (item.Properties.ContainsKey(Constants.OBJPROP_USE_OBJECT_COV) && bool.TryParse(item.Properties[Constants.OBJPROP_USE_OBJECT_COV], out abool))
                {
                    checkBoxUseCOV.Checked = abool;
                    // Setting Checked raises CheckedChanged only when the value changes, so this
                    // explicit call keeps the radio buttons' enabled state in step even when the
                    // checkbox already held that value.
                    OnUseCOVChanged(null, null);
                }
                if (item.Properties.ContainsKey(Constants.OBJPROP_USE_CONF_NOTIFICATIONS) && bool.TryParse(item.Properties[Constants.OBJPROP_USE_CONF_NOTIFICATIONS], out abool))
                {
                    // The radio buttons share a group box, so checking Confirmed unchecks
                    // Unconfirmed; a false value unchecks Confirmed and leaves Unconfirmed as it
                    // was.
                    radioButtonConfirmedCOV.Checked = abool;
                }
                if (item.Properties.ContainsKey(Constants.OBJPROP_PROP_USE_POLLING) && bool.TryParse(item.Properties[Constants.OBJPROP_PROP_USE_POLLING], out abool))
                {
                    checkBoxPolling.Checked = abool;
                }

                if (item.Properties.ContainsKey(Constants.OBJPROP_DEVICENAME))
                {
                    textBoxDeviceName.Text = item.Properties[Constants.OBJPROP_DEVICENAME];
                }

                if (item.Properties.ContainsKey(Constants.OBJPROP_DEVICEID))
                {
                    textBoxDeviceId.Text = item.Properties[Constants.OBJPROP_DEVICEID];
                }

                if (item.Properties.ContainsKey(Constants.OBJPROP_OBJECTNAME))
                {
                    textBoxObjectName.Text = item.Properties[Constants.OBJPROP_OBJECTNAME];
                }

                if (item.Properties.ContainsKey(Constants.OBJPROP_OBJECTID))
                {
                    textBoxObjectId.Text = item.Properties[Constants.OBJPROP_OBJECTID];
                }

                if (item.Properties.ContainsKey(Constants.OBJPROP_OBJECTTYPE))
                {
                    textBoxObjectType.Text = item.Properties[Constants.OBJPROP_OBJECTTYPE];
                }

                // Rows are replaced only when the XML key is present. A type such as "EnumUnits"
                // is shown as "Enum", and any other type is shown unchanged.
                if (item.Properties.ContainsKey(Constants.OBJPROP_PROPERTIESXML))
                {
                    List<BACnetProperty> properties = BACnetItemManager.DecodePropertyXml(item.Properties[Constants.OBJPROP_PROPERTIESXML]);
                    listViewProperties.Items.Clear();
                    foreach (BACnetProperty property in properties)
                    {
                        var lvitem = listViewProperties.Items.Add(property.PropertyID);
                        lvitem.SubItems.Add(property.Type.StartsWith("Enum") ? "Enum" : property.Type);
                        lvitem.SubItems.Add(property.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the event with this control as sender, whichever control changed.
        /// </summary>
        internal void OnUserChange(object sender, EventArgs e)
        {
            if (ConfigurationChangedByUserDelegate != null)
                ConfigurationChangedByUserDelegate(this, new EventArgs());
        }

        internal void OnUseCOVChanged(object sender, EventArgs e)
        {
            // The chained assignment enables or disables both radio buttons to match the checkbox,
            // and the result is the checkbox state. Example: COV turned on with neither button
            // checked enables both and checks Unconfirmed. Turning COV off disables them and keeps
            // their checked state.
            if ((radioButtonConfirmedCOV.Enabled = radioButtonUnconfirmedCOV.Enabled = checkBoxUseCOV.Checked)
                && !radioButtonConfirmedCOV.Checked && !radioButtonUnconfirmedCOV.Checked)
            {
                radioButtonUnconfirmedCOV.Checked = true;
            };

            OnUserChange(sender, e);
        }

        /// <summary>
        /// item must not be null. Only Confirmed is stored, and Unconfirmed is implied when it is
        /// false. bool.ToString gives "True"/"False", which bool.TryParse in FillContent accepts.
        /// </summary>
        internal void UpdateItem(VideoOS.Platform.Item item)
        {
            item.Name = DisplayName;
            item.Properties[Constants.OBJPROP_USE_OBJECT_COV] = checkBoxUseCOV.Checked.ToString();
            item.Properties[Constants.OBJPROP_USE_CONF_NOTIFICATIONS] = radioButtonConfirmedCOV.Checked.ToString();
            item.Properties[Constants.OBJPROP_USE_OBJECTPOLLING] = checkBoxPolling.Checked.ToString();
        }

        /// <summary>
        /// Clearing checkBoxUseCOV raises OnUseCOVChanged, which disables the radio buttons again
        /// and, with COV off, picks no default. The read-only device and object fields and the
        /// property list keep their contents.
        /// </summary>
        internal void ClearContent()
        {
            textBoxName.Text = "";
            radioButtonConfirmedCOV.Enabled = radioButtonUnconfirmedCOV.Enabled = false;
            checkBoxUseCOV.Checked = radioButtonConfirmedCOV.Checked = radioButtonUnconfirmedCOV.Checked = false;
            checkBoxPolling.Checked = false;
        }
	}
}
