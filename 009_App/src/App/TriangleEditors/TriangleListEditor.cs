/*
 * Holds a scrollable stack of TriangleEditor rows and a list of the TriangleComponent objects they
 * edit, in the same order. Adding a row, removing one or editing any row raises ListChanged with
 * that list. SetTriangles rebuilds everything from outside data without raising it. Each list
 * entry is the very object its row writes into, so the list follows edits without being rebuilt.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Arction.SignalTools;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors
{
	[ToolboxItem(false)]
	internal class TriangleListEditor : UserControl
	{
		//=======================================================================
		const int BORDER_X = 18;

		IContainer components;
		System.Windows.Forms.Panel panelHeader;
		System.Windows.Forms.Button buttonAdd;
		System.Windows.Forms.Label labelTitle;
		System.Windows.Forms.Panel panelItems;
		System.Windows.Forms.Panel panelItemsContainer;
		System.Windows.Forms.Label labelFunctionHeader;
		System.Windows.Forms.Label labelFreqHeader;
		System.Windows.Forms.Label labelOffsetHeader;
		System.Windows.Forms.Label labelAmplitudeHeader;
		System.Windows.Forms.Label labelDelayHeader;
		System.Windows.Forms.Panel panel_SymmetryHeader;
		System.Windows.Forms.Panel panel_SymmetryContainer;
		System.Windows.Forms.Label labelSymmetryHeader;

		/// <summary>
		/// Shared with the rows: entry i is the Triangle of the i-th editor in panelItemsContainer,
		/// and Triangles hands out this same list rather than a copy.
		/// </summary>
		List<TriangleComponent> m_triangleListing = new List<TriangleComponent>();
		public List<TriangleComponent> Triangles { get { return m_triangleListing; } }

        //=======================================================================
        public TriangleListEditor()
        {
			InitializeComponent();
		}

		//=======================================================================
		//edit events
		public delegate void ListChangedHandler(TriangleListEditor sender, List<TriangleComponent> listTriangleComponents);
		public event ListChangedHandler ListChanged;

		void buttonAdd_Click(object sender, System.EventArgs e)
		{
			TriangleEditor triangleComponentVCL = new TriangleEditor();
			triangleComponentVCL.Parent = panelItemsContainer;
			panelItemsContainer.Controls.Add(triangleComponentVCL);
			triangleComponentVCL.TriangleChanged += new TriangleEditor.TriangleChangedHandler(TriangleChanged);
			triangleComponentVCL.RemoveRequested += new TriangleEditor.RemoveRequestedHandler(triangleComponentVCL_RemoveComponent);

			m_triangleListing.Add(triangleComponentVCL.Triangle);
			recalcLayout();

			if (ListChanged != null)
				ListChanged(this, m_triangleListing);
		}

		void triangleComponentVCL_RemoveComponent(object sender)
		{
			// Removes both the control and its Triangle, which keeps the list and the panel
			// aligned. recalcLayout then closes the gap: removing the middle one of three 20-pixel
			// rows moves the last row from y=40 to y=20.
			panelItemsContainer.Controls.Remove((TriangleEditor)sender);
			m_triangleListing.Remove(((TriangleEditor)sender).Triangle);
			recalcLayout();

			if (ListChanged != null)
				ListChanged(this, m_triangleListing);
		}

		/// <summary>
		/// The list needs no update here because the row has already changed its shared Triangle;
		/// the list is only announced again to listeners.
		/// </summary>
		void TriangleChanged(object sender, TriangleComponent triangleComponent)
		{
			if (ListChanged != null)
				ListChanged(this, m_triangleListing);
		}

		/// Recalculate the positions of controls
		void recalcLayout()
        {
            // Stacks the rows top to bottom in Controls order, each one starting where the
            // previous one ended. The cast in foreach holds because only TriangleEditor rows are
            // ever added to panelItemsContainer.
            var top = 0;

            foreach (TriangleEditor comp in panelItemsContainer.Controls)
            {
                comp.Location = new Point(0, top);
                top += comp.Height;
            }
        }


        //=======================================================================
        //generic operations
        public void SetTriangles(List<TriangleComponent> listTriangleComponents)
        {
			// Both collections are emptied first so the list and the panel start aligned; an empty
			// input leaves no rows.
			m_triangleListing.Clear();
            panelItemsContainer.Controls.Clear();

            foreach (TriangleComponent item2 in listTriangleComponents)
            {
                var triangleComponentVCL = new TriangleEditor();
                triangleComponentVCL.Parent = panelItemsContainer;
                panelItemsContainer.Controls.Add(triangleComponentVCL);
                // Each row gets a new TriangleComponent built from the input item, assigned before
                // LoadFromTriangle reads it to set the controls. The handlers are attached
                // afterwards, so loading raises no TriangleChanged.
                var newTriangle = new TriangleComponent(item2);
                triangleComponentVCL.Triangle = newTriangle;
                triangleComponentVCL.LoadFromTriangle();
                triangleComponentVCL.TriangleChanged += TriangleChanged;
                triangleComponentVCL.RemoveRequested += triangleComponentVCL_RemoveComponent;
                m_triangleListing.Add(newTriangle);
            }
            recalcLayout();
        }

		//=======================================================================
		#region Windows Form Designer generated code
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

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriangleListEditor));
            this.panelHeader = new System.Windows.Forms.Panel();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelItems = new System.Windows.Forms.Panel();
            this.panelItemsContainer = new System.Windows.Forms.Panel();
            this.panel_SymmetryHeader = new System.Windows.Forms.Panel();
            this.labelSymmetryHeader = new System.Windows.Forms.Label();
            this.labelFunctionHeader = new System.Windows.Forms.Label();
            this.labelFreqHeader = new System.Windows.Forms.Label();
            this.labelOffsetHeader = new System.Windows.Forms.Label();
            this.labelDelayHeader = new System.Windows.Forms.Label();
            this.labelAmplitudeHeader = new System.Windows.Forms.Label();
            this.panelHeader.SuspendLayout();
            this.panelItems.SuspendLayout();
            this.panel_SymmetryHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHeader.Controls.Add(this.buttonAdd);
            this.panelHeader.Controls.Add(this.labelTitle);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(652, 23);
            this.panelHeader.TabIndex = 2;
            // 
            // buttonAdd
            // 
            this.buttonAdd.Image = ((System.Drawing.Image)(resources.GetObject("buttonAdd.Image")));
            this.buttonAdd.Location = new System.Drawing.Point(153, 0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(35, 20);
            this.buttonAdd.TabIndex = 2;
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.labelTitle.Location = new System.Drawing.Point(3, 5);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(125, 13);
            this.labelTitle.TabIndex = 1;
            this.labelTitle.Text = "Triangle Wave Settings:";
            // 
            // panelItems
            // 
            this.panelItems.AutoScroll = true;
            this.panelItems.Controls.Add(this.panelItemsContainer);
            this.panelItems.Controls.Add(this.panel_SymmetryHeader);
            this.panelItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelItems.Location = new System.Drawing.Point(0, 23);
            this.panelItems.Name = "panelItems";
            this.panelItems.Size = new System.Drawing.Size(652, 204);
            this.panelItems.TabIndex = 3;
            // 
            // panelItemsContainer
            // 
            this.panelItemsContainer.AutoScroll = true;
            this.panelItemsContainer.AutoSize = true;
            this.panelItemsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelItemsContainer.Location = new System.Drawing.Point(0, 21);
            this.panelItemsContainer.Name = "panelItemsContainer";
            this.panelItemsContainer.Size = new System.Drawing.Size(652, 183);
            this.panelItemsContainer.TabIndex = 7;
            // 
            // panel_SymmetryHeader
            // 
            this.panel_SymmetryHeader.Controls.Add(this.labelSymmetryHeader);
            this.panel_SymmetryHeader.Controls.Add(this.labelFunctionHeader);
            this.panel_SymmetryHeader.Controls.Add(this.labelFreqHeader);
            this.panel_SymmetryHeader.Controls.Add(this.labelAmplitudeHeader);
            this.panel_SymmetryHeader.Controls.Add(this.labelDelayHeader);
            this.panel_SymmetryHeader.Controls.Add(this.labelOffsetHeader);
            this.panel_SymmetryHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_SymmetryHeader.Location = new System.Drawing.Point(0, 0);
            this.panel_SymmetryHeader.Name = "panel_SymmetryHeader";
            this.panel_SymmetryHeader.Size = new System.Drawing.Size(652, 21);
            this.panel_SymmetryHeader.TabIndex = 6;
            // 
            // labelSymmetryHeader
            // 
            this.labelSymmetryHeader.AutoSize = true;
            this.labelSymmetryHeader.Location = new System.Drawing.Point(504, 3);
            this.labelSymmetryHeader.Name = "labelSymmetryHeader";
            this.labelSymmetryHeader.Size = new System.Drawing.Size(52, 13);
            this.labelSymmetryHeader.TabIndex = 6;
            this.labelSymmetryHeader.Text = "Symmetry";
            // 
            // labelFunctionHeader
            // 
            this.labelFunctionHeader.AutoSize = true;
            this.labelFunctionHeader.Location = new System.Drawing.Point(3, 3);
            this.labelFunctionHeader.Name = "labelFunctionHeader";
            this.labelFunctionHeader.Size = new System.Drawing.Size(46, 13);
            this.labelFunctionHeader.TabIndex = 1;
            this.labelFunctionHeader.Text = "Function";
            // 
            // labelFreqHeader
            // 
            this.labelFreqHeader.AutoSize = true;
            this.labelFreqHeader.Location = new System.Drawing.Point(282, 3);
            this.labelFreqHeader.Name = "labelFreqHeader";
            this.labelFreqHeader.Size = new System.Drawing.Size(56, 13);
            this.labelFreqHeader.TabIndex = 5;
            this.labelFreqHeader.Text = "Frequency";
            // 
            // labelOffsetHeader
            // 
            this.labelOffsetHeader.AutoSize = true;
            this.labelOffsetHeader.Location = new System.Drawing.Point(174, 3);
            this.labelOffsetHeader.Name = "labelOffsetHeader";
            this.labelOffsetHeader.Size = new System.Drawing.Size(51, 13);
            this.labelOffsetHeader.TabIndex = 3;
            this.labelOffsetHeader.Text = "Vertical offset";
            // 
            // labelDelayHeader
            // 
            this.labelDelayHeader.AutoSize = true;
            this.labelDelayHeader.Location = new System.Drawing.Point(393, 3);
            this.labelDelayHeader.Name = "labelDelayHeader";
            this.labelDelayHeader.Size = new System.Drawing.Size(79, 13);
            this.labelDelayHeader.TabIndex = 4;
            this.labelDelayHeader.Text = "Time delay (ms)";
            // 
            // labelAmplitudeHeader
            // 
            this.labelAmplitudeHeader.AutoSize = true;
            this.labelAmplitudeHeader.Location = new System.Drawing.Point(61, 3);
            this.labelAmplitudeHeader.Name = "labelAmplitudeHeader";
            this.labelAmplitudeHeader.Size = new System.Drawing.Size(69, 13);
            this.labelAmplitudeHeader.TabIndex = 2;
            this.labelAmplitudeHeader.Text = "Amplitude";
            // 
            // TriangleListEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panelItems);
            this.Controls.Add(this.panelHeader);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TriangleListEditor";
            this.Size = new System.Drawing.Size(652, 227);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelItems.ResumeLayout(false);
            this.panelItems.PerformLayout();
            this.panel_SymmetryHeader.ResumeLayout(false);
            this.panel_SymmetryHeader.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
