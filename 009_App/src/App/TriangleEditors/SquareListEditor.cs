using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors
{
    /// <summary>
    /// Table of square components: one SquareEditor row per component, kept in step with SquareComponents.
    /// </summary>
    [ToolboxItem(false)]
    internal class SquareListEditor : ComponentListEditor<SquareComponent>
    {
        public delegate void SquareListChangedHandler(SquareListEditor sender, List<SquareComponent> listSquareComponents);

        /// <summary>
        /// Raised after a row is added or removed and on any edit in a row; not raised by LoadSquareComponents.
        /// </summary>
        public event SquareListChangedHandler SquareListChanged;

        public SquareListEditor()
            : base("Square Wave Settings:", new[] { "Enabled", "Amplitude", "Offset", "Frequency", "Time delay (ms)", "Symmetry" })
        {
        }

        /// <summary>
        /// The live list: each entry is the object edited by one row.
        /// </summary>
        public List<SquareComponent> SquareComponents
        {
            get { return Components; }
        }

        /// <summary>
        /// Replaces every row with a copy of each given component.
        /// </summary>
        public void LoadSquareComponents(List<SquareComponent> listSquareComponents)
        {
            LoadComponents(listSquareComponents);
        }

        protected override Control NewRow()
        {
            return new SquareEditor();
        }

        protected override SquareComponent Attach(Control control, SquareComponent source)
        {
            SquareEditor row = (SquareEditor)control;
            if (source != null)
            {
                row.Square = new SquareComponent(source);
                row.LoadFromSquare();
            }
            row.SquareChanged += sender => OnListChanged();
            row.RemoveRequested += RemoveRow;
            return row.Square;
        }

        protected override SquareComponent EditedBy(Control row)
        {
            return ((SquareEditor)row).Square;
        }

        protected override void OnListChanged()
        {
            if (SquareListChanged != null)
                SquareListChanged(this, Components);
        }
    }

    /// <summary>
    /// One row of the square table: enabled, amplitude, offset, frequency, delay (ms) and symmetry, written into
    /// Square on every change.
    /// </summary>
    [ToolboxItem(false)]
    internal class SquareEditor : UserControl
    {
        private bool disableEvents;
        private CheckBox checkEnable;
        private NumericUpDown numAmplitude, numOffset, numFreq, numDelayMs, numSymmetry;
        private Button buttonDelete;

        internal SquareComponent Square = new SquareComponent();

        internal delegate void SquareChangedHandler(object sender);
        internal event SquareChangedHandler SquareChanged;

        internal delegate void RemoveRequestedHandler(object sender);
        internal event RemoveRequestedHandler RemoveRequested;

        public SquareEditor()
        {
            SuspendLayout();
            checkEnable = new CheckBox { Checked = true, AutoSize = true, Location = new Point(23, 2), Size = new Size(15, 14) };
            numAmplitude = NewNumber(64, 2, 0, 10);
            numOffset = NewNumber(174, 2, -10000000, 0);
            numFreq = NewNumber(284, 3, 0.001m, 10);
            numDelayMs = NewNumber(394, 2, -10000000, 0);
            numSymmetry = NewNumber(504, 2, 0, 0.5m);
            numSymmetry.Maximum = 1;
            numSymmetry.Increment = 0.05m;
            buttonDelete = new Button { Text = "-", Location = new Point(614, 0), Size = new Size(37, 20) };
            checkEnable.CheckedChanged += (s, e) => Changed();
            buttonDelete.Click += (s, e) => { if (RemoveRequested != null) RemoveRequested(this); };
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.AddRange(new Control[] { checkEnable, numAmplitude, numOffset, numFreq, numDelayMs, numSymmetry, buttonDelete });
            Margin = new Padding(0);
            Size = new Size(660, 20);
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
            if (disableEvents)
                return;
            Square.m_bEnabled = checkEnable.Checked;
            Square.m_dAmplitude = (double)numAmplitude.Value;
            Square.m_dOffset = (double)numOffset.Value;
            Square.m_dFrequency = (double)numFreq.Value;
            Square.m_dDelayMs = (double)numDelayMs.Value;
            Square.m_dSymmetry = (double)numSymmetry.Value;
            if (SquareChanged != null)
                SquareChanged(this);
        }

        internal void LoadFromSquare()
        {
            disableEvents = true;
            checkEnable.Checked = Square.m_bEnabled;
            numAmplitude.Value = (decimal)Square.m_dAmplitude;
            numOffset.Value = (decimal)Square.m_dOffset;
            numFreq.Value = (decimal)Square.m_dFrequency;
            numDelayMs.Value = (decimal)Square.m_dDelayMs;
            numSymmetry.Value = Math.Min(1m, (decimal)Square.m_dSymmetry);
            disableEvents = false;
        }
    }
}
