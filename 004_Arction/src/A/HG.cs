/*
 * Loads map layers from shapefiles and their attribute tables: for each layer ReadHeader reads
 * every point, polyline or polygon record of the geometry file into shared lists, then YB reads
 * the table, and records are paired with shapes by index. JB takes the key column, value columns,
 * rows and style from dialogs and can write those choices to an XmlWriter, while KB takes them
 * from stored settings for line and polygon layers and selects every row. Layers are processed
 * from the last index to the first. Once the areas of clip layer K are built, shapes of layers
 * processed later are kept only if a vertex lies inside or near one of those areas. Results go
 * into the per-layer arrays J for areas, M for lines and L for points, after which UpdateBounds
 * widens O, P, Q and T over them. The single reader A serves both files in turn, so a file's
 * shapes must be read before YB replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Xml;

namespace A
{
    using Arction.LightningChartUltimate;
    using Arction.LightningChartUltimate.Maps;

    /// <summary>
    /// Shape file reader.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Shape file reader.")]
    internal class HG
    {
        /// <summary>
        /// Shared reader: JB and KB open it on the geometry file, then YB closes it and replaces it
        /// with a reader on the attribute table, which YB closes itself before returning.
        /// </summary>
        internal BinaryReader A;
        /// <summary>
        /// Total file size from the header, in 16-bit words as the shapefile header stores it; the
        /// record loops stop once position reaches it.
        /// </summary>
        private int fileLength;
        private int version;
        /// <summary>
        /// Points of the most recently read point file, in record order, with NaN entries for null
        /// shapes; ReadPointLayer pairs them with table records by index.
        /// </summary>
        private HG.EG[] points;
        /// <summary>
        /// Count of 16-bit words consumed from the geometry file: each integer adds 2 and each
        /// double adds 4, so it is in the same unit as fileLength and the record content lengths.
        /// For example, the 100-byte header ends at 50.
        /// </summary>
        private int position;
        /// <summary>
        /// Per-layer results indexed like the file list: J holds area items, L point items and M
        /// line items. Entries stay null for skipped layers, and J is also null for a layer that
        /// kept no areas, while L and M then hold empty arrays.
        /// </summary>
        internal FG[][] J;
        internal EG[][] L;
        internal GG[][] M;

        /// <summary>
        /// Per-layer column numbers picked in the dialog, or -1. For point and line layers they are
        /// rewritten to the position of that column in the layer's value list: U before the row
        /// selection, V after it.
        /// </summary>
        internal int[] U;
        internal int[] V;

        /// <summary>
        /// Layer names, types and coordinate offsets, all indexed like the file list; when DB is
        /// null no offsets are applied.
        /// </summary>
        internal string[] BB;
        internal MapLayer.LayerType[] CB;
        internal PointDouble2D[] DB;

        /// <summary>
        /// Raw shapes of the most recently read polygon or polyline file, in record order. Null
        /// records are included as empty shapes, so the indexes match the attribute table.
        /// </summary>
        private List<AG> areas = new List<AG>();
        private List<BG> lines = new List<BG>();
        /// <summary>
        /// Index of the layer whose areas clip the others, or negative for none; clipping only
        /// takes effect once J[K] has been built.
        /// </summary>
        internal int K = -1;

        /// <summary>
        /// Running extremes of all loaded shapes, started at the opposite ends of the float range
        /// so the first value replaces each. With nothing loaded, FB and GB return float.MinValue
        /// and HB and IB return float.MaxValue. Nothing here resets them between loads, so each
        /// load only widens them.
        /// </summary>
        internal float O = float.MinValue, P = float.MinValue,
            Q = float.MaxValue, T = float.MaxValue;

        /// <summary>
        /// Receives layer settings while JB runs; KB sets it to null, so nothing is written then.
        /// </summary>
        private System.Xml.XmlWriter xmlWriter;

        /// <summary>
        /// Text file encoding.
        /// </summary>
        [NonSerialized] internal System.Text.Encoding AB = System.Text.Encoding.Default;

        /// <summary>
        /// Constructor.
        /// </summary>		
        [System.ComponentModel.Description("Constructor.")]
        public HG() { }

        /// <summary>
        /// Area longitude max.
        /// </summary>
        [System.ComponentModel.Description("Area longitude max.")]
        public float FB
        {
            get { return O; }
        }

        /// <summary>
        /// Area latitude max.
        /// </summary>
        [System.ComponentModel.Description("Area latitude max.")]
        public float GB
        {
            get { return P; }
        }

        /// <summary>
        /// Area longitude min.
        /// </summary>
        [System.ComponentModel.Description("Area longitude min.")]
        public float HB
        {
            get { return Q; }
        }

        /// <summary>
        /// Area latitude min.
        /// </summary>
        [System.ComponentModel.Description("Area latitude min.")]
        public float IB
        {
            get { return T; }
        }

        /// <summary>
        /// Read file data.
        /// </summary>
        [System.ComponentModel.Description("Read file data.")]
        public bool JB(string[] files, string[] names, MapLayer.LayerType[] types, PointDouble2D[] offsets, int clipLayer, XmlWriter writer)
        {
            // Earlier results are dropped first: J and M become null even when an empty file list
            // then makes the call return false, while L is replaced only after that check.
            this.J = null;
            this.points = null;
            this.M = null;
            this.BB = names;
            this.CB = types;
            this.DB = offsets;
            this.K = clipLayer;
            xmlWriter = writer;

            int count = files.Length;
            if (count == 0) return false;

            this.J = new FG[count][];
            this.L = new EG[count][];
            this.M = new GG[count][];

            this.U = new int[count];
            this.V = new int[count];
            // Layers are read from last to first. Because J[K] is filled only when layer K is
            // built, clipping applies to layers with a lower index than K, and layers read before
            // it are kept unclipped.
            for (int i = count - 1; 0 <= i; i--)
            {
                bool ok = false;
                string s = files[i];
                // ReadHeader reads every record of the geometry file into points, lines or areas
                // before YB replaces the reader, since both use the field A.
                this.A = new System.IO.BinaryReader(System.IO.File.Open(s, System.IO.FileMode.Open, System.IO.FileAccess.Read));
                int shapeType = this.ReadHeader(true, i);
                YF dialog = new YF(s, this.BB[i]);
                // When YF's JB returns false, the layer is skipped without reading its table. A
                // cancelled dialog still reads the table, but with the default encoding and no
                // filter column.
                if (dialog.JB())
                {
                    int column = -1;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        AB = dialog.KB();
                        column = dialog.MB();
                    }
                    else AB = System.Text.Encoding.Default;
                    List<DG> records = YB(s);

                    // Each value in the chosen column that equals one of the dialog's listed
                    // strings is blanked in every record. For example, with the strings {"n/a"}, a
                    // record whose column holds "n/a" gets "".
                    if (0 <= column && records != null)
                    {
                        List<string> strs = dialog.LB();
                        if (0 < strs.Count)
                        {
                            foreach (string str in strs)
                            {
                                foreach (DG dg in records)
                                {
                                    if (dg.B[column] == str) dg.B[column] = "";
                                }
                            }
                        }
                    }

                    // A table with no records closes the reader and skips the layer without
                    // failing the whole load.
                    if (records == null) this.A.Close();
                    else
                    {
                        // This element wraps the per-type settings written inside the Read*Layer
                        // method, so its end element is written only after the switch.
                        if (xmlWriter != null)
                        {
                            xmlWriter.WriteStartElement(TI.B(33440) + i.ToString());
                            xmlWriter.WriteElementString(TI.B(32343), files[i]);
                            xmlWriter.WriteElementString(TI.B(32352), this.BB[i]);
                            xmlWriter.WriteElementString(TI.B(32361), this.CB[i].ToString());
                            xmlWriter.WriteElementString(TI.B(32370), AB.ToString());
                        }
                        // Only shape types 1, 3 and 5 are handled; any other type leaves ok false,
                        // so JB returns false.
                        switch (shapeType)
                        {
                            case 1://Point
                                ok = this.ReadPointLayer(records, s, i, column);
                                break;
                            case 3://Polyline
                                ok = this.ReadLineLayer(records, s, i, column);
                                break;
                            case 5://Polygon
                                ok = this.ReadAreaLayer(records, s, i, column);
                                break;
                        }
                        if (xmlWriter != null)
                        {
                            xmlWriter.WriteEndElement();
                        }
                        this.A.Close();
                        // A failed layer stops the load at once: lower-index layers are not read
                        // and UpdateBounds is not run.
                        if (ok == false) return false;
                    }
                }
            }
            this.UpdateBounds();
            return true;
        }

        /// <summary>
        /// Rebuilds layers from map instead of dialogs, reading the file at map.C for every layer.
        /// Names and types come from the entries of map.G, the clip layer from map.B and each
        /// layer's text encoding from its entry's F.
        /// </summary>
        internal bool KB(MF map)
        {
            this.J = null;
            this.points = null;
            this.M = null;
            this.DB = null;
            this.K = map.B;
            xmlWriter = null;

            int count = map.G.Count;
            if (count == 0) return false;

            if (0 < map.G.Count)
            {
                this.BB = new string[map.G.Count];
                this.CB = new MapLayer.LayerType[map.G.Count];
                for (int k = 0; k < map.G.Count; k++)
                {
                    this.BB[k] = map.G[k].B;
                    this.CB[k] = map.G[k].C;
                }
            }

            this.J = new FG[count][];
            this.L = new EG[count][];
            this.M = new GG[count][];
            this.U = new int[count];
            this.V = new int[count];
            // The stored layer settings name no U or V column: -1 leaves them unused, where 0
            // would add column 0 to every layer and read it as U and V.
            for (int k = 0; k < count; k++) this.U[k] = this.V[k] = -1;

            for (int i = count - 1; 0 <= i; i--)
            {
                bool ok = false;
                this.A = new System.IO.BinaryReader(System.IO.File.Open(map.C, System.IO.FileMode.Open));
                int shapeType = this.ReadHeader(true, i);
                this.AB = map.G[i].F;

                // No filter column is used here, and every table row is selected: strs lists 0 to
                // records.Count - 1.
                int column = -1;
                List<DG> records = YB(map.C);
                if (records == null) this.A.Close();
                else
                {
                    int j = records.Count;
                    List<int> strs = new List<int>(j);
                    for (int k = 0; k < j; k++)
                        strs.Add(k);

                    switch (shapeType)
                    {
                        case 1://Point
                            // Point layers still go through ReadPointLayer, which shows its dialog
                            // even here.
                            ok = this.ReadPointLayer(records, map.C, i, column);
                            break;
                        case 3://Polyline
                            LF line = map.G[i].G as LF;

                            // line.H is passed by reference and comes back as the width column's
                            // position in the column list, not its table column number. The list
                            // passed as line.B may also gain the width column, because BuildLines
                            // appends to it.
                            ok = this.BuildLines(records, i, line.A, line.B, strs, ref line.H, line.C);
                            break;
                        case 5://Polygon
                            OF area = map.G[i].G as OF;

                            ok = this.BuildAreas(records, i, area.A, area.B, strs, area.I);
                            break;
                    }
                    this.A.Close();
                    if (ok == false) return false;
                }
            }
            this.UpdateBounds();
            return true;
        }

        /// <summary>
        /// Widens O, P, Q and T over the area and line bounding boxes, stored as [minX, minY, maxX,
        /// maxY], and over the point positions. A NaN point never changes a bound, because every
        /// comparison with NaN is false.
        /// </summary>
        private void UpdateBounds()
        {
            if (this.J != null && 0 < this.J.Length)
            {
                for (int i = 0; i < this.J.Length; i++)
                {
                    if (this.J[i] != null)
                    {
                        for (int j = 0; j < this.J[i].Length; j++)
                        {
                            FG a = this.J[i][j];
                            if (a.H.B[0] < this.Q) Q = (float)a.H.B[0];
                            if (a.H.B[1] < this.T) T = (float)a.H.B[1];
                            if (this.O < a.H.B[2]) O = (float)a.H.B[2];
                            if (this.P < a.H.B[3]) P = (float)a.H.B[3];
                        }
                    }
                }
            }

            if (this.M != null && 0 < this.M.Length)
            {
                for (int i = 0; i < this.M.Length; i++)
                {
                    if (this.M[i] != null)
                    {
                        for (int j = 0; j < this.M[i].Length; j++)
                        {
                            GG a = this.M[i][j];
                            if (a.I.B[0] < this.Q) Q = (float)a.I.B[0];
                            if (a.I.B[1] < this.T) T = (float)a.I.B[1];
                            if (this.O < a.I.B[2]) O = (float)a.I.B[2];
                            if (this.P < a.I.B[3]) P = (float)a.I.B[3];
                        }
                    }
                }
            }

            if (this.L != null && 0 < this.L.Length)
            {
                for (int i = 0; i < this.L.Length; i++)
                {
                    if (this.L[i] != null)
                    {
                        for (int j = 0; j < this.L[i].Length; j++)
                        {
                            EG a = this.L[i][j];
                            if (a.G.X < this.Q) Q = (float)a.G.X;
                            if (a.G.Y < this.T) T = (float)a.G.Y;
                            if (this.O < a.G.X) O = (float)a.G.X;
                            if (this.P < a.G.Y) P = (float)a.G.Y;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the column dialog for a polygon layer, writes the chosen settings when an
        /// XmlWriter is set, then builds the areas. It returns false only when the dialog is
        /// cancelled or no key column is chosen; an area layer left empty by BuildAreas still
        /// returns true.
        /// </summary>
        private bool ReadAreaLayer(List<DG> records, string path, int layer, int column)
        {
            PF dialog = new PF(this.CB[layer], path, this.BB[layer], column);
            dialog.Text = TI.B(33451) + this.BB[layer];
            dialog.RB(records);

            if (dialog.ShowDialog() != DialogResult.OK) return false;

            int keyColumn = dialog.SB();
            // A key column of -1 means none was chosen; the layer then fails and JB stops.
            if (keyColumn == -1) return false;

            List<int> strs = dialog.VB();
            List<int> rows = dialog.WB();
            this.U[layer] = dialog.TB();
            int styleIndex = dialog.XB();
            int secondOption = dialog.YB();
            int thirdOption = dialog.ZB();

            if (xmlWriter != null)
            {
                xmlWriter.WriteStartElement(TI.B(15167));
                xmlWriter.WriteElementString(TI.B(25976), keyColumn.ToString());
                xmlWriter.WriteElementString(TI.B(26051), this.U[layer].ToString());
                xmlWriter.WriteElementString(TI.B(26082), styleIndex.ToString());
                xmlWriter.WriteElementString(TI.B(26095), secondOption.ToString());
                xmlWriter.WriteElementString(TI.B(26108), thirdOption.ToString());
                xmlWriter.WriteStartElement(TI.B(25947));
                // Only the dialog's columns are written here; BuildAreas may append the U column
                // to the same list afterwards.
                int columnCount = strs.Count;
                for (int j = 0; j < columnCount; j++)
                {
                    string key = TI.B(476) + j.ToString();
                    string val = strs[j].ToString();
                    xmlWriter.WriteElementString(key, val);
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            this.BuildAreas(records, layer, keyColumn, strs, rows, styleIndex);
            return true;
        }

        /// <summary>
        /// Builds one item per selected row whose area has parts, holding the key value, the values
        /// of the chosen columns and the shape; all items share one names list. J[layer] stays null
        /// when nothing is kept, and the return value says whether anything was kept.
        /// </summary>
        private bool BuildAreas(List<DG> records, int layer, int keyColumn, List<int> columns, List<int> rows, int styleIndex)
        {
            List<string> names = new List<string>(columns.Count);

            // The U column is appended when missing so its value travels with each area; unlike
            // the line and point builders, U is not rewritten to its position in the list.
            if (0 <= this.U[layer] && !columns.Contains(this.U[layer])) columns.Add(this.U[layer]);

            for (int i = 0; i < columns.Count; i++)
            {
                // Field names come from the first record, since every record carries the same
                // names; column numbers beyond the field count are left out.
                if (columns[i] < records[0].A.Count) names.Add(records[0].A[columns[i]]);
            }
            List<FG> result = new List<FG>();

            for (int i = 0; i < rows.Count; i++)
            {
                // rows holds record indexes, which double as indexes into areas because the table
                // and the shapes follow the same order.
                int x = rows[i];
                List<string> strs = new List<string>();
                for (int j = 0; j < columns.Count; j++)
                {
                    if (columns[j] < records[x].B.Count) strs.Add(records[x].B[columns[j]]);
                }

                FG area = new FG();
                // The key is read from the record even when the area is then skipped below.
                area.F = records[x].B[keyColumn];
                area.A = names;
                area.C = styleIndex;
                // Record row x is paired with the area at the same index; areas with zero parts
                // are kept when read so rows stay aligned, and such areas are skipped here.
                if (this.areas[x].C == 0) continue;
                area.H = this.areas[x];
                area.B = strs;
                // When this layer is K itself, J[K] is still null here because it is assigned only
                // after the loop, so the clip layer is never clipped against itself.
                if (0 <= K && this.J[K] != null)
                {
                    if (AreaIntersectsAreas(this.J[K], area.H)) result.Add(area);
                }
                else result.Add(area);
            }
            // An empty result is stored as null rather than an empty array, so such a layer cannot
            // then serve as a clip layer.
            this.J[layer] = 0 < result.Count ? result.ToArray() : null;
            return this.J[layer] != null;
        }

        /// <summary>
        /// Shows the dialog for a point layer, pairs table records with the points read from the
        /// file, and keeps the selected rows that have a position and pass the clip test. Once the
        /// dialog is accepted with a key column, L[layer] is set even when empty and the method
        /// returns true.
        /// </summary>
        private bool ReadPointLayer(List<DG> records, string path, int layer, int column)
        {
            PF dialog = new PF(this.CB[layer], path, this.BB[layer], column);

            dialog.Text = TI.B(33451) + this.BB[layer];
            dialog.RB(records);
            if (dialog.ShowDialog() != DialogResult.OK) return false;
            int keyColumn = dialog.SB();
            if (keyColumn == -1) return false;
            List<int> strs = dialog.VB();
            List<int> rows = dialog.WB();
            this.U[layer] = dialog.TB();
            this.V[layer] = dialog.UB();
            int styleIndex = dialog.XB();

            int count = 0;
            if (xmlWriter != null)
            {
                xmlWriter.WriteStartElement(TI.B(32387));
                xmlWriter.WriteElementString(TI.B(25965), styleIndex.ToString());
                xmlWriter.WriteElementString(TI.B(25976), keyColumn.ToString());
                xmlWriter.WriteStartElement(TI.B(25947));
                count = strs.Count;
                for (int gg = 0; gg < count; gg++)
                {
                    xmlWriter.WriteElementString(TI.B(476) + gg.ToString(), strs[gg].ToString());
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            // U and V are appended after the settings are written, so the XML lists only the
            // dialog's columns.
            if (0 <= this.U[layer] && !strs.Contains(this.U[layer])) strs.Add(this.U[layer]);
            if (0 <= this.V[layer] && !strs.Contains(this.V[layer])) strs.Add(this.V[layer]);

            count = strs.Count;
            List<string> names = new List<string>(count);
            for (int aa = 0; aa < count; aa++) names.Add(records[0].A[strs[aa]]);
            // Records and points are paired by index up to the shorter count. Each point object
            // from points gets its record's names and values set in place.
            count = records.Count;
            if (points.Length < count) count = points.Length;
            List<EG> all = new List<EG>(count);
            for (int aa = 0; aa < count; aa++)
            {
                DG dg = records[aa];
                EG eg = points[aa];
                eg.A = dg.A;
                eg.B = dg.B;
                all.Add(eg);
            }
            // U becomes its position in strs. For example, with strs [4, 7] and U = 9, strs grows
            // to [4, 7, 9] and U becomes 2, which indexes each point's value list; a U of -1
            // matches nothing and stays -1.
            for (int i = 0; i < strs.Count; i++)
            {
                if (strs[i] == this.U[layer])
                {
                    this.U[layer] = i;
                    break;
                }
            }

            // DB Keys
            List<EG> selected = new List<EG>();
            foreach (int row in rows)
            {
                // Rows past the paired records, and null shapes, are ignored.
                if (all.Count > row && !double.IsNaN(all[row].G.X))
                {
                    List<string> strings = new List<string>(strs.Count);
                    for (int aa = 0; aa < strs.Count; aa++)
                        strings.Add(all[row].B[strs[aa]]);

                    EG eg = new EG();
                    eg.A = names;
                    // The key is read from the full record values, so keyColumn stays a table
                    // column number.
                    eg.F = all[row].B[keyColumn];
                    eg.C = styleIndex;
                    eg.B = strings;
                    eg.G = all[row].G;
                    if (0 <= K && this.J[K] != null)
                    {
                        // EC tests the position against every area of the clip layer, and a point
                        // that fails is dropped.
                        if (EC(this.J[K], eg.G)) selected.Add(eg);
                    }
                    else
                    {
                        selected.Add(eg);
                    }
                }
            }
            // V is rewritten only after the selection loop, which does not read it.
            for (int i = 0; i < strs.Count; i++)
            {
                if (strs[i] == this.V[layer])
                {
                    this.V[layer] = i;
                    break;
                }
            }

            this.L[layer] = selected.ToArray();
            return true;
        }

        /// <summary>
        /// Shows the dialog for a polyline layer, writes the style, key, V and width columns and
        /// the chosen columns when an XmlWriter is set, then builds the lines. Like ReadAreaLayer,
        /// it returns true even if no line is kept.
        /// </summary>
        private bool ReadLineLayer(List<DG> records, string path, int layer, int column)
        {
            var dialog = new PF(this.CB[layer], path, this.BB[layer], column);

            dialog.Text = TI.B(33451) + this.BB[layer];
            dialog.RB(records);
            if (dialog.ShowDialog() != DialogResult.OK) return false;
            int keyColumn = dialog.SB();
            if (keyColumn == -1) return false;
            List<int> strs = dialog.VB();
            List<int> rows = dialog.WB();
            this.U[layer] = dialog.TB();
            this.V[layer] = dialog.UB();

            int widthColumn = dialog.AC();
            int styleIndex = dialog.XB();


            int count = 0;
            if (xmlWriter != null)
            {
                xmlWriter.WriteStartElement(TI.B(15125));
                xmlWriter.WriteElementString(TI.B(25965), styleIndex.ToString());
                xmlWriter.WriteElementString(TI.B(25976), keyColumn.ToString());
                // V is written as a table column number, since BuildLines has not yet rewritten
                // it.
                xmlWriter.WriteElementString(TI.B(25995), this.V[layer].ToString());
                xmlWriter.WriteElementString(TI.B(26020), widthColumn.ToString());
                xmlWriter.WriteStartElement(TI.B(25947));

                count = strs.Count;
                for (int j = 0; j < count; j++)
                {
                    xmlWriter.WriteElementString(TI.B(476) + j.ToString(), strs[j].ToString());
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }

            this.BuildLines(records, layer, keyColumn, strs, rows, ref widthColumn, styleIndex);
            return true;
        }

        /// <summary>
        /// Appends U, V and the width column to columns when missing, pairs records with lines by
        /// index, then builds one item per selected row that has parts. widthColumn is rewritten
        /// through ref to its position in columns, so the caller's variable changes too. M[layer]
        /// holds the result, and the return is true only if anything was kept.
        /// </summary>
        private bool BuildLines(List<DG> records, int layer, int keyColumn, List<int> columns, List<int> rows, ref int widthColumn, int styleIndex)
        {
            if (0 <= this.U[layer] && !columns.Contains(this.U[layer])) columns.Add(this.U[layer]);
            if (0 <= this.V[layer] && !columns.Contains(this.V[layer])) columns.Add(this.V[layer]);
            if (0 <= widthColumn && !columns.Contains(widthColumn)) columns.Add(widthColumn);

            int h = columns.Count;
            List<string> names = new List<string>(h);
            // Field names come from the first record. Unlike BuildAreas there is no range check,
            // so each column must be within the table's field count.
            for (int i = 0; i < h; i++) names.Add(records[0].A[columns[i]]);

            h = records.Count;
            // Lines with zero parts are kept when read, so records pair with lines by index; only
            // the shorter list's length is paired.
            if (this.lines.Count < h) h = this.lines.Count;
            List<GG> all = new List<GG>(h);
            for (int i = 0; i < h; i++)
            {
                DG record = records[i];
                GG e = new GG();
                e.A = record.A;
                e.B = record.B;
                e.I = this.lines[i];
                all.Add(e);
            }
            // U and the width column are rewritten to their positions before the loop, because the
            // width is then read by position from each line's value list; V is rewritten after the
            // loop.
            for (int i = 0; i < columns.Count; i++)
            {
                if (columns[i] == this.U[layer])
                {
                    this.U[layer] = i;
                    break;
                }
            }

            for (int i = 0; i < columns.Count; i++)
            {
                if (columns[i] == widthColumn)
                {
                    widthColumn = i;
                    break;
                }
            }

            List<GG> selected = new List<GG>();

            foreach (int row in rows)
            {
                // Rows past the paired records, and lines with zero parts, are ignored.
                if (all.Count > row && 0 < all[row].I.C)
                {
                    List<string> strings = new List<string>(columns.Count);
                    for (int i = 0; i < columns.Count; i++) strings.Add(all[row].B[columns[i]]);
                    GG e = new GG();
                    e.A = names;
                    e.F = all[row].B[keyColumn];
                    e.C = styleIndex;
                    e.B = strings;
                    e.I = all[row].I;

                    // Width defaults to 1 without a width column. The text is parsed with the
                    // invariant culture, allowing only a decimal point, so "2.5" gives 2.5, while
                    // "-1", "1,5" or an empty value fail and give 0, as TryParse sets m to 0 on
                    // failure.
                    float s = 1;
                    if (0 <= widthColumn)
                    {
                        double m;
                        double.TryParse(strings[widthColumn], System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out m);
                        s = (float)m;
                    }
                    e.J = s;

                    if (0 <= K && this.J[K] != null)
                    {
                        // Only the line's vertices are tested against the clip areas, not its
                        // segments.
                        if (LineIntersectsAreas(this.J[K], e.I)) selected.Add(e);
                    }
                    else selected.Add(e);
                }
            }
            for (int i = 0; i < columns.Count; i++)
            {
                if (columns[i] == this.V[layer])
                {
                    this.V[layer] = i;
                    break;
                }
            }
            this.M[layer] = selected.ToArray();
            return 0 < selected.Count;
        }

        /// <summary>
        /// Reads the 100-byte shapefile header and, when readContent is true, every record after
        /// it. It returns the shape type, or -1 when there is no reader; a wrong file code throws.
        /// </summary>
        private int ReadHeader(bool readContent, int layer)
        {
            if (this.A == null) return -1;

            // File code, followed by five unused integers
            int fileCode = this.ReadBigEndianInt();
            // 9994 is the shapefile file code, stored big-endian; the five integers after it are
            // skipped.
            if (fileCode != 9994) throw new Exception(TI.B(33498));
            for (int i = 0; i < 5; i++) this.ReadBigEndianInt();

            // File length
            this.fileLength = this.ReadBigEndianInt();

            // Version
            version = this.ReadLittleEndianInt();
            // Shape type
            int shapeType = this.ReadLittleEndianInt();
            // A file whose type is 0 returns before the bounding box or any record is read.
            if (shapeType == 0) return shapeType;

            // Bounding box

            if (!readContent) return shapeType;

            // The header's bounding box, eight doubles for the X, Y, Z and M ranges, is skipped;
            // bounds are taken from the shapes instead.
            for (int i = 0; i < 8; i++) this.ReadDouble();

            switch (shapeType)
            {
                case 1://Point
                    this.ReadPoints(layer);
                    break;
                case 3://Polyline
                    this.ReadLines(layer);
                    break;
                case 5://Polygon
                    this.ReadAreas(layer);
                    break;
            }
            return shapeType;
        }


        /// <summary>
        /// Reads polyline records until position reaches fileLength, ReadLine returns null, or any
        /// exception is thrown; lines read before a failure are kept.
        /// </summary>
        private void ReadLines(int layer)
        {
            lines = new List<BG>();
            while (position < fileLength)
            {
                try
                {
                    BG line = this.ReadLine(layer);
                    if (line != null)
                    {
                        lines.Add(line);
                    }
                    else break;
                }
                catch (System.Exception)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one polyline record: bounding box, part count, point count, part start indexes and
        /// points. It returns null for a type other than 0 or 3, or when the counts exceed the
        /// bytes remaining.
        /// </summary>
        private BG ReadLine(int layer)
        {
            BG line = new BG();
            line.A = this.ReadRecordHeader();

            int start = position;
            int shapeType = this.ReadLittleEndianInt();
            // A null shape with no content past its type is returned as an empty line with zero
            // parts, which BuildLines then skips.
            if (shapeType == 0 && line.A.B <= 2) return line;
            if (shapeType != 3) return null;

            line.B = new double[4];
            for (int i = 0; i < 4; i++)
                line.B[i] = this.ReadDouble();

            // NumParts
            int NumParts = this.ReadLittleEndianInt();

            // NumPoints	
            int NumPoints = this.ReadLittleEndianInt();

            // Counts are checked against the bytes left before any array is sized from them: each
            // part index takes 4 bytes and each point two 8-byte doubles.
            if (!this.FitsInStream(NumParts, 4) || !this.FitsInStream(NumPoints, 16)) return null;

            line.C = NumParts;
            line.F = new PointDouble2D[NumParts][];
            int[] partStarts = new int[NumParts];
            for (int i = 0; i < NumParts; i++)
            {
                partStarts[i] = this.ReadLittleEndianInt();
            }
            int pointsRead = 0;
            // Each part's point count is the gap to the next part's start, and the last part takes
            // what remains. For example, with NumPoints 10 and starts [0, 4], part 0 has 4 points
            // and part 1 has 10 - 4 = 6.
            for (int i = 0; i < NumParts; i++)
            {
                int count = 0;
                if (i == NumParts - 1) count = NumPoints - pointsRead;
                else count = partStarts[i + 1] - partStarts[i];

                if (count > 0)
                {
                    if (!this.FitsInStream(count, 16)) return null;

                    double X = this.ReadDouble();
                    double Y = this.ReadDouble();

                    // When DB is set and this layer's offset is not zero, the results of
                    // ChartTools.DB, given the X offset and the point's Y, and of ChartTools.EB,
                    // given the Y offset, are added to the point.
                    if (this.DB != null)
                    {
                        if (this.DB[layer].X != 0 || this.DB[layer].Y != 0)
                        {
                            double x = ChartTools.DB(this.DB[layer].X, Y);
                            double y = ChartTools.EB(this.DB[layer].Y);

                            X += x;
                            Y += y;
                        }
                    }

                    PointDouble2D[] part = new PointDouble2D[count];
                    int last = 0; part[last] = new PointDouble2D(X, Y);
                    for (int j = 1; j < count; j++)
                    {
                        X = this.ReadDouble();
                        Y = this.ReadDouble();
                        if (this.DB != null)
                        {
                            if (this.DB[layer].X != 0 || this.DB[layer].Y != 0)
                            {
                                double x = ChartTools.DB(this.DB[layer].X, Y);
                                double y = ChartTools.EB(this.DB[layer].Y);

                                X += x;
                                Y += y;
                            }
                        }
                        // A point equal to the last kept point is dropped. For example, (1,1),
                        // (1,1), (2,3) keeps (1,1) and (2,3), so last ends at 1.
                        if (X != part[last].X || Y != part[last].Y) part[++last] = new PointDouble2D(X, Y);
                    }
                    pointsRead += count;
                    // A part left with fewer than two distinct points is stored as null; parts
                    // whose count is not positive also stay null.
                    if (last < 1) line.F[i] = null;
                    else
                    {
                        if (part.Length != last + 1) Array.Resize<PointDouble2D>(ref part, last + 1);
                        line.F[i] = part;
                    }
                }
            }
            while (position < start + line.A.B) this.ReadLittleEndianInt();
            return line;
        }

        /// <summary>
        /// Reads point records until position reaches fileLength. Each record is a header, a type
        /// and two doubles cast to float, and a type other than 0 or 1 ends the read at once.
        /// </summary>
        private void ReadPoints(int layer)
        {
            points = null;
            List<EG> list = new List<EG>(1000);
            while (position < this.fileLength)
            {
                this.ReadRecordHeader();
                int shapeType = this.ReadLittleEndianInt(); // Point type, 0 or 1
                if (shapeType != 1 && shapeType != 0) return;
                // A null shape keeps its place with a NaN point, so points stay paired with records.
                if (shapeType == 0) { list.Add(new EG(float.NaN, float.NaN)); continue; }
                float lon = (float)this.ReadDouble(), lat = (float)this.ReadDouble();

                if (this.DB != null)
                {
                    if (this.DB[layer].X != 0 || this.DB[layer].Y != 0)
                    {
                        float x = (float)ChartTools.DB(this.DB[layer].X, lat);
                        float y = (float)ChartTools.EB(this.DB[layer].Y);

                        lon += x;
                        lat += y;
                    }
                }

                list.Add(new EG(lon, lat));
            }
            // A file with no point records leaves points null.
            if (0 < list.Count) points = list.ToArray();
        }

        /// <summary>
        /// Reads polygon records until the end of the file or the first null result from ReadArea;
        /// the list is cleared first, so it holds only the current file.
        /// </summary>
        private void ReadAreas(int layer)
        {
            areas.Clear();
            while (position < fileLength)
            {
                AG area = this.ReadArea(layer);
                if (area == null) break;
                areas.Add(area);
            }
        }

        /// <summary>
        /// Reads one polygon record in the same layout as ReadLine, but every part with a positive
        /// point count is kept, even one with a single distinct point.
        /// </summary>
        private AG ReadArea(int layer)
        {
            AG area = new AG();
            // Record header
            area.A = this.ReadRecordHeader();

            area.B = new double[4];

            int shapeType = this.ReadLittleEndianInt();
            // A null shape with no content past its type yields an empty area with zero parts,
            // which BuildAreas then skips.
            if (shapeType == 0 && area.A.B <= 2) return area;
            else if (shapeType != 5) return null;

            for (int i = 0; i < 4; i++)
                area.B[i] = this.ReadDouble();

            area.C = this.ReadLittleEndianInt(); // NumParts
            int pointCount = this.ReadLittleEndianInt(); // NumPoints
            if (!this.FitsInStream(area.C, 4) || !this.FitsInStream(pointCount, 16)) return null;
            area.F = new PointDouble2D[area.C][];
            int[] partStarts = new int[area.C];
            for (int i = 0; i < area.C; i++)
            {
                partStarts[i] = this.ReadLittleEndianInt(); // Part index
            }
            int pointsRead = 0, pointsKept = 0;
            // Parts whose count is not positive stay null in F.
            for (int i = 0; i < area.C; i++)
            {
                int count = 0;
                if (i == area.C - 1) count = pointCount - pointsRead;
                else count = partStarts[i + 1] - partStarts[i];

                if (count > 0)
                {
                    if (!this.FitsInStream(count, 16)) return null;

                    PointDouble2D p = new PointDouble2D();
                    p.X = this.ReadDouble();
                    p.Y = this.ReadDouble();

                    if (this.DB != null)
                    {
                        if (this.DB[layer].X != 0 || this.DB[layer].Y != 0)
                        {
                            double x = ChartTools.DB(this.DB[layer].X, p.Y);
                            double y = ChartTools.EB(this.DB[layer].Y);
                            p = new PointDouble2D(p.X + x, p.Y + y);
                        }
                    }

                    PointDouble2D[] part = new PointDouble2D[count];
                    int last = 0; part[last] = p; pointsRead++; pointsKept++;

                    for (int j = 1; j < count; j++)
                    {
                        p = new PointDouble2D();
                        p.X = this.ReadDouble();
                        p.Y = this.ReadDouble();

                        if (this.DB != null)
                        {
                            if (this.DB[layer].X != 0 || this.DB[layer].Y != 0)
                            {
                                double x = ChartTools.DB(this.DB[layer].X, p.Y);
                                double y = ChartTools.EB(this.DB[layer].Y);
                                p = new PointDouble2D(p.X + x, p.Y + y);
                            }
                        }

                        // Consecutive duplicate points are dropped, and the array is then trimmed
                        // to the points kept.
                        if (p.X != part[last].X || p.Y != part[last].Y) { part[++last] = p; pointsKept++; }
                        pointsRead++;
                    }
                    Array.Resize<PointDouble2D>(ref part, last + 1);
                    area.F[i] = part;
                }
            }
            return area;
        }

        /// <summary>
        /// Record number, then content length, both big-endian; the length counts 16-bit words.
        /// </summary>
        private ZF ReadRecordHeader()
        {
            ZF header = new ZF();
            header.A = this.ReadBigEndianInt();
            header.B = this.ReadBigEndianInt();
            return header;
        }

        /// <summary>
        /// Reads the attribute table beside the geometry file; its path is the geometry path cut at
        /// the last occurrence of one string, with another string appended. It closes the current
        /// reader and resets position. It returns one record per table row, each holding the field
        /// names and the trimmed values, or null when the table has no rows.
        /// </summary>
        internal List<DG> YB(string path)
        {
            if (this.A != null) this.A.Close();
            position = 0;

            string dbfPath = path.Substring(0, path.LastIndexOf(TI.B(443))) + TI.B(33549);

            // FileShare.ReadWrite lets the table open while another process has it open for
            // writing.
            this.A = new System.IO.BinaryReader(System.IO.File.Open(dbfPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite));

            // The 32-byte table header holds version and date bytes, the record count as a
            // little-endian integer, the header and record sizes, and reserved bytes; only the
            // record count is kept.
            this.A.ReadByte();
            this.A.ReadByte();
            this.A.ReadByte();
            this.A.ReadByte();
            int recordCount = this.ReadLittleEndianInt(); // Record count
            this.A.ReadInt16();
            this.A.ReadInt16();
            for (int j = 12; j <= 27; j++) this.A.ReadByte();
            this.A.ReadByte();
            this.A.ReadByte();
            this.A.ReadInt16();
            byte next = 0;
            List<CG> fields = new List<CG>();

            // Each field descriptor is 32 bytes: an 11-byte name padded with zero bytes, a
            // one-byte type, four reserved bytes, the field size, and further bytes that are
            // skipped. The loop ends when the next byte is 13, which closes the descriptor list.
            do
            {
                byte[] bytes = this.A.ReadBytes(11);
                int length = bytes.Length;
                // Trailing zero bytes are cut off the name, so "NAME" padded to 11 bytes decodes
                // as "NAME".
                for (; 0 < length && bytes[length - 1] == 0; length--) ;
                string name = this.AB.GetString(bytes, 0, length);
                bytes = this.A.ReadBytes(1);
                string type = this.AB.GetString(bytes);
                for (int k = 12; k <= 15; k++) this.A.ReadByte();
                int size = this.A.ReadByte();
                this.A.ReadByte();
                this.A.ReadInt16();
                this.A.ReadByte();
                this.A.ReadInt16();
                this.A.ReadByte();
                for (int k = 24; k <= 30; k++) this.A.ReadByte();
                this.A.ReadByte();
                // PeekChar looks ahead without consuming and uses the reader's own encoding, UTF-8
                // by default, rather than AB.
                next = (byte)this.A.PeekChar();
                CG field = new CG();
                field.A = name;
                field.C = size;
                field.B = type;
                fields.Add(field);
            } while (next != 13);

            // Consumes the 13 byte that ends the descriptors, so the reader sits at the first
            // record.
            this.A.ReadByte();

            // Records
            long remaining = this.A.BaseStream.Length - this.A.BaseStream.Position;
            List<DG> records = new List<DG>((int)Math.Max(0L, Math.Min((long)recordCount, remaining)));
            for (int counter = 0; counter < recordCount; counter++)
            {
                // A leading 42 byte marks a deleted record; it is kept with empty values so records
                // stay paired with shapes by index.
                bool isDeleted = this.A.ReadByte() == 42;
                DG record = new DG();
                for (int ii = 0; ii < fields.Count; ii++)
                {
                    CG field = fields[ii];
                    // Values are fixed width: each field takes exactly its descriptor's size in
                    // bytes, decoded with AB and trimmed of surrounding whitespace.
                    byte[] bytes = this.A.ReadBytes(field.C);
                    string value = "";
                    if (isDeleted == false)
                    {
                        value = this.AB.GetString(bytes).Trim();
                    }
                    // Every record carries its own list of field names next to its values, so
                    // names and values line up by position.
                    record.A.Add(field.A);
                    record.B.Add(value);
                }
                records.Add(record);
            }
            this.A.Close();
            // A table with no records gives null, which callers treat as a layer to skip.
            if (records.Count < 1) return null;
            return records;
        }

        /// <summary>
        /// Composes four bytes, most significant first, so the bytes 00 00 27 0A give 9994. Like
        /// the other readers, it adds 2 words to position.
        /// </summary>
        private int ReadBigEndianInt()
        {
            this.position += 2;
            byte[] bytes = this.A.ReadBytes(4);
            return bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3];
        }

        // For little endian

        private int ReadLittleEndianInt()
        {
            // BinaryReader.ReadInt32 reads little-endian, the byte order used for the version,
            // types and counts.
            this.position += 2;

            return this.A.ReadInt32();
        }

        private double ReadDouble()
        {
            this.position += 4;
            double value = this.A.ReadDouble();
            return value;
        }

        /// <summary>
        /// Checks that count items of itemSize bytes fit in what is left of the stream. The product
        /// is taken as long, so 600,000,000 times 16 cannot overflow int, and a negative count
        /// fails.
        /// </summary>
        private bool FitsInStream(int count, int itemSize)
        {
            return 0 <= count && (long)count * itemSize <= this.A.BaseStream.Length - this.A.BaseStream.Position;
        }

        /// <summary>
        /// Returns true as soon as any vertex of any part of the line lies inside any part of a
        /// clip area. A bounding-box check comes first, then FC decides.
        /// </summary>
        private static bool LineIntersectsAreas(FG[] clipAreas, BG line)
        {
            int count = clipAreas.Length;
            for (int i = 0; i < count; i++)
            {
                AG a = clipAreas[i].H;
                for (int j = 0; j < line.F.Length; j++)
                {
                    foreach (PointDouble2D s in line.F[j])
                    {
                        if (IsInsideBox(a.B, s))
                        {
                            for (int k = 0; k < a.F.Length; k++)
                            {
                                if (FC(s, a.F[k])) return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same vertex test as LineIntersectsAreas to every part of area.
        /// </summary>
        private static bool AreaIntersectsAreas(FG[] clipAreas, AG area)
        {
            int count = clipAreas.Length;
            for (int i = 0; i < count; i++)
            {
                AG a = clipAreas[i].H;

                for (int j = 0; j < area.F.Length; j++)
                {
                    foreach (PointDouble2D s in area.F[j])
                    {
                        if (IsInsideBox(a.B, s))
                        {
                            for (int k = 0; k < a.F.Length; k++)
                            {
                                if (FC(s, a.F[k])) return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests a single point against the clip layer: each area's bounding box first, then each
        /// of its a.C parts with FC.
        /// </summary>
        internal static bool EC(FG[] clipAreas, PointDouble2D point)
        {
            int count = clipAreas.Length;
            for (int i = 0; i < count; i++)
            {
                AG a = clipAreas[i].H;
                if (IsInsideBox(a.B, point))
                {
                    for (int j = 0; j < a.C; j++)
                    {
                        if (FC(point, a.F[j])) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Even-odd ray test: each edge from vertex j to vertex i toggles inside when it straddles
        /// the point's Y and crosses to the right of the point. For the square (0,0), (2,0), (2,2),
        /// (0,2) and the point (1,1), only the edge from (2,0) to (2,2) crosses to the right, at x
        /// = 2, so inside ends true.
        /// </summary>
        public static bool FC(PointDouble2D point, PointDouble2D[] polygon)
        {
            int count = polygon.Length;
            int j = count - 1;
            double d = double.MaxValue;
            double x = point.X, y = point.Y;
            bool inside = false;
            System.Drawing.PointF location = new System.Drawing.PointF((float)point.X, (float)point.Y);
            int nearest = 0;
            for (int i = 0; i < count; j = i++)
            {
                if ((polygon[i].Y > y) != (polygon[j].Y > y) && (x < (polygon[j].X - polygon[i].X) * (y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)) inside = !inside;
                // The same pass finds the nearest vertex. If ChartTools.CalculateMapDistance
                // between the point and that vertex is below 2, the point counts as inside even
                // when the ray test says otherwise; both points are cast to float for this.
                double dx = location.X - polygon[i].X, dy = location.Y - polygon[i].Y;
                double dif = dx * dx + dy * dy;
                if (dif < d)
                {
                    d = dif;
                    nearest = i;
                }
            }
            System.Drawing.PointF nearestPoint = new System.Drawing.PointF((float)polygon[nearest].X, (float)polygon[nearest].Y);
            d = ChartTools.CalculateMapDistance(location, nearestPoint);
            if (d < 2)
            {
                inside = true;
            }
            return inside;
        }

        /// <summary>
        /// box is [minX, minY, maxX, maxY] as in the shape records, and points on its edges count
        /// as inside.
        /// </summary>
        private static bool IsInsideBox(double[] box, PointDouble2D point)
        {
            return box[0] <= point.X && point.X <= box[2] && box[1] <= point.Y && point.Y <= box[3];
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// A polygon record: header, bounding box [minX, minY, maxX, maxY], part count and the
        /// parts' points; C is 0 for a null shape.
        /// </summary>
        internal class AG
        {
            internal ZF A;
            internal double[] B;
            internal int C;
            internal PointDouble2D[][] F;
        }

        /// <summary>
        /// A polyline record laid out like AG; entries of F are null for parts with fewer than two
        /// distinct points.
        /// </summary>
        internal class BG
        {
            internal ZF A;
            internal double[] B;
            internal int C;
            internal PointDouble2D[][] F;
        }

        /// <summary>
        /// An attribute field: its name, its one-character type and its size in bytes.
        /// </summary>
        internal struct CG
        {
            internal string A;
            internal string B;
            internal int C;
        }

        /// <summary>
        /// One table row: A holds the field names and B the values, in the same order.
        /// </summary>
        internal class DG
        {
            internal List<string> A;
            internal List<string> B;
            internal int C;

            public DG()
            {
                A = new List<string>();
                B = new List<string>();
            }
        }

        /// <summary>
        /// A point item; G holds the position, which is NaN for a null shape.
        /// </summary>
        internal class EG : DG
        {
            internal string F;
            internal PointDouble2D G;
            public EG()
            {
            }

            public EG(float x, float y)
            {
                this.G.X = x;
                this.G.Y = y;
            }
        }

        /// <summary>
        /// An area item: F holds the key column's value and H the polygon.
        /// </summary>
        internal class FG : DG
        {
            internal string F;
            internal AG H;
        }

        internal class GG : DG
        {
            internal string F;
            internal BG I;
            internal float J;
        }

        /// <summary>
        /// A record header: A is the record number and B the content length in 16-bit words.
        /// </summary>
        internal struct ZF
        {
            internal int A;
            internal int B;
        }
    }
}
