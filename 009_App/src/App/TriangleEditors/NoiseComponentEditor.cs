/*
 * A one-row WinForms editor for a single RandomNoiseComponent, with an enabled checkbox, amplitude
 * and offset spin boxes, and a remove button. Edits go from the controls through UpdateProperties
 * into the RandomNoise object and are then announced through NoiseChanged. LoadFromComponent works
 * the other way, filling the controls from that object while m_skipEventHandling keeps the
 * handlers quiet.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Arction.SignalTools;
using Arction.WPF.SignalTools;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;

namespace App.TriangleEditors
{
    [ToolboxItem(false)]    //Makes sure that this user control is not visible in the VS toolbox.
    internal class NoiseComponentEditor : UserControl
    {
        #region Private fields ------------------------------------------
        
        /// <summary>
        /// This flag is true only inside LoadFromComponent, so that filling the controls from code
        /// does not run UpdateProperties or raise NoiseChanged.
        /// </summary>
        private bool m_skipEventHandling;
        private IContainer components = null;
        private CheckBox checkBox1;
        private NumericUpDown m_numericUpDownAmplitude;
        private NumericUpDown m_numericUpDownOffset;
        private Button button1;
        #endregion

        #region Public fields ------------------------------------------

        /// <summary>
        /// The object is edited in place. An owner that assigns a different instance must then call
        /// LoadFromComponent so that the controls show its values.
        /// </summary>
        internal RandomNoiseComponent RandomNoise = new RandomNoiseComponent();
        #endregion

        public NoiseComponentEditor()
        {
            InitializeComponent();
        }

        private void UpdateProperties()
        {
            RandomNoise.m_bEnabled = checkBox1.Checked;
            RandomNoise.m_dAmplitude = (double)m_numericUpDownAmplitude.Value; 
            RandomNoise.m_dOffset = (double)m_numericUpDownOffset.Value;
        }

        /// <summary>
        /// Both value handlers do identical work. That is why the checkbox is wired to the offset
        /// handler and the offset box to this one.
        /// </summary>
        private void m_numericUpDownAmplitude_ValueChanged(object sender, EventArgs e)
        {
            if (m_skipEventHandling) return;

            UpdateProperties();
            // Passes the live RandomNoise object rather than a copy, so a subscriber gets the same
            // instance it may already hold in its list.
            if (NoiseChanged != null) NoiseChanged(this, RandomNoise);
        }

        private void m_numericUpDownOffset_ValueChanged(object sender, EventArgs e)
        {
            if (m_skipEventHandling) return;

            UpdateProperties();
            if (NoiseChanged != null) NoiseChanged(this, RandomNoise);
        }

        internal delegate void NoiseChangedHandler(object sender, RandomNoiseComponent a_noiseComp);
        internal event NoiseChangedHandler NoiseChanged;

        internal delegate void RemoveRequestedHandler(object sender);
        internal event RemoveRequestedHandler RemoveRequested;
        /// <summary>
        /// The button only announces the request, and the owner has to take this control off its
        /// parent.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (RemoveRequested != null) RemoveRequested(this);
        }

        internal void LoadFromComponent()
        {
            m_skipEventHandling = true;
            checkBox1.Checked = RandomNoise.m_bEnabled;
            // Each value must lie within its spin box's range, or setting Value throws: amplitude
            // 0 to 10,000,000 and offset -10,000,000 to 10,000,000.
            m_numericUpDownAmplitude.Value = (decimal)RandomNoise.m_dAmplitude;
            m_numericUpDownOffset.Value = (decimal)RandomNoise.m_dOffset;
            m_skipEventHandling = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NoiseComponentEditor));
            this.checkBox1 = new CheckBox();
            this.m_numericUpDownAmplitude = new NumericUpDown();
            this.m_numericUpDownOffset = new NumericUpDown();
            this.button1 = new Button();
            ((ISupportInitialize)(this.m_numericUpDownAmplitude)).BeginInit();
            ((ISupportInitialize)(this.m_numericUpDownOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = CheckState.Checked;
            this.checkBox1.Location = new Point(23, 2);
            this.checkBox1.Name = ResourceStrings.B(3311);
            this.checkBox1.Size = new Size(15, 14);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.m_numericUpDownOffset_ValueChanged);
            // 
            // m_numericUpDownAmplitude
            // 
            this.m_numericUpDownAmplitude.DecimalPlaces = 2;
            this.m_numericUpDownAmplitude.Location = new Point(64, 0);
            this.m_numericUpDownAmplitude.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            this.m_numericUpDownAmplitude.Name = ResourceStrings.B(3939);
            this.m_numericUpDownAmplitude.Size = new Size(104, 20);
            this.m_numericUpDownAmplitude.TabIndex = 1;
            this.m_numericUpDownAmplitude.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numericUpDownAmplitude.ValueChanged += new EventHandler(this.m_numericUpDownAmplitude_ValueChanged);
            // 
            // m_numericUpDownOffset
            // 
            this.m_numericUpDownOffset.DecimalPlaces = 2;
            this.m_numericUpDownOffset.Location = new Point(174, 0);
            this.m_numericUpDownOffset.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            this.m_numericUpDownOffset.Minimum = new decimal(new int[] { 10000000, 0, 0, int.MinValue });
            this.m_numericUpDownOffset.Name = ResourceStrings.B(3227);
            this.m_numericUpDownOffset.Size = new Size(104, 20);
            this.m_numericUpDownOffset.TabIndex = 2;
            this.m_numericUpDownOffset.ValueChanged += new EventHandler(this.m_numericUpDownAmplitude_ValueChanged);
            // 
            // button1
            // 
            this.button1.Font = new Font(ResourceStrings.B(3042), 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.button1.Image = ((Image)(resources.GetObject(ResourceStrings.B(3053))));
            this.button1.Location = new Point(286, 0);
            this.button1.Name = ResourceStrings.B(3096);
            this.button1.Size = new Size(37, 20);
            this.button1.TabIndex = 5;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // NoiseComponentEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.m_numericUpDownOffset);
            this.Controls.Add(this.m_numericUpDownAmplitude);
            this.Controls.Add(this.checkBox1);
            this.Margin = new Padding(0);
            this.Name = ResourceStrings.B(4439);
            this.Size = new Size(328, 20);
            ((ISupportInitialize)(this.m_numericUpDownAmplitude)).EndInit();
            ((ISupportInitialize)(this.m_numericUpDownOffset)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
