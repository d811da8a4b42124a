using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform.Admin;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    /// <summary>
    /// Options dialog page. The tree on the left picks which settings pane, client or server, is
    /// shown; both panes sit at (230, 2). Settings come in through FillContent and go out through
    /// the Settings property as string pairs.
    /// </summary>
    public class BACnetToolsOptionsDialogUserControl : ToolsOptionsDialogUserControl
    {
        private bool _initializing = false;
        private IContainer components;
        private TreeView treeView1;
        private BACnetToolsOptionsDialogServerSettingsUserControl _serverSettings;
        private BACnetToolsOptionsDialogClientSettingsUserControl _clientSettings;

        /// <summary>
        /// True if either pane saw a change. Assigning sets or clears both panes' flags together.
        /// </summary>
        public bool SettingsChanged
        {
            get
            {
                return ((_clientSettings.ValueChanged) || (_serverSettings.ValueChanged));
            }
            set
            {
                _clientSettings.ValueChanged = _serverSettings.ValueChanged = value;
            }
        }

        private bool _enabled = Constants.ClientSettingDefaultEnabled;
        private bool _serverEnabled = Constants.ServerSettingDefaultEnabled;
        private string _segmentation = Constants.ClientSettingDefaultSegmentation;
        private int _apduTimeout = Constants.ClientSettingDefaultApduTimeout;
        private int _maxRetries = Constants.ClientSettingDefaultMaxRetries;
        private int _clientTsmPoolSize = Constants.ClientSettingDefaultClientTsmPoolSize;
        private int _maxApduLength = Constants.ClientSettingDefaultMaxApduLength;
        private int _maxSegmentAccepted = Constants.ClientSettingDefaultMaxSegmentsAccepted;
        private int _windowSize = Constants.ClientSettingDefaultWindowSize;
        private int _segmentTimeout = Constants.ClientSettingDefaultSegmentTimeout;
        private int _covLifetime = Constants.ClientSettingDefaultCOVLifetime;
        private int _pollTimerInterval = Constants.ClientSettingDefaultPollTimerInterval;
        private int _whoIsInterval = Constants.ClientSettingDefaultWhoIsInterval;
        private int _instanceNumber = Constants.ServerSettingDefaultInstanceNumber;
        private Dictionary<string, string> _settings = new Dictionary<string, string>();
        private string _className = "BACnetToolsOptionsDialogUserControl";

        /// <summary>
        /// The tree must hold at least two nodes. An error here is logged, and the page keeps the
        /// designer texts.
        /// </summary>
        public BACnetToolsOptionsDialogUserControl()
        {
            InitializeComponent();
            try
            {
                // Put UI-strings from resources into the usercontrol components 
                treeView1.Nodes[0].Text = Properties.Resources.ClientSettingsUserControlBACnetClient;
                treeView1.Nodes[1].Text = Properties.Resources.ClientSettingsUserControlBACnetServer;
                // Selecting the first node raises AfterSelect, which shows the client pane and
                // hides the server pane.
                treeView1.SelectedNode = treeView1.Nodes[0];
            }
            catch (Exception ex)
            {
                Logger.LogException(_className, "BACnetToolsOptionsDialogUserControl", ex);
            }
        }

        /// <summary>
        /// Called when the options are shown. Put options values in the usercontrol components.
        /// </summary>
        public void FillContent(Dictionary<string, string> Settings)
        {
            _initializing = true;
            // With null Settings, both panes keep what they showed before.
            if (Settings != null)
            {
                // The caller's dictionary is kept, not copied. The Settings getter later writes
                // into this same object, so keys this page does not handle pass through unchanged.
                _settings = Settings;
                // A missing key keeps the field's current value, which is the Constants default on
                // first use. A present but unparseable value does not: TryParse sets the field to
                // false or 0.
                if (_settings.ContainsKey("Enabled"))
                    bool.TryParse(_settings["Enabled"], out _enabled);

                if (_settings.ContainsKey("ApduTimeout"))
                    int.TryParse(_settings["ApduTimeout"], out _apduTimeout);

                if (_settings.ContainsKey("MaxRetries"))
                    int.TryParse(_settings["MaxRetries"], out _maxRetries);

                if (_settings.ContainsKey("ClientTsmPoolSize"))
                    int.TryParse(_settings["ClientTsmPoolSize"], out _clientTsmPoolSize);

                if (_settings.ContainsKey("MaxApduLength"))
                    int.TryParse(_settings["MaxApduLength"], out _maxApduLength);

                if (_settings.ContainsKey("Segmentation"))
                    _segmentation = _settings["Segmentation"];

                if (_settings.ContainsKey("MaxSegmentAccepted"))
                    int.TryParse(_settings["MaxSegmentAccepted"], out _maxSegmentAccepted);

                if (_settings.ContainsKey("WindowSize"))
                    int.TryParse(_settings["WindowSize"], out _windowSize);

                if (_settings.ContainsKey("SegmentTimeout"))
                    int.TryParse(_settings["SegmentTimeout"], out _segmentTimeout);

                if (_settings.ContainsKey("PollTimerInterval"))
                    int.TryParse(_settings["PollTimerInterval"], out _pollTimerInterval);

                if (_settings.ContainsKey("CovLifetime"))
                    int.TryParse(_settings["CovLifetime"], out _covLifetime);

                if (_settings.ContainsKey("WhoIsInterval"))
                    int.TryParse(_settings["WhoIsInterval"], out _whoIsInterval);

                if (_settings.ContainsKey("ServerEnabled"))
                    bool.TryParse(_settings["ServerEnabled"], out _serverEnabled);

                if (_settings.ContainsKey("InstanceNumber"))
                    int.TryParse(_settings["InstanceNumber"], out _instanceNumber);

                // Assigning to the panes raises their change events, so ValueChanged may be true
                // after filling even though the user changed nothing.
                _clientSettings.ClientEnabled = _enabled;
                _clientSettings.ApduTimeout = _apduTimeout;
                _clientSettings.MaxRetries = _maxRetries;
                _clientSettings.ClientTsmPoolSize = _clientTsmPoolSize;
                _clientSettings.MaxApduLength = _maxApduLength;
                _clientSettings.Segmentation = _segmentation;
                _clientSettings.MaxSegmentAccepted = _maxSegmentAccepted;
                _clientSettings.WindowSize = _windowSize;
                _clientSettings.SegmentTimeout = _segmentTimeout;
                _clientSettings.PollTimerInterval = _pollTimerInterval;
                _clientSettings.CovLifetime = _covLifetime;
                _clientSettings.WhoIsInterval = _whoIsInterval;

                _serverSettings.ServerEnabled = _serverEnabled;
                // A stored InstanceNumber outside 0..4194302 throws here, and nothing in this
                // method catches it.
                _serverSettings.InstanceNumber = _instanceNumber;
            }
            _initializing = false;
        }

        /// <summary>
        /// Called when user presses OK or other button to close the options dialog. Asks the user to confirm the change.
        /// </summary>
        public bool ValidateFieldsWhichMayBeIncomplete()
        {
            // Closing the box without pressing OK counts as Cancel and returns false.
            DialogResult result = MessageBox.Show(Properties.Resources.ChangeSettingsWarningMessage,
                Properties.Resources.ChangeSettingsCaption, MessageBoxButtons.OKCancel);
            return result == DialogResult.OK;
        }

        public void ShowFailedToSaveSettingsMessage()
        {
            MessageBox.Show(Properties.Resources.ChangeSettingsSaveFailure);
        }

        /// <summary>
        /// Called when user presses OK or other button to close the options dialog. Return new user configured settings.
        /// </summary>
        public Dictionary<string, string> Settings
        {
            get
            {
                try
                {
                    // Booleans are written as "True"/"False". bool.TryParse in FillContent reads
                    // them back regardless of case.
                    _settings["Enabled"] = _clientSettings.ClientEnabled.ToString();
                    _settings["ApduTimeout"] = _clientSettings.ApduTimeout.ToString();
                    _settings["MaxRetries"] = _clientSettings.MaxRetries.ToString();
                    _settings["ClientTsmPoolSize"] = _clientSettings.ClientTsmPoolSize.ToString();
                    _settings["MaxApduLength"] = _clientSettings.MaxApduLength.ToString();
                    _settings["Segmentation"] = _clientSettings.Segmentation;
                    _settings["MaxSegmentAccepted"] = _clientSettings.MaxSegmentAccepted.ToString();
                    _settings["WindowSize"] = _clientSettings.WindowSize.ToString();
                    _settings["SegmentTimeout"] = _clientSettings.SegmentTimeout.ToString();
                    _settings["PollTimerInterval"] = _clientSettings.PollTimerInterval.ToString();
                    _settings["CovLifetime"] = _clientSettings.CovLifetime.ToString();
                    _settings["WhoIsInterval"] = _clientSettings.WhoIsInterval.ToString();

                    _settings["ServerEnabled"] = _serverSettings.ServerEnabled.ToString();
                    _settings["InstanceNumber"] = _serverSettings.InstanceNumber.ToString();
                }
                catch (Exception ex)
                {
                    // Keys written before the failure hold new values and later keys keep their
                    // old ones. The dictionary is returned either way.
                    Logger.LogException(_className, "Settings", ex);
                }

                return _settings;
            }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Matches on the node Name, not its Text, because the constructor replaces Text with
            // resource strings. Any other node leaves visibility unchanged.
            if (e.Node.Name == "NodeBACnetServer")
            {
                _clientSettings.Visible = false;
                _serverSettings.Visible = true;
            }
            else if (e.Node.Name == "NodeBACnetClient")
            {
                _clientSettings.Visible = true;
                _serverSettings.Visible = false;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("BACnet Client");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("BACnet Server");
            this.treeView1 = new System.Windows.Forms.TreeView();
            this._serverSettings = new BACnetToolsOptionsDialogServerSettingsUserControl();
            this._clientSettings = new BACnetToolsOptionsDialogClientSettingsUserControl();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.Location = new System.Drawing.Point(13, 8);
            this.treeView1.Name = "treeView1";
            treeNode1.Name = "NodeBACnetClient";
            treeNode1.Text = "BACnet Client";
            treeNode2.Name = "NodeBACnetServer";
            treeNode2.Text = "BACnet Server";
            this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
            this.treeView1.Size = new System.Drawing.Size(211, 373);
            this.treeView1.TabIndex = 4;
            this.treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            // 
            // _serverSettings
            // 
            this._serverSettings.InstanceNumber = 0;
            this._serverSettings.Location = new System.Drawing.Point(230, 2);
            this._serverSettings.Name = "_serverSettings";
            this._serverSettings.ServerEnabled = false;
            this._serverSettings.Size = new System.Drawing.Size(412, 383);
            this._serverSettings.TabIndex = 5;
            this._serverSettings.Visible = false;
            // 
            // _clientSettings
            // 
            this._clientSettings.ApduTimeout = 6;
            this._clientSettings.ClientEnabled = true;
            this._clientSettings.ClientTsmPoolSize = 150;
            this._clientSettings.CovLifetime = 3600;
            this._clientSettings.Location = new System.Drawing.Point(230, 2);
            this._clientSettings.MaxApduLength = 1476;
            this._clientSettings.MaxRetries = 3;
            this._clientSettings.MaxSegmentAccepted = 32;
            this._clientSettings.Name = "_clientSettings";
            this._clientSettings.PollTimerInterval = 3;
            this._clientSettings.SegmentTimeout = 5;
            this._clientSettings.Size = new System.Drawing.Size(412, 383);
            this._clientSettings.TabIndex = 6;
            this._clientSettings.WhoIsInterval = 3600;
            this._clientSettings.WindowSize = 16;
            // 
            // BACnetToolsOptionsDialogUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._clientSettings);
            this.Controls.Add(this._serverSettings);
            this.Controls.Add(this.treeView1);
            this.Name = "BACnetToolsOptionsDialogUserControl";
            this.Size = new System.Drawing.Size(655, 385);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
