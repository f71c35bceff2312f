namespace VelreLia
{
    partial class MLMessageBox
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MLMessageBox));
            this.btnOne = new DevExpress.XtraEditors.SimpleButton();
            this.btnTwo = new DevExpress.XtraEditors.SimpleButton();
            this.btnThree = new DevExpress.XtraEditors.SimpleButton();
            this.rtbMessage = new System.Windows.Forms.RichTextBox();
            this.peIcon = new DevExpress.XtraEditors.PictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this.peIcon.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOne
            // 
            this.btnOne.Location = new System.Drawing.Point(164, 92);
            this.btnOne.LookAndFeel.SkinName = "Caramel";
            this.btnOne.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnOne.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.btnOne.Name = "btnOne";
            this.btnOne.Size = new System.Drawing.Size(75, 23);
            this.btnOne.TabIndex = 1;
            this.btnOne.Text = "Button 1";
            // 
            // btnTwo
            // 
            this.btnTwo.Location = new System.Drawing.Point(245, 92);
            this.btnTwo.LookAndFeel.SkinName = "Caramel";
            this.btnTwo.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnTwo.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.btnTwo.Name = "btnTwo";
            this.btnTwo.Size = new System.Drawing.Size(75, 23);
            this.btnTwo.TabIndex = 2;
            this.btnTwo.Text = "Button 2";
            // 
            // btnThree
            // 
            this.btnThree.Location = new System.Drawing.Point(326, 92);
            this.btnThree.LookAndFeel.SkinName = "Caramel";
            this.btnThree.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnThree.Margin = new System.Windows.Forms.Padding(3, 3, 12, 12);
            this.btnThree.Name = "btnThree";
            this.btnThree.Size = new System.Drawing.Size(75, 23);
            this.btnThree.TabIndex = 3;
            this.btnThree.Text = "Button 3";
            // 
            // rtbMessage
            // 
            this.rtbMessage.BackColor = System.Drawing.Color.FromArgb(247, 245, 241);
            this.rtbMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbMessage.Location = new System.Drawing.Point(85, 12);
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rtbMessage.Size = new System.Drawing.Size(316, 67);
            this.rtbMessage.TabIndex = 4;
            this.rtbMessage.Text = "Message";
            this.rtbMessage.ContentsResized += new System.Windows.Forms.ContentsResizedEventHandler(this.rtbMessage_ContentsResized);
            // 
            // peIcon
            // 
            this.peIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.peIcon.Location = new System.Drawing.Point(12, 12);
            this.peIcon.Name = "peIcon";
            this.peIcon.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.peIcon.Properties.Appearance.Options.UseBackColor = true;
            this.peIcon.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.peIcon.Properties.LookAndFeel.SkinName = "Caramel";
            this.peIcon.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.peIcon.Properties.NullText = " ";
            this.peIcon.Properties.ShowMenu = false;
            this.peIcon.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            this.peIcon.Size = new System.Drawing.Size(67, 67);
            this.peIcon.TabIndex = 5;
            // 
            // MLMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(414, 129);
            this.Controls.Add(this.peIcon);
            this.Controls.Add(this.rtbMessage);
            this.Controls.Add(this.btnThree);
            this.Controls.Add(this.btnTwo);
            this.Controls.Add(this.btnOne);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.SkinName = "Caramel";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MLMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MLMessageBox";
            this.Load += new System.EventHandler(this.MLMessageBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.peIcon.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
