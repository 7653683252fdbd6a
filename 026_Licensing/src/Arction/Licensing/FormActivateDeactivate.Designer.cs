using System;
using Licensing;
namespace Arction.Licensing {

    public class FormActivateDeactivate : System.Windows.Forms.Form {

        #region Public

        internal enum ActivationMethod {
            Online,
            ByPhone,
            ByFile
        }


        internal ActivationMethod Method {
            get { return m_SelectedActivationType; }
            set {
                m_SelectedActivationType = value;
                System.Windows.Forms.RadioButton radButSelected;
                switch (value) {
                    case ActivationMethod.Online:
                        radButSelected = m_radButActivateFromWeb;
                        break;
                    case ActivationMethod.ByPhone:
                        radButSelected = m_radButActivateFromFile;
                        break;
                    case ActivationMethod.ByFile:
                        radButSelected = m_radButActivateOffline;
                        break;
                    default:
                        return;
                }

                if (radButSelected.Checked) {
                    rad_CheckedChanged(radButSelected, EventArgs.Empty);
                }
                else
                {
                    radButSelected.Checked = true;
                }

            }
        }

        internal string FirstText {
            get {
                return m_txtActivationKey.Text;
            }
            set {
                m_txtActivationKey.Text = value;
            }
        }

        internal string SecondText {
            get {
                return m_txtDeActivationKey.Text;
            }
            set {
                m_txtDeActivationKey.Text = value;
            }
        }

        #endregion

        #region Methods

        internal void SetCode(string code) {
            m_RequestCode = code;
            if (m_radButActivateFromWeb.Checked) {
                SecondText = code;
            }
            else if (m_radButActivateFromFile.Checked) {
                FirstText = code;
            }
            else if (m_radButActivateOffline.Checked) {
                FirstText = code;
            }
        }

        #region EventHandlers

        private void this_Shown(object sender, EventArgs _e) {
            this.Shown -= this_Shown;
            m_txtDeActivationKey.Focus();
        }

        private void m_btnCopyToClipboard_Click(object sender, EventArgs e) {

            if (m_TextBoxUsedForActivation != null) {
                m_TextBoxUsedForActivation.Text = LicenseKeyCodec.FormatBytes(new RegistryActivator().GenerateMachineId());
            }
        }

        private void rad_CheckedChanged(object sender, EventArgs e) {
            System.Windows.Forms.RadioButton radSender = (sender as System.Windows.Forms.RadioButton);
            if (!radSender.Checked) {
                return;
            }

            if (radSender == m_radButActivateFromWeb) {
                m_panelDeactivation.Enabled = true;
                m_panelActivation.Enabled = false;
                FirstText = "";
                SecondText = m_RequestCode;
                m_SelectedActivationType = ActivationMethod.Online;
            }
            else if (radSender == m_radButActivateFromFile) {
                m_panelDeactivation.Enabled = false;
                m_panelActivation.Enabled = true;
                FirstText = m_RequestCode;
                SecondText = "";
                m_SelectedActivationType = ActivationMethod.ByPhone;
            }
            else if (radSender == m_radButActivateOffline) {
                m_panelDeactivation.Enabled = false;
                m_panelActivation.Enabled = true;
                FirstText = m_RequestCode;
                SecondText = "";
                m_SelectedActivationType = ActivationMethod.ByFile;
            }
        }
        private void m_txtActivationKey_Enter(object sender, EventArgs e) {
            m_TextBoxUsedForActivation = (sender as System.Windows.Forms.TextBox);
        }
        private void button_Click(object sender, EventArgs e) {
            if (sender == m_buttonOK) {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else if (sender == m_buttonCancel) {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
        }

        #endregion

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Initialization

        /// <summary> 
        ///   Required method for the form designer.
        /// </summary> 
        private void InitializeComponent() {
            this.m_radButActivateFromWeb = new System.Windows.Forms.RadioButton();
            this.m_radButActivateFromFile = new System.Windows.Forms.RadioButton();
            this.m_radButActivateOffline = new System.Windows.Forms.RadioButton();
            this.m_txtActivationKey = new System.Windows.Forms.TextBox();
            this.m_txtDeActivationKey = new System.Windows.Forms.TextBox();
            this.label_ActivationKey = new System.Windows.Forms.Label();
            this.label_DeActivationKey = new System.Windows.Forms.Label();
            this.m_groupBoxActivationOptions = new System.Windows.Forms.GroupBox();
            this.m_label_ActivationStep = new System.Windows.Forms.Label();
            this.m_label_ActivationStep1 = new System.Windows.Forms.Label();
            this.m_label_DeactivationStep = new System.Windows.Forms.Label();
            this.m_label_DeactivationStep1 = new System.Windows.Forms.Label();
            this.m_panelActivationMain = new System.Windows.Forms.Panel();
            this.m_panelDeactivation = new System.Windows.Forms.Panel();
            this.m_panelActivation = new System.Windows.Forms.Panel();
            this.m_panelCopyRequestCode = new System.Windows.Forms.Panel();
            this.m_labelCopyRequestCode = new System.Windows.Forms.Label();
            this.m_btnCopyToClipboard = new System.Windows.Forms.Button();
            this.m_panelButtonRowContainer = new System.Windows.Forms.Panel();
            this.m_panelButtonRow = new System.Windows.Forms.Panel();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_buttonOK = new System.Windows.Forms.Button();
            this.m_panelOuterContainer = new System.Windows.Forms.Panel();
            this.m_panel1 = new System.Windows.Forms.Panel();
            this.m_panel2 = new System.Windows.Forms.Panel();
            this.m_groupBoxActivationOptions.SuspendLayout();
            this.m_panelActivationMain.SuspendLayout();
            this.m_panelDeactivation.SuspendLayout();
            this.m_panelActivation.SuspendLayout();
            this.m_panelCopyRequestCode.SuspendLayout();
            this.m_panelButtonRowContainer.SuspendLayout();
            this.m_panelButtonRow.SuspendLayout();
            this.m_panelOuterContainer.SuspendLayout();
            this.m_panel1.SuspendLayout();
            this.m_panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_radButActivateFromWeb
            // 
            this.m_radButActivateFromWeb.AutoSize = true;
            this.m_radButActivateFromWeb.Checked = true;
            this.m_radButActivateFromWeb.Location = new System.Drawing.Point(8, 12);
            this.m_radButActivateFromWeb.Name = "m_radButActivateFromWeb";
            this.m_radButActivateFromWeb.Size = new System.Drawing.Size(192, 17);
            this.m_radButActivateFromWeb.TabIndex = 0;
            this.m_radButActivateFromWeb.TabStop = true;
            this.m_radButActivateFromWeb.Text = "Activate/Deactivate from the Web";
            this.m_radButActivateFromWeb.UseVisualStyleBackColor = true;
            this.m_radButActivateFromWeb.CheckedChanged += new System.EventHandler(this.rad_CheckedChanged);
            // 
            // m_radButActivateFromFile
            // 
            this.m_radButActivateFromFile.AutoSize = true;
            this.m_radButActivateFromFile.Location = new System.Drawing.Point(8, 35);
            this.m_radButActivateFromFile.Name = "m_radButActivateFromFile";
            this.m_radButActivateFromFile.Size = new System.Drawing.Size(292, 17);
            this.m_radButActivateFromFile.TabIndex = 1;
            this.m_radButActivateFromFile.Text = "Activate from the Request Code.lxl file received from Arction";
            this.m_radButActivateFromFile.UseVisualStyleBackColor = true;
            this.m_radButActivateFromFile.CheckedChanged += new System.EventHandler(this.rad_CheckedChanged);
            // 
            // m_radButActivateOffline
            // 
            this.m_radButActivateOffline.AutoSize = true;
            this.m_radButActivateOffline.Location = new System.Drawing.Point(8, 58);
            this.m_radButActivateOffline.Name = "m_radButActivateOffline";
            this.m_radButActivateOffline.Size = new System.Drawing.Size(231, 17);
            this.m_radButActivateOffline.TabIndex = 2;
            this.m_radButActivateOffline.Text = "Activate Offline using Arction.Licensing.API";
            this.m_radButActivateOffline.UseVisualStyleBackColor = true;
            this.m_radButActivateOffline.CheckedChanged += new System.EventHandler(this.rad_CheckedChanged);
            // 
            // m_txtActivationKey
            // 
            this.m_txtActivationKey.Location = new System.Drawing.Point(2, 35);
            this.m_txtActivationKey.Name = "m_txtActivationKey";
            this.m_txtActivationKey.Size = new System.Drawing.Size(505, 23);
            this.m_txtActivationKey.TabIndex = 12;
            this.m_txtActivationKey.Enter += new System.EventHandler(this.m_txtActivationKey_Enter);
            // 
            // m_txtDeActivationKey
            // 
            this.m_txtDeActivationKey.Location = new System.Drawing.Point(3, 36);
            this.m_txtDeActivationKey.Name = "m_txtDeActivationKey";
            this.m_txtDeActivationKey.Size = new System.Drawing.Size(505, 23);
            this.m_txtDeActivationKey.TabIndex = 2;
            this.m_txtDeActivationKey.Enter += new System.EventHandler(this.m_txtActivationKey_Enter);
            // 
            // label_ActivationKey
            // 
            this.label_ActivationKey.AutoSize = true;
            this.label_ActivationKey.Location = new System.Drawing.Point(3, 16);
            this.label_ActivationKey.Name = "label_ActivationKey";
            this.label_ActivationKey.Size = new System.Drawing.Size(91, 13);
            this.label_ActivationKey.TabIndex = 3;
            this.label_ActivationKey.Text = "Activation Key:";
            // 
            // label_DeActivationKey
            // 
            this.label_DeActivationKey.AutoSize = true;
            this.label_DeActivationKey.Location = new System.Drawing.Point(3, 18);
            this.label_DeActivationKey.Name = "label_DeActivationKey";
            this.label_DeActivationKey.Size = new System.Drawing.Size(111, 13);
            this.label_DeActivationKey.TabIndex = 2;
            this.label_DeActivationKey.Text = "DeActivation Key:";
            // 
            // m_groupBoxActivationOptions
            // 
            this.m_groupBoxActivationOptions.Controls.Add(this.m_radButActivateFromWeb);
            this.m_groupBoxActivationOptions.Controls.Add(this.m_radButActivateFromFile);
            this.m_groupBoxActivationOptions.Controls.Add(this.m_radButActivateOffline);
            this.m_groupBoxActivationOptions.Location = new System.Drawing.Point(12, 12);
            this.m_groupBoxActivationOptions.Name = "m_groupBoxActivationOptions";
            this.m_groupBoxActivationOptions.Size = new System.Drawing.Size(517, 84);
            this.m_groupBoxActivationOptions.TabIndex = 9;
            this.m_groupBoxActivationOptions.TabStop = false;
            this.m_groupBoxActivationOptions.Text = "Activation Options";
            // 
            // m_label_ActivationStep
            // 
            this.m_label_ActivationStep.AutoSize = true;
            this.m_label_ActivationStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_label_ActivationStep.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_label_ActivationStep.Location = new System.Drawing.Point(3, 0);
            this.m_label_ActivationStep.Name = "m_label_ActivationStep";
            this.m_label_ActivationStep.Size = new System.Drawing.Size(57, 13);
            this.m_label_ActivationStep.TabIndex = 4;
            this.m_label_ActivationStep.Text = "Activation:";
            // 
            // m_label_ActivationStep1
            // 
            this.m_label_ActivationStep1.AutoSize = true;
            this.m_label_ActivationStep1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_label_ActivationStep1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_label_ActivationStep1.Location = new System.Drawing.Point(17, 62);
            this.m_label_ActivationStep1.Name = "m_label_ActivationStep1";
            this.m_label_ActivationStep1.Size = new System.Drawing.Size(204, 13);
            this.m_label_ActivationStep1.TabIndex = 5;
            this.m_label_ActivationStep1.Text = "Step 2. Arction will respond with a LXL File";
            // 
            // m_label_DeactivationStep
            // 
            this.m_label_DeactivationStep.AutoSize = true;
            this.m_label_DeactivationStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_label_DeactivationStep.Location = new System.Drawing.Point(3, 0);
            this.m_label_DeactivationStep.Name = "m_label_DeactivationStep";
            this.m_label_DeactivationStep.Size = new System.Drawing.Size(70, 13);
            this.m_label_DeactivationStep.TabIndex = 2;
            this.m_label_DeactivationStep.Text = "Deactivation:";
            // 
            // m_label_DeactivationStep1
            // 
            this.m_label_DeactivationStep1.AutoSize = true;
            this.m_label_DeactivationStep1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_label_DeactivationStep1.Location = new System.Drawing.Point(17, 62);
            this.m_label_DeactivationStep1.Name = "m_label_DeactivationStep1";
            this.m_label_DeactivationStep1.Size = new System.Drawing.Size(209, 13);
            this.m_label_DeactivationStep1.TabIndex = 3;
            this.m_label_DeactivationStep1.Text = "Step 1. Click Copy To Clipboard Button";
            // 
            // m_panelActivationMain
            // 
            this.m_panelActivationMain.Controls.Add(this.m_panelDeactivation);
            this.m_panelActivationMain.Controls.Add(this.m_panelActivation);
            this.m_panelActivationMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panelActivationMain.Location = new System.Drawing.Point(0, 0);
            this.m_panelActivationMain.Name = "m_panelActivationMain";
            this.m_panelActivationMain.Size = new System.Drawing.Size(547, 226);
            this.m_panelActivationMain.TabIndex = 17;
            // 
            // m_panelDeactivation
            // 
            this.m_panelDeactivation.Controls.Add(this.m_label_DeactivationStep);
            this.m_panelDeactivation.Controls.Add(this.label_DeActivationKey);
            this.m_panelDeactivation.Controls.Add(this.m_label_DeactivationStep1);
            this.m_panelDeactivation.Controls.Add(this.m_txtDeActivationKey);
            this.m_panelDeactivation.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panelDeactivation.Location = new System.Drawing.Point(0, 81);
            this.m_panelDeactivation.Name = "m_panelDeactivation";
            this.m_panelDeactivation.Size = new System.Drawing.Size(547, 81);
            this.m_panelDeactivation.TabIndex = 15;
            // 
            // m_panelActivation
            // 
            this.m_panelActivation.Controls.Add(this.label_ActivationKey);
            this.m_panelActivation.Controls.Add(this.m_txtActivationKey);
            this.m_panelActivation.Controls.Add(this.m_label_ActivationStep);
            this.m_panelActivation.Controls.Add(this.m_label_ActivationStep1);
            this.m_panelActivation.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panelActivation.Location = new System.Drawing.Point(0, 0);
            this.m_panelActivation.Name = "m_panelActivation";
            this.m_panelActivation.Size = new System.Drawing.Size(547, 81);
            this.m_panelActivation.TabIndex = 16;
            // 
            // m_panelCopyRequestCode
            // 
            this.m_panelCopyRequestCode.Controls.Add(this.m_labelCopyRequestCode);
            this.m_panelCopyRequestCode.Controls.Add(this.m_btnCopyToClipboard);
            this.m_panelCopyRequestCode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_panelCopyRequestCode.Location = new System.Drawing.Point(0, 226);
            this.m_panelCopyRequestCode.Name = "m_panelCopyRequestCode";
            this.m_panelCopyRequestCode.Size = new System.Drawing.Size(547, 35);
            this.m_panelCopyRequestCode.TabIndex = 18;
            // 
            // m_labelCopyRequestCode
            // 
            this.m_labelCopyRequestCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_labelCopyRequestCode.Location = new System.Drawing.Point(15, 9);
            this.m_labelCopyRequestCode.Name = "m_labelCopyRequestCode";
            this.m_labelCopyRequestCode.Size = new System.Drawing.Size(400, 13);
            this.m_labelCopyRequestCode.TabIndex = 0;
            this.m_labelCopyRequestCode.Text = "Copy the request code and send it to Arction";
            // 
            // m_btnCopyToClipboard
            // 
            this.m_btnCopyToClipboard.Location = new System.Drawing.Point(421, 4);
            this.m_btnCopyToClipboard.Name = "m_btnCopyToClipboard";
            this.m_btnCopyToClipboard.Size = new System.Drawing.Size(108, 25);
            this.m_btnCopyToClipboard.TabIndex = 1;
            this.m_btnCopyToClipboard.Text = "Copy To Clipboard";
            this.m_btnCopyToClipboard.UseVisualStyleBackColor = true;
            this.m_btnCopyToClipboard.Click += new System.EventHandler(this.m_btnCopyToClipboard_Click);
            // 
            // m_panelButtonRowContainer
            // 
            this.m_panelButtonRowContainer.Controls.Add(this.m_panelButtonRow);
            this.m_panelButtonRowContainer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_panelButtonRowContainer.Location = new System.Drawing.Point(0, 357);
            this.m_panelButtonRowContainer.Name = "m_panelButtonRowContainer";
            this.m_panelButtonRowContainer.Size = new System.Drawing.Size(547, 30);
            this.m_panelButtonRowContainer.TabIndex = 17;
            // 
            // m_panelButtonRow
            // 
            this.m_panelButtonRow.Controls.Add(this.m_buttonCancel);
            this.m_panelButtonRow.Controls.Add(this.m_buttonOK);
            this.m_panelButtonRow.Location = new System.Drawing.Point(359, 0);
            this.m_panelButtonRow.Name = "m_panelButtonRow";
            this.m_panelButtonRow.Size = new System.Drawing.Size(176, 25);
            this.m_panelButtonRow.TabIndex = 14;
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.Location = new System.Drawing.Point(99, 0);
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(73, 25);
            this.m_buttonCancel.TabIndex = 16;
            this.m_buttonCancel.Text = "Cancel";
            this.m_buttonCancel.UseVisualStyleBackColor = true;
            this.m_buttonCancel.Click += new System.EventHandler(this.button_Click);
            // 
            // m_buttonOK
            // 
            this.m_buttonOK.Location = new System.Drawing.Point(19, 0);
            this.m_buttonOK.Name = "m_buttonOK";
            this.m_buttonOK.Size = new System.Drawing.Size(73, 25);
            this.m_buttonOK.TabIndex = 15;
            this.m_buttonOK.Text = "OK";
            this.m_buttonOK.UseVisualStyleBackColor = true;
            this.m_buttonOK.Click += new System.EventHandler(this.button_Click);
            // 
            // m_panelOuterContainer
            // 
            this.m_panelOuterContainer.Controls.Add(this.m_panel1);
            this.m_panelOuterContainer.Controls.Add(this.m_panel2);
            this.m_panelOuterContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panelOuterContainer.Location = new System.Drawing.Point(0, 0);
            this.m_panelOuterContainer.Name = "m_panelOuterContainer";
            this.m_panelOuterContainer.Size = new System.Drawing.Size(547, 357);
            this.m_panelOuterContainer.TabIndex = 18;
            // 
            // m_panel1
            // 
            this.m_panel1.Controls.Add(this.m_panelActivationMain);
            this.m_panel1.Controls.Add(this.m_panelCopyRequestCode);
            this.m_panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panel1.Location = new System.Drawing.Point(0, 96);
            this.m_panel1.Name = "m_panel1";
            this.m_panel1.Size = new System.Drawing.Size(547, 261);
            this.m_panel1.TabIndex = 19;
            // 
            // m_panel2
            // 
            this.m_panel2.Controls.Add(this.m_groupBoxActivationOptions);
            this.m_panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panel2.Location = new System.Drawing.Point(0, 0);
            this.m_panel2.Name = "m_panel2";
            this.m_panel2.Size = new System.Drawing.Size(547, 96);
            this.m_panel2.TabIndex = 20;
            // 
            // FormActivateDeactivate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(547, 387);
            this.Controls.Add(this.m_panelOuterContainer);
            this.Controls.Add(this.m_panelButtonRowContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormActivateDeactivate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Arction License Activation";
            this.m_groupBoxActivationOptions.ResumeLayout(false);
            this.m_groupBoxActivationOptions.PerformLayout();
            this.m_panelActivationMain.ResumeLayout(false);
            this.m_panelDeactivation.ResumeLayout(false);
            this.m_panelDeactivation.PerformLayout();
            this.m_panelActivation.ResumeLayout(false);
            this.m_panelActivation.PerformLayout();
            this.m_panelCopyRequestCode.ResumeLayout(false);
            this.m_panelButtonRowContainer.ResumeLayout(false);
            this.m_panelButtonRow.ResumeLayout(false);
            this.m_panelOuterContainer.ResumeLayout(false);
            this.m_panel1.ResumeLayout(false);
            this.m_panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields

        private System.Windows.Forms.TextBox m_TextBoxUsedForActivation;
        private ActivationMethod m_SelectedActivationType;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton m_radButActivateFromWeb;
        private System.Windows.Forms.RadioButton m_radButActivateFromFile;
        private System.Windows.Forms.RadioButton m_radButActivateOffline;
        private System.Windows.Forms.TextBox m_txtActivationKey;
        private System.Windows.Forms.TextBox m_txtDeActivationKey;
        private System.Windows.Forms.Label label_ActivationKey;
        private System.Windows.Forms.Label label_DeActivationKey;
        private System.Windows.Forms.GroupBox m_groupBoxActivationOptions;
        private System.Windows.Forms.Label m_label_ActivationStep;
        private System.Windows.Forms.Label m_label_ActivationStep1;
        private System.Windows.Forms.Label m_label_DeactivationStep;
        private System.Windows.Forms.Label m_label_DeactivationStep1;
        private System.Windows.Forms.Panel m_panelActivationMain;
        private System.Windows.Forms.Panel m_panelDeactivation;
        private System.Windows.Forms.Panel m_panelActivation;
        private System.Windows.Forms.Panel m_panelCopyRequestCode;
        private System.Windows.Forms.Button m_btnCopyToClipboard;
        private System.Windows.Forms.Panel m_panelButtonRowContainer;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_buttonOK;
        private System.Windows.Forms.Panel m_panelOuterContainer;
        private System.Windows.Forms.Panel m_panelButtonRow;
        private System.Windows.Forms.Label m_labelCopyRequestCode;
        private System.Windows.Forms.Panel m_panel1;
        private System.Windows.Forms.Panel m_panel2;
        private string m_RequestCode = string.Empty;

        #endregion

        #region Construction

        public FormActivateDeactivate() {
            InitializeComponent();
            if (m_radButActivateFromWeb.Checked) {
                this.Method = ActivationMethod.Online;
            }
            else if (m_radButActivateFromFile.Checked) {
                this.Method = ActivationMethod.ByPhone;
            }
            else if (m_radButActivateOffline.Checked) {
                this.Method = ActivationMethod.ByFile;
            }
            else {
                this.Method = m_SelectedActivationType;
            }
            this.Shown += this_Shown;



        }



        #endregion


    }
}
