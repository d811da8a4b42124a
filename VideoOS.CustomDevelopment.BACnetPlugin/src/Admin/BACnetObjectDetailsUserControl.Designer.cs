namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    partial class BACnetObjectDetailsUserControl 
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelMappingName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.groupBoxMapping = new System.Windows.Forms.GroupBox();
            this.checkBoxPolling = new System.Windows.Forms.CheckBox();
            this.radioButtonUnconfirmedCOV = new System.Windows.Forms.RadioButton();
            this.radioButtonConfirmedCOV = new System.Windows.Forms.RadioButton();
            this.checkBoxUseCOV = new System.Windows.Forms.CheckBox();
            this.groupBoxDeviceInfo = new System.Windows.Forms.GroupBox();
            this.textBoxDeviceName = new System.Windows.Forms.TextBox();
            this.textBoxDeviceId = new System.Windows.Forms.TextBox();
            this.labelDeviceName = new System.Windows.Forms.Label();
            this.labelDeviceId = new System.Windows.Forms.Label();
            this.groupBoxObjectInfo = new System.Windows.Forms.GroupBox();
            this.listViewProperties = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.labelProperties = new System.Windows.Forms.Label();
            this.labelObjectName = new System.Windows.Forms.Label();
            this.labelObjectId = new System.Windows.Forms.Label();
            this.textBoxObjectName = new System.Windows.Forms.TextBox();
            this.textBoxObjectId = new System.Windows.Forms.TextBox();
            this.textBoxObjectType = new System.Windows.Forms.TextBox();
            this.labelObjectType = new System.Windows.Forms.Label();
            this.groupBoxMapping.SuspendLayout();
            this.groupBoxDeviceInfo.SuspendLayout();
            this.groupBoxObjectInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelMappingName
            // 
            this.labelMappingName.AutoSize = true;
            this.labelMappingName.Location = new System.Drawing.Point(6, 22);
            this.labelMappingName.Name = "labelMappingName";
            this.labelMappingName.Size = new System.Drawing.Size(38, 13);
            this.labelMappingName.TabIndex = 0;
            this.labelMappingName.Text = "Name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxName.Location = new System.Drawing.Point(87, 19);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(625, 20);
            this.textBoxName.TabIndex = 1;
            this.textBoxName.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // groupBoxMapping
            // 
            this.groupBoxMapping.Controls.Add(this.checkBoxPolling);
            this.groupBoxMapping.Controls.Add(this.radioButtonUnconfirmedCOV);
            this.groupBoxMapping.Controls.Add(this.radioButtonConfirmedCOV);
            this.groupBoxMapping.Controls.Add(this.checkBoxUseCOV);
            this.groupBoxMapping.Controls.Add(this.labelMappingName);
            this.groupBoxMapping.Controls.Add(this.textBoxName);
            this.groupBoxMapping.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxMapping.Location = new System.Drawing.Point(0, 0);
            this.groupBoxMapping.Name = "groupBoxMapping";
            this.groupBoxMapping.Size = new System.Drawing.Size(718, 132);
            this.groupBoxMapping.TabIndex = 16;
            this.groupBoxMapping.TabStop = false;
            this.groupBoxMapping.Text = "VMS Mapping";
            // 
            // checkBoxPolling
            // 
            this.checkBoxPolling.AutoSize = true;
            this.checkBoxPolling.Location = new System.Drawing.Point(87, 113);
            this.checkBoxPolling.Name = "checkBoxPolling";
            this.checkBoxPolling.Size = new System.Drawing.Size(79, 17);
            this.checkBoxPolling.TabIndex = 6;
            this.checkBoxPolling.Text = "Use Polling";
            this.checkBoxPolling.UseVisualStyleBackColor = true;
            this.checkBoxPolling.CheckedChanged += new System.EventHandler(this.OnUserChange);
            // 
            // radioButtonUnconfirmedCOV
            // 
            this.radioButtonUnconfirmedCOV.AutoSize = true;
            this.radioButtonUnconfirmedCOV.Enabled = false;
            this.radioButtonUnconfirmedCOV.Location = new System.Drawing.Point(165, 91);
            this.radioButtonUnconfirmedCOV.Name = "radioButtonUnconfirmedCOV";
            this.radioButtonUnconfirmedCOV.Size = new System.Drawing.Size(85, 17);
            this.radioButtonUnconfirmedCOV.TabIndex = 5;
            this.radioButtonUnconfirmedCOV.TabStop = true;
            this.radioButtonUnconfirmedCOV.Text = "Unconfirmed";
            this.radioButtonUnconfirmedCOV.UseVisualStyleBackColor = true;
            this.radioButtonUnconfirmedCOV.CheckedChanged += new System.EventHandler(this.OnUserChange);
            // 
            // radioButtonConfirmedCOV
            // 
            this.radioButtonConfirmedCOV.AutoSize = true;
            this.radioButtonConfirmedCOV.Enabled = false;
            this.radioButtonConfirmedCOV.Location = new System.Drawing.Point(165, 68);
            this.radioButtonConfirmedCOV.Name = "radioButtonConfirmedCOV";
            this.radioButtonConfirmedCOV.Size = new System.Drawing.Size(72, 17);
            this.radioButtonConfirmedCOV.TabIndex = 4;
            this.radioButtonConfirmedCOV.TabStop = true;
            this.radioButtonConfirmedCOV.Text = "Confirmed";
            this.radioButtonConfirmedCOV.UseVisualStyleBackColor = true;
            this.radioButtonConfirmedCOV.CheckedChanged += new System.EventHandler(this.OnUserChange);
            // 
            // checkBoxUseCOV
            // 
            this.checkBoxUseCOV.AutoSize = true;
            this.checkBoxUseCOV.Location = new System.Drawing.Point(87, 45);
            this.checkBoxUseCOV.Name = "checkBoxUseCOV";
            this.checkBoxUseCOV.Size = new System.Drawing.Size(208, 17);
            this.checkBoxUseCOV.TabIndex = 3;
            this.checkBoxUseCOV.Text = "Use COV (Change Of Value) Requests";
            this.checkBoxUseCOV.UseVisualStyleBackColor = true;
            this.checkBoxUseCOV.CheckedChanged += new System.EventHandler(this.OnUseCOVChanged);
            // 
            // groupBoxDeviceInfo
            // 
            this.groupBoxDeviceInfo.Controls.Add(this.textBoxDeviceName);
            this.groupBoxDeviceInfo.Controls.Add(this.textBoxDeviceId);
            this.groupBoxDeviceInfo.Controls.Add(this.labelDeviceName);
            this.groupBoxDeviceInfo.Controls.Add(this.labelDeviceId);
            this.groupBoxDeviceInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxDeviceInfo.Location = new System.Drawing.Point(0, 132);
            this.groupBoxDeviceInfo.Name = "groupBoxDeviceInfo";
            this.groupBoxDeviceInfo.Size = new System.Drawing.Size(718, 72);
            this.groupBoxDeviceInfo.TabIndex = 20;
            this.groupBoxDeviceInfo.TabStop = false;
            this.groupBoxDeviceInfo.Text = "BACnet Device";
            // 
            // textBoxDeviceName
            // 
            this.textBoxDeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxDeviceName.Location = new System.Drawing.Point(87, 19);
            this.textBoxDeviceName.Name = "textBoxDeviceName";
            this.textBoxDeviceName.ReadOnly = true;
            this.textBoxDeviceName.Size = new System.Drawing.Size(625, 20);
            this.textBoxDeviceName.TabIndex = 3;
            // 
            // textBoxDeviceId
            // 
            this.textBoxDeviceId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxDeviceId.Location = new System.Drawing.Point(87, 45);
            this.textBoxDeviceId.Name = "textBoxDeviceId";
            this.textBoxDeviceId.ReadOnly = true;
            this.textBoxDeviceId.Size = new System.Drawing.Size(625, 20);
            this.textBoxDeviceId.TabIndex = 7;
            // 
            // labelDeviceName
            // 
            this.labelDeviceName.AutoSize = true;
            this.labelDeviceName.Location = new System.Drawing.Point(6, 22);
            this.labelDeviceName.Name = "labelDeviceName";
            this.labelDeviceName.Size = new System.Drawing.Size(75, 13);
            this.labelDeviceName.TabIndex = 2;
            this.labelDeviceName.Text = "Device Name:";
            // 
            // labelDeviceId
            // 
            this.labelDeviceId.AutoSize = true;
            this.labelDeviceId.Location = new System.Drawing.Point(6, 48);
            this.labelDeviceId.Name = "labelDeviceId";
            this.labelDeviceId.Size = new System.Drawing.Size(53, 13);
            this.labelDeviceId.TabIndex = 4;
            this.labelDeviceId.Text = "DeviceId:";
            // 
            // groupBoxObjectInfo
            // 
            this.groupBoxObjectInfo.Controls.Add(this.labelObjectType);
            this.groupBoxObjectInfo.Controls.Add(this.textBoxObjectType);
            this.groupBoxObjectInfo.Controls.Add(this.listViewProperties);
            this.groupBoxObjectInfo.Controls.Add(this.labelProperties);
            this.groupBoxObjectInfo.Controls.Add(this.labelObjectName);
            this.groupBoxObjectInfo.Controls.Add(this.labelObjectId);
            this.groupBoxObjectInfo.Controls.Add(this.textBoxObjectName);
            this.groupBoxObjectInfo.Controls.Add(this.textBoxObjectId);
            this.groupBoxObjectInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxObjectInfo.Location = new System.Drawing.Point(0, 204);
            this.groupBoxObjectInfo.Name = "groupBoxObjectInfo";
            this.groupBoxObjectInfo.Size = new System.Drawing.Size(718, 461);
            this.groupBoxObjectInfo.TabIndex = 21;
            this.groupBoxObjectInfo.TabStop = false;
            this.groupBoxObjectInfo.Text = "BACnet Object";
            // 
            // listViewProperties
            // 
            this.listViewProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewProperties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listViewProperties.GridLines = true;
            this.listViewProperties.Location = new System.Drawing.Point(6, 111);
            this.listViewProperties.Name = "listViewProperties";
            this.listViewProperties.Size = new System.Drawing.Size(706, 344);
            this.listViewProperties.TabIndex = 12;
            this.listViewProperties.UseCompatibleStateImageBehavior = false;
            this.listViewProperties.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 218;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Width = 131;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Width = 344;
            // 
            // labelProperties
            // 
            this.labelProperties.AutoSize = true;
            this.labelProperties.Location = new System.Drawing.Point(6, 95);
            this.labelProperties.Name = "labelProperties";
            this.labelProperties.Size = new System.Drawing.Size(57, 13);
            this.labelProperties.TabIndex = 13;
            this.labelProperties.Text = "Properties:";
            // 
            // labelObjectName
            // 
            this.labelObjectName.AutoSize = true;
            this.labelObjectName.Location = new System.Drawing.Point(6, 22);
            this.labelObjectName.Name = "labelObjectName";
            this.labelObjectName.Size = new System.Drawing.Size(72, 13);
            this.labelObjectName.TabIndex = 10;
            this.labelObjectName.Text = "Object Name:";
            // 
            // labelObjectId
            // 
            this.labelObjectId.AutoSize = true;
            this.labelObjectId.Location = new System.Drawing.Point(6, 48);
            this.labelObjectId.Name = "labelObjectId";
            this.labelObjectId.Size = new System.Drawing.Size(50, 13);
            this.labelObjectId.TabIndex = 11;
            this.labelObjectId.Text = "ObjectId:";
            // 
            // textBoxObjectName
            // 
            this.textBoxObjectName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxObjectName.Location = new System.Drawing.Point(87, 19);
            this.textBoxObjectName.Name = "textBoxObjectName";
            this.textBoxObjectName.ReadOnly = true;
            this.textBoxObjectName.Size = new System.Drawing.Size(625, 20);
            this.textBoxObjectName.TabIndex = 8;
            // 
            // textBoxObjectId
            // 
            this.textBoxObjectId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxObjectId.Location = new System.Drawing.Point(87, 45);
            this.textBoxObjectId.Name = "textBoxObjectId";
            this.textBoxObjectId.ReadOnly = true;
            this.textBoxObjectId.Size = new System.Drawing.Size(625, 20);
            this.textBoxObjectId.TabIndex = 9;
            // 
            // textBoxObjectType
            // 
            this.textBoxObjectType.Location = new System.Drawing.Point(87, 72);
            this.textBoxObjectType.Name = "textBoxObjectType";
            this.textBoxObjectType.ReadOnly = true;
            this.textBoxObjectType.Size = new System.Drawing.Size(625, 20);
            this.textBoxObjectType.TabIndex = 14;
            // 
            // labelObjectType
            // 
            this.labelObjectType.AutoSize = true;
            this.labelObjectType.Location = new System.Drawing.Point(6, 75);
            this.labelObjectType.Name = "labelObjectType";
            this.labelObjectType.Size = new System.Drawing.Size(68, 13);
            this.labelObjectType.TabIndex = 15;
            this.labelObjectType.Text = "Object Type:";
            // 
            // BACnetObjectDetailsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.groupBoxObjectInfo);
            this.Controls.Add(this.groupBoxDeviceInfo);
            this.Controls.Add(this.groupBoxMapping);
            this.Name = "BACnetObjectDetailsUserControl";
            this.Size = new System.Drawing.Size(718, 665);
            this.groupBoxMapping.ResumeLayout(false);
            this.groupBoxMapping.PerformLayout();
            this.groupBoxDeviceInfo.ResumeLayout(false);
            this.groupBoxDeviceInfo.PerformLayout();
            this.groupBoxObjectInfo.ResumeLayout(false);
            this.groupBoxObjectInfo.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

        private System.Windows.Forms.Label labelMappingName;
		private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.GroupBox groupBoxMapping;
        private System.Windows.Forms.GroupBox groupBoxDeviceInfo;
        private System.Windows.Forms.TextBox textBoxDeviceName;
        private System.Windows.Forms.TextBox textBoxDeviceId;
        private System.Windows.Forms.Label labelDeviceName;
        private System.Windows.Forms.Label labelDeviceId;
        private System.Windows.Forms.GroupBox groupBoxObjectInfo;
        private System.Windows.Forms.ListView listViewProperties;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Label labelProperties;
        private System.Windows.Forms.Label labelObjectName;
        private System.Windows.Forms.Label labelObjectId;
        private System.Windows.Forms.TextBox textBoxObjectName;
        private System.Windows.Forms.TextBox textBoxObjectId;
        private System.Windows.Forms.RadioButton radioButtonUnconfirmedCOV;
        private System.Windows.Forms.RadioButton radioButtonConfirmedCOV;
        private System.Windows.Forms.CheckBox checkBoxUseCOV;
        private System.Windows.Forms.CheckBox checkBoxPolling;
        private System.Windows.Forms.Label labelObjectType;
        private System.Windows.Forms.TextBox textBoxObjectType;


    }
}
