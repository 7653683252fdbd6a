/*
 * Keeps a list of amplitude sine sweep components in step with a vertical stack of row panels, one
 * panel per component. The Add button and SetComponents each create a panel, hook its SweepChanged
 * and ApplyRequested events to this control, and append the panel's component to sweepComponents.
 * As a result, the list order follows the order in which the panels were added. ArrangeRows then
 * lays the panels out from top to bottom. Adding, removing or changing a row raises ListChanged
 * with the whole list, while SetComponents replaces everything without raising it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Arction.SignalTools;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors { [ToolboxItem(false)] 
internal class AmplitudeSweepListControl : UserControl {
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Panel _panelRowsContainer;
	private System.Windows.Forms.Panel _panelHeader;
	private System.Windows.Forms.Label _labelRemove;
	private System.Windows.Forms.Label _labelAmplitude;
	private System.Windows.Forms.Label _labelFrequency;
	private System.Windows.Forms.Label _labelDurationMs;
	private System.Windows.Forms.Label _labelOffset;
	private System.Windows.Forms.Panel _panelBodyContainer;
	private System.Windows.Forms.Button _buttonAdd;
	private System.Windows.Forms.Panel _panelProperties;
	private System.Windows.Forms.Label _labelSweeps;
	private System.Windows.Forms.Label _labelAlwaysHighFrequency;


	/// <summary>
	/// Handlers receive the sending control and the same list instance that Components returns.
	/// </summary>
	public delegate void AmplitudeListChangedHandler(AmplitudeSweepListControl sender, List<AmplitudeSineSweepComponent> listAmplitudeSineSweeps);
	private event AmplitudeListChangedHandler listChanged;
	/// <summary>
	/// Event that is fired, when a sweep component has been added, changed or removed on this control.
	/// Argument is the amplitude sweep list.
	/// </summary>
	public event AmplitudeListChangedHandler ListChanged {
		add {
			// Subscribers are combined into the private listChanged field, which stays null until
			// the first subscription; that is why every raise below checks it for null first.
			listChanged = (AmplitudeListChangedHandler)System.Delegate.Combine(listChanged, value);
		}
		remove {
			listChanged = (AmplitudeListChangedHandler)System.Delegate.Remove(listChanged, value);
		}
	}

	/// <summary>
	/// Holds the components in the same order as their panels in _panelRowsContainer, and the add
	/// and remove handlers change both together.
	/// </summary>
	private List<AmplitudeSineSweepComponent> sweepComponents = new List<AmplitudeSineSweepComponent>();
	/// <summary>
	/// Gets list of defined amplitude sine sweeps.
	/// </summary>
	public List<AmplitudeSineSweepComponent> Components {
		// Returns the live list rather than a copy, so a caller's changes to it are seen by this
		// control and by later ListChanged handlers.
		get { return sweepComponents; }
	}



	/// <summary>
	/// Creates control of amplitude sine sweep.
	/// </summary>
	public AmplitudeSweepListControl()
	{
		InitializeComponent();
	}

	private void _buttonAdd_Click(object sender, EventArgs e) {
		// The entry appended to the list is the object this panel holds in sweepComponent, so the
		// list and the row refer to the same component.
		AmplitudeSweepPanel q = new AmplitudeSweepPanel();
		q.Parent = _panelRowsContainer;
		_panelRowsContainer.Controls.Add(q);
		q.SweepChanged += new AmplitudeSweepPanel.SweepChangedHandler(Row_SweepChanged);
		// ApplyRequested from the panel is handled by Row_RemoveRequested, which takes the row out
		// of the panel and the list.
		q.ApplyRequested += new AmplitudeSweepPanel.ApplyRequestedHandler(Row_RemoveRequested);
		this.sweepComponents.Add(q.sweepComponent);

		// Repositions the rows so the new panel sits below the existing ones instead of at its
		// default location.
		ArrangeRows();

		//Update sweeps
		if (listChanged != null)
			listChanged(this, this.sweepComponents);
	}

	/// <summary>
	/// The sender must be the panel itself, because it is cast both to Control and to
	/// AmplitudeSweepPanel; List.Remove drops the first matching entry and leaves the list
	/// unchanged if there is none.
	/// </summary>
	void Row_RemoveRequested(object sender) {
		this._panelRowsContainer.Controls.Remove((Control)sender);
		this.sweepComponents.Remove(((AmplitudeSweepPanel)sender).sweepComponent);

		ArrangeRows();

		//Update sweeps
		if (listChanged != null)
			listChanged(this, this.sweepComponents);
	}

	/// <summary>
	/// The changed component argument is ignored, and subscribers are always given the whole list.
	/// </summary>
	void Row_SweepChanged(object sender, AmplitudeSineSweepComponent component) {
		if (listChanged != null)
			listChanged(this, this.sweepComponents);
	}

	/// <summary>
	/// Stacks the rows by summing heights in Controls order; for example, three rows 20 pixels high
	/// land at y = 0, 20 and 40.
	/// </summary>
	void ArrangeRows() {
		int i = 0;
		foreach (Control co in _panelRowsContainer.Controls) {
			co.Location = new Point(0, i);
			i += co.Height;
		}
	}

	/// <summary>
	/// Sets amplitude sweeps that are going to be viusalized. 
	/// </summary>
	/// <param name="amplitudeSineSweepComponentList">List of amplitude sine sweeps.</param>
	public void SetComponents(List<AmplitudeSineSweepComponent> amplitudeSineSweepComponentList) {
		// Both the list and the panels are emptied first, so afterwards the control holds only the
		// components passed in.
		sweepComponents.Clear();
		_panelRowsContainer.Controls.Clear();
		AmplitudeSweepPanel q;
		AmplitudeSineSweepComponent tempAmplitudeSineSweepComponent;
		foreach (AmplitudeSineSweepComponent iAmplitudeSineSweepComponent in amplitudeSineSweepComponentList) {
			q = new AmplitudeSweepPanel();
			q.Parent = _panelRowsContainer;
			_panelRowsContainer.Controls.Add(q);
			// Each row gets a new component built from the input entry, and that new object is the
			// one stored in sweepComponents in place of the caller's.
			tempAmplitudeSineSweepComponent = new AmplitudeSineSweepComponent(iAmplitudeSineSweepComponent);
			q.sweepComponent = tempAmplitudeSineSweepComponent;
			// Must come after the assignment above so the panel reads the component just set.
			q.PullValuesFromComponent();

			q.SweepChanged += new AmplitudeSweepPanel.SweepChangedHandler(Row_SweepChanged);
			q.ApplyRequested += new AmplitudeSweepPanel.ApplyRequestedHandler(Row_RemoveRequested);

			sweepComponents.Add(tempAmplitudeSineSweepComponent);
		}

		// No ListChanged is raised here; only add, remove and row changes raise it.
		ArrangeRows();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing) {
		// Disposes the designer container only when called through Dispose(), not from
		// finalization.
		if (disposing && (this.components != null)) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AmplitudeSweepListControl));
		this._panelRowsContainer = new System.Windows.Forms.Panel();
		this._panelHeader = new System.Windows.Forms.Panel();
		this._labelRemove = new System.Windows.Forms.Label();
		this._labelAmplitude = new System.Windows.Forms.Label();
		this._labelFrequency = new System.Windows.Forms.Label();
		this._labelDurationMs = new System.Windows.Forms.Label();
		this._labelOffset = new System.Windows.Forms.Label();
		this._panelBodyContainer = new System.Windows.Forms.Panel();
		this._buttonAdd = new System.Windows.Forms.Button();
		this._panelProperties = new System.Windows.Forms.Panel();
		this._labelSweeps = new System.Windows.Forms.Label();
		this._labelAlwaysHighFrequency = new System.Windows.Forms.Label();
		this._panelHeader.SuspendLayout();
		this._panelBodyContainer.SuspendLayout();
		this._panelProperties.SuspendLayout();
		this.SuspendLayout();
		// 
		// _panelRowsContainer
		// 
		this._panelRowsContainer.AutoScroll = true;
		this._panelRowsContainer.AutoSize = true;
		this._panelRowsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
		this._panelRowsContainer.Location = new System.Drawing.Point(0, 21);
		this._panelRowsContainer.Name = "_panelRowsContainer";
		this._panelRowsContainer.Size = new System.Drawing.Size(782, 151);
		this._panelRowsContainer.TabIndex = 7;
		// 
		// _panelHeader
		// 
		this._panelHeader.Controls.Add(this._labelAlwaysHighFrequency);
		this._panelHeader.Controls.Add(this._labelRemove);
		this._panelHeader.Controls.Add(this._labelAmplitude);
		this._panelHeader.Controls.Add(this._labelFrequency);
		this._panelHeader.Controls.Add(this._labelDurationMs);
		this._panelHeader.Controls.Add(this._labelOffset);
		this._panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
		this._panelHeader.Location = new System.Drawing.Point(0, 0);
		this._panelHeader.Name = "_panelHeader";
		this._panelHeader.Size = new System.Drawing.Size(782, 21);
		this._panelHeader.TabIndex = 6;
		// 
		// _labelRemove
		// 
		this._labelRemove.AutoSize = true;
		this._labelRemove.Location = new System.Drawing.Point(3, 3);
		this._labelRemove.Name = "_labelRemove";
		this._labelRemove.Size = new System.Drawing.Size(46, 13);
		this._labelRemove.TabIndex = 1;
		this._labelRemove.Text = "Remove";
		// 
		// _labelAmplitude
		// 
		this._labelAmplitude.AutoSize = true;
		this._labelAmplitude.Location = new System.Drawing.Point(64, 3);
		this._labelAmplitude.Name = "_labelAmplitude";
		this._labelAmplitude.Size = new System.Drawing.Size(79, 13);
		this._labelAmplitude.TabIndex = 5;
		this._labelAmplitude.Text = "Amplitude (V)";
		// 
		// _labelFrequency
		// 
		this._labelFrequency.AutoSize = true;
		this._labelFrequency.Location = new System.Drawing.Point(174, 3);
		this._labelFrequency.Name = "_labelFrequency";
		this._labelFrequency.Size = new System.Drawing.Size(92, 13);
		this._labelFrequency.TabIndex = 2;
		this._labelFrequency.Text = "Frequency (MHz)";
		// 
		// _labelDurationMs
		// 
		this._labelDurationMs.AutoSize = true;
		this._labelDurationMs.Location = new System.Drawing.Point(284, 3);
		this._labelDurationMs.Name = "_labelDurationMs";
		this._labelDurationMs.Size = new System.Drawing.Size(81, 13);
		this._labelDurationMs.TabIndex = 4;
		this._labelDurationMs.Text = "Duration (ms)";
		// 
		// _labelOffset
		// 
		this._labelOffset.AutoSize = true;
		this._labelOffset.Location = new System.Drawing.Point(504, 3);
		this._labelOffset.Name = "_labelOffset";
		this._labelOffset.Size = new System.Drawing.Size(51, 13);
		this._labelOffset.TabIndex = 3;
		this._labelOffset.Text = "Offset (V)";
		// 
		// _panelBodyContainer
		// 
		this._panelBodyContainer.AutoScroll = true;
		this._panelBodyContainer.Controls.Add(this._panelRowsContainer);
		this._panelBodyContainer.Controls.Add(this._panelHeader);
		this._panelBodyContainer.Dock = System.Windows.Forms.DockStyle.Fill;
		this._panelBodyContainer.Location = new System.Drawing.Point(0, 23);
		this._panelBodyContainer.Name = "_panelBodyContainer";
		this._panelBodyContainer.Size = new System.Drawing.Size(782, 172);
		this._panelBodyContainer.TabIndex = 7;
		// 
		// _buttonAdd
		// 
		this._buttonAdd.Image = ((System.Drawing.Image)(resources.GetObject("_buttonAdd.Image")));
		this._buttonAdd.Location = new System.Drawing.Point(195, 0);
		this._buttonAdd.Name = "_buttonAdd";
		this._buttonAdd.Size = new System.Drawing.Size(35, 20);
		this._buttonAdd.TabIndex = 2;
		this._buttonAdd.UseVisualStyleBackColor = true;
		this._buttonAdd.Click += new System.EventHandler(this._buttonAdd_Click);
		// 
		// _panelProperties
		// 
		this._panelProperties.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this._panelProperties.Controls.Add(this._buttonAdd);
		this._panelProperties.Controls.Add(this._labelSweeps);
		this._panelProperties.Dock = System.Windows.Forms.DockStyle.Top;
		this._panelProperties.Location = new System.Drawing.Point(0, 0);
		this._panelProperties.Name = "_panelProperties";
		this._panelProperties.Size = new System.Drawing.Size(782, 23);
		this._panelProperties.TabIndex = 6;
		// 
		// _labelSweeps
		// 
		this._labelSweeps.AutoSize = true;
		this._labelSweeps.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
		this._labelSweeps.Location = new System.Drawing.Point(3, 5);
		this._labelSweeps.Name = "_labelSweeps";
		this._labelSweeps.Size = new System.Drawing.Size(174, 13);
		this._labelSweeps.TabIndex = 1;
		this._labelSweeps.Text = @"Voltage sweep components:";
		// 
		// _labelAlwaysHighFrequency
		// 
		this._labelAlwaysHighFrequency.AutoSize = true;
		this._labelAlwaysHighFrequency.Location = new System.Drawing.Point(394, 3);
		this._labelAlwaysHighFrequency.Name = "_labelAlwaysHighFrequency";
		this._labelAlwaysHighFrequency.Size = new System.Drawing.Size(69, 13);
		this._labelAlwaysHighFrequency.TabIndex = 6;
		this._labelAlwaysHighFrequency.Text = "High freq?";
		// 
		// AmplitudeSweepListControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this._panelBodyContainer);
		this.Controls.Add(this._panelProperties);
		this.Name = "AmplitudeSineSweepComponentListVisualizer";
		this.Size = new System.Drawing.Size(782, 195);
		this._panelHeader.ResumeLayout(false);
		this._panelHeader.PerformLayout();
		this._panelBodyContainer.ResumeLayout(false);
		this._panelBodyContainer.PerformLayout();
		this._panelProperties.ResumeLayout(false);
		this._panelProperties.PerformLayout();
		this.ResumeLayout(false);

	}
}
}
