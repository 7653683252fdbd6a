/*
 * Shows the records of a shape file in a WinForms dialog and reads one map region from a binary
 * stream. ShpReaderDialog reads the records through ShapeFileReader in its constructor. It fills
 * one combo box from the first record's m_sbDBF list and a multi-select list with each record's
 * value at the chosen index; changing the encoding combo box re-reads the file with the new
 * Encoding. Callers then read the outcome through DataLoaded, Encoding, SelectedItems and
 * ElementType. Region reads a header, border outlines, point triples, hole indexes and name/value
 * pairs from a BinaryReader in that fixed order, checking each count against the stream before
 * allocating, and keeps its fill and border line style as owned child nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Arction.WinForms.Charting.TypeConverters;
using A;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Maps
{
	/// <summary>
	/// Built entirely in code by SetupComponents; the two combo box handlers attached there keep
	/// m_iElement, m_encoding and the list contents in step with the user's selections.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Shape file reader.")]
	internal class ShpReaderDialog : Form
	{
		/// <summary>
		/// ASCII encoding.
		/// Codepage - 20127
		/// Windows - Western European (US-ASCII)
		/// 
		/// "Each character is encoded in 7 bits of a byte."
		/// </summary>
		private const String strASCII = "ASCII";
		/// <summary>
		/// Big-endian UTF-16 encoding.
		/// Codepage - 1201
		/// Windows - BigEndianUnicode
		/// </summary>
		private const String strBigEndianUnicode = "BigEndianUnicode";
		/// <summary>
		/// UTF-16(LE) encoding.
		/// Codepage - 1200
		/// Windows - Unicode
		/// </summary>
		private const String strUnicode = "Unicode";
		/// <summary>
		/// UTF-7 encoding.
		/// Codepage - 65000
		/// Windows - Unicode (UTF-7)
		///  
		/// "UTF-7 can represent any Unicode character, but
		/// uses only the us-ascii(7 bit: 0 - 127) character set for all characters". 
		/// </summary>
		private const String strUTF7 = "UTF7";
		/// <summary>
		/// UTF-8 encoding.
		/// Codepage - 65001
		/// Windows - Unicode (UTF-8)
		/// </summary>
		private const String strUTF8 = "UTF8";
		/// <summary>
		/// UTF-32(LE) encoding.
		/// Codepage - 12000
		/// Windows - Unicode (UTF-32)
		/// </summary>
		private const String strUTF32 = "UTF32";
		/// <summary>
		/// OnCbEncodingSelectedIndexChanged compares the selected combo text against these
		/// constants; a text equal to none of them leaves the current encoding unchanged.
		/// </summary>
		private const String strSystemDefault = "System default";

		#region Variables
        
		/// <summary>
		/// Records from the latest read; replaced on every encoding change, and null when a read
		/// returns null.
		/// </summary>
		private List<ShapeFileReader.ShapeRecord> m_vShapeItems;

		/// <summary>
		/// Index of the chosen cbElements entry, and also the index into every record's m_vValues
		/// used to fill the list; starts at 0.
		/// </summary>
		private int m_iElement;
		
		/// <summary>
		/// Record count taken once in the constructor; UpdateElements loops up to this count.
		/// </summary>
		private int m_iElements;

		private ShapeFileReader m_reader;

		private string m_strShapeFilePath;

		/// <summary>
		/// Starts as UTF-8 and is what Encoding() returns when no combo text has matched a
		/// constant.
		/// </summary>
		private Encoding m_encoding = System.Text.Encoding.UTF8;

		/// <summary>
		/// Stays false when the first read returns null.
		/// </summary>
		private bool m_bDataLoaded;

		private IContainer components;
		private ListBox lbElementDatas;
		private Label labelElementDatas;
		private ComboBox cbEncoding;
		private Label labelEncoding;
		private Button btnOK;
		private ComboBox cbElements;
		private Label labelElements;
		private Label labelShapePath;
		private TextBox tbShapePath;
		private Label labelDBFPath;
		private TextBox tbDBFPath;

		#endregion

		/// <summary>
		/// Creates the dialog and reads the shape file.
		/// </summary>
		/// <param name="strShapePath">Shape file path.</param>
		/// <param name="strDBFPath">DBF file path.</param>
		public ShpReaderDialog(string strShapePath, string strDBFPath)
		{
			// Controls and their handlers must exist first, because the steps below set their text
			// and selected indices.
			SetupComponents();

			m_reader = new ShapeFileReader();
			m_strShapeFilePath = strShapePath;
			tbShapePath.Text = strShapePath;
			tbDBFPath.Text = strDBFPath;

			// A null result skips all setup below, leaving both combo boxes empty and DataLoaded
			// false.
			m_vShapeItems = m_reader.ShbReadShapeChunk(m_strShapeFilePath);

			if (m_vShapeItems != null)
			{
				// m_iElements is still 0 here, so this call only clears the list; rows are added
				// when the SelectedIndex assignments below raise the change handlers.
				UpdateElements();

				m_iElements = m_vShapeItems.Count;

				// Entries come from the first record only; with no records the combo box keeps no
				// entries.
				if ((0 < m_iElements) && m_vShapeItems[0].m_sbDBF != null)
				{
					cbElements.Items.Clear();
					for (int i = 0; i < m_vShapeItems[0].m_sbDBF.Count; i++)
						cbElements.Items.Add(m_vShapeItems[0].m_sbDBF[i]);
				}

				cbEncoding.Items.Clear();
				cbEncoding.Items.Add(StringTable.Get(32398));
				cbEncoding.Items.Add(StringTable.Get(32409));
				cbEncoding.Items.Add(StringTable.Get(32457));
				cbEncoding.Items.Add(StringTable.Get(32483));
				cbEncoding.Items.Add(StringTable.Get(32492));
				cbEncoding.Items.Add(StringTable.Get(32472));
				cbEncoding.Items.Add(StringTable.Get(32975));

				// Going from no selection to index 0 raises OnCbElementsSelectedIndexChanged,
				// which sets m_iElement to 0 and fills the list.
				if (0 < cbElements.Items.Count)
					cbElements.SelectedIndex = 0;
				// Raises OnCbEncodingSelectedIndexChanged, which re-reads the file with the
				// encoding that matches the first entry's text, or with UTF-8 if none matches.
				cbEncoding.SelectedIndex = 0;

				m_bDataLoaded = true;
			}
		}

		public bool DataLoaded()
		{
			return m_bDataLoaded;
		}

		public Encoding Encoding()
		{
			return m_encoding;
		}

		#region SelectedItems

		/// <summary>
		/// Collects the text of each selected row, in SelectedIndices order; the result is an empty
		/// list when nothing is selected, for example after a re-read that rebuilt the list.
		/// </summary>
		public List<string> SelectedItems()
		{
			List<string> vSelectedItems = new List<string>();

			if (0 < lbElementDatas.SelectedIndices.Count)
			{
				foreach (int iSelIndx in lbElementDatas.SelectedIndices)
				{
					vSelectedItems.Add(lbElementDatas.Items[iSelIndx].ToString());
				}
			}

			return vSelectedItems;
		}

		#endregion SelectedItems

		/// <summary>
		/// Returns the column index last picked in cbElements, the same index used to choose each
		/// record's value.
		/// </summary>
		public int ElementType()
		{
			return m_iElement;
		}

		/// <summary>
		/// Rebuilds the list from scratch for column m_iElement. Example: with m_iElement = 2, a
		/// record with three values adds its third value and a record with two adds nothing, so
		/// list rows need not line up with record positions.
		/// </summary>
		private void UpdateElements()
		{
			lbElementDatas.Items.Clear();

			if (m_vShapeItems != null)
			{
				for (int i = 0; i < m_iElements; i++)
				{
					// A record without a value at m_iElement adds no row.
					if (m_iElement < m_vShapeItems[i].m_vValues.Count)
						lbElementDatas.Items.Add(m_vShapeItems[i].m_vValues[m_iElement].ToString());
				}
			}
		}
		
		private void OnCbElementsSelectedIndexChanged(object sender, EventArgs e)
		{
			m_iElement = cbElements.SelectedIndex;
			UpdateElements();
		}

		/// <summary>
		/// The reader's encoding is set before the re-read so the new records are decoded with it;
		/// the list is then rebuilt for the same column, and any earlier row selection is lost.
		/// </summary>
		private void OnCbEncodingSelectedIndexChanged(object sender, EventArgs e)
		{
			// No default case: unmatched text keeps the previous m_encoding.
			switch (cbEncoding.SelectedItem.ToString())
			{
				case strASCII:
					m_encoding = System.Text.Encoding.ASCII;
					break;
				case strBigEndianUnicode:
					m_encoding = System.Text.Encoding.BigEndianUnicode;
					break;
				case strUnicode:
					m_encoding = System.Text.Encoding.Unicode;
					break;
				case strUTF7:
					m_encoding = System.Text.Encoding.UTF7;
					break;
				case strUTF8:
					m_encoding = System.Text.Encoding.UTF8;
					break;
				case strUTF32:
					m_encoding = System.Text.Encoding.UTF32;
					break;
				case strSystemDefault:
					m_encoding = System.Text.Encoding.Default;
					break;
			}

			m_reader.m_encoding = m_encoding;
			m_vShapeItems = m_reader.ShbReadShapeChunk(m_strShapeFilePath);
			UpdateElements();
		}

		/// <summary>
		/// Disposes the component container, if one is set, before the base form releases its
		/// controls.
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
		/// Creates and places every control in code. Layout is suspended while properties are set,
		/// and the handlers attached here are what let the constructor's SelectedIndex assignments
		/// fill the list.
		/// </summary>
		private void SetupComponents()
		{
			lbElementDatas = new ListBox();
			labelElementDatas = new Label();
			cbEncoding = new ComboBox();
			labelEncoding = new Label();
			btnOK = new Button();
			cbElements = new ComboBox();
			labelElements = new Label();
			labelShapePath = new Label();
			tbShapePath = new TextBox();
			labelDBFPath = new Label();
			tbDBFPath = new TextBox();
			SuspendLayout();
			// lbElementDatas
			lbElementDatas.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lbElementDatas.FormattingEnabled = true;
			lbElementDatas.Location = new Point(12, 127);
			lbElementDatas.Name = StringTable.Get(33004);
			// MultiSimple lets each click toggle a row, so several values can be selected and
			// returned by SelectedItems.
			lbElementDatas.SelectionMode = SelectionMode.MultiSimple;
			lbElementDatas.Size = new Size(409, 251);
			lbElementDatas.TabIndex = 0;
			// labelElementDatas
			labelElementDatas.AutoSize = true;
			labelElementDatas.Location = new Point(9, 111);
			labelElementDatas.Name = StringTable.Get(26150);
			labelElementDatas.Size = new Size(247, 13);
			labelElementDatas.TabIndex = 1;
			labelElementDatas.Text = StringTable.Get(33041);
			// cbEncoding
			cbEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
			cbEncoding.FormattingEnabled = true;
			cbEncoding.Location = new Point(198, 76);
			cbEncoding.Name = StringTable.Get(33144);
			cbEncoding.Size = new Size(109, 21);
			cbEncoding.TabIndex = 2;
			cbEncoding.SelectedIndexChanged += new EventHandler(OnCbEncodingSelectedIndexChanged);
			// labelEncoding
			labelEncoding.AutoSize = true;
			labelEncoding.Location = new Point(195, 60);
			labelEncoding.Name = StringTable.Get(26934);
			labelEncoding.Size = new Size(82, 13);
			labelEncoding.TabIndex = 3;
			labelEncoding.Text = StringTable.Get(33185);
			// btnOK
			btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			// When the form is shown with ShowDialog, clicking this button closes it with
			// DialogResult.OK.
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(346, 76);
			btnOK.Name = StringTable.Get(33212);
			btnOK.Size = new Size(75, 23);
			btnOK.TabIndex = 4;
			btnOK.Text = StringTable.Get(26201);
			btnOK.UseVisualStyleBackColor = true;
			// cbElements
			cbElements.DropDownStyle = ComboBoxStyle.DropDownList;
			cbElements.FormattingEnabled = true;
			cbElements.Location = new Point(12, 76);
			cbElements.Name = StringTable.Get(33227);
			cbElements.Size = new Size(180, 21);
			cbElements.TabIndex = 5;
			cbElements.SelectedIndexChanged += new EventHandler(OnCbElementsSelectedIndexChanged);
			// labelElements
			labelElements.AutoSize = true;
			labelElements.Location = new Point(9, 60);
			labelElements.Name = StringTable.Get(27083);
			labelElements.Size = new Size(57, 13);
			labelElements.TabIndex = 6;
			labelElements.Text = StringTable.Get(26163);
			// labelShapePath
			labelShapePath.AutoSize = true;
			labelShapePath.Location = new Point(9, 9);
			labelShapePath.Name = StringTable.Get(27148);
			labelShapePath.Size = new Size(52, 13);
			labelShapePath.TabIndex = 7;
			labelShapePath.Text = StringTable.Get(33272);
			// tbShapePath
			tbShapePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			tbShapePath.Location = new Point(70, 6);
			tbShapePath.Name = StringTable.Get(27117);
			// Both path boxes are read-only; they only display the paths passed to the
			// constructor.
			tbShapePath.ReadOnly = true;
			tbShapePath.Size = new Size(351, 20);
			tbShapePath.TabIndex = 8;
			// labelDBFPath
			labelDBFPath.AutoSize = true;
			labelDBFPath.Location = new Point(9, 33);
			labelDBFPath.Name = StringTable.Get(30069);
			labelDBFPath.Size = new Size(33, 13);
			labelDBFPath.TabIndex = 9;
			labelDBFPath.Text = StringTable.Get(33291);
			// tbDBFPath
			tbDBFPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			tbDBFPath.Location = new Point(70, 30);
			tbDBFPath.Name = StringTable.Get(27184);
			tbDBFPath.ReadOnly = true;
			tbDBFPath.Size = new Size(351, 20);
			tbDBFPath.TabIndex = 10;
			// ShpReaderDialog
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(433, 392);
			Controls.Add(tbDBFPath);
			Controls.Add(labelDBFPath);
			Controls.Add(tbShapePath);
			Controls.Add(labelShapePath);
			Controls.Add(labelElements);
			Controls.Add(cbElements);
			Controls.Add(btnOK);
			Controls.Add(labelEncoding);
			Controls.Add(cbEncoding);
			Controls.Add(labelElementDatas);
			Controls.Add(lbElementDatas);
			Name = StringTable.Get(33302);
			ShowIcon = false;
			Text = StringTable.Get(33347);
			// ResumeLayout(false) skips the immediate layout; PerformLayout then lays out once
			// with all controls added.
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
namespace Arction.WinForms.Charting.Maps
{
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Region.")]
	[Serializable]
	public partial class Region : MapItem
	{
		#region Variables

		/// <summary>
		/// Filled by ReadRegions: three points per counted item, stored flat in file order.
		/// </summary>
		[NonSerialized]
		internal PointFloat[][] m_ppfMultiRegions;
		[NonSerialized]
		internal List<PointFloat[]> m_points = new List<PointFloat[]>();

		[NonSerialized]
		internal bool m_bOwnsPoints = true;

		#endregion

		/// <summary>
		/// Set by ReadHoleIndexes; null when the stream holds no hole indexes.
		/// </summary>
		[NonSerialized]
		protected internal int[] m_aHoleIndexes;

		[Description("Points of border lines of all areas.")]
		public PointFloat[][] Points
		{
			get
			{
				// Entries for borders read with zero points are null.
				return m_ppfMultiBorders;
			}
		}

		[NonSerialized]
		internal PointFloat[][] m_ppfMultiBorders;

		[NonSerialized]
		[Description("Min X draw coordinate..")]
		public int DrawMinX;
		[NonSerialized]
		[Description("Max X draw coordinate..")]
		public int DrawMaxX;
		[NonSerialized]
		[Description("Min Y draw coordinate..")]
		public int DrawMinY;
		[NonSerialized]
		[Description("Max Y draw coordinate..")]
		public int DrawMaxY;

		[Description("Center point of largest area.")]
		public PointFloat Center
		{
			get
			{
				// Set from the two floats at the end of the header read by ReadHeader.
				return m_ptCenter;
			}
		}		
		[NonSerialized]
		internal MapAPI.Point2D[] m_ppapi;
		[NonSerialized]
		internal MapAPI.Point2D[] m_ppapiFloat;
		[NonSerialized]
		internal bool[] m_pbDrawRegions;
		[NonSerialized]
		internal MapAPI.Point2D m_ptCenterAPI;
		[NonSerialized]
		internal RectangleF[] m_pDrawRectsFloat;
		[NonSerialized]
		internal RectangleF m_drawRectLargestAreaFloat;
		[NonSerialized]
		internal PointFloat m_ptCenter;
		#region Variables
		internal LineStyle m_lineStyleBorder;
		internal Fill m_fillArea;
		#endregion Variables

		#region Construction

		/// <summary>
		/// The parameterless form has no owner and uses the Other layer type.
		/// </summary>
		public Region()
			: base(null, MapLayer.LayerType.Other)
		{
		}

		public Region(MapLayer owner, MapLayer.LayerType lType)
			: base(owner, lType)
		{
			;
		}

		public Region(MapLayer owner, MapLayer.LayerType lType, int id)
			: base(owner, lType, id)
		{
			;
		}

		#region Helper methods
		/// <summary>
		/// Re-owns the given style to this region; null is replaced by a new default, so the field
		/// is not left null.
		/// </summary>
		private void SetLineStyle(LineStyle value)
		{
			m_lineStyleBorder = value;

			if (m_lineStyleBorder != null)
				m_lineStyleBorder.SetSubNodeOwners(this);
			else
				CreateBorderLineStyle();
		}

		/// <summary>
		/// Null is replaced by a new radial-gradient fill from CreateFill, so the field is not left
		/// null after assignment.
		/// </summary>
		private void SetFill(Fill value)
		{
			// The previous fill is disposed before it is replaced, unless it is the same object
			// being assigned again.
			if (m_fillArea != null && m_fillArea != value)
				m_fillArea.Dispose();

			m_fillArea = value;

			if (m_fillArea != null)
				m_fillArea.SetSubNodeOwners(this);
			else
				CreateFill();
		}

		#endregion Helper methods
		#endregion Construction

		/// <summary>
		/// Destructor for Region class.
		/// </summary>
		~Region()
		{
			m_ptCenterAPI = null;
			m_ppapiFloat = null;
			m_ppapi = null;
			m_ppfMultiBorders = null;
			m_ppfMultiRegions = null;
		}

		/// <summary>
		/// Base setup runs first, then the region gets its default fill and border line style.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			CreateFill();
			CreateBorderLineStyle();
		}

		/// <summary>
		/// Writes the field directly, so no change notification is raised.
		/// </summary>
		private void CreateFill()
		{
			m_fillArea = new Fill(this);
			m_fillArea.m_enumGradientFillType = GradientFill.Radial;
		}

		private void CreateBorderLineStyle()
		{
			m_lineStyleBorder = new LineStyle(this);
		}

		/// <summary>
		/// Reads one region in fixed stream order, each count checked before its data is allocated;
		/// a count too large for the remaining stream throws InvalidDataException.
		/// </summary>
		internal void ReadRegion(BinaryReader reader)
		{
            int iBorderCount, iHoleCount, iItemCount;
            ReadHeader(reader, out iBorderCount, out iHoleCount, out iItemCount);
            // Make sure that float size is 4 bytes.
            int iBytesInFloat = 4;
            ReadBorderPoints(reader, iBorderCount, iBytesInFloat);
            // The region count reuses the border count, so the stream must hold one point-triple
            // list per border.
            ReadRegions(reader, iBorderCount, iBytesInFloat);
            ReadHoleIndexes(reader, iHoleCount);
			// Cleared first so pairs from an earlier read don't carry over.
			m_dictValues.Clear();
			if (0 < iItemCount)
				CheckCount(reader, iItemCount, 2);
			for (int i = 0; i < iItemCount; i++)
			{
				string strItem = reader.ReadString();
				string strValue = reader.ReadString();
				m_dictValues.Add(strItem, strValue);
			}
        }

        /// <summary>
        /// Reads the name, four single-precision bounds (min and max latitude, then min and max
        /// longitude), the border, hole and item counts, and the center point, all in that order.
        /// </summary>
        protected void ReadHeader(BinaryReader reader, out int iBorderCount, out int iHoleCount, out int iItemCount)
        {
            m_strName = reader.ReadString();
			m_dMinLatitude = reader.ReadSingle();
			m_dMaxLatitude = reader.ReadSingle();
			m_dMinLongitude = reader.ReadSingle();
			m_dMaxLongitude = reader.ReadSingle();
			iBorderCount = reader.ReadInt32();
			iHoleCount = reader.ReadInt32();
			iItemCount = reader.ReadInt32();
			float fCenterX = reader.ReadSingle();
			float fCenterY = reader.ReadSingle();
            m_ptCenter = new PointFloat(fCenterX, fCenterY);
        }

        /// <summary>
        /// Rejects a count before anything is allocated. It throws InvalidDataException when the
        /// count is negative, when count × lBytesPerItem exceeds int.MaxValue, or, on a seekable
        /// stream, when fewer bytes remain than needed. Example: 10 points at 8 bytes need 80
        /// bytes; with 50 left after Position, it throws. Non-seekable streams get only the first
        /// two tests.
        /// </summary>
        private static void CheckCount(BinaryReader reader, int iCount, long lBytesPerItem)
        {
            Stream stream = reader.BaseStream;
            // The int.MaxValue test keeps the int byte totals that callers later pass to ReadBytes
            // from overflowing.
            if (iCount < 0
                || (lBytesPerItem > 0 && iCount > int.MaxValue / lBytesPerItem)
                || (stream.CanSeek && iCount * lBytesPerItem > stream.Length - stream.Position))
                throw new InvalidDataException();
        }

        /// <summary>
        /// Read points for all borders.
        /// </summary>
        /// <param name="reader">binary reader</param>
        /// <param name="iBorderCount">number of borders</param>
        /// <param name="iBytesInFloat">amount of bytes in float data</param>
        /// <returns>byte index reached in the last non-empty border</returns>
        protected unsafe int ReadBorderPoints(BinaryReader reader, int iBorderCount, int iBytesInFloat)
        {
            // Each border needs at least its 4-byte point count.
            CheckCount(reader, iBorderCount, 4);
            m_ppfMultiBorders = new PointFloat[iBorderCount][];
            float fLongitude = 0;
            float fLatitude = 0;
            byte[] vbArrayPoints;
            int iByteIndx = 0;
            float x = 0;
            float y = 0;
            for (int iChunk = 0; iChunk < iBorderCount; iChunk++)
            {
                int iPointsCount = reader.ReadInt32();
				// A border with zero points reads no bytes and leaves its array entry null.
				if (0 != iPointsCount)
				{
					// Example: 3 points need 3 × 4 × 2 = 24 bytes.
					CheckCount(reader, iPointsCount, (long)iBytesInFloat * 2);
					m_ppfMultiBorders[iChunk] = new PointFloat[iPointsCount];
					// Reads the whole border at once, then splits the buffer into x/y pairs.
					vbArrayPoints = reader.ReadBytes(iPointsCount * iBytesInFloat * 2);
					iByteIndx = 0;
					for (int iPoint = 0; iPoint < iPointsCount; iPoint++)
					{
                        // Copies the four bytes into x's memory in file order, so the float is
                        // read in the machine's own byte order.
                        for (int i = 0; i < iBytesInFloat; i++)
                            ((byte*)(&x))[i] = vbArrayPoints[iByteIndx + i];
                        fLongitude = x;
						iByteIndx += iBytesInFloat;

                        for (int i = 0; i < iBytesInFloat; i++)
                            ((byte*)(&y))[i] = vbArrayPoints[iByteIndx + i];
                        fLatitude = y;
						iByteIndx += iBytesInFloat;

						m_ppfMultiBorders[iChunk][iPoint].X = fLongitude;
						m_ppfMultiBorders[iChunk][iPoint].Y = fLatitude;
					}
				}
			}
            // iByteIndx is reset only for non-empty borders, so this is the byte length of the
            // last non-empty border: 24 for a 3-point border, or 0 if every border is empty.
            return iByteIndx;
        }

        /// <summary>
        /// Each counted item holds three x/y pairs, stored flat, so item k's points sit at indexes
        /// 3k, 3k+1 and 3k+2. Example: iPoints = 2 reads 2 × 3 × 8 = 48 bytes into a 6-element
        /// array. Unlike borders, a zero count gives an empty array rather than null.
        /// </summary>
        protected unsafe void ReadRegions(BinaryReader reader, int iRegionCount, int iBytesInFloat)
        {
            CheckCount(reader, iRegionCount, 4);
            m_ppfMultiRegions = new PointFloat[iRegionCount][];
            for (int iChunk = 0; iChunk < iRegionCount; iChunk++)
            {
                int iPoints = reader.ReadInt32();
                CheckCount(reader, iPoints, (long)iBytesInFloat * 2 * 3);
                m_ppfMultiRegions[iChunk] = new PointFloat[iPoints * 3];
                byte[] vbArrayPoints = reader.ReadBytes(iPoints * iBytesInFloat * 2 * 3);
                int iByteIndx = 0;
                float x = 0;
                float y = 0;
                for (int iPoint = 0; iPoint < iPoints; iPoint++)
                {
                    for (int iCoord = 0; iCoord < 3; iCoord++)
                    {
                        for (int i = 0; i < iBytesInFloat; i++)
                            ((byte*)(&x))[i] = vbArrayPoints[iByteIndx + i];
                        iByteIndx += iBytesInFloat;
                        for (int i = 0; i < iBytesInFloat; i++)
                            ((byte*)(&y))[i] = vbArrayPoints[iByteIndx + i];
                        iByteIndx += iBytesInFloat;

                        m_ppfMultiRegions[iChunk][iPoint * 3 + iCoord].X = x;
                        m_ppfMultiRegions[iChunk][iPoint * 3 + iCoord].Y = y;
                    }
                }
            }
        }

        /// <summary>
        /// A count of zero or less reads nothing and leaves m_aHoleIndexes null.
        /// </summary>
        protected void ReadHoleIndexes(BinaryReader reader, int iHoleCount)
        {
            if (0 < iHoleCount)
            {
                CheckCount(reader, iHoleCount, 4);
                m_aHoleIndexes = new int[iHoleCount];
                for (int iHole = 0; iHole < iHoleCount; iHole++)
                    m_aHoleIndexes[iHole] = reader.ReadInt32();
            }
            else
                m_aHoleIndexes = null;
        }

        /// <summary>
        /// Area border line style.
        /// </summary>
        [Description("Area border line style.")]
		public LineStyle BorderLineStyle
		{
			get
			{
				return m_lineStyleBorder;
			}
			// Assigning null installs a new default style; the change is then reported up the node
			// tree.
			set
			{
				SetLineStyle(value);
				ChildPropertyChanged(this, this, 16384u, "");
			}
		}

		[Description("Fill.")]
		public Fill Fill
		{
			get
			{
				return m_fillArea;
			}
			set
			{
				SetFill(value);
				ChildPropertyChanged(this, this, 16384u, "");
			}
		}
		
		#region ChartNode

		/// <summary>
		/// Adds bit 1024 when the change comes from the border line style, then forwards with this
		/// region as the relayer. Example: flags 0 from the line style reach the base as 1024.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if (source == m_lineStyleBorder)
				flags |= 1024u;

			base.ChildPropertyChanged(this, source, flags, param);
		}

		/// <summary>
		/// Gives the fill and line style the node in m_owner cast to IChartNode, not this region;
		/// returns true if the base or either child reported a change.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bChanged = base.SetSubNodeOwners(ownerNode);

			if (m_fillArea != null)
				bChanged |= m_fillArea.SetSubNodeOwners(m_owner as IChartNode);

			if (m_lineStyleBorder != null)
				bChanged |= m_lineStyleBorder.SetSubNodeOwners(m_owner as IChartNode);

			return bChanged;
		}

		#endregion
	}
}
