using System;
using System.Windows.Forms;
using System.Drawing;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    partial class FieldSelector
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.comboBoxItemFieldName = new System.Windows.Forms.ComboBox();
            this.checkedListBoxStoredItems = new System.Windows.Forms.CheckedListBox();
            this.buttonToggleAllCountries = new System.Windows.Forms.Button();
            this.checkedListBoxStoredFields = new System.Windows.Forms.CheckedListBox();
            this.labelPopulationField = new System.Windows.Forms.Label();
            this.comboBoxPopulationField = new System.Windows.Forms.ComboBox();
            this.comboBoxCountryNameField = new System.Windows.Forms.ComboBox();
            this.labelCountryNameField = new System.Windows.Forms.Label();
            this.groupBoxSelectStoredItems = new System.Windows.Forms.GroupBox();
            this.checkBoxInvertedFilter = new System.Windows.Forms.CheckBox();
            this.buttonSelectItemFilter = new System.Windows.Forms.Button();
            this.listBoxItemSelectionFilters = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBoxStoredFields = new System.Windows.Forms.GroupBox();
            this.textBoxHelp = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxLayerName = new System.Windows.Forms.TextBox();
            this.labelLayerColors = new System.Windows.Forms.Label();
            this.buttonLayerColor = new System.Windows.Forms.Button();
            this.buttonLayerColor2 = new System.Windows.Forms.Button();
            this.labelBorderColor = new System.Windows.Forms.Label();
            this.buttonBorderColor = new System.Windows.Forms.Button();
            this.labelLineStrokeWidthField = new System.Windows.Forms.Label();
            this.comboBoxLineStrokeWidthField = new System.Windows.Forms.ComboBox();
            this.groupBoxSelectStoredItems.SuspendLayout();
            this.groupBoxStoredFields.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name field";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(575, 28);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // comboBoxItemFieldName
            // 
            this.comboBoxItemFieldName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxItemFieldName.FormattingEnabled = true;
            this.comboBoxItemFieldName.Location = new System.Drawing.Point(11, 54);
            this.comboBoxItemFieldName.Name = "comboBoxItemFieldName";
            this.comboBoxItemFieldName.Size = new System.Drawing.Size(142, 21);
            this.comboBoxItemFieldName.TabIndex = 1;
            this.comboBoxItemFieldName.SelectedIndexChanged += new System.EventHandler(this.comboBoxItemFieldName_SelectedIndexChanged);
            // 
            // checkedListBoxStoredItems
            // 
            this.checkedListBoxStoredItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.checkedListBoxStoredItems.CheckOnClick = true;
            this.checkedListBoxStoredItems.FormattingEnabled = true;
            this.checkedListBoxStoredItems.Location = new System.Drawing.Point(9, 48);
            this.checkedListBoxStoredItems.Name = "checkedListBoxStoredItems";
            this.checkedListBoxStoredItems.Size = new System.Drawing.Size(159, 229);
            this.checkedListBoxStoredItems.TabIndex = 6;
            // 
            // buttonToggleAllCountries
            // 
            this.buttonToggleAllCountries.Location = new System.Drawing.Point(9, 19);
            this.buttonToggleAllCountries.Name = "buttonToggleAllCountries";
            this.buttonToggleAllCountries.Size = new System.Drawing.Size(75, 23);
            this.buttonToggleAllCountries.TabIndex = 5;
            this.buttonToggleAllCountries.Text = "Toggle all";
            this.buttonToggleAllCountries.UseVisualStyleBackColor = true;
            this.buttonToggleAllCountries.Click += new System.EventHandler(this.buttonToggleAllCountries_Click);
            // 
            // checkedListBoxStoredFields
            // 
            this.checkedListBoxStoredFields.CheckOnClick = true;
            this.checkedListBoxStoredFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxStoredFields.FormattingEnabled = true;
            this.checkedListBoxStoredFields.Location = new System.Drawing.Point(3, 16);
            this.checkedListBoxStoredFields.Name = "checkedListBoxStoredFields";
            this.checkedListBoxStoredFields.Size = new System.Drawing.Size(199, 259);
            this.checkedListBoxStoredFields.TabIndex = 8;
            // 
            // labelPopulationField
            // 
            this.labelPopulationField.AutoSize = true;
            this.labelPopulationField.Location = new System.Drawing.Point(8, 78);
            this.labelPopulationField.Name = "labelPopulationField";
            this.labelPopulationField.Size = new System.Drawing.Size(79, 13);
            this.labelPopulationField.TabIndex = 2;
            this.labelPopulationField.Text = "Population field";
            // 
            // comboBoxPopulationField
            // 
            this.comboBoxPopulationField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPopulationField.FormattingEnabled = true;
            this.comboBoxPopulationField.Location = new System.Drawing.Point(11, 95);
            this.comboBoxPopulationField.Name = "comboBoxPopulationField";
            this.comboBoxPopulationField.Size = new System.Drawing.Size(139, 21);
            this.comboBoxPopulationField.TabIndex = 3;
            // 
            // comboBoxCountryNameField
            // 
            this.comboBoxCountryNameField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCountryNameField.FormattingEnabled = true;
            this.comboBoxCountryNameField.Location = new System.Drawing.Point(184, 95);
            this.comboBoxCountryNameField.Name = "comboBoxCountryNameField";
            this.comboBoxCountryNameField.Size = new System.Drawing.Size(121, 21);
            this.comboBoxCountryNameField.TabIndex = 10;
            // 
            // labelCountryNameField
            // 
            this.labelCountryNameField.AutoSize = true;
            this.labelCountryNameField.Location = new System.Drawing.Point(181, 79);
            this.labelCountryNameField.Name = "labelCountryNameField";
            this.labelCountryNameField.Size = new System.Drawing.Size(65, 13);
            this.labelCountryNameField.TabIndex = 11;
            this.labelCountryNameField.Text = "Country field";
            // 
            // groupBoxSelectStoredItems
            // 
            this.groupBoxSelectStoredItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxSelectStoredItems.Controls.Add(this.checkBoxInvertedFilter);
            this.groupBoxSelectStoredItems.Controls.Add(this.buttonSelectItemFilter);
            this.groupBoxSelectStoredItems.Controls.Add(this.listBoxItemSelectionFilters);
            this.groupBoxSelectStoredItems.Controls.Add(this.label2);
            this.groupBoxSelectStoredItems.Controls.Add(this.buttonToggleAllCountries);
            this.groupBoxSelectStoredItems.Controls.Add(this.checkedListBoxStoredItems);
            this.groupBoxSelectStoredItems.Location = new System.Drawing.Point(8, 124);
            this.groupBoxSelectStoredItems.Name = "groupBoxSelectStoredItems";
            this.groupBoxSelectStoredItems.Size = new System.Drawing.Size(431, 279);
            this.groupBoxSelectStoredItems.TabIndex = 12;
            this.groupBoxSelectStoredItems.TabStop = false;
            this.groupBoxSelectStoredItems.Text = "Select stored items";
            // 
            // checkBoxInvertedFilter
            // 
            this.checkBoxInvertedFilter.AutoSize = true;
            this.checkBoxInvertedFilter.Location = new System.Drawing.Point(360, 23);
            this.checkBoxInvertedFilter.Name = "checkBoxInvertedFilter";
            this.checkBoxInvertedFilter.Size = new System.Drawing.Size(65, 17);
            this.checkBoxInvertedFilter.TabIndex = 10;
            this.checkBoxInvertedFilter.Text = "Inverted";
            this.checkBoxInvertedFilter.UseVisualStyleBackColor = true;
            this.checkBoxInvertedFilter.CheckedChanged += new System.EventHandler(this.checkBoxInvertedFilter_CheckedChanged);
            // 
            // buttonSelectItemFilter
            // 
            this.buttonSelectItemFilter.Location = new System.Drawing.Point(221, 19);
            this.buttonSelectItemFilter.Name = "buttonSelectItemFilter";
            this.buttonSelectItemFilter.Size = new System.Drawing.Size(76, 23);
            this.buttonSelectItemFilter.TabIndex = 9;
            this.buttonSelectItemFilter.Text = "Select...";
            this.buttonSelectItemFilter.UseVisualStyleBackColor = true;
            this.buttonSelectItemFilter.Click += new System.EventHandler(this.buttonSelectItemFilter_Click);
            // 
            // listBoxItemSelectionFilters
            // 
            this.listBoxItemSelectionFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxItemSelectionFilters.FormattingEnabled = true;
            this.listBoxItemSelectionFilters.Location = new System.Drawing.Point(189, 48);
            this.listBoxItemSelectionFilters.Name = "listBoxItemSelectionFilters";
            this.listBoxItemSelectionFilters.Size = new System.Drawing.Size(236, 225);
            this.listBoxItemSelectionFilters.TabIndex = 8;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(186, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Filter";
            // 
            // groupBoxStoredFields
            // 
            this.groupBoxStoredFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxStoredFields.Controls.Add(this.checkedListBoxStoredFields);
            this.groupBoxStoredFields.Location = new System.Drawing.Point(445, 124);
            this.groupBoxStoredFields.Name = "groupBoxStoredFields";
            this.groupBoxStoredFields.Size = new System.Drawing.Size(205, 279);
            this.groupBoxStoredFields.TabIndex = 13;
            this.groupBoxStoredFields.TabStop = false;
            this.groupBoxStoredFields.Text = "Select stored fields per item";
            // 
            // textBoxHelp
            // 
            this.textBoxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxHelp.Location = new System.Drawing.Point(11, 412);
            this.textBoxHelp.Multiline = true;
            this.textBoxHelp.Name = "textBoxHelp";
            this.textBoxHelp.ReadOnly = true;
            this.textBoxHelp.Size = new System.Drawing.Size(639, 37);
            this.textBoxHelp.TabIndex = 14;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "File name:";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFileName.Location = new System.Drawing.Point(69, 6);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.ReadOnly = true;
            this.textBoxFileName.Size = new System.Drawing.Size(332, 20);
            this.textBoxFileName.TabIndex = 16;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(407, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 13);
            this.label4.TabIndex = 17;
            this.label4.Text = "Layer name:";
            // 
            // textBoxLayerName
            // 
            this.textBoxLayerName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLayerName.Location = new System.Drawing.Point(472, 6);
            this.textBoxLayerName.Name = "textBoxLayerName";
            this.textBoxLayerName.ReadOnly = true;
            this.textBoxLayerName.Size = new System.Drawing.Size(92, 20);
            this.textBoxLayerName.TabIndex = 18;
            // 
            // labelLayerColors
            // 
            this.labelLayerColors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLayerColors.AutoSize = true;
            this.labelLayerColors.Location = new System.Drawing.Point(407, 34);
            this.labelLayerColors.Name = "labelLayerColors";
            this.labelLayerColors.Size = new System.Drawing.Size(59, 13);
            this.labelLayerColors.TabIndex = 19;
            this.labelLayerColors.Text = "Layer color";
            this.labelLayerColors.Visible = false;
            // 
            // buttonLayerColor
            // 
            this.buttonLayerColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLayerColor.Location = new System.Drawing.Point(472, 28);
            this.buttonLayerColor.Name = "buttonLayerColor";
            this.buttonLayerColor.Size = new System.Drawing.Size(32, 23);
            this.buttonLayerColor.TabIndex = 20;
            this.buttonLayerColor.UseVisualStyleBackColor = true;
            this.buttonLayerColor.Visible = false;
            this.buttonLayerColor.Click += new System.EventHandler(this.buttonLayerColor_Click);
            // 
            // buttonLayerColor2
            // 
            this.buttonLayerColor2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLayerColor2.Location = new System.Drawing.Point(504, 28);
            this.buttonLayerColor2.Name = "buttonLayerColor2";
            this.buttonLayerColor2.Size = new System.Drawing.Size(32, 23);
            this.buttonLayerColor2.TabIndex = 21;
            this.buttonLayerColor2.UseVisualStyleBackColor = true;
            this.buttonLayerColor2.Visible = false;
            this.buttonLayerColor2.Click += new System.EventHandler(this.buttonLayerColor2_Click);
            // 
            // labelBorderColor
            // 
            this.labelBorderColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelBorderColor.AutoSize = true;
            this.labelBorderColor.Location = new System.Drawing.Point(408, 57);
            this.labelBorderColor.Name = "labelBorderColor";
            this.labelBorderColor.Size = new System.Drawing.Size(64, 13);
            this.labelBorderColor.TabIndex = 22;
            this.labelBorderColor.Text = "Border color";
            this.labelBorderColor.Visible = false;
            // 
            // buttonBorderColor
            // 
            this.buttonBorderColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBorderColor.Location = new System.Drawing.Point(472, 54);
            this.buttonBorderColor.Name = "buttonBorderColor";
            this.buttonBorderColor.Size = new System.Drawing.Size(64, 23);
            this.buttonBorderColor.TabIndex = 23;
            this.buttonBorderColor.UseVisualStyleBackColor = true;
            this.buttonBorderColor.Visible = false;
            this.buttonBorderColor.Click += new System.EventHandler(this.buttonBorderColor_Click);
            // 
            // labelLineStrokeWidthField
            // 
            this.labelLineStrokeWidthField.AutoSize = true;
            this.labelLineStrokeWidthField.Location = new System.Drawing.Point(181, 37);
            this.labelLineStrokeWidthField.Name = "labelLineStrokeWidthField";
            this.labelLineStrokeWidthField.Size = new System.Drawing.Size(109, 13);
            this.labelLineStrokeWidthField.TabIndex = 24;
            this.labelLineStrokeWidthField.Text = "Line stroke width field";
            // 
            // comboBoxLineStrokeWidthField
            // 
            this.comboBoxLineStrokeWidthField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLineStrokeWidthField.FormattingEnabled = true;
            this.comboBoxLineStrokeWidthField.Location = new System.Drawing.Point(184, 54);
            this.comboBoxLineStrokeWidthField.Name = "comboBoxLineStrokeWidthField";
            this.comboBoxLineStrokeWidthField.Size = new System.Drawing.Size(121, 21);
            this.comboBoxLineStrokeWidthField.TabIndex = 25;
            // 
            // FieldSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(662, 461);
            this.Controls.Add(this.comboBoxLineStrokeWidthField);
            this.Controls.Add(this.labelLineStrokeWidthField);
            this.Controls.Add(this.buttonBorderColor);
            this.Controls.Add(this.labelBorderColor);
            this.Controls.Add(this.buttonLayerColor2);
            this.Controls.Add(this.buttonLayerColor);
            this.Controls.Add(this.labelLayerColors);
            this.Controls.Add(this.textBoxLayerName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxHelp);
            this.Controls.Add(this.groupBoxStoredFields);
            this.Controls.Add(this.groupBoxSelectStoredItems);
            this.Controls.Add(this.labelCountryNameField);
            this.Controls.Add(this.comboBoxCountryNameField);
            this.Controls.Add(this.comboBoxPopulationField);
            this.Controls.Add(this.labelPopulationField);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.comboBoxItemFieldName);
            this.Controls.Add(this.label1);
            this.Name = "FieldSelector";
            this.ShowIcon = false;
            this.Text = "Select name field and stored items";
            this.groupBoxSelectStoredItems.ResumeLayout(false);
            this.groupBoxSelectStoredItems.PerformLayout();
            this.groupBoxStoredFields.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private Button buttonOK;
        private ComboBox comboBoxItemFieldName;
        private CheckedListBox checkedListBoxStoredItems;
        private Button buttonToggleAllCountries;
        private CheckedListBox checkedListBoxStoredFields;
        private Label labelPopulationField;
        private ComboBox comboBoxPopulationField;
        private ComboBox comboBoxCountryNameField;
        private Label labelCountryNameField;
        private GroupBox groupBoxSelectStoredItems;
        private GroupBox groupBoxStoredFields;
        private Button buttonSelectItemFilter;
        private Label label2;
        private ListBox listBoxItemSelectionFilters;
        private CheckBox checkBoxInvertedFilter;
        private TextBox textBoxHelp;
        private ToolTip toolTip1;
        private ColorDialog colorDialog1;
        private Label label3;
        private TextBox textBoxFileName;
        private Label label4;
        private TextBox textBoxLayerName;
        private Label labelLayerColors;
        private Button buttonLayerColor;
        private Button buttonLayerColor2;
        private Label labelBorderColor;
        private Button buttonBorderColor;
        private Label labelLineStrokeWidthField;
        private ComboBox comboBoxLineStrokeWidthField;
    }
}
