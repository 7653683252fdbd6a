using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.TriangleEditors
{
    /// <summary>
    /// Table of components of one kind: a title bar with an add button, column headers and one row per component in
    /// a scrolling panel, kept in step with Components. The derived table makes its rows and raises its own event.
    /// </summary>
    [ToolboxItem(false)]
    internal abstract class ComponentListEditor<TComponent> : UserControl where TComponent : class
    {
        private readonly List<TComponent> m_listComponents = new List<TComponent>();
        private Panel m_panelTop;
        private Button m_buttonAdd;
        private Label m_labelTitle;
        private Panel m_panelScroll;

        protected ComponentListEditor(string title, string[] headers)
        {
            InitializeComponent(title, headers);
        }

        /// <summary>
        /// The live list: each entry is the object edited by one row.
        /// </summary>
        protected List<TComponent> Components
        {
            get { return m_listComponents; }
        }

        protected abstract Control NewRow();

        /// <summary>
        /// Points the new row at a copy of source (when given), subscribes to its edits (OnListChanged) and its remove
        /// request (RemoveRow), and returns the component the row edits.
        /// </summary>
        protected abstract TComponent Attach(Control row, TComponent source);

        protected abstract TComponent EditedBy(Control row);

        /// <summary>
        /// Raised after a row is added or removed and on any edit in a row; not raised by LoadComponents.
        /// </summary>
        protected abstract void OnListChanged();

        /// <summary>
        /// Replaces every row with a copy of each given component.
        /// </summary>
        protected void LoadComponents(List<TComponent> components)
        {
            m_listComponents.Clear();
            m_panelScroll.Controls.Clear();
            foreach (TComponent component in components)
                AddRow(component);
            UpdateControlPositions();
        }

        protected void RemoveRow(object row)
        {
            m_panelScroll.Controls.Remove((Control)row);
            m_listComponents.Remove(EditedBy((Control)row));
            UpdateControlPositions();
            OnListChanged();
        }

        private void AddRow(TComponent source)
        {
            Control row = NewRow();
            m_panelScroll.Controls.Add(row);
            m_listComponents.Add(Attach(row, source));
        }

        private void m_buttonAdd_Click(object sender, EventArgs e)
        {
            AddRow(null);
            UpdateControlPositions();
            OnListChanged();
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

        private void InitializeComponent(string title, string[] headers)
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
            this.m_labelTitle.Text = title;
            this.m_panelScroll.AutoScroll = true;
            this.m_panelScroll.Dock = DockStyle.Fill;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            Panel columnHeaders = new Panel { Dock = DockStyle.Top, Height = 21 };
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
