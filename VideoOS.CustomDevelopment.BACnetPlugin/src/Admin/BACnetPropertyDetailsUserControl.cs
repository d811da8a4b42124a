/*
 * Edits one mapping Item for a BACnet property: FillContent copies the item's string properties
 * into the controls, and UpdateItem writes the controls back under the same keys. The property
 * type, held in _type, decides three things: which entries fill the three value-match combo boxes,
 * whether typed match text must parse as a number, and which match controls are enabled. Each user
 * edit wired in the designer raises ConfigurationChangedByUser through OnUserChange, so a host can
 * tell the configuration changed. ClearContent should run before refilling, because FillContent
 * appends to the combo box lists instead of replacing them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using VideoOS.CustomDevelopment.BACnetPlugin.Properties;
using VideoOS.Platform;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    public partial class BACnetPropertyDetailsUserControl : UserControl
    {
        /// <summary>
        /// Type text read from the item: "numeric", "boolean", "string" and values starting with
        /// "Enum" are handled, and anything else turns value matching off. Stays "string" until an
        /// item is filled.
        /// </summary>
        private string _type = "string";

        public BACnetPropertyDetailsUserControl()
        {
            // The designer must create the controls before the resource texts below can replace
            // their captions.
            InitializeComponent();

            //*********************************************************************
            // Setting the TEXT properties of the UI components from Resources.resx for easy Internationalization.
            //*********************************************************************
            groupBoxMilestoneMapping.Text = Resources.PropertyDetailsUserControlMilestoneMapping;
            labelName.Text = Resources.PropertyDetailsUserControlMappingName;
            groupBoxBACnetProperty.Text = Resources.PropertyDetailsUserControlBACnetProperty;
            labelPropertyName.Text = Resources.PropertyDetailsUserControlPropertyId;
            groupBoxEvents.Text = Resources.PropertyDetailsUserControlEvents;
            checkBoxValueChanged.Text = Resources.PropertyDetailsUserControlValueChanged;
            checkBoxValueMatchA.Text = Resources.PropertyDetailsUserControlValueMatchA;
            checkBoxValueMatchB.Text = Resources.PropertyDetailsUserControlValueMatchB;
            checkBoxValueMatchC.Text = Resources.PropertyDetailsUserControlValueMatchC;
        }

        /// <summary>
        /// Empties the combo box lists and blanks the texts so the next FillContent starts fresh;
        /// check boxes and _type keep their values. Changing the texts can raise TextChanged and so
        /// ConfigurationChangedByUser.
        /// </summary>
        internal void ClearContent()
        {
            comboBoxValueMatchA.Items.Clear();
            comboBoxValueMatchB.Items.Clear();
            comboBoxValueMatchC.Items.Clear();
            textBoxName.Text = textBoxValueMatchA.Text =
            textBoxValueMatchB.Text = textBoxValueMatchC.Text = 
            comboBoxValueMatchA.Text = 
            comboBoxValueMatchB.Text = 
            comboBoxValueMatchC.Text = "";
        }

        /// <summary>
        /// Backed by the name text box; UpdateItem copies it into Item.Name.
        /// </summary>
        internal string DisplayName
        {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }

        internal event EventHandler ConfigurationChangedByUser;

        /// <summary>
        /// Shared handler for the designer's change events. Programmatic changes made in
        /// FillContent and ClearContent also pass through here. Nothing is raised when no one
        /// subscribes.
        /// </summary>
        internal void OnUserChange(object sender, EventArgs e)
        {
            if (ConfigurationChangedByUser != null)
            {
                ConfigurationChangedByUser(this, new EventArgs());
            }
        }

        /// <summary>
        /// A null item leaves the controls as they are. _type is set first because the caption, the
        /// combo entries and the enabled state all depend on it.
        /// </summary>
        internal void FillContent(Item item)
        {
            if (item != null)
            {
                bool tempValid;
                List<string> values = new List<string>();
                // A missing type key falls back to "string".
                _type = item.Properties.ContainsKey(Common.Constants.PROPPROP_PROPERTYTYPE) ? item.Properties[Common.Constants.PROPPROP_PROPERTYTYPE].ToString() : "string";

                textBoxName.Text = item.Name;
                textBoxPropertyName.Text = item.Properties.ContainsKey(Common.Constants.PROPPROP_PROPERTYNAME) ? item.Properties[Common.Constants.PROPPROP_PROPERTYNAME].ToString(): "";
				// Example: "Enum:On,Off" shows "(Enumerator)", while "numeric" shows "(numeric)".
				textBoxPropertyName.Text += " (" + (_type.StartsWith("Enum") ? "Enumerator" : _type) + ")";
                // A missing key or unparsable text gives false. bool.TryParse ignores case, so it
                // reads back the "True"/"False" that UpdateItem stores.
                checkBoxValueChanged.Checked = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUECHANGEEVENT) ? (bool.TryParse(item.Properties[Common.Constants.PROPPROP_VALUECHANGEEVENT], out tempValid) ? tempValid : false) : false;

                checkBoxValueMatchA.Checked = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHACHECKED) ? (bool.TryParse(item.Properties[Common.Constants.PROPPROP_VALUEMATCHACHECKED], out tempValid) ? tempValid : false) : false;
                checkBoxValueMatchB.Checked = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHBCHECKED) ? (bool.TryParse(item.Properties[Common.Constants.PROPPROP_VALUEMATCHBCHECKED], out tempValid) ? tempValid : false) : false;
                checkBoxValueMatchC.Checked = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHCCHECKED) ? (bool.TryParse(item.Properties[Common.Constants.PROPPROP_VALUEMATCHCCHECKED], out tempValid) ? tempValid : false) : false;

                // Match texts are restored exactly as stored, with an empty text when the key is
                // missing.
                textBoxValueMatchA.Text = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHATEXTFIELD) ? item.Properties[Common.Constants.PROPPROP_VALUEMATCHATEXTFIELD].ToString() : "";
                textBoxValueMatchB.Text = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHBTEXTFIELD) ? item.Properties[Common.Constants.PROPPROP_VALUEMATCHBTEXTFIELD].ToString() : "";
                textBoxValueMatchC.Text = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHCTEXTFIELD) ? item.Properties[Common.Constants.PROPPROP_VALUEMATCHCTEXTFIELD].ToString() : "";

                int tmpIndex;
                // Picks the operator or value list offered in all three combo boxes.
                if (_type == "numeric")
                {
                    values.AddRange(Common.Constants.numericFilter);
                }
                else if (_type == "boolean")
                {
                    values.AddRange(Common.Constants.booleanFilter);
                }
                else if (_type == "string")
                {
                    values.AddRange(Common.Constants.stringFilter);
                }
				else if (_type.StartsWith("Enum"))
				{
					// Takes the segment after the first colon and splits it on commas, dropping
					// blank entries; "Enum:Active,Inactive," yields Active and Inactive.
					string[] filters = _type.Split(':')[1].Split(',');
					foreach (string filter in filters)
					{
						if (!string.IsNullOrWhiteSpace(filter))
						{
							values.Add(filter);
						}
					}
				}
				else
                {
                    // Unsupported type: the three matches are unchecked here, and SetEnabledState
                    // later disables every match control. The value list stays empty, so the combo
                    // boxes get no entries.
                    checkBoxValueMatchA.Enabled = checkBoxValueMatchB.Enabled = checkBoxValueMatchC.Enabled = checkBoxValueMatchA.Checked = checkBoxValueMatchB.Checked = checkBoxValueMatchC.Checked = false;
                }
                comboBoxValueMatchA.Items.AddRange(values.ToArray());
                comboBoxValueMatchB.Items.AddRange(values.ToArray());
                comboBoxValueMatchC.Items.AddRange(values.ToArray());
                // A missing key gives index 0; a stored value not in the list gives IndexOf -1,
                // which also falls back to the first entry.
                tmpIndex = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHASELECTEDVALUE) ? comboBoxValueMatchA.Items.IndexOf(item.Properties[Common.Constants.PROPPROP_VALUEMATCHASELECTEDVALUE].ToString()) : 0;
                // The guard is needed because setting SelectedIndex to 0 on an empty list throws.
                if (comboBoxValueMatchA.Items.Count > 0)
                {
                    comboBoxValueMatchA.SelectedIndex = tmpIndex > -1 ? tmpIndex : 0;
                }

                tmpIndex = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHBSELECTEDVALUE) ? comboBoxValueMatchB.Items.IndexOf(item.Properties[Common.Constants.PROPPROP_VALUEMATCHBSELECTEDVALUE].ToString()) : 0;
                if (comboBoxValueMatchB.Items.Count > 0)
                {
                    comboBoxValueMatchB.SelectedIndex = tmpIndex > -1 ? tmpIndex : 0;
                }
                
                tmpIndex = item.Properties.ContainsKey(Common.Constants.PROPPROP_VALUEMATCHCSELECTEDVALUE) ? comboBoxValueMatchC.Items.IndexOf(item.Properties[Common.Constants.PROPPROP_VALUEMATCHCSELECTEDVALUE].ToString()) : 0;
                if (comboBoxValueMatchC.Items.Count > 0)
                {
                    comboBoxValueMatchC.SelectedIndex = tmpIndex > -1 ? tmpIndex : 0;
                }
                // Runs last, once _type and the check states are set.
                SetEnabledState();
            }
        }

        /// <summary>
        /// Writes every value as a string under the keys FillContent reads, and relies on _type
        /// from the item filled last. The type and property-name keys are not written.
        /// </summary>
        internal void UpdateItem(Item item)
        {
            item.Name = DisplayName;
            item.Properties[Common.Constants.PROPPROP_VALUECHANGEEVENT] = checkBoxValueChanged.Checked.ToString();

            item.Properties[Common.Constants.PROPPROP_VALUEMATCHACHECKED] = checkBoxValueMatchA.Checked.ToString();
            // No selection is stored as an empty string.
            item.Properties[Common.Constants.PROPPROP_VALUEMATCHASELECTEDVALUE] = comboBoxValueMatchA.SelectedItem == null ? "" : comboBoxValueMatchA.SelectedItem.ToString();
            double tmp;
            // For numeric types, text that fails to parse, such as a lone "-", is stored as "";
            // parsed values are reformatted in the current culture. Other types store the text
            // unchanged, even when the box is disabled.
            item.Properties[Common.Constants.PROPPROP_VALUEMATCHATEXTFIELD] = _type != "numeric" ? textBoxValueMatchA.Text : (double.TryParse(textBoxValueMatchA.Text, out tmp) ? tmp.ToString() : "");
            item.Properties[Common.Constants.PROPPROP_VALUEMATCHBCHECKED] = checkBoxValueMatchB.Checked.ToString();
            item.Properties[Common.Constants.PROPPROP_VALUEMATCHBSELECTEDVALUE] = comboBoxValueMatchB.SelectedItem == null ? "" : comboBoxValueMatchB.SelectedItem.ToString();
            item.Properties[Common.Constants.PROPPROP_VALUEMATCHBTEXTFIELD] = _type != "numeric" ? textBoxValueMatchB.Text : (double.TryParse(textBoxValueMatchB.Text, out tmp) ? tmp.ToString() : "");
            item.Properties[Common.Constants.PROPPROP_VALUEMATCHCCHECKED] = checkBoxValueMatchC.Checked.ToString();
            item.Properties[Common.Constants.PROPPROP_VALUEMATCHCSELECTEDVALUE] = comboBoxValueMatchC.SelectedItem == null ? "" : comboBoxValueMatchC.SelectedItem.ToString();
            item.Properties[Common.Constants.PROPPROP_VALUEMATCHCTEXTFIELD] = _type != "numeric" ? textBoxValueMatchC.Text : (double.TryParse(textBoxValueMatchC.Text, out tmp) ? tmp.ToString() : "");
        }

        /// <summary>
        /// The enabled state is refreshed before listeners are notified.
        /// </summary>
        private void checkBoxValueMatch_CheckedChanged(object sender, EventArgs e)
        {
            SetEnabledState();
            OnUserChange(sender, e);
        }

        private void textBoxValueMatch_KeyPress(object sender, KeyPressEventArgs e)
        {
            double tmp = 0;
            // The key is checked where it lands in the text; a lone minus sign may still begin a
            // negative number.
            TextBox textBox = (TextBox) sender;
            string text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.KeyChar.ToString());
            // Handled = true discards the key, and only numeric types are filtered; Backspace
            // always passes. Example: with "12" and the caret at the end, "a" gives "12a", which
            // fails to parse and is rejected, while a decimal separator gives "12.", which parses
            // and is kept.
            e.Handled = _type == "numeric" && e.KeyChar != (char)Keys.Back && !double.TryParse(text, out tmp) && text != System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign;
        }

        /// <summary>
        /// Depends only on _type and not on the check boxes. Boolean and Enum matches are chosen
        /// through the combo box alone, so their text boxes are disabled.
        /// </summary>
        private void SetEnabledState()
        {
            if (_type == "numeric" || _type == "string")
            {
                checkBoxValueMatchA.Enabled = checkBoxValueMatchB.Enabled = checkBoxValueMatchC.Enabled = 
                    comboBoxValueMatchA.Enabled = comboBoxValueMatchB.Enabled = comboBoxValueMatchC.Enabled = 
                    textBoxValueMatchA.Enabled = textBoxValueMatchB.Enabled = textBoxValueMatchC.Enabled = true;
            }
            else if (_type  == "boolean" || _type.StartsWith("Enum"))
            {
				checkBoxValueMatchA.Enabled = checkBoxValueMatchB.Enabled = checkBoxValueMatchC.Enabled =
                    comboBoxValueMatchA.Enabled = comboBoxValueMatchB.Enabled = comboBoxValueMatchC.Enabled = true;
                textBoxValueMatchA.Enabled = textBoxValueMatchB.Enabled = textBoxValueMatchC.Enabled = false;
            }
            else    // Unsupported data will not be allowed for Value Match
            {
                checkBoxValueMatchA.Enabled = checkBoxValueMatchB.Enabled = checkBoxValueMatchC.Enabled =
                    comboBoxValueMatchA.Enabled = comboBoxValueMatchB.Enabled = comboBoxValueMatchC.Enabled =
                    textBoxValueMatchA.Enabled = textBoxValueMatchB.Enabled = textBoxValueMatchC.Enabled = false;
            }
        }
    }
}
