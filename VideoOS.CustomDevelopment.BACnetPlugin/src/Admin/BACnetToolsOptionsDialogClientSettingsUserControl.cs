/*
 * Shows the BACnet client settings as a WinForms panel and exposes each one as a typed property
 * backed by a single control. InitializeComponent builds the controls with their ranges and
 * starting values, and the constructor then replaces most captions with resource strings. Every
 * input control's change event goes to OnValueChanged, which sets the public ValueChanged flag.
 * The handlers are attached only after the designer assigns each starting value, so building the
 * panel leaves the flag false. Writing a different value through a property setter raises the same
 * events, so loading values into the panel can set the flag.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    /// <summary>
    /// Panel of BACnet client options. Each public property reads or writes one control, so a value
    /// can only fall within that control's range.
    /// </summary>
    public class BACnetToolsOptionsDialogClientSettingsUserControl : UserControl
    {
        #region Private fields

        /// <summary>
        /// Only OnValueChanged sets this flag, and this class never clears it.
        /// </summary>
        public bool ValueChanged;

        private IContainer components;
        private GroupBox groupBoxClientSettings;
        private Label labelWhoIsInterval;
        private NumericUpDown numericUpDownWhoIsInterval;
        private Label labelPollTimerInterval;
        private NumericUpDown numericUpDownPollTimerInterval;
        private Label labelSegmentTimeout;
        private NumericUpDown numericUpDownSegmentTimeout;
        private Label labelWindowSize;
        private NumericUpDown numericUpDownWindowSize;
        private Label labelMaxSegmentAccepted;
        private NumericUpDown numericUpDownMaxSegmentAccepted;
        private Label labelSegmentation;
        /// <summary>
        /// Uses DropDownList style with the items Both, None, Receive and Transmit in that order,
        /// so the user cannot type other text and index 0 is always Both.
        /// </summary>
        private ComboBox comboBoxSegmentation;
        private Label labelMaxApduLength;
        private NumericUpDown numericUpDownMaxApduLength;
        private Label labelClientTsmPoolSize;
        private Label labelMaxRetries;
        private Label labelApduTimeout;
        private NumericUpDown numericUpDownClientTsmPoolSize;
        private NumericUpDown numericUpDownMaxRetries;
        private NumericUpDown numericUpDownApduTimeout;
        private CheckBox checkBoxEnabled;
        private NumericUpDown numericUpDownCovLifetime;
        private Label labelCovLifetime;
        /// <summary>
        /// Shows a row of underscores at y = 118 as a divider between the upper block (Enabled,
        /// Who-Is, poll, COV) and the lower block (TSM pool onward).
        /// </summary>
        private Label label1;

        #endregion

        #region Constructor

        public BACnetToolsOptionsDialogClientSettingsUserControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the resource texts replace the captions the
            // designer assigned.
            checkBoxEnabled.Text = Properties.Resources.ClientSettingsUserControlEnabled;
            labelApduTimeout.Text = Properties.Resources.ClientSettingsUserControlApduTimeout;
            labelMaxRetries.Text = Properties.Resources.ClientSettingsUserControlMaxRetries;
            labelClientTsmPoolSize.Text = Properties.Resources.ClientSettingsUserControlClientTsmPoolSize;
            labelMaxApduLength.Text = Properties.Resources.ClientSettingsUserControlMaxApduLength;
            labelSegmentation.Text = Properties.Resources.ClientSettingsUserControlSegmentation;
            labelMaxSegmentAccepted.Text = Properties.Resources.ClientSettingsUserControlMaxSegmentAccepted;
            labelWindowSize.Text = Properties.Resources.ClientSettingsUserControlWindowSize;
            labelSegmentTimeout.Text = Properties.Resources.ClientSettingsUserControlSegmentTimeout;
            labelPollTimerInterval.Text = Properties.Resources.ClientSettingsUserControlPollTimerInterval;
            labelCovLifetime.Text = Properties.Resources.ClientSettingsUserControlCovLifetime;
            // The group box caption and the divider label keep the text the designer gave them.
            labelWhoIsInterval.Text = Properties.Resources.ClientSettingsUserControlWhoIsInterval;
        }

        /// <summary>
        /// Handles the checkbox's CheckedChanged, the combo box's SelectedIndexChanged and the
        /// ValueChanged of all ten NumericUpDown controls. It ignores the sender, so the flag shows
        /// that some value changed, not which one.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            ValueChanged = true;
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Starts checked. Assigning the opposite state raises CheckedChanged and so sets
        /// ValueChanged.
        /// </summary>
        public bool ClientEnabled
        {
            get { return checkBoxEnabled.Checked; }
            set { checkBoxEnabled.Checked = value; }
        }

        /// <summary>
        /// Each numeric setter throws ArgumentOutOfRangeException for a value outside the control's
        /// Minimum and Maximum. Each getter casts the decimal value to int.
        /// </summary>
        public int ApduTimeout
        {
            // No Minimum is set, so NumericUpDown's default of 0 applies and the range is 0 to
            // 3600.
            get { return (int)numericUpDownApduTimeout.Value; }
            set { numericUpDownApduTimeout.Value = value; }
        }

        /// <summary>
        /// The range is 0 to 255 because no Minimum is set; the starting value is 3.
        /// </summary>
        public int MaxRetries
        {
            get { return (int)numericUpDownMaxRetries.Value; }
            set { numericUpDownMaxRetries.Value = value; }
        }

        /// <summary>
        /// Accepts 1 to 65535.
        /// </summary>
        public int ClientTsmPoolSize
        {
            get { return (int)numericUpDownClientTsmPoolSize.Value; }
            set { numericUpDownClientTsmPoolSize.Value = value; }
        }

        /// <summary>
        /// Accepts 50 to 1476; the default is 1476.
        /// </summary>
        public int MaxApduLength
        {
            get { return (int)numericUpDownMaxApduLength.Value; }
            set { numericUpDownMaxApduLength.Value = value; }
        }

        /// <summary>
        /// Returns one of the four item strings exactly as they appear in the combo box.
        /// </summary>
        public string Segmentation
        {
            // The combo box starts with no selection, so assign Segmentation before reading it.
            get { return comboBoxSegmentation.SelectedItem.ToString(); }
            set
            {
                // Falls back to the first item, "Both", when no item matches. The match is exact
                // and case-sensitive.
                comboBoxSegmentation.SelectedIndex = 0;
                // Example: "Receive" fails at index 0 ("Both") and index 1 ("None") and matches at
                // index 2. "receive" matches nothing, so the selection stays at 0. Moving from
                // index 0 to a match raises SelectedIndexChanged a second time.
                for (int i = 0; i < comboBoxSegmentation.Items.Count; i++)
                {
                    if (comboBoxSegmentation.Items[i].ToString() == value)
                    {
                        comboBoxSegmentation.SelectedIndex = i;
                        // The four items are distinct, so at most one can match and stopping at
                        // the first match loses nothing.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts 2 to 65535; the default is 32.
        /// </summary>
        public int MaxSegmentAccepted
        {
            get { return (int)numericUpDownMaxSegmentAccepted.Value; }
            set { numericUpDownMaxSegmentAccepted.Value = value; }
        }

        /// <summary>
        /// Accepts 1 to 255; the default is 16.
        /// </summary>
        public int WindowSize
        {
            get { return (int)numericUpDownWindowSize.Value; }
            set { numericUpDownWindowSize.Value = value; }
        }

        /// <summary>
        /// Accepts 0 to 3600; the starting value is 5.
        /// </summary>
        public int SegmentTimeout
        {
            get { return (int)numericUpDownSegmentTimeout.Value; }
            set { numericUpDownSegmentTimeout.Value = value; }
        }

        /// <summary>
        /// Accepts 0 to 604800 because no Minimum is set; the starting value is 3.
        /// </summary>
        public int PollTimerInterval
        {
            get { return (int)numericUpDownPollTimerInterval.Value; }
            set { numericUpDownPollTimerInterval.Value = value; }
        }

        /// <summary>
        /// Accepts 0 to 604800, the same upper limit as the Who-Is interval, and starts at 3600.
        /// </summary>
        public int CovLifetime
        {
            get { return (int)numericUpDownCovLifetime.Value; }
            set { numericUpDownCovLifetime.Value = value; }
        }

        /// <summary>
        /// Accepts -1 to 604800 seconds, which is one week (7 × 24 × 3600). The default is 3600.
        /// </summary>
        public int WhoIsInterval
        {
            get { return (int)numericUpDownWhoIsInterval.Value; }
            set { numericUpDownWhoIsInterval.Value = value; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Calls base.Dispose last, whether or not disposing is true, so the UserControl always
        /// runs its own cleanup after this override.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer defaults are Who-Is 3600 s, poll 3 s, COV lifetime 3600 s, TSM pool 150, APDU
        /// timeout 6 s, 3 retries and segment timeout 5 s.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxClientSettings = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelWhoIsInterval = new System.Windows.Forms.Label();
            this.numericUpDownWhoIsInterval = new System.Windows.Forms.NumericUpDown();
            this.labelPollTimerInterval = new System.Windows.Forms.Label();
            this.numericUpDownPollTimerInterval = new System.Windows.Forms.NumericUpDown();
            this.labelSegmentTimeout = new System.Windows.Forms.Label();
            this.numericUpDownSegmentTimeout = new System.Windows.Forms.NumericUpDown();
            this.labelWindowSize = new System.Windows.Forms.Label();
            this.numericUpDownWindowSize = new System.Windows.Forms.NumericUpDown();
            this.labelMaxSegmentAccepted = new System.Windows.Forms.Label();
            this.numericUpDownMaxSegmentAccepted = new System.Windows.Forms.NumericUpDown();
            this.labelSegmentation = new System.Windows.Forms.Label();
            this.comboBoxSegmentation = new System.Windows.Forms.ComboBox();
            this.labelMaxApduLength = new System.Windows.Forms.Label();
            this.numericUpDownMaxApduLength = new System.Windows.Forms.NumericUpDown();
            this.labelClientTsmPoolSize = new System.Windows.Forms.Label();
            this.labelMaxRetries = new System.Windows.Forms.Label();
            this.labelApduTimeout = new System.Windows.Forms.Label();
            this.numericUpDownClientTsmPoolSize = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMaxRetries = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownApduTimeout = new System.Windows.Forms.NumericUpDown();
            this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
            this.numericUpDownCovLifetime = new System.Windows.Forms.NumericUpDown();
            this.labelCovLifetime = new System.Windows.Forms.Label();
            this.groupBoxClientSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWhoIsInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPollTimerInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSegmentTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWindowSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxSegmentAccepted)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxApduLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownClientTsmPoolSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownApduTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCovLifetime)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxClientSettings
            // 
            this.groupBoxClientSettings.Controls.Add(this.label1);
            this.groupBoxClientSettings.Controls.Add(this.labelWhoIsInterval);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownWhoIsInterval);
            this.groupBoxClientSettings.Controls.Add(this.labelPollTimerInterval);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownPollTimerInterval);
            this.groupBoxClientSettings.Controls.Add(this.labelSegmentTimeout);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownSegmentTimeout);
            this.groupBoxClientSettings.Controls.Add(this.labelWindowSize);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownWindowSize);
            this.groupBoxClientSettings.Controls.Add(this.labelMaxSegmentAccepted);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownMaxSegmentAccepted);
            this.groupBoxClientSettings.Controls.Add(this.labelSegmentation);
            this.groupBoxClientSettings.Controls.Add(this.comboBoxSegmentation);
            this.groupBoxClientSettings.Controls.Add(this.labelMaxApduLength);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownMaxApduLength);
            this.groupBoxClientSettings.Controls.Add(this.labelClientTsmPoolSize);
            this.groupBoxClientSettings.Controls.Add(this.labelMaxRetries);
            this.groupBoxClientSettings.Controls.Add(this.labelApduTimeout);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownClientTsmPoolSize);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownMaxRetries);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownApduTimeout);
            this.groupBoxClientSettings.Controls.Add(this.checkBoxEnabled);
            this.groupBoxClientSettings.Controls.Add(this.numericUpDownCovLifetime);
            this.groupBoxClientSettings.Controls.Add(this.labelCovLifetime);
            this.groupBoxClientSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxClientSettings.Location = new System.Drawing.Point(0, 0);
            this.groupBoxClientSettings.Name = "groupBoxClientSettings";
            this.groupBoxClientSettings.Size = new System.Drawing.Size(412, 383);
            this.groupBoxClientSettings.TabIndex = 6;
            this.groupBoxClientSettings.TabStop = false;
            this.groupBoxClientSettings.Text = "Settings";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 118);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(391, 13);
            this.label1.TabIndex = 29;
            this.label1.Text = "________________________________________________________________";
            // 
            // labelWhoIsInterval
            // 
            this.labelWhoIsInterval.AutoSize = true;
            this.labelWhoIsInterval.Location = new System.Drawing.Point(10, 45);
            this.labelWhoIsInterval.Name = "labelWhoIsInterval";
            this.labelWhoIsInterval.Size = new System.Drawing.Size(131, 13);
            this.labelWhoIsInterval.TabIndex = 28;
            this.labelWhoIsInterval.Text = "Who-Is Interval (seconds):";
            // 
            // numericUpDownWhoIsInterval
            // 
            this.numericUpDownWhoIsInterval.Location = new System.Drawing.Point(285, 43);
            this.numericUpDownWhoIsInterval.Maximum = new decimal(new int[] {
            604800,
            0,
            0,
            0});
            this.numericUpDownWhoIsInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numericUpDownWhoIsInterval.Name = "numericUpDownWhoIsInterval";
            this.numericUpDownWhoIsInterval.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownWhoIsInterval.TabIndex = 27;
            this.numericUpDownWhoIsInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownWhoIsInterval.Value = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numericUpDownWhoIsInterval.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // labelPollTimerInterval
            // 
            this.labelPollTimerInterval.AutoSize = true;
            this.labelPollTimerInterval.Location = new System.Drawing.Point(10, 71);
            this.labelPollTimerInterval.Name = "labelPollTimerInterval";
            this.labelPollTimerInterval.Size = new System.Drawing.Size(143, 13);
            this.labelPollTimerInterval.TabIndex = 26;
            this.labelPollTimerInterval.Text = "Poll Timer Interval (seconds):";
            // 
            // numericUpDownPollTimerInterval
            // 
            this.numericUpDownPollTimerInterval.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownPollTimerInterval.Location = new System.Drawing.Point(285, 69);
            this.numericUpDownPollTimerInterval.Maximum = new decimal(new int[] {
            604800,
            0,
            0,
            0});
            this.numericUpDownPollTimerInterval.Name = "numericUpDownPollTimerInterval";
            this.numericUpDownPollTimerInterval.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownPollTimerInterval.TabIndex = 25;
            this.numericUpDownPollTimerInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownPollTimerInterval.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownPollTimerInterval.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // labelSegmentTimeout
            // 
            this.labelSegmentTimeout.AutoSize = true;
            this.labelSegmentTimeout.Location = new System.Drawing.Point(10, 250);
            this.labelSegmentTimeout.Name = "labelSegmentTimeout";
            this.labelSegmentTimeout.Size = new System.Drawing.Size(175, 13);
            this.labelSegmentTimeout.TabIndex = 24;
            this.labelSegmentTimeout.Text = "APDU Segment Timeout (seconds):";
            // 
            // numericUpDownSegmentTimeout
            // 
            this.numericUpDownSegmentTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownSegmentTimeout.Location = new System.Drawing.Point(286, 248);
            this.numericUpDownSegmentTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numericUpDownSegmentTimeout.Name = "numericUpDownSegmentTimeout";
            this.numericUpDownSegmentTimeout.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownSegmentTimeout.TabIndex = 23;
            this.numericUpDownSegmentTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownSegmentTimeout.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownSegmentTimeout.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // labelWindowSize
            // 
            this.labelWindowSize.AutoSize = true;
            this.labelWindowSize.Location = new System.Drawing.Point(10, 198);
            this.labelWindowSize.Name = "labelWindowSize";
            this.labelWindowSize.Size = new System.Drawing.Size(72, 13);
            this.labelWindowSize.TabIndex = 22;
            this.labelWindowSize.Text = "Window Size:";
            // 
            // numericUpDownWindowSize
            // 
            this.numericUpDownWindowSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownWindowSize.Location = new System.Drawing.Point(286, 196);
            this.numericUpDownWindowSize.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericUpDownWindowSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownWindowSize.Name = "numericUpDownWindowSize";
            this.numericUpDownWindowSize.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownWindowSize.TabIndex = 21;
            this.numericUpDownWindowSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownWindowSize.Value = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.numericUpDownWindowSize.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // labelMaxSegmentAccepted
            // 
            this.labelMaxSegmentAccepted.AutoSize = true;
            this.labelMaxSegmentAccepted.Location = new System.Drawing.Point(10, 224);
            this.labelMaxSegmentAccepted.Name = "labelMaxSegmentAccepted";
            this.labelMaxSegmentAccepted.Size = new System.Drawing.Size(162, 13);
            this.labelMaxSegmentAccepted.TabIndex = 20;
            this.labelMaxSegmentAccepted.Text = "APDU Max Segments Accepted:";
            // 
            // numericUpDownMaxSegmentAccepted
            // 
            this.numericUpDownMaxSegmentAccepted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownMaxSegmentAccepted.Location = new System.Drawing.Point(285, 222);
            this.numericUpDownMaxSegmentAccepted.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDownMaxSegmentAccepted.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownMaxSegmentAccepted.Name = "numericUpDownMaxSegmentAccepted";
            this.numericUpDownMaxSegmentAccepted.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownMaxSegmentAccepted.TabIndex = 19;
            this.numericUpDownMaxSegmentAccepted.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownMaxSegmentAccepted.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.numericUpDownMaxSegmentAccepted.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // labelSegmentation
            // 
            this.labelSegmentation.AutoSize = true;
            this.labelSegmentation.Location = new System.Drawing.Point(10, 172);
            this.labelSegmentation.Name = "labelSegmentation";
            this.labelSegmentation.Size = new System.Drawing.Size(75, 13);
            this.labelSegmentation.TabIndex = 18;
            this.labelSegmentation.Text = "Segmentation:";
            // 
            // comboBoxSegmentation
            // 
            this.comboBoxSegmentation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSegmentation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSegmentation.FormattingEnabled = true;
            this.comboBoxSegmentation.Items.AddRange(new object[] {
            "Both",
            "None",
            "Receive",
            "Transmit"});
            this.comboBoxSegmentation.Location = new System.Drawing.Point(285, 169);
            this.comboBoxSegmentation.Name = "comboBoxSegmentation";
            this.comboBoxSegmentation.Size = new System.Drawing.Size(121, 21);
            this.comboBoxSegmentation.TabIndex = 17;
            this.comboBoxSegmentation.SelectedIndexChanged += new EventHandler(OnValueChanged);
            // 
            // labelMaxApduLength
            // 
            this.labelMaxApduLength.AutoSize = true;
            this.labelMaxApduLength.Location = new System.Drawing.Point(10, 328);
            this.labelMaxApduLength.Name = "labelMaxApduLength";
            this.labelMaxApduLength.Size = new System.Drawing.Size(99, 13);
            this.labelMaxApduLength.TabIndex = 16;
            this.labelMaxApduLength.Text = "Max APDU Length:";
            // 
            // numericUpDownMaxApduLength
            // 
            this.numericUpDownMaxApduLength.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownMaxApduLength.Location = new System.Drawing.Point(286, 326);
            this.numericUpDownMaxApduLength.Maximum = new decimal(new int[] {
            1476,
            0,
            0,
            0});
            this.numericUpDownMaxApduLength.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownMaxApduLength.Name = "numericUpDownMaxApduLength";
            this.numericUpDownMaxApduLength.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownMaxApduLength.TabIndex = 15;
            this.numericUpDownMaxApduLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownMaxApduLength.Value = new decimal(new int[] {
            1476,
            0,
            0,
            0});
            this.numericUpDownMaxApduLength.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // labelClientTsmPoolSize
            // 
            this.labelClientTsmPoolSize.AutoSize = true;
            this.labelClientTsmPoolSize.Location = new System.Drawing.Point(10, 145);
            this.labelClientTsmPoolSize.Name = "labelClientTsmPoolSize";
            this.labelClientTsmPoolSize.Size = new System.Drawing.Size(109, 13);
            this.labelClientTsmPoolSize.TabIndex = 14;
            this.labelClientTsmPoolSize.Text = "Client TSM Pool Size:";
            // 
            // labelMaxRetries
            // 
            this.labelMaxRetries.AutoSize = true;
            this.labelMaxRetries.Location = new System.Drawing.Point(10, 302);
            this.labelMaxRetries.Name = "labelMaxRetries";
            this.labelMaxRetries.Size = new System.Drawing.Size(152, 13);
            this.labelMaxRetries.TabIndex = 13;
            this.labelMaxRetries.Text = "APDU Max Retransmit Retries:";
            // 
            // labelApduTimeout
            // 
            this.labelApduTimeout.AutoSize = true;
            this.labelApduTimeout.Location = new System.Drawing.Point(10, 276);
            this.labelApduTimeout.Name = "labelApduTimeout";
            this.labelApduTimeout.Size = new System.Drawing.Size(130, 13);
            this.labelApduTimeout.TabIndex = 12;
            this.labelApduTimeout.Text = "APDU Timeout (seconds):";
            // 
            // numericUpDownClientTsmPoolSize
            // 
            this.numericUpDownClientTsmPoolSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownClientTsmPoolSize.Location = new System.Drawing.Point(286, 143);
            this.numericUpDownClientTsmPoolSize.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDownClientTsmPoolSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownClientTsmPoolSize.Name = "numericUpDownClientTsmPoolSize";
            this.numericUpDownClientTsmPoolSize.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownClientTsmPoolSize.TabIndex = 10;
            this.numericUpDownClientTsmPoolSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownClientTsmPoolSize.Value = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.numericUpDownClientTsmPoolSize.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // numericUpDownMaxRetries
            // 
            this.numericUpDownMaxRetries.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownMaxRetries.Location = new System.Drawing.Point(286, 300);
            this.numericUpDownMaxRetries.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericUpDownMaxRetries.Name = "numericUpDownMaxRetries";
            this.numericUpDownMaxRetries.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownMaxRetries.TabIndex = 9;
            this.numericUpDownMaxRetries.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownMaxRetries.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownMaxRetries.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // numericUpDownApduTimeout
            // 
            this.numericUpDownApduTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownApduTimeout.Location = new System.Drawing.Point(286, 274);
            this.numericUpDownApduTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numericUpDownApduTimeout.Name = "numericUpDownApduTimeout";
            this.numericUpDownApduTimeout.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownApduTimeout.TabIndex = 8;
            this.numericUpDownApduTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownApduTimeout.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.numericUpDownApduTimeout.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // checkBoxEnabled
            // 
            this.checkBoxEnabled.AutoSize = true;
            this.checkBoxEnabled.Checked = true;
            this.checkBoxEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnabled.Location = new System.Drawing.Point(11, 20);
            this.checkBoxEnabled.Name = "checkBoxEnabled";
            this.checkBoxEnabled.Size = new System.Drawing.Size(65, 17);
            this.checkBoxEnabled.TabIndex = 4;
            this.checkBoxEnabled.Text = "Enabled";
            this.checkBoxEnabled.UseVisualStyleBackColor = true;
            this.checkBoxEnabled.CheckedChanged += new EventHandler(OnValueChanged);
            // 
            // numericUpDownCovLifetime
            // 
            this.numericUpDownCovLifetime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownCovLifetime.Location = new System.Drawing.Point(285, 95);
            this.numericUpDownCovLifetime.Maximum = new decimal(new int[] {
            604800,
            0,
            0,
            0});
            this.numericUpDownCovLifetime.Name = "numericUpDownCovLifetime";
            this.numericUpDownCovLifetime.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownCovLifetime.TabIndex = 3;
            this.numericUpDownCovLifetime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownCovLifetime.Value = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numericUpDownCovLifetime.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // labelCovLifetime
            // 
            this.labelCovLifetime.AutoSize = true;
            this.labelCovLifetime.Location = new System.Drawing.Point(10, 97);
            this.labelCovLifetime.Name = "labelCovLifetime";
            this.labelCovLifetime.Size = new System.Drawing.Size(181, 13);
            this.labelCovLifetime.TabIndex = 2;
            this.labelCovLifetime.Text = "COV Subscription Lifetime (seconds):";
            // 
            // BACnetToolsOptionsDialogClientSettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxClientSettings);
            this.Name = "BACnetToolsOptionsDialogClientSettingsUserControl";
            this.Size = new System.Drawing.Size(412, 383);
            this.groupBoxClientSettings.ResumeLayout(false);
            this.groupBoxClientSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWhoIsInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPollTimerInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSegmentTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWindowSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxSegmentAccepted)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxApduLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownClientTsmPoolSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownApduTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCovLifetime)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
