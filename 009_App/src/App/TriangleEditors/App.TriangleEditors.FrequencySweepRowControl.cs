/*
 * Edits one frequency sine sweep component through a check box and five numeric boxes that map
 * one-to-one onto Component's fields. A user edit copies every control value into Component and
 * raises ValueChanged, and the remove button raises RemoveRequested with the row as sender.
 * LoadFromComponent works the other way, setting updatingControls so its own writes do not echo
 * back as user edits.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Arction.SignalTools;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors { [ToolboxItem(false)] 
internal class FrequencySweepRowControl : UserControl {
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button _buttonRemove;
	private System.Windows.Forms.NumericUpDown _numericUpDownDurationMs;
	private System.Windows.Forms.NumericUpDown _numericUpDownFrequency;
	private System.Windows.Forms.NumericUpDown _numericUpDownOffset;
	private System.Windows.Forms.NumericUpDown _numericUpDownAmplitude;
	private System.Windows.Forms.CheckBox _checkBoxEnabled;
	private System.Windows.Forms.NumericUpDown _numericUpDownFrequencyTo;

	/// <summary>
	/// Starts as a fresh component; an owner that replaces it must then call LoadFromComponent so
	/// the controls show the new values.
	/// </summary>
	internal FrequencySineSweepComponent Component = new FrequencySineSweepComponent();
	/// <summary>
	/// True only while LoadFromComponent is writing to the controls; both change handlers skip
	/// their work while it is set.
	/// </summary>
	private bool updatingControls;



	public FrequencySweepRowControl()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Copies all six values whichever control changed, converting each decimal to double.
	/// </summary>
	void UpdateComponentFromControls() {
		Component.m_bEnabled = _checkBoxEnabled.Checked;
		Component.m_dAmplitude = (double)_numericUpDownAmplitude.Value;
		Component.m_dOffset = (double)_numericUpDownOffset.Value;
		Component.m_dFrequencyFrom = (double)_numericUpDownFrequency.Value;
		Component.m_dFrequencyTo = (double)_numericUpDownFrequencyTo.Value;
		Component.m_dDurationMs = (double)_numericUpDownDurationMs.Value;
	}

	/// <summary>
	/// Shared by all five numeric boxes.
	/// </summary>
	private void NumericUpDown_ValueChanged(object sender, EventArgs e) {
		if (!this.updatingControls) {
			UpdateComponentFromControls();
			if (valueChanged != null)
				valueChanged(this, this.Component);
		}
	}

	private void _checkBoxEnabled_CheckedChanged(object sender, EventArgs e) {
		if (!this.updatingControls) {
			UpdateComponentFromControls();
			if (valueChanged != null)
				valueChanged(this, this.Component);
		}
	}

	internal delegate void FrequencyRowChangedHandler(object sender, FrequencySineSweepComponent sineComponent);
	private event FrequencyRowChangedHandler valueChanged;
	internal event FrequencyRowChangedHandler ValueChanged {
		add {
			valueChanged = (FrequencyRowChangedHandler)System.Delegate.Combine(valueChanged, value);
		}
		remove {
			valueChanged = (FrequencyRowChangedHandler)System.Delegate.Remove(valueChanged, value);
		}
	}

	internal delegate void FrequencyRowRemovedHandler(object sender);
	private event FrequencyRowRemovedHandler removeRequested;
	internal event FrequencyRowRemovedHandler RemoveRequested {
		add {
			removeRequested = (FrequencyRowRemovedHandler)System.Delegate.Combine(removeRequested, value);
		}
		remove {
			removeRequested = (FrequencyRowRemovedHandler)System.Delegate.Remove(removeRequested, value);
		}
	}

	/// <summary>
	/// The row does not remove itself; the subscriber decides what removal means.
	/// </summary>
	private void _buttonRemove_Click(object sender, EventArgs e) {
		if (removeRequested != null)
			removeRequested(this);
	}

	internal void LoadFromComponent() {
		// Without this flag, each assignment would raise a change event that copies the controls
		// back into Component before later fields were loaded. For example, setting the check box
		// first would overwrite Component's amplitude with the box's old value.
		updatingControls = true;
		_checkBoxEnabled.Checked = Component.m_bEnabled;
		// NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum and Maximum; only
		// the offset box sets a negative Minimum, so a negative amplitude, frequency or duration
		// throws here.
		_numericUpDownAmplitude.Value = (decimal)Component.m_dAmplitude;
		_numericUpDownOffset.Value = (decimal)Component.m_dOffset;
		_numericUpDownFrequency.Value = (decimal)Component.m_dFrequencyFrom;
		_numericUpDownFrequencyTo.Value = (decimal)Component.m_dFrequencyTo;
		_numericUpDownDurationMs.Value = (decimal)Component.m_dDurationMs;
		updatingControls = false;
	}

	protected override void Dispose(bool disposing) {
		if (disposing && (this.components != null)) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Sets each box's range, decimal places and start value and wires every change to the handlers
	/// above; these start values are what the row shows until a component is loaded.
	/// </summary>
	private void InitializeComponent() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrequencySweepRowControl));
		this._buttonRemove = new System.Windows.Forms.Button();
		this._numericUpDownDurationMs = new System.Windows.Forms.NumericUpDown();
		this._numericUpDownFrequency = new System.Windows.Forms.NumericUpDown();
		this._numericUpDownOffset = new System.Windows.Forms.NumericUpDown();
		this._numericUpDownAmplitude = new System.Windows.Forms.NumericUpDown();
		this._checkBoxEnabled = new System.Windows.Forms.CheckBox();
		this._numericUpDownFrequencyTo = new System.Windows.Forms.NumericUpDown();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownDurationMs)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownFrequency)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownOffset)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownAmplitude)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownFrequencyTo)).BeginInit();
		this.SuspendLayout();
		// 
		// _buttonRemove
		// 
		this._buttonRemove.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
		this._buttonRemove.Image = ((System.Drawing.Image)(resources.GetObject("_buttonRemove.Image")));
		this._buttonRemove.Location = new System.Drawing.Point(618, 0);
		this._buttonRemove.Name = "_buttonRemove";
		this._buttonRemove.Size = new System.Drawing.Size(37, 20);
		this._buttonRemove.TabIndex = 11;
		this._buttonRemove.UseVisualStyleBackColor = true;
		this._buttonRemove.Click += new System.EventHandler(this._buttonRemove_Click);
		// 
		// _numericUpDownDurationMs
		// 
		this._numericUpDownDurationMs.DecimalPlaces = 2;
		this._numericUpDownDurationMs.Location = new System.Drawing.Point(394, 0);
		this._numericUpDownDurationMs.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
		this._numericUpDownDurationMs.Name = "_numericUpDownDurationMs";
		this._numericUpDownDurationMs.Size = new System.Drawing.Size(104, 20);
		this._numericUpDownDurationMs.TabIndex = 10;
		this._numericUpDownDurationMs.Value = new decimal(new int[] {
            5000,
            0,
            0,
            0});
		this._numericUpDownDurationMs.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
		// 
		// _numericUpDownFrequency
		// 
		this._numericUpDownFrequency.DecimalPlaces = 3;
		this._numericUpDownFrequency.Location = new System.Drawing.Point(174, 0);
		this._numericUpDownFrequency.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
		this._numericUpDownFrequency.Name = "_numericUpDownFrequency";
		this._numericUpDownFrequency.Size = new System.Drawing.Size(104, 20);
		this._numericUpDownFrequency.TabIndex = 9;
		this._numericUpDownFrequency.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
		// 
		// _numericUpDownOffset
		// 
		this._numericUpDownOffset.DecimalPlaces = 2;
		this._numericUpDownOffset.Location = new System.Drawing.Point(504, 0);
		this._numericUpDownOffset.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
		this._numericUpDownOffset.Minimum = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
		this._numericUpDownOffset.Name = "_numericUpDownOffset";
		this._numericUpDownOffset.Size = new System.Drawing.Size(104, 20);
		this._numericUpDownOffset.TabIndex = 8;
		this._numericUpDownOffset.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
		// 
		// _numericUpDownAmplitude
		// 
		this._numericUpDownAmplitude.DecimalPlaces = 2;
		this._numericUpDownAmplitude.Location = new System.Drawing.Point(64, 0);
		this._numericUpDownAmplitude.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
		this._numericUpDownAmplitude.Name = "_numericUpDownAmplitude";
		this._numericUpDownAmplitude.Size = new System.Drawing.Size(104, 20);
		this._numericUpDownAmplitude.TabIndex = 7;
		this._numericUpDownAmplitude.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
		this._numericUpDownAmplitude.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
		// 
		// _checkBoxEnabled
		// 
		this._checkBoxEnabled.AutoSize = true;
		this._checkBoxEnabled.Checked = true;
		this._checkBoxEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
		this._checkBoxEnabled.Location = new System.Drawing.Point(23, 2);
		this._checkBoxEnabled.Name = "_checkBoxEnabled";
		this._checkBoxEnabled.Size = new System.Drawing.Size(15, 14);
		this._checkBoxEnabled.TabIndex = 6;
		this._checkBoxEnabled.UseVisualStyleBackColor = true;
		this._checkBoxEnabled.CheckedChanged += new System.EventHandler(this._checkBoxEnabled_CheckedChanged);
		// 
		// _numericUpDownFrequencyTo
		// 
		this._numericUpDownFrequencyTo.DecimalPlaces = 3;
		this._numericUpDownFrequencyTo.Location = new System.Drawing.Point(284, 0);
		this._numericUpDownFrequencyTo.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
		this._numericUpDownFrequencyTo.Name = "_numericUpDownFrequencyTo";
		this._numericUpDownFrequencyTo.Size = new System.Drawing.Size(104, 20);
		this._numericUpDownFrequencyTo.TabIndex = 12;
		this._numericUpDownFrequencyTo.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
		this._numericUpDownFrequencyTo.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
		// 
		// FrequencySweepRowControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this._numericUpDownFrequencyTo);
		this.Controls.Add(this._buttonRemove);
		this.Controls.Add(this._numericUpDownDurationMs);
		this.Controls.Add(this._numericUpDownFrequency);
		this.Controls.Add(this._numericUpDownOffset);
		this.Controls.Add(this._numericUpDownAmplitude);
		this.Controls.Add(this._checkBoxEnabled);
		this.Name = "AmplitudeSineSweepComponentVisualizer";
		this.Size = new System.Drawing.Size(678, 20);
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownDurationMs)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownFrequency)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownOffset)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownAmplitude)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownFrequencyTo)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();

	}
}
}
