using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors
{
    /// <summary>
    /// Table of sine components: one SineComponentEditor row per component, kept in step with SineComponents.
    /// </summary>
    [ToolboxItem(false)]
    internal class SineListEditor : UserControl
    {
        public delegate void SineListChangedHandler(SineListEditor sender, List<SineComponent> listSineComponents);

        /// <summary>
        /// Raised after a row is added or removed and on any edit in a row; not raised by LoadSineComponents.
        /// </summary>
        public event SineListChangedHandler SineListChanged;

        private List<SineComponent> m_listSineComponents = new List<SineComponent>();
        private Panel m_panelTop;
        private Button m_buttonAdd;
        private Label m_labelTitle;
        private Panel m_panelScroll;

        /// <summary>
        /// The live list: each entry is the object edited by one row.
        /// </summary>
        public List<SineComponent> SineComponents
        {
            get { return m_listSineComponents; }
        }

        public SineListEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces every row with a copy of each given component.
        /// </summary>
        public void LoadSineComponents(List<SineComponent> listSineComponents)
        {
            m_listSineComponents.Clear();
            m_panelScroll.Controls.Clear();

            foreach (SineComponent sine in listSineComponents)
            {
                SineComponentEditor row = new SineComponentEditor();
                m_panelScroll.Controls.Add(row);
                row.SineSource = new SineComponent(sine);
                row.LoadFromComponent();
                row.SineChanged += HandleRowChanged;
                row.RemoveRequested += HandleRowRemoved;
                m_listSineComponents.Add(row.SineSource);
            }
            UpdateControlPositions();
        }

        private void m_buttonAdd_Click(object sender, EventArgs e)
        {
            SineComponentEditor row = new SineComponentEditor();
            m_panelScroll.Controls.Add(row);
            row.SineChanged += HandleRowChanged;
            row.RemoveRequested += HandleRowRemoved;
            m_listSineComponents.Add(row.SineSource);
            UpdateControlPositions();

            if (SineListChanged != null)
                SineListChanged(this, m_listSineComponents);
        }

        private void HandleRowRemoved(object sender)
        {
            m_panelScroll.Controls.Remove((Control)sender);
            m_listSineComponents.Remove(((SineComponentEditor)sender).SineSource);
            UpdateControlPositions();

            if (SineListChanged != null)
                SineListChanged(this, m_listSineComponents);
        }

        private void HandleRowChanged(object sender, SineComponent sineComponent)
        {
            if (SineListChanged != null)
                SineListChanged(this, m_listSineComponents);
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
            // 
            // m_panelTop
            // 
            this.m_panelTop.BorderStyle = BorderStyle.FixedSingle;
            this.m_panelTop.Controls.Add(this.m_buttonAdd);
            this.m_panelTop.Controls.Add(this.m_labelTitle);
            this.m_panelTop.Dock = DockStyle.Top;
            this.m_panelTop.Size = new Size(652, 23);
            // 
            // m_buttonAdd
            // 
            this.m_buttonAdd.Location = new Point(153, 0);
            this.m_buttonAdd.Size = new Size(35, 20);
            this.m_buttonAdd.Text = "+";
            this.m_buttonAdd.Click += new EventHandler(this.m_buttonAdd_Click);
            // 
            // m_labelTitle
            // 
            this.m_labelTitle.AutoSize = true;
            this.m_labelTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.m_labelTitle.Location = new Point(3, 5);
            this.m_labelTitle.Text = "Sine Wave Settings:";
            // 
            // m_panelScroll
            // 
            this.m_panelScroll.AutoScroll = true;
            this.m_panelScroll.Dock = DockStyle.Fill;
            // 
            // SineListEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            Panel columnHeaders = new Panel { Dock = DockStyle.Top, Height = 21 };
            string[] headers = { "Enabled", "Amplitude", "Offset", "Frequency", "Time delay (ms)" };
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
}
