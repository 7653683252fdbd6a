/*
 * A Windows Forms dialog that collects input files as rows, each with a display name, a layer type
 * and a primary flag, plus a map name and an optional output path. Each row is spread over four
 * index-aligned list boxes and the HB list. Adding, removing and moving a row updates all of these
 * together. Selecting in the file or name list mirrors the index to the others. After OK, the
 * caller reads the results through LB, MB, NB, OB, PB and IB.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MapLayer_LayerType = Arction.WPF.LightningChartUltimate.Maps.MapLayer.LayerType;

namespace A {
    internal class AF : Form {
        private IContainer components;
        private OpenFileDialog openFileDialog;
        private Label labelFiles;
        private ListBox listBoxFiles;
        private Button buttonAdd, buttonRemove, buttonOK;
        private Label labelMapName;
        private TextBox textBoxMapName;
        private VScrollBar scrollBarMove;
        private ListBox listBoxNames;
        private Label labelNames;
        private Button buttonRename;
        private ListBox listBoxTypes;
        private Label labelTypes;
        private ComboBox comboBoxType;
        private ListBox listBoxPrimary;
        private Label labelPrimary;
        private CheckBox checkBoxOutput;
        private TextBox textBoxOutputFile;
        private Label labelOutputFile;
        private Button buttonBrowseOutput;
        /// <summary>
        /// Primary flag per row, index-aligned with the list boxes. Clicks on listBoxPrimary keep
        /// at most one of them true.
        /// </summary>
        internal List<bool> HB;
        /// <summary>
        /// Output path, set only when OK is accepted with checkBoxOutput ticked; otherwise it is
        /// left unassigned.
        /// </summary>
        internal string IB;
        /// <summary>
        /// Row whose type is being edited, remembered between the click on listBoxTypes and the
        /// later combo selection.
        /// </summary>
        private int editedTypeIndex;
        private MapLayer_LayerType[] layerTypes = new MapLayer_LayerType[] {
            MapLayer_LayerType.City, MapLayer_LayerType.Lake, MapLayer_LayerType.Land,
            MapLayer_LayerType.River, MapLayer_LayerType.Road, MapLayer_LayerType.Other
        };

        /// <summary>
        /// Texts shown in the type list and the combo; index 0 is the type given to new rows. NB
        /// parses these texts back with Enum.Parse, so each must match a LayerType member name.
        /// </summary>
        private string[] layerTypeNames = new string[] {
            DK.B(39203), DK.B(39212), DK.B(39221), DK.B(39230),
            DK.B(39241), DK.B(39250)
        };

        public AF() {
            InitializeComponent();
            comboBoxType.Items.AddRange(layerTypeNames);
            HB = new List<bool>();
        }

        /// <summary>
        /// Single-file mode: Add and Remove are hidden and Rename moves up into Add's slot. One row
        /// is seeded with a fixed name, the first type and no primary flag.
        /// </summary>
        public AF(string fileName) {
            InitializeComponent();
            comboBoxType.Items.AddRange(layerTypeNames);
            buttonAdd.Enabled = false;
            buttonAdd.Visible = false;
            buttonRemove.Enabled = false;
            buttonRemove.Visible = false;
            buttonRename.Top = buttonAdd.Top;
            HB = new List<bool>();
            listBoxFiles.Items.Add(fileName);
            listBoxNames.Items.Add(DK.B(39261));
            listBoxTypes.Items.Add(layerTypeNames[0]);
            HB.Add(false);
            listBoxPrimary.Items.Add(false);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// comboBoxType starts hidden and is later placed over a type list item. scrollBarMove's
        /// range of -10 to 10 only serves as an up or down nudge, since its handler resets it to 0.
        /// </summary>
        private void InitializeComponent() {
            openFileDialog = new OpenFileDialog();
            labelFiles = new Label();
            listBoxFiles = new ListBox();
            buttonAdd = new Button();
            buttonRemove = new Button();
            buttonOK = new Button();
            labelMapName = new Label();
            textBoxMapName = new TextBox();
            scrollBarMove = new VScrollBar();
            listBoxNames = new ListBox();
            labelNames = new Label();
            buttonRename = new Button();
            listBoxTypes = new ListBox();
            labelTypes = new Label();
            comboBoxType = new ComboBox();
            listBoxPrimary = new ListBox();
            labelPrimary = new Label();
            checkBoxOutput = new CheckBox();
            textBoxOutputFile = new TextBox();
            labelOutputFile = new Label();
            buttonBrowseOutput = new Button();

            SuspendLayout();

            openFileDialog.Filter = DK.B(37889);
            openFileDialog.Title = DK.B(37950);

            labelFiles.AutoSize = true;
            labelFiles.Location = new Point(29, 9);
            labelFiles.Name = DK.B(7666);
            labelFiles.Size = new Size(222, 13);
            labelFiles.TabIndex = 0;
            labelFiles.Text = DK.B(37983);

            listBoxFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listBoxFiles.FormattingEnabled = true;
            listBoxFiles.Location = new Point(32, 25);
            listBoxFiles.Name = DK.B(38084);
            listBoxFiles.Size = new Size(321, 212);
            listBoxFiles.TabIndex = 1;
            listBoxFiles.SelectedIndexChanged += listBoxFiles_SelectedIndexChanged;

            buttonAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonAdd.Location = new Point(667, 25);
            buttonAdd.Name = DK.B(38109);
            buttonAdd.Size = new Size(75, 23);
            buttonAdd.TabIndex = 8;
            buttonAdd.Text = DK.B(38128);
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;

            buttonRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonRemove.Location = new Point(667, 54);
            buttonRemove.Name = DK.B(38141);
            buttonRemove.Size = new Size(75, 23);
            buttonRemove.TabIndex = 9;
            buttonRemove.Text = DK.B(38166);
            buttonRemove.UseVisualStyleBackColor = true;
            buttonRemove.Click += buttonRemove_Click;

            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(667, 318);
            buttonOK.Name = DK.B(7858);
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 10;
            buttonOK.Text = DK.B(7875);
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += buttonOK_Click;

            labelMapName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelMapName.AutoSize = true;
            labelMapName.Location = new Point(29, 260);
            labelMapName.Name = DK.B(8858);
            labelMapName.Size = new Size(60, 13);
            labelMapName.TabIndex = 6;
            labelMapName.Text = DK.B(7454);

            textBoxMapName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBoxMapName.Location = new Point(32, 276);
            textBoxMapName.Name = DK.B(38179);
            textBoxMapName.Size = new Size(629, 20);
            textBoxMapName.TabIndex = 7;
            textBoxMapName.Text = DK.B(38222);

            scrollBarMove.Location = new Point(9, 25);
            scrollBarMove.Maximum = 10;
            scrollBarMove.Minimum = -10;
            scrollBarMove.Name = DK.B(38237);
            scrollBarMove.Size = new Size(20, 36);
            scrollBarMove.TabIndex = 11;
            scrollBarMove.ValueChanged += scrollBarMove_ValueChanged;

            listBoxNames.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            listBoxNames.FormattingEnabled = true;
            listBoxNames.Location = new Point(359, 25);
            listBoxNames.Name = DK.B(38278);
            listBoxNames.Size = new Size(109, 212);
            listBoxNames.TabIndex = 12;
            listBoxNames.SelectedIndexChanged += listBoxNames_SelectedIndexChanged;

            labelNames.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelNames.AutoSize = true;
            labelNames.Location = new Point(358, 9);
            labelNames.Name = DK.B(7763);
            labelNames.Size = new Size(62, 13);
            labelNames.TabIndex = 13;
            labelNames.Text = DK.B(38311);

            buttonRename.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonRename.Location = new Point(667, 83);
            buttonRename.Name = DK.B(38332);
            buttonRename.Size = new Size(75, 23);
            buttonRename.TabIndex = 14;
            buttonRename.Text = DK.B(38371);
            buttonRename.UseVisualStyleBackColor = true;
            buttonRename.Click += buttonRename_Click;

            listBoxTypes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            listBoxTypes.FormattingEnabled = true;
            listBoxTypes.Location = new Point(474, 25);
            listBoxTypes.Name = DK.B(38396);
            listBoxTypes.Size = new Size(98, 212);
            listBoxTypes.TabIndex = 15;
            listBoxTypes.MouseClick += listBoxTypes_MouseClick;

            labelTypes.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelTypes.AutoSize = true;
            labelTypes.Location = new Point(473, 9);
            labelTypes.Name = DK.B(38429);
            labelTypes.Size = new Size(56, 13);
            labelTypes.TabIndex = 16;
            labelTypes.Text = DK.B(38442);

            comboBoxType.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxType.FormattingEnabled = true;
            comboBoxType.Location = new Point(476, 249);
            comboBoxType.Name = DK.B(38463);
            comboBoxType.Size = new Size(75, 21);
            comboBoxType.TabIndex = 17;
            comboBoxType.Visible = false;
            comboBoxType.SelectedIndexChanged += comboBoxType_SelectedIndexChanged;

            listBoxPrimary.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            listBoxPrimary.FormattingEnabled = true;
            listBoxPrimary.Location = new Point(578, 25);
            listBoxPrimary.Name = DK.B(38498);
            listBoxPrimary.Size = new Size(83, 212);
            listBoxPrimary.TabIndex = 18;
            listBoxPrimary.MouseClick += listBoxPrimary_MouseClick;

            labelPrimary.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelPrimary.AutoSize = true;
            labelPrimary.Location = new Point(575, 9);
            labelPrimary.Name = DK.B(38531);
            labelPrimary.Size = new Size(56, 13);
            labelPrimary.TabIndex = 19;
            labelPrimary.Text = DK.B(38544);

            checkBoxOutput.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            checkBoxOutput.AutoSize = true;
            checkBoxOutput.Location = new Point(578, 321);
            checkBoxOutput.Name = DK.B(38565);
            checkBoxOutput.Size = new Size(83, 17);
            checkBoxOutput.TabIndex = 20;
            checkBoxOutput.Text = DK.B(38624);
            checkBoxOutput.UseVisualStyleBackColor = true;

            textBoxOutputFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBoxOutputFile.Location = new Point(32, 318);
            textBoxOutputFile.Name = DK.B(38647);
            textBoxOutputFile.Size = new Size(519, 20);
            textBoxOutputFile.TabIndex = 21;

            labelOutputFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelOutputFile.AutoSize = true;
            labelOutputFile.Location = new Point(29, 302);
            labelOutputFile.Name = DK.B(8923);
            labelOutputFile.Size = new Size(114, 13);
            labelOutputFile.TabIndex = 22;
            labelOutputFile.Text = DK.B(38712);

            buttonBrowseOutput.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonBrowseOutput.Location = new Point(547, 318);
            buttonBrowseOutput.Name = DK.B(38759);
            buttonBrowseOutput.Size = new Size(25, 20);
            buttonBrowseOutput.TabIndex = 23;
            buttonBrowseOutput.Text = DK.B(38820);
            buttonBrowseOutput.UseVisualStyleBackColor = true;
            buttonBrowseOutput.Click += buttonBrowseOutput_Click;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(754, 351);
            Controls.Add(this.buttonBrowseOutput);
            Controls.Add(this.labelOutputFile);
            Controls.Add(this.textBoxOutputFile);
            Controls.Add(this.checkBoxOutput);
            Controls.Add(this.labelPrimary);
            Controls.Add(this.listBoxPrimary);
            Controls.Add(this.comboBoxType);
            Controls.Add(this.labelTypes);
            Controls.Add(this.listBoxTypes);
            Controls.Add(this.buttonRename);
            Controls.Add(this.labelNames);
            Controls.Add(this.listBoxNames);
            Controls.Add(this.scrollBarMove);
            Controls.Add(this.textBoxMapName);
            Controls.Add(this.labelMapName);
            Controls.Add(this.buttonOK);
            Controls.Add(this.buttonRemove);
            Controls.Add(this.buttonAdd);
            Controls.Add(this.listBoxFiles);
            Controls.Add(this.labelFiles);
            Name = DK.B(38827);
            ShowIcon = false;
            Text = DK.B(38852); ResumeLayout(false); PerformLayout();
        }

        /// <summary>
        /// File paths in current row order, so index i lines up with MB, NB and PB.
        /// </summary>
        public string[] LB() {
            string[] result = new string[listBoxFiles.Items.Count];
            for (int i = 0; i < listBoxFiles.Items.Count; i++) result[i] = listBoxFiles.Items[i].ToString();
            return result;
        }

        public string[] MB() {
            string[] result = new string[listBoxNames.Items.Count];
            for (int i = 0; i < listBoxNames.Items.Count; i++) result[i] = listBoxNames.Items[i].ToString();
            return result;
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException if an item's text is not a LayerType member name.
        /// </summary>
        internal MapLayer_LayerType[] NB() {
            MapLayer_LayerType[] result = new MapLayer_LayerType[listBoxTypes.Items.Count];
            for (int i = 0; i < listBoxTypes.Items.Count; i++)
                result[i] = (MapLayer_LayerType)Enum.Parse(typeof(MapLayer_LayerType), listBoxTypes.Items[i].ToString());
            return result;
        }

        public string OB() { return textBoxMapName.Text; }

        /// <summary>
        /// Index of the first primary row, or -1 when none is set. For example, HB = {false, true,
        /// false} gives 1.
        /// </summary>
        public int PB() {
            for (int i = 0; i < HB.Count; i++) if (HB[i]) return i;
            return -1;
        }

        /// <summary>
        /// A row is appended to all five collections at once to keep them aligned. The default name
        /// ends with the row count after adding, so the third file gets suffix 3.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e) {
            if (this.openFileDialog.ShowDialog() == DialogResult.OK) {
                listBoxFiles.Items.Add(this.openFileDialog.FileName);
                listBoxNames.Items.Add(DK.B(38909) + listBoxFiles.Items.Count.ToString());
                listBoxTypes.Items.Add(layerTypeNames[0]);
                HB.Add(false);
                listBoxPrimary.Items.Add(false);
            }
        }

        /// <summary>
        /// Removes the same index everywhere, then selects the previous row. Removing row 2 of 4
        /// selects row 1; removing row 0 selects the new row 0. When no rows remain, nothing is
        /// selected.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e) {
            int index = listBoxFiles.SelectedIndex;
            if (0 <= index) {
                listBoxFiles.Items.RemoveAt(index); listBoxNames.Items.RemoveAt(index); listBoxTypes.Items.RemoveAt(index);
                listBoxPrimary.Items.RemoveAt(index); HB.RemoveAt(index);
                if (0 < index) index--;
                if (0 < listBoxFiles.Items.Count) {
                    listBoxFiles.SelectedIndex = index; listBoxNames.SelectedIndex = index;
                    listBoxTypes.SelectedIndex = index; listBoxPrimary.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Negative values move the selected row up and positive values move it down. With nothing
        /// selected, up selects the last row and down selects the first. The value is reset to 0 at
        /// the end so the next click fires again, and the nested ValueChanged call returns at the
        /// zero check.
        /// </summary>
        private void scrollBarMove_ValueChanged(object sender, EventArgs e) {
            if (scrollBarMove.Value == 0) return;
            if (listBoxFiles.SelectedItem != null) {
                if (scrollBarMove.Value < 0) {
                    int index = listBoxFiles.SelectedIndex;
                    if (0 < index) {
                        // A copy is inserted above the row, which shifts the original to index+1,
                        // where it is removed. For A,B,C,D with index 3: insert at 2 gives
                        // A,B,D,C,D; removing index 4 gives A,B,D,C.
                        listBoxFiles.Items.Insert(index - 1, listBoxFiles.Items[index]); listBoxFiles.Items.RemoveAt(index + 1);
                        listBoxNames.Items.Insert(index - 1, listBoxNames.Items[index]); listBoxNames.Items.RemoveAt(index + 1);
                        listBoxTypes.Items.Insert(index - 1, listBoxTypes.Items[index]); listBoxTypes.Items.RemoveAt(index + 1);
                        listBoxPrimary.Items.Insert(index - 1, listBoxPrimary.Items[index]); listBoxPrimary.Items.RemoveAt(index + 1);
                        HB.Insert(index - 1, HB[index]); HB.RemoveAt(index + 1);
                        listBoxFiles.SelectedIndex = index - 1; listBoxNames.SelectedIndex = index - 1; listBoxPrimary.SelectedIndex = index - 1;
                    }
                } else if (0 < scrollBarMove.Value) {
                    int index = listBoxFiles.SelectedIndex;
                    if (index < listBoxFiles.Items.Count - 1) {
                        // A copy is inserted after the next row, then the original is removed. For
                        // A,B,C with index 1: insert at 3 gives A,B,C,B; removing index 1 gives
                        // A,C,B.
                        listBoxFiles.Items.Insert(index + 2, listBoxFiles.Items[index]); listBoxFiles.Items.RemoveAt(index);
                        listBoxNames.Items.Insert(index + 2, listBoxNames.Items[index]); listBoxNames.Items.RemoveAt(index);
                        listBoxTypes.Items.Insert(index + 2, listBoxTypes.Items[index]); listBoxTypes.Items.RemoveAt(index);
                        listBoxPrimary.Items.Insert(index + 2, listBoxPrimary.Items[index]); listBoxPrimary.Items.RemoveAt(index);
                        HB.Insert(index + 2, HB[index]); HB.RemoveAt(index);
                        listBoxFiles.SelectedIndex = index + 1; listBoxNames.SelectedIndex = index + 1; listBoxPrimary.SelectedIndex = index + 1;
                    }
                }
            } else if (0 < listBoxFiles.Items.Count) {
                if (scrollBarMove.Value < 0) {
                    int last = listBoxFiles.Items.Count - 1;
                    listBoxFiles.SelectedIndex = last; listBoxNames.SelectedIndex = last; listBoxTypes.SelectedIndex = last; listBoxPrimary.SelectedIndex = last;
                } else {
                    listBoxFiles.SelectedIndex = 0; listBoxNames.SelectedIndex = 0; listBoxTypes.SelectedIndex = 0; listBoxPrimary.SelectedIndex = 0;
                }
            }
            scrollBarMove.Value = 0;
        }

        /// <summary>
        /// If nothing is selected, the last row is chosen; an empty list returns at the second
        /// check. On OK, the name returned by the dialog's J replaces the selected name.
        /// </summary>
        private void buttonRename_Click(object sender, EventArgs e) {
            if (listBoxNames.SelectedIndex < 0) listBoxNames.SelectedIndex = listBoxNames.Items.Count - 1;
            if (listBoxNames.SelectedIndex < 0) return;
            ZF dialog = new ZF(listBoxNames.SelectedItem.ToString());
            if (dialog.ShowDialog() == DialogResult.OK) listBoxNames.Items[listBoxNames.SelectedIndex] = dialog.J();
        }

        /// <summary>
        /// The negative index check skips mirroring while a list is cleared or has no selection.
        /// </summary>
        private void listBoxFiles_SelectedIndexChanged(object sender, EventArgs e) {
            int index = listBoxFiles.SelectedIndex;
            if (index < 0) return;
            listBoxNames.SelectedIndex = index; listBoxTypes.SelectedIndex = index; listBoxPrimary.SelectedIndex = index;
        }

        private void listBoxNames_SelectedIndexChanged(object sender, EventArgs e) {
            int index = listBoxNames.SelectedIndex;
            if (index < 0) return;
            listBoxFiles.SelectedIndex = index; listBoxTypes.SelectedIndex = index; listBoxPrimary.SelectedIndex = index;
        }

        /// <summary>
        /// The item rectangle is in the list's client coordinates, so it is offset by the list's
        /// location to place the combo over that item on the form.
        /// </summary>
        private void listBoxTypes_MouseClick(object sender, MouseEventArgs e) {
            editedTypeIndex = listBoxTypes.SelectedIndex;
            if (editedTypeIndex < 0) return;
            Rectangle bounds = listBoxTypes.GetItemRectangle(editedTypeIndex);
            bounds.Offset(listBoxTypes.Location);
            comboBoxType.Location = bounds.Location; comboBoxType.Size = bounds.Size; comboBoxType.Show();
        }

        /// <summary>
        /// Writes the chosen type text into the remembered row and hides the combo again.
        /// </summary>
        private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e) {
            listBoxTypes.Items[editedTypeIndex] = comboBoxType.SelectedItem.ToString();
            comboBoxType.Hide();
        }

        /// <summary>
        /// Toggles the clicked row, then clears every other flag and rewrites each displayed value.
        /// Clicking the current primary row again clears it, after which PB returns -1.
        /// </summary>
        private void listBoxPrimary_MouseClick(object sender, MouseEventArgs e) {
            int index = listBoxPrimary.SelectedIndex;
            if (index < 0 || HB.Count <= index) return;
            HB[index] = !HB[index];
            for (int i = 0; i < HB.Count; i++) { if (i != index) HB[i] = false; listBoxPrimary.Items[i] = HB[i]; }
        }

        /// <summary>
        /// CheckFileExists is false so a new file name can be entered. Choosing a file also ticks
        /// the output check box.
        /// </summary>
        private void buttonBrowseOutput_Click(object sender, EventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = DK.B(38922); dialog.Title = DK.B(38979);
            dialog.CheckFileExists = false; dialog.CheckPathExists = true;
            dialog.FileName = DK.B(39048);
            if (dialog.ShowDialog() == DialogResult.OK) { textBoxOutputFile.Text = dialog.FileName; checkBoxOutput.Checked = true; }
        }

        /// <summary>
        /// With output ticked, an empty path shows a message, focuses the box and keeps the dialog
        /// open. Setting DialogResult otherwise closes the modal form.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e) {
            if (checkBoxOutput.Checked) {
                if (textBoxOutputFile.Text.Length < 1) {
                    MessageBox.Show(DK.B(39063), DK.B(39134)); textBoxOutputFile.Focus(); return;
                }
                IB = textBoxOutputFile.Text;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
