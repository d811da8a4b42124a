using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using VideoOS.Platform.Client;
using VideoOS.Platform.Admin;
using VideoOS.Platform;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    /// <summary>
    /// ItemNodeUserControl to display some help page
    /// </summary>
    public class HelpPage : ItemNodeUserControl
    {
        /// <summary>
        /// Init and Close are empty, so the page keeps no item or state, only the text box.
        /// </summary>
        private IContainer components;
        private TextBox textBox1;

        /// <summary>
        /// Shows fixed read-only multiline text set in InitializeComponent. There is no item data
        /// to load.
        /// </summary>
        public HelpPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// For generic property
        /// </summary>
        /// <param name="item"></param>
        public override void Init(Item item)
        {
        }

        /// <summary>
        /// Required method
        /// </summary>
        public override void Close()
        {
        }

        #region Component Designer generated code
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

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxValueMatchA
            // 
            this.textBox1.Location = new System.Drawing.Point(20, 21);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBoxValueMatchA";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(494, 373);
            this.textBox1.TabIndex = 1;
            this.textBox1.Text = "Here you can enter some help or guidelines for the administrator.";
            // 
            // HelpPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.textBox1);
            this.Name = "HelpPage";
            this.Size = new System.Drawing.Size(544, 428);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }

}
