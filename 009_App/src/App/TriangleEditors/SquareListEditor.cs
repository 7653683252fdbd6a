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
    internal class SquareListEditor : UserControl
    {
        public delegate void SquareListChangedHandler(SquareListEditor sender, List<SquareComponent> listSquareComponents);

        /// <summary>
        /// Raised after a row is added or removed and on any edit in a row; not raised by LoadSquareComponents.
        /// </summary>
        public event SquareListChangedHandler SquareListChanged;

        private List<SquareComponent> m_listSquareComponents = new List<SquareComponent>();
        private Panel m_panelTop;
        private Button m_buttonAdd;
        private Label m_labelTitle;
        private Panel m_panelScroll;

        /// <summary>
        /// The live list: each entry is the object edited by one row.
        /// </summary>
        public List<SquareComponent> SquareComponents
        {
            get { return m_listSquareComponents; }
        }

        public SquareListEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces every row with a copy of each given component.
        /// </summary>
        public void LoadSquareComponents(List<SquareComponent> listSquareComponents)
        {
            m_listSquareComponents.Clear();
            m_panelScroll.Controls.Clear();

            foreach (SquareComponent square in listSquareComponents)
            {
                SquareEditor row = new SquareEditor();
                m_panelScroll.Controls.Add(row);
                row.Square = new SquareComponent(square);
                row.LoadFromSquare();
                row.SquareChanged += HandleRowChanged;
                row.RemoveRequested += HandleRowRemoved;
                m_listSquareComponents.Add(row.Square);
            }
            UpdateControlPositions();
        }

        private void m_buttonAdd_Click(object sender, EventArgs e)
        {
            SquareEditor row = new SquareEditor();
            m_panelScroll.Controls.Add(row);
            row.SquareChanged += HandleRowChanged;
            row.RemoveRequested += HandleRowRemoved;
            m_listSquareComponents.Add(row.Square);
            UpdateControlPositions();

            if (SquareListChanged != null)
                SquareListChanged(this, m_listSquareComponents);
        }

        private void HandleRowRemoved(object sender)
        {
            m_panelScroll.Controls.Remove((Control)sender);
            m_listSquareComponents.Remove(((SquareEditor)sender).Square);
            UpdateControlPositions();

            if (SquareListChanged != null)
                SquareListChanged(this, m_listSquareComponents);
        }

        private void HandleRowChanged(object sender)
        {
            if (SquareListChanged != null)
                SquareListChanged(this, m_listSquareComponents);
        }

        private void UpdateControlPositions()
        {
            int y = 0;
            foreach (Control ctrl in m_panelScroll.Controls)
            {
                ctrl.Location = new Point(0, y);
                y += ctrl.Height;
            }
        }

        private void InitializeComponent()
        {
            this.m_panelTop = new Panel();
            this.m_buttonAdd = new Button();
            this.m_labelTitle = new Label();
            this.m_panelScroll = new Panel();
            this.m_panelTop.SuspendLayout();
            this.SuspendLayout();
            this.m_panelTop.BorderStyle = BorderStyle.FixedSingle;
            this.m_panelTop.Controls.Add(this.m_buttonAdd);
            this.m_panelTop.Controls.Add(this.m_labelTitle);
            this.m_panelTop.Dock = DockStyle.Top;
            this.m_panelTop.Size = new Size(652, 23);
            this.m_buttonAdd.Location = new Point(153, 0);
            this.m_buttonAdd.Size = new Size(35, 20);
            this.m_buttonAdd.Text = "+";
            this.m_buttonAdd.Click += new EventHandler(this.m_buttonAdd_Click);
            this.m_labelTitle.AutoSize = true;
            this.m_labelTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.m_labelTitle.Location = new Point(3, 5);
            this.m_labelTitle.Text = "Square Wave Settings:";
            this.m_panelScroll.AutoScroll = true;
            this.m_panelScroll.Dock = DockStyle.Fill;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            Panel columnHeaders = new Panel { Dock = DockStyle.Top, Height = 21 };
            string[] headers = { "Enabled", "Amplitude", "Offset", "Frequency", "Time delay (ms)", "Symmetry" };
            for (int i = 0; i < headers.Length; i++)
                columnHeaders.Controls.Add(new Label { AutoSize = true, Location = new Point(i == 0 ? 3 : 61 + 110 * (i - 1), 3), Text = headers[i] });
            this.Controls.Add(this.m_panelScroll);
            this.Controls.Add(columnHeaders);
            this.Controls.Add(this.m_panelTop);
            this.Margin = new Padding(0);
            this.Size = new Size(652, 227);
            this.m_panelTop.ResumeLayout(false);
            this.m_panelTop.PerformLayout();
            this.ResumeLayout(false);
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
