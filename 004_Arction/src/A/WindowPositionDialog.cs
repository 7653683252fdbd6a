/*
 * Shows a small form with two text boxes whose contents X() and Y() parse into doubles each time
 * they are called, so the values reflect the current text rather than a stored copy. The OK button
 * carries DialogResult.OK, which becomes the result a ShowDialog caller receives.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;


namespace A
{
    internal class WindowPositionDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label m_lblXPos;
        TextBox m_edtX;
        Label m_lblYPos;
        TextBox m_edtY;
        Button m_btnOk;

        public WindowPositionDialog()
        {
            this.InitializeComponent();
        }

        public double X()
        {
            return ParseDouble(m_edtX.Text);
        }

        public double Y()
        {
            return ParseDouble(m_edtY.Text);
        }

        /// <summary>
        /// Allows only a leading sign and a decimal point under the invariant culture, so "-12.5"
        /// gives -12.5, while "1,5", "1e3" or text with spaces fails and yields 0, because TryParse
        /// sets its out value to zero on failure.
        /// </summary>
        private static double ParseDouble(String text)
        {
            double value = 0;
            try
            {
                double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);
            }
            catch(ArgumentException ) { }
            return value;
        }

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
            this.m_lblXPos = new System.Windows.Forms.Label();
            this.m_edtX = new System.Windows.Forms.TextBox();
            this.m_lblYPos = new System.Windows.Forms.Label();
            this.m_edtY = new System.Windows.Forms.TextBox();

            this.m_btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.m_lblXPos.AutoSize = true;
            this.m_lblXPos.Location = new System.Drawing.Point(9, 9);
            this.m_lblXPos.Name = "label1";
            this.m_lblXPos.Size = new System.Drawing.Size(123, 13);
            this.m_lblXPos.TabIndex = 0;
            this.m_lblXPos.Text = Arction.LightningChartUltimate.Tools.TI.B(30918);
            // 
            // textBox1
            // 
            this.m_edtX.Location = new System.Drawing.Point(12, 25);
            this.m_edtX.MaxLength = 20;
            this.m_edtX.Name = "textBox1";
            this.m_edtX.Size = new System.Drawing.Size(100, 20);
            this.m_edtX.TabIndex = 1;

            // 
            // label2
            // 
            this.m_lblYPos.AutoSize = true;
            this.m_lblYPos.Location = new System.Drawing.Point(9, 58);
            this.m_lblYPos.Name = "label2";
            this.m_lblYPos.Size = new System.Drawing.Size(114, 13);
            this.m_lblYPos.TabIndex = 2;
            this.m_lblYPos.Text = Arction.LightningChartUltimate.Tools.TI.B(31002);
            // 
            // textBox2
            // 
            this.m_edtY.Location = new System.Drawing.Point(12, 74);
            this.m_edtY.MaxLength = 20;
            this.m_edtY.Name = "textBox2";
            this.m_edtY.Size = new System.Drawing.Size(100, 20);
            this.m_edtY.TabIndex = 3;
            // 
            // button1
            // 
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Location = new System.Drawing.Point(251, 9);
            this.m_btnOk.Name = "button1";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 4;
            this.m_btnOk.Text = Arction.LightningChartUltimate.Tools.TI.B(26201);
            this.m_btnOk.UseVisualStyleBackColor = true;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(338, 110);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_edtY);
            this.Controls.Add(this.m_lblYPos);
            this.Controls.Add(this.m_edtX);
            this.Controls.Add(this.m_lblXPos);
            this.Name = "WindowPos";
            this.ShowIcon = false;
            this.Text = Arction.LightningChartUltimate.Tools.TI.B(31119);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
