/*
 * A modal Windows Forms dialog lets the user pick which record fields and which records to use for
 * a map layer, then exposes those choices through index and colour getters. The constructor hides
 * the field pickers that the given layer type does not use and picks the description text.
 * SetRecords must then be called to fill the field lists from the first record's names. Changing
 * the name field rebuilds the item list with one entry per record, so item positions and record
 * indices stay aligned. The select-all, filter and invert handlers all check items by those
 * indices, and the getters are read once the dialog closes.
 */
namespace Arction.LightningChartUltimate.Maps.Dialogs {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using Arction.LightningChartUltimate.Maps;
	class MapLayerImportForm : System.Windows.Forms.Form {
		/// <summary>
		/// Applied as the name combo's SelectedIndex in SetRecords, so it must be -1 (nothing
		/// selected) or less than the field count.
		/// </summary>
		private int initialNameFieldIndex = -1;
		/// <summary>
		/// Null until SetRecords runs, and the name-change handler skips its work while it is null
		/// or empty.
		/// </summary>
		private System.Collections.Generic.List<ShapeData.Record> records;
		public MapLayerImportForm(Arction.LightningChartUltimate.Maps.MapLayer.LayerType layerType, string layerName, string layerTypeText, int nameFieldIndex) {
			this.InitializeComponent();
			this.textBoxLayerName.Text = layerName;
			textBoxLayerType.Text = layerTypeText;
			this.initialNameFieldIndex = nameFieldIndex;
			Arction.LightningChartUltimate.Maps.MapLayer.LayerType type = layerType;
			// Hides pickers by layer type: Lake shows only the name field, Road and River also
			// show category, Land also shows title, and City shows all but category. Any other
			// type keeps every picker visible.
			switch (type) {
				case Arction.LightningChartUltimate.Maps.MapLayer.LayerType.City: {
					this.labelCategoryField.Visible = false;
					this.comboBoxCategoryField.Visible = false;
					break;
				}
				case Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Road:
				case Arction.LightningChartUltimate.Maps.MapLayer.LayerType.River: {
					this.labelValueField.Visible = false;
					this.comboBoxValueField.Visible = false;
					this.labelTitleField.Visible = false;
					this.comboBoxTitleField.Visible = false;
					break;
				}
				case Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Lake: {
					this.labelValueField.Visible = false;
					this.comboBoxValueField.Visible = false;
					this.labelTitleField.Visible = false;
					this.comboBoxTitleField.Visible = false;
					this.labelCategoryField.Visible = false;
					this.comboBoxCategoryField.Visible = false;
					break;
				}
				case Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Land: {
					this.labelCategoryField.Visible = false;
					this.comboBoxCategoryField.Visible = false;
					this.labelValueField.Visible = false;
					this.comboBoxValueField.Visible = false;
					break;
				}
			}
			// Three cases set the description and value tooltip: Land or Lake, the enum member
			// whose value is 0, and every other type.
			if (layerType == Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Land || layerType == Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Lake) {
				this.textBoxDescription.Text = StringTable.Get(27685);
				this.toolTip.SetToolTip(this.comboBoxValueField, StringTable.Get(28333));
			}
			else if ((int)layerType == 0) {
				this.textBoxDescription.Text = StringTable.Get(28398);
				this.toolTip.SetToolTip(this.comboBoxValueField, StringTable.Get(28742));
			}
			else {
				this.textBoxDescription.Text = StringTable.Get(28809);
				this.toolTip.SetToolTip(this.comboBoxValueField, StringTable.Get(29147));
			}
			// One ColorDialog serves all three colour buttons, so these four custom colours are
			// offered to each of them.
			this.colorDialog.CustomColors = new int[] {
				9225926,
				5811115,
				16744448,
				12615680
			};
		}
		/// <summary>
		/// Field names come only from records[0], so every record is expected to list its fields in
		/// that same order. The title, value and category combos get a leading "none" entry, so
		/// combo item i+1 stands for field i. With an empty list, nothing is filled.
		/// </summary>
		internal void SetRecords(System.Collections.Generic.List<ShapeData.Record> records) {
			this.records = records;
			if (0 < records.Count) {
				System.Collections.Generic.List<string> fieldNames = new System.Collections.Generic.List<string>();
				fieldNames.AddRange(records[0].Names);
				object[] items = new object[fieldNames.Count];
				int index;
				for (index = 0; index < fieldNames.Count; index++) {
					items[index] = fieldNames[index];
				}
				this.checkedListBoxFields.Items.AddRange(items);
				this.comboBoxNameField.Items.AddRange(items);
				this.comboBoxNameField.SelectedIndex = this.initialNameFieldIndex;
				string noneItem = StringTable.Get(26131);
				this.comboBoxTitleField.Items.Add(noneItem);
				this.comboBoxTitleField.Items.AddRange(items);
				this.comboBoxTitleField.SelectedIndex = -1;
				this.comboBoxValueField.Items.Add(noneItem);
				this.comboBoxValueField.Items.AddRange(items);
				this.comboBoxValueField.SelectedIndex = -1;
				this.comboBoxCategoryField.Items.Add(noneItem);
				this.comboBoxCategoryField.Items.AddRange(items);
				this.comboBoxCategoryField.SelectedIndex = -1;
			}
			// Setting SelectedIndex to an unchanged -1 raises no change event, so this call makes
			// sure the item list is built. When the event did fire, the list is just rebuilt once
			// more.
			this.comboBoxNameField_SelectedIndexChanged(null, null);
		}
		/// <summary>
		/// The name combo has no "none" entry, so its index is the field index directly. It returns
		/// -1 when nothing is selected.
		/// </summary>
		internal int GetNameFieldIndex() {
			return this.comboBoxNameField.SelectedIndex;
		}
		/// <summary>
		/// The result is shifted down by one for the "none" entry. For example, "none" at index 0
		/// gives -1, the item at index 3 gives field 2, and no selection also gives -1.
		/// </summary>
		internal int GetTitleFieldIndex() {
			if (this.comboBoxTitleField.SelectedItem != null) {
				return this.comboBoxTitleField.SelectedIndex - 1;
			}
			return -1;
		}
		internal int GetValueFieldIndex() {
			if (this.comboBoxValueField.SelectedItem != null) {
				return this.comboBoxValueField.SelectedIndex - 1;
			}
			return -1;
		}
		/// <summary>
		/// Positions in the field list match field positions in records[0].Names, because both come
		/// from the same items array.
		/// </summary>
		internal System.Collections.Generic.List<int> GetSelectedFieldIndices() {
			System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
			foreach (int index in this.checkedListBoxFields.CheckedIndices) {
				indices.Add(index);
			}
			return indices;
		}
		/// <summary>
		/// Item positions equal record indices, so this returns the indices of the chosen records
		/// in ascending order.
		/// </summary>
		internal System.Collections.Generic.List<int> GetCheckedItemIndices() {
			System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>(this.checkedListBoxItems.CheckedIndices.Count);
			for (int count = this.checkedListBoxItems.Items.Count, index = 0; index < count; index++) {
				if (this.checkedListBoxItems.GetItemChecked(index)) {
					indices.Add(index);
				}
			}
			return indices;
		}
		/// <summary>
		/// Only the matching click handler changes this colour, and only when its dialog ends with
		/// OK. Otherwise the button's initial back colour is returned.
		/// </summary>
		internal int GetColor1() {
			return this.buttonColor1.BackColor.ToArgb();
		}
		internal int GetColor2() {
			return this.buttonColor2.BackColor.ToArgb();
		}
		internal int GetColor3() {
			return this.buttonColor3.BackColor.ToArgb();
		}
		internal int GetCategoryFieldIndex() {
			if (this.comboBoxCategoryField.SelectedItem != null) {
				return this.comboBoxCategoryField.SelectedIndex - 1;
			}
			return -1;
		}
		/// <summary>
		/// Flag for the select-all toggle. It is reset to false whenever the item list is rebuilt.
		/// </summary>
		private bool allSelected = false;
		/// <summary>
		/// Takes the first field in records[0] whose name matches the chosen text, then reads that
		/// field from each record in order. Item k therefore comes from record k. Without records,
		/// a selection or a match, the handler returns and the current list is kept.
		/// </summary>
		private void comboBoxNameField_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (this.records != null && 0 < this.records.Count) {
				if (this.comboBoxNameField.SelectedItem == null) {
					return;
				}
				System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>(this.records.Count);
				string fieldName = this.comboBoxNameField.SelectedItem.ToString();
				int fieldIndex = -1;
				for (int index = 0; index < this.records[0].Names.Count; index++) {
					if (this.records[0].Names[index] == fieldName) {
						fieldIndex = index;
						break;
					}
				}
				if (fieldIndex < 0) {
					return;
				}
				for (int recordIndex = 0; recordIndex < this.records.Count; recordIndex++) {
					names.Add(this.records[recordIndex].Values[fieldIndex]);
				}
				this.checkedListBoxItems.Items.Clear();
				this.checkedListBoxItems.Items.AddRange(names.ToArray());
				this.allSelected = false;
			}
		}
		/// <summary>
		/// The current checks are not read here: a mixed list becomes fully checked or fully
		/// unchecked depending only on the flag.
		/// </summary>
		private void buttonSelectAll_Click(object sender, System.EventArgs e) {
			for (int index = 0; index < this.checkedListBoxItems.Items.Count; index++) {
				this.checkedListBoxItems.SetItemChecked(index, !this.allSelected);
			}
			this.allSelected = !this.allSelected;
		}
		/// <summary>
		/// A record is checked when its value in the chosen field is among the selected values, or,
		/// with Invert set, when it is not. Checks are only ever added, so earlier checks remain.
		/// ClearSelected clears the highlight, not the check marks.
		/// </summary>
		private void buttonFilter_Click(object sender, System.EventArgs e) {
			FilterDialog dialog = new FilterDialog();
			dialog.SetRecords(this.records);
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				System.Collections.Generic.List<string> values = dialog.GetSelectedValues();
				string field = dialog.GetSelectedField();
				this.listBoxFilter.Items.Clear();
				int index;
				for (index = 0; index < values.Count; index++) {
					this.listBoxFilter.Items.Add(field + StringTable.Get(26138) + values[index] + StringTable.Get(26147));
				}
				this.checkedListBoxItems.ClearSelected();
				bool invert = this.checkBoxInvert.Checked;
				// Item index is used as the record index, which relies on the one-item-per-record
				// rule kept by the name-change handler.
				for (int recordIndex = 0; recordIndex < this.checkedListBoxItems.Items.Count; recordIndex++) {
					int fieldIndex;
					foreach (string value in values) {
						for (fieldIndex = 0; fieldIndex < this.records[recordIndex].Names.Count; fieldIndex++) {
							// The inverted test ignores the loop's current value and asks whether
							// the field value appears anywhere in values.
							if (!invert) {
								if (this.records[recordIndex].Names[fieldIndex] == field && this.records[recordIndex].Values[fieldIndex] == value) {
									this.checkedListBoxItems.SetItemChecked(recordIndex, true);
								}
							}
							else if (this.records[recordIndex].Names[fieldIndex] == field && !values.Contains(this.records[recordIndex].Values[fieldIndex])) {
								this.checkedListBoxItems.SetItemChecked(recordIndex, true);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Flips every check mark each time the box changes, so toggling it twice restores the
		/// original checks.
		/// </summary>
		private void checkBoxInvert_CheckedChanged(object sender, System.EventArgs e) {
			for (int index = 0; index < this.checkedListBoxItems.Items.Count; index++) {
				this.checkedListBoxItems.SetItemChecked(index, !this.checkedListBoxItems.GetItemChecked(index));
			}
		}
		/// <summary>
		/// Cancel keeps the previous colour, which GetColor1 then reports.
		/// </summary>
		private void buttonColor1_Click(object sender, System.EventArgs e) {
			if (this.colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				this.buttonColor1.BackColor = this.colorDialog.Color;
			}
		}
		private void buttonColor2_Click(object sender, System.EventArgs e) {
			if (this.colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				this.buttonColor2.BackColor = this.colorDialog.Color;
			}
		}
		private void buttonColor3_Click(object sender, System.EventArgs e) {
			if (this.colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				this.buttonColor3.BackColor = this.colorDialog.Color;
			}
		}
		/// <summary>
		/// The components container owns the tooltip, so disposing it releases the tooltip as well.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// buttonOk carries DialogResult.OK, so clicking it closes the modal dialog with that
		/// result. The colour buttons and their labels start hidden, and all captions and control
		/// names are looked up through StringTable.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.labelNameField = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.comboBoxNameField = new System.Windows.Forms.ComboBox();
			this.checkedListBoxItems = new System.Windows.Forms.CheckedListBox();
			this.buttonSelectAll = new System.Windows.Forms.Button();
			this.checkedListBoxFields = new System.Windows.Forms.CheckedListBox();
			this.labelTitleField = new System.Windows.Forms.Label();
			this.comboBoxTitleField = new System.Windows.Forms.ComboBox();
			this.comboBoxValueField = new System.Windows.Forms.ComboBox();
			this.labelValueField = new System.Windows.Forms.Label();
			this.groupBoxItems = new System.Windows.Forms.GroupBox();
			this.checkBoxInvert = new System.Windows.Forms.CheckBox();
			this.buttonFilter = new System.Windows.Forms.Button();
			this.listBoxFilter = new System.Windows.Forms.ListBox();
			this.labelFilter = new System.Windows.Forms.Label();
			this.groupBoxFields = new System.Windows.Forms.GroupBox();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.labelLayerName = new System.Windows.Forms.Label();
			this.textBoxLayerName = new System.Windows.Forms.TextBox();
			this.labelLayerType = new System.Windows.Forms.Label();
			this.textBoxLayerType = new System.Windows.Forms.TextBox();
			this.labelColors = new System.Windows.Forms.Label();
			this.buttonColor1 = new System.Windows.Forms.Button();
			this.buttonColor2 = new System.Windows.Forms.Button();
			this.labelColor3 = new System.Windows.Forms.Label();
			this.buttonColor3 = new System.Windows.Forms.Button();
			this.labelCategoryField = new System.Windows.Forms.Label();
			this.comboBoxCategoryField = new System.Windows.Forms.ComboBox();
			this.groupBoxItems.SuspendLayout();
			this.groupBoxFields.SuspendLayout();
			this.SuspendLayout();
			this.labelNameField.AutoSize = true;
			this.labelNameField.Location = new System.Drawing.Point(8, 37);
			this.labelNameField.Name = StringTable.Get(26150);
			this.labelNameField.Size = new System.Drawing.Size(57, 13);
			this.labelNameField.TabIndex = 0;
			this.labelNameField.Text = StringTable.Get(26163);
			this.buttonOk.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(575, 28);
			this.buttonOk.Name = StringTable.Get(26184);
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 9;
			this.buttonOk.Text = StringTable.Get(26201);
			this.buttonOk.UseVisualStyleBackColor = true;
			this.comboBoxNameField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxNameField.FormattingEnabled = true;
			this.comboBoxNameField.Location = new System.Drawing.Point(11, 54);
			this.comboBoxNameField.Name = StringTable.Get(26206);
			this.comboBoxNameField.Size = new System.Drawing.Size(142, 21);
			this.comboBoxNameField.TabIndex = 1;
			this.comboBoxNameField.SelectedIndexChanged += this.comboBoxNameField_SelectedIndexChanged;
			this.checkedListBoxItems.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
			this.checkedListBoxItems.CheckOnClick = true;
			this.checkedListBoxItems.FormattingEnabled = true;
			this.checkedListBoxItems.Location = new System.Drawing.Point(9, 48);
			this.checkedListBoxItems.Name = StringTable.Get(26249);
			this.checkedListBoxItems.Size = new System.Drawing.Size(159, 229);
			this.checkedListBoxItems.TabIndex = 6;
			this.buttonSelectAll.Location = new System.Drawing.Point(9, 19);
			this.buttonSelectAll.Name = StringTable.Get(26300);
			this.buttonSelectAll.Size = new System.Drawing.Size(75, 23);
			this.buttonSelectAll.TabIndex = 5;
			this.buttonSelectAll.Text = StringTable.Get(26349);
			this.buttonSelectAll.UseVisualStyleBackColor = true;
			this.buttonSelectAll.Click += this.buttonSelectAll_Click;
			this.checkedListBoxFields.CheckOnClick = true;
			this.checkedListBoxFields.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBoxFields.FormattingEnabled = true;
			this.checkedListBoxFields.Location = new System.Drawing.Point(3, 16);
			this.checkedListBoxFields.Name = StringTable.Get(26370);
			this.checkedListBoxFields.Size = new System.Drawing.Size(199, 259);
			this.checkedListBoxFields.TabIndex = 8;
			this.labelTitleField.AutoSize = true;
			this.labelTitleField.Location = new System.Drawing.Point(8, 78);
			this.labelTitleField.Name = StringTable.Get(26423);
			this.labelTitleField.Size = new System.Drawing.Size(79, 13);
			this.labelTitleField.TabIndex = 2;
			this.labelTitleField.Text = StringTable.Get(26464);
			this.comboBoxTitleField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTitleField.FormattingEnabled = true;
			this.comboBoxTitleField.Location = new System.Drawing.Point(11, 95);
			this.comboBoxTitleField.Name = StringTable.Get(26497);
			this.comboBoxTitleField.Size = new System.Drawing.Size(139, 21);
			this.comboBoxTitleField.TabIndex = 3;
			this.comboBoxValueField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxValueField.FormattingEnabled = true;
			this.comboBoxValueField.Location = new System.Drawing.Point(184, 95);
			this.comboBoxValueField.Name = StringTable.Get(26544);
			this.comboBoxValueField.Size = new System.Drawing.Size(121, 21);
			this.comboBoxValueField.TabIndex = 10;
			this.labelValueField.AutoSize = true;
			this.labelValueField.Location = new System.Drawing.Point(181, 79);
			this.labelValueField.Name = StringTable.Get(26593);
			this.labelValueField.Size = new System.Drawing.Size(65, 13);
			this.labelValueField.TabIndex = 11;
			this.labelValueField.Text = StringTable.Get(26636);
			this.groupBoxItems.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
			this.groupBoxItems.Controls.Add(this.checkBoxInvert);
			this.groupBoxItems.Controls.Add(this.buttonFilter);
			this.groupBoxItems.Controls.Add(this.listBoxFilter);
			this.groupBoxItems.Controls.Add(this.labelFilter);
			this.groupBoxItems.Controls.Add(this.buttonSelectAll);
			this.groupBoxItems.Controls.Add(this.checkedListBoxItems);
			this.groupBoxItems.Location = new System.Drawing.Point(8, 124);
			this.groupBoxItems.Name = StringTable.Get(26663);
			this.groupBoxItems.Size = new System.Drawing.Size(431, 279);
			this.groupBoxItems.TabIndex = 12;
			this.groupBoxItems.TabStop = false;
			this.groupBoxItems.Text = StringTable.Get(26714);
			this.checkBoxInvert.AutoSize = true;
			this.checkBoxInvert.Location = new System.Drawing.Point(360, 23);
			this.checkBoxInvert.Name = StringTable.Get(26753);
			this.checkBoxInvert.Size = new System.Drawing.Size(65, 17);
			this.checkBoxInvert.TabIndex = 10;
			this.checkBoxInvert.Text = StringTable.Get(26798);
			this.checkBoxInvert.UseVisualStyleBackColor = true;
			this.checkBoxInvert.CheckedChanged += this.checkBoxInvert_CheckedChanged;
			this.buttonFilter.Location = new System.Drawing.Point(221, 19);
			this.buttonFilter.Name = StringTable.Get(26815);
			this.buttonFilter.Size = new System.Drawing.Size(76, 23);
			this.buttonFilter.TabIndex = 9;
			this.buttonFilter.Text = StringTable.Get(26860);
			this.buttonFilter.UseVisualStyleBackColor = true;
			this.buttonFilter.Click += this.buttonFilter_Click;
			this.listBoxFilter.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.listBoxFilter.FormattingEnabled = true;
			this.listBoxFilter.Location = new System.Drawing.Point(189, 48);
			this.listBoxFilter.Name = StringTable.Get(26879);
			this.listBoxFilter.Size = new System.Drawing.Size(236, 225);
			this.listBoxFilter.TabIndex = 8;
			this.labelFilter.AutoSize = true;
			this.labelFilter.Location = new System.Drawing.Point(186, 24);
			this.labelFilter.Name = StringTable.Get(26934);
			this.labelFilter.Size = new System.Drawing.Size(29, 13);
			this.labelFilter.TabIndex = 7;
			this.labelFilter.Text = StringTable.Get(26947);
			this.groupBoxFields.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.groupBoxFields.Controls.Add(this.checkedListBoxFields);
			this.groupBoxFields.Location = new System.Drawing.Point(445, 124);
			this.groupBoxFields.Name = StringTable.Get(26960);
			this.groupBoxFields.Size = new System.Drawing.Size(205, 279);
			this.groupBoxFields.TabIndex = 13;
			this.groupBoxFields.TabStop = false;
			this.groupBoxFields.Text = StringTable.Get(27001);
			this.textBoxDescription.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.textBoxDescription.Location = new System.Drawing.Point(11, 412);
			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.Name = StringTable.Get(27060);
			this.textBoxDescription.ReadOnly = true;
			this.textBoxDescription.Size = new System.Drawing.Size(639, 37);
			this.textBoxDescription.TabIndex = 14;
			this.labelLayerName.AutoSize = true;
			this.labelLayerName.Location = new System.Drawing.Point(8, 9);
			this.labelLayerName.Name = StringTable.Get(27083);
			this.labelLayerName.Size = new System.Drawing.Size(55, 13);
			this.labelLayerName.TabIndex = 15;
			this.labelLayerName.Text = StringTable.Get(27096);
			this.textBoxLayerName.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxLayerName.Location = new System.Drawing.Point(69, 6);
			this.textBoxLayerName.Name = StringTable.Get(27117);
			this.textBoxLayerName.ReadOnly = true;
			this.textBoxLayerName.Size = new System.Drawing.Size(332, 20);
			this.textBoxLayerName.TabIndex = 16;
			this.labelLayerType.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelLayerType.AutoSize = true;
			this.labelLayerType.Location = new System.Drawing.Point(407, 9);
			this.labelLayerType.Name = StringTable.Get(27148);
			this.labelLayerType.Size = new System.Drawing.Size(65, 13);
			this.labelLayerType.TabIndex = 17;
			this.labelLayerType.Text = StringTable.Get(27161);
			this.textBoxLayerType.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxLayerType.Location = new System.Drawing.Point(472, 6);
			this.textBoxLayerType.Name = StringTable.Get(27184);
			this.textBoxLayerType.ReadOnly = true;
			this.textBoxLayerType.Size = new System.Drawing.Size(92, 20);
			this.textBoxLayerType.TabIndex = 18;
			this.labelColors.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelColors.AutoSize = true;
			this.labelColors.Location = new System.Drawing.Point(407, 34);
			this.labelColors.Name = StringTable.Get(27217);
			this.labelColors.Size = new System.Drawing.Size(59, 13);
			this.labelColors.TabIndex = 19;
			this.labelColors.Text = StringTable.Get(27250);
			this.labelColors.Visible = false;
			this.buttonColor1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonColor1.Location = new System.Drawing.Point(472, 28);
			this.buttonColor1.Name = StringTable.Get(27273);
			this.buttonColor1.Size = new System.Drawing.Size(32, 23);
			this.buttonColor1.TabIndex = 20;
			this.buttonColor1.UseVisualStyleBackColor = true;
			this.buttonColor1.Visible = false;
			this.buttonColor1.Click += this.buttonColor1_Click;
			this.buttonColor2.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonColor2.Location = new System.Drawing.Point(504, 28);
			this.buttonColor2.Name = StringTable.Get(27306);
			this.buttonColor2.Size = new System.Drawing.Size(32, 23);
			this.buttonColor2.TabIndex = 21;
			this.buttonColor2.UseVisualStyleBackColor = true;
			this.buttonColor2.Visible = false;
			this.buttonColor2.Click += this.buttonColor2_Click;
			this.labelColor3.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelColor3.AutoSize = true;
			this.labelColor3.Location = new System.Drawing.Point(408, 57);
			this.labelColor3.Name = StringTable.Get(27341);
			this.labelColor3.Size = new System.Drawing.Size(64, 13);
			this.labelColor3.TabIndex = 22;
			this.labelColor3.Text = StringTable.Get(27374);
			this.labelColor3.Visible = false;
			this.buttonColor3.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonColor3.Location = new System.Drawing.Point(472, 54);
			this.buttonColor3.Name = StringTable.Get(27399);
			this.buttonColor3.Size = new System.Drawing.Size(64, 23);
			this.buttonColor3.TabIndex = 23;
			this.buttonColor3.UseVisualStyleBackColor = true;
			this.buttonColor3.Visible = false;
			this.buttonColor3.Click += new System.EventHandler(buttonColor3_Click);
			this.labelCategoryField.AutoSize = true;
			this.labelCategoryField.Location = new System.Drawing.Point(181, 37);
			this.labelCategoryField.Name = StringTable.Get(27434);
			this.labelCategoryField.Size = new System.Drawing.Size(109, 13);
			this.labelCategoryField.TabIndex = 24;
			this.labelCategoryField.Text = StringTable.Get(27485);
			this.comboBoxCategoryField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCategoryField.FormattingEnabled = true;
			this.comboBoxCategoryField.Location = new System.Drawing.Point(184, 54);
			this.comboBoxCategoryField.Name = StringTable.Get(27532);
			this.comboBoxCategoryField.Size = new System.Drawing.Size(121, 21);
			this.comboBoxCategoryField.TabIndex = 25;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(662, 461);
			this.Controls.Add(this.comboBoxCategoryField);
			this.Controls.Add(this.labelCategoryField);
			this.Controls.Add(this.buttonColor3);
			this.Controls.Add(this.labelColor3);
			this.Controls.Add(this.buttonColor2);
			this.Controls.Add(this.buttonColor1);
			this.Controls.Add(this.labelColors);
			this.Controls.Add(this.textBoxLayerType);
			this.Controls.Add(this.labelLayerType);
			this.Controls.Add(this.textBoxLayerName);
			this.Controls.Add(this.labelLayerName);
			this.Controls.Add(this.textBoxDescription);
			this.Controls.Add(this.groupBoxFields);
			this.Controls.Add(this.groupBoxItems);
			this.Controls.Add(this.labelValueField);
			this.Controls.Add(this.comboBoxValueField);
			this.Controls.Add(this.comboBoxTitleField);
			this.Controls.Add(this.labelTitleField);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.comboBoxNameField);
			this.Controls.Add(this.labelNameField);
			this.Name = StringTable.Get(27589);
			this.ShowIcon = false;
			this.Text = StringTable.Get(27616);
			this.groupBoxItems.ResumeLayout(false);
			this.groupBoxItems.PerformLayout();
			this.groupBoxFields.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		/// <summary>
		/// Created first in InitializeComponent so the tooltip can be registered with it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelNameField;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.ComboBox comboBoxNameField;
		private System.Windows.Forms.CheckedListBox checkedListBoxItems;
		private System.Windows.Forms.Button buttonSelectAll;
		private System.Windows.Forms.CheckedListBox checkedListBoxFields;
		private System.Windows.Forms.Label labelTitleField;
		private System.Windows.Forms.ComboBox comboBoxTitleField;
		private System.Windows.Forms.ComboBox comboBoxValueField;
		private System.Windows.Forms.Label labelValueField;
		private System.Windows.Forms.GroupBox groupBoxItems;
		private System.Windows.Forms.GroupBox groupBoxFields;
		private System.Windows.Forms.Button buttonFilter;
		private System.Windows.Forms.Label labelFilter;
		private System.Windows.Forms.ListBox listBoxFilter;
		private System.Windows.Forms.CheckBox checkBoxInvert;
		private System.Windows.Forms.TextBox textBoxDescription;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.Label labelLayerName;
		private System.Windows.Forms.TextBox textBoxLayerName;
		private System.Windows.Forms.Label labelLayerType;
		private System.Windows.Forms.TextBox textBoxLayerType;
		private System.Windows.Forms.Label labelColors;
		private System.Windows.Forms.Button buttonColor1;
		private System.Windows.Forms.Button buttonColor2;
		private System.Windows.Forms.Label labelColor3;
		private System.Windows.Forms.Button buttonColor3;
		private System.Windows.Forms.Label labelCategoryField;
		private System.Windows.Forms.ComboBox comboBoxCategoryField;
	}
}
