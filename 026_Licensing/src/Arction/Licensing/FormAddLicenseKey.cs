using System.Windows.Forms;

namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build from its caller (the form is not in the source): the dialog in
    /// which the license manager asks for a new license key. OK returns the typed key.
    /// </summary>
    internal class FormAddLicenseKey : Form
    {
        private TextBox textBoxKey;

        public FormAddLicenseKey()
        {
            Label label = new Label { Text = "License key:", AutoSize = true, Left = 12, Top = 15 };
            textBoxKey = new TextBox { Left = 12, Top = 35, Width = 400 };
            Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 256, Top = 70 };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 337, Top = 70 };
            Text = "Add license key";
            ClientSize = new System.Drawing.Size(424, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { label, textBoxKey, buttonOK, buttonCancel });
        }

        internal string LicenseKey
        {
            get { return textBoxKey.Text.Trim(); }
        }
    }
}
