/*
 * Loads shapefile layers. For each input file it parses the binary geometry into point, polyline
 * or polygon records and reads the companion .DBF attribute table. It then pairs attribute rows
 * with geometry by index and stores labelled shapes per file in m_ShapePoints, m_ShapeArcs or
 * m_ShapePolygons. ReadFileData drives this through user dialogs and can log the choices to an
 * XmlWriter, while ReadFileData_XML replays stored layer options. For each file ReadHeader must
 * run before GetFieldList, which closes the geometry reader and reuses binReader for the table,
 * and all reads share m_nPreviousLength, a count of 16-bit words consumed. ConvertBoundaries
 * finally widens the area limits that the properties expose.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Text;
using Arction.Wpf.SemibindableCharting;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    /// <summary>
    /// The reader, the current file's raw geometry lists and the per-file result arrays are all
    /// fields. The methods below therefore have to run in the order the two Read methods call them,
    /// and two overlapping loads on one instance would share this state.
    /// </summary>
    [TypeConverter(typeof(Arction.Wpf.SemibindableCharting.TypeConverters.GeneralTypeConverter))]
    [Description("Shape file reader.")]
    class MapLayerShape
    {
        #region Type definitions ..............................................................................

        /// <summary>
        /// Per-record header of the geometry file: the record number and the content length, both
        /// big-endian, with the length counted in 16-bit words. A length of 2 means the content is
        /// only the 4-byte shape type.
        /// </summary>
        internal struct ShapeFileRecordHeader
        {
            internal int nRecordNumber;
            internal int nLength;
        }

        /// <summary>
        /// Polygon geometry. arBox holds minimum X, minimum Y, maximum X and maximum Y in that
        /// order, as IsInside reads it. arPoints has one vertex array per part, with consecutive
        /// repeated vertices dropped; a part stays null when the file gives it no points.
        /// </summary>
        internal class ShapeFilePolygonRecord
        {
            internal ShapeFileRecordHeader Header;
            internal double[] arBox;
            internal int nParts;
            internal PointDouble2D[][] arPoints;

            public ShapeFilePolygonRecord()
            {
            }
        }

        /// <summary>
        /// Same layout as the polygon record, filled by ReadArcRecords. Here a part also stays null
        /// when fewer than two distinct vertices remain after repeats are dropped.
        /// </summary>
        internal class ShapeFilePolylineRecord
        {
            internal ShapeFileRecordHeader Header;
            internal double[] arBox;
            internal int nParts;
            internal PointDouble2D[][] arPoints;

            public ShapeFilePolylineRecord()
            {
            }
        }

        /// <summary>
        /// One attribute row. sName and sDesignation are parallel lists: the field name and the
        /// row's trimmed value sit at the same position. The Assign methods narrow both to the
        /// selected columns and reuse nAttrib for the chosen fill or line colour.
        /// </summary>
        internal class ShapeFileDataField
        {
            internal List<string> sName;
            internal List<string> sDesignation;
            internal int nAttrib;

            public ShapeFileDataField()
            {
                sName = new List<string>();
                sDesignation = new List<string>();
            }
        }

        /// <summary>
        /// Point shape with its attribute row. The float constructor is used while reading
        /// geometry, and ReadPolygonData_Mod2 attaches the row later.
        /// </summary>
        internal class ShapeFilePoint : ShapeFileDataField
        {
            internal string sLabel;
            internal PointDouble2D Point;

            public ShapeFilePoint()
                : base()
            {
            }

            public ShapeFilePoint(
                float p_fX,
                float p_fY)
            {
                Point.X = p_fX;
                Point.Y = p_fY;
            }
        }

        /// <summary>
        /// Polygon shape. Record is assigned from m_List by reference, so it shares that list's
        /// arrays, and sLabel holds the row's value in the chosen key column.
        /// </summary>
        internal class ShapeFilePolygon : ShapeFileDataField
        {
            internal string sLabel;
            internal ShapeFilePolygonRecord Record;

            public ShapeFilePolygon()
            {
            }
        }

        /// <summary>
        /// Polyline shape. fValue is the number parsed from the chosen value column, or 1 when no
        /// value column is chosen.
        /// </summary>
        internal class ShapeFileArc : ShapeFileDataField
        {
            internal string sLabel;
            internal ShapeFilePolylineRecord Record;
            internal float fValue;

            public ShapeFileArc()
            {
            }
        }

        /// <summary>
        /// One .DBF field descriptor: the name with trailing zero bytes removed, the single type
        /// character, and the byte width every row uses for this field.
        /// </summary>
        internal struct ShapeFileAttributeField
        {
            internal string FieldName;
            internal string FieldDesignation;
            internal int FieldLength;
        }

        #endregion

        #region Fields ........................................................................................

        /// <summary>
        /// Shared reader. The Read methods open it on the geometry file, then GetFieldList closes
        /// it and reopens it on the .DBF.
        /// </summary>
        internal BinaryReader binReader = null;

        /// <summary>
        /// File length from the geometry header, in 16-bit words and including the 100-byte header.
        /// It is compared against m_nPreviousLength to end the record loops.
        /// </summary>
        int m_nFileLength;
        int m_nFileVersion;
        /// <summary>
        /// Points of the current point file in file order, with null shapes skipped. It stays null
        /// when the file has none or when an unexpected shape type stops reading.
        /// </summary>
        ShapeFilePoint[] m_arPoints;
        /// <summary>
        /// Words consumed so far: each int adds 2 and each double adds 4. After ReadHeader on a
        /// fresh count the total is 14 + 4 + 32 = 50, the header size in words, so it lines up with
        /// m_nFileLength. GetFieldList resets it.
        /// </summary>
        int m_nPreviousLength;
        /// <summary>
        /// Polygon records of the current file. Index i is paired with attribute row i, and null
        /// shapes are not stored here.
        /// </summary>
        List<ShapeFilePolygonRecord> m_List = new List<ShapeFilePolygonRecord>();
        /// <summary>
        /// Polyline records of the current file, paired with attribute rows by index in the same
        /// way as m_List.
        /// </summary>
        List<ShapeFilePolylineRecord> m_List2 = new List<ShapeFilePolylineRecord>();
        /// <summary>
        /// Shape type codes as they appear in the file header and in record contents.
        /// </summary>
        const int NULLSHAPE = 0;
        const int POINT = 1;
        const int ARC = 3;
        const int POLYGON = 5;
        /// <summary>
        /// Results per input file, indexed like the file arrays passed in. A slot stays null when
        /// its file was skipped or has not been read yet.
        /// </summary>
        internal ShapeFilePolygon[][] m_ShapePolygons = null;
        internal ShapeFilePoint[][] m_ShapePoints = null;
        internal ShapeFileArc[][] m_ShapeArcs = null;
        /// <summary>
        /// Per file, this first holds the column index picked in the dialog. The arc and point
        /// methods then rewrite it to that column's position inside each shape's narrowed
        /// sDesignation list. -1 means none.
        /// </summary>
        internal int[] m_nIndexLongitude = null;
        internal int[] m_nIndexLatitude = null;
        internal string[] m_sNames = null;
        internal MapLayer.LayerType[] m_aenTypes = null;
        /// <summary>
        /// Per-file offset added to every coordinate read. A null array or a zero offset leaves
        /// coordinates as read.
        /// </summary>
        internal PointDouble2D[] m_aptShifts = null;
        /// <summary>
        /// Optional log of the dialog choices; null skips all XML output.
        /// </summary>
        XmlWriter m_xWriter = null;
        /// <summary>
        /// Index of a file whose polygons clip the other layers: a shape is kept only when one of
        /// its vertices falls inside one of those polygons. -1 disables clipping, and so does a
        /// slot that is still null when a layer is assigned.
        /// </summary>
        internal int m_nFilterKey = -1;
        /// <summary>
        /// The area limits start inverted so that the first shape ConvertBoundaries sees sets them.
        /// Neither read method resets them, so they keep widening across loads on one instance.
        /// </summary>
        internal float m_fMaxLongitude = float.MinValue;
        internal float m_fMaxLatitude = float.MinValue;
        internal float m_fMinLongitude = float.MaxValue;
        internal float m_fMinLatitude = float.MaxValue;
        /// <summary>
        /// Encoding used for .DBF field names and values. ReadFileData sets it from the code page
        /// dialog, and ReadFileData_XML sets it from each stored layer.
        /// </summary>
        [NonSerialized]
        internal Encoding m_Encoding = Encoding.Default;

        #endregion

        #region Construction and destruction ..................................................................

        [Description("Constructor.")]
        public MapLayerShape()
        {
        }

        #endregion

        #region Public properties .............................................................................

        /// <summary>
        /// Until ConvertBoundaries sees a shape, the maximums stay float.MinValue and the minimums
        /// float.MaxValue, so an empty load reports a minimum above its maximum.
        /// </summary>
        [Description("Area longitude maximum.")]
        public float xChartMaximumX
        {
            get
            {
                return m_fMaxLongitude;
            }
        }

        [Description("Area latitude maximum.")]
        public float xChartMaximumY
        {
            get
            {
                return m_fMaxLatitude;
            }
        }

        [Description("Area longitude minimum.")]
        public float xChartMinimumX
        {
            get
            {
                return m_fMinLongitude;
            }
        }

        [Description("Area latitude minimum.")]
        public float xChartMinimumY
        {
            get
            {
                return m_fMinLatitude;
            }
        }
        #endregion

        #region Public methods ................................................................................

        /// <summary>
        /// Loads the files in p_ars, reading p_arsNames, p_arenTypes and p_aptShifts at the same
        /// index, and asks the user per file for a code page and then for columns, rows and
        /// colours. Returns false for an empty list or as soon as one file's column step fails, in
        /// which case boundaries are not computed and layers already stored stay in the arrays.
        /// p_aptShifts and p_xWriter may be null.
        /// </summary>
        [Description("Read file data.")]
        public bool ReadFileData(
            string[] p_ars,
            string[] p_arsNames,
            MapLayer.LayerType[] p_arenTypes,
            PointDouble2D[] p_aptShifts,
            int p_nFilterKey,
            XmlWriter p_xWriter)
        {
            m_ShapePolygons = null;
            m_arPoints = null;
            m_ShapeArcs = null;
            m_sNames = p_arsNames;
            m_aenTypes = p_arenTypes;
            m_aptShifts = p_aptShifts;
            m_nFilterKey = p_nFilterKey;
            m_xWriter = p_xWriter;
            int nLength = p_ars.Length;
            if (nLength == 0)
            {
                return false;
            }
            // Allocated before any file is read, so the filter check in the Assign methods can
            // index m_ShapePolygons at m_nFilterKey; that key must therefore be below nLength.
            // Slots are filled as each file succeeds.
            m_ShapePolygons = new MapLayerShape.ShapeFilePolygon[nLength][];
            m_ShapePoints = new MapLayerShape.ShapeFilePoint[nLength][];
            m_ShapeArcs = new MapLayerShape.ShapeFileArc[nLength][];
            m_nIndexLongitude = new int[nLength];
            m_nIndexLatitude = new int[nLength];
            // There is this need to invert the reading order so that no files in the directory are loaded
            // when the user cancels map loading dialog.
            for (int nFile = (nLength - 1); 0 <= nFile; nFile--)
            {
                // Reset per file, so a shape type that matches no case below counts as failure and
                // ends the load.
                bool bSucceeded = false;
                string sFileName = p_ars[nFile];
                // ReadHeader parses all geometry of the file into m_arPoints, m_List or m_List2
                // while this reader is open. It throws when the file code is wrong.
                binReader = new BinaryReader(File.Open(sFileName, FileMode.Open, FileAccess.Read));
                int nType = ReadHeader(true, nFile);
                // When DisplayErrors returns false the whole file is skipped, its result slots
                // stay null, and the loop moves on to the previous file.
                MapLoadErrorsDialog dialog = new MapLoadErrorsDialog(sFileName, m_sNames[nFile]);
                if (dialog.DisplayErrors() == true)
                {
                    // Code page selection.
                    int nSelectedIndex = -1;
                    // Cancelling the code page dialog still loads the file, using the default
                    // encoding. Only OK supplies a column index for the blanking step below.
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        m_Encoding = dialog.GetSelectedCodePage();
                        nSelectedIndex = dialog.GetSelectedIndex();
                    }
                    else
                    {
                        m_Encoding = Encoding.Default;
                    }
                    // Get attribute list with strings.
                    List<ShapeFileDataField> ShapeArcDataF = GetFieldList(sFileName);
                    // Remove the rows that the user changed to "unknown".
                    if (0 <= nSelectedIndex && ShapeArcDataF != null)
                    {
                        // Every row whose value in the selected column equals one of the listed
                        // codes gets an empty string there. Example: with changes {"X1"} and
                        // column 2, a row holding "X1" at position 2 becomes "" at that position,
                        // and its other columns are untouched.
                        List<string> changes = dialog.GetChangedCodesList();
                        if (0 < changes.Count)
                        {
                            foreach (string item in changes)
                            {
                                foreach (ShapeFileDataField row in ShapeArcDataF)
                                {
                                    if (row.sDesignation[nSelectedIndex] == item)
                                    {
                                        row.sDesignation[nSelectedIndex] = "";
                                    }
                                }
                            }
                        }
                    }
                    // A file with no live attribute rows is skipped like a rejected one rather
                    // than treated as a failure.
                    if (ShapeArcDataF == null)
                    {
                        binReader.Close();
                        continue;
                    }
                    // Optionalness.
                    if (m_xWriter != null)
                    {
                        // Element names carry the file index, and because the loop runs in
                        // reverse, the log lists the last file first.
                        m_xWriter.WriteStartElement("file_" + nFile.ToString());
                        m_xWriter.WriteElementString("filename", p_ars[nFile]);
                        m_xWriter.WriteElementString("selected_name", p_arsNames[nFile]);
                        m_xWriter.WriteElementString("layer_type", m_aenTypes[nFile].ToString());
                        m_xWriter.WriteElementString("code_page", m_Encoding.ToString());
                    }
                    // Read file info and change data into map layer format.
                    switch (nType)
                    {
                        // Types 1, 3 and 5 have handlers here. POINT files go through
                        // ReadPolygonData_Mod2, which stores into m_ShapePoints.
                        case POLYGON:
                            bSucceeded = ReadPolygonData_Mod1(ShapeArcDataF, sFileName, nFile, nSelectedIndex);
                            break;
                        case ARC:
                            bSucceeded = ReadArcData_Mod1(ShapeArcDataF, sFileName, nFile, nSelectedIndex);
                            break;
                        case POINT:
                            bSucceeded = ReadPolygonData_Mod2(ShapeArcDataF, sFileName, nFile, nSelectedIndex);
                            break;
                    }
                    // Optionalness.
                    if (m_xWriter != null)
                    {
                        m_xWriter.WriteEndElement();
                    }
                    // binReader now refers to the .DBF reader, which GetFieldList has already
                    // closed.
                    binReader.Close();
                    if (bSucceeded == false)
                    {
                        return false;
                    }
                }
            }
            // Find chart boundaries.
            ConvertBoundaries();
            return true;
        }

        /// <summary>
        /// Replays a load from saved layer options without the code page and column dialogs. Each
        /// layer's encoding, filter key, sign columns and colour come from p_dlg.m_listLayers,
        /// every attribute row is selected, and every layer opens the same file, p_dlg.m_sFileName.
        /// POINT layers still go through ReadPolygonData_Mod2 and its NamesDialog.
        /// </summary>
        internal bool ReadFileData_XML(MapLayerDr p_dlg)
        {
            m_ShapePolygons = null;
            m_arPoints = null;
            m_ShapeArcs = null;
            // Shifts are cleared, so stored layers are read at their file coordinates.
            m_aptShifts = null;
            m_nFilterKey = p_dlg.m_nShapeFilterKey;
            m_xWriter = null;
            int nLength = p_dlg.m_listLayers.Count;
            if (nLength == 0)
            {
                return false;
            }
            // Equal to nLength, which is already known to be positive, so the names and types
            // arrays are always built.
            int nFilesCount = p_dlg.m_listLayers.Count;
            if (0 < nFilesCount)
            {
                m_sNames = new string[nFilesCount];
                m_aenTypes = new MapLayer.LayerType[nFilesCount];
                for (int nFile = 0; nFile < nFilesCount; nFile++)
                {
                    m_sNames[nFile] = p_dlg.m_listLayers[nFile].Name;
                    m_aenTypes[nFile] = p_dlg.m_listLayers[nFile].LType;
                }
            }
            m_ShapePolygons = new MapLayerShape.ShapeFilePolygon[nLength][];
            m_ShapePoints = new MapLayerShape.ShapeFilePoint[nLength][];
            m_ShapeArcs = new MapLayerShape.ShapeFileArc[nLength][];
            m_nIndexLongitude = new int[nLength];
            m_nIndexLatitude = new int[nLength];
            // The stored layer options name no longitude or latitude field: -1 leaves them unused,
            // where 0 would add field 0 to every layer and read it as both.
            for (int nFile = 0; nFile < nLength; nFile++) m_nIndexLongitude[nFile] = m_nIndexLatitude[nFile] = -1;
            // There is this need to invert the reading order so that no files in the directory are loaded
            // when the user cancels map loading dialog.
            for (int nFile = (nLength - 1); 0 <= nFile; nFile--)
            {
                bool bSucceeded = false;
                // Opened with FileShare.ReadWrite, as the .DBF is in GetFieldList, so the read
                // does not need exclusive access to the file.
                binReader = new BinaryReader(File.Open(p_dlg.m_sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                int nType = ReadHeader(true, nFile);
                m_Encoding = p_dlg.m_listLayers[nFile].Encoding;
                int nSelectedIndex = -1;
                //
                // Get attribute list with strings.
                //
                List<ShapeFileDataField> ShapeArcDataF = GetFieldList(p_dlg.m_sFileName);
                if (ShapeArcDataF == null)
                {
                    binReader.Close();
                    continue;
                }
                // All records are selected.
                int nRecordCount = ShapeArcDataF.Count;
                // Every row index from 0 to count-1, in file order, takes the place of the rows a
                // user would tick.
                List<int> colLocations = new List<int>(nRecordCount);
                for (int i = 0; i < nRecordCount; i++)
                {
                    colLocations.Add(i);
                }
                // Read file info and change data into map layer format.
                switch (nType)
                {
                    case POLYGON:
                        // The stored options must be of the options type that matches the file's
                        // shape type, because the as cast yields null otherwise.
                        MapLayerPolygonOptions polygonOptions = p_dlg.m_listLayers[nFile].Options as MapLayerPolygonOptions;
                        bSucceeded = AssignData_Mod1(ShapeArcDataF, nFile, polygonOptions.m_nShapeFilterKey, polygonOptions.m_listSignKeys, colLocations, polygonOptions.m_nFillColor);
                        break;
                    case ARC:
                        MapLayerArcOptions arcOptions = p_dlg.m_listLayers[nFile].Options as MapLayerArcOptions;
                        // The value field key is passed by reference into the stored options.
                        // After this call it holds the column's position in the narrowed list, not
                        // the original column index.
                        bSucceeded = AssignArcData_Mod1(ShapeArcDataF, nFile, arcOptions.m_nShapeFilterKey, arcOptions.m_listSignKeys, colLocations, ref arcOptions.m_nValueFieldKey, arcOptions.m_nFillColor);
                        break;
                    case POINT:
                        bSucceeded = ReadPolygonData_Mod2(ShapeArcDataF, p_dlg.m_sFileName, nFile, nSelectedIndex);
                        break;
                }
                binReader.Close();
                if (bSucceeded == false)
                {
                    return false;
                }
            }
            ConvertBoundaries();
            return true;
        }

        /// <summary>
        /// Widens the four area limits with each stored polygon's and polyline's bounding box, read
        /// as minimum X, minimum Y, maximum X, maximum Y, and with each point's coordinates. Null
        /// file slots are skipped. Example: boxes [10, 50, 20, 60] and [15, 40, 30, 55] give
        /// longitude 10 to 30 and latitude 40 to 60.
        /// </summary>
        void ConvertBoundaries()
        {
            if (m_ShapePolygons != null && 0 < m_ShapePolygons.Length)
            {
                for (int z = 0; z < m_ShapePolygons.Length; z++)
                {
                    if (m_ShapePolygons[z] != null)
                    {
                        for (int i = 0; i < m_ShapePolygons[z].Length; i++)
                        {
                            ShapeFilePolygon item = m_ShapePolygons[z][i];

                            if (item.Record.arBox[0] < m_fMinLongitude) m_fMinLongitude = (float)item.Record.arBox[0];
                            if (item.Record.arBox[1] < m_fMinLatitude) m_fMinLatitude = (float)item.Record.arBox[1];
                            if (m_fMaxLongitude < item.Record.arBox[2]) m_fMaxLongitude = (float)item.Record.arBox[2];
                            if (m_fMaxLatitude < item.Record.arBox[3]) m_fMaxLatitude = (float)item.Record.arBox[3];
                        }
                    }
                }
            }
            if (m_ShapeArcs != null && 0 < m_ShapeArcs.Length)
            {
                for (int z = 0; z < m_ShapeArcs.Length; z++)
                {
                    if (m_ShapeArcs[z] != null)
                    {
                        for (int i = 0; i < m_ShapeArcs[z].Length; i++)
                        {
                            MapLayerShape.ShapeFileArc item = m_ShapeArcs[z][i];
                            if (item.Record.arBox[0] < m_fMinLongitude) m_fMinLongitude = (float)item.Record.arBox[0];
                            if (item.Record.arBox[1] < m_fMinLatitude) m_fMinLatitude = (float)item.Record.arBox[1];
                            if (m_fMaxLongitude < item.Record.arBox[2]) m_fMaxLongitude = (float)item.Record.arBox[2];
                            if (m_fMaxLatitude < item.Record.arBox[3]) m_fMaxLatitude = (float)item.Record.arBox[3];
                        }
                    }
                }
            }
            if (m_ShapePoints != null && 0 < m_ShapePoints.Length)
            {
                for (int z = 0; z < m_ShapePoints.Length; z++)
                {
                    if (m_ShapePoints[z] != null)
                    {
                        for (int i = 0; i < m_ShapePoints[z].Length; i++)
                        {
                            ShapeFilePoint item = m_ShapePoints[z][i];

                            if (item.Point.X < m_fMinLongitude) m_fMinLongitude = (float)item.Point.X;
                            if (item.Point.Y < m_fMinLatitude) m_fMinLatitude = (float)item.Point.Y;
                            if (m_fMaxLongitude < item.Point.X) m_fMaxLongitude = (float)item.Point.X;
                            if (m_fMaxLatitude < item.Point.Y) m_fMaxLatitude = (float)item.Point.Y;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the column dialog for a polygon file, logs the picks when a writer is set, then
        /// builds the layer with AssignData_Mod1. Returns false on cancel or when no key column is
        /// chosen. Otherwise it returns true without looking at whether AssignData_Mod1 kept any
        /// polygon. Only the longitude column is taken from the dialog here.
        /// </summary>
        bool ReadPolygonData_Mod1(
            List<ShapeFileDataField> p_colFields,
            string p_sFilename,
            int p_nFile,
            int p_nIndex)
        {
            NamesDialog dlgtemp = new NamesDialog(m_aenTypes[p_nFile], p_sFilename, m_sNames[p_nFile], p_nIndex);
            dlgtemp.Text = "Select name values from " + m_sNames[p_nFile];
            dlgtemp.FillList(p_colFields);
            if (dlgtemp.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            int nFilterFieldIndex = dlgtemp.GetShapeFilterKey();
            if (nFilterFieldIndex == -1)
            {
                return false;
            }
            // GetSignKeyList gives column indexes and GetCheckedList gives row indexes. Both feed
            // AssignData_Mod1, which appends to the first list.
            List<int> nCheckedList = dlgtemp.GetSignKeyList();
            List<int> nCheckedListLocation = dlgtemp.GetCheckedList();
            m_nIndexLongitude[p_nFile] = dlgtemp.GetGpsXKey();
            int nFillColor = dlgtemp.GetFillColor();
            int nTextColor = dlgtemp.GetTextColor();
            int nTextFontSize = dlgtemp.GetTextFontSize();
            // Optionalness.
            if (m_xWriter != null)
            {
                // Text colour and font size are logged here but are not passed on to the layer
                // data.
                m_xWriter.WriteStartElement("signs_and_locations");
                m_xWriter.WriteElementString("shape_filter_key", nFilterFieldIndex.ToString());
                m_xWriter.WriteElementString("gps_x_key", m_nIndexLongitude[p_nFile].ToString());
                m_xWriter.WriteElementString("fill_color", nFillColor.ToString());
                m_xWriter.WriteElementString("text_color", nTextColor.ToString());
                m_xWriter.WriteElementString("text_font_size", nTextFontSize.ToString());
                // Signs.
                m_xWriter.WriteStartElement("signs");
                for (int i = 0, nLength = nCheckedList.Count; i < nLength; i++)
                {
                    string item = "sign_" + i.ToString();
                    string sValue = nCheckedList[i].ToString();
                    m_xWriter.WriteElementString(item, sValue);
                }
                m_xWriter.WriteEndElement();
                // End.
                m_xWriter.WriteEndElement();
            }
            // Store the data into memory in a map layer format.
            AssignData_Mod1(p_colFields, p_nFile, nFilterFieldIndex, nCheckedList, nCheckedListLocation, nFillColor);
            return true;
        }

        /// <summary>
        /// Builds polygon shapes for file m_nFile from the chosen rows. Each row index picks both
        /// the attribute row and the polygon at the same index in m_List, so the pairing assumes
        /// rows and records line up one to one. Each shape gets the names and values of the chosen
        /// columns, the key column's value as its label, and the fill colour in nAttrib. Stores
        /// null and returns false when no polygon survives.
        /// </summary>
        bool AssignData_Mod1(
            List<ShapeFileDataField> p_colFields,
            int m_nFile,
            int p_nFilterFieldIndex,
            List<int> p_colSignFilterIndex,
            List<int> p_colLocationFilterIndex,
            int p_nFillColor)
        {
            List<string> colTrackStrings = new List<string>(p_colSignFilterIndex.Count);
            // First add the longitude index if not already added.
            if (0 <= m_nIndexLongitude[m_nFile] && !p_colSignFilterIndex.Contains(m_nIndexLongitude[m_nFile]))
            {
                // This appends to the caller's list, so the longitude column also becomes part of
                // every shape's names and values.
                p_colSignFilterIndex.Add(m_nIndexLongitude[m_nFile]);
            }
            // First the track (Text signature).
            for (int i = 0; i < p_colSignFilterIndex.Count; i++)
            {
                // Column indexes past the field count are skipped. Field names are read from row
                // 0, since GetFieldList gives every live row the same names in the same order.
                if (p_colSignFilterIndex[i] < p_colFields[0].sName.Count)
                {
                    colTrackStrings.Add(p_colFields[0].sName[p_colSignFilterIndex[i]]);
                }
            }
            List<ShapeFilePolygon> ShapeDataList = new List<ShapeFilePolygon>();
            // Convert data to signature structs.
            for (int m = 0; m < p_colLocationFilterIndex.Count; m++)
            {
                int nIndexLocationInFields = p_colLocationFilterIndex[m];
                // Rows with no polygon at their index are dropped. Example: row index 7 is dropped
                // when m_List holds 7 records.
                if (m_List.Count <= nIndexLocationInFields)
                {
                    continue;
                }
                List<string> colStrings = new List<string>();
                for (int j = 0; j < p_colSignFilterIndex.Count; j++)
                {
                    // Values use the same range check as the names, so names and values stay
                    // aligned position by position.
                    if (p_colSignFilterIndex[j] < p_colFields[nIndexLocationInFields].sDesignation.Count)
                    {
                        colStrings.Add(p_colFields[nIndexLocationInFields].sDesignation[p_colSignFilterIndex[j]]);
                    }
                }
                ShapeFilePolygon ShapeRecord = new ShapeFilePolygon(); // Record structure.
                ShapeRecord.sLabel = p_colFields[nIndexLocationInFields].sDesignation[p_nFilterFieldIndex];
                ShapeRecord.sName = colTrackStrings; // Track signature.
                ShapeRecord.nAttrib = p_nFillColor;
                // The record is shared with m_List, so the filter test and later use see the same
                // arrays.
                ShapeRecord.Record = m_List[nIndexLocationInFields];
                ShapeRecord.sDesignation = colStrings;
                // Filtering.
                if (0 <= m_nFilterKey && m_ShapePolygons[m_nFilterKey] != null)
                {
                    // The polygon is kept when at least one of its vertices lies inside any
                    // polygon of the filter layer.
                    if (IsInsidePolygon(m_ShapePolygons[m_nFilterKey], ShapeRecord.Record) == true)
                    {
                        ShapeDataList.Add(ShapeRecord);
                    }
                }
                else
                {
                    ShapeDataList.Add(ShapeRecord);
                }
            }
            // An empty result is stored as null, which ConvertBoundaries and the filter check
            // treat as an absent layer.
            m_ShapePolygons[m_nFile] = (0 < ShapeDataList.Count) ? ShapeDataList.ToArray() : null;
            return m_ShapePolygons[m_nFile] != null;
        }

        /// <summary>
        /// Builds point shapes. It shows the column dialog, logs the picks, appends the longitude
        /// and latitude columns to the chosen columns, attaches attribute row m to point m of
        /// m_arPoints, and keeps the chosen rows that pass the polygon filter. It stores an array
        /// in m_ShapePoints even when that array is empty, and returns true once the dialog is
        /// confirmed with a key column.
        /// </summary>
        bool ReadPolygonData_Mod2(
            List<ShapeFileDataField> p_colFields,
            string p_sFilename,
            int p_nFile,
            int p_nIndex)
        {
            NamesDialog dlgtemp = new NamesDialog(m_aenTypes[p_nFile], p_sFilename, m_sNames[p_nFile], p_nIndex);
            dlgtemp.Text = "Select name values from " + m_sNames[p_nFile];
            dlgtemp.FillList(p_colFields);
            if (dlgtemp.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            int nFilterFieldIndex = dlgtemp.GetShapeFilterKey();
            if (nFilterFieldIndex == -1)
            {
                return false;
            }
            List<int> nCheckedList = dlgtemp.GetSignKeyList();
            List<int> nCheckedListLocation = dlgtemp.GetCheckedList();
            m_nIndexLongitude[p_nFile] = dlgtemp.GetGpsXKey();
            m_nIndexLatitude[p_nFile] = dlgtemp.GetGpsYKey();
            int nFillColor = dlgtemp.GetFillColor();
            int nLength = 0;
            // Optionalness.
            if (m_xWriter != null)
            {
                // This log writes the fill colour under line_color and does not record the
                // longitude or latitude columns.
                m_xWriter.WriteStartElement("options_point");
                m_xWriter.WriteElementString("line_color", nFillColor.ToString());
                m_xWriter.WriteElementString("shape_filter_key", nFilterFieldIndex.ToString());
                m_xWriter.WriteStartElement("signs");
                nLength = nCheckedList.Count;
                for (int i = 0; i < nLength; i++)
                {
                    m_xWriter.WriteElementString("sign_" + i.ToString(), nCheckedList[i].ToString());
                }
                m_xWriter.WriteEndElement();
                m_xWriter.WriteEndElement();
            }
            // First add the location indexes if not already added.
            if (0 <= m_nIndexLongitude[p_nFile] && !nCheckedList.Contains(m_nIndexLongitude[p_nFile]))
            {
                // Longitude and then latitude are appended when set and not already chosen.
                // Example: chosen [2, 5], longitude 7 and latitude 5 give [2, 5, 7].
                nCheckedList.Add(m_nIndexLongitude[p_nFile]);
            }
            if (0 <= m_nIndexLatitude[p_nFile] && !nCheckedList.Contains(m_nIndexLatitude[p_nFile]))
            {
                nCheckedList.Add(m_nIndexLatitude[p_nFile]);
            }
            nLength = nCheckedList.Count;
            // First the track (Text signature).
            List<string> colTrackStrings = new List<string>(nLength);
            for (int i = 0; i < nLength; i++)
            {
                // No range check is made here, so every chosen column must exist in row 0.
                colTrackStrings.Add(p_colFields[0].sName[nCheckedList[i]]);
            }
            // Combine the attributes with the points.
            nLength = p_colFields.Count;
            // Pairing stops at the shorter of the row list and the point list.
            if (m_arPoints.Length < nLength)
            {
                nLength = m_arPoints.Length;
            }
            List<ShapeFilePoint> ShapeDataList = new List<ShapeFilePoint>(nLength);
            for (int m = 0; m < nLength; m++)
            {
                ShapeFileDataField ShapeArcDataP = p_colFields[m];
                ShapeFilePoint point = m_arPoints[m];
                // The row is attached to the ShapeFilePoint object held in m_arPoints itself,
                // since it is a class instance.
                point.sName = ShapeArcDataP.sName;
                point.sDesignation = ShapeArcDataP.sDesignation;
                ShapeDataList.Add(point);
            }
            // Turns the longitude column index into its position in nCheckedList, which is also
            // its position in each shape's narrowed values; in the example above, 7 becomes 2. If
            // the column is not found, the entry keeps its old value.
            for (int i = 0; i < nCheckedList.Count; i++)
            {
                if (nCheckedList[i] == m_nIndexLongitude[p_nFile])
                {
                    m_nIndexLongitude[p_nFile] = i;
                    break;
                }
            }
            // Select points to be added.
            List<ShapeFilePoint> arRecInfo = new List<ShapeFilePoint>();
            foreach (int index in nCheckedListLocation)
            {
                // Row indexes beyond the paired list are ignored.
                if (ShapeDataList.Count > index)
                {
                    List<string> colStrings = new List<string>(nCheckedList.Count);
                    for (int i = 0; i < nCheckedList.Count; i++)
                    {
                        colStrings.Add(ShapeDataList[index].sDesignation[nCheckedList[i]]);
                    }
                    ShapeFilePoint RecInfo = new ShapeFilePoint();
                    RecInfo.sName = colTrackStrings;
                    RecInfo.sLabel = ShapeDataList[index].sDesignation[nFilterFieldIndex];
                    RecInfo.nAttrib = nFillColor;
                    RecInfo.sDesignation = colStrings;
                    RecInfo.Point = ShapeDataList[index].Point;
                    // Same filter rule as for the other shapes: the point must lie inside one of
                    // the filter layer's polygons.
                    if (0 <= m_nFilterKey && m_ShapePolygons[m_nFilterKey] != null)
                    {
                        if (IsInsidePolygon(m_ShapePolygons[m_nFilterKey], RecInfo.Point) == true)
                        {
                            arRecInfo.Add(RecInfo);
                        }
                    }
                    else
                    {
                        arRecInfo.Add(RecInfo);
                    }
                }
            }
            // The latitude mapping runs after selection. The selection loop reads columns through
            // nCheckedList, not through this entry, so the order does not change its output; in
            // the example, latitude 5 becomes 1.
            for (int i = 0; i < nCheckedList.Count; i++)
            {
                if (nCheckedList[i] == m_nIndexLatitude[p_nFile])
                {
                    m_nIndexLatitude[p_nFile] = i;
                    break;
                }
            }
            // Return the data into memory in a map layer format.
            m_ShapePoints[p_nFile] = arRecInfo.ToArray();
            return true;
        }

        /// <summary>
        /// Column dialog for polyline files. Besides the key, sign columns and rows, it takes
        /// longitude, latitude and a value column, logs them when a writer is set, and builds the
        /// layer with AssignArcData_Mod1. Returns false on cancel or without a key column, and
        /// otherwise true whatever AssignArcData_Mod1 returns.
        /// </summary>
        bool ReadArcData_Mod1(
            List<ShapeFileDataField> p_colFields,
            string p_sFilename,
            int p_nFile,
            int p_nIndex)
        {
            NamesDialog dlgtemp = new NamesDialog(m_aenTypes[p_nFile], p_sFilename, m_sNames[p_nFile], p_nIndex);
            dlgtemp.Text = "Select name values from " + m_sNames[p_nFile];
            dlgtemp.FillList(p_colFields);
            if (dlgtemp.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            int nFilterFieldIndex = dlgtemp.GetShapeFilterKey();
            if (nFilterFieldIndex == -1)
            {
                return false;
            }
            List<int> nCheckedList = dlgtemp.GetSignKeyList();
            List<int> nCheckedListLocation = dlgtemp.GetCheckedList();
            m_nIndexLongitude[p_nFile] = dlgtemp.GetGpsXKey();
            m_nIndexLatitude[p_nFile] = dlgtemp.GetGpsYKey();
            // The value column's number becomes each polyline's fValue. It is passed by reference
            // below, so this local is remapped as well.
            int nValueFieldKey = dlgtemp.GetValueFieldKey();
            int nFillColor = dlgtemp.GetFillColor();
            int nLength = 0;
            // Optionalness.
            if (m_xWriter != null)
            {
                m_xWriter.WriteStartElement("signs_and_arcs");
                m_xWriter.WriteElementString("line_color", nFillColor.ToString());
                m_xWriter.WriteElementString("shape_filter_key", nFilterFieldIndex.ToString());
                // The value column is logged under line_style, and longitude is not logged.
                m_xWriter.WriteElementString("gps_y_key", m_nIndexLatitude[p_nFile].ToString());
                m_xWriter.WriteElementString("line_style", nValueFieldKey.ToString());
                // Signs.
                m_xWriter.WriteStartElement("signs");
                nLength = nCheckedList.Count;
                for (int i = 0; i < nLength; i++)
                {
                    m_xWriter.WriteElementString("sign_" + i.ToString(), nCheckedList[i].ToString());
                }
                m_xWriter.WriteEndElement();
                // End.
                m_xWriter.WriteEndElement();
            }
            // Assign data.
            AssignArcData_Mod1(p_colFields, p_nFile, nFilterFieldIndex, nCheckedList, nCheckedListLocation, ref nValueFieldKey, nFillColor);
            return true;
        }

        /// <summary>
        /// Builds polyline shapes for file p_nFile. The chosen columns are extended with the
        /// longitude, latitude and value columns, and row m is paired with polyline m of m_List2 up
        /// to the shorter list. The three extra indexes are rewritten to positions in the extended
        /// list, the chosen rows become shapes filtered by the layer at m_nFilterKey, and the
        /// result is stored. Returns true when at least one shape is kept; otherwise an empty array
        /// is stored.
        /// </summary>
        bool AssignArcData_Mod1(
            List<ShapeFileDataField> p_colFields,
            int p_nFile,
            int p_nFilterFieldIndex,
            List<int> p_colSignFilterIndex,
            List<int> p_colLocationFilterIndex,
            ref int p_nValueFieldIndex,
            int p_nFillColor)
        {
            // First add the location indexes if not already added.
            if (0 <= m_nIndexLongitude[p_nFile] && !p_colSignFilterIndex.Contains(m_nIndexLongitude[p_nFile]))
            {
                p_colSignFilterIndex.Add(m_nIndexLongitude[p_nFile]);
            }
            if (0 <= m_nIndexLatitude[p_nFile] && !p_colSignFilterIndex.Contains(m_nIndexLatitude[p_nFile]))
            {
                p_colSignFilterIndex.Add(m_nIndexLatitude[p_nFile]);
            }
            // Add also the value field index.
            if (0 <= p_nValueFieldIndex && !p_colSignFilterIndex.Contains(p_nValueFieldIndex))
            {
                // Example: chosen [1], longitude 4, latitude 4 and value 6 give [1, 4, 6].
                // Longitude and latitude then both map to position 1, and the value maps to 2.
                p_colSignFilterIndex.Add(p_nValueFieldIndex);
            }
            int nLength = p_colSignFilterIndex.Count;
            // First the track (Text signature).
            List<string> colTrackStrings = new List<string>(nLength);
            for (int i = 0; i < nLength; i++)
            {
                // No range check is made here, so every column in the extended list must exist in
                // row 0.
                colTrackStrings.Add(p_colFields[0].sName[p_colSignFilterIndex[i]]);
            }
            // Combine the attributes with the arcs.
            nLength = p_colFields.Count;
            if (m_List2.Count < nLength)
            {
                nLength = m_List2.Count;
            }
            List<ShapeFileArc> ShapeDataList = new List<ShapeFileArc>(nLength);
            for (int m = 0; m < nLength; m++)
            {
                ShapeFileDataField ShapeArcDataP = p_colFields[m];
                // Each row gets a new arc that shares the row's lists and the record from m_List2.
                ShapeFileArc sfrp = new ShapeFileArc();
                sfrp.sName = ShapeArcDataP.sName;
                sfrp.sDesignation = ShapeArcDataP.sDesignation;
                sfrp.Record = m_List2[m];
                ShapeDataList.Add(sfrp);
            }
            for (int i = 0; i < p_colSignFilterIndex.Count; i++)
            {
                if (p_colSignFilterIndex[i] == m_nIndexLongitude[p_nFile])
                {
                    m_nIndexLongitude[p_nFile] = i;
                    break;
                }
            }
            for (int i = 0; i < p_colSignFilterIndex.Count; i++)
            {
                if (p_colSignFilterIndex[i] == p_nValueFieldIndex)
                {
                    // From here on the value index refers to positions in colStrings below, not to
                    // the file's columns.
                    p_nValueFieldIndex = i;
                    break;
                }
            }
            // Arc selection.
            List<ShapeFileArc> ShapeDataList2 = new List<ShapeFileArc>();
            foreach (int index in p_colLocationFilterIndex)
            {
                if (ShapeDataList.Count > index)
                {
                    List<string> colStrings = new List<string>(p_colSignFilterIndex.Count);
                    for (int i = 0; i < p_colSignFilterIndex.Count; i++)
                    {
                        colStrings.Add(ShapeDataList[index].sDesignation[p_colSignFilterIndex[i]]);
                    }
                    ShapeFileArc item = new ShapeFileArc();
                    item.sName = colTrackStrings;
                    item.sLabel = ShapeDataList[index].sDesignation[p_nFilterFieldIndex];
                    item.nAttrib = p_nFillColor;
                    item.sDesignation = colStrings;
                    item.Record = ShapeDataList[index].Record;
                    // The weight defaults to 1 when no value column was chosen.
                    float fBy = 1;
                    if (0 <= p_nValueFieldIndex)
                    {
                        double dblValue = 0;
                        // Only digits and a decimal point are accepted, in invariant culture. A
                        // sign, group separator or exponent makes the parse fail and leaves 0.
                        // Example: "12.5" gives 12.5, while "-3" gives 0.
                        double.TryParse(colStrings[p_nValueFieldIndex], System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out dblValue);
                        fBy = (float)dblValue;
                    }
                    item.fValue = fBy;
                    // The polyline overload of IsInsidePolygon skips parts that ReadArcRecords
                    // left null.
                    if (0 <= m_nFilterKey && m_ShapePolygons[m_nFilterKey] != null)
                    {
                        if (IsInsidePolygon(m_ShapePolygons[m_nFilterKey], item.Record) == true)
                        {
                            ShapeDataList2.Add(item);
                        }
                    }
                    else
                    {
                        ShapeDataList2.Add(item);
                    }
                }
            }
            // The latitude mapping runs after selection, as it does for points; the selection loop
            // reads columns through the extended list, not through this entry.
            for (int i = 0; i < p_colSignFilterIndex.Count; i++)
            {
                if (p_colSignFilterIndex[i] == m_nIndexLatitude[p_nFile])
                {
                    m_nIndexLatitude[p_nFile] = i;
                    break;
                }
            }
            // Return result.
            m_ShapeArcs[p_nFile] = ShapeDataList2.ToArray();
            return 0 < ShapeDataList2.Count;
        }

        /// <summary>
        /// Reads the 100-byte geometry header from binReader. When p_bReadData is true and the type
        /// is not 0, it also reads every record that follows into the list for that type. Returns
        /// the shape type, or -1 without reading anything when no reader is open. The header's own
        /// bounding box is skipped, because extents come later from the records.
        /// </summary>
        int ReadHeader(bool p_bReadData, int nFile)
        {
            if (binReader == null)
            {
                return -1;
            }
            int nHeaderFileCode = ReadHeaderIntegerBigEndian();
            // The file code, read big-endian, must be 9994; otherwise the load stops with an
            // exception.
            if (nHeaderFileCode != 9994)
            {
                throw new Exception("Mismatch in file structure. Bad Shape File."); // File signature.
            }
            // Skip unused UINT32.
            for (int i = 0; i < 5; i++)
            {
                ReadHeaderIntegerBigEndian();
            }
            // Big-endian like the file code, and counted in 16-bit words.
            m_nFileLength = ReadHeaderIntegerBigEndian(); // File length.
            // The version and the type are little-endian, unlike the fields above.
            m_nFileVersion = ReadIntegerLittleEndian(); // File specification version.
            int nType = ReadIntegerLittleEndian(); // Draw layer type.
            // Type 0 returns before any record is read, and no case of the callers' switch handles
            // it.
            if (nType == 0)
            {
                return nType;
            }
            // Skip rest of header.
            if (false == p_bReadData)
            {
                return nType;
            }
            for (int i = 0; i < 8; i++)
            {
                ReadDouble(); // Skip bounding box.
            }
            // Types other than 1, 3 and 5 read no records but are still returned.
            switch (nType)
            {
                case POINT:
                    ReadPointData(nFile);
                    break;
                case ARC:
                    ReadArcData(nFile);
                    break;
                case POLYGON:
                    ReadPolygonData(nFile);
                    break;
            }
            return nType;
        }

        /// <summary>
        /// Reads polyline records until the word count reaches the file length. Records with no
        /// parts, null shapes included, are read past but not kept. A null result or any exception
        /// ends the loop and keeps the records read so far.
        /// </summary>
        void ReadArcData(int nFile)
        {
            m_List2 = new List<ShapeFilePolylineRecord>();
            while (m_nPreviousLength < m_nFileLength)
            {
                try
                {
                    ShapeFilePolylineRecord arRecInfo = ReadArcRecords(nFile); // Record numbers.
                    if (arRecInfo != null)
                    {
                        if (0 < arRecInfo.nParts)
                        {
                            m_List2.Add(arRecInfo);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one polyline record: header, type, box, part and point counts, the start index of
        /// each part, then the vertices. Returns null for a type other than 0 or 3, for counts that
        /// cannot fit in the rest of the stream, or for a part longer than the points left; the
        /// caller then stops. Any content bytes beyond what was parsed are skipped at the end.
        /// </summary>
        ShapeFilePolylineRecord ReadArcRecords(int nFile)
        {
            ShapeFilePolylineRecord ShapeRecInfo = new ShapeFilePolylineRecord();
            ShapeRecInfo.Header = ReadRecordHeader();
            // Word count at the start of the content. The skip loop at the end compares against
            // this value plus the content length.
            int nPostLength = m_nPreviousLength;
            int nShapeType = ReadIntegerLittleEndian();
            // A null shape, whose content is only the shape type, gives a record with nParts 0,
            // which ReadArcData reads past but does not keep.
            if (nShapeType == NULLSHAPE &&
                ShapeRecInfo.Header.nLength == 2)
            {
                return ShapeRecInfo;
            }
            if (nShapeType != ARC)
            {
                return null;
            }
            ShapeRecInfo.arBox = new double[4];
            for (int i = 0; i < 4; i++)
            {
                ShapeRecInfo.arBox[i] = ReadDouble();
            }
            int nParts = ReadIntegerLittleEndian();
            int nPoints = ReadIntegerLittleEndian();
            if (!HasRoomFor(nParts, nPoints))
            {
                return null;
            }
            ShapeRecInfo.nParts = nParts; // Number of parts.
            ShapeRecInfo.arPoints = new PointDouble2D[nParts][];
            int[] arnIndexes = new int[nParts];
            for (int p = 0; p < nParts; p++)
            {
                arnIndexes[p] = ReadIntegerLittleEndian();
            }
            int Length = 0;
            for (int i = 0; i < nParts; i++)
            {
                int nSubLength = 0;
                // A part's length is the gap to the next start index, and the last part takes what
                // remains. Example: 10 points with starts [0, 4] give parts of 4 and 6.
                if (i == nParts - 1)
                {
                    nSubLength = nPoints - Length;
                }
                else
                {
                    nSubLength = arnIndexes[i + 1] - arnIndexes[i];
                }
                // A part whose length is zero or negative reads no vertices, leaves its slot null
                // and adds nothing to Length.
                if (0 >= nSubLength)
                {
                    continue;
                }
                // Rejects start indexes that claim more points than remain.
                if (nPoints - Length < nSubLength)
                {
                    return null;
                }
                double x = ReadDouble();
                double y = ReadDouble();
                // Shifts from file.
                if (m_aptShifts != null)
                {
                    if (m_aptShifts[nFile].X != 0 || m_aptShifts[nFile].Y != 0)
                    {
                        // The shift is converted with ChartTools, and the longitude part also
                        // depends on the point's unshifted y.
                        double dblShiftX = ChartTools.CalculateLongitude(m_aptShifts[nFile].X, y);
                        double dblShiftY = ChartTools.CalculateLatitude(m_aptShifts[nFile].Y);
                        x += dblShiftX;
                        y += dblShiftY;
                    }
                }
                PointDouble2D[] arPoints = new PointDouble2D[nSubLength];
                int iIndex = 0;
                arPoints[iIndex] = new PointDouble2D(x, y);
                for (int m = 1; m < nSubLength; ++m)
                {
                    x = ReadDouble();
                    y = ReadDouble();
                    // Shifts from file.
                    if (m_aptShifts != null)
                    {
                        if (m_aptShifts[nFile].X != 0 || m_aptShifts[nFile].Y != 0)
                        {
                            double dblShiftX = ChartTools.CalculateLongitude(m_aptShifts[nFile].X, y);
                            double dblShiftY = ChartTools.CalculateLatitude(m_aptShifts[nFile].Y);
                            x += dblShiftX;
                            y += dblShiftY;
                        }
                    }
                    // Avoid doubles.
                    if (x != arPoints[iIndex].X || y != arPoints[iIndex].Y)
                    {
                        // iIndex marks the last kept vertex, so a run of equal vertices keeps only
                        // one. At most nSubLength vertices are stored, which fits the array.
                        arPoints[++iIndex] = new PointDouble2D(x, y);
                    }
                }
                // Adds the part's full length, repeats included, so that the last part's remaining
                // size comes out right.
                Length += nSubLength;
                // Fewer than two distinct vertices cannot form a line, so the part is left null.
                if (iIndex < 1)
                {
                    ShapeRecInfo.arPoints[i] = null;
                    continue;
                }
                if (arPoints.Length != iIndex + 1)
                {
                    // Trims the array to the vertices that were kept.
                    Array.Resize(ref arPoints, iIndex + 1);
                }
                ShapeRecInfo.arPoints[i] = arPoints;
            }
            // Skips any remaining content 4 bytes at a time. Example: a record whose content
            // starts at word 1000 with length 60 is read until the count reaches 1060.
            while (m_nPreviousLength < nPostLength + ShapeRecInfo.Header.nLength)
            {
                ReadIntegerLittleEndian();
            }
            return ShapeRecInfo;
        }

        /// <summary>
        /// Reads point records until the word count reaches the file length. Each type 1 record
        /// gives one point with the shift applied, and type 0 records are skipped. Any other type
        /// stops reading at once and leaves m_arPoints null, dropping the points read so far.
        /// </summary>
        void ReadPointData(int nFile)
        {
            m_arPoints = null;
            List<ShapeFilePoint> lst = new List<ShapeFilePoint>(1000);
            while (m_nPreviousLength < m_nFileLength)
            {
                ReadRecordHeader();
                int nTest = ReadIntegerLittleEndian();
                if (1 != nTest && 0 != nTest) return;
                // A null record's content is only its type, so nothing more is read for it.
                if (0 == nTest) continue;
                float fX = (float)ReadDouble();
                float fY = (float)ReadDouble();
                // Shifts from file.
                if (m_aptShifts != null)
                {
                    if (m_aptShifts[nFile].X != 0 || m_aptShifts[nFile].Y != 0)
                    {
                        // fY is still the unshifted latitude here, because it is only updated on
                        // the next line.
                        fX += (float)ChartTools.CalculateLongitude(m_aptShifts[nFile].X, fY);
                        fY += (float)ChartTools.CalculateLatitude(m_aptShifts[nFile].Y);
                    }
                }
                lst.Add(new ShapeFilePoint(fX, fY));
            }
            if (0 < lst.Count)
            {
                m_arPoints = lst.ToArray();
            }
        }

        /// <summary>
        /// Refills m_List with the polygon records of the current file. Records with no parts, such
        /// as null shapes, are read but not kept, and a null record from ReadPolyRecords ends the
        /// loop. No exception is caught here, unlike in ReadArcData.
        /// </summary>
        void ReadPolygonData(int nFile)
        {
            m_List.Clear();
            while (m_nPreviousLength < m_nFileLength)
            {
                ShapeFilePolygonRecord ShapeInfo = ReadPolyRecords(nFile); // Record numbers.
                if (ShapeInfo == null)
                {
                    break;
                }
                if (0 < ShapeInfo.nParts)
                {
                    m_List.Add(ShapeInfo);
                }
            }
        }

        /// <summary>
        /// Reads one polygon record in the same layout as ReadArcRecords. Returns null for other
        /// types, for impossible counts, or for a part longer than the points left. Parts of length
        /// 0 or less stay null. Unlike the polyline reader, it keeps single-vertex parts and does
        /// not skip unread content at the end.
        /// </summary>
        ShapeFilePolygonRecord ReadPolyRecords(int nFile)
        {
            ShapeFilePolygonRecord ShapeInfo = new ShapeFilePolygonRecord();
            ShapeInfo.Header = ReadRecordHeader();
            ShapeInfo.arBox = new double[4];
            int nShapeType = ReadIntegerLittleEndian();
            // A null shape, whose content is only the shape type, is returned with nParts 0 so the
            // caller keeps reading but does not store it.
            if (nShapeType == NULLSHAPE &&
                ShapeInfo.Header.nLength == 2)
            {
                return ShapeInfo;
            }
            if (nShapeType != POLYGON)
            {
                return null;
            }
            for (int i = 0; i < 4; i++)
            {
                ShapeInfo.arBox[i] = ReadDouble();
            }
            ShapeInfo.nParts = ReadIntegerLittleEndian();
            int nPoints = ReadIntegerLittleEndian();
            if (!HasRoomFor(ShapeInfo.nParts, nPoints))
            {
                return null;
            }
            ShapeInfo.arPoints = new PointDouble2D[ShapeInfo.nParts][];
            int[] arnIndexes = new int[ShapeInfo.nParts];
            for (int i = 0; i < ShapeInfo.nParts; i++)
            {
                arnIndexes[i] = ReadIntegerLittleEndian();
            }
            int Length = 0;
            for (int i = 0; i < ShapeInfo.nParts; i++)
            {
                int nLengthPart = 0;
                if (i == ShapeInfo.nParts - 1)
                    nLengthPart = nPoints - Length;
                else
                    nLengthPart = arnIndexes[i + 1] - arnIndexes[i];
                // Example: 10 points with starts [0, 12] make the first part claim 12 of the 10
                // points, so the record is rejected.
                if (nPoints - Length < nLengthPart)
                {
                    return null;
                }
                if (nLengthPart > 0)
                {
                    PointDouble2D pt = new PointDouble2D();
                    pt.X = ReadDouble();
                    pt.Y = ReadDouble();
                    // Gather shifting coefficients.
                    if (m_aptShifts != null)
                    {
                        if (m_aptShifts[nFile].X != 0 || m_aptShifts[nFile].Y != 0)
                        {
                            double dblShiftX = ChartTools.CalculateLongitude(m_aptShifts[nFile].X, pt.Y);
                            double dblShiftY = ChartTools.CalculateLatitude(m_aptShifts[nFile].Y);
                            pt = new PointDouble2D(pt.X + dblShiftX, pt.Y + dblShiftY);
                        }
                    }
                    PointDouble2D[] arPoints = new PointDouble2D[nLengthPart];
                    int iIndex = 0;
                    arPoints[iIndex] = pt;
                    // Length counts each vertex read, duplicates included, so the last part's size
                    // is what the earlier parts left.
                    Length++;
                    for (int j = 1; j < nLengthPart; j++)
                    {
                        pt = new PointDouble2D();
                        pt.X = ReadDouble();
                        pt.Y = ReadDouble();
                        // Gather shifting coefficients.
                        if (m_aptShifts != null)
                        {
                            if (m_aptShifts[nFile].X != 0 || m_aptShifts[nFile].Y != 0)
                            {
                                double dblShiftX = ChartTools.CalculateLongitude(m_aptShifts[nFile].X, pt.Y);
                                double dblShiftY = ChartTools.CalculateLatitude(m_aptShifts[nFile].Y);
                                pt = new PointDouble2D(pt.X + dblShiftX, pt.Y + dblShiftY);
                            }
                        }
                        // Avoid doubles.
                        if (pt.X != arPoints[iIndex].X || pt.Y != arPoints[iIndex].Y)
                        {
                            arPoints[++iIndex] = pt;
                        }
                        Length++;
                    }
                    // Shrinks the array to the distinct vertices kept. Example: a part of 5
                    // vertices whose last equals the fourth ends with 4.
                    Array.Resize(ref arPoints, iIndex + 1);
                    ShapeInfo.arPoints[i] = arPoints;
                }
            }
            return ShapeInfo;
        }

        /// <summary>
        /// Both header fields are big-endian, and each adds 2 to the word count.
        /// </summary>
        ShapeFileRecordHeader ReadRecordHeader()
        {
            ShapeFileRecordHeader Header = new ShapeFileRecordHeader();
            Header.nRecordNumber = ReadHeaderIntegerBigEndian();
            Header.nLength = ReadHeaderIntegerBigEndian();
            return Header;
        }

        /// <summary>
        /// Reads the .DBF table named like the geometry file up to its last dot, decoding names and
        /// values with m_Encoding. It closes the reader first, then parses the 32-byte table
        /// header, one 32-byte descriptor per field until a 13 byte follows, and each record as a
        /// deleted flag plus fixed-width fields. Deleted rows are read past but left out. Returns
        /// null when no live row remains, and closes the reader again at the end.
        /// </summary>
        internal List<ShapeFileDataField> GetFieldList(string sFileName)
        {
            if (binReader != null)
            {
                binReader.Close();
            }
            m_nPreviousLength = 0;
            // Example: roads.shp gives roads.DBF.
            string sFilename2 = sFileName.Substring(0, (sFileName.LastIndexOf(".")) ) + ".DBF";
            binReader = new BinaryReader(File.Open(sFilename2, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            binReader.ReadByte(); // Header type version code.
            binReader.ReadByte(); // LUD year.
            binReader.ReadByte(); // LUD month.
            binReader.ReadByte(); // LUD date.
            // Number of rows, little-endian, used as the loop count below.
            int nRecordCount = ReadIntegerLittleEndian();
            binReader.ReadInt16(); // Positions of first data record.
            binReader.ReadInt16(); // Record length.
            for (int i = 12; i <= 27; i++)
            {
                binReader.ReadByte(); // Reserved bytes.
            }
            binReader.ReadByte(); // Table flags.
            binReader.ReadByte(); // Language drive read ID.
            binReader.ReadInt16(); // Reserved bytes.
            byte nTerminator = 0;
            // Parse dbf file header.
            List<ShapeFileAttributeField> arResult = new List<ShapeFileAttributeField>();
            byte[] btAttribName;
            int iCnt;
            string FieldName, FieldDesignation;
            int nFieldLength;
            do
            {
                // The 11-byte name has its trailing zero bytes removed before decoding.
                btAttribName = binReader.ReadBytes(11);
                iCnt = btAttribName.Length;
                for (; 0 < iCnt && btAttribName[iCnt - 1] == 0; iCnt--) ;
                FieldName = m_Encoding.GetString(btAttribName, 0, iCnt);
                btAttribName = binReader.ReadBytes(1);
                FieldDesignation = m_Encoding.GetString(btAttribName);
                for (int i = 12; i <= 15; i++)
                {
                    binReader.ReadByte();
                }
                // Byte width of this field in every row, read as one unsigned byte, so at most
                // 255.
                nFieldLength = binReader.ReadByte();
                binReader.ReadByte(); // Decimals.
                binReader.ReadInt16(); // Reserved.
                binReader.ReadByte(); // Workarea ID.
                binReader.ReadInt16(); // Reserved.
                binReader.ReadByte(); // Set fields flag.
                for (int i = 24; i <= 30; i++)
                {
                    binReader.ReadByte(); // Reserved.
                }
                binReader.ReadByte(); // Index field flag.
                // Looks at the next byte without consuming it. A 13 ends the descriptor list, and
                // any other value starts another 32-byte descriptor.
                nTerminator = (byte)binReader.PeekChar();
                ShapeFileAttributeField item;
                item.FieldName = FieldName;
                item.FieldLength = nFieldLength;
                item.FieldDesignation = FieldDesignation;
                arResult.Add(item);
            } while (nTerminator != 13);
            // Consumes the terminator, so the stream sits on the first row's flag byte.
            binReader.ReadByte();
            long lRemaining = binReader.BaseStream.Length - binReader.BaseStream.Position;
            // Each row takes at least one byte, so the capacity is clamped to the bytes left in
            // the stream. A count larger than the file then cannot force a huge allocation.
            // Example: a count of 1,000,000 with 500 bytes left gives 500.
            int nCapacity = (int)Math.Max(0L, Math.Min((long)nRecordCount, lRemaining));
            List<ShapeFileDataField> arVal = new List<ShapeFileDataField>(nCapacity);
            // Read the data.
            for (int rec = 0; rec < nRecordCount; rec++)
            {
                // Rows whose first byte is '*' are deleted. Their field bytes are still read so
                // that the next row starts in the right place.
                bool skipThisRecord = (binReader.ReadByte() == '*');
                ShapeFileDataField RecordItem = new ShapeFileDataField();
                for (int i = 0; i < arResult.Count; i++)
                {
                    ShapeFileAttributeField Info = arResult[i];
                    byte[] btValue = binReader.ReadBytes(Info.FieldLength);
                    if (skipThisRecord == false)
                    {
                        // Trim removes the padding that fills each fixed-width value.
                        string sValue = m_Encoding.GetString(btValue).Trim();
                        RecordItem.sName.Add(Info.FieldName);
                        RecordItem.sDesignation.Add(sValue);
                    }
                }
                if (skipThisRecord == false)
                    arVal.Add(RecordItem);
            }
            binReader.Close();
            if (arVal.Count < 1)
            {
                return null;
            }
            return arVal;
        }

        #endregion

        #region Additional Private Methods ............................................................................

        /// <summary>
        /// Builds an int from 4 bytes, most significant first, and counts 2 words. Example: bytes
        /// 00 00 27 0A give 9994.
        /// </summary>
        int ReadHeaderIntegerBigEndian()
        {
            m_nPreviousLength += 2;
            byte[] Data = binReader.ReadBytes(4);
            return (((Data[0] << 24) | (Data[1] << 16)) | (Data[2] << 8)) | Data[3];
        }

        /// <summary>
        /// Reads little-endian, as BinaryReader does, and also counts 2 words.
        /// </summary>
        int ReadIntegerLittleEndian()
        {
            m_nPreviousLength += 2;
            return binReader.ReadInt32();
        }

        /// <summary>
        /// Reads 8 bytes and counts 4 words.
        /// </summary>
        double ReadDouble()
        {
            m_nPreviousLength += 4;
            return binReader.ReadDouble();
        }

        /// <summary>
        /// Checks that the part index table (4 bytes per part) and the vertices (16 bytes per
        /// point) fit in the rest of the stream. It uses long arithmetic so large counts cannot
        /// overflow. Example: 2 parts and 10 points need 8 + 160 = 168 bytes. Negative counts fail.
        /// </summary>
        bool HasRoomFor(int p_nParts, int p_nPoints)
        {
            if (p_nParts < 0 || p_nPoints < 0)
            {
                return false;
            }
            Stream stream = binReader.BaseStream;
            return 4L * p_nParts + 16L * p_nPoints <= stream.Length - stream.Position;
        }

        /// <summary>
        /// Polyline overload. Returns true as soon as one vertex of any part lies inside any ring
        /// of any polygon in arPolygons. The box test runs first, so the ring test only runs for
        /// vertices within a polygon's box, and parts left null are skipped.
        /// </summary>
        static bool IsInsidePolygon(ShapeFilePolygon[] arPolygons, ShapeFilePolylineRecord Record)
        {
            for (int i = 0, nLength = arPolygons.Length; i < nLength; i++)
            {
                ShapeFilePolygonRecord arBox = arPolygons[i].Record;
                for (int j = 0; j < Record.arPoints.Length; j++)
                {
                    if (Record.arPoints[j] == null)
                    {
                        continue;
                    }
                    foreach (PointDouble2D Point in Record.arPoints[j])
                    {
                        if (IsInside(arBox.arBox, Point))
                        {
                            for (int k = 0; k < arBox.arPoints.Length; k++)
                            {
                                if (IsInsidePolyline(Point, arBox.arPoints[k]) == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The same test for a polygon record against the filter polygons: one vertex inside any
        /// ring is enough to return true.
        /// </summary>
        static bool IsInsidePolygon(ShapeFilePolygon[] arPolygons, ShapeFilePolygonRecord Record)
        {
            for (int i = 0, nLength = arPolygons.Length; i < nLength; i++)
            {
                ShapeFilePolygonRecord arBox = arPolygons[i].Record;
                for (int j = 0; j < Record.arPoints.Length; j++)
                {
                    foreach (PointDouble2D Point in Record.arPoints[j])
                    {
                        if (IsInside(arBox.arBox, Point))
                        {
                            for (int k = 0; k < arBox.arPoints.Length; k++)
                            {
                                if (IsInsidePolyline(Point, arBox.arPoints[k]) == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Point overload. Returns true when the point lies in some polygon's box and inside one of
        /// that polygon's nParts rings.
        /// </summary>
        internal static bool IsInsidePolygon(MapLayerShape.ShapeFilePolygon[] arPolygons, PointDouble2D Coord)
        {
            for (int i = 0, nLength = arPolygons.Length; i < nLength; i++)
            {
                MapLayerShape.ShapeFilePolygonRecord arPoly2 = arPolygons[i].Record;
                if (MapLayerShape.IsInside(arPoly2.arBox, Coord))
                {
                    for (int j = 0; j < arPoly2.nParts; j++)
                    {
                        if (IsInsidePolyline(Coord, arPoly2.arPoints[j]) == true)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Even-odd ray test: each edge from poly[i2] to poly[i] that crosses the horizontal line
        /// through p to the right of p flips the result. The same pass finds the vertex nearest p;
        /// if ChartTools.CalculateMapDistance from p to that vertex is below 2, p counts as inside
        /// whatever the ray test gave. Because i2 starts at the last index, the ring need not
        /// repeat its first vertex.
        /// </summary>
        public static bool IsInsidePolyline(
            PointDouble2D p,
            PointDouble2D[] poly)
        {
            int Length = poly.Length;
            double y = p.Y;
            double x = p.X;
            bool inside = false;
            int i2 = Length - 1;
            double minDistance = double.MaxValue;
            PointF arPoint = new PointF((float)p.X, (float)p.Y);
            int index = 0;
            for (int i = 0; i < Length; i2 = i++)
            {
                // Ray Intersects.
                if ((poly[i].Y > y) != (poly[i2].Y > y)
                    && x < (poly[i2].X - poly[i].X)*(y - poly[i].Y) / (poly[i2].Y - poly[i].Y) + poly[i].X)
                {
                    // The span test guarantees the two y values differ, so the division never
                    // divides by zero. Example: square (0,0),(2,0),(2,2),(0,2) and p (1,1): only
                    // the edges at x = 0 and x = 2 span y = 1, and only x = 2 lies right of p, so
                    // one flip gives inside.
                    inside = !inside;
                }
                // Find nearest point in polyline.
                double dblX = arPoint.X - poly[i].X;
                // Squared distance is enough to pick the nearest vertex, since only the order
                // matters. It is measured from the float-converted point.
                double dblY = arPoint.Y - poly[i].Y;
                double dblSum = ((dblX*dblX) + (dblY*dblY));
                if (dblSum < minDistance)
                {
                    minDistance = dblSum;
                    index = i;
                }
            }
            // Get X and Y coordinates of the nearest polyline point.
            PointF arPoly1 = new PointF((float)poly[index].X, (float)poly[index].Y);
            // Get distance.
            minDistance = ChartTools.CalculateMapDistance(arPoint, arPoly1);
            if (minDistance < 2)
            {
                inside = true;
            }
            return inside;
        }

        /// <summary>
        /// Inclusive box test with arXxYy ordered minimum X, minimum Y, maximum X, maximum Y, so a
        /// point on an edge counts as inside.
        /// </summary>
        static bool IsInside(double[] arXxYy, PointDouble2D Pt)
        {
            if ((arXxYy[0] <= Pt.X &&
                 arXxYy[1] <= Pt.Y) &&
                 Pt.X <= arXxYy[2] &&
                 Pt.Y <= arXxYy[3])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #endregion
    }
}
