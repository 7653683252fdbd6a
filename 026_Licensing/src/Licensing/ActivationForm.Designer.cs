using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Licensing
{
	/// <summary>
	/// Form for checking and activating a license.
	/// </summary>
	internal partial class ActivationForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel resultPanel;
		private System.Windows.Forms.Button showEditButton;
		private System.Windows.Forms.Button helpButton;
		internal System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label mainTitleLabel;
		private System.Windows.Forms.Label infoLabel;
		private System.Windows.Forms.Label secondInfoLabel;
		private System.Windows.Forms.Label licenseStatusLabel;
		private System.Windows.Forms.Panel mainMenuPanel;
		private System.Windows.Forms.Panel editPanel;
		private System.Windows.Forms.Button showResultButton;
		private System.Windows.Forms.Button pasteFromClipboardButton;
		private System.Windows.Forms.Button licenseFileFromFileButton;
		private System.Windows.Forms.TextBox licenseFileTextBox;
		private System.Windows.Forms.Label xmlTitleLabel;
		private System.Windows.Forms.Button backButton;
		private System.Windows.Forms.Label licenseCheckStatusLabel;
		private System.Windows.Forms.Panel licenseDetailsPanel;
		private System.Windows.Forms.Label aboutLabel;
		private System.Windows.Forms.Label title2Label;
		internal System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label thirdInfoLabel;
		private System.Windows.Forms.Button continueButton;
		private System.Windows.Forms.Button showLinkButton;
		private System.Windows.Forms.Panel linkPanel;
		private System.Windows.Forms.Label linkLabel;
		private System.Windows.Forms.Button linkBackButton;
		private System.Windows.Forms.Button copyToClipBoardButton;
		private System.Windows.Forms.TextBox licenseLinkTextBox;

		// Name shown in the title and page texts.

		private string cUserName;

		// Page to start with.

		private ValidationOptions cActivation;
		private bool cAllowDetails;
		private string cHelpUrl;
		internal bool hasExpiry;
		internal LicenseManager2 license;
		private Panel[] cPageList;

		// Set when continue button is clicked.

		private bool cOK;

		internal ActivationForm():
		  base()
		{
			this.components = null;
			cActivation = (ValidationOptions) BlobReader.ReadInt32(19581);
			cAllowDetails = BlobReader.ReadInt32(19585) != 0;
			cHelpUrl = StringTable.GetString(29346);
			hasExpiry = BlobReader.ReadInt32(19589) != 0;
			cOK = BlobReader.ReadInt32(19593) != 0;
			InitializeComponent();
		}

		public ActivationForm(LicenseManager2 license):
		  this()
		{
			this.license = license;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.resultPanel = new System.Windows.Forms.Panel();
			this.showEditButton = new System.Windows.Forms.Button();
			this.helpButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.mainTitleLabel = new System.Windows.Forms.Label();
			this.infoLabel = new System.Windows.Forms.Label();
			this.secondInfoLabel = new System.Windows.Forms.Label();
			this.licenseStatusLabel = new System.Windows.Forms.Label();
			this.mainMenuPanel = new System.Windows.Forms.Panel();
			this.thirdInfoLabel = new System.Windows.Forms.Label();
			this.continueButton = new System.Windows.Forms.Button();
			this.editPanel = new System.Windows.Forms.Panel();
			this.showLinkButton = new System.Windows.Forms.Button();
			this.licenseCheckStatusLabel = new System.Windows.Forms.Label();
			this.backButton = new System.Windows.Forms.Button();
			this.showResultButton = new System.Windows.Forms.Button();
			this.pasteFromClipboardButton = new System.Windows.Forms.Button();
			this.licenseFileFromFileButton = new System.Windows.Forms.Button();
			this.licenseFileTextBox = new System.Windows.Forms.TextBox();
			this.xmlTitleLabel = new System.Windows.Forms.Label();
			this.licenseDetailsPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.aboutLabel = new System.Windows.Forms.Label();
			this.title2Label = new System.Windows.Forms.Label();
			this.linkPanel = new System.Windows.Forms.Panel();
			this.linkBackButton = new System.Windows.Forms.Button();
			this.copyToClipBoardButton = new System.Windows.Forms.Button();
			this.licenseLinkTextBox = new System.Windows.Forms.TextBox();
			this.linkLabel = new System.Windows.Forms.Label();
			this.mainMenuPanel.SuspendLayout();
			this.editPanel.SuspendLayout();
			this.licenseDetailsPanel.SuspendLayout();
			this.linkPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// resultPanel
			// 
			this.resultPanel.BorderStyle = (System.Windows.Forms.BorderStyle) BlobReader.ReadInt32(18589);
			this.resultPanel.Dock = (System.Windows.Forms.DockStyle) BlobReader.ReadInt32(18593);
			this.resultPanel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18597), BlobReader.ReadInt32(18601));
			this.resultPanel.Name = StringTable.GetString(25214);
			this.resultPanel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18605), BlobReader.ReadInt32(18609));
			this.resultPanel.TabIndex = BlobReader.ReadInt32(18613);
			// 
			// showEditButton
			// 
			this.showEditButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18617), BlobReader.ReadInt32(18621));
			this.showEditButton.Name = StringTable.GetString(25245);
			this.showEditButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18625), BlobReader.ReadInt32(18629));
			this.showEditButton.TabIndex = BlobReader.ReadInt32(18633);
			this.showEditButton.Text = StringTable.GetString(25276);
			this.showEditButton.Click += new System.EventHandler(this.showEditButton_Click);
			// 
			// helpButton
			// 
			this.helpButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18637), BlobReader.ReadInt32(18641));
			this.helpButton.Name = StringTable.GetString(25309);
			this.helpButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18645), BlobReader.ReadInt32(18649));
			this.helpButton.TabIndex = BlobReader.ReadInt32(18653);
			this.helpButton.Text = StringTable.GetString(25332);
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = (System.Windows.Forms.DialogResult) BlobReader.ReadInt32(18657);
			this.cancelButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18661), BlobReader.ReadInt32(18665));
			this.cancelButton.Name = StringTable.GetString(25355);
			this.cancelButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18669), BlobReader.ReadInt32(18673));
			this.cancelButton.TabIndex = BlobReader.ReadInt32(18677);
			this.cancelButton.Text = StringTable.GetString(25386);
			// 
			// mainTitleLabel
			// 
			this.mainTitleLabel.Font = new System.Drawing.Font(StringTable.GetString(4831), BlobReader.ReadSingle(18681), (System.Drawing.FontStyle) BlobReader.ReadInt32(18685), (System.Drawing.GraphicsUnit) BlobReader.ReadInt32(18689), (byte) BlobReader.ReadInt32(18693));
			this.mainTitleLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18697), BlobReader.ReadInt32(18701));
			this.mainTitleLabel.Name = StringTable.GetString(25425);
			this.mainTitleLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18705), BlobReader.ReadInt32(18709));
			this.mainTitleLabel.TabIndex = BlobReader.ReadInt32(18713);
			this.mainTitleLabel.Text = StringTable.GetString(25448);
			// 
			// infoLabel
			// 
			this.infoLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18717), BlobReader.ReadInt32(18721));
			this.infoLabel.Name = StringTable.GetString(25467);
			this.infoLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18725), BlobReader.ReadInt32(18729));
			this.infoLabel.TabIndex = BlobReader.ReadInt32(18733);
			this.infoLabel.Text = StringTable.GetString(25498);
			this.infoLabel.TextAlign = (System.Drawing.ContentAlignment) BlobReader.ReadInt32(18737);
			// 
			// secondInfoLabel
			// 
			this.secondInfoLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18741), BlobReader.ReadInt32(18745));
			this.secondInfoLabel.Name = StringTable.GetString(25549);
			this.secondInfoLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18749), BlobReader.ReadInt32(18753));
			this.secondInfoLabel.TabIndex = BlobReader.ReadInt32(18757);
			this.secondInfoLabel.Text = StringTable.GetString(25498);
			this.secondInfoLabel.TextAlign = (System.Drawing.ContentAlignment) BlobReader.ReadInt32(18761);
			// 
			// licenseStatusLabel
			// 
			this.licenseStatusLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18765), BlobReader.ReadInt32(18769));
			this.licenseStatusLabel.Name = StringTable.GetString(25570);
			this.licenseStatusLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18773), BlobReader.ReadInt32(18777));
			this.licenseStatusLabel.TabIndex = BlobReader.ReadInt32(18781);
			this.licenseStatusLabel.Text = StringTable.GetString(25601);
			this.licenseStatusLabel.TextAlign = (System.Drawing.ContentAlignment) BlobReader.ReadInt32(18785);
			// 
			// mainMenuPanel
			// 
			this.mainMenuPanel.Controls.Add(this.mainTitleLabel);
			this.mainMenuPanel.Controls.Add(this.licenseStatusLabel);
			this.mainMenuPanel.Controls.Add(this.showEditButton);
			this.mainMenuPanel.Controls.Add(this.thirdInfoLabel);
			this.mainMenuPanel.Controls.Add(this.secondInfoLabel);
			this.mainMenuPanel.Controls.Add(this.continueButton);
			this.mainMenuPanel.Controls.Add(this.helpButton);
			this.mainMenuPanel.Controls.Add(this.infoLabel);
			this.mainMenuPanel.Controls.Add(this.cancelButton);
			this.mainMenuPanel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18789), BlobReader.ReadInt32(18793));
			this.mainMenuPanel.Name = StringTable.GetString(25664);
			this.mainMenuPanel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18797), BlobReader.ReadInt32(18801));
			this.mainMenuPanel.TabIndex = BlobReader.ReadInt32(18805);
			// 
			// thirdInfoLabel
			// 
			this.thirdInfoLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18809), BlobReader.ReadInt32(18813));
			this.thirdInfoLabel.Name = StringTable.GetString(25707);
			this.thirdInfoLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18817), BlobReader.ReadInt32(18821));
			this.thirdInfoLabel.TabIndex = BlobReader.ReadInt32(18825);
			this.thirdInfoLabel.Text = StringTable.GetString(25498);
			this.thirdInfoLabel.TextAlign = (System.Drawing.ContentAlignment) BlobReader.ReadInt32(18829);
			// 
			// continueButton
			// 
			this.continueButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18833), BlobReader.ReadInt32(18837));
			this.continueButton.Name = StringTable.GetString(25722);
			this.continueButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18841), BlobReader.ReadInt32(18845));
			this.continueButton.TabIndex = BlobReader.ReadInt32(18849);
			this.continueButton.Text = StringTable.GetString(25751);
			this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
			// 
			// editPanel
			// 
			this.editPanel.Controls.Add(this.showLinkButton);
			this.editPanel.Controls.Add(this.licenseCheckStatusLabel);
			this.editPanel.Controls.Add(this.backButton);
			this.editPanel.Controls.Add(this.showResultButton);
			this.editPanel.Controls.Add(this.pasteFromClipboardButton);
			this.editPanel.Controls.Add(this.licenseFileFromFileButton);
			this.editPanel.Controls.Add(this.licenseFileTextBox);
			this.editPanel.Controls.Add(this.xmlTitleLabel);
			this.editPanel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18853), BlobReader.ReadInt32(18857));
			this.editPanel.Name = StringTable.GetString(25776);
			this.editPanel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18861), BlobReader.ReadInt32(18865));
			this.editPanel.TabIndex = BlobReader.ReadInt32(18869);
			// 
			// showLinkButton
			// 
			this.showLinkButton.Anchor = (System.Windows.Forms.AnchorStyles) BlobReader.ReadInt32(18873);
			this.showLinkButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18877), BlobReader.ReadInt32(18881));
			this.showLinkButton.Name = StringTable.GetString(25807);
			this.showLinkButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18885), BlobReader.ReadInt32(18889));
			this.showLinkButton.TabIndex = BlobReader.ReadInt32(18893);
			this.showLinkButton.Text = StringTable.GetString(25848);
			this.showLinkButton.Click += new System.EventHandler(this.showLinkButton_Click);
			// 
			// licenseCheckStatusLabel
			// 
			this.licenseCheckStatusLabel.Anchor = (System.Windows.Forms.AnchorStyles) BlobReader.ReadInt32(18897);
			this.licenseCheckStatusLabel.ForeColor = System.Drawing.Color.Red;
			this.licenseCheckStatusLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(18901), BlobReader.ReadInt32(18905));
			this.licenseCheckStatusLabel.Name = StringTable.GetString(25891);
			this.licenseCheckStatusLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(18909), BlobReader.ReadInt32(18913));
			this.licenseCheckStatusLabel.TabIndex = BlobReader.ReadInt32(18917);
			this.licenseCheckStatusLabel.Text = StringTable.GetString(4719);
			// 
			// backButton
			// 
			this.backButton.Anchor = (System.Windows.Forms.AnchorStyles) BlobReader.ReadInt32(18921);
			this.backButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18925), BlobReader.ReadInt32(18929));
			this.backButton.Name = StringTable.GetString(25940);
			this.backButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18933), BlobReader.ReadInt32(18937));
			this.backButton.TabIndex = BlobReader.ReadInt32(18941);
			this.backButton.Text = StringTable.GetString(25983);
			this.backButton.Click += new System.EventHandler(this.backButton_Click);
			// 
			// showResultButton
			// 
			this.showResultButton.Anchor = (System.Windows.Forms.AnchorStyles) BlobReader.ReadInt32(18945);
			this.showResultButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18949), BlobReader.ReadInt32(18953));
			this.showResultButton.Name = StringTable.GetString(25998);
			this.showResultButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18957), BlobReader.ReadInt32(18961));
			this.showResultButton.TabIndex = BlobReader.ReadInt32(18965);
			this.showResultButton.Text = StringTable.GetString(26017);
			this.showResultButton.Click += new System.EventHandler(this.showResultButton_Click);
			// 
			// pasteFromClipboardButton
			// 
			this.pasteFromClipboardButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18969), BlobReader.ReadInt32(18973));
			this.pasteFromClipboardButton.Name = StringTable.GetString(26044);
			this.pasteFromClipboardButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18977), BlobReader.ReadInt32(18981));
			this.pasteFromClipboardButton.TabIndex = BlobReader.ReadInt32(18985);
			this.pasteFromClipboardButton.Text = StringTable.GetString(26087);
			this.pasteFromClipboardButton.Click += new System.EventHandler(this.pasteFromClipboardButton_Click);
			// 
			// licenseFileFromFileButton
			// 
			this.licenseFileFromFileButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(18989), BlobReader.ReadInt32(18993));
			this.licenseFileFromFileButton.Name = StringTable.GetString(26128);
			this.licenseFileFromFileButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(18997), BlobReader.ReadInt32(19001));
			this.licenseFileFromFileButton.TabIndex = BlobReader.ReadInt32(19005);
			this.licenseFileFromFileButton.Text = StringTable.GetString(26159);
			this.licenseFileFromFileButton.Click += new System.EventHandler(this.licenseFileFromFileButton_Click);
			// 
			// licenseFileTextBox
			// 
			this.licenseFileTextBox.Anchor = (System.Windows.Forms.AnchorStyles) BlobReader.ReadInt32(19009);
			this.licenseFileTextBox.Location = new System.Drawing.Point(BlobReader.ReadInt32(19013), BlobReader.ReadInt32(19017));
			this.licenseFileTextBox.Multiline = BlobReader.ReadInt32(19021) != 0;
			this.licenseFileTextBox.Name = StringTable.GetString(26194);
			this.licenseFileTextBox.Size = new System.Drawing.Size(BlobReader.ReadInt32(19025), BlobReader.ReadInt32(19029));
			this.licenseFileTextBox.TabIndex = BlobReader.ReadInt32(19033);
			// 
			// xmlTitleLabel
			// 
			this.xmlTitleLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(19037), BlobReader.ReadInt32(19041));
			this.xmlTitleLabel.Name = StringTable.GetString(26223);
			this.xmlTitleLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(19045), BlobReader.ReadInt32(19049));
			this.xmlTitleLabel.TabIndex = BlobReader.ReadInt32(19053);
			this.xmlTitleLabel.Text = StringTable.GetString(26242);
			// 
			// licenseDetailsPanel
			// 
			this.licenseDetailsPanel.Controls.Add(this.okButton);
			this.licenseDetailsPanel.Controls.Add(this.aboutLabel);
			this.licenseDetailsPanel.Controls.Add(this.title2Label);
			this.licenseDetailsPanel.Location = new System.Drawing.Point(BlobReader.ReadInt32(19057), BlobReader.ReadInt32(19061));
			this.licenseDetailsPanel.Name = StringTable.GetString(26269);
			this.licenseDetailsPanel.Size = new System.Drawing.Size(BlobReader.ReadInt32(19065), BlobReader.ReadInt32(19069));
			this.licenseDetailsPanel.TabIndex = BlobReader.ReadInt32(19073);
			// 
			// okButton
			// 
			this.okButton.DialogResult = (System.Windows.Forms.DialogResult) BlobReader.ReadInt32(19077);
			this.okButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(19081), BlobReader.ReadInt32(19085));
			this.okButton.Name = StringTable.GetString(26298);
			this.okButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(19089), BlobReader.ReadInt32(19093));
			this.okButton.TabIndex = BlobReader.ReadInt32(19097);
			this.okButton.Text = StringTable.GetString(26329);
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// aboutLabel
			// 
			this.aboutLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(19101), BlobReader.ReadInt32(19105));
			this.aboutLabel.Name = StringTable.GetString(26356);
			this.aboutLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(19109), BlobReader.ReadInt32(19113));
			this.aboutLabel.TabIndex = BlobReader.ReadInt32(19117);
			this.aboutLabel.Text = StringTable.GetString(4761);
			// 
			// title2Label
			// 
			this.title2Label.Font = new System.Drawing.Font(StringTable.GetString(4831), BlobReader.ReadSingle(19121), (System.Drawing.FontStyle) BlobReader.ReadInt32(19125), (System.Drawing.GraphicsUnit) BlobReader.ReadInt32(19129), (byte) BlobReader.ReadInt32(19133));
			this.title2Label.Location = new System.Drawing.Point(BlobReader.ReadInt32(19137), BlobReader.ReadInt32(19141));
			this.title2Label.Name = StringTable.GetString(26383);
			this.title2Label.Size = new System.Drawing.Size(BlobReader.ReadInt32(19145), BlobReader.ReadInt32(19149));
			this.title2Label.TabIndex = BlobReader.ReadInt32(19153);
			this.title2Label.Text = StringTable.GetString(25448);
			this.title2Label.TextAlign = (System.Drawing.ContentAlignment) BlobReader.ReadInt32(19157);
			// 
			// linkPanel
			// 
			this.linkPanel.Controls.Add(this.linkBackButton);
			this.linkPanel.Controls.Add(this.copyToClipBoardButton);
			this.linkPanel.Controls.Add(this.licenseLinkTextBox);
			this.linkPanel.Controls.Add(this.linkLabel);
			this.linkPanel.Location = new System.Drawing.Point(BlobReader.ReadInt32(19161), BlobReader.ReadInt32(19165));
			this.linkPanel.Name = StringTable.GetString(26436);
			this.linkPanel.Size = new System.Drawing.Size(BlobReader.ReadInt32(19169), BlobReader.ReadInt32(19173));
			this.linkPanel.TabIndex = BlobReader.ReadInt32(19177);
			// 
			// linkBackButton
			// 
			this.linkBackButton.Anchor = (System.Windows.Forms.AnchorStyles) BlobReader.ReadInt32(19181);
			this.linkBackButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(19185), BlobReader.ReadInt32(19189));
			this.linkBackButton.Name = StringTable.GetString(26477);
			this.linkBackButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(19193), BlobReader.ReadInt32(19197));
			this.linkBackButton.TabIndex = BlobReader.ReadInt32(19201);
			this.linkBackButton.Text = StringTable.GetString(25983);
			this.linkBackButton.Click += new System.EventHandler(this.linkBackButton_Click);
			// 
			// copyToClipBoardButton
			// 
			this.copyToClipBoardButton.Location = new System.Drawing.Point(BlobReader.ReadInt32(19205), BlobReader.ReadInt32(19209));
			this.copyToClipBoardButton.Name = StringTable.GetString(26534);
			this.copyToClipBoardButton.Size = new System.Drawing.Size(BlobReader.ReadInt32(19213), BlobReader.ReadInt32(19217));
			this.copyToClipBoardButton.TabIndex = BlobReader.ReadInt32(19221);
			this.copyToClipBoardButton.Text = StringTable.GetString(26569);
			this.copyToClipBoardButton.Click += new System.EventHandler(this.copyToClipBoardButton_Click);
			// 
			// licenseLinkTextBox
			// 
			this.licenseLinkTextBox.Anchor = (System.Windows.Forms.AnchorStyles) BlobReader.ReadInt32(19225);
			this.licenseLinkTextBox.Location = new System.Drawing.Point(BlobReader.ReadInt32(19229), BlobReader.ReadInt32(19233));
			this.licenseLinkTextBox.Name = StringTable.GetString(26604);
			this.licenseLinkTextBox.ReadOnly = BlobReader.ReadInt32(19237) != 0;
			this.licenseLinkTextBox.Size = new System.Drawing.Size(BlobReader.ReadInt32(19241), BlobReader.ReadInt32(19245));
			this.licenseLinkTextBox.TabIndex = BlobReader.ReadInt32(19249);
			// 
			// linkLabel
			// 
			this.linkLabel.Anchor = (System.Windows.Forms.AnchorStyles) BlobReader.ReadInt32(19253);
			this.linkLabel.Location = new System.Drawing.Point(BlobReader.ReadInt32(19257), BlobReader.ReadInt32(19261));
			this.linkLabel.Name = StringTable.GetString(26631);
			this.linkLabel.Size = new System.Drawing.Size(BlobReader.ReadInt32(19265), BlobReader.ReadInt32(19269));
			this.linkLabel.TabIndex = BlobReader.ReadInt32(19273);
			this.linkLabel.Text = StringTable.GetString(26672);
			// 
			// ActivationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(BlobReader.ReadInt32(19277), BlobReader.ReadInt32(19281));
			this.ClientSize = new System.Drawing.Size(BlobReader.ReadInt32(19285), BlobReader.ReadInt32(19289));
			this.Controls.Add(this.linkPanel);
			this.Controls.Add(this.mainMenuPanel);
			this.Controls.Add(this.editPanel);
			this.Controls.Add(this.licenseDetailsPanel);
			this.Controls.Add(this.resultPanel);
			this.Font = new System.Drawing.Font(StringTable.GetString(26916), BlobReader.ReadSingle(19293), (System.Drawing.FontStyle) BlobReader.ReadInt32(19297), (System.Drawing.GraphicsUnit) BlobReader.ReadInt32(19301), (byte) BlobReader.ReadInt32(19305));
			this.MaximizeBox = BlobReader.ReadInt32(19309) != 0;
			this.MinimizeBox = BlobReader.ReadInt32(19313) != 0;
			this.Name = StringTable.GetString(26931);
			this.SizeGripStyle = (System.Windows.Forms.SizeGripStyle) BlobReader.ReadInt32(19317);
			this.StartPosition = (System.Windows.Forms.FormStartPosition) BlobReader.ReadInt32(19321);
			this.Text = StringTable.GetString(26972);
			this.TopMost = BlobReader.ReadInt32(19325) != 0;
			this.Load += new System.EventHandler(this.ActivationForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ActivationForm_Closing);
			this.mainMenuPanel.ResumeLayout(BlobReader.ReadInt32(19329) != 0);
			this.editPanel.ResumeLayout(BlobReader.ReadInt32(19333) != 0);
			this.editPanel.PerformLayout();
			this.licenseDetailsPanel.ResumeLayout(BlobReader.ReadInt32(19337) != 0);
			this.linkPanel.ResumeLayout(BlobReader.ReadInt32(19341) != 0);
			this.linkPanel.PerformLayout();
			this.ResumeLayout(BlobReader.ReadInt32(19345) != 0);
		}

		/// <summary>
		/// Name shown in the form title and in the page texts.
		/// </summary>
		public string UserName
		{
			get {
				return cUserName;
			}
			set {
				cUserName = value;
			}
		}

		/// <summary>
		/// Selects the page shown when the form is loaded.
		/// </summary>
		public ValidationOptions Activation
		{
			get {
				return cActivation;
			}
			set {
				cActivation = value;
			}
		}

		/// <summary>
		/// Whether the button showing the link page is visible.
		/// </summary>
		public bool AllowDetails
		{
			get {
				return cAllowDetails;
			}
			set {
				cAllowDetails = value;
			}
		}

		/// <summary>
		/// Address opened by the help button.
		/// </summary>
		public string HelpUrl
		{
			get {
				return cHelpUrl;
			}
			set {
				cHelpUrl = value;
			}
		}

		/// <summary>
		/// Whether the license expiration date is taken into account.
		/// </summary>
		public bool HasExpiry
		{
			get {
				return hasExpiry;
			}
			set {
				hasExpiry = value;
			}
		}

		private void showEditButton_Click(object sender, EventArgs e)
		{
			ShowPage(editPanel);
		}

		private void ShowPage(Panel argPanel)
		{
			UpdateResultPanel();
			Panel[] pages = cPageList;
			for (int i = BlobReader.ReadInt32(19349); i < pages.Length; i += BlobReader.ReadInt32(19361)) {
				Panel item = pages[i];
				item.Visible = BlobReader.ReadInt32(19353) != 0;
				item.Dock = (DockStyle) BlobReader.ReadInt32(19357);
			}
			if (argPanel == mainMenuPanel) {
				OnMainMenuPage();
			} else if (argPanel == editPanel) {
				OnEditPage();
			} else if (argPanel == licenseDetailsPanel) {
				OnLicenseDetailsPage();
			} else if (argPanel == linkPanel) {
				OnLinkPage();
			}
			argPanel.Visible = BlobReader.ReadInt32(19365) != 0;
			argPanel.Dock = (DockStyle) BlobReader.ReadInt32(19369);
			PerformLayout();
		}

		private void OnLinkPage()
		{
			licenseLinkTextBox.Text = license.GenerateMachineIdText();
		}

		private void OnMainMenuPage()
		{
			mainTitleLabel.Text = StringTable.GetString(26987) + cUserName + StringTable.GetString(23993);
			infoLabel.Text = StringTable.GetString(27038) + cUserName + StringTable.GetString(27091);
			secondInfoLabel.Text = StringTable.GetString(27253) + cUserName + StringTable.GetString(27278);
			thirdInfoLabel.Text = StringTable.GetString(27355) + cUserName + StringTable.GetString(27372);
			if (!license.CheckLoaded() || license.IsBlocked() || DateTime.Now > license.Expires) {
				ErrorKey acceptedErrors = (ErrorKey) BlobReader.ReadInt32(19373);
				if (hasExpiry) {
					acceptedErrors = (ErrorKey) ((int) acceptedErrors | BlobReader.ReadInt32(19377));
				}
				if (((int) license.State & ~(int) acceptedErrors) != 0) {
					licenseStatusLabel.Text = string.Format(StringTable.GetString(27453), license.State);
				} else {
					licenseStatusLabel.Text = StringTable.GetString(27827);
				}
				licenseStatusLabel.ForeColor = Color.Red;
				cancelButton.Enabled = BlobReader.ReadInt32(19381) != 0;
			} else {
				licenseStatusLabel.Text = StringTable.GetString(28181) + cUserName + StringTable.GetString(28244);
			}
		}

		private void OnEditPage()
		{
			xmlTitleLabel.Text = StringTable.GetString(28345) + cUserName + StringTable.GetString(28392);
			licenseCheckStatusLabel.Visible = BlobReader.ReadInt32(19385) != 0;
			showLinkButton.Visible = cAllowDetails;
		}

		private void OnLicenseDetailsPage()
		{
			title2Label.Text = StringTable.GetString(28407) + cUserName + StringTable.GetString(23993);
			if (!IsEmpty(license.Username)) {
				aboutLabel.Text = StringTable.GetString(28458) + license.Username;
				aboutLabel.Visible = BlobReader.ReadInt32(19389) != 0;
			} else {
				aboutLabel.Visible = BlobReader.ReadInt32(19393) != 0;
			}
		}

		private void UpdateResultPanel()
		{
			if (license.Content == null || license.Content == string.Empty || !license.IsLicensed() && (!hasExpiry || !license.HasExpirationDate)) {
				resultPanel.Visible = BlobReader.ReadInt32(19397) != 0;
				return;
			}
			resultPanel.Visible = BlobReader.ReadInt32(19401) != 0;
			resultPanel.Controls.Clear();
			if (hasExpiry) {
				if (license.HasExpirationDate) {
					int daysLeft = (license.Expires.Date - DateTime.Now.Date).Days;
					if (daysLeft < BlobReader.ReadInt32(19405)) {
						daysLeft = BlobReader.ReadInt32(19409);
					}
					string argText = string.Format(StringTable.GetString(28527), license.Expires.ToString(StringTable.GetString(28614)), daysLeft);
					int totalDays = (license.Expires.Date - license.Created.Date).Days;
					if (totalDays < BlobReader.ReadInt32(19413)) {
						totalDays = BlobReader.ReadInt32(19417);
					}
					ProgressPanel expiryPanel = new ProgressPanel(argText, daysLeft, totalDays);
					resultPanel.Controls.Add(expiryPanel);
					expiryPanel.Dock = (DockStyle) BlobReader.ReadInt32(19421);
				}
			}
			if (license.HasUpgradeInfo) {
				int monthsLeft = license.UpgradePeriodMonths - license.UpgradeMonthsElapsed;
				if (monthsLeft < BlobReader.ReadInt32(19425)) {
					monthsLeft = BlobReader.ReadInt32(19429);
				} else {
					monthsLeft += BlobReader.ReadInt32(19433);
				}
				string argText2 = string.Format(StringTable.GetString(28637), monthsLeft, license.UpgradePeriodMonths);
				ProgressPanel upgradePanel = new ProgressPanel(argText2, monthsLeft, (int) license.UpgradePeriodMonths);
				resultPanel.Controls.Add(upgradePanel);
				upgradePanel.Dock = (DockStyle) BlobReader.ReadInt32(19437);
			}
			if (license.HasUpdateInfo) {
				int updateDaysLeft = license.UpdatePeriodDays - license.UpdateDaysElapsed;
				if (updateDaysLeft < BlobReader.ReadInt32(19441)) {
					updateDaysLeft = BlobReader.ReadInt32(19445);
				} else if (updateDaysLeft < license.UpdatePeriodDays) {
					updateDaysLeft += BlobReader.ReadInt32(19449);
				}
				string argText3 = string.Format(StringTable.GetString(28690), updateDaysLeft, license.UpdatePeriodDays);
				ProgressPanel updatePanel = new ProgressPanel(argText3, updateDaysLeft, (int) license.UpdatePeriodDays);
				resultPanel.Controls.Add(updatePanel);
				updatePanel.Dock = (DockStyle) BlobReader.ReadInt32(19453);
			}
			if (license.HasMaintenanceInfo) {
				int maintenanceDaysLeft = license.MaintenancePeriodDays - license.MaintenanceDaysElapsed;
				if (maintenanceDaysLeft < BlobReader.ReadInt32(19457)) {
					maintenanceDaysLeft = BlobReader.ReadInt32(19461);
				} else if (maintenanceDaysLeft < license.MaintenancePeriodDays) {
					maintenanceDaysLeft += BlobReader.ReadInt32(19465);
				}
				string argText4 = string.Format(StringTable.GetString(28769), maintenanceDaysLeft, license.MaintenancePeriodDays);
				ProgressPanel maintenancePanel = new ProgressPanel(argText4, maintenanceDaysLeft, (int) license.MaintenancePeriodDays);
				resultPanel.Controls.Add(maintenancePanel);
				maintenancePanel.Dock = (DockStyle) BlobReader.ReadInt32(19469);
			}
		}

		private void ActivationForm_Load(object sender, EventArgs e)
		{
			ClientSize = new System.Drawing.Size(resultPanel.Width + mainMenuPanel.Width, mainMenuPanel.Height);
			base.MinimumSize = Size;
			Panel[] pages = new Panel[BlobReader.ReadInt32(19473)];
			pages[BlobReader.ReadInt32(19477)] = editPanel;
			pages[BlobReader.ReadInt32(19481)] = mainMenuPanel;
			pages[BlobReader.ReadInt32(19485)] = licenseDetailsPanel;
			pages[BlobReader.ReadInt32(19489)] = linkPanel;
			cPageList = pages;
			base.Text = cUserName;
			if (cActivation == default(ValidationOptions)) {
				ShowPage(mainMenuPanel);
			} else {
				ShowPage(editPanel);
			}
		}

		private void licenseFileFromFileButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = StringTable.GetString(28822);
			if ((int) openFileDialog.ShowDialog(this) == BlobReader.ReadInt32(19493)) {
				using (StreamReader streamReader = File.OpenText(openFileDialog.FileName)) {
					licenseFileTextBox.Text = streamReader.ReadToEnd();
				}
			}
		}

		private void pasteFromClipboardButton_Click(object sender, EventArgs e)
		{
			IDataObject dataObject = Clipboard.GetDataObject();
			licenseFileTextBox.Text = dataObject.GetData(DataFormats.Text, BlobReader.ReadInt32(19497) != 0) as string;
		}

		private void showResultButton_Click(object sender, EventArgs e)
		{
			try {
				if (IsEmpty(licenseFileTextBox.Text)) {
					licenseCheckStatusLabel.Text = StringTable.GetString(28861);
					licenseCheckStatusLabel.Visible = BlobReader.ReadInt32(19501) != 0;
				} else if (!IsEmpty(licenseFileTextBox.Text)) {
					licenseCheckStatusLabel.Text = StringTable.GetString(29013);
					Application.DoEvents();
					LicenseManager2 newLicense = Activator.CreateInstance(license.GetType()) as LicenseManager2;
					newLicense.Kind2 = license.Kind2;
					newLicense.Identifier = license.Identifier;
					newLicense.Notes = license.Notes;
					newLicense.Assembly = license.Assembly;
					newLicense.Company = license.Company;
					newLicense.RegistryKeyPath = license.RegistryKeyPath;
					newLicense.FilePath = license.FilePath;
					ServerResponse response = newLicense.Fetch(licenseFileTextBox.Text, string.Empty);
					if ((int) response == BlobReader.ReadInt32(19505)) {
						string message = StringTable.GetString(29062);
						Exception fetchError = newLicense.GetError((ErrorKey) BlobReader.ReadInt32(19509));
						if (fetchError != null && !IsEmpty(fetchError.Message)) {
							message += fetchError.Message;
						} else {
							message += StringTable.GetString(23505);
						}
						licenseCheckStatusLabel.Text = message;
						licenseCheckStatusLabel.Visible = BlobReader.ReadInt32(19513) != 0;
						return;
					}
					if ((int) response == BlobReader.ReadInt32(19517)) {
						newLicense.Content = licenseFileTextBox.Text;
					}
					if (newLicense.State == default(ErrorKey)) {
						license.Dispose();
						license = newLicense;
					}
					if (newLicense.State != default(ErrorKey)) {
						string text = StringTable.GetString(29115) + newLicense.State.ToString();
						Exception stateError = newLicense.GetError(newLicense.State);
						if (stateError != null) {
							text = text + StringTable.GetString(29140) + stateError.Message;
						}
						licenseCheckStatusLabel.Text = StringTable.GetString(29175) + text;
						licenseCheckStatusLabel.Visible = BlobReader.ReadInt32(19521) != 0;
					} else {
						ShowPage(licenseDetailsPanel);
					}
				}
			} catch (Exception ex) {
				licenseCheckStatusLabel.Text = ex.GetType().ToString() + StringTable.GetString(29339) + ex.Message;
				licenseCheckStatusLabel.Visible = BlobReader.ReadInt32(19525) != 0;
			}
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			ShowPage(mainMenuPanel);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void continueButton_Click(object sender, EventArgs e)
		{
			cOK = BlobReader.ReadInt32(19529) != 0;
			Close();
		}

		private void helpButton_Click(object sender, EventArgs e)
		{
			try {
				OpenUrl(cHelpUrl);
			} catch {
			}
		}

		private void ActivationForm_Closing(object sender, CancelEventArgs e)
		{
			if (!cOK) {
				DialogResult = (DialogResult) BlobReader.ReadInt32(19533);
			}
		}

		private void showLinkButton_Click(object sender, EventArgs e)
		{
			ShowPage(linkPanel);
		}

		private void copyToClipBoardButton_Click(object sender, EventArgs e)
		{
			DataObject dataObject = new DataObject(DataFormats.Text, licenseLinkTextBox.Text);
			Clipboard.SetDataObject(dataObject);
		}

		private void linkBackButton_Click(object sender, EventArgs e)
		{
			ShowPage(editPanel);
		}

		internal static bool IsEmpty(Array array)
		{
			if (array != null) {
				return array.Length == BlobReader.ReadInt32(19537);
			}
			return BlobReader.ReadInt32(19541) != 0;
		}

		internal static bool IsEmpty(string str)
		{
			if (str != null) {
				return str.Length == BlobReader.ReadInt32(19545);
			}
			return BlobReader.ReadInt32(19549) != 0;
		}

		internal static void OpenUrl(string link)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo(link, string.Empty) {
				UseShellExecute = BlobReader.ReadInt32(19553) != 0,
				Verb = StringTable.GetString(23999),
				WindowStyle = (ProcessWindowStyle) BlobReader.ReadInt32(19557)
			};
			Process process = Process.Start(startInfo);
		}
	}
}
