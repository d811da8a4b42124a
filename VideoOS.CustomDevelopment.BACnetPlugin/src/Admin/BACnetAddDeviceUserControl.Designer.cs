namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
	partial class BACnetAddDeviceUserControl 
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
			if( disposing && (components != null) )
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BACnetAddDeviceUserControl));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tree = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "quest.png");
			this.imageList1.Images.SetKeyName(1, "error.png");
			this.imageList1.Images.SetKeyName(2, "read.png");
			this.imageList1.Images.SetKeyName(3, "search.png");
			this.imageList1.Images.SetKeyName(4, "ok.png");
			this.imageList1.Images.SetKeyName(5, "net.png");
			this.imageList1.Images.SetKeyName(6, "world.png");
			this.imageList1.Images.SetKeyName(7, "connect.png");
			// 
			// tree
			// 
			this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tree.ImageIndex = 0;
			this.tree.ImageList = this.imageList1;
			this.tree.Location = new System.Drawing.Point(0, 0);
			this.tree.Name = "tree";
			this.tree.SelectedImageIndex = 0;
			this.tree.Size = new System.Drawing.Size(314, 157);
			this.tree.TabIndex = 1;
			// 
			// BACnetAddDeviceUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tree);
			this.Name = "BACnetAddDeviceUserControl";
			this.Size = new System.Drawing.Size(314, 157);
			this.ResumeLayout(false);
		}

		#endregion
		public VideoOS.CustomDevelopment.BACnetDeviceScan.IGUITree guiTree;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.TreeView tree;

	}
}
