using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors
{
    /// <summary>
    /// One row of the amplitude sweep table: enabled, amplitude from, frequency, duration (ms), amplitude to and
    /// offset, written into sweepComponent on every change.
    /// </summary>
    [ToolboxItem(false)]
    internal class AmplitudeSweepPanel : UserControl
    {
        private bool updatingControls;
        private CheckBox checkEnabled;
        private NumericUpDown numAmplitudeFrom, numFrequency, numDurationMs, numAmplitudeTo, numOffset;
        private Button buttonRemove;

        internal AmplitudeSineSweepComponent sweepComponent = new AmplitudeSineSweepComponent();

        internal delegate void SweepChangedHandler(object sender, AmplitudeSineSweepComponent component);
        internal event SweepChangedHandler SweepChanged;

        /// <summary>
        /// Raised by the row's remove button; the owning list removes the row.
        /// </summary>
        internal delegate void ApplyRequestedHandler(object sender);
        internal event ApplyRequestedHandler ApplyRequested;

        public AmplitudeSweepPanel()
        {
            SuspendLayout();
            checkEnabled = new CheckBox { Checked = true, AutoSize = true, Location = new Point(23, 2), Size = new Size(15, 14) };
            numAmplitudeFrom = NewNumber(64, 2, 0, 0);
            numFrequency = NewNumber(174, 3, 0, 10);
            numDurationMs = NewNumber(284, 2, 0, 5000);
            numAmplitudeTo = NewNumber(394, 2, 0, 10);
            numOffset = NewNumber(504, 2, -10000000, 0);
            buttonRemove = new Button { Text = "-", Location = new Point(618, 0), Size = new Size(37, 20) };
            checkEnabled.CheckedChanged += (s, e) => Changed();
            buttonRemove.Click += (s, e) => { if (ApplyRequested != null) ApplyRequested(this); };
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.AddRange(new Control[] { checkEnabled, numAmplitudeFrom, numFrequency, numDurationMs, numAmplitudeTo, numOffset, buttonRemove });
            Size = new Size(678, 20);
            ResumeLayout(false);
        }

        private NumericUpDown NewNumber(int x, int decimals, decimal minimum, decimal value)
        {
            NumericUpDown number = new NumericUpDown { DecimalPlaces = decimals, Location = new Point(x, 0), Size = new Size(104, 20), Maximum = 10000000, Minimum = minimum, Value = value };
            number.ValueChanged += (s, e) => Changed();
            return number;
        }

        private void Changed()
        {
            if (updatingControls)
                return;
            sweepComponent.m_bEnabled = checkEnabled.Checked;
            sweepComponent.m_dAmplitudeFrom = (double)numAmplitudeFrom.Value;
            sweepComponent.m_dFrequency = (double)numFrequency.Value;
            sweepComponent.m_dDurationMs = (double)numDurationMs.Value;
            sweepComponent.m_dAmplitudeTo = (double)numAmplitudeTo.Value;
            sweepComponent.m_dOffset = (double)numOffset.Value;
            if (SweepChanged != null)
                SweepChanged(this, sweepComponent);
        }

        internal void PullValuesFromComponent()
        {
            updatingControls = true;
            checkEnabled.Checked = sweepComponent.m_bEnabled;
            numAmplitudeFrom.Value = (decimal)sweepComponent.m_dAmplitudeFrom;
            numFrequency.Value = (decimal)sweepComponent.m_dFrequency;
            numDurationMs.Value = (decimal)sweepComponent.m_dDurationMs;
            numAmplitudeTo.Value = (decimal)sweepComponent.m_dAmplitudeTo;
            numOffset.Value = (decimal)sweepComponent.m_dOffset;
            updatingControls = false;
        }
    }
}
