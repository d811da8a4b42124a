using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform.Admin;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    /// <summary>
    /// Server page holding the Enabled check box and the device instance number. Both controls feed
    /// OnValueChanged, so any change, whether typed or set from code, raises the flag.
    /// </summary>
    public class BACnetToolsOptionsDialogServerSettingsUserControl : UserControl
    {
        /// <summary>
        /// Only ever set to true here; the owning dialog clears it through SettingsChanged.
        /// </summary>
        public bool ValueChanged;
        private IContainer components;
        private GroupBox groupBoxServerSettings;
        private Label labelInstanceNumber;
        private NumericUpDown numericUpDownInstanceNumber;
        private CheckBox checkBoxEnabled;

        public BACnetToolsOptionsDialogServerSettingsUserControl()
        {
            InitializeComponent();
            // Put UI-strings from resources into the usercontrol components 
            checkBoxEnabled.Text = Properties.Resources.ServerSettingsUserControlEnabled;
            labelInstanceNumber.Text = Properties.Resources.ServerSettingsUserControlInstanceNumber;
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            ValueChanged = true;
        }

        public bool ServerEnabled
        {
            get
            {
                return this.checkBoxEnabled.Checked;
            }
            set
            {
                this.checkBoxEnabled.Checked = value;
            }
        }

        public int InstanceNumber
        {
            get
            {
                return (int)this.numericUpDownInstanceNumber.Value;
            }
            set
            {
                // The value must lie within 0..4194302 (Minimum 0, Maximum 4194302), or
                // NumericUpDown throws ArgumentOutOfRangeException. Assigning the current value
                // again raises no ValueChanged.
                this.numericUpDownInstanceNumber.Value = value;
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
            this.groupBoxServerSettings = new System.Windows.Forms.GroupBox();
            this.labelInstanceNumber = new System.Windows.Forms.Label();
            this.numericUpDownInstanceNumber = new System.Windows.Forms.NumericUpDown();
            this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
            this.groupBoxServerSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInstanceNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxServerSettings
            // 
            this.groupBoxServerSettings.Controls.Add(this.labelInstanceNumber);
            this.groupBoxServerSettings.Controls.Add(this.numericUpDownInstanceNumber);
            this.groupBoxServerSettings.Controls.Add(this.checkBoxEnabled);
            this.groupBoxServerSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxServerSettings.Location = new System.Drawing.Point(0, 0);
            this.groupBoxServerSettings.Name = "groupBoxServerSettings";
            this.groupBoxServerSettings.Size = new System.Drawing.Size(412, 383);
            this.groupBoxServerSettings.TabIndex = 0;
            this.groupBoxServerSettings.TabStop = false;
            this.groupBoxServerSettings.Text = "Settings";
            // 
            // labelInstanceNumber
            // 
            this.labelInstanceNumber.AutoSize = true;
            this.labelInstanceNumber.Location = new System.Drawing.Point(6, 45);
            this.labelInstanceNumber.Name = "labelInstanceNumber";
            this.labelInstanceNumber.Size = new System.Drawing.Size(91, 13);
            this.labelInstanceNumber.TabIndex = 16;
            this.labelInstanceNumber.Text = "Instance Number:";
            // 
            // numericUpDownInstanceNumber
            // 
            this.numericUpDownInstanceNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownInstanceNumber.Location = new System.Drawing.Point(286, 43);
            this.numericUpDownInstanceNumber.Maximum = new decimal(new int[] {
            4194302,
            0,
            0,
            0});
            this.numericUpDownInstanceNumber.Name = "numericUpDownInstanceNumber";
            this.numericUpDownInstanceNumber.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownInstanceNumber.TabIndex = 15;
            this.numericUpDownInstanceNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownInstanceNumber.Value = new decimal(new int[] {
            1234,
            0,
            0,
            0});
            this.numericUpDownInstanceNumber.ValueChanged += new EventHandler(OnValueChanged);
            // 
            // checkBoxEnabled
            // 
            this.checkBoxEnabled.AutoSize = true;
            this.checkBoxEnabled.Location = new System.Drawing.Point(9, 19);
            this.checkBoxEnabled.Name = "checkBoxEnabled";
            this.checkBoxEnabled.Size = new System.Drawing.Size(65, 17);
            this.checkBoxEnabled.TabIndex = 12;
            this.checkBoxEnabled.Text = "Enabled";
            this.checkBoxEnabled.UseVisualStyleBackColor = true;
            this.checkBoxEnabled.CheckedChanged += new EventHandler(OnValueChanged);
            // 
            // BACnetToolsOptionsDialogServerSettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxServerSettings);
            this.Name = "BACnetToolsOptionsDialogServerSettingsUserControl";
            this.Size = new System.Drawing.Size(412, 383);
            this.groupBoxServerSettings.ResumeLayout(false);
            this.groupBoxServerSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInstanceNumber)).EndInit();
            this.ResumeLayout(false);
        } 

        #endregion
    }
}
