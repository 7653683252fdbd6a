/*
 * Builds a small dialog with a message label and two buttons, taking every layout number from
 * BlobReader and every fixed text from StringTable. When the form loads, it formats the product
 * name into the label and title, then tries to put embedded bitmaps on both buttons, trying a
 * second resource name for each when the first yields null. ShowDialog2 shows the form modally and
 * turns the result into a bool.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Licensing
{
    internal class AboutForm : Form
    {
        private Label messageLabel;

        private Button okButton;

        private Button cancelButton;

        private IContainer components = null;

        /// <summary>
        /// Read once from StringTable when the form is constructed; the Load handler formats it
        /// into the label and title, so a value set after the form has loaded doesn't reach them.
        /// </summary>
        internal string ProductNameBacking = StringTable.GetString(31227);

        public AboutForm()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.messageLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.messageLabel.Anchor = (AnchorStyles)BlobReader.ReadInt32(19893);
            this.messageLabel.Location = new Point(BlobReader.ReadInt32(19897), BlobReader.ReadInt32(19901));
            this.messageLabel.Name = StringTable.GetString(30065);
            this.messageLabel.Size = new Size(BlobReader.ReadInt32(19905), BlobReader.ReadInt32(19909));
            this.messageLabel.TabIndex = BlobReader.ReadInt32(19913);
            this.messageLabel.Text = StringTable.GetString(4719);
            this.messageLabel.TextAlign = (ContentAlignment)BlobReader.ReadInt32(19917);
            this.okButton.Anchor = (AnchorStyles)BlobReader.ReadInt32(19921);
            this.okButton.DialogResult = (DialogResult)BlobReader.ReadInt32(19925);
            this.okButton.ImageAlign = (ContentAlignment)BlobReader.ReadInt32(19929);
            this.okButton.Location = new Point(BlobReader.ReadInt32(19933), BlobReader.ReadInt32(19937));
            this.okButton.Name = StringTable.GetString(30080);
            this.okButton.Size = new Size(BlobReader.ReadInt32(19941), BlobReader.ReadInt32(19945));
            this.okButton.TabIndex = BlobReader.ReadInt32(19949);
            this.okButton.Text = StringTable.GetString(30093);
            this.cancelButton.Anchor = (AnchorStyles)BlobReader.ReadInt32(19953);
            this.cancelButton.DialogResult = (DialogResult)BlobReader.ReadInt32(19957);
            this.cancelButton.ImageAlign = (ContentAlignment)BlobReader.ReadInt32(19961);
            this.cancelButton.Location = new Point(BlobReader.ReadInt32(19965), BlobReader.ReadInt32(19969));
            this.cancelButton.Name = StringTable.GetString(30190);
            this.cancelButton.Size = new Size(BlobReader.ReadInt32(19973), BlobReader.ReadInt32(19977));
            this.cancelButton.TabIndex = BlobReader.ReadInt32(19981);
            this.cancelButton.Text = StringTable.GetString(30201);
            base.AcceptButton = this.okButton;
            this.BackColor = Color.White;
            base.CancelButton = this.cancelButton;
            base.ClientSize = new Size(BlobReader.ReadInt32(19985), BlobReader.ReadInt32(19989));
            base.Controls.Add(this.cancelButton);
            base.Controls.Add(this.okButton);
            base.Controls.Add(this.messageLabel);
            base.FormBorderStyle = (FormBorderStyle)BlobReader.ReadInt32(19993);
            base.MaximizeBox = (BlobReader.ReadInt32(19997) != 0);
            base.MinimizeBox = (BlobReader.ReadInt32(20001) != 0);
            base.Name = StringTable.GetString(30268);
            base.ShowInTaskbar = (BlobReader.ReadInt32(20005) != 0);
            base.StartPosition = (FormStartPosition)BlobReader.ReadInt32(20009);
            this.Text = StringTable.GetString(30319);
            base.Load += this.AboutForm_Load;
            this.ResumeLayout(BlobReader.ReadInt32(20013) != 0);
        }

        /// <summary>
        /// Returns null when the resource is missing or can't be decoded, since every exception is
        /// swallowed. The outer Bitmap copy lets the caller keep the image after the inner bitmap
        /// and its stream are disposed on leaving the using blocks.
        /// </summary>
        internal static Bitmap LoadEmbeddedBitmap(string resourceName)
        {
            try
            {
                using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    using (Bitmap streamBitmap = new Bitmap(manifestResourceStream))
                    {
                        return new Bitmap(streamBitmap);
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        private void AboutForm_Load(object sender, EventArgs e)
        {
            string messageFormat = StringTable.GetString(30364);
            this.messageLabel.Text = string.Format(messageFormat, this.ProductNameBacking);
            string titleFormat = StringTable.GetString(30996);
            this.Text = string.Format(titleFormat, this.ProductNameBacking);
            try
            {
                this.okButton.Image = AboutForm.LoadEmbeddedBitmap(StringTable.GetString(31075));
                // A null image means the first resource couldn't be loaded, so the second name is
                // tried before giving up.
                if (this.okButton.Image == null)
                {
                    this.okButton.Image = AboutForm.LoadEmbeddedBitmap(StringTable.GetString(31138));
                }

                this.cancelButton.Image = AboutForm.LoadEmbeddedBitmap(StringTable.GetString(31153));
                if (this.cancelButton.Image == null)
                {
                    this.cancelButton.Image = AboutForm.LoadEmbeddedBitmap(StringTable.GetString(31214));
                }
            }
            catch
            {
            }
        }

        public string ProductName
        {
            get
            {
                return this.ProductNameBacking;
            }
            set
            {
                this.ProductNameBacking = value;
            }
        }

        /// <summary>
        /// Returns true only when the modal result equals the DialogResult read from BlobReader.
        /// </summary>
        public bool ShowDialog2(IWin32Window owner)
        {
            return base.ShowDialog() == (DialogResult)BlobReader.ReadInt32(20017);
        }
    }
}
