using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NG;

namespace A
{
    /// <summary>
    /// This class defines a dialog that collects tree information from the user.
    /// </summary>
    class EB : Form
    {
        /// <summary>
        ///	Keeps a record of the table headers and the tree structure data.
        ///	The data is set with the J method.
        /// </summary>
        private List<JG> treeData;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private ComboBox comboBox1;
        private Label label1;
        private CheckedListBox checkedListBox1;
        private Label label2;
        private Button button1;

        /// <summary>
        /// Creates a new tree import dialog.
        /// </summary>
        public EB()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Sets the tree data. The headers of the first row fill the header selection box.
        /// </summary>
        /// <param name="treeData">The rows of the tree structure data.</param>
        internal void J(List<JG> treeData)
        {
            this.treeData = treeData;

            // The header row is taken from the first row only. With an empty list the combo box
            // stays empty, and the call below then does nothing because of its own count check.
            if (0 < treeData.Count)
            {
                List<string> listHeaders = new List<string>();
                listHeaders.AddRange(treeData[0].A);

                int i = listHeaders.Count;

                object[] arronlyHeaders = new object[i];
                for (int ih = 0; ih < i; ++ih)
                    arronlyHeaders[ih] = listHeaders[ih];

                comboBox1.Items.AddRange(arronlyHeaders);

                comboBox1.SelectedIndex = 0;
            }

            // Called directly so the checklist is filled for the initial selection. The sender and
            // arguments are not used.
            comboBox1_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Returns the checked items as a List of Strings.
        /// </summary>
        /// <returns></returns>
        internal List<string> K()
        {
            List<string> listItems = new List<string>();
            // Items are returned in list order, not in the order they were checked.
            foreach (int iIndex in checkedListBox1.CheckedIndices)
                listItems.Add(checkedListBox1.Items[iIndex].ToString());

            return listItems;
        }

        /*         
         * Updates the checkable items based on the currently selected header.
         * Does nothing when no tree data has been set.
         */

        private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.treeData != null && 0 < this.treeData.Count)
            {
                int rows = this.treeData.Count;

                List<string> items = new List<string>(rows);

                // This relies on a header being selected. J selects index 0 whenever data exists,
                // so this holds when the method is reached from J.
                string sSelectedItem = comboBox1.SelectedItem.ToString();
                
                int iCorrectHeaderIndex = -1;
                for (int iih = 0; iih < this.treeData[0].A.Count; ++iih)
                {
                    if (this.treeData[0].A[iih] == sSelectedItem)
                    {
                        iCorrectHeaderIndex = iih;
                        break;
                    }
                }

                if (iCorrectHeaderIndex < 0)
                    return;

                for (int iIndex = 0; iIndex < rows; iIndex++)
                {
                    // Every row must have a value at the header's index. Row 0 supplies the
                    // headers, so its own value at that index is included too.
                    items.Add(this.treeData[iIndex].B[iCorrectHeaderIndex]);
                }
                items.Sort();

                // After sorting, equal values sit next to each other. Removing the following
                // copies and shrinking rows leaves one of each, so a, a, b becomes a, b.
                for (int iIndex = 0; iIndex < rows - 1; iIndex++)
                {
                    int temp = iIndex + 1;
                    string compare = items[iIndex];
                    while (temp < rows && compare == items[temp])
                    {
                        items.RemoveAt(temp);
                        rows--;
                    }
                }

                checkedListBox1.Items.Clear();
                checkedListBox1.Items.AddRange(items.ToArray());
            }
        }

        /// <summary>
        /// Returns the selected item of the combo box.
        /// </summary>
        /// <returns>The selected item of the combo box as text.</returns>
        internal string M()
        {
            // This throws if nothing is selected, which happens when J was given an empty list.
            return comboBox1.SelectedItem.ToString();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            comboBox1 = new ComboBox();
            label1 = new Label();
            checkedListBox1 = new CheckedListBox();
            label2 = new Label();
            button1 = new Button();
            SuspendLayout();
            // 
            // comboBox1
            // 
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new Point(15, 26);
            comboBox1.Name = DK.B(7994);
            comboBox1.Size = new Size(142, 21);
            comboBox1.TabIndex = 3;
            comboBox1.SelectedIndexChanged += new System.EventHandler(comboBox1_SelectedIndexChanged);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 9);
            label1.Name = DK.B(7666);
            label1.Size = new Size(29, 13);
            label1.TabIndex = 2;
            label1.Text = DK.B(13536);
            // 
            // checkedListBox1
            // 
            checkedListBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right));
            checkedListBox1.CheckOnClick = true;
            checkedListBox1.FormattingEnabled = true;
            checkedListBox1.Location = new Point(15, 83);
            checkedListBox1.Name = DK.B(13547);
            checkedListBox1.Size = new Size(278, 154);
            checkedListBox1.TabIndex = 4;
            // 
            // label2
            // 
            label2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right));
            label2.AutoSize = true;
            label2.Location = new Point(12, 64);
            label2.Name = DK.B(7763);
            label2.Size = new Size(39, 13);
            label2.TabIndex = 5;
            label2.Text = DK.B(13598);
            // 
            // button1
            // 
            button1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            button1.DialogResult = DialogResult.OK;
            button1.Location = new Point(215, 25);
            button1.Name = DK.B(13611);
            button1.Size = new Size(75, 23);
            button1.TabIndex = 6;
            button1.Text = DK.B(7875);
            button1.UseVisualStyleBackColor = true;
            // 
            // TreeImportDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(302, 249);
            Controls.Add(button1);
            Controls.Add(label2);
            Controls.Add(checkedListBox1);
            Controls.Add(comboBox1);
            Controls.Add(label1);
            Name = DK.B(13628);
            ShowIcon = false;
            Text = DK.B(13649);
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
