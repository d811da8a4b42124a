using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TeldeTor;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetDeviceScan;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    /// <summary>
    /// Add page for a BACnet object: when first shown it scans the network into the tree and offers
    /// the object selected there. The timeouts come in seconds, as the options keep them; the scan
    /// takes milliseconds.
    /// </summary>
    public class DeviceScanUserControl : UserControl
    {
        private TreeView tree;
        private DumpAll _dumpAll;
        private int _maxApduLength;
        private int _apduTimeout;
        private int _maxRetries;
        private Segmentation _segmentation;
        private ushort _maxSegmentAccepted;
        private int _segmentTimeout;

        public DeviceScanUserControl(int maxApduLength, int apduTimeout, int maxRetries, Segmentation segmentation, ushort maxSegmentAccepted, int segmentTimeout)
        {
            _maxApduLength = maxApduLength;
            _apduTimeout = apduTimeout;
            _maxRetries = maxRetries;
            _segmentation = segmentation;
            _maxSegmentAccepted = maxSegmentAccepted;
            _segmentTimeout = segmentTimeout;

            tree = new TreeView();
            tree.Dock = DockStyle.Fill;
            tree.Name = "tree";
            Controls.Add(tree);
            Name = "DeviceScanUserControl";
            Size = new System.Drawing.Size(314, 157);
            Load += new EventHandler(DeviceScanUserControl_Load);
        }

        void DeviceScanUserControl_Load(object sender, EventArgs e)
        {
            // Scan results arrive on the service point's threads and are handed to the UI thread.
            _dumpAll = new DumpAll(new GUITree(tree), action => { if (IsHandleCreated && !IsDisposed) BeginInvoke(action); });
            _dumpAll.Start("", _maxApduLength, _apduTimeout * 1000, _maxRetries, _segmentation, _maxSegmentAccepted, _segmentTimeout * 1000);
            _dumpAll.SendWhoIs(Broadcast.GlobalNet, null);
        }

        /// <summary>
        /// The object of the selected tree node with its own and its device's properties; null
        /// while no object node is selected or its properties have not been read yet.
        /// </summary>
        public BACnetObject SelectedObject
        {
            get
            {
                TreeNode node = tree.SelectedNode;
                if (node == null || !(node.Tag is ObjectId) || node.Parent == null || !(node.Parent.Tag is Device))
                {
                    return null;
                }
                Device device = (Device)node.Parent.Tag;
                ObjectId objectId = (ObjectId)node.Tag;
                Dictionary<PropertyId, Tuple<object, string>> properties = device.GetProperties(objectId);
                if (properties == null)
                {
                    return null;
                }
                return new BACnetObject(device, device.GetProperties(device.DeviceId), objectId, properties);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _dumpAll != null)
            {
                _dumpAll.Clear();
                _dumpAll.Stop();
                _dumpAll = null;
            }
            base.Dispose(disposing);
        }
    }
}
