/*
 * Hosts a tree view that fills the control; on Load it wraps that tree in a GUITree and stores it
 * in the public guiTree field, so guiTree stays null until the control is first loaded. ItemName
 * reads the selected node's Name.
 */
using System;
using System.Windows.Forms;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using VideoOS.CustomDevelopment.BACnetDeviceScan;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
	public partial class BACnetAddDeviceUserControl : System.Windows.Forms.UserControl
	{
		public BACnetAddDeviceUserControl()
		{
			InitializeComponent();
            Load += new EventHandler(BACnetAddDeviceUserControl_Load);
		}

        void BACnetAddDeviceUserControl_Load(object sender, EventArgs e)
        {
            guiTree = new GUITree(tree);
        }

        /// <summary>
        /// Adds a root node whose text is Name; Net is not used, and the new node's Name key stays
        /// empty.
        /// </summary>
        public void AddNodeTest(int Net, string Name)
        {
            tree.Nodes.Add(Name);
        }
        private delegate void AddNodeDelegateTest(int Net, string Name);

        public string ItemName
        {
            get
            {
                // The selected node's Name, or null when no node is selected.
                return tree.SelectedNode?.Name;
            }
            set
            {
                
            }
        }
	}
}
