using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The dialog the map converter asks for the shape files to convert with (written for this build from
    /// MapConverter, which uses it): the files, each a layer named after the file, one layer type for all, the
    /// coordinate system's EPSG code and name, and an optional configuration file to write (map_directory_temp; a
    /// temporary one is made when it is left empty).
    /// </summary>
    internal class SelectFilesForm : Form
    {
        internal string map_directory_temp = "";

        private readonly ListBox m_listFiles = new ListBox();
        private readonly ComboBox m_comboType = new ComboBox();
        private readonly TextBox m_textEpsg = new TextBox();
        private readonly TextBox m_textEpsgName = new TextBox();

        internal SelectFilesForm()
        {
            Text = "Shape files to convert";
            Width = 480;
            Height = 320;

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            m_listFiles.Width = 440;
            m_listFiles.Height = 120;
            Button add = new Button { Text = "Add files...", AutoSize = true };
            add.Click += OnAddFiles;
            foreach (MapLayer.LayerType type in Enum.GetValues(typeof(MapLayer.LayerType)))
                m_comboType.Items.Add(type);
            m_comboType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboType.SelectedItem = MapLayer.LayerType.Other;
            m_textEpsg.Text = "4326";
            m_textEpsgName.Text = "WGS 84";
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            AcceptButton = ok;
            CancelButton = cancel;

            panel.Controls.Add(m_listFiles);
            panel.Controls.Add(add);
            panel.Controls.Add(new Label { Text = "Layer type", AutoSize = true });
            panel.Controls.Add(m_comboType);
            panel.Controls.Add(new Label { Text = "EPSG code and name", AutoSize = true });
            panel.Controls.Add(m_textEpsg);
            panel.Controls.Add(m_textEpsgName);
            panel.Controls.Add(ok);
            panel.Controls.Add(cancel);
            Controls.Add(panel);
        }

        /// <summary>The dialog with the given shape file already chosen.</summary>
        internal SelectFilesForm(string shpFile) : this()
        {
            if (!string.IsNullOrEmpty(shpFile))
                m_listFiles.Items.Add(shpFile);
        }

        private void OnAddFiles(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Shape files (*.shp)|*.shp", Multiselect = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    foreach (string file in dialog.FileNames)
                        m_listFiles.Items.Add(file);
            }
        }

        internal string[] GetFiles()
        {
            List<string> files = new List<string>();
            foreach (object item in m_listFiles.Items)
                files.Add(item.ToString());
            return files.ToArray();
        }

        internal string[] GetNamesOfLayers()
        {
            string[] files = GetFiles();
            string[] names = new string[files.Length];
            for (int i = 0; i < files.Length; i++)
                names[i] = Path.GetFileNameWithoutExtension(files[i]);
            return names;
        }

        internal MapLayer.LayerType[] GetMapLayerTypes()
        {
            MapLayer.LayerType[] types = new MapLayer.LayerType[m_listFiles.Items.Count];
            MapLayer.LayerType type = m_comboType.SelectedItem is MapLayer.LayerType ? (MapLayer.LayerType)m_comboType.SelectedItem : MapLayer.LayerType.Other;
            for (int i = 0; i < types.Length; i++)
                types[i] = type;
            return types;
        }

        internal int GetSelectedCoordinateSytemEpsg()
        {
            int epsg;
            return int.TryParse(m_textEpsg.Text, out epsg) ? epsg : 4326;
        }

        internal string GetSelectedCoordinateEpsgName()
        {
            return m_textEpsgName.Text;
        }
    }
}
