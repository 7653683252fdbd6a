/*
 * A one-row WinForms editor for a SineComponent, with an enabled checkbox, spin boxes for
 * amplitude, offset, frequency and delay, and a remove button. Any edit copies all five controls
 * into SineSource through UpdateProperties and raises SineChanged with that same object. The
 * button only raises RemoveRequested. LoadFromComponent fills the controls from SineSource with
 * m_skipEventHandling set, so the load does not come back as change events.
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
    internal class SineComponentEditor : UserControl
    {
        #region Private fields ------------------------------------------
        
        /// <summary>
        /// This flag is set only while LoadFromComponent runs.
        /// </summary>
        private bool m_skipEventHandling;
        private IContainer components = null;
        private CheckBox checkBox1;
        private NumericUpDown m_numericUpDownAmplitude;
        private NumericUpDown m_numericUpDownOffset;
        private NumericUpDown m_numericUpDownFreq;
        private NumericUpDown m_numericUpDownDelay;
        private Button button1;
        #endregion

        #region Public fields ------------------------------------------

        /// <summary>
        /// If you replace this object, do it before calling LoadFromComponent, which reads from
        /// whatever instance is held here.
        /// </summary>
        internal SineComponent SineSource = new SineComponent();
        #endregion

        public SineComponentEditor()
        {
            InitializeComponent();
        }

        private void UpdateProperties()
        {
            SineSource.m_bEnabled = checkBox1.Checked;
            SineSource.m_dAmplitude = (double)m_numericUpDownAmplitude.Value; 
            SineSource.m_dOffset = (double)m_numericUpDownOffset.Value; 
            SineSource.m_dFrequency = (double)m_numericUpDownFreq.Value; 
            SineSource.m_dDelayMs = (double)m_numericUpDownDelay.Value; 
        }

        /// <summary>
        /// The checkbox and every spin box are routed to one of these two identical handlers, so
        /// any edit refreshes all five properties.
        /// </summary>
        private void m_numericUpDownAmplitude_ValueChanged(object sender, EventArgs e)
        {
            if (m_skipEventHandling) return;

            UpdateProperties();
            if (SineChanged != null) SineChanged(this, SineSource);
        }

        private void m_numericUpDownOffset_ValueChanged(object sender, EventArgs e)
        {
            if (m_skipEventHandling) return;

            UpdateProperties();
            if (SineChanged != null) SineChanged(this, SineSource);
        }

        /// <summary>
        /// Handlers receive the live SineSource, not a copy of it.
        /// </summary>
        internal delegate void SineChangedHandler(object sender, SineComponent sineComponent);
        internal event SineChangedHandler SineChanged;

        internal delegate void SineRemoveRequestedHandler(object sender);
        internal event SineRemoveRequestedHandler RemoveRequested;

        /// <summary>
        /// Removal is left to whoever handles RemoveRequested.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (RemoveRequested != null) RemoveRequested(this);
        }

        /// <summary>
        /// Each value must fit its control's range, or setting Value throws: frequency 0.001 to
        /// 10,000,000, amplitude 0 to 10,000,000, and offset and delay -10,000,000 to 10,000,000.
        /// </summary>
        internal void LoadFromComponent()
        {
            m_skipEventHandling = true;
            checkBox1.Checked = SineSource.m_bEnabled;
            m_numericUpDownAmplitude.Value = (decimal)SineSource.m_dAmplitude;
            m_numericUpDownOffset.Value = (decimal)SineSource.m_dOffset;
            m_numericUpDownFreq.Value = (decimal)SineSource.m_dFrequency;
            m_numericUpDownDelay.Value = (decimal)SineSource.m_dDelayMs;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SineComponentEditor));
            this.checkBox1 = new CheckBox();
            this.m_numericUpDownAmplitude = new NumericUpDown();
            this.m_numericUpDownOffset = new NumericUpDown();
            this.m_numericUpDownFreq = new NumericUpDown();
            this.m_numericUpDownDelay = new NumericUpDown();
            this.button1 = new Button();
            ((ISupportInitialize)(this.m_numericUpDownAmplitude)).BeginInit();
            ((ISupportInitialize)(this.m_numericUpDownOffset)).BeginInit();
            ((ISupportInitialize)(this.m_numericUpDownFreq)).BeginInit();
            ((ISupportInitialize)(this.m_numericUpDownDelay)).BeginInit();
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
            // m_numericUpDownFreq
            // 
            this.m_numericUpDownFreq.DecimalPlaces = 3;
            this.m_numericUpDownFreq.Location = new Point(284, 0);
            this.m_numericUpDownFreq.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            this.m_numericUpDownFreq.Minimum = new decimal(new int[] { 1, 0, 0, 196608 });
            this.m_numericUpDownFreq.Name = ResourceStrings.B(3266);
            this.m_numericUpDownFreq.Size = new Size(104, 20);
            this.m_numericUpDownFreq.TabIndex = 3;
            this.m_numericUpDownFreq.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.m_numericUpDownFreq.ValueChanged += new EventHandler(this.m_numericUpDownAmplitude_ValueChanged);
            // 
            // m_numericUpDownDelay
            // 
            this.m_numericUpDownDelay.DecimalPlaces = 2;
            this.m_numericUpDownDelay.Location = new Point(394, 0);
            this.m_numericUpDownDelay.Maximum = new decimal(new int[] { 10000000, 0, 0, 0 });
            this.m_numericUpDownDelay.Minimum = new decimal(new int[] { 10000000, 0, 0, int.MinValue });
            this.m_numericUpDownDelay.Name = ResourceStrings.B(4628);
            this.m_numericUpDownDelay.Size = new Size(104, 20);
            this.m_numericUpDownDelay.TabIndex = 4;
            this.m_numericUpDownDelay.ValueChanged += new EventHandler(this.m_numericUpDownAmplitude_ValueChanged);
            // 
            // button1
            // 
            this.button1.Font = new Font(ResourceStrings.B(3042), 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.button1.Image = ((Image)(resources.GetObject(ResourceStrings.B(3053))));
            this.button1.Location = new Point(504, 0);
            this.button1.Name = ResourceStrings.B(3096);
            this.button1.Size = new Size(37, 20);
            this.button1.TabIndex = 5;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // SineComponentEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.m_numericUpDownDelay);
            this.Controls.Add(this.m_numericUpDownFreq);
            this.Controls.Add(this.m_numericUpDownOffset);
            this.Controls.Add(this.m_numericUpDownAmplitude);
            this.Controls.Add(this.checkBox1);
            this.Margin = new Padding(0);
            this.Name = ResourceStrings.B(4669);
            this.Size = new Size(544, 20);
            ((ISupportInitialize)(this.m_numericUpDownAmplitude)).EndInit();
            ((ISupportInitialize)(this.m_numericUpDownOffset)).EndInit();
            ((ISupportInitialize)(this.m_numericUpDownFreq)).EndInit();
            ((ISupportInitialize)(this.m_numericUpDownDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
