namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    partial class BACnetPropertyDetailsUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.groupBoxMilestoneMapping = new System.Windows.Forms.GroupBox();
            this.labelName = new System.Windows.Forms.Label();
            this.groupBoxBACnetProperty = new System.Windows.Forms.GroupBox();
            this.labelPropertyName = new System.Windows.Forms.Label();
            this.textBoxPropertyName = new System.Windows.Forms.TextBox();
            this.groupBoxEvents = new System.Windows.Forms.GroupBox();
            this.textBoxValueMatchC = new System.Windows.Forms.TextBox();
            this.textBoxValueMatchB = new System.Windows.Forms.TextBox();
            this.textBoxValueMatchA = new System.Windows.Forms.TextBox();
            this.comboBoxValueMatchC = new System.Windows.Forms.ComboBox();
            this.comboBoxValueMatchB = new System.Windows.Forms.ComboBox();
            this.checkBoxValueMatchC = new System.Windows.Forms.CheckBox();
            this.comboBoxValueMatchA = new System.Windows.Forms.ComboBox();
            this.checkBoxValueMatchB = new System.Windows.Forms.CheckBox();
            this.checkBoxValueMatchA = new System.Windows.Forms.CheckBox();
            this.checkBoxValueChanged = new System.Windows.Forms.CheckBox();
            this.groupBoxMilestoneMapping.SuspendLayout();
            this.groupBoxBACnetProperty.SuspendLayout();
            this.groupBoxEvents.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(120, 19);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(518, 20);
            this.textBoxName.TabIndex = 0;
            this.textBoxName.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // groupBoxMilestoneMapping
            // 
            this.groupBoxMilestoneMapping.Controls.Add(this.labelName);
            this.groupBoxMilestoneMapping.Controls.Add(this.textBoxName);
            this.groupBoxMilestoneMapping.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxMilestoneMapping.Location = new System.Drawing.Point(0, 0);
            this.groupBoxMilestoneMapping.Name = "groupBoxMilestoneMapping";
            this.groupBoxMilestoneMapping.Size = new System.Drawing.Size(644, 47);
            this.groupBoxMilestoneMapping.TabIndex = 1;
            this.groupBoxMilestoneMapping.TabStop = false;
            this.groupBoxMilestoneMapping.Text = "Milestone Mapping";
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(6, 22);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // groupBoxBACnetProperty
            // 
            this.groupBoxBACnetProperty.Controls.Add(this.labelPropertyName);
            this.groupBoxBACnetProperty.Controls.Add(this.textBoxPropertyName);
            this.groupBoxBACnetProperty.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxBACnetProperty.Location = new System.Drawing.Point(0, 47);
            this.groupBoxBACnetProperty.Name = "groupBoxBACnetProperty";
            this.groupBoxBACnetProperty.Size = new System.Drawing.Size(644, 48);
            this.groupBoxBACnetProperty.TabIndex = 7;
            this.groupBoxBACnetProperty.TabStop = false;
            this.groupBoxBACnetProperty.Text = "BACnet Property";
            // 
            // labelPropertyName
            // 
            this.labelPropertyName.AutoSize = true;
            this.labelPropertyName.Location = new System.Drawing.Point(6, 23);
            this.labelPropertyName.Name = "labelPropertyName";
            this.labelPropertyName.Size = new System.Drawing.Size(80, 13);
            this.labelPropertyName.TabIndex = 2;
            this.labelPropertyName.Text = "Property Name:";
            // 
            // textBoxPropertyName
            // 
            this.textBoxPropertyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPropertyName.Location = new System.Drawing.Point(120, 20);
            this.textBoxPropertyName.Name = "textBoxPropertyName";
            this.textBoxPropertyName.ReadOnly = true;
            this.textBoxPropertyName.Size = new System.Drawing.Size(518, 20);
            this.textBoxPropertyName.TabIndex = 0;
            // 
            // groupBoxEvents
            // 
            this.groupBoxEvents.Controls.Add(this.textBoxValueMatchC);
            this.groupBoxEvents.Controls.Add(this.textBoxValueMatchB);
            this.groupBoxEvents.Controls.Add(this.textBoxValueMatchA);
            this.groupBoxEvents.Controls.Add(this.comboBoxValueMatchC);
            this.groupBoxEvents.Controls.Add(this.comboBoxValueMatchB);
            this.groupBoxEvents.Controls.Add(this.checkBoxValueMatchC);
            this.groupBoxEvents.Controls.Add(this.comboBoxValueMatchA);
            this.groupBoxEvents.Controls.Add(this.checkBoxValueMatchB);
            this.groupBoxEvents.Controls.Add(this.checkBoxValueMatchA);
            this.groupBoxEvents.Controls.Add(this.checkBoxValueChanged);
            this.groupBoxEvents.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxEvents.Location = new System.Drawing.Point(0, 95);
            this.groupBoxEvents.Name = "groupBoxEvents";
            this.groupBoxEvents.Size = new System.Drawing.Size(644, 124);
            this.groupBoxEvents.TabIndex = 8;
            this.groupBoxEvents.TabStop = false;
            this.groupBoxEvents.Text = "Events";
            // 
            // textBoxValueMatchC
            // 
            this.textBoxValueMatchC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxValueMatchC.Location = new System.Drawing.Point(242, 95);
            this.textBoxValueMatchC.Name = "textBoxValueMatchC";
            this.textBoxValueMatchC.Size = new System.Drawing.Size(396, 20);
            this.textBoxValueMatchC.TabIndex = 9;
            this.textBoxValueMatchC.TextChanged += new System.EventHandler(this.OnUserChange);
            this.textBoxValueMatchC.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxValueMatch_KeyPress);
            // 
            // textBoxValueMatchB
            // 
            this.textBoxValueMatchB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxValueMatchB.Location = new System.Drawing.Point(242, 69);
            this.textBoxValueMatchB.Name = "textBoxValueMatchB";
            this.textBoxValueMatchB.Size = new System.Drawing.Size(396, 20);
            this.textBoxValueMatchB.TabIndex = 8;
            this.textBoxValueMatchB.TextChanged += new System.EventHandler(this.OnUserChange);
            this.textBoxValueMatchB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxValueMatch_KeyPress);
            // 
            // textBoxValueMatchA
            // 
            this.textBoxValueMatchA.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxValueMatchA.Location = new System.Drawing.Point(242, 42);
            this.textBoxValueMatchA.Name = "textBoxValueMatchA";
            this.textBoxValueMatchA.Size = new System.Drawing.Size(396, 20);
            this.textBoxValueMatchA.TabIndex = 7;
            this.textBoxValueMatchA.TextChanged += new System.EventHandler(this.OnUserChange);
            this.textBoxValueMatchA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxValueMatch_KeyPress);
            // 
            // comboBoxValueMatchC
            // 
            this.comboBoxValueMatchC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxValueMatchC.FormattingEnabled = true;
            this.comboBoxValueMatchC.Location = new System.Drawing.Point(120, 96);
            this.comboBoxValueMatchC.Name = "comboBoxValueMatchC";
            this.comboBoxValueMatchC.Size = new System.Drawing.Size(116, 21);
            this.comboBoxValueMatchC.TabIndex = 6;
            this.comboBoxValueMatchC.SelectedIndexChanged += new System.EventHandler(this.OnUserChange);
            // 
            // comboBoxValueMatchB
            // 
            this.comboBoxValueMatchB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxValueMatchB.FormattingEnabled = true;
            this.comboBoxValueMatchB.Location = new System.Drawing.Point(120, 69);
            this.comboBoxValueMatchB.Name = "comboBoxValueMatchB";
            this.comboBoxValueMatchB.Size = new System.Drawing.Size(116, 21);
            this.comboBoxValueMatchB.TabIndex = 5;
            this.comboBoxValueMatchB.SelectedIndexChanged += new System.EventHandler(this.OnUserChange);
            // 
            // checkBoxValueMatchC
            // 
            this.checkBoxValueMatchC.AutoSize = true;
            this.checkBoxValueMatchC.Location = new System.Drawing.Point(9, 98);
            this.checkBoxValueMatchC.Name = "checkBoxValueMatchC";
            this.checkBoxValueMatchC.Size = new System.Drawing.Size(105, 17);
            this.checkBoxValueMatchC.TabIndex = 4;
            this.checkBoxValueMatchC.Text = "Value Match (C):";
            this.checkBoxValueMatchC.UseVisualStyleBackColor = true;
            this.checkBoxValueMatchC.CheckedChanged += new System.EventHandler(this.checkBoxValueMatch_CheckedChanged);
            // 
            // comboBoxValueMatchA
            // 
            this.comboBoxValueMatchA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxValueMatchA.FormattingEnabled = true;
            this.comboBoxValueMatchA.Location = new System.Drawing.Point(120, 42);
            this.comboBoxValueMatchA.Name = "comboBoxValueMatchA";
            this.comboBoxValueMatchA.Size = new System.Drawing.Size(116, 21);
            this.comboBoxValueMatchA.TabIndex = 3;
            this.comboBoxValueMatchA.SelectedIndexChanged += new System.EventHandler(this.OnUserChange);
            // 
            // checkBoxValueMatchB
            // 
            this.checkBoxValueMatchB.AutoSize = true;
            this.checkBoxValueMatchB.Location = new System.Drawing.Point(9, 71);
            this.checkBoxValueMatchB.Name = "checkBoxValueMatchB";
            this.checkBoxValueMatchB.Size = new System.Drawing.Size(105, 17);
            this.checkBoxValueMatchB.TabIndex = 2;
            this.checkBoxValueMatchB.Text = "Value Match (B):";
            this.checkBoxValueMatchB.UseVisualStyleBackColor = true;
            this.checkBoxValueMatchB.CheckedChanged += new System.EventHandler(this.checkBoxValueMatch_CheckedChanged);
            // 
            // checkBoxValueMatchA
            // 
            this.checkBoxValueMatchA.AutoSize = true;
            this.checkBoxValueMatchA.Location = new System.Drawing.Point(9, 44);
            this.checkBoxValueMatchA.Name = "checkBoxValueMatchA";
            this.checkBoxValueMatchA.Size = new System.Drawing.Size(105, 17);
            this.checkBoxValueMatchA.TabIndex = 1;
            this.checkBoxValueMatchA.Text = "Value Match (A):";
            this.checkBoxValueMatchA.UseVisualStyleBackColor = true;
            this.checkBoxValueMatchA.CheckedChanged += new System.EventHandler(this.checkBoxValueMatch_CheckedChanged);
            // 
            // checkBoxValueChanged
            // 
            this.checkBoxValueChanged.AutoSize = true;
            this.checkBoxValueChanged.Location = new System.Drawing.Point(9, 20);
            this.checkBoxValueChanged.Name = "checkBoxValueChanged";
            this.checkBoxValueChanged.Size = new System.Drawing.Size(128, 17);
            this.checkBoxValueChanged.TabIndex = 0;
            this.checkBoxValueChanged.Text = "Value changed event";
            this.checkBoxValueChanged.UseVisualStyleBackColor = true;
            this.checkBoxValueChanged.CheckedChanged += new System.EventHandler(this.OnUserChange);
            // 
			// BACnetPropertyDetailsUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxEvents);
			this.Controls.Add(this.groupBoxBACnetProperty);
			this.Controls.Add(this.groupBoxMilestoneMapping);
			this.Name = "BACnetPropertyDetailsUserControl";
			this.Size = new System.Drawing.Size(644, 364);
			this.groupBoxMilestoneMapping.ResumeLayout(false);
			this.groupBoxMilestoneMapping.PerformLayout();
			this.groupBoxBACnetProperty.ResumeLayout(false);
			this.groupBoxBACnetProperty.PerformLayout();
			this.groupBoxEvents.ResumeLayout(false);
			this.groupBoxEvents.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.GroupBox groupBoxMilestoneMapping;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.GroupBox groupBoxBACnetProperty;
		private System.Windows.Forms.Label labelPropertyName;
		private System.Windows.Forms.TextBox textBoxPropertyName;
		private System.Windows.Forms.GroupBox groupBoxEvents;
		private System.Windows.Forms.TextBox textBoxValueMatchC;
		private System.Windows.Forms.TextBox textBoxValueMatchB;
		private System.Windows.Forms.TextBox textBoxValueMatchA;
		private System.Windows.Forms.ComboBox comboBoxValueMatchC;
		private System.Windows.Forms.ComboBox comboBoxValueMatchB;
		private System.Windows.Forms.CheckBox checkBoxValueMatchC;
		private System.Windows.Forms.ComboBox comboBoxValueMatchA;
		private System.Windows.Forms.CheckBox checkBoxValueMatchB;
		private System.Windows.Forms.CheckBox checkBoxValueMatchA;
		private System.Windows.Forms.CheckBox checkBoxValueChanged;
	}
}
