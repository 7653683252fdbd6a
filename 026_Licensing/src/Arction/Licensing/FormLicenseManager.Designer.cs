#pragma warning disable 1591
using Licensing;

namespace Arction.Licensing
{
	partial class FormLicenseManager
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
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLicenseManager));
			this.labelLicenseInformation = new System.Windows.Forms.Label();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelGrayBorderInside = new System.Windows.Forms.Panel();
			this.panelLinkToWebPage = new System.Windows.Forms.Panel();
			this.labelLink = new System.Windows.Forms.LinkLabel();
			this.panelActivationLinkData = new System.Windows.Forms.Panel();
			this.labelActivationLink = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.panelLicenseKeyData = new System.Windows.Forms.Panel();
			this.dataGridViewLicense = new System.Windows.Forms.DataGridView();
			this.HostOSPlatformType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ActivationCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.IsAcademic = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.SupportValidUntilDateTimeDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SupportValidUntil = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.LicenseKeyStatusAlf = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.IsEvaluation = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsFloating = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.LicenseKeyString = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.panelInfoArea = new System.Windows.Forms.Panel();
			this.panelDevModeFeedback = new System.Windows.Forms.Panel();
			this.labelDevModeFeedback = new System.Windows.Forms.Label();
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelBottomButtons = new System.Windows.Forms.Panel();
			this.panelGray = new System.Windows.Forms.Panel();
			this.panelGray2 = new System.Windows.Forms.Panel();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.panelGrayK = new System.Windows.Forms.Panel();
			this.buttonRefreshLicenseValidity = new System.Windows.Forms.Button();
			this.buttonEvaluationMenu = new System.Windows.Forms.Button();
			this.buttonInternetDetach = new System.Windows.Forms.Button();
			this.buttonComputerIdToClipboard = new System.Windows.Forms.Button();
			this.buttonCopyLicenseKey = new System.Windows.Forms.Button();
			this.buttonActivateDeactivate = new System.Windows.Forms.Button();
			this.buttonCopyActivationLink = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.panelLicenseArea = new System.Windows.Forms.Panel();
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelProductName = new System.Windows.Forms.Label();
			this.panelBottom.SuspendLayout();
			this.panelGrayBorderInside.SuspendLayout();
			this.panelLinkToWebPage.SuspendLayout();
			this.panelActivationLinkData.SuspendLayout();
			this.panelLicenseKeyData.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewLicense)).BeginInit();
			this.panelInfoArea.SuspendLayout();
			this.panelDevModeFeedback.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.panelBottomButtons.SuspendLayout();
			this.panelLicenseArea.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelLicenseInformation
			// 
			this.labelLicenseInformation.AutoSize = BlobReader.ReadInt32(3832) != 0;
			this.labelLicenseInformation.Location = new System.Drawing.Point(BlobReader.ReadInt32(3836), BlobReader.ReadInt32(3840));
			this.labelLicenseInformation.Name = StringTable.GetString(13446);
			this.labelLicenseInformation.Size = new System.Drawing.Size(BlobReader.ReadInt32(3844), BlobReader.ReadInt32(3848));
			this.labelLicenseInformation.TabIndex = BlobReader.ReadInt32(3852);
			this.labelLicenseInformation.Text = StringTable.GetString(13467);
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = StringTable.GetString(13528);
			this.openFileDialog.Filter = StringTable.GetString(13535);
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.panelGrayBorderInside);
			this.panelBottom.Controls.Add(this.buttonCancel);
			this.panelBottom.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(3856);
			this.panelBottom.Location = new System.Drawing.Point(BlobReader.ReadInt32(3860), BlobReader.ReadInt32(3864));
			this.panelBottom.Name = StringTable.GetString(13646);
			this.panelBottom.Size = new System.Drawing.Size(BlobReader.ReadInt32(3868), BlobReader.ReadInt32(3872));
			this.panelBottom.TabIndex = BlobReader.ReadInt32(3876);
			// 
			// panelGrayBorderInside
			// 
			this.panelGrayBorderInside.AutoSize = BlobReader.ReadInt32(3880) != 0;
			this.panelGrayBorderInside.Controls.Add(this.panelLinkToWebPage);
			this.panelGrayBorderInside.Controls.Add(this.panelActivationLinkData);
			this.panelGrayBorderInside.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(3884);
			this.panelGrayBorderInside.Location = new System.Drawing.Point(BlobReader.ReadInt32(3888), BlobReader.ReadInt32(3892));
			this.panelGrayBorderInside.Name = StringTable.GetString(13669);
			this.panelGrayBorderInside.Size = new System.Drawing.Size(BlobReader.ReadInt32(3896), BlobReader.ReadInt32(3900));
			this.panelGrayBorderInside.TabIndex = BlobReader.ReadInt32(3904);
			this.panelGrayBorderInside.Visible = BlobReader.ReadInt32(3908) != 0;
			// 
			// panelLinkToWebPage
			// 
			this.panelLinkToWebPage.AutoSize = BlobReader.ReadInt32(3912) != 0;
			this.panelLinkToWebPage.Controls.Add(this.labelLink);
			this.panelLinkToWebPage.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(3916);
			this.panelLinkToWebPage.Location = new System.Drawing.Point(BlobReader.ReadInt32(3920), BlobReader.ReadInt32(3924));
			this.panelLinkToWebPage.Name = StringTable.GetString(13694);
			this.panelLinkToWebPage.Size = new System.Drawing.Size(BlobReader.ReadInt32(3928), BlobReader.ReadInt32(3932));
			this.panelLinkToWebPage.TabIndex = BlobReader.ReadInt32(3936);
			// 
			// labelLink
			// 
			this.labelLink.AutoSize = BlobReader.ReadInt32(3940) != 0;
			this.labelLink.Location = new System.Drawing.Point(BlobReader.ReadInt32(3944), BlobReader.ReadInt32(3948));
			this.labelLink.Name = StringTable.GetString(13707);
			this.labelLink.Size = new System.Drawing.Size(BlobReader.ReadInt32(3952), BlobReader.ReadInt32(3956));
			this.labelLink.TabIndex = BlobReader.ReadInt32(3960);
			this.labelLink.TabStop = BlobReader.ReadInt32(3964) != 0;
			this.labelLink.Text = StringTable.GetString(13728);
			this.labelLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelLink_LinkClicked);
			// 
			// panelActivationLinkData
			// 
			this.panelActivationLinkData.AutoSize = BlobReader.ReadInt32(3968) != 0;
			this.panelActivationLinkData.Controls.Add(this.labelActivationLink);
			this.panelActivationLinkData.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(3972);
			this.panelActivationLinkData.Location = new System.Drawing.Point(BlobReader.ReadInt32(3976), BlobReader.ReadInt32(3980));
			this.panelActivationLinkData.Name = StringTable.GetString(13771);
			this.panelActivationLinkData.Size = new System.Drawing.Size(BlobReader.ReadInt32(3984), BlobReader.ReadInt32(3988));
			this.panelActivationLinkData.TabIndex = BlobReader.ReadInt32(3992);
			// 
			// labelActivationLink
			// 
			this.labelActivationLink.AutoSize = BlobReader.ReadInt32(3996) != 0;
			this.labelActivationLink.ForeColor = System.Drawing.Color.Red;
			this.labelActivationLink.Location = new System.Drawing.Point(BlobReader.ReadInt32(4000), BlobReader.ReadInt32(4004));
			this.labelActivationLink.Name = StringTable.GetString(13784);
			this.labelActivationLink.Size = new System.Drawing.Size(BlobReader.ReadInt32(4008), BlobReader.ReadInt32(4012));
			this.labelActivationLink.TabIndex = BlobReader.ReadInt32(4016);
			this.labelActivationLink.Text = StringTable.GetString(417);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles)BlobReader.ReadInt32(4020);
			this.buttonCancel.Location = new System.Drawing.Point(BlobReader.ReadInt32(4024), BlobReader.ReadInt32(4028));
			this.buttonCancel.Name = StringTable.GetString(13815);
			this.buttonCancel.Size = new System.Drawing.Size(BlobReader.ReadInt32(4032), BlobReader.ReadInt32(4036));
			this.buttonCancel.TabIndex = BlobReader.ReadInt32(4040);
			this.buttonCancel.Text = StringTable.GetString(13838);
			this.buttonCancel.UseVisualStyleBackColor = BlobReader.ReadInt32(4044) != 0;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// panelLicenseKeyData
			// 
			this.panelLicenseKeyData.BackColor = System.Drawing.SystemColors.Control;
			this.panelLicenseKeyData.Controls.Add(this.dataGridViewLicense);
			this.panelLicenseKeyData.Controls.Add(this.panelInfoArea);
			this.panelLicenseKeyData.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4048);
			this.panelLicenseKeyData.Location = new System.Drawing.Point(BlobReader.ReadInt32(4052), BlobReader.ReadInt32(4056));
			this.panelLicenseKeyData.Name = StringTable.GetString(13849);
			this.panelLicenseKeyData.Size = new System.Drawing.Size(BlobReader.ReadInt32(4060), BlobReader.ReadInt32(4064));
			this.panelLicenseKeyData.TabIndex = BlobReader.ReadInt32(4068);
			// 
			// dataGridViewLicense
			// 
			this.dataGridViewLicense.AllowUserToAddRows = BlobReader.ReadInt32(4072) != 0;
			this.dataGridViewLicense.AllowUserToDeleteRows = BlobReader.ReadInt32(4076) != 0;
			this.dataGridViewLicense.AllowUserToResizeRows = BlobReader.ReadInt32(4080) != 0;
			this.dataGridViewLicense.AutoSizeColumnsMode = (System.Windows.Forms.DataGridViewAutoSizeColumnsMode)BlobReader.ReadInt32(4084);
			this.dataGridViewLicense.BorderStyle = (System.Windows.Forms.BorderStyle)BlobReader.ReadInt32(4088);
			this.dataGridViewLicense.ColumnHeadersHeightSizeMode = (System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode)BlobReader.ReadInt32(4092);
			this.dataGridViewLicense.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.HostOSPlatformType,
            this.ActivationCode,
            this.Description,
            this.IsAcademic,
            this.SupportValidUntilDateTimeDescription,
            this.SupportValidUntil,
            this.LicenseKeyStatusAlf,
            this.IsEvaluation,
            this.IsFloating,
            this.LicenseKeyString});
			this.dataGridViewLicense.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4140);
			this.dataGridViewLicense.Location = new System.Drawing.Point(BlobReader.ReadInt32(4144), BlobReader.ReadInt32(4148));
			this.dataGridViewLicense.MultiSelect = BlobReader.ReadInt32(4152) != 0;
			this.dataGridViewLicense.Name = StringTable.GetString(13868);
			this.dataGridViewLicense.ReadOnly = BlobReader.ReadInt32(4156) != 0;
			this.dataGridViewLicense.SelectionMode = (System.Windows.Forms.DataGridViewSelectionMode)BlobReader.ReadInt32(4160);
			this.dataGridViewLicense.Size = new System.Drawing.Size(BlobReader.ReadInt32(4164), BlobReader.ReadInt32(4168));
			this.dataGridViewLicense.TabIndex = BlobReader.ReadInt32(4172);
			this.dataGridViewLicense.SelectionChanged += new System.EventHandler(this.dataGridViewLicense_SelectionChanged);
			this.dataGridViewLicense.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dataGridViewLicense_MouseDoubleClick);
			// 
			// HostOSPlatformType
			// 
			this.HostOSPlatformType.HeaderText = "";
			this.HostOSPlatformType.Name = StringTable.GetString(13909);
			this.HostOSPlatformType.ReadOnly = BlobReader.ReadInt32(4176) != 0;
			this.HostOSPlatformType.Width = BlobReader.ReadInt32(4180);
			// 
			// ActivationCode
			// 
			this.ActivationCode.HeaderText = "";
			this.ActivationCode.Name = StringTable.GetString(13930);
			this.ActivationCode.ReadOnly = BlobReader.ReadInt32(4184) != 0;
			this.ActivationCode.Visible = BlobReader.ReadInt32(4188) != 0;
			this.ActivationCode.Width = BlobReader.ReadInt32(4192);
			// 
			// Description
			// 
			this.Description.HeaderText = StringTable.GetString(13963);
			this.Description.Name = StringTable.GetString(13978);
			this.Description.ReadOnly = BlobReader.ReadInt32(4196) != 0;
			this.Description.Width = BlobReader.ReadInt32(4200);
			// 
			// IsAcademic
			// 
			this.IsAcademic.HeaderText = StringTable.GetString(13999);
			this.IsAcademic.Name = StringTable.GetString(14010);
			this.IsAcademic.ReadOnly = BlobReader.ReadInt32(4204) != 0;
			this.IsAcademic.Width = BlobReader.ReadInt32(4208);
			// 
			// SupportValidUntilDateTimeDescription
			// 
			this.SupportValidUntilDateTimeDescription.HeaderText = StringTable.GetString(14027);
			this.SupportValidUntilDateTimeDescription.Name = StringTable.GetString(14062);
			this.SupportValidUntilDateTimeDescription.ReadOnly = BlobReader.ReadInt32(4212) != 0;
			this.SupportValidUntilDateTimeDescription.Width = BlobReader.ReadInt32(4216);
			// 
			// SupportValidUntil
			// 
			this.SupportValidUntil.HeaderText = StringTable.GetString(14097);
			this.SupportValidUntil.Name = StringTable.GetString(14112);
			this.SupportValidUntil.ReadOnly = BlobReader.ReadInt32(4220) != 0;
			this.SupportValidUntil.Width = BlobReader.ReadInt32(4224);
			// 
			// LicenseKeyStatusAlf
			// 
			this.LicenseKeyStatusAlf.HeaderText = StringTable.GetString(14139);
			this.LicenseKeyStatusAlf.Name = StringTable.GetString(14152);
			this.LicenseKeyStatusAlf.ReadOnly = BlobReader.ReadInt32(4228) != 0;
			this.LicenseKeyStatusAlf.Width = BlobReader.ReadInt32(4232);
			// 
			// IsEvaluation
			// 
			this.IsEvaluation.HeaderText = StringTable.GetString(14171);
			this.IsEvaluation.Name = StringTable.GetString(14188);
			this.IsEvaluation.ReadOnly = BlobReader.ReadInt32(4236) != 0;
			this.IsEvaluation.Resizable = (System.Windows.Forms.DataGridViewTriState)BlobReader.ReadInt32(4240);
			this.IsEvaluation.SortMode = (System.Windows.Forms.DataGridViewColumnSortMode)BlobReader.ReadInt32(4244);
			this.IsEvaluation.Width = BlobReader.ReadInt32(4248);
			// 
			// IsFloating
			// 
			this.IsFloating.HeaderText = StringTable.GetString(14215);
			this.IsFloating.Name = StringTable.GetString(14230);
			this.IsFloating.ReadOnly = BlobReader.ReadInt32(4252) != 0;
			this.IsFloating.Resizable = (System.Windows.Forms.DataGridViewTriState)BlobReader.ReadInt32(4256);
			this.IsFloating.SortMode = (System.Windows.Forms.DataGridViewColumnSortMode)BlobReader.ReadInt32(4260);
			this.IsFloating.Width = BlobReader.ReadInt32(4264);
			// 
			// LicenseKeyString
			// 
			this.LicenseKeyString.HeaderText = StringTable.GetString(14263);
			this.LicenseKeyString.Name = StringTable.GetString(14284);
			this.LicenseKeyString.ReadOnly = BlobReader.ReadInt32(4268) != 0;
			this.LicenseKeyString.Width = BlobReader.ReadInt32(4272);
			// 
			// panelInfoArea
			// 
			this.panelInfoArea.Controls.Add(this.labelLicenseInformation);
			this.panelInfoArea.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4276);
			this.panelInfoArea.Location = new System.Drawing.Point(BlobReader.ReadInt32(4280), BlobReader.ReadInt32(4284));
			this.panelInfoArea.Name = StringTable.GetString(5681);
			this.panelInfoArea.Size = new System.Drawing.Size(BlobReader.ReadInt32(4288), BlobReader.ReadInt32(4292));
			this.panelInfoArea.TabIndex = BlobReader.ReadInt32(4296);
			// 
			// panelDevModeFeedback
			// 
			this.panelDevModeFeedback.BackColor = System.Drawing.SystemColors.Control;
			this.panelDevModeFeedback.Controls.Add(this.labelDevModeFeedback);
			this.panelDevModeFeedback.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4300);
			this.panelDevModeFeedback.Location = new System.Drawing.Point(BlobReader.ReadInt32(4304), BlobReader.ReadInt32(4308));
			this.panelDevModeFeedback.Name = StringTable.GetString(14311);
			this.panelDevModeFeedback.Size = new System.Drawing.Size(BlobReader.ReadInt32(4312), BlobReader.ReadInt32(4316));
			this.panelDevModeFeedback.TabIndex = BlobReader.ReadInt32(4320);
			// 
			// labelDevModeFeedback
			// 
			this.labelDevModeFeedback.BackColor = System.Drawing.Color.FromArgb(BlobReader.ReadInt32(4324), BlobReader.ReadInt32(4328), BlobReader.ReadInt32(4332));
			this.labelDevModeFeedback.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4336);
			this.labelDevModeFeedback.Font = new System.Drawing.Font(StringTable.GetString(4831), BlobReader.ReadSingle(4340), (System.Drawing.FontStyle)BlobReader.ReadInt32(4344), (System.Drawing.GraphicsUnit)BlobReader.ReadInt32(4348), (byte)BlobReader.ReadInt32(4352));
			this.labelDevModeFeedback.Location = new System.Drawing.Point(BlobReader.ReadInt32(4356), BlobReader.ReadInt32(4360));
			this.labelDevModeFeedback.Name = StringTable.GetString(14342);
			this.labelDevModeFeedback.Size = new System.Drawing.Size(BlobReader.ReadInt32(4364), BlobReader.ReadInt32(4368));
			this.labelDevModeFeedback.TabIndex = BlobReader.ReadInt32(4372);
			this.labelDevModeFeedback.Text = StringTable.GetString(14373);
			this.labelDevModeFeedback.TextAlign = (System.Drawing.ContentAlignment)BlobReader.ReadInt32(4376);
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.panelLicenseArea);
			this.panelMain.Controls.Add(this.panelBottomButtons);
			this.panelMain.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4380);
			this.panelMain.Location = new System.Drawing.Point(BlobReader.ReadInt32(4384), BlobReader.ReadInt32(4388));
			this.panelMain.Name = StringTable.GetString(5594);
			this.panelMain.Size = new System.Drawing.Size(BlobReader.ReadInt32(4392), BlobReader.ReadInt32(4396));
			this.panelMain.TabIndex = BlobReader.ReadInt32(4400);
			// 
			// panelBottomButtons
			// 
			this.panelBottomButtons.Controls.Add(this.panelGray);
			this.panelBottomButtons.Controls.Add(this.panelGray2);
			this.panelBottomButtons.Controls.Add(this.buttonAdd);
			this.panelBottomButtons.Controls.Add(this.panelGrayK);
			this.panelBottomButtons.Controls.Add(this.buttonRefreshLicenseValidity);
			this.panelBottomButtons.Controls.Add(this.buttonEvaluationMenu);
			this.panelBottomButtons.Controls.Add(this.buttonInternetDetach);
			this.panelBottomButtons.Controls.Add(this.buttonComputerIdToClipboard);
			this.panelBottomButtons.Controls.Add(this.buttonCopyLicenseKey);
			this.panelBottomButtons.Controls.Add(this.buttonActivateDeactivate);
			this.panelBottomButtons.Controls.Add(this.buttonCopyActivationLink);
			this.panelBottomButtons.Controls.Add(this.buttonImport);
			this.panelBottomButtons.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4404);
			this.panelBottomButtons.Location = new System.Drawing.Point(BlobReader.ReadInt32(4408), BlobReader.ReadInt32(4412));
			this.panelBottomButtons.Name = StringTable.GetString(5995);
			this.panelBottomButtons.Size = new System.Drawing.Size(BlobReader.ReadInt32(4416), BlobReader.ReadInt32(4420));
			this.panelBottomButtons.TabIndex = BlobReader.ReadInt32(4424);
			// 
			// panelGray
			// 
			this.panelGray.BackColor = System.Drawing.Color.Silver;
			this.panelGray.Location = new System.Drawing.Point(BlobReader.ReadInt32(4428), BlobReader.ReadInt32(4432));
			this.panelGray.Name = StringTable.GetString(5909);
			this.panelGray.Size = new System.Drawing.Size(BlobReader.ReadInt32(4436), BlobReader.ReadInt32(4440));
			this.panelGray.TabIndex = BlobReader.ReadInt32(4444);
			// 
			// panelGray2
			// 
			this.panelGray2.BackColor = System.Drawing.Color.Silver;
			this.panelGray2.Location = new System.Drawing.Point(BlobReader.ReadInt32(4448), BlobReader.ReadInt32(4452));
			this.panelGray2.Name = StringTable.GetString(6021);
			this.panelGray2.Size = new System.Drawing.Size(BlobReader.ReadInt32(4456), BlobReader.ReadInt32(4460));
			this.panelGray2.TabIndex = BlobReader.ReadInt32(4464);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(BlobReader.ReadInt32(4468), BlobReader.ReadInt32(4472));
			this.buttonAdd.Name = StringTable.GetString(14430);
			this.buttonAdd.Size = new System.Drawing.Size(BlobReader.ReadInt32(4476), BlobReader.ReadInt32(4480));
			this.buttonAdd.TabIndex = BlobReader.ReadInt32(4484);
			this.buttonAdd.Text = StringTable.GetString(14457);
			this.buttonAdd.UseVisualStyleBackColor = BlobReader.ReadInt32(4488) != 0;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// panelGrayK
			// 
			this.panelGrayK.BackColor = System.Drawing.Color.Silver;
			this.panelGrayK.Location = new System.Drawing.Point(BlobReader.ReadInt32(4492), BlobReader.ReadInt32(4496));
			this.panelGrayK.Name = StringTable.GetString(6008);
			this.panelGrayK.Size = new System.Drawing.Size(BlobReader.ReadInt32(4500), BlobReader.ReadInt32(4504));
			this.panelGrayK.TabIndex = BlobReader.ReadInt32(4508);
			// 
			// buttonRefreshLicenseValidity
			// 
			this.buttonRefreshLicenseValidity.Location = new System.Drawing.Point(BlobReader.ReadInt32(4512), BlobReader.ReadInt32(4516));
			this.buttonRefreshLicenseValidity.Name = StringTable.GetString(14478);
			this.buttonRefreshLicenseValidity.Size = new System.Drawing.Size(BlobReader.ReadInt32(4520), BlobReader.ReadInt32(4524));
			this.buttonRefreshLicenseValidity.TabIndex = BlobReader.ReadInt32(4528);
			this.buttonRefreshLicenseValidity.Text = StringTable.GetString(14503);
			this.buttonRefreshLicenseValidity.UseVisualStyleBackColor = BlobReader.ReadInt32(4532) != 0;
			this.buttonRefreshLicenseValidity.Click += new System.EventHandler(this.buttonCheckLicenseValidityAndRefresh_Click);
			// 
			// buttonEvaluationMenu
			// 
			this.buttonEvaluationMenu.Location = new System.Drawing.Point(BlobReader.ReadInt32(4536), BlobReader.ReadInt32(4540));
			this.buttonEvaluationMenu.Name = StringTable.GetString(14516);
			this.buttonEvaluationMenu.Size = new System.Drawing.Size(BlobReader.ReadInt32(4544), BlobReader.ReadInt32(4548));
			this.buttonEvaluationMenu.TabIndex = BlobReader.ReadInt32(4552);
			this.buttonEvaluationMenu.Text = StringTable.GetString(14567);
			this.buttonEvaluationMenu.UseVisualStyleBackColor = BlobReader.ReadInt32(4556) != 0;
			this.buttonEvaluationMenu.Click += new System.EventHandler(this.buttonEvaluationMenu_Click);
			// 
			// buttonInternetDetach
			// 
			this.buttonInternetDetach.Location = new System.Drawing.Point(BlobReader.ReadInt32(4560), BlobReader.ReadInt32(4564));
			this.buttonInternetDetach.Name = StringTable.GetString(14616);
			this.buttonInternetDetach.Size = new System.Drawing.Size(BlobReader.ReadInt32(4568), BlobReader.ReadInt32(4572));
			this.buttonInternetDetach.TabIndex = BlobReader.ReadInt32(4576);
			this.buttonInternetDetach.Text = StringTable.GetString(4500);
			this.buttonInternetDetach.UseVisualStyleBackColor = BlobReader.ReadInt32(4580) != 0;
			this.buttonInternetDetach.Click += new System.EventHandler(this.buttonInternetDetach_Click);
			// 
			// buttonComputerIdToClipboard
			// 
			this.buttonComputerIdToClipboard.Location = new System.Drawing.Point(BlobReader.ReadInt32(4584), BlobReader.ReadInt32(4588));
			this.buttonComputerIdToClipboard.Name = StringTable.GetString(14645);
			this.buttonComputerIdToClipboard.Size = new System.Drawing.Size(BlobReader.ReadInt32(4592), BlobReader.ReadInt32(4596));
			this.buttonComputerIdToClipboard.TabIndex = BlobReader.ReadInt32(4600);
			this.buttonComputerIdToClipboard.Text = StringTable.GetString(14710);
			this.buttonComputerIdToClipboard.UseVisualStyleBackColor = BlobReader.ReadInt32(4604) != 0;
			this.buttonComputerIdToClipboard.Click += new System.EventHandler(this.linkLabelComputerIdToClipBoard_Click);
			// 
			// buttonCopyLicenseKey
			// 
			this.buttonCopyLicenseKey.Location = new System.Drawing.Point(BlobReader.ReadInt32(4608), BlobReader.ReadInt32(4612));
			this.buttonCopyLicenseKey.Name = StringTable.GetString(14771);
			this.buttonCopyLicenseKey.Size = new System.Drawing.Size(BlobReader.ReadInt32(4616), BlobReader.ReadInt32(4620));
			this.buttonCopyLicenseKey.TabIndex = BlobReader.ReadInt32(4624);
			this.buttonCopyLicenseKey.Text = StringTable.GetString(14820);
			this.buttonCopyLicenseKey.UseVisualStyleBackColor = BlobReader.ReadInt32(4628) != 0;
			this.buttonCopyLicenseKey.Click += new System.EventHandler(this.buttonCopyLicenseKey_Click);
			// 
			// buttonActivateDeactivate
			// 
			this.buttonActivateDeactivate.Location = new System.Drawing.Point(BlobReader.ReadInt32(4632), BlobReader.ReadInt32(4636));
			this.buttonActivateDeactivate.Name = StringTable.GetString(14863);
			this.buttonActivateDeactivate.Size = new System.Drawing.Size(BlobReader.ReadInt32(4640), BlobReader.ReadInt32(4644));
			this.buttonActivateDeactivate.TabIndex = BlobReader.ReadInt32(4648);
			this.buttonActivateDeactivate.Text = StringTable.GetString(14906);
			this.buttonActivateDeactivate.UseVisualStyleBackColor = BlobReader.ReadInt32(4652) != 0;
			this.buttonActivateDeactivate.Click += new System.EventHandler(this.buttonActivateDeactivate_Click);
			// 
			// buttonCopyActivationLink
			// 
			this.buttonCopyActivationLink.Location = new System.Drawing.Point(BlobReader.ReadInt32(4656), BlobReader.ReadInt32(4660));
			this.buttonCopyActivationLink.Name = StringTable.GetString(14971);
			this.buttonCopyActivationLink.Size = new System.Drawing.Size(BlobReader.ReadInt32(4664), BlobReader.ReadInt32(4668));
			this.buttonCopyActivationLink.TabIndex = BlobReader.ReadInt32(4672);
			this.buttonCopyActivationLink.Text = StringTable.GetString(15040);
			this.buttonCopyActivationLink.UseVisualStyleBackColor = BlobReader.ReadInt32(4676) != 0;
			this.buttonCopyActivationLink.Click += new System.EventHandler(this.buttonCopyActivationLink_Click);
			// 
			// buttonImport
			// 
			this.buttonImport.Location = new System.Drawing.Point(BlobReader.ReadInt32(4680), BlobReader.ReadInt32(4684));
			this.buttonImport.Name = StringTable.GetString(15105);
			this.buttonImport.Size = new System.Drawing.Size(BlobReader.ReadInt32(4688), BlobReader.ReadInt32(4692));
			this.buttonImport.TabIndex = BlobReader.ReadInt32(4696);
			this.buttonImport.Text = StringTable.GetString(15148);
			this.buttonImport.UseVisualStyleBackColor = BlobReader.ReadInt32(4700) != 0;
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// panelLicenseArea
			// 
			this.panelLicenseArea.Controls.Add(this.panelTop);
			this.panelLicenseArea.Controls.Add(this.panelLicenseKeyData);
			this.panelLicenseArea.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4704);
			this.panelLicenseArea.Location = new System.Drawing.Point(BlobReader.ReadInt32(4708), BlobReader.ReadInt32(4712));
			this.panelLicenseArea.Name = StringTable.GetString(5922);
			this.panelLicenseArea.Size = new System.Drawing.Size(BlobReader.ReadInt32(4716), BlobReader.ReadInt32(4720));
			this.panelLicenseArea.TabIndex = BlobReader.ReadInt32(4724);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.labelProductName);
			this.panelTop.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4728);
			this.panelTop.Location = new System.Drawing.Point(BlobReader.ReadInt32(4732), BlobReader.ReadInt32(4736));
			this.panelTop.Name = StringTable.GetString(15189);
			this.panelTop.Size = new System.Drawing.Size(BlobReader.ReadInt32(4740), BlobReader.ReadInt32(4744));
			this.panelTop.TabIndex = BlobReader.ReadInt32(4748);
			// 
			// labelProductName
			// 
			this.labelProductName.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelProductName.Dock = (System.Windows.Forms.DockStyle)BlobReader.ReadInt32(4752);
			this.labelProductName.Font = new System.Drawing.Font(StringTable.GetString(4831), BlobReader.ReadSingle(4756), (System.Drawing.FontStyle)BlobReader.ReadInt32(4760), (System.Drawing.GraphicsUnit)BlobReader.ReadInt32(4764), (byte)BlobReader.ReadInt32(4768));
			this.labelProductName.ForeColor = System.Drawing.Color.White;
			this.labelProductName.Location = new System.Drawing.Point(BlobReader.ReadInt32(4772), BlobReader.ReadInt32(4776));
			this.labelProductName.Name = StringTable.GetString(4719);
			this.labelProductName.Padding = new System.Windows.Forms.Padding(BlobReader.ReadInt32(4780));
			this.labelProductName.Size = new System.Drawing.Size(BlobReader.ReadInt32(4784), BlobReader.ReadInt32(4788));
			this.labelProductName.TabIndex = BlobReader.ReadInt32(4792);
			this.labelProductName.Text = StringTable.GetString(15204);
			this.labelProductName.TextAlign = (System.Drawing.ContentAlignment)BlobReader.ReadInt32(4796);
			// 
			// FormLicenseManager
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(BlobReader.ReadSingle(4800), BlobReader.ReadSingle(4804));
			this.AutoScaleMode = (System.Windows.Forms.AutoScaleMode)BlobReader.ReadInt32(4808);
			this.ClientSize = new System.Drawing.Size(BlobReader.ReadInt32(4812), BlobReader.ReadInt32(4816));
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelDevModeFeedback);
			this.Controls.Add(this.panelBottom);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.GetString(15478))));
			this.KeyPreview = BlobReader.ReadInt32(4820) != 0;
			this.Name = StringTable.GetString(15499);
			this.StartPosition = (System.Windows.Forms.FormStartPosition)BlobReader.ReadInt32(4824);
			this.Text = StringTable.GetString(15536);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormLicenseManager_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormlicenseManager_KeyUp);
			this.panelBottom.ResumeLayout(BlobReader.ReadInt32(4828) != 0);
			this.panelBottom.PerformLayout();
			this.panelGrayBorderInside.ResumeLayout(BlobReader.ReadInt32(4832) != 0);
			this.panelGrayBorderInside.PerformLayout();
			this.panelLinkToWebPage.ResumeLayout(BlobReader.ReadInt32(4836) != 0);
			this.panelLinkToWebPage.PerformLayout();
			this.panelActivationLinkData.ResumeLayout(BlobReader.ReadInt32(4840) != 0);
			this.panelActivationLinkData.PerformLayout();
			this.panelLicenseKeyData.ResumeLayout(BlobReader.ReadInt32(4844) != 0);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewLicense)).EndInit();
			this.panelInfoArea.ResumeLayout(BlobReader.ReadInt32(4848) != 0);
			this.panelInfoArea.PerformLayout();
			this.panelDevModeFeedback.ResumeLayout(BlobReader.ReadInt32(4852) != 0);
			this.panelMain.ResumeLayout(BlobReader.ReadInt32(4856) != 0);
			this.panelBottomButtons.ResumeLayout(BlobReader.ReadInt32(4860) != 0);
			this.panelLicenseArea.ResumeLayout(BlobReader.ReadInt32(4864) != 0);
			this.panelTop.ResumeLayout(BlobReader.ReadInt32(4868) != 0);
			this.ResumeLayout(BlobReader.ReadInt32(4872) != 0);

		}

		#endregion

		private System.Windows.Forms.Label labelLicenseInformation;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelLicenseKeyData;
		private System.Windows.Forms.Panel panelDevModeFeedback;
		private System.Windows.Forms.Label labelDevModeFeedback;
		private System.Windows.Forms.DataGridView dataGridViewLicense;
		private System.Windows.Forms.Panel panelInfoArea;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Panel panelBottomButtons;
		private System.Windows.Forms.Button buttonCopyLicenseKey;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonInternetDetach;
		private System.Windows.Forms.Button buttonCopyActivationLink;
		private System.Windows.Forms.Button buttonEvaluationMenu;
		private System.Windows.Forms.Button buttonRefreshLicenseValidity;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonComputerIdToClipboard;
		private System.Windows.Forms.Button buttonActivateDeactivate;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Panel panelGrayBorderInside;
		private System.Windows.Forms.Panel panelLinkToWebPage;
		private System.Windows.Forms.LinkLabel labelLink;
		private System.Windows.Forms.Panel panelActivationLinkData;
		private System.Windows.Forms.Label labelActivationLink;
		private System.Windows.Forms.DataGridViewTextBoxColumn HostOSPlatformType;
		private System.Windows.Forms.DataGridViewTextBoxColumn ActivationCode;
		private System.Windows.Forms.DataGridViewTextBoxColumn Description;
		private System.Windows.Forms.DataGridViewCheckBoxColumn IsAcademic;
		private System.Windows.Forms.DataGridViewTextBoxColumn SupportValidUntilDateTimeDescription;
		private System.Windows.Forms.DataGridViewCheckBoxColumn SupportValidUntil;
		private System.Windows.Forms.DataGridViewTextBoxColumn LicenseKeyStatusAlf;
		private System.Windows.Forms.DataGridViewCheckBoxColumn IsEvaluation;
		private System.Windows.Forms.DataGridViewCheckBoxColumn IsFloating;
		private System.Windows.Forms.DataGridViewTextBoxColumn LicenseKeyString;
		private System.Windows.Forms.Panel panelGrayK;
		private System.Windows.Forms.Panel panelGray;
		private System.Windows.Forms.Panel panelGray2;
		private System.Windows.Forms.Panel panelLicenseArea;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Label labelProductName;
	}
}
#pragma warning restore 1591
