/*
 * Shows a date built from the calling assembly's file version, and a button that answers with one
 * of two message boxes depending on the licensing platform. The constructor runs
 * InitializeComponent first so that label2 exists before its text is replaced. The click handler
 * checks the entry assembly, not the assembly passed to the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using A;

namespace Arction.Licensing
{
    public class FormTrialExtension : Form
    {
        Assembly assembly;
        private IContainer components;
        private Button button1;
        private Label label1;
        private Label label2;
        private Label label3;

        public FormTrialExtension(Assembly callingAssembly)
        {
            InitializeComponent();

            this.assembly = callingAssembly;
            Version ver = callingAssembly.GetName().Version;

            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(callingAssembly.Location);
            // The file version's major, minor and build parts are read as year, month and day. If
            // they do not form a valid calendar date, the DateTime constructor throws
            // ArgumentOutOfRangeException and the form cannot be created.
            ushort yyyy = (ushort)fv.FileMajorPart;
            ushort MM = (ushort)fv.FileMinorPart;
            ushort dd = (ushort)fv.FileBuildPart;

            DateTime buildDate = new DateTime(yyyy, MM, dd);
            // This uses the current culture's short date format.
            this.label2.Text = buildDate.ToShortDateString();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void button1_Click(object sender, EventArgs e)
        {
            Licensing.LicensingPlatform platform = Licensing.LicenseChecker.GetLicensingPlatform(Assembly.GetEntryAssembly());
            // Only the platform whose integer value equals the looked-up constant gets the
            // key-adjustment reminder and an early return; any other value falls through to the
            // thank-you message.
            if ((int)platform == A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7121))
            {
                DialogResult r = MessageBox.Show("Before distributing your application, please adjust the application product key in SILICENSE.cs or embed the trial extension product key with LicenseKeyEmbedder.exe.");
                return;
            }
            DialogResult r1 = MessageBox.Show("Thank you for supporting ARCTION by distributing ARCTION products with the application!");
        }
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormTrialExtension));
            this.button1 = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            SuspendLayout();
            this.button1.Location = new System.Drawing.Point(12, 128);
            this.button1.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9768);
            this.button1.Size = new System.Drawing.Size(460, 34);
            this.button1.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7141);
            this.button1.Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9793);
            this.button1.UseVisualStyleBackColor = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7145) != 0;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.label1.AutoSize = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7149) != 0;
            this.label1.Location = new System.Drawing.Point(12, 88);
            this.label1.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3396);
            this.label1.Size = new System.Drawing.Size(111, 20);
            this.label1.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7169);
            this.label1.Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9834);
            this.label2.AutoSize = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7173) != 0;
            this.label2.BorderStyle = (BorderStyle)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7177);
            this.label2.Font = new Font(cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3498), A.c583c0cad19048044beb7a39043137778.c4bfb0d3578439fcc465fe8c7fb019555(7181), (FontStyle)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7185), (GraphicsUnit)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7189), (byte)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7193));
            this.label2.Location = new System.Drawing.Point(130, 85);
            this.label2.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(10016);
            this.label2.Size = new System.Drawing.Size(91, 23);
            this.label2.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7213);
            this.label2.Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(10016);
            this.label3.AutoSize = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7217) != 0;
            this.label3.Location = new System.Drawing.Point(12, 9);
            this.label3.Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(3539);
            this.label3.Size = new System.Drawing.Size(428, 60);
            this.label3.TabIndex = A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7237);
            this.label3.Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(10035);
            AutoScaleDimensions = new SizeF(A.c583c0cad19048044beb7a39043137778.c4bfb0d3578439fcc465fe8c7fb019555(7241), A.c583c0cad19048044beb7a39043137778.c4bfb0d3578439fcc465fe8c7fb019555(7245));
            AutoScaleMode = (AutoScaleMode)A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7249);
            ClientSize = new Size(A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7253), A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7257));
            Controls.Add(this.label3);
            Controls.Add(this.label2);
            Controls.Add(this.button1);
            Controls.Add(this.label1);
            Icon = (Icon)resources.GetObject(cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(9100));
            Name = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(10140);
            Text = A.cd545e86aaea86072679351f3a5372622.cf9084e829cc9d7770871fc0db3861b9f(10177);
            ResumeLayout(A.c583c0cad19048044beb7a39043137778.c4faea19debfe03ddab66e106bb0154f2(7261) != 0);
            PerformLayout();
        }
    }
}
