/*
 * Shows a dialog for one file. Records are fetched through an NG instance, the names in the first
 * record fill a field drop-down, and the chosen field's value from every record fills a
 * multi-select list. Choosing an encoding hands it to the NG instance and fetches the records
 * again, so the list follows both the current field and the current encoding. Once the dialog
 * closes, callers read back whether records were obtained, the encoding, the field index and the
 * selected values.
 */
namespace A
{
    using Arction.WPF.LightningChartUltimate.Maps;
    using Arction.WPF.LightningChartUltimate.TypeConverters;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    [TypeConverter(typeof(GeneralTypeConverter)), Description("Shape file reader.")]
    internal class KI : Form
    {
        private const string EncodingNameAscii = "ASCII";
        private const string EncodingNameBigEndianUnicode = "BigEndianUnicode";
        private const string EncodingNameUnicode = "Unicode";
        private const string EncodingNameUtf7 = "UTF7";
        private const string EncodingNameUtf8 = "UTF8";
        private const string EncodingNameUtf32 = "UTF32";
        private const string EncodingNameDefault = "System default";
        private List<NG.JG> m_records;
        /// <summary>
        /// Index into each record's B list, written by the field drop-down handler and read by
        /// FillValueList.
        /// </summary>
        private int m_fieldIndex;
        private int m_recordCount;
        private NG m_reader;
        private string m_fileName;
        /// <summary>
        /// Starts as UTF8, but the constructor's selection of the first encoding item replaces it.
        /// </summary>
        private Encoding m_encoding = System.Text.Encoding.UTF8;
        /// <summary>
        /// Set only when the first fetch returned records; otherwise the form stays unfilled.
        /// </summary>
        private bool m_loaded;
        private IContainer components;
        private ListBox listBoxValues;
        private Label labelValues;
        private ComboBox comboBoxEncoding;
        private Label labelEncoding;
        private Button buttonOk;
        private ComboBox comboBoxField;
        private Label labelField;
        private Label labelFile;
        private TextBox textBoxFile;
        private Label labelInfo;
        private TextBox textBoxInfo;

        public KI(string fileName, string info)
        {
            this.InitializeComponent();
            this.m_reader = new NG();
            this.m_fileName = fileName;
            this.textBoxFile.Text = fileName;
            this.textBoxInfo.Text = info;
            this.m_records = this.m_reader.YB(this.m_fileName);
            if (this.m_records != null)
            {
                // m_recordCount is still zero here, so this call only clears the list; the
                // selection changes below fill it.
                this.FillValueList();
                this.m_recordCount = this.m_records.Count;
                if ((0 < this.m_recordCount) && (this.m_records[0].A != null))
                {
                    this.comboBoxField.Items.Clear();
                    for (int i = 0; i < this.m_records[0].A.Count; i++)
                    {
                        this.comboBoxField.Items.Add(this.m_records[0].A[i]);
                    }
                }
                this.comboBoxEncoding.Items.Clear();
                // These labels must be the same strings the encoding handler compares against; a
                // label it does not recognize leaves the encoding unchanged.
                this.comboBoxEncoding.Items.Add(DK.B(33108));
                this.comboBoxEncoding.Items.Add(DK.B(33119));
                this.comboBoxEncoding.Items.Add(DK.B(33167));
                this.comboBoxEncoding.Items.Add(DK.B(33193));
                this.comboBoxEncoding.Items.Add(DK.B(33202));
                this.comboBoxEncoding.Items.Add(DK.B(33182));
                this.comboBoxEncoding.Items.Add(DK.B(54866));
                if (0 < this.comboBoxField.Items.Count)
                {
                    // Raises comboBoxField_SelectedIndexChanged, which fills the value list for
                    // the first field.
                    this.comboBoxField.SelectedIndex = 0;
                }
                // Raises comboBoxEncoding_SelectedIndexChanged, which maps this first item to
                // ASCII and fetches the records again with that encoding.
                this.comboBoxEncoding.SelectedIndex = 0;
                this.m_loaded = true;
            }
        }

        public bool JB()
        {
            return this.m_loaded;
        }

        public Encoding KB()
        {
            return this.m_encoding;
        }

        /// <summary>
        /// Returns the text of each selected entry in index order, or an empty list when nothing is
        /// selected.
        /// </summary>
        public List<string> LB()
        {
            List<string> list = new List<string>();
            if (0 < this.listBoxValues.SelectedIndices.Count)
            {
                foreach (int i in this.listBoxValues.SelectedIndices)
                {
                    list.Add(this.listBoxValues.Items[i].ToString());
                }
            }
            return list;
        }

        public int MB()
        {
            return this.m_fieldIndex;
        }

        /// <summary>
        /// Adds one entry per record, in record order: the ToString of the record's value at
        /// m_fieldIndex.
        /// </summary>
        private void FillValueList()
        {
            this.listBoxValues.Items.Clear();
            if (this.m_records != null)
            {
                for (int i = 0; i < this.m_recordCount; i++)
                {
                    this.listBoxValues.Items.Add(this.m_records[i].B[this.m_fieldIndex].ToString());
                }
            }
        }

        private void comboBoxField_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.m_fieldIndex = this.comboBoxField.SelectedIndex;
            this.FillValueList();
        }

        private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            string str;
            // A label that matches no branch keeps the previous encoding, but the records are
            // still fetched again.
            if ((str = this.comboBoxEncoding.SelectedItem.ToString()) != null)
            {
                if (str == DK.B(33108))
                {
                    this.m_encoding = System.Text.Encoding.ASCII;
                }
                else if (str == DK.B(33119))
                {
                    this.m_encoding = System.Text.Encoding.BigEndianUnicode;
                }
                else if (str == DK.B(33167))
                {
                    this.m_encoding = System.Text.Encoding.Unicode;
                }
                else if (str == DK.B(33193))
                {
                    this.m_encoding = System.Text.Encoding.UTF7;
                }
                else if (str == DK.B(33202))
                {
                    this.m_encoding = System.Text.Encoding.UTF8;
                }
                else if (str == DK.B(33182))
                {
                    this.m_encoding = System.Text.Encoding.UTF32;
                }
                else if (str == DK.B(54866))
                {
                    this.m_encoding = System.Text.Encoding.Default;
                }
            }
            // The encoding is set on the NG instance before YB is called again, and the list is
            // then rebuilt from the new records.
            this.m_reader.AB = this.m_encoding;
            this.m_records = this.m_reader.YB(this.m_fileName);
            this.FillValueList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// MultiSimple lets LB return several values. DropDownList keeps SelectedItem limited to
        /// the added items. The OK button carries DialogResult.OK for a modal ShowDialog call.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBoxValues = new ListBox();
            this.labelValues = new Label();
            this.comboBoxEncoding = new ComboBox();
            this.labelEncoding = new Label();
            this.buttonOk = new Button();
            this.comboBoxField = new ComboBox();
            this.labelField = new Label();
            this.labelFile = new Label();
            this.textBoxFile = new TextBox();
            this.labelInfo = new Label();
            this.textBoxInfo = new TextBox();
            base.SuspendLayout();
            this.listBoxValues.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            this.listBoxValues.FormattingEnabled = true;
            this.listBoxValues.Location = new Point(12, 0x7f);
            this.listBoxValues.Name = DK.B(54895);
            this.listBoxValues.SelectionMode = SelectionMode.MultiSimple;
            this.listBoxValues.Size = new Size(0x199, 0xfb);
            this.listBoxValues.TabIndex = 0;
            this.labelValues.AutoSize = true;
            this.labelValues.Location = new Point(9, 0x6f);
            this.labelValues.Name = DK.B(7666);
            this.labelValues.Size = new Size(0xf7, 13);
            this.labelValues.TabIndex = 1;
            this.labelValues.Text = DK.B(54932);
            this.comboBoxEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxEncoding.FormattingEnabled = true;
            this.comboBoxEncoding.Location = new Point(0xc6, 0x4c);
            this.comboBoxEncoding.Name = DK.B(55035);
            this.comboBoxEncoding.Size = new Size(0x6d, 0x15);
            this.comboBoxEncoding.TabIndex = 2;
            this.comboBoxEncoding.SelectedIndexChanged += new EventHandler(this.comboBoxEncoding_SelectedIndexChanged);
            this.labelEncoding.AutoSize = true;
            this.labelEncoding.Location = new Point(0xc3, 60);
            this.labelEncoding.Name = DK.B(7763);
            this.labelEncoding.Size = new Size(0x52, 13);
            this.labelEncoding.TabIndex = 3;
            this.labelEncoding.Text = DK.B(55076);
            this.buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(0x15a, 0x4c);
            this.buttonOk.Name = DK.B(32519);
            this.buttonOk.Size = new Size(0x4b, 0x17);
            this.buttonOk.TabIndex = 4;
            this.buttonOk.Text = DK.B(7875);
            this.buttonOk.UseVisualStyleBackColor = true;
            this.comboBoxField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxField.FormattingEnabled = true;
            this.comboBoxField.Location = new Point(12, 0x4c);
            this.comboBoxField.Name = DK.B(55103);
            this.comboBoxField.Size = new Size(180, 0x15);
            this.comboBoxField.TabIndex = 5;
            this.comboBoxField.SelectedIndexChanged += new EventHandler(this.comboBoxField_SelectedIndexChanged);
            this.labelField.AutoSize = true;
            this.labelField.Location = new Point(9, 60);
            this.labelField.Name = DK.B(8858);
            this.labelField.Size = new Size(0x39, 13);
            this.labelField.TabIndex = 6;
            this.labelField.Text = DK.B(7973);
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new Point(9, 9);
            this.labelFile.Name = DK.B(8923);
            this.labelFile.Size = new Size(0x34, 13);
            this.labelFile.TabIndex = 7;
            this.labelFile.Text = DK.B(55148);
            this.textBoxFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxFile.Location = new Point(70, 6);
            this.textBoxFile.Name = DK.B(8892);
            this.textBoxFile.ReadOnly = true;
            this.textBoxFile.Size = new Size(0x15f, 20);
            this.textBoxFile.TabIndex = 8;
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new Point(9, 0x21);
            this.labelInfo.Name = DK.B(38429);
            this.labelInfo.Size = new Size(0x21, 13);
            this.labelInfo.TabIndex = 9;
            this.labelInfo.Text = DK.B(55167);
            this.textBoxInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxInfo.Location = new Point(70, 30);
            this.textBoxInfo.Name = DK.B(8959);
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.Size = new Size(0x15f, 20);
            this.textBoxInfo.TabIndex = 10;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1b1, 0x188);
            base.Controls.Add(this.textBoxInfo);
            base.Controls.Add(this.labelInfo);
            base.Controls.Add(this.textBoxFile);
            base.Controls.Add(this.labelFile);
            base.Controls.Add(this.labelField);
            base.Controls.Add(this.comboBoxField);
            base.Controls.Add(this.buttonOk);
            base.Controls.Add(this.labelEncoding);
            base.Controls.Add(this.comboBoxEncoding);
            base.Controls.Add(this.labelValues);
            base.Controls.Add(this.listBoxValues);
            base.Name = DK.B(55178);
            base.ShowIcon = false;
            this.Text = DK.B(55223);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
