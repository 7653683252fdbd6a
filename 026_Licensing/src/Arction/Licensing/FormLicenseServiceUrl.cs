/*
 * Modal dialog for editing a license service location. It fills the text box by decrypting a value
 * read from the registry. On OK, it rejects non-empty text that has no slash; otherwise it passes
 * the text to ActivationWorker.CheckLicense as a custom location and closes with OK. Default
 * empties the box, and OK then accepts the empty text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using Licensing;

namespace Arction.Licensing {
    /// <summary>
    /// Dialog for entering a custom license service location.
    /// </summary>
    public class FormLicenseServiceUrl : Form {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Panel pnlBackground;
        private Button btnDefaultUrl;
        private Label lblServiceUrl;
        private Button btnCancel;
        private Button btnOK;
        private TextBox txtServiceUrl;
        private Label lblNotify;

        public FormLicenseServiceUrl() {

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //--- default value
            var arrPasswordEncr = TimestampCodec.ReadRegistryValue("", "licenseServerUrl") as byte[];
            // The as cast yields null when the stored value is not a byte array, and that result
            // is passed straight to decryption.
            var strPassword = TimestampCodec.RsaDecryptToText(arrPasswordEncr);

            txtServiceUrl.Text = strPassword;
        }

        void btnDefaultUrl_Click(object sender, EventArgs e) {

            txtServiceUrl.Text = string.Empty;
        }

        private void btnOK_Click(object sender, EventArgs e) {

            var strUrl = txtServiceUrl.Text;

            // Empty text skips this check, so a cleared box is accepted. Text with no slash, such
            // as a bare host name, shows the notice and returns with the dialog still open.
            if (!string.IsNullOrEmpty(strUrl) && !strUrl.Contains('/')) {

                var result = MessageBox.Show(StringsLic.MessageUrlNotify, "LicenseCloud/LightningUI", MessageBoxButtons.OK, MessageBoxIcon.Question);
                return;
            }

            int id;

            ActivationWorker.CheckLicense(ActivationTarget.CustomLocation, strUrl, out id);

            // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to the
            // caller.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e) {

            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// This handler is attached to the form's KeyDown, and KeyPreview is on, so it runs before
        /// the text box gets the key. The semicolon and plus keys act as a click on OK.
        /// </summary>
        private void txtServiceUrl_KeyDown(object sender, KeyEventArgs e) {

            if(e.KeyCode == Keys.OemSemicolon || e.KeyCode == Keys.Oemplus) {

                this.btnOK.PerformClick();
            }
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {

            if (disposing) {

                if (components != null) {

                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {

            this.pnlBackground = new System.Windows.Forms.Panel();
            this.btnDefaultUrl = new System.Windows.Forms.Button();
            this.lblServiceUrl = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtServiceUrl = new System.Windows.Forms.TextBox();
            this.lblNotify = new System.Windows.Forms.Label();
            this.pnlBackground.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlBackground
            //
            this.pnlBackground.Controls.Add(this.lblNotify);
            this.pnlBackground.Controls.Add(this.btnDefaultUrl);
            this.pnlBackground.Controls.Add(this.lblServiceUrl);
            this.pnlBackground.Controls.Add(this.btnCancel);
            this.pnlBackground.Controls.Add(this.btnOK);
            this.pnlBackground.Controls.Add(this.txtServiceUrl);
            this.pnlBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBackground.Location = new System.Drawing.Point(0, 0);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(394, 170);
            this.pnlBackground.TabIndex = 0;
            //
            // btnDefaultUrl
            //
            this.btnDefaultUrl.Location = new System.Drawing.Point(121, 100);
            this.btnDefaultUrl.Name = "btnDefaultUrl";
            this.btnDefaultUrl.Size = new System.Drawing.Size(135, 23);
            this.btnDefaultUrl.TabIndex = 13;
            this.btnDefaultUrl.Text = "Default";
            this.btnDefaultUrl.UseVisualStyleBackColor = true;
            this.btnDefaultUrl.Click += new System.EventHandler(this.btnDefaultUrl_Click);        
            //
            // lblServiceUrl
            //
            this.lblServiceUrl.AutoSize = true;
            this.lblServiceUrl.Location = new System.Drawing.Point(21, 20);
            this.lblServiceUrl.Name = "lblServiceUrl";
            this.lblServiceUrl.Size = new System.Drawing.Size(94, 13);
            this.lblServiceUrl.TabIndex = 11;
            this.lblServiceUrl.Text = "&Service Url";
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(281, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(200, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // txtServiceUrl
            //
            this.txtServiceUrl.Location = new System.Drawing.Point(121, 17);
            this.txtServiceUrl.Name = "txtServiceUrl";
            this.txtServiceUrl.Size = new System.Drawing.Size(237, 20);
            this.txtServiceUrl.TabIndex = 0;
            this.txtServiceUrl.Tag = "";
            //
            // lblNotify
            //
            this.lblNotify.AutoSize = true;
            this.lblNotify.Location = new System.Drawing.Point(21, 50);
            this.lblNotify.Name = "lblNotify";
            this.lblNotify.Size = new System.Drawing.Size(94, 13);
            this.lblNotify.TabIndex = 14;
            this.lblNotify.Text = "on LightningUI restart";
            //
            // FormLicenseServiceUrl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 160);
            this.Controls.Add(this.pnlBackground);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.Name = "FormLicenseServiceUrl";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Custom License module location";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtServiceUrl_KeyDown);
            this.pnlBackground.ResumeLayout(false);
            this.pnlBackground.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }

}
