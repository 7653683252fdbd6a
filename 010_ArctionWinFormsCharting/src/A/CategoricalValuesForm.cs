/*
 * Lets the user pick one field name and then tick any of that field's distinct values across a set
 * of items. SetItems fills the combo box from the first item's A list and refreshes the values,
 * and each later selection change rebuilds the checked list from the matching C entries of every
 * item, sorted and de-duplicated. The OK button closes the dialog, after which the caller reads
 * GetSelectedMember and GetCheckedValues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
	internal class CategoricalValuesForm : Form
	{
		private List<HK.DK> m_items;
		private IContainer components;
		private ComboBox m_comboBoxMembers;
		private Label m_labelField;
		private CheckedListBox m_checkedListBoxUniqueValues;
		private Label m_labelValues;
		private Button m_buttonOK;
		public CategoricalValuesForm()
		{
			this.InitializeComponent();
		}
		internal void SetItems(List<HK.DK> items)
		{
			this.m_items = items;
			if (0 < items.Count)
			{
				List<string> list = new List<string>();
				list.AddRange(items[0].A);
				int count = list.Count;
				object[] array = new object[count];
				for (int i = 0; i < count; i++)
				{
					array[i] = list[i];
				}
				this.m_comboBoxMembers.Items.AddRange(array);
				this.m_comboBoxMembers.SelectedIndex = 0;
			}
			this.comboBoxMembers_SelectedIndexChanged(null, null);
		}
		internal List<string> GetCheckedValues()
		{
			List<string> list = new List<string>();
			foreach (int index in this.m_checkedListBoxUniqueValues.CheckedIndices)
			{
				list.Add(this.m_checkedListBoxUniqueValues.Items[index].ToString());
			}
			return list;
		}
		private void comboBoxMembers_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.m_items != null && 0 < this.m_items.Count)
			{
				int count = this.m_items.Count;
				List<string> list = new List<string>(count);
				string selectedMember = this.m_comboBoxMembers.SelectedItem.ToString();
				int memberIndex = -1;
				// The position of the selected name in the first item's A list picks which C entry
				// is read from each item; if no name matches, the previous values stay in the
				// checked list.
				for (int i = 0; i < this.m_items[0].A.Count; i++)
				{
					if (this.m_items[0].A[i] == selectedMember)
					{
						memberIndex = i;
						break;
					}
				}
				if (memberIndex < 0)
				{
					return;
				}
				for (int j = 0; j < count; j++)
				{
					list.Add(this.m_items[j].C[memberIndex]);
				}
				list.Sort();
				// After sorting, equal values sit next to each other, so each run is collapsed in
				// place; e.g. ["a","a","b"] drops index 1 at k = 0, leaving ["a","b"] with count
				// 2.
				for (int k = 0; k < count - 1; k++)
				{
					int next = k + 1;
					string current = list[k];
					while (next < count && current == list[next])
					{
						list.RemoveAt(next);
						count--;
					}
				}
				this.m_checkedListBoxUniqueValues.Items.Clear();
				this.m_checkedListBoxUniqueValues.Items.AddRange(list.ToArray());
			}
		}
		internal string GetSelectedMember()
		{
			return this.m_comboBoxMembers.SelectedItem.ToString();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.m_comboBoxMembers = new ComboBox();
			this.m_labelField = new Label();
			this.m_checkedListBoxUniqueValues = new CheckedListBox();
			this.m_labelValues = new Label();
			this.m_buttonOK = new Button();
			base.SuspendLayout();
			this.m_comboBoxMembers.DropDownStyle = ComboBoxStyle.DropDownList;
			this.m_comboBoxMembers.FormattingEnabled = true;
			this.m_comboBoxMembers.Location = new Point(15, 26);
			this.m_comboBoxMembers.Name = "m_comboBoxMembers";
			this.m_comboBoxMembers.Size = new Size(142, 21);
			this.m_comboBoxMembers.TabIndex = 3;
			this.m_comboBoxMembers.SelectedIndexChanged += this.comboBoxMembers_SelectedIndexChanged;
			this.m_labelField.AutoSize = true;
			this.m_labelField.Location = new Point(12, 9);
			this.m_labelField.Name = "label7";
			this.m_labelField.Size = new Size(29, 13);
			this.m_labelField.TabIndex = 2;
			this.m_labelField.Text = "Field";
			this.m_checkedListBoxUniqueValues.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.m_checkedListBoxUniqueValues.CheckOnClick = true;
			this.m_checkedListBoxUniqueValues.FormattingEnabled = true;
			this.m_checkedListBoxUniqueValues.Location = new Point(15, 83);
			this.m_checkedListBoxUniqueValues.Name = "m_checkedListBoxUniqueValues";
			this.m_checkedListBoxUniqueValues.Size = new Size(278, 154);
			this.m_checkedListBoxUniqueValues.TabIndex = 4;
			this.m_labelValues.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.m_labelValues.AutoSize = true;
			this.m_labelValues.Location = new Point(12, 64);
			this.m_labelValues.Name = "label1";
			this.m_labelValues.Size = new Size(39, 13);
			this.m_labelValues.TabIndex = 5;
			this.m_labelValues.Text = "Values:";
			this.m_buttonOK.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.m_buttonOK.DialogResult = DialogResult.OK;
			this.m_buttonOK.Location = new Point(215, 25);
			this.m_buttonOK.Name = "m_buttonOK";
			this.m_buttonOK.Size = new Size(75, 23);
			this.m_buttonOK.TabIndex = 6;
			this.m_buttonOK.Text = "OK";
			this.m_buttonOK.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(302, 249);
			base.Controls.Add(this.m_buttonOK);
			base.Controls.Add(this.m_labelValues);
			base.Controls.Add(this.m_checkedListBoxUniqueValues);
			base.Controls.Add(this.m_comboBoxMembers);
			base.Controls.Add(this.m_labelField);
			base.Name = "CategoricalValuesForm";
			this.ShowIcon = false;
			this.Text = "Categorical Values";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
