using System.ComponentModel;
using System.Windows.Forms;

namespace App.TriangleEditors
{
    internal partial class TriangleEditor
    {
        #region Windows Form Designer generated code

        private IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private CheckBox checkEnable;
        private NumericUpDown numAmplitude;
        private NumericUpDown numOffset;
        private NumericUpDown numFreq;
        private NumericUpDown numDelayMs;
        private Button buttonDelete;
        private NumericUpDown numSymmetry;


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TriangleEditor));
            checkEnable = new CheckBox();
            numAmplitude = new NumericUpDown();
            numOffset = new NumericUpDown();
            numFreq = new NumericUpDown();
            numDelayMs = new NumericUpDown();
            buttonDelete = new Button();
            numSymmetry = new NumericUpDown();
            ((ISupportInitialize)numAmplitude).BeginInit();
            ((ISupportInitialize)numOffset).BeginInit();
            ((ISupportInitialize)numFreq).BeginInit();
            ((ISupportInitialize)numDelayMs).BeginInit();
            ((ISupportInitialize)numSymmetry).BeginInit();
            SuspendLayout();
            // 
            // checkEnable
            // 
            checkEnable.AutoSize = true;
            checkEnable.Checked = true;
            checkEnable.CheckState = CheckState.Checked;
            checkEnable.Location = new System.Drawing.Point(23, 2);
            checkEnable.Name = "checkEnable";
            checkEnable.Size = new System.Drawing.Size(15, 14);
            checkEnable.TabIndex = 0;
            checkEnable.UseVisualStyleBackColor = true;
            checkEnable.CheckedChanged += checkEnable_CheckedChanged;
            // 
            // numAmplitude
            // 
            numAmplitude.DecimalPlaces = 2;
            numAmplitude.Location = new System.Drawing.Point(64, 0);
            numAmplitude.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            numAmplitude.Name = "numAmplitude";
            numAmplitude.Size = new System.Drawing.Size(104, 20);
            numAmplitude.TabIndex = 1;
            numAmplitude.Value = new decimal(new int[] { 10, 0, 0, 0 });
            numAmplitude.ValueChanged += new System.EventHandler(numberChanged);
            // 
            // numOffset
            // 
            numOffset.DecimalPlaces = 2;
            numOffset.Location = new System.Drawing.Point(174, 0);
            numOffset.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            numOffset.Minimum = new decimal(new int[] { 10000000, 0, 0, -2147483648 });
            numOffset.Name = "numOffset";
            numOffset.Size = new System.Drawing.Size(104, 20);
            numOffset.TabIndex = 2;
            numOffset.ValueChanged += new System.EventHandler(numberChanged);
            // 
            // numFreq
            // 
            numFreq.DecimalPlaces = 3;
            numFreq.Location = new System.Drawing.Point(284, 0);
            numFreq.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            numFreq.Minimum = new decimal(new int[] { 1, 0, 0, 196608 });
            numFreq.Name = "numFreq";
            numFreq.Size = new System.Drawing.Size(104, 20);
            numFreq.TabIndex = 3;
            numFreq.Value = new decimal(new int[] { 100, 0, 0, 0 });
            numFreq.ValueChanged += new System.EventHandler(numberChanged);
            // 
            // numDelayMs
            // 
            numDelayMs.DecimalPlaces = 2;
            numDelayMs.Location = new System.Drawing.Point(394, 0);
            numDelayMs.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            numDelayMs.Minimum = new decimal(new int[] { 10000000, 0, 0, -2147483648 });
            numDelayMs.Name = "numDelayMs";
            numDelayMs.Size = new System.Drawing.Size(104, 20);
            numDelayMs.TabIndex = 4;
            numDelayMs.ValueChanged += new System.EventHandler(numberChanged);
            // 
            // buttonDelete
            // 
            buttonDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            buttonDelete.Image = (System.Drawing.Image)resources.GetObject("buttonDelete.Image");
            buttonDelete.Location = new System.Drawing.Point(614, 0);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new System.Drawing.Size(37, 20);
            buttonDelete.TabIndex = 5;
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += new System.EventHandler(buttonDelete_Click);
            // 
            // numSymmetry
            // 
            numSymmetry.DecimalPlaces = 2;
            numSymmetry.Increment = new decimal(new int[] { 5, 0, 0, 131072 });
            numSymmetry.Location = new System.Drawing.Point(504, 0);
            numSymmetry.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            numSymmetry.Name = "numSymmetry";
            numSymmetry.Size = new System.Drawing.Size(104, 20);
            numSymmetry.TabIndex = 6;
            numSymmetry.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            numSymmetry.ValueChanged += new System.EventHandler(numberChanged);
            // 
            // TriangleEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(numSymmetry);
            Controls.Add(buttonDelete);
            Controls.Add(numDelayMs);
            Controls.Add(numFreq);
            Controls.Add(numOffset);
            Controls.Add(numAmplitude);
            Controls.Add(checkEnable);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "TriangleEditor";
            Size = new System.Drawing.Size(660, 20);
            ((ISupportInitialize)numAmplitude).EndInit();
            ((ISupportInitialize)numOffset).EndInit();
            ((ISupportInitialize)numFreq).EndInit();
            ((ISupportInitialize)numDelayMs).EndInit();
            ((ISupportInitialize)numSymmetry).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
