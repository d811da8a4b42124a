using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    /// <summary>
    /// Add page for a watched property: lists the parent object's properties. Those already added
    /// are greyed out and cannot be chosen.
    /// </summary>
    public class BACnetAddPropertyUserControl : UserControl
    {
        private ListView listViewProperties;

        public BACnetAddPropertyUserControl()
        {
            listViewProperties = new ListView();
            listViewProperties.Dock = DockStyle.Fill;
            listViewProperties.View = View.Details;
            listViewProperties.FullRowSelect = true;
            listViewProperties.MultiSelect = false;
            listViewProperties.HideSelection = false;
            listViewProperties.Name = "listViewProperties";
            listViewProperties.Columns.Add(Properties.Resources.ObjectDetailsUserControlPropertyColumnName0, 200);
            listViewProperties.Columns.Add(Properties.Resources.ObjectDetailsUserControlPropertyColumnName1, 100);
            listViewProperties.Columns.Add(Properties.Resources.ObjectDetailsUserControlPropertyColumnName2, 200);
            Controls.Add(listViewProperties);
            Name = "BACnetAddPropertyUserControl";
            Size = new Size(520, 300);
        }

        public Item ParentItem { get; set; }

        /// <summary>
        /// The properties to offer; Item1 tells that the property has already been added.
        /// </summary>
        public List<Tuple<bool, BACnetProperty>> BACnetProperties
        {
            set
            {
                listViewProperties.Items.Clear();
                foreach (Tuple<bool, BACnetProperty> property in value)
                {
                    ListViewItem item = listViewProperties.Items.Add(property.Item2.PropertyID);
                    item.SubItems.Add(property.Item2.Type.StartsWith("Enum") ? "Enum" : property.Item2.Type);
                    item.SubItems.Add(property.Item2.Value);
                    item.Tag = property;
                    if (property.Item1)
                    {
                        item.ForeColor = SystemColors.GrayText;
                    }
                }
            }
        }

        /// <summary>
        /// The selected property, or null when none is selected or the selected one is already added.
        /// </summary>
        public BACnetProperty SelectedProperty
        {
            get
            {
                if (listViewProperties.SelectedItems.Count == 0)
                {
                    return null;
                }
                Tuple<bool, BACnetProperty> property = (Tuple<bool, BACnetProperty>)listViewProperties.SelectedItems[0].Tag;
                return property.Item1 ? null : property.Item2;
            }
        }
    }
}
