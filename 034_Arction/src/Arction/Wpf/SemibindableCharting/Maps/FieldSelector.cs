/*
 * Runs a dialog where the user picks, from shapefile records, which attribute names each item and
 * which optional population, country and line-width attributes to use. It also lets the user
 * choose which items and attributes to store, and set layer colors. The constructor hides inputs
 * the layer type does not use. SetRecords must then be called to fill every list from the first
 * record's keys, and to fill the item list from the chosen name attribute. The filter and toggle
 * handlers change item check states; after the dialog closes, the caller reads indices and colors
 * through the getters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    internal partial class FieldSelector : Form
    {
        /// <summary>
        /// Records passed to SetRecords. The stored-items list is built one row per record in this
        /// order, so a list index is also a record index.
        /// </summary>
        private List<ShapefileReader.SHPRecord> m_records;
        /// <summary>
        /// Tracks whether the last toggle checked every item. It is reset to false whenever the
        /// item list is rebuilt, so the next toggle checks all.
        /// </summary>
        private bool m_bAllCountriesSelected;

        /// <summary>
        /// Initial name attribute index applied to the name combo box in SetRecords; -1 leaves it
        /// unselected.
        /// </summary>
        private int m_iNameField = -1;

        /// <summary>
        /// Records are not known yet, so every field and item list stays empty until SetRecords is
        /// called.
        /// </summary>
        public FieldSelector(MapLayer.LayerType layerType, string strFilename, string strLayerName, int nameField)
        {
            InitializeComponent();

            textBoxFileName.Text = strFilename;
            textBoxLayerName.Text = strLayerName;
            m_iNameField = nameField;

            // City hides the line-width field; Road and River hide country and population; Lake
            // hides all three; Land hides line width and country; any other type shows all of
            // them.
            switch (layerType)
            {
                case MapLayer.LayerType.City:
                            labelLineStrokeWidthField.Visible = false;
                            comboBoxLineStrokeWidthField.Visible = false;
                            break;
                case MapLayer.LayerType.Road:
                case MapLayer.LayerType.River: 
                        labelCountryNameField.Visible = false;
                        comboBoxCountryNameField.Visible = false;
                        labelPopulationField.Visible = false;
                        comboBoxPopulationField.Visible = false;
                        break;
                case MapLayer.LayerType.Lake:
                        labelCountryNameField.Visible = false;
                        comboBoxCountryNameField.Visible = false;
                        labelPopulationField.Visible = false;
                        comboBoxPopulationField.Visible = false;
                        labelLineStrokeWidthField.Visible = false;
                        comboBoxLineStrokeWidthField.Visible = false;
                        break;
                case MapLayer.LayerType.Land:
                        labelLineStrokeWidthField.Visible = false;
                        comboBoxLineStrokeWidthField.Visible = false;
                        labelCountryNameField.Visible = false;
                        comboBoxCountryNameField.Visible = false;
                        break;

                default: break;
            }
            

            // Help text and the country tooltip describe areas for Land and Lake, points for City,
            // and lines for every other type.
            if (layerType == MapLayer.LayerType.Land || layerType == MapLayer.LayerType.Lake)
            {
                textBoxHelp.Text = "Select area data items and fields. Items are polygons in the shp file and fields are shp records related to the field. Fields are stored to the file with the related area. Country field is a cross reference field to point data (use if adding point data [e.g. cities]). Parent country field contains country field for items.";
                toolTip1.SetToolTip(comboBoxCountryNameField, "Country name field in area data.");
            }
            else if (layerType == MapLayer.LayerType.City)
            {
                textBoxHelp.Text = "Select point data items and fields. Items are points in the shp file and fields are shp records related to the field. Fields are stored to the file with the related point.";
            
                toolTip1.SetToolTip(comboBoxCountryNameField, "Country name field in point data.");
                

            }
            else
            {
                textBoxHelp.Text = "Select line data items and fields. Items are lines in the shp file and fields are shp records related to the field. Fields are stored to the file with the related line.";

                toolTip1.SetToolTip(comboBoxCountryNameField, "Country name field in line data.");
            }

            // Presets four custom colors in the one picker shared by all three color buttons.
            colorDialog1.CustomColors = new int[] { 9225926, 5811115, (int)0xFF8000, 0xC08000 };
        }

        /// <summary>
        /// Field names come only from the first record's keys, so all records are expected to share
        /// that key order. With an empty list, no field list is filled and the handler call below
        /// changes nothing.
        /// </summary>
        internal void SetRecords(List<ShapefileReader.SHPRecord> records)
        {
            m_records = records;

            if (0 < records.Count)
            {
                List<string> fieldNames = new List<string>();
                fieldNames.AddRange(records[0].Keys);

                object[] names = new Object[fieldNames.Count];
                for (int c = 0; c < fieldNames.Count; c++)
                {
                    names[c] = fieldNames[c];
                }

                checkedListBoxStoredFields.Items.AddRange(names);
                comboBoxItemFieldName.Items.AddRange(names);
                // Setting SelectedIndex needs m_iNameField between -1 and the field count minus
                // one; otherwise ComboBox throws ArgumentOutOfRangeException.
                comboBoxItemFieldName.SelectedIndex = m_iNameField;
                // The optional combos get "---" at index 0, so each field sits one slot higher
                // than in the key list, and their getters subtract one.
                string strEmpty = "---";
                comboBoxPopulationField.Items.Add(strEmpty);
                comboBoxPopulationField.Items.AddRange(names);
                comboBoxPopulationField.SelectedIndex = -1;
                comboBoxCountryNameField.Items.Add(strEmpty);
                comboBoxCountryNameField.Items.AddRange(names);
                comboBoxCountryNameField.SelectedIndex = -1;
                comboBoxLineStrokeWidthField.Items.Add(strEmpty);
                comboBoxLineStrokeWidthField.Items.AddRange(names);
                comboBoxLineStrokeWidthField.SelectedIndex = -1;
            }

            // Called directly because setting SelectedIndex raises the change event only when the
            // index changes. The handler returns early if no name field is selected.
            comboBoxItemFieldName_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// This combo has no placeholder, so its index equals the key index; it is -1 when nothing
        /// is selected.
        /// </summary>
        internal int GeItemNameField()
        {
            return comboBoxItemFieldName.SelectedIndex;
        }
        /// <summary>
        /// Example: with keys A, B, C, choosing B shows at combo index 2 and returns 1. Choosing
        /// "---" returns -1, as does having no selection.
        /// </summary>
        internal int GetPopulationField()
        {
            if (comboBoxPopulationField.SelectedItem != null)
            {
                return comboBoxPopulationField.SelectedIndex - 1;
            }
            return -1;
        }
        internal int GetCountryNameField()
        {
            if (comboBoxCountryNameField.SelectedItem != null)
            {
                return comboBoxCountryNameField.SelectedIndex - 1;
            }
            return -1;
        }

        /// <summary>
        /// Returns positions in the first record's key list, taken in the order CheckedIndices
        /// yields them.
        /// </summary>
        internal List<int> GetCheckedFields()
        {
            List<int> selectedFields = new List<int>();
            foreach (int checkedIndex in checkedListBoxStoredFields.CheckedIndices)
            {
                selectedFields.Add(checkedIndex);
            }
            return selectedFields;
        }

        /// <summary>
        /// The indices are record indices because the list rows are built one per record, in record
        /// order.
        /// </summary>
        internal List<int> GetCheckedItems()
        {
            List<int> indices = new List<int>(checkedListBoxStoredItems.CheckedIndices.Count);
            int count = checkedListBoxStoredItems.Items.Count;
            for (int i = 0; i < count; i++)
                if (checkedListBoxStoredItems.GetItemChecked(i))
                    indices.Add(i);
            return indices;
        }

        /// <summary>
        /// Colors come back as ARGB integers from the button's BackColor, which the matching click
        /// handler sets. If the user never picks a color, the button's initial BackColor is
        /// returned.
        /// </summary>
        internal int GetLayerColor()
        {
            return buttonLayerColor.BackColor.ToArgb();
        }
        internal int GetLayerColor2()
        {
            return buttonLayerColor2.BackColor.ToArgb();
        }
        internal int GetBorderColor()
        {
            return buttonBorderColor.BackColor.ToArgb();
        }
        /// <summary>
        /// Same offset rule as the population field: the combo index minus one, and -1 for "---" or
        /// no selection.
        /// </summary>
        internal int GetLineStrokeWidthFieldIndex()
        {
            if (comboBoxLineStrokeWidthField.SelectedItem != null)
            {
                return comboBoxLineStrokeWidthField.SelectedIndex - 1;
            }
            return -1;
        }

        /// <summary>
        /// Rebuilds the stored-items list with each record's value for the selected attribute. The
        /// attribute is found by name in the first record's keys, and that position then indexes
        /// every record's Values, so each record needs at least that many values. Rebuilding drops
        /// all existing checks.
        /// </summary>
        private void comboBoxItemFieldName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_records != null && 0 < m_records.Count && comboBoxItemFieldName.SelectedItem != null)
            { 
                List<string> items = new List<string>(m_records.Count);

                string strSelField = comboBoxItemFieldName.SelectedItem.ToString();
                int iNameField = -1;
                for (int i = 0; i < m_records[0].Keys.Count; i++)
                {
                    if (m_records[0].Keys[i] == strSelField)
                    {
                        iNameField = i;
                        break;
                    }
                }

                // A name missing from the keys leaves the current item list and its checks
                // untouched.
                if (iNameField < 0)
                {
                    return;
                }

                for (int c = 0; c < m_records.Count; c++)
                {
                    items.Add(m_records[c].Values[iNameField]);
                }

                checkedListBoxStoredItems.Items.Clear();
                checkedListBoxStoredItems.Items.AddRange(items.ToArray());

                m_bAllCountriesSelected = false;
            }
        }

        /// <summary>
        /// Sets every item to the opposite of the flag, then flips the flag. Right after a rebuild
        /// the first click checks all and the second unchecks all, whatever single checks were made
        /// in between.
        /// </summary>
        private void buttonToggleAllCountries_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < checkedListBoxStoredItems.Items.Count; i++)
            {
                checkedListBoxStoredItems.SetItemChecked(i, !m_bAllCountriesSelected);
            }

            m_bAllCountriesSelected = !m_bAllCountriesSelected;
        }

        /// <summary>
        /// Shows the filter dialog. On OK, it lists each chosen value as key = 'value' and checks
        /// the matching items. ClearSelected removes only the highlight, so earlier checks stay and
        /// the filter only adds checks.
        /// </summary>
        private void buttonSelectItemFilter_Click(object sender, EventArgs e)
        {
            ItemFilter itemFilter = new ItemFilter();
            itemFilter.SetRecords(m_records);

            if (itemFilter.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<string> checkedItems = itemFilter.GetCheckedItems();
                string strKeyField = itemFilter.GetItemField();

                listBoxItemSelectionFilters.Items.Clear();
                for (int i = 0; i < checkedItems.Count; i++)
                {
                    listBoxItemSelectionFilters.Items.Add(strKeyField + " = '" + checkedItems[i] + "'");
                }

                checkedListBoxStoredItems.ClearSelected();

                bool bInverted = checkBoxInvertedFilter.Checked;
                // Each row is matched against the record with the same index, using only the value
                // stored under the filter's key field.
                for (int icls = 0; icls < checkedListBoxStoredItems.Items.Count; icls++) // go through all items in list
                {
                    // Inverted mode repeats the same test once per chosen value. With no chosen
                    // values this loop never runs, so nothing is checked in either mode.
                    foreach (string strCheckedItem in checkedItems)
                    {
                        for (int i = 0; i < m_records[icls].Keys.Count; i++)
                        {
                            // Normal mode checks an item whose value equals one of the chosen
                            // values; for example, chosen values X and Y check the rows holding X
                            // or Y.
                            if (!bInverted)
                            {
                                if (m_records[icls].Keys[i] == strKeyField && m_records[icls].Values[i] == strCheckedItem)
                                {
                                    checkedListBoxStoredItems.SetItemChecked(icls, true);
                                }
                            }
                            else
                            {
                                // An item is checked when its value differs from every filter
                                // value.
                                if (m_records[icls].Keys[i] == strKeyField && !checkedItems.Contains(m_records[icls].Values[i]))
                                {
                                    checkedListBoxStoredItems.SetItemChecked(icls, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flips every item's check state rather than rerunning the filter. For example, with three
        /// rows and only one checked, the other two become checked and the first is cleared.
        /// </summary>
        private void checkBoxInvertedFilter_CheckedChanged(object sender, EventArgs e)
        {
            for (int icls = 0; icls < checkedListBoxStoredItems.Items.Count; icls++)
            {
                checkedListBoxStoredItems.SetItemChecked(icls, !checkedListBoxStoredItems.GetItemChecked(icls));
            }
        }

        /// <summary>
        /// The accepted color is kept in this button's own BackColor and read later by
        /// GetLayerColor; cancelling keeps the previous color.
        /// </summary>
        private void buttonLayerColor_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                buttonLayerColor.BackColor = colorDialog1.Color;
            }
        }

        private void buttonLayerColor2_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                buttonLayerColor2.BackColor = colorDialog1.Color;
            }
        }

        private void buttonBorderColor_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                buttonBorderColor.BackColor = colorDialog1.Color;
            }
        }
    }
}
