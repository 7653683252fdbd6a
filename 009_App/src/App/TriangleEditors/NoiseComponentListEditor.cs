/*
 * Hosts a vertical, scrollable stack of NoiseComponentEditor rows and keeps m_listNoiseComponents
 * in step with them. Each row's RandomNoise object is the very instance stored in the list.
 * Because of this, edits made in a row change the list directly and only need a ListChanged
 * notification. Rows come either from the add button, with default components, or from
 * LoadComponents, with copies of the given ones. A row's remove request deletes both the control
 * and its list entry, and after every add or removal UpdateControlPositions restacks the rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Arction.SignalTools;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors
{
    [ToolboxItem(false)]    //Makes sure that this user control is not visible in the VS toolbox.
    internal class NoiseComponentListEditor : UserControl
    {
        private const int m_width = 18;
        #region Public methods ------------------------------------------
        public delegate void ListChangedHandler(NoiseComponentListEditor a_sender, List<RandomNoiseComponent> a_listNoiseComponents);

        #region Public properties ------------------------------------------
        /// <summary>
        /// Returns the internal list itself, the same object passed to ListChanged. Changes made
        /// through it are not reflected in the rows.
        /// </summary>
        public List<RandomNoiseComponent> NoiseComponents
        {
            get { return m_listNoiseComponents; }
        }

        public event ListChangedHandler ListChanged;

        public NoiseComponentListEditor()
        {
            InitializeComponent();
        }
        #endregion
        #endregion

        #region Private fields ------------------------------------------
        private List<RandomNoiseComponent> m_listNoiseComponents = new List<RandomNoiseComponent>();
        private IContainer components = null;
        private Panel m_panelTop;
        private Button m_buttonAddColumn;
        private Label m_labelTitle;
        private Panel m_panelContent;
        private Label m_labelOffset;
        private Label m_labelAmplitude;
        private Label m_labelEnabled;
        private Panel m_panelScroll;
        private Panel m_panelColumnHeaders;
        #endregion

        /// <summary>
        /// Creates a row holding a freshly constructed component and subscribes to its events. It
        /// then appends that component to the list, restacks the rows and raises ListChanged.
        /// </summary>
        private void m_buttonAddColumn_Click(object sender, EventArgs e)
        {
            NoiseComponentEditor randomNoiseComponentEditor = new NoiseComponentEditor();
            randomNoiseComponentEditor.Parent = m_panelScroll;

            m_panelScroll.Controls.Add(randomNoiseComponentEditor);
            randomNoiseComponentEditor.NoiseChanged += HandleRandomNoiseComponentUpdated;
            randomNoiseComponentEditor.RemoveRequested += HandleRandomNoiseComponentDeleted;

            // Stores the row's own instance, not a copy, which lets
            // HandleRandomNoiseComponentUpdated simply re-announce the list.
            RandomNoiseComponent noiseComponent = randomNoiseComponentEditor.RandomNoise;
            m_listNoiseComponents.Add(noiseComponent);

            UpdateControlPositions();

            if (ListChanged != null)
                ListChanged(this, m_listNoiseComponents);
        }

        private void HandleRandomNoiseComponentDeleted(object sender)
        {
            m_panelScroll.Controls.Remove((Control)sender);
            
            // The sender is a NoiseComponentEditor, because only those rows subscribe this private
            // handler.
            RandomNoiseComponent noiseComponent = ((NoiseComponentEditor)sender).RandomNoise;
            m_listNoiseComponents.Remove(noiseComponent);
            // Restacking closes the gap that the removed row leaves behind.
            UpdateControlPositions();

            if (ListChanged != null)
                ListChanged(this, m_listNoiseComponents);
        }
        private void HandleRandomNoiseComponentUpdated(object sender, RandomNoiseComponent a_noiseComp)
        {
            if (ListChanged != null)
                ListChanged(this, m_listNoiseComponents);
        }

        /// <summary>
        /// Lays the controls out from top to bottom in collection order. With rows 20 pixels tall,
        /// three rows land at y = 0, 20 and 40.
        /// </summary>
        private void UpdateControlPositions()
        {
            //Set control positions
            int y = 0;
            foreach (Control ctrl in m_panelScroll.Controls)
            {
                ctrl.Location = new Point(0, y);
                y += ctrl.Height;
            }
        }

        /// <summary>
        /// Replaces every row and list entry with those built from the argument, and raises no
        /// ListChanged.
        /// </summary>
        public void LoadComponents(List<RandomNoiseComponent> a_listNoiseComponents)
        {
            m_listNoiseComponents.Clear();
            m_panelScroll.Controls.Clear();

            foreach (RandomNoiseComponent noiseComp in a_listNoiseComponents)
            {
                NoiseComponentEditor randomNoiseComponentEditor = new NoiseComponentEditor();
                randomNoiseComponentEditor.Parent = m_panelScroll;

                m_panelScroll.Controls.Add(randomNoiseComponentEditor);

                // Copying keeps the caller's objects untouched while the user edits the rows.
                RandomNoiseComponent copyNoiseComp = new RandomNoiseComponent(noiseComp);

                randomNoiseComponentEditor.RandomNoise = copyNoiseComp;

                // The copy must be assigned before this call so that the controls show its values.
                // The handlers are attached afterward.
                randomNoiseComponentEditor.LoadFromComponent();
                randomNoiseComponentEditor.NoiseChanged += HandleRandomNoiseComponentUpdated;
                randomNoiseComponentEditor.RemoveRequested += HandleRandomNoiseComponentDeleted;

                m_listNoiseComponents.Add(copyNoiseComp);
            }

            UpdateControlPositions();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NoiseComponentListEditor));
            this.m_panelTop = new Panel();
            this.m_buttonAddColumn = new Button();
            this.m_labelTitle = new Label();
            this.m_panelContent = new Panel();
            this.m_panelScroll = new Panel();
            this.m_panelColumnHeaders = new Panel();
            this.m_labelEnabled = new Label();
            this.m_labelAmplitude = new Label();
            this.m_labelOffset = new Label();
            this.m_panelTop.SuspendLayout();
            this.m_panelContent.SuspendLayout();
            this.m_panelColumnHeaders.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_panelTop
            // 
            this.m_panelTop.BorderStyle = BorderStyle.FixedSingle;
            this.m_panelTop.Controls.Add(this.m_buttonAddColumn);
            this.m_panelTop.Controls.Add(this.m_labelTitle);
            this.m_panelTop.Dock = DockStyle.Top;
            this.m_panelTop.Location = new Point(0, 0);
            this.m_panelTop.Name = ResourceStrings.B(696);
            this.m_panelTop.Size = new Size(652, 23);
            this.m_panelTop.TabIndex = 2;
            // 
            // m_buttonAddColumn
            // 
            this.m_buttonAddColumn.Image = ((Image)(resources.GetObject(ResourceStrings.B(4478))));
            this.m_buttonAddColumn.Location = new Point(153, 0);
            this.m_buttonAddColumn.Name = ResourceStrings.B(4521);
            this.m_buttonAddColumn.Size = new Size(35, 20);
            this.m_buttonAddColumn.TabIndex = 2;
            this.m_buttonAddColumn.UseVisualStyleBackColor = true;
            this.m_buttonAddColumn.Click += new EventHandler(this.m_buttonAddColumn_Click);
            // 
            // m_labelTitle
            // 
            this.m_labelTitle.AutoSize = true;
            this.m_labelTitle.Font = new Font(ResourceStrings.B(609), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.m_labelTitle.Location = new Point(3, 5);
            this.m_labelTitle.Name = ResourceStrings.B(650);
            this.m_labelTitle.Size = new Size(111, 13);
            this.m_labelTitle.TabIndex = 1;
            this.m_labelTitle.Text = ResourceStrings.B(4552);
            // 
            // m_panelContent
            // 
            this.m_panelContent.AutoScroll = true;
            this.m_panelContent.Controls.Add(this.m_panelScroll);
            this.m_panelContent.Controls.Add(this.m_panelColumnHeaders);
            this.m_panelContent.Dock = DockStyle.Fill;
            this.m_panelContent.Location = new Point(0, 23);
            this.m_panelContent.Name = ResourceStrings.B(3585);
            this.m_panelContent.Size = new Size(652, 80);
            this.m_panelContent.TabIndex = 3;
            // 
            // m_panelScroll
            // 
            this.m_panelScroll.AutoScroll = true;
            this.m_panelScroll.AutoSize = true;
            this.m_panelScroll.Dock = DockStyle.Fill;
            this.m_panelScroll.Location = new Point(0, 21);
            this.m_panelScroll.Name = ResourceStrings.B(3407);
            this.m_panelScroll.Size = new Size(652, 59);
            this.m_panelScroll.TabIndex = 7;
            // 
            // m_panelColumnHeaders
            // 
            this.m_panelColumnHeaders.Controls.Add(this.m_labelEnabled);
            this.m_panelColumnHeaders.Controls.Add(this.m_labelAmplitude);
            this.m_panelColumnHeaders.Controls.Add(this.m_labelOffset);
            this.m_panelColumnHeaders.Dock = DockStyle.Top;
            this.m_panelColumnHeaders.Location = new Point(0, 0);
            this.m_panelColumnHeaders.Name = ResourceStrings.B(549);
            this.m_panelColumnHeaders.Size = new Size(652, 21);
            this.m_panelColumnHeaders.TabIndex = 6;
            // 
            // m_labelEnabled
            // 
            this.m_labelEnabled.AutoSize = true;
            this.m_labelEnabled.Location = new Point(3, 3);
            this.m_labelEnabled.Name = ResourceStrings.B(3426);
            this.m_labelEnabled.Size = new Size(46, 13);
            this.m_labelEnabled.TabIndex = 1;
            this.m_labelEnabled.Text = ResourceStrings.B(73);
            // 
            // m_labelAmplitude
            // 
            this.m_labelAmplitude.AutoSize = true;
            this.m_labelAmplitude.Location = new Point(61, 3);
            this.m_labelAmplitude.Name = ResourceStrings.B(743);
            this.m_labelAmplitude.Size = new Size(69, 13);
            this.m_labelAmplitude.TabIndex = 2;
            this.m_labelAmplitude.Text = ResourceStrings.B(4133);
            // 
            // m_labelOffset
            // 
            this.m_labelOffset.AutoSize = true;
            this.m_labelOffset.Location = new Point(174, 3);
            this.m_labelOffset.Name = ResourceStrings.B(3551);
            this.m_labelOffset.Size = new Size(51, 13);
            this.m_labelOffset.TabIndex = 3;
            this.m_labelOffset.Text = ResourceStrings.B(3564);
            // 
            // NoiseComponentListEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.m_panelContent);
            this.Controls.Add(this.m_panelTop);
            this.Margin = new Padding(0);
            this.Name = ResourceStrings.B(4585);
            this.Size = new Size(652, 103);
            this.m_panelTop.ResumeLayout(false);
            this.m_panelTop.PerformLayout();
            this.m_panelContent.ResumeLayout(false);
            this.m_panelContent.PerformLayout();
            this.m_panelColumnHeaders.ResumeLayout(false);
            this.m_panelColumnHeaders.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
