/*
 * Shows a print preview window for a chart and prints it, with controls for printer, page setup,
 * orientation, margins in millimetres, title and footer text and fonts, and drawing options. The
 * form owns one PageSettings and one PrintDocument and hands them, with the chart, to an MF object
 * that renders into the PrintPreviewControl. Each control event copies its value onto an MF member
 * and then calls UpdatePreview, which passes the current PageSettings to MF.WB. Option changes
 * also set MF.K first. Printing goes through MF.RB, with every setting read from the controls at
 * click time.
 */
namespace A {
    using Arction.WPF.LightningChartUltimate;
    [System.ComponentModel.Description("Print preview and settings.")]
    internal class UD : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox titleB;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox footerB;
        private System.Windows.Forms.Button printA;
        private System.Windows.Forms.RadioButton portraitF;
        private System.Windows.Forms.RadioButton landscapeF;
        private System.Windows.Forms.GroupBox configE;
        private System.Windows.Forms.GroupBox printE;
        private System.Windows.Forms.Button pageSetupButton;
        private System.Windows.Forms.ComboBox printerBox;
        private System.Windows.Forms.CheckBox firstOptionBox;
        private System.Windows.Forms.CheckBox secondOptionBox;
        private System.Windows.Forms.CheckBox thirdOptionBox;
        private System.Windows.Forms.GroupBox marginC;
        private System.Windows.Forms.NumericUpDown topD;
        private System.Windows.Forms.NumericUpDown rightD;
        private System.Windows.Forms.NumericUpDown leftD;
        private System.Windows.Forms.NumericUpDown bottomD;
        private System.Windows.Forms.PrintPreviewControl printPD;
        private System.Windows.Forms.GroupBox fontE;
        private System.Windows.Forms.Button refreshB;
        private System.Windows.Forms.Button titleFontB;
        private System.Windows.Forms.Button footerFontB;
        private System.Windows.Forms.FontDialog fontDialog;
        private System.Windows.Forms.CheckBox drawTitleJ;
        private System.Windows.Forms.RadioButton drawPictureJ;
        private System.Windows.Forms.RadioButton drawGraphicsJ;
        private System.Drawing.Printing.PageSettings pageSettings;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.PageSetupDialog pageSetupD;
        private MF preview;
        internal bool QB;
        /// <summary>
        /// A null strTitle falls back to the chart's own title text, and a null strFooter leaves
        /// the footer box as the designer set it. MF is built only after both boxes are filled, so
        /// it starts with the final texts. UpdateMarginBoxes runs before the four ValueChanged
        /// handlers are attached, so the first fill of the boxes writes nothing back and triggers
        /// no preview. For a 3D view the third option is hidden and the title checkbox is moved
        /// into its place. The picture mode is enabled only for an XY chart type.
        /// </summary>
        public UD(LightningChartUltimate m_chart, string strTitle, string strFooter, bool asImageFromControl) {
            this.QB = asImageFromControl;
            InitializeComponent();
            this.pageSettings = new System.Drawing.Printing.PageSettings();
            printDocument = new System.Drawing.Printing.PrintDocument();
            printPD.Document = printDocument;
            if (strTitle != null) {
                titleB.Text = strTitle;
            } else {
                titleB.Text = m_chart.Title.Text;
            }
            if (strFooter != null) {
                footerB.Text = strFooter;
            }
            preview = new MF(this, printPD, m_chart, pageSettings, printDocument, titleB.Text, footerB.Text);
            string selectedItem = printDocument.PrinterSettings.PrinterName;
            foreach (string str in System.Drawing.Printing.PrinterSettings.InstalledPrinters) {
                printerBox.Items.Add(str);
            }
            // Selecting the default printer raises OnPrinterChanged, which writes the same name
            // back onto the PrintDocument.
            printerBox.SelectedItem = selectedItem;
            UpdateMarginBoxes();
            topD.ValueChanged += new System.EventHandler(OnMarginChanged);
            leftD.ValueChanged += new System.EventHandler(OnMarginChanged);
            rightD.ValueChanged += new System.EventHandler(OnMarginChanged);
            bottomD.ValueChanged += new System.EventHandler(OnMarginChanged);
            if (m_chart.ActiveView == ActiveView.View3D) {
                thirdOptionBox.Enabled = false;
                thirdOptionBox.Visible = false;
                drawTitleJ.Top = thirdOptionBox.Top;
            }
            drawTitleJ.Visible = false;
            drawPictureJ.Enabled = m_chart.m_chartType == ActiveView.ViewXY;
        }
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates and places every control and wires most handlers. The margin boxes are the
        /// exception: they are wired in the constructor. Each margin box accepts 0 to 200. Both
        /// font buttons share one FontDialog.
        /// </summary>
        private void InitializeComponent() {
            label1 = new System.Windows.Forms.Label();
            titleB = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            footerB = new System.Windows.Forms.TextBox();
            printA = new System.Windows.Forms.Button();
            portraitF = new System.Windows.Forms.RadioButton();
            landscapeF = new System.Windows.Forms.RadioButton();
            configE = new System.Windows.Forms.GroupBox();
            printE = new System.Windows.Forms.GroupBox();
            printerBox = new System.Windows.Forms.ComboBox();
            pageSetupButton = new System.Windows.Forms.Button();
            firstOptionBox = new System.Windows.Forms.CheckBox();
            secondOptionBox = new System.Windows.Forms.CheckBox();
            thirdOptionBox = new System.Windows.Forms.CheckBox();
            marginC = new System.Windows.Forms.GroupBox();
            topD = new System.Windows.Forms.NumericUpDown();
            rightD = new System.Windows.Forms.NumericUpDown();
            leftD = new System.Windows.Forms.NumericUpDown();
            bottomD = new System.Windows.Forms.NumericUpDown();
            printPD = new System.Windows.Forms.PrintPreviewControl();
            fontE = new System.Windows.Forms.GroupBox();
            drawGraphicsJ = new System.Windows.Forms.RadioButton();
            drawPictureJ = new System.Windows.Forms.RadioButton();
            drawTitleJ = new System.Windows.Forms.CheckBox();
            refreshB = new System.Windows.Forms.Button();
            titleFontB = new System.Windows.Forms.Button();
            footerFontB = new System.Windows.Forms.Button();
            fontDialog = new System.Windows.Forms.FontDialog();
            configE.SuspendLayout();
            printE.SuspendLayout();
            marginC.SuspendLayout();
            topD.BeginInit();
            rightD.BeginInit();
            leftD.BeginInit();
            bottomD.BeginInit();
            fontE.SuspendLayout();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(9, 103);
            label1.Name = global::A.DK.B(7666);
            label1.Size = new System.Drawing.Size(42, 13);
            label1.TabIndex = 1;
            label1.Text = global::A.DK.B(31273);
            titleB.Location = new System.Drawing.Point(12, 120);
            titleB.Name = global::A.DK.B(31288);
            titleB.Size = new System.Drawing.Size(148, 20);
            titleB.TabIndex = 2;
            titleB.Leave += new System.EventHandler(OnTitleLeave);
            titleB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnTextKeyPress);
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(9, 147);
            label2.Name = global::A.DK.B(7763);
            label2.Size = new System.Drawing.Size(37, 13);
            label2.TabIndex = 4;
            label2.Text = global::A.DK.B(31315);
            footerB.Location = new System.Drawing.Point(12, 164);
            footerB.Name = global::A.DK.B(31330);
            footerB.Size = new System.Drawing.Size(148, 20);
            footerB.TabIndex = 5;
            footerB.Leave += new System.EventHandler(OnFooterLeave);
            footerB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnTextKeyPress);
            printA.Location = new System.Drawing.Point(134, 48);
            printA.Name = global::A.DK.B(31357);
            printA.Size = new System.Drawing.Size(75, 23);
            printA.TabIndex = 2;
            printA.Text = global::A.DK.B(31380);
            printA.UseVisualStyleBackColor = true;
            printA.Click += new System.EventHandler(OnPrintClick);
            portraitF.AutoSize = true;
            portraitF.Checked = true;
            portraitF.Location = new System.Drawing.Point(6, 19);
            portraitF.Name = global::A.DK.B(31393);
            portraitF.Size = new System.Drawing.Size(58, 17);
            portraitF.TabIndex = 0;
            portraitF.TabStop = true;
            portraitF.Text = global::A.DK.B(31432);
            portraitF.UseVisualStyleBackColor = true;
            portraitF.CheckedChanged += new System.EventHandler(OnOrientationChanged);
            landscapeF.AutoSize = true;
            landscapeF.Location = new System.Drawing.Point(6, 42);
            landscapeF.Name = global::A.DK.B(31449);
            landscapeF.Size = new System.Drawing.Size(78, 17);
            landscapeF.TabIndex = 1;
            landscapeF.Text = global::A.DK.B(31490);
            landscapeF.UseVisualStyleBackColor = true;
            landscapeF.CheckedChanged += new System.EventHandler(OnOrientationChanged);
            configE.Controls.Add(portraitF);
            configE.Controls.Add(landscapeF);
            configE.Location = new System.Drawing.Point(12, 190);
            configE.Name = global::A.DK.B(31509);
            configE.Size = new System.Drawing.Size(215, 68);
            configE.TabIndex = 7;
            configE.TabStop = false;
            configE.Text = global::A.DK.B(31548);
            printE.Controls.Add(printerBox);
            printE.Controls.Add(pageSetupButton);
            printE.Controls.Add(printA);
            printE.Location = new System.Drawing.Point(12, 6);
            printE.Name = global::A.DK.B(31573);
            printE.Size = new System.Drawing.Size(215, 79);
            printE.TabIndex = 0;
            printE.TabStop = false;
            printE.Text = global::A.DK.B(31604);
            printerBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            printerBox.FormattingEnabled = true;
            printerBox.Location = new System.Drawing.Point(7, 20);
            printerBox.Name = global::A.DK.B(31621);
            printerBox.Size = new System.Drawing.Size(202, 21);
            printerBox.TabIndex = 0;
            printerBox.SelectedIndexChanged += new System.EventHandler(OnPrinterChanged);
            pageSetupButton.Location = new System.Drawing.Point(7, 48);
            pageSetupButton.Name = global::A.DK.B(31652);
            pageSetupButton.Size = new System.Drawing.Size(75, 23);
            pageSetupButton.TabIndex = 1;
            pageSetupButton.Text = global::A.DK.B(31689);
            pageSetupButton.UseVisualStyleBackColor = true;
            pageSetupButton.Click += new System.EventHandler(OnPageSetupClick);
            firstOptionBox.AutoSize = true;
            firstOptionBox.Checked = true;
            firstOptionBox.CheckState = System.Windows.Forms.CheckState.Checked;
            firstOptionBox.Location = new System.Drawing.Point(94, 19);
            firstOptionBox.Name = global::A.DK.B(31708);
            firstOptionBox.Size = new System.Drawing.Size(109, 17);
            firstOptionBox.TabIndex = 0;
            firstOptionBox.Text = global::A.DK.B(31755);
            firstOptionBox.UseVisualStyleBackColor = true;
            firstOptionBox.CheckedChanged += new System.EventHandler(OnFirstOptionChanged);
            secondOptionBox.AutoSize = true;
            secondOptionBox.Checked = true;
            secondOptionBox.CheckState = System.Windows.Forms.CheckState.Checked;
            secondOptionBox.Location = new System.Drawing.Point(94, 42);
            secondOptionBox.Name = global::A.DK.B(31792);
            secondOptionBox.Size = new System.Drawing.Size(117, 17);
            secondOptionBox.TabIndex = 1;
            secondOptionBox.Text = global::A.DK.B(31843);
            secondOptionBox.UseVisualStyleBackColor = true;
            secondOptionBox.CheckedChanged += new System.EventHandler(OnSecondOptionChanged);
            thirdOptionBox.AutoSize = true;
            thirdOptionBox.Checked = true;
            thirdOptionBox.CheckState = System.Windows.Forms.CheckState.Checked;
            thirdOptionBox.Location = new System.Drawing.Point(94, 65);
            thirdOptionBox.Name = global::A.DK.B(31884);
            thirdOptionBox.Size = new System.Drawing.Size(87, 17);
            thirdOptionBox.TabIndex = 2;
            thirdOptionBox.Text = global::A.DK.B(31925);
            thirdOptionBox.UseVisualStyleBackColor = true;
            thirdOptionBox.CheckedChanged += new System.EventHandler(OnThirdOptionChanged);
            marginC.Controls.Add(topD);
            marginC.Controls.Add(rightD);
            marginC.Controls.Add(leftD);
            marginC.Controls.Add(bottomD);
            marginC.Location = new System.Drawing.Point(12, 264);
            marginC.Name = global::A.DK.B(31956);
            marginC.Size = new System.Drawing.Size(215, 101);
            marginC.TabIndex = 8;
            marginC.TabStop = false;
            marginC.Text = global::A.DK.B(31987);
            topD.Location = new System.Drawing.Point(72, 74);
            topD.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            topD.Name = global::A.DK.B(32004);
            topD.Size = new System.Drawing.Size(62, 20);
            topD.TabIndex = 3;
            topD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rightD.Location = new System.Drawing.Point(134, 48);
            rightD.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            rightD.Name = global::A.DK.B(32055);
            rightD.Size = new System.Drawing.Size(62, 20);
            rightD.TabIndex = 2;
            rightD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            leftD.Location = new System.Drawing.Point(6, 48);
            leftD.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            leftD.Name = global::A.DK.B(32104);
            leftD.Size = new System.Drawing.Size(62, 20);
            leftD.TabIndex = 1;
            bottomD.Location = new System.Drawing.Point(72, 19);
            bottomD.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            bottomD.Name = global::A.DK.B(32151);
            bottomD.Size = new System.Drawing.Size(62, 20);
            bottomD.TabIndex = 0;
            bottomD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            printPD.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            printPD.Location = new System.Drawing.Point(244, 12);
            printPD.Name = global::A.DK.B(32196);
            printPD.Size = new System.Drawing.Size(745, 507);
            printPD.TabIndex = 10;
            printPD.TabStop = false;
            fontE.Controls.Add(drawGraphicsJ);
            fontE.Controls.Add(drawPictureJ);
            fontE.Controls.Add(drawTitleJ);
            fontE.Controls.Add(refreshB);
            fontE.Controls.Add(firstOptionBox);
            fontE.Controls.Add(secondOptionBox);
            fontE.Controls.Add(thirdOptionBox);
            fontE.Location = new System.Drawing.Point(12, 371);
            fontE.Name = global::A.DK.B(32235);
            fontE.Size = new System.Drawing.Size(215, 151);
            fontE.TabIndex = 9;
            fontE.TabStop = false;
            fontE.Text = global::A.DK.B(32266);
            drawGraphicsJ.AutoSize = true;
            drawGraphicsJ.Checked = true;
            drawGraphicsJ.Location = new System.Drawing.Point(6, 19);
            drawGraphicsJ.Name = global::A.DK.B(32281);
            drawGraphicsJ.Size = new System.Drawing.Size(57, 17);
            drawGraphicsJ.TabIndex = 6;
            drawGraphicsJ.TabStop = true;
            drawGraphicsJ.Text = global::A.DK.B(32316);
            drawGraphicsJ.UseVisualStyleBackColor = true;
            drawGraphicsJ.CheckedChanged += new System.EventHandler(OnDrawGraphicsChanged);
            drawPictureJ.AutoSize = true;
            drawPictureJ.Location = new System.Drawing.Point(6, 42);
            drawPictureJ.Name = global::A.DK.B(32329);
            drawPictureJ.Size = new System.Drawing.Size(56, 17);
            drawPictureJ.TabIndex = 5;
            drawPictureJ.Text = global::A.DK.B(32364);
            drawPictureJ.UseVisualStyleBackColor = true;
            drawPictureJ.CheckedChanged += new System.EventHandler(OnDrawPictureChanged);
            drawTitleJ.AutoSize = true;
            drawTitleJ.Location = new System.Drawing.Point(94, 88);
            drawTitleJ.Name = global::A.DK.B(32377);
            drawTitleJ.Size = new System.Drawing.Size(108, 17);
            drawTitleJ.TabIndex = 4;
            drawTitleJ.Text = global::A.DK.B(32426);
            drawTitleJ.UseVisualStyleBackColor = true;
            drawTitleJ.CheckedChanged += new System.EventHandler(OnDrawTitleChanged);
            refreshB.Location = new System.Drawing.Point(6, 122);
            refreshB.Name = global::A.DK.B(32461);
            refreshB.Size = new System.Drawing.Size(75, 23);
            refreshB.TabIndex = 3;
            refreshB.Text = global::A.DK.B(32502);
            refreshB.UseVisualStyleBackColor = true;
            refreshB.Click += new System.EventHandler(OnRefreshClick);
            titleFontB.Location = new System.Drawing.Point(166, 120);
            titleFontB.Name = global::A.DK.B(32519);
            titleFontB.Size = new System.Drawing.Size(61, 23);
            titleFontB.TabIndex = 3;
            titleFontB.Text = global::A.DK.B(32534);
            titleFontB.UseVisualStyleBackColor = true;
            titleFontB.Click += new System.EventHandler(OnTitleFontClick);
            footerFontB.Location = new System.Drawing.Point(166, 164);
            footerFontB.Name = global::A.DK.B(32549);
            footerFontB.Size = new System.Drawing.Size(61, 23);
            footerFontB.TabIndex = 6;
            footerFontB.Text = global::A.DK.B(32534);
            footerFontB.UseVisualStyleBackColor = true;
            footerFontB.Click += new System.EventHandler(OnFooterFontClick);
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1001, 531);
            Controls.Add(footerFontB);
            Controls.Add(titleFontB);
            Controls.Add(fontE);
            Controls.Add(printPD);
            Controls.Add(marginC);
            Controls.Add(printE);
            Controls.Add(configE);
            Controls.Add(footerB);
            Controls.Add(label2);
            Controls.Add(titleB);
            Controls.Add(label1);
            Name = global::A.DK.B(32564);
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = global::A.DK.B(32579);
            Shown += new System.EventHandler(OnFormShown);
            configE.ResumeLayout(false);
            configE.PerformLayout();
            printE.ResumeLayout(false);
            marginC.ResumeLayout(false);
            topD.EndInit();
            rightD.EndInit();
            leftD.EndInit();
            bottomD.EndInit();
            fontE.ResumeLayout(false);
            fontE.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        public void SB() {
            preview.TB();
        }
        /// <summary>
        /// The first preview is rendered only once the form is on screen, with the drawing mode
        /// taken from the radio button at that moment.
        /// </summary>
        private void OnFormShown(object sender, System.EventArgs e) {
            preview.T = drawGraphicsJ.Checked;
            UpdatePreview();
        }
        private void OnPrintClick(object sender, System.EventArgs e) {
            // Reloads the margin boxes from pageSettings before reading the other controls. Once
            // the constructor has attached the handlers, any value that changes here also fires
            // OnMarginChanged.
            UpdateMarginBoxes();
            preview.RB(((drawGraphicsJ.Checked) ? ImageType.DrawGraphics : ImageType.DrawPicture), secondOptionBox.Checked, thirdOptionBox.Checked, drawTitleJ.Checked, titleB.Text, footerB.Text, firstOptionBox.Checked, pageSettings);
        }
        private void OnTextKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
            // Enter commits both texts at once. Marking it handled keeps the text box from
            // processing the key further.
            if (e.KeyChar == '\r') {
                e.Handled = true;
                preview.V = titleB.Text;
                preview.AB = footerB.Text;
                UpdatePreview();
            }
        }
        private void OnTitleFontClick(object sender, System.EventArgs e) {
            if (System.Windows.Forms.DialogResult.OK == fontDialog.ShowDialog()) {
                // A clone is stored, so the preview keeps this font even if the dialog's Font
                // changes on a later use.
                preview.BB = ((System.Drawing.Font)(fontDialog.Font.Clone()));
                UpdatePreview();
            }
        }
        private void OnFooterFontClick(object sender, System.EventArgs e) {
            if (System.Windows.Forms.DialogResult.OK == fontDialog.ShowDialog()) {
                preview.CB = ((System.Drawing.Font)(fontDialog.Font.Clone()));
                UpdatePreview();
            }
        }
        private void OnOrientationChanged(object sender, System.EventArgs e) {
            pageSettings.Landscape = landscapeF.Checked;
            // Orientation, option and drawing-mode changes set K before updating. Text, font and
            // margin changes update without it.
            preview.K = true;
            UpdatePreview();
        }
        /// <summary>
        /// Box values are millimetres and Margins are hundredths of an inch, so the value is
        /// divided by 0.254 and truncated. For example, 25 mm gives 98.4, which is stored as 98.
        /// The box positioned at the top of the group (bottomD) drives Margins.Top, and topD,
        /// placed lower, drives Margins.Bottom.
        /// </summary>
        private void OnMarginChanged(object sender, System.EventArgs e) {
            if (sender == topD) {
                pageSettings.Margins.Bottom = ((int)((topD.Value / new decimal(254, 0, 0, false, 3))));
            } else if (sender == leftD) {
                pageSettings.Margins.Left = ((int)((leftD.Value / new decimal(254, 0, 0, false, 3))));
            } else if (sender == rightD) {
                pageSettings.Margins.Right = ((int)((rightD.Value / new decimal(254, 0, 0, false, 3))));
            } else if (sender == bottomD) {
                pageSettings.Margins.Top = ((int)((bottomD.Value / new decimal(254, 0, 0, false, 3))));
            }
            UpdatePreview();
        }
        private void OnFirstOptionChanged(object sender, System.EventArgs e) {
            preview.P = firstOptionBox.Checked;
            preview.K = true;
            UpdatePreview();
        }
        private void OnSecondOptionChanged(object sender, System.EventArgs e) {
            preview.L = secondOptionBox.Checked;
            preview.K = true;
            UpdatePreview();
        }
        private void OnThirdOptionChanged(object sender, System.EventArgs e) {
            preview.M = thirdOptionBox.Checked;
            preview.K = true;
            UpdatePreview();
        }
        private void OnDrawTitleChanged(object sender, System.EventArgs e) {
            preview.O = drawTitleJ.Checked;
            preview.K = true;
            UpdatePreview();
        }
        private void OnRefreshClick(object sender, System.EventArgs e) {
            preview.K = true;
            UpdatePreview();
        }
        private void OnPageSetupClick(object sender, System.EventArgs e) {
            // The dialog edits clones, so pressing Cancel leaves the form's page and printer
            // settings untouched.
            pageSetupD = new System.Windows.Forms.PageSetupDialog();
            pageSetupD.PageSettings = ((System.Drawing.Printing.PageSettings)(this.pageSettings.Clone()));
            pageSetupD.PrinterSettings = ((System.Drawing.Printing.PrinterSettings)(printDocument.PrinterSettings.Clone()));
            pageSetupD.EnableMetric = true;
            if (System.Windows.Forms.DialogResult.OK == pageSetupD.ShowDialog()) {
                // pageSettings is replaced by a new object here, so the one given to MF's
                // constructor is no longer the one this form edits. UpdatePreview and OnPrintClick
                // therefore pass the current instance explicitly.
                this.pageSettings = ((System.Drawing.Printing.PageSettings)(pageSetupD.PageSettings.Clone()));
                printDocument.PrinterSettings = ((System.Drawing.Printing.PrinterSettings)(pageSetupD.PrinterSettings.Clone()));
                // Setting these radio buttons raises OnOrientationChanged, which applies Landscape
                // to the new pageSettings and refreshes the preview.
                landscapeF.Checked = this.pageSettings.Landscape;
                portraitF.Checked = !this.pageSettings.Landscape;
                printerBox.SelectedItem = printDocument.PrinterSettings.PrinterName;
                UpdateMarginBoxes();
                UpdatePreview();
            }
        }
        private void OnPrinterChanged(object sender, System.EventArgs e) {
            printDocument.PrinterSettings.PrinterName = printerBox.SelectedItem.ToString();
        }
        private void UpdatePreview() {
            preview.WB(this.pageSettings);
        }
        /// <summary>
        /// Converts hundredths of an inch to millimetres by multiplying by 0.254. For example, a
        /// margin of 100 shows as 25.4. The top/bottom pairing mirrors OnMarginChanged.
        /// </summary>
        private void UpdateMarginBoxes() {
            topD.Value = (decimal)this.pageSettings.Margins.Bottom * new decimal(254, 0, 0, false, 3);
            leftD.Value = (decimal)this.pageSettings.Margins.Left * new decimal(254, 0, 0, false, 3);
            rightD.Value = (decimal)this.pageSettings.Margins.Right * new decimal(254, 0, 0, false, 3);
            bottomD.Value = (decimal)this.pageSettings.Margins.Top * new decimal(254, 0, 0, false, 3);
        }
        private void OnDrawGraphicsChanged(object sender, System.EventArgs e) {
            preview.T = drawGraphicsJ.Checked;
            preview.K = true;
            UpdatePreview();
        }
        /// <summary>
        /// This and OnDrawGraphicsChanged both fire when the pair switches, and both leave T equal
        /// to drawGraphicsJ.Checked.
        /// </summary>
        private void OnDrawPictureChanged(object sender, System.EventArgs e) {
            preview.T = !drawPictureJ.Checked;
            preview.K = true;
            UpdatePreview();
        }
        /// <summary>
        /// Leaving either text box pushes both texts, so an edit to one is never applied without
        /// the other's current value.
        /// </summary>
        private void OnTitleLeave(object sender, System.EventArgs e) {
            preview.V = titleB.Text;
            preview.AB = footerB.Text;
            UpdatePreview();
        }
        private void OnFooterLeave(object sender, System.EventArgs e) {
            preview.V = titleB.Text;
            preview.AB = footerB.Text;
            UpdatePreview();
        }
    }
}
