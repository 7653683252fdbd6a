/*
 * A modal dialog that reads a shapefile's records through SHPReader, lists one attribute column's
 * values and lets the user pick records and a text encoding. The constructor reads all records,
 * fills the attribute and encoding combo boxes and selects their first entries. Selecting those
 * entries raises the change handlers, which keep m_iFieldNumber, m_encoding and m_aRecords in step
 * and rebuild the list through DisplayAttributes. After the dialog closes, callers check
 * IsInitialized and then read the encoding, the field index and the selected record strings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Shape file reader dialog.
    /// </summary>
    [System.ComponentModel.Description("Shape file reader.")]
    [System.ComponentModel.TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    internal class ExTable : Form
    {
        #region Fields
        /// <summary>
        /// Each constant is both the text shown in the encoding combo box and a case label in
        /// OnIndexChangedEncoding; an entry added to the box without a matching case leaves the
        /// encoding unchanged.
        /// </summary>
        private const String ASCII = "ASCII";
        private const String BigEndianUnicode = "BigEndianUnicode";
        private const String Unicode = "Unicode";
        private const String UTF7 = "UTF7";
        private const String UTF8 = "UTF8";
        private const String UTF32 = "UTF32";
        private const String SystemDefault = "System default";

        /// <summary>
        /// Records from the latest ReadAll call, replaced whenever the encoding changes, and null
        /// when the read returned null.
        /// </summary>
        private List<SHPReader.Record> m_aRecords;
        /// <summary>
        /// Index of the chosen attribute column, used to pick one value from each record's value
        /// list.
        /// </summary>
        private int m_iFieldNumber;
        /// <summary>
        /// Number of listed records, set once in the constructor from the first read.
        /// </summary>
        private int m_iFieldAmount;
        private SHPReader m_shpReader;
        private String m_strFilePath;
        private bool m_bInitialized;
        /// <summary>
        /// UTF8 lasts only until the constructor selects the first encoding entry; after a
        /// successful initialization it is ASCII, because ASCII is item zero.
        /// </summary>
        private Encoding m_encoding = Encoding.UTF8;

        private IContainer components;
        private ListBox m_listBox;
        private Label m_labelRecords;
        private ComboBox m_comboBoxEncoding;
        private Label m_labelEncoding;
        private Button m_buttonOK;
        private ComboBox m_comboBoxAttributes;
        private Label m_labelAttribute;
        private Label m_labelShapefile;
        private TextBox m_textBoxShapefile;
        private Label m_labelExtraFiles;
        private TextBox m_textBoxExtraFiles;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strFilePath">File path.</param>
        /// <param name="strExtraFiles">Extra files.</param>
        public ExTable(String strFilePath, String strExtraFiles)
        {
            // Must run first, because it creates the controls and hooks up the change handlers
            // that the rest of the constructor relies on.
            InitializeComponent();

            m_shpReader = new SHPReader();
            m_strFilePath = strFilePath;
            m_textBoxShapefile.Text = strFilePath;
            m_textBoxExtraFiles.Text = strExtraFiles;

            m_aRecords = m_shpReader.ReadAll(m_strFilePath);
            if (m_aRecords != null)
            {
                // m_iFieldAmount is still zero here, so this call only empties the list.
                DisplayAttributes();
                m_iFieldAmount = m_aRecords.Count;
                // Attribute names come from the first record only; an empty file, or a first
                // record without field names, leaves the attribute box empty.
                if (0 < m_iFieldAmount && m_aRecords[0].m_aStrFields != null)
                {
                    m_comboBoxAttributes.Items.Clear();
                    for (int n = 0; n < m_aRecords[0].m_aStrFields.Count; n++)
                    {
                        m_comboBoxAttributes.Items.Add(m_aRecords[0].m_aStrFields[n]);
                    }
                }
                m_comboBoxEncoding.Items.Clear();
                m_comboBoxEncoding.Items.Add(ASCII);
                m_comboBoxEncoding.Items.Add(BigEndianUnicode);
                m_comboBoxEncoding.Items.Add(Unicode);
                m_comboBoxEncoding.Items.Add(UTF7);
                m_comboBoxEncoding.Items.Add(UTF8);
                m_comboBoxEncoding.Items.Add(UTF32);
                m_comboBoxEncoding.Items.Add(SystemDefault);
                // Setting index zero raises the change handlers, which fill the list and reread
                // the file with the chosen encoding. With an empty attribute list nothing is
                // selected and the dialog stays uninitialized.
                if (0 < m_comboBoxAttributes.Items.Count)
                {
                    // Example: moving from no selection to index zero makes
                    // OnIndexChangedAttributes set m_iFieldNumber to 0. The encoding change then
                    // rereads the file as ASCII and lists column 0 again.
                    m_comboBoxAttributes.SelectedIndex = 0;
                    m_comboBoxEncoding.SelectedIndex = 0;
                    m_bInitialized = true;
                }
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Initialized?
        /// </summary>
        public bool IsInitialized()
        {
            // True only when the file was read and at least one attribute name was found;
            // otherwise the field number stays 0, the encoding stays UTF8 and the list has no
            // rows.
            return m_bInitialized;
        }

        /// <summary>
        /// Get encoding.
        /// </summary>
        public Encoding GetEncoding()
        {
            return m_encoding;
        }

        /// <summary>
        /// Get the records selected in the list.
        /// </summary>
        public List<String> GetSelectedRecords()
        {
            // Returns the shown text of each selected row in index order, and an empty list, never
            // null, when nothing is selected.
            List<String> lstRecords = new List<String>();

            if (0 < m_listBox.SelectedIndices.Count)
            {
                foreach (int iIndex in m_listBox.SelectedIndices)
                {
                    lstRecords.Add(m_listBox.Items[iIndex].ToString());
                }
            }

            return lstRecords;
        }

        /// <summary>
        /// Field number selected.
        /// </summary>
        public int GetFieldNumber()
        {
            return m_iFieldNumber;
        }
        #endregion

        #region Private
        /// <summary>
        /// Display shape file attributes in list view.
        /// </summary>
        void DisplayAttributes()
        {
            // Cleared first so that a column change or a reread replaces the rows instead of
            // appending to them.
            m_listBox.Items.Clear();

            if (m_aRecords != null)
            {
                for (int n = 0; n < m_iFieldAmount; n++)
                {
                    // Each row shows one record's value in the selected column, so every record
                    // needs more than m_iFieldNumber values.
                    m_listBox.Items.Add(m_aRecords[n].m_aStrValues[m_iFieldNumber].ToString());
                }
            }
        }

        /// <summary>
        /// Field selected.
        /// </summary>
        void OnIndexChangedAttributes(object sender, EventArgs e)
        {
            m_iFieldNumber = m_comboBoxAttributes.SelectedIndex;
            DisplayAttributes();
        }

        /// <summary>
        /// Encoding selected.
        /// </summary>
        void OnIndexChangedEncoding(object sender, EventArgs e)
        {
            String strLanguage = m_comboBoxEncoding.SelectedItem.ToString();
            switch (strLanguage)
            {
                case ASCII:
                    m_encoding = Encoding.ASCII;
                    break;

                case BigEndianUnicode:
                    m_encoding = Encoding.BigEndianUnicode;
                    break;

                case Unicode:
                    m_encoding = Encoding.Unicode;
                    break;

                case UTF7:
                    m_encoding = Encoding.UTF7;
                    break;

                case UTF8:
                    m_encoding = Encoding.UTF8;
                    break;

                case UTF32:
                    m_encoding = Encoding.UTF32;
                    break;

                case SystemDefault:
                    m_encoding = Encoding.Default;
                    break;
            }
            // The reader gets the new encoding before the reread so that the new records are
            // decoded with it, and the list is then rebuilt from those records.
            m_shpReader.m_encoding = m_encoding;
            m_aRecords = m_shpReader.ReadAll(m_strFilePath);
            DisplayAttributes();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Create the dialog controls.
        /// </summary>
        private void InitializeComponent()
        {
            m_listBox = new ListBox();
            m_labelRecords = new Label();
            m_comboBoxEncoding = new ComboBox();
            m_labelEncoding = new Label();
            m_buttonOK = new Button();
            m_comboBoxAttributes = new ComboBox();
            m_labelAttribute = new Label();
            m_labelShapefile = new Label();
            m_textBoxShapefile = new TextBox();
            m_labelExtraFiles = new Label();
            m_textBoxExtraFiles = new TextBox();
            SuspendLayout();
            //
            // m_listBox
            //
            m_listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_listBox.FormattingEnabled = true;
            m_listBox.Location = new System.Drawing.Point(12, 127);
            m_listBox.Name = "m_listBox";
            m_listBox.SelectionMode = SelectionMode.MultiSimple;
            m_listBox.Size = new System.Drawing.Size(409, 251);
            m_listBox.TabIndex = 0;
            //
            // m_labelRecords
            //
            m_labelRecords.AutoSize = true;
            m_labelRecords.Location = new System.Drawing.Point(9, 111);
            m_labelRecords.Name = "m_labelRecords";
            m_labelRecords.Size = new System.Drawing.Size(247, 13);
            m_labelRecords.TabIndex = 1;
            m_labelRecords.Text = "Records (select one or more):";
            //
            // m_comboBoxEncoding
            //
            m_comboBoxEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboBoxEncoding.FormattingEnabled = true;
            m_comboBoxEncoding.Location = new System.Drawing.Point(198, 76);
            m_comboBoxEncoding.Name = "m_comboBoxEncoding";
            m_comboBoxEncoding.Size = new System.Drawing.Size(109, 21);
            m_comboBoxEncoding.TabIndex = 2;
            m_comboBoxEncoding.SelectedIndexChanged += new EventHandler(OnIndexChangedEncoding);
            //
            // m_labelEncoding
            //
            m_labelEncoding.AutoSize = true;
            m_labelEncoding.Location = new System.Drawing.Point(195, 60);
            m_labelEncoding.Name = "m_labelEncoding";
            m_labelEncoding.Size = new System.Drawing.Size(82, 13);
            m_labelEncoding.TabIndex = 3;
            m_labelEncoding.Text = "Text encoding:";
            //
            // m_buttonOK
            //
            m_buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonOK.DialogResult = DialogResult.OK;
            m_buttonOK.Location = new System.Drawing.Point(346, 76);
            m_buttonOK.Name = "m_buttonOK";
            m_buttonOK.Size = new System.Drawing.Size(75, 23);
            m_buttonOK.TabIndex = 4;
            m_buttonOK.Text = "OK";
            m_buttonOK.UseVisualStyleBackColor = true;
            //
            // m_comboBoxAttributes
            //
            m_comboBoxAttributes.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboBoxAttributes.FormattingEnabled = true;
            m_comboBoxAttributes.Location = new System.Drawing.Point(12, 76);
            m_comboBoxAttributes.Name = "m_comboBoxAttributes";
            m_comboBoxAttributes.Size = new System.Drawing.Size(180, 21);
            m_comboBoxAttributes.TabIndex = 5;
            m_comboBoxAttributes.SelectedIndexChanged += new EventHandler(OnIndexChangedAttributes);
            //
            // m_labelAttribute
            //
            m_labelAttribute.AutoSize = true;
            m_labelAttribute.Location = new System.Drawing.Point(9, 60);
            m_labelAttribute.Name = "m_labelAttribute";
            m_labelAttribute.Size = new System.Drawing.Size(57, 13);
            m_labelAttribute.TabIndex = 6;
            m_labelAttribute.Text = "Attribute:";
            //
            // m_labelShapefile
            //
            m_labelShapefile.AutoSize = true;
            m_labelShapefile.Location = new System.Drawing.Point(9, 9);
            m_labelShapefile.Name = "m_labelShapefile";
            m_labelShapefile.Size = new System.Drawing.Size(52, 13);
            m_labelShapefile.TabIndex = 7;
            m_labelShapefile.Text = "Shapefile:";
            //
            // m_textBoxShapefile
            //
            m_textBoxShapefile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_textBoxShapefile.Location = new System.Drawing.Point(70, 6);
            m_textBoxShapefile.Name = "m_textBoxShapefile";
            m_textBoxShapefile.ReadOnly = true;
            m_textBoxShapefile.Size = new System.Drawing.Size(351, 20);
            m_textBoxShapefile.TabIndex = 8;
            //
            // m_labelExtraFiles
            //
            m_labelExtraFiles.AutoSize = true;
            m_labelExtraFiles.Location = new System.Drawing.Point(9, 33);
            m_labelExtraFiles.Name = "m_labelExtraFiles";
            m_labelExtraFiles.Size = new System.Drawing.Size(33, 13);
            m_labelExtraFiles.TabIndex = 9;
            m_labelExtraFiles.Text = "Extra:";
            //
            // m_textBoxExtraFiles
            //
            m_textBoxExtraFiles.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_textBoxExtraFiles.Location = new System.Drawing.Point(70, 30);
            m_textBoxExtraFiles.Name = "m_textBoxExtraFiles";
            m_textBoxExtraFiles.ReadOnly = true;
            m_textBoxExtraFiles.Size = new System.Drawing.Size(351, 20);
            m_textBoxExtraFiles.TabIndex = 10;
            //
            // ExTable
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(433, 392);
            Controls.Add(m_textBoxExtraFiles);
            Controls.Add(m_labelExtraFiles);
            Controls.Add(m_textBoxShapefile);
            Controls.Add(m_labelShapefile);
            Controls.Add(m_labelAttribute);
            Controls.Add(m_comboBoxAttributes);
            Controls.Add(m_buttonOK);
            Controls.Add(m_labelEncoding);
            Controls.Add(m_comboBoxEncoding);
            Controls.Add(m_labelRecords);
            Controls.Add(m_listBox);
            Name = "ExTable";
            ShowIcon = false;
            Text = "Shapefile records";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
