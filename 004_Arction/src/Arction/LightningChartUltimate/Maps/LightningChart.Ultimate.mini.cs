/*
 * Reads shapefile geometry and the matching attribute tables into per-layer arrays of area, line
 * and point items. ReadFiles, or ReadConfiguredFiles when settings are stored, walks the layers
 * from last to first. For each layer, ReadFileHeader parses every shape record into a shared
 * buffer (m_listPolygonsSHP, m_listLinesSHP or m_aSHPPoints). ReadAttributes then swaps the shared
 * reader over to the attribute table, and a layer builder pairs rows with shapes by position into
 * m_aAreas, m_aLines or m_aPoints. A builder can keep only shapes that touch the base layer's
 * polygons. All low-level reads go through helpers that advance m_iCount16bitWords. UpdateMaxMins
 * finally widens the extent returned by the Area properties.
 */
#region |  Version 5.3.3.4001  |
using System;
using System.ComponentModel;
#endregion
namespace Arction.LightningChartUltimate.Maps
{
	#region class ShapefileReader
	/// <summary>
	/// Shape file reader.
	/// Reads shape files and their attribute tables into map layers.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.ComVisible(true)]
	[Description("Shape file reader.")]
	[TypeConverter(typeof(global::Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	internal sealed class ShapefileReader
	{
		#region class PolygonRecord
		/// <summary>
		/// Geometry of one polygon record. bounding_areaRANGE holds min X, min Y, max X and max Y
		/// as read from the record. aPoints holds one vertex array per part, with consecutive
		/// duplicate vertices removed; a part whose computed point count is not positive stays
		/// null. A null-shape record keeps iNumParts at 0 and is dropped by ReadPolygons.
		/// </summary>
		internal sealed class PolygonRecord
		{
			internal RecordHeader vRecord;
			internal double[] bounding_areaRANGE;
			internal int iNumParts;
			internal PointDouble2D[][] aPoints; //Anchor positions
		}
		#endregion

		#region class PolyLineRecord
		/// <summary>
		/// Same layout for polyline records, except that a part left with fewer than two distinct
		/// points is also stored as null, so code walking aPoints must skip null parts.
		/// </summary>
		internal sealed class PolyLineRecord
		{
			internal RecordHeader vRecord;
			internal double[] bounding_areaRANGE;
			internal int iNumParts;
			internal PointDouble2D[][] aPoints; //Anchor positions
		}
		#endregion

		#region Private fields
		/// <summary>
		/// Holds the polygons of the file most recently read; ReadPolygons clears and refills it
		/// for each polygon file.
		/// </summary>
		private System.Collections.Generic.List<PolygonRecord> m_listPolygonsSHP = new System.Collections.Generic.List<PolygonRecord>();
		private System.Collections.Generic.List<PolyLineRecord> m_listLinesSHP = new System.Collections.Generic.List<PolyLineRecord>();
		/// <summary>
		/// Shared by the shape readers and ReadAttributes. ReadAttributes closes whatever reader is
		/// open and replaces it with one on the attribute table, so the shapes must be parsed
		/// before the attributes are read.
		/// </summary>
		internal System.IO.BinaryReader m_binaryReader;
		/// <summary>
		/// Total file length taken from the main header, in 16-bit words; the record loops keep
		/// reading until m_iCount16bitWords reaches it.
		/// </summary>
		private int m_iFileLengthAs16bitWords;
		private int m_iVersion;
		/// <summary>
		/// Index of the layer whose areas are used to filter the other layers; -1 turns filtering
		/// off.
		/// </summary>
		internal int m_iBaseLayerIndex = -1;
		private System.Xml.XmlWriter m_xmlWriter;

		#region AttributeRecord
		/// <summary>
		/// One attribute-table row. FieldNames and FieldValues are parallel lists with one entry
		/// per column for rows from ReadAttributes; the layer builders replace them with only the
		/// selected columns. FieldIndex is set by the builders from the layer settings.
		/// </summary>
		internal class AttributeRecord
		{
			internal System.Collections.Generic.List<string> FieldNames;
			internal System.Collections.Generic.List<string> FieldValues;
			internal int FieldIndex;

			#region constructor
			/////// <summary>
			/////// Constructor.
			/////// </summary>
			public AttributeRecord()
			{
				FieldNames = new System.Collections.Generic.List<string>();
				FieldValues = new System.Collections.Generic.List<string>();
			}
			#endregion
		}
		#endregion
		#region PointItem
		internal sealed class PointItem : AttributeRecord
		{
			internal string Name;
			internal PointDouble2D Point;

			#region constructor
			/////// <summary>
			/////// Constructor.
			/////// </summary>
			public PointItem() { }

			/// <summary>
			/// The coordinates arrive as float here, so point items keep only single precision even
			/// though PointDouble2D holds doubles.
			/// </summary>
			public PointItem(float x, float y)
			{
				this.Point.X = x;
				this.Point.Y = y;
			}
			#endregion
		}
		#endregion
		#region AreaItem
		internal sealed class AreaItem : AttributeRecord
		{
			internal string Name;
			internal PolygonRecord Polygon;
			#region constructor
			/////// <summary>
			/////// Constructor.
			/////// </summary>
			public AreaItem() { }
			#endregion
		}
		#endregion
		#region LineItem
		internal sealed class LineItem : AttributeRecord
		{
			internal string Name;
			internal PolyLineRecord Line;
			/// <summary>
			/// Set by CreateLineLayer from the value column: 1 when no value column is chosen, and
			/// 0 when the text does not parse.
			/// </summary>
			internal float Value;
			#region constructor
			/////// <summary>
			/////// Constructor.
			/////// </summary>
			public LineItem() { }
			#endregion
		}
		#endregion
		#region FieldDescriptor
		/// <summary>
		/// One column descriptor from the attribute table header. Length is the fixed byte width of
		/// that column in every row and is used to slice each row.
		/// </summary>
		internal struct FieldDescriptor
		{
			internal string Name;
			internal string Type;
			internal int Length;
		}
		#endregion
		#region RecordHeader
		/// <summary>
		/// The two big-endian integers that precede every shape record. ContentLength counts 16-bit
		/// words of the record content and excludes these 8 header bytes.
		/// </summary>
		internal struct RecordHeader
		{
			internal int RecordNumber;
			internal int ContentLength;
		}
		#endregion
		/// <summary>
		/// The extent starts inverted, with max at float.MinValue and min at float.MaxValue, so the
		/// first coordinate seen replaces both. Nothing shown here resets these fields, so repeated
		/// reads can only widen the extent.
		/// </summary>
		internal float m_fAreaMaxX = float.MinValue;
		internal float m_fAreaMaxY = float.MinValue;
		internal float m_fAreaMinX = float.MaxValue;
		internal float m_fAreaMinY = float.MaxValue;
		/// <summary>
		/// Jagged per-layer results indexed by layer. A slot stays null when its layer was skipped
		/// or holds another shape type.
		/// </summary>
		internal AreaItem[][] m_aAreas;
		internal PointItem[][] m_aPoints;
		internal LineItem[][] m_aLines;
		/// <summary>
		/// Per layer, the population column. The point and line builders rewrite it to the position
		/// of that column within the layer's selected attribute list, so afterwards it indexes the
		/// FieldValues of the saved items.
		/// </summary>
		internal int[] m_aPopulationField;
		/// <summary>
		/// Per layer, the country column; the point and line builders remap it in the same way as
		/// the population column.
		/// </summary>
		internal int[] m_aPointCountryFieldIndex;
		internal string[] m_aLayerNames;
		internal MapLayer.LayerType[] m_aLayerTypes;
		/// <summary>
		/// Decodes attribute names and values. It is excluded from serialization and is set for
		/// each layer before ReadAttributes runs.
		/// </summary>
		[NonSerialized]
		internal System.Text.Encoding m_encoding = System.Text.Encoding.Default;
		#region Shapefile
		/// <summary>
		/// Counts the 16-bit words consumed through ReadBigEndianInt32, ReadLittleEndianInt32 and
		/// ReadDouble. Reads made directly on m_binaryReader are not counted.
		/// </summary>
		private int m_iCount16bitWords;
		/// <summary>
		/// Point geometry of the last point file read, in file order; null when that file yielded
		/// no point records.
		/// </summary>
		private PointItem[] m_aSHPPoints;
		/// <summary>
		/// Per-layer coordinate offsets. When the array is null, or a layer's offset is zero on
		/// both axes, coordinates are stored exactly as read.
		/// </summary>
		internal PointDouble2D[] m_aLayerOffsets;
		#endregion
		#endregion


		#region constructors and finalizers

		#region ShapefileReader
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public ShapefileReader()
		{
		}
		#endregion

		#endregion


		#region public methods

		#region AreaLonMax
		/// <summary>
		/// Area longitude max.
		/// </summary>
		[Description("Area longitude max.")]
		public float AreaLonMax
		{
			get
			{
				// Stays at float.MinValue until a read has recorded at least one coordinate.
				return m_fAreaMaxX;
			}
		}
		#endregion

		#region AreaLatMax
		/// <summary>
		/// Area latitude max.
		/// </summary>
		[Description("Area latitude max.")]
		public float AreaLatMax
		{
			get
			{
				return m_fAreaMaxY;
			}
		}
		#endregion

		#region AreaLonMin
		/// <summary>
		/// Area longitude min.
		/// </summary>
		[Description("Area longitude min.")]
		public float AreaLonMin
		{
			get
			{
				// Stays at float.MaxValue until a read has recorded at least one coordinate, so
				// min is greater than max when no shape was found.
				return m_fAreaMinX;
			}
		}
		#endregion

		#region AreaLatMin
		/// <summary>
		/// Area latitude min.
		/// </summary>
		[Description("Area latitude min.")]
		public float AreaLatMin
		{
			get
			{
				return m_fAreaMinY;
			}
		}
		#endregion

		#region ReadFiles
		/// <summary>
		/// Read file data.
		/// </summary>
		[Description("Read file data.")]
		public bool ReadFiles(string[] shapefileNames, string[] layerNames, MapLayer.LayerType[] layerTypes, PointDouble2D[] layerOffsets, int baseLayerIndex, System.Xml.XmlWriter xmlWriter)
		{
			// Results from an earlier call are dropped here; the extent fields are not.
			this.m_aAreas = null;
			this.m_aSHPPoints = null;
			this.m_aLines = null;

			m_aLayerNames = layerNames;
			m_aLayerTypes = layerTypes;
			m_aLayerOffsets = layerOffsets;
			m_iBaseLayerIndex = baseLayerIndex;
			m_xmlWriter = xmlWriter;

			// An empty file list returns false before any result array is allocated.
			int iFilesCount = shapefileNames.Length;
			if (iFilesCount == 0)
			{
				return false;
			}

			// One slot per file. layerNames, layerTypes and, when not null, layerOffsets are
			// indexed with the same i, so they must be at least as long as shapefileNames.
			m_aAreas = new AreaItem[iFilesCount][];
			m_aPoints = new PointItem[iFilesCount][];
			m_aLines = new LineItem[iFilesCount][];
			m_aPopulationField = new int[iFilesCount];
			m_aPointCountryFieldIndex = new int[iFilesCount];

			//Create Points layers before polygon layers in order to be able to restric points inside polygones with borders in same layers.
			for (int i = iFilesCount - 1; 0 <= i; i--)
			{
				bool bSuccess = false;
				string sAbsoluteShapefileName = shapefileNames[i];

				// ReadFileHeader parses all shape records from this reader into the shared buffers
				// before the attribute file replaces the reader.
				m_binaryReader = new System.IO.BinaryReader(System.IO.File.Open(sAbsoluteShapefileName, System.IO.FileMode.Open, System.IO.FileAccess.Read));
				int ShapeType = ReadFileHeader(true, i);
				A.BG fdlgCodePage = new A.BG(sAbsoluteShapefileName, m_aLayerNames[i]);
				// When KB() returns false, the layer is skipped and its slots stay null; the
				// remaining layers are still read.
				if (!fdlgCodePage.KB())
				{
					m_binaryReader.Close();
					continue;
				}

				int IdField = -1;
				// The encoding must be settled here, because ReadAttributes decodes names and
				// values with m_encoding.
				if (fdlgCodePage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					this.m_encoding = fdlgCodePage.LB();
					IdField = fdlgCodePage.NB();
				}
				else
				{
					this.m_encoding = System.Text.Encoding.Default;
				}

				System.Collections.Generic.List<AttributeRecord> listAttributes = ReadAttributes(sAbsoluteShapefileName);
				// Cells in the IdField column whose text matches one of the names from MB() are
				// blanked in every row. The rows themselves stay in the list, so row positions
				// still line up with shape records.
				if (IdField >= 0 && listAttributes != null)
				{
					var fieldsToRemove = fdlgCodePage.MB();
					if (0 < fieldsToRemove.Count)
					{
						foreach (string sFieldName in fieldsToRemove)
						{
							foreach (var attr in listAttributes)
							{
								if (attr.FieldValues[IdField] == sFieldName)
								{
									attr.FieldValues[IdField] = "";
								}
							}
						}
					}
				}

				// A missing row list means the table had no live rows. The layer is skipped rather
				// than failing the whole read.
				if (listAttributes == null)
				{
					m_binaryReader.Close();
					continue;
				}

				// Opens the per-layer XML element. It is closed after the layer builder runs, so
				// the builder's own settings element nests inside it.
				if (m_xmlWriter != null)
				{
					//Save layer configuring XML		
					m_xmlWriter.WriteStartElement(A.UH.B(22421) + i);//Config XML
					m_xmlWriter.WriteElementString(A.UH.B(18121), shapefileNames[i]);//Absolute Shapefile Name: 							
					m_xmlWriter.WriteElementString(A.UH.B(18130), m_aLayerNames[i]);//Readable Layer Name
					m_xmlWriter.WriteElementString(A.UH.B(18139), ((MapLayer.LayerType)m_aLayerTypes[i]).ToString());//LayerType: {LineLayer | PolygonLayer | PointLayer }
					m_xmlWriter.WriteElementString(A.UH.B(18148), m_encoding.ToString());//Text Encoding
				}

				// The cases follow the shapefile codes 1 (point), 3 (polyline) and 5 (polygon). A
				// null or any other type leaves bSuccess false, which ends the whole read below.
				switch (ShapeType)
				{
					case 1: // Point
						bSuccess = this.ReadPointLayer(listAttributes, sAbsoluteShapefileName, i, IdField);
						break;
					case 3: // PolyLine
						bSuccess = this.ReadLineLayer(listAttributes, sAbsoluteShapefileName, i, IdField);
						break;
					case 5: // Polygon
						bSuccess = this.ReadPolygonLayer(listAttributes, sAbsoluteShapefileName, i, IdField);
						break;
					case 0:  //Shapefile Features field exists but shape type is null.
						break;
					default:
						break;
				}

				if (m_xmlWriter != null)
				{
					//Save layer configuring XML		
					m_xmlWriter.WriteEndElement(); //Config XML
				}

				//Close current .shp file.
				m_binaryReader.Close();

				// Any layer failure returns at once. Layers with lower indices are not read, and
				// UpdateMaxMins is not called, so the extent does not include the layers already
				// built.
				if (!bSuccess)
				{
					return false; //If attribute reading failed.
				}

			} //Loop .shp files.

			UpdateMaxMins();
			
			return true;
		}

		#endregion

		/// <summary>
		/// Rebuilds layers from stored settings instead of new choices. The base layer, layer
		/// names, layer types and per-layer encodings come from config. No XML is written, and
		/// offsets are set to null, so no shift is applied. Each iteration opens the path in
		/// config.C. Point layers still go through ReadPointLayer, while line and polygon layers
		/// call the Create methods directly with stored field choices.
		/// </summary>
		internal bool ReadConfiguredFiles(A.QE config)
		{
			this.m_aAreas = null;
			this.m_aSHPPoints = null;
			this.m_aLines = null;
			m_aLayerOffsets = null;

			m_iBaseLayerIndex = config.B;
			m_xmlWriter = null;

			int iFilesCount = config.G.Count;
			if (iFilesCount == 0)
			{
				return false;
			}

			// Always positive at this point, because the empty case has already returned.
			int iLayerCount = config.G.Count;
			if (0 < iLayerCount)
			{
				this.m_aLayerNames = new string[iLayerCount];
				this.m_aLayerTypes = new MapLayer.LayerType[iLayerCount];
				for (int iLayer = 0; iLayer < iLayerCount; iLayer++)
				{
					this.m_aLayerNames[iLayer] = config.G[iLayer].B;
					this.m_aLayerTypes[iLayer] = config.G[iLayer].C;
				}
			}
			m_aAreas = new AreaItem[iFilesCount][];
			m_aPoints = new PointItem[iFilesCount][];
			m_aLines = new LineItem[iFilesCount][];
			m_aPopulationField = new int[iFilesCount];
			m_aPointCountryFieldIndex = new int[iFilesCount];
			// The stored layer settings name no population or country field: -1 leaves them unused,
			// where 0 would add field 0 to every layer and read it as both.
			for (int iLayer = 0; iLayer < iFilesCount; iLayer++) m_aPopulationField[iLayer] = m_aPointCountryFieldIndex[iLayer] = -1;
			for (int i = iFilesCount - 1; 0 <= i; i--)
			{
				bool bSuccess = false;
				m_binaryReader = new System.IO.BinaryReader(System.IO.File.Open(config.C, System.IO.FileMode.Open));
				int ShapeType = ReadFileHeader(true, i);
				
				this.m_encoding = config.G[i].F;
				int IdField = -1;
				System.Collections.Generic.List<AttributeRecord> listAttributes = ReadAttributes(config.C);

				if (listAttributes == null)
				{
					m_binaryReader.Close();
					continue;
				}

				int iRecordCount = listAttributes.Count;

				// Lists every row index from 0 to n-1 (with three rows: 0, 1, 2), so every record
				// is offered for saving.
				System.Collections.Generic.List<int> attributes = new System.Collections.Generic.List<int>(iRecordCount);
				for (int iRecord = 0; iRecord < iRecordCount; iRecord++)
				{
					attributes.Add(iRecord);
				}

				switch (ShapeType)
				{
					case 1: // Point
						bSuccess = this.ReadPointLayer(listAttributes, config.C, i, IdField);
						break;
					case 3: // PolyLine
						// CreateLineLayer rewrites the ref argument sHC.K from a column number to
						// its position in the attribute list, so this call changes the stored
						// setting object.
						var sHC = config.G[i].G as A.HC;
						bSuccess = this.CreateLineLayer(listAttributes, i, sHC.A, sHC.B, attributes, ref sHC.K, sHC.I);
						break;
					case 5: // Polygon
						var sSB = config.G[i].G as A.SB;
						// Unlike ReadPolygonLayer, this path uses the Create result. A layer whose
						// areas are all skipped or filtered out therefore makes the whole read
						// return false.
						bSuccess = this.CreatePolygonLayer(listAttributes, i, sSB.A, sSB.B, attributes, sSB.F);
						break;
					case 0:  //Shapefile Features field exists but shape type is null.
						break;
					default:
						break;
				}

				//Close current .shp file.
				m_binaryReader.Close();

				if (!bSuccess)
				{
					return false; //If attribute reading failed.
				}

			} //Loop .shp files.

			UpdateMaxMins();

			return true;
		}

		/// <summary>
		/// Widens the extent with every area and line bounding box and every point, across all
		/// layer slots; null slots are skipped. The fields are not reset first, so the result also
		/// covers any earlier extent. Values are compared as doubles and stored as floats.
		/// </summary>
		private void UpdateMaxMins()
		{
			//Update layer bounds.
			if (this.m_aAreas != null && 0 < this.m_aAreas.Length)
			{
				for (int i = 0; i < this.m_aAreas.Length; i++)
				{
					if (this.m_aAreas[i] != null)
					{
						for (int j = 0; j < this.m_aAreas[i].Length; j++)
						{
							ShapefileReader.AreaItem area = this.m_aAreas[i][j];
							// Bounding-box indices 0 to 3 are min X, min Y, max X and max Y, the
							// order used in shapefile records.
							if (area.Polygon.bounding_areaRANGE[0] < (double)m_fAreaMinX)
							{
								m_fAreaMinX = (float)area.Polygon.bounding_areaRANGE[0];
							}
							if (area.Polygon.bounding_areaRANGE[1] < (double)m_fAreaMinY)
							{
								m_fAreaMinY = (float)area.Polygon.bounding_areaRANGE[1];
							}
							if ((double)m_fAreaMaxX < area.Polygon.bounding_areaRANGE[2])
							{
								m_fAreaMaxX = (float)area.Polygon.bounding_areaRANGE[2];
							}
							if ((double)m_fAreaMaxY < area.Polygon.bounding_areaRANGE[3])
							{
								m_fAreaMaxY = (float)area.Polygon.bounding_areaRANGE[3];
							}
						}
					}
				}
			}
			if (this.m_aLines != null && 0 < this.m_aLines.Length)
			{
				for (int i = 0; i < this.m_aLines.Length; i++)
				{
					if (this.m_aLines[i] != null)
					{
						for (int j = 0; j < this.m_aLines[i].Length; j++)
						{
							ShapefileReader.LineItem line = this.m_aLines[i][j];
							if (line.Line.bounding_areaRANGE[0] < (double)m_fAreaMinX)
							{
								m_fAreaMinX = (float)line.Line.bounding_areaRANGE[0];
							}
							if (line.Line.bounding_areaRANGE[1] < (double)m_fAreaMinY)
							{
								m_fAreaMinY = (float)line.Line.bounding_areaRANGE[1];
							}
							if ((double)m_fAreaMaxX < line.Line.bounding_areaRANGE[2])
							{
								m_fAreaMaxX = (float)line.Line.bounding_areaRANGE[2];
							}
							if ((double)m_fAreaMaxY < line.Line.bounding_areaRANGE[3])
							{
								m_fAreaMaxY = (float)line.Line.bounding_areaRANGE[3];
							}
						}
					}
				}
			}
			if (this.m_aPoints != null && 0 < this.m_aPoints.Length)
			{
				for (int i = 0; i < this.m_aPoints.Length; i++)
				{
					if (this.m_aPoints[i] != null)
					{
						for (int j = 0; j < this.m_aPoints[i].Length; j++)
						{
							ShapefileReader.PointItem point = this.m_aPoints[i][j];
							if (point.Point.X < (double)m_fAreaMinX)
							{
								m_fAreaMinX = (float)point.Point.X;
							}
							if (point.Point.Y < (double)m_fAreaMinY)
							{
								m_fAreaMinY = (float)point.Point.Y;
							}
							if ((double)m_fAreaMaxX < point.Point.X)
							{
								m_fAreaMaxX = (float)point.Point.X;
							}
							if ((double)m_fAreaMaxY < point.Point.Y)
							{
								m_fAreaMaxY = (float)point.Point.Y;
							}
						}
					}
				}
			}
		}

		#region ReadPolygonLayer
		/// <summary>
		/// Writes the choices read from the form to XML when a writer is present, then passes them
		/// to CreatePolygonLayer. Cancelling, or a name field of -1, returns false, which ends
		/// ReadFiles. The result of CreatePolygonLayer is ignored, so an empty polygon layer still
		/// returns true.
		/// </summary>
		private bool ReadPolygonLayer(System.Collections.Generic.List<AttributeRecord> records, string shapefileName, int layerIndex, int idField)
		{
			A.MC form = new A.MC(this.m_aLayerTypes[layerIndex], shapefileName, this.m_aLayerNames[layerIndex], idField);
			form.Text = A.UH.B(22432) + this.m_aLayerNames[layerIndex];// Caption ;
			// The rows are handed to the form through RB before ShowDialog is called.
			form.RB(records);
			if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return false;
			}
			int iNameField = form.SB();
			if (iNameField == -1)
			{
				return false;
			}
			System.Collections.Generic.List<int> attributes = form.VB();// Attributes (list)
			System.Collections.Generic.List<int> attributes_to_save = form.WB();// Attributes to save (list)
			this.m_aPopulationField[layerIndex] = form.TB();
			int iValueField = form.XB();
			int iValueLowColor = form.YB();
			int iValueHighColor = form.ZB();

			//Save XML parameters
			if (m_xmlWriter != null)
			{
				//Save layer configuring XML		
				m_xmlWriter.WriteStartElement(A.UH.B(18176));//Polygon Layer settings					
				m_xmlWriter.WriteElementString(A.UH.B(9411), iNameField.ToString());//Selected field as Name
				m_xmlWriter.WriteElementString(A.UH.B(9430), m_aPopulationField[layerIndex].ToString());//Selected field as Value
				m_xmlWriter.WriteElementString(A.UH.B(9461), iValueField.ToString());//Selected colored field: iValueField
				m_xmlWriter.WriteElementString(A.UH.B(9474), iValueLowColor.ToString());//Selected low color
				m_xmlWriter.WriteElementString(A.UH.B(9487), iValueHighColor.ToString());//Selected high color

				m_xmlWriter.WriteStartElement(A.UH.B(9393));//Selected layer attributes									
				int iCountAttributes = attributes.Count;
				for (int j = 0; j < iCountAttributes; j++) //Save selected attributes
				{
					// Each selected attribute is written as an element named from a fixed prefix
					// plus its position j, holding the column number.
					string sKey = A.UH.B(8902) + j;
					string sValue = attributes[j].ToString();
					m_xmlWriter.WriteElementString(sKey, sValue);
				}
				m_xmlWriter.WriteEndElement(); //Selected layer attributes
				m_xmlWriter.WriteEndElement(); //Polygon Layer settings
			}

			//Get the data
			CreatePolygonLayer(records, layerIndex, iNameField, attributes, attributes_to_save, iValueField);
			return true;
		}
		#endregion

		#region CreatePolygonLayer
		/// <summary>
		/// Builds AreaItems for the rows listed in recordsToSave, pairing row i with
		/// m_listPolygonsSHP[i] by position. The population column is appended to attributes when
		/// missing, which changes the caller's list. Each item keeps only the selected columns and
		/// shares one FieldNames list with the rest of the layer. Returns false, leaving the slot
		/// null, when no item survives.
		/// </summary>
		private bool CreatePolygonLayer(System.Collections.Generic.List<AttributeRecord> records, int layerIndex, int nameField, System.Collections.Generic.List<int> attributes, System.Collections.Generic.List<int> recordsToSave, int valueField)
		{
			System.Collections.Generic.List<string> fieldNames = new System.Collections.Generic.List<string>(attributes.Count);
			if (m_aPopulationField[layerIndex] >= 0 && !attributes.Contains(m_aPopulationField[layerIndex]))
			{
				attributes.Add(m_aPopulationField[layerIndex]);
			}
			for (int i = 0; i < attributes.Count; i++)
			{
				// Column numbers past the table's column count are dropped from both names and
				// values, so the two lists stay aligned. records[0] always exists because
				// ReadAttributes returns null instead of an empty list.
				if (attributes[i] < records[0].FieldNames.Count)
				{
					fieldNames.Add(records[0].FieldNames[attributes[i]]);
				}
			}
			System.Collections.Generic.List<ShapefileReader.AreaItem> areas = new System.Collections.Generic.List<ShapefileReader.AreaItem>();
			for (int j = 0; j < recordsToSave.Count; j++)
			{
				int iRecord = recordsToSave[j];
				if (iRecord >= m_listPolygonsSHP.Count)
				{
					continue;
				}
				System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
				for (int k = 0; k < attributes.Count; k++)
				{
					if (attributes[k] < records[iRecord].FieldValues.Count)
					{
						values.Add(records[iRecord].FieldValues[attributes[k]]);
					}
				}
				ShapefileReader.AreaItem item = new ShapefileReader.AreaItem();
				// Assumes each index to save is valid for the records; indices beyond
				// m_listPolygonsSHP are skipped above. These two line up only when no null shapes or deleted rows
				// were dropped.
				item.Name = records[iRecord].FieldValues[nameField];
				item.FieldNames = fieldNames;
				item.FieldIndex = valueField;
				item.Polygon = m_listPolygonsSHP[iRecord];
				item.FieldValues = values;
				// Filtering keeps a polygon when at least one of its vertices falls inside an area
				// of the base layer.
				if (this.m_iBaseLayerIndex >= 0 && this.m_aAreas[this.m_iBaseLayerIndex] != null)
				{
					if (IsPolygonInAreas(this.m_aAreas[this.m_iBaseLayerIndex], item.Polygon))
					{
						areas.Add(item);
					}
				}
				else
				{
					areas.Add(item);
				}
			}
			// An empty layer stores null rather than an empty array, and UpdateMaxMins and the
			// filter checks skip a null slot.
			this.m_aAreas[layerIndex] = (areas.Count > 0) ? areas.ToArray() : null;
			return this.m_aAreas[layerIndex] != null;
		}
		#endregion

		#region ReadPointLayer
		/// <summary>
		/// Uses the same form flow as ReadPolygonLayer and also reads a country field. Rows are
		/// paired with m_aSHPPoints by position, up to the shorter count. Each shared PointItem
		/// gets its full row attached. Then a new PointItem holding only the selected columns is
		/// made for each index in attributes_to_save. Returns true whenever the form is accepted
		/// with a name field.
		/// </summary>
		private bool ReadPointLayer(System.Collections.Generic.List<AttributeRecord> records, string shapefileName, int layerIndex, int idField)
		{
			A.MC form = new A.MC(this.m_aLayerTypes[layerIndex], shapefileName, this.m_aLayerNames[layerIndex], idField);
			form.Text = A.UH.B(22432) + this.m_aLayerNames[layerIndex];// Caption ;
			form.RB(records);
			if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return false;
			}
			int iNameField = form.SB();
			if (iNameField == -1)
			{
				return false;
			}
			System.Collections.Generic.List<int> attributes = form.VB();// Attributes (list)
			System.Collections.Generic.List<int> attributes_to_save = form.WB();// Attributes to save (list)
			this.m_aPopulationField[layerIndex] = form.TB();
			this.m_aPointCountryFieldIndex[layerIndex] = form.UB();
			int iLabeIndex = form.XB();

			//Save XML parameters
			int iCountAttributes = 0;
			// The XML records the attribute list as chosen, before the population and country
			// columns are appended below.
			if (m_xmlWriter != null)
			{
				//Save layer configuring XML		
				m_xmlWriter.WriteStartElement(A.UH.B(18165));//Point Layer settings
				m_xmlWriter.WriteElementString(A.UH.B(12175), iLabeIndex.ToString());//label index
				m_xmlWriter.WriteElementString(A.UH.B(9411), iNameField.ToString());//selected fileId
				m_xmlWriter.WriteStartElement(A.UH.B(9393));//Selected layer attributes									
				iCountAttributes = attributes.Count;
				for (int j = 0; j < iCountAttributes; j++) //Save selected attributes
				{
					m_xmlWriter.WriteElementString(A.UH.B(8902) + j, attributes[j].ToString());
				}
				m_xmlWriter.WriteEndElement(); //Selected layer attributes
				m_xmlWriter.WriteEndElement(); //Point Layer settings
			}

			//Make sure the population and country fields are included
			if (this.m_aPopulationField[layerIndex] >= 0 && !attributes.Contains(this.m_aPopulationField[layerIndex]))
			{
				attributes.Add(this.m_aPopulationField[layerIndex]);
			}
			if (this.m_aPointCountryFieldIndex[layerIndex] >= 0 && !attributes.Contains(this.m_aPointCountryFieldIndex[layerIndex]))
			{
				attributes.Add(this.m_aPointCountryFieldIndex[layerIndex]);
			}
			
			iCountAttributes = attributes.Count;
			System.Collections.Generic.List<string> fieldNames = new System.Collections.Generic.List<string>(iCountAttributes);
			// Column names come from records[0]; every row from ReadAttributes has the same
			// columns.
			for (int i2 = 0; i2 < iCountAttributes; i2++)
			{
				fieldNames.Add(records[0].FieldNames[attributes[i2]]);
			}

			// iCountAttributes is reused here as the number of rows that have a matching point.
			iCountAttributes = records.Count;
			if (this.m_aSHPPoints.Length < iCountAttributes)
			{
				iCountAttributes = this.m_aSHPPoints.Length;
			}

			System.Collections.Generic.List<PointItem> points = new System.Collections.Generic.List<PointItem>(iCountAttributes);
			for (int i3 = 0; i3 < iCountAttributes; i3++)
			{
				AttributeRecord record = records[i3];
				PointItem point = this.m_aSHPPoints[i3];
				// This writes into the cached m_aSHPPoints objects themselves, since PointItem is
				// a class.
				point.FieldNames = record.FieldNames;
				point.FieldValues = record.FieldValues;
				points.Add(point);
			}
			// Example: with attributes [3, 7] and population column 7, m_aPopulationField becomes
			// 1, the position of that column in each saved item's FieldValues. When no entry
			// matches, the value stays as it was, so -1 remains -1.
			for (int i4 = 0; i4 < attributes.Count; i4++)
			{
				if (attributes[i4] == m_aPopulationField[layerIndex])
				{
					m_aPopulationField[layerIndex] = i4;
					break;
				}
			}
			System.Collections.Generic.List<PointItem> savedPoints = new System.Collections.Generic.List<PointItem>();
			foreach (int iPointIndex in attributes_to_save)
			{
				// Indices at or beyond the number of paired rows are ignored.
				if (points.Count > iPointIndex)
				{
					System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>(attributes.Count);
					for (int i5 = 0; i5 < attributes.Count; i5++)
					{
						values.Add(points[iPointIndex].FieldValues[attributes[i5]]);
					}
					PointItem newPoint = new PointItem();
					newPoint.FieldNames = fieldNames;
					// The name is taken from the full row, so the name column does not have to be
					// among the selected attributes.
					newPoint.Name = points[iPointIndex].FieldValues[iNameField];
					newPoint.FieldIndex = iLabeIndex;
					newPoint.FieldValues = values;
					newPoint.Point = points[iPointIndex].Point;
					if (m_iBaseLayerIndex >= 0 && m_aAreas[m_iBaseLayerIndex] != null)
					{
						if (IsPointInAreas(m_aAreas[m_iBaseLayerIndex], newPoint.Point))
						{
							savedPoints.Add(newPoint);
						}
					}
					else
					{
						savedPoints.Add(newPoint);
					}
				}
			}
			// The country remap can run after the items are built, because their values were taken
			// through the original column numbers in attributes.
			for (int i7 = 0; i7 < attributes.Count; i7++)
			{
				if (attributes[i7] == m_aPointCountryFieldIndex[layerIndex])
				{
					m_aPointCountryFieldIndex[layerIndex] = i7;
					break;
				}
			}
			// Unlike polygons, an empty point layer is stored as an empty array, not null.
			m_aPoints[layerIndex] = savedPoints.ToArray();
			return true;
		}
		#endregion

		#region ReadLineLayer
		/// <summary>
		/// Uses the same form flow as ReadPolygonLayer. The AC() value is passed to CreateLineLayer
		/// as its lineValueField, and the XB() value as its fieldIndex. The XML stores the country
		/// column before CreateLineLayer remaps it. The result of CreateLineLayer is ignored, so
		/// once the form is accepted with a name field this returns true.
		/// </summary>
		private bool ReadLineLayer(System.Collections.Generic.List<AttributeRecord> records, string shapefileName, int layerIndex, int idField)
		{
			A.MC form = new A.MC(this.m_aLayerTypes[layerIndex], shapefileName, this.m_aLayerNames[layerIndex], idField);
			form.Text = A.UH.B(22432) + this.m_aLayerNames[layerIndex];// Caption ;
			form.RB(records);
			if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return false;
			}
			int iSelectedFileID = form.SB();
			if (iSelectedFileID == -1)
			{
				return false;
			}
			System.Collections.Generic.List<int> attributes = form.VB();// Attributes (list)
			System.Collections.Generic.List<int> attributes_to_save = form.WB();// Attributes to save (list)
			this.m_aPopulationField[layerIndex] = form.TB();
			this.m_aPointCountryFieldIndex[layerIndex] = form.UB();
			int iColoringMode = form.AC();
			int iValueField = form.XB();

			//Save XML parameters
			int iCountAttributes = 0;
			if (m_xmlWriter != null)
			{
				//Save layer configuring XML		
				m_xmlWriter.WriteStartElement(A.UH.B(17726));//Line Layer settings
				m_xmlWriter.WriteElementString(A.UH.B(12175), iValueField.ToString());//selected ValueField
				m_xmlWriter.WriteElementString(A.UH.B(9411), iSelectedFileID.ToString());//selected fileId
				m_xmlWriter.WriteElementString(A.UH.B(12186), m_aPointCountryFieldIndex[layerIndex].ToString());//selected DEF index
				m_xmlWriter.WriteElementString(A.UH.B(12211), iColoringMode.ToString());//coloring option
				
				m_xmlWriter.WriteStartElement(A.UH.B(9393));//Selected layer attributes									
				iCountAttributes = attributes.Count;
				for (int j = 0; j < iCountAttributes; j++) //Save selected attributes
				{
					m_xmlWriter.WriteElementString(A.UH.B(8902) + j, attributes[j].ToString());
				}
				m_xmlWriter.WriteEndElement(); //Selected layer attributes
				m_xmlWriter.WriteEndElement(); //Line Layer settings
			}

			CreateLineLayer(records, layerIndex, iSelectedFileID, attributes, attributes_to_save, ref iColoringMode, iValueField);

			return true;
		}
		#endregion

		#region CreateLineLayer
		/// <summary>
		/// Appends the population, country and value columns to attributes when they are missing,
		/// which changes the caller's list. Pairs rows with m_listLinesSHP by position, then saves
		/// a LineItem for each listed row that passes the base-layer filter. lineValueField is
		/// passed by reference and comes back as a position within attributes. Returns true only
		/// when at least one line is saved.
		/// </summary>
		private bool CreateLineLayer(System.Collections.Generic.List<AttributeRecord> records, int layerIndex, int nameField, System.Collections.Generic.List<int> attributes, System.Collections.Generic.List<int> recordsToSave, ref int lineValueField, int fieldIndex)
		{
			if (this.m_aPopulationField[layerIndex] >= 0 && !attributes.Contains(this.m_aPopulationField[layerIndex]))
			{
				attributes.Add(this.m_aPopulationField[layerIndex]);
			}
			if (this.m_aPointCountryFieldIndex[layerIndex] >= 0 && !attributes.Contains(this.m_aPointCountryFieldIndex[layerIndex]))
			{
				attributes.Add(this.m_aPointCountryFieldIndex[layerIndex]);
			}
			if (lineValueField >= 0 && !attributes.Contains(lineValueField))
			{
				attributes.Add(lineValueField);
			}

			int iCountAttributes = attributes.Count;
			System.Collections.Generic.List<string> fieldNames = new System.Collections.Generic.List<string>(iCountAttributes);
			for (int i2 = 0; i2 < iCountAttributes; i2++)
			{
				fieldNames.Add(records[0].FieldNames[attributes[i2]]);
			}
			iCountAttributes = records.Count;
			if (m_listLinesSHP.Count < iCountAttributes)
			{
				iCountAttributes = m_listLinesSHP.Count;
			}
			System.Collections.Generic.List<LineItem> lines = new System.Collections.Generic.List<LineItem>(iCountAttributes);
			for (int i3 = 0; i3 < iCountAttributes; i3++)
			{
				AttributeRecord record = records[i3];
				LineItem line = new LineItem();
				line.FieldNames = record.FieldNames;
				line.FieldValues = record.FieldValues;
				line.Line = m_listLinesSHP[i3];
				lines.Add(line);
			}
			for (int iAttribIndx = 0; iAttribIndx < attributes.Count; iAttribIndx++)
			{
				if (attributes[iAttribIndx] == this.m_aPopulationField[layerIndex])
				{
					this.m_aPopulationField[layerIndex] = iAttribIndx;
					break;
				}
			}
			// Example: with attributes [2, 5] and lineValueField 5, lineValueField becomes 1, so
			// values[lineValueField] below reads the value column. A non-negative value column is
			// always found, because it was appended above.
			for (int iAttribIndx = 0; iAttribIndx < attributes.Count; iAttribIndx++)
			{
				if (attributes[iAttribIndx] == lineValueField)
				{
					lineValueField = iAttribIndx;
					break;
				}
			}
			System.Collections.Generic.List<LineItem> savedLines = new System.Collections.Generic.List<LineItem>();
			foreach (int iLinesIndex in recordsToSave)
			{
				if (lines.Count > iLinesIndex)
				{
					//Collect new attribute field list for one saved polyline
					System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>(attributes.Count);
					for (int i5 = 0; i5 < attributes.Count; i5++)
					{
						values.Add(lines[iLinesIndex].FieldValues[attributes[i5]]);
					}
					LineItem newLine = new LineItem();
					newLine.FieldNames = fieldNames;
					newLine.Name = lines[iLinesIndex].FieldValues[nameField];
					newLine.FieldIndex = fieldIndex;
					newLine.FieldValues = values;
					newLine.Line = lines[iLinesIndex].Line;
					float v = 1f;
					// NumberStyles.AllowDecimalPoint alone accepts no sign or thousands separator.
					// "12.5" gives 12.5, while "-3" or "1,000" fail and leave 0.
					if (lineValueField >= 0)
					{
						double d = 0;
						double.TryParse(values[lineValueField], System.Globalization.NumberStyles.AllowDecimalPoint,
							System.Globalization.CultureInfo.InvariantCulture, out d);
						v = (float)d;

					}
					newLine.Value = v;
					//Add save only polylines that are inside areas specified in attach layer
					if (this.m_iBaseLayerIndex >= 0 && this.m_aAreas[this.m_iBaseLayerIndex] != null)
					{
						if (IsLineInAreas(this.m_aAreas[this.m_iBaseLayerIndex], newLine.Line))
						{
							savedLines.Add(newLine);
						}
					}
					else
					{
						savedLines.Add(newLine);
					}
				}
			}
			for (int iAttribIndx = 0; iAttribIndx < attributes.Count; iAttribIndx++)
			{
				if (attributes[iAttribIndx] == this.m_aPointCountryFieldIndex[layerIndex])
				{
					this.m_aPointCountryFieldIndex[layerIndex] = iAttribIndx;
					break;
				}
			}
			this.m_aLines[layerIndex] = savedLines.ToArray();
			return savedLines.Count > 0;
		}
		#endregion

		#region ReadFileHeader
		/// <summary>
		/// Parses the 100-byte main header and, when readShapes is true and the type is not null,
		/// every record into the buffer for that type. Returns the shape type, or -1 when no reader
		/// is open; a file code other than 9994 throws. The header comes to 50 words: seven
		/// big-endian ints (14), two little-endian ints (4) and eight doubles (32), matching its
		/// 100 bytes.
		/// </summary>
		private int ReadFileHeader(bool readShapes, int layerIndex)
		{
			if (m_binaryReader == null)
			{
				return -1;
			}
			int iFileCode = this.ReadBigEndianInt32();
			if (iFileCode != 9994)
			{
				throw new Exception(A.UH.B(22479));
			}
			// Skips the five unused big-endian integers in bytes 4 to 23 of the header.
			for (int i = 0; i < 5; i++)
			{
				ReadBigEndianInt32();
			}
			this.m_iFileLengthAs16bitWords = this.ReadBigEndianInt32();
			this.m_iVersion = ReadLittleEndianInt32();
			int ShapeType = ReadLittleEndianInt32();
			if (ShapeType == 0)
			{
				return ShapeType;
			}
			if (!readShapes)
			{
				return ShapeType;
			}
			// The header's X, Y, Z and M ranges are skipped; UpdateMaxMins rebuilds the extent
			// from the record boxes instead.
			for (int j = 0; j < 8; j++) //Skip 8 doubles
			{
				ReadDouble();
			}
			switch (ShapeType)
			{
				case 1: /* Point */
					this.ReadPoints(layerIndex);
					break;
				case 3: /* PolyLine */
					this.ReadPolyLines(layerIndex);
					break;
				case 5: /* Polygon */
					this.ReadPolygons(layerIndex);
					break;
				case 0:  //Shapefile Features field exists but shape type is null.
					break;
				default:
					break;
			}
			return ShapeType;
		}
		#endregion

		#region ReadPolyLines
		/// <summary>
		/// Replaces m_listLinesSHP and reads records until the word counter reaches the file
		/// length. A null record or any exception stops reading and keeps the lines read so far, so
		/// a truncated file yields a partial layer rather than an error. Records with no parts are
		/// dropped, which shifts list positions against attribute row numbers.
		/// </summary>
		private void ReadPolyLines(int layerIndex)
		{
			this.m_listLinesSHP = new System.Collections.Generic.List<PolyLineRecord>();
			while (this.m_iCount16bitWords < this.m_iFileLengthAs16bitWords)
			{
				try
				{
					PolyLineRecord line = this.ReadPolyLineRecord(layerIndex);
					if (line != null)
					{
						if (0 < line.iNumParts)
						{
							this.m_listLinesSHP.Add(line);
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
		#endregion

		#region ReadPolyLineRecord
		private PolyLineRecord ReadPolyLineRecord(int layerIndex)
		{
			PolyLineRecord line = new PolyLineRecord();
			ShapefileReader.RecordHeader header = ReadRecordHeader();
			line.vRecord = header;
			// Taken after the record header, to match ContentLength, which excludes that header.
			int iRecordStart = this.m_iCount16bitWords;
			int iShapeType = this.ReadLittleEndianInt32();
			// A null shape gives a record with no parts; the caller drops
			// it because iNumParts is 0.
			if (iShapeType == 0)
			{
				return line;
			}
			if (iShapeType != 3)
			{
				return null; /* If this happens we have aberrant data */
			}
			line.bounding_areaRANGE = new double[4];
			for (int i = 0; i < 4; i++)
			{
				line.bounding_areaRANGE[i] = ReadDouble();
			}
			int iNumParts = ReadLittleEndianInt32();
			int iNumPoints = ReadLittleEndianInt32();
			// Checked before allocating, so counts from a corrupt record cannot request arrays
			// larger than the data left in the stream.
			if (!AreCountsWithinStream(iNumParts, iNumPoints))
			{
				return null; /* If this happens we have aberrant data */
			}
			line.iNumParts = iNumParts;
			line.aPoints = new PointDouble2D[iNumParts][];
			int[] aPartStarts = new int[iNumParts];
			for (int j = 0; j < iNumParts; j++)
			{
				aPartStarts[j] = ReadLittleEndianInt32();
			}
			int iPointsRead = 0;
			for (int k = 0; k < iNumParts; k++)
			{
				int iPartPoints = 0;
				// Part sizes come from consecutive start indices, with the last part taking the
				// remainder. Example: 10 points with starts [0, 4] give parts of 4 and 6 points.
				if (k == iNumParts - 1)
				{
					iPartPoints = iNumPoints - iPointsRead;
				}
				else
				{
					iPartPoints = aPartStarts[k + 1] - aPartStarts[k];
				}
				// A part that claims more points than remain rejects the whole record. A part of
				// zero or negative size reads nothing and stays null.
				if (iPartPoints > iNumPoints - iPointsRead)
				{
					return null; /* If this happens we have aberrant data */
				}
				if (iPartPoints > 0)
				{
					double dX = this.ReadDouble();
					double dY = this.ReadDouble();
					// The offset helpers receive the point's Y value before its own shift is
					// applied.
					if (this.m_aLayerOffsets != null)
					{
						if (this.m_aLayerOffsets[layerIndex].X != 0 || this.m_aLayerOffsets[layerIndex].Y != 0)
						{
							double dOffsetInMetersOnX = ChartTools.V(this.m_aLayerOffsets[layerIndex].X, dY);
							double dOffsetInMetersOnY = ChartTools.AB(this.m_aLayerOffsets[layerIndex].Y);
							dX += dOffsetInMetersOnX;
							dY += dOffsetInMetersOnY;
						}
					}
					PointDouble2D[] aPartPoints = new PointDouble2D[iPartPoints];
					int iLast = 0; aPartPoints[iLast].X = dX;
					aPartPoints[iLast].Y = dY;
					for (int l = 1; l < iPartPoints; l++)
					{
						dX = this.ReadDouble();
						dY = this.ReadDouble();
						if (this.m_aLayerOffsets != null)
						{
							if (this.m_aLayerOffsets[layerIndex].X != 0 || this.m_aLayerOffsets[layerIndex].Y != 0)
							{
								double dOffsetInMetersOnX = ChartTools.V(this.m_aLayerOffsets[layerIndex].X, dY);
								double dOffsetInMetersOnY = ChartTools.AB(this.m_aLayerOffsets[layerIndex].Y);
								dX += dOffsetInMetersOnX;
								dY += dOffsetInMetersOnY;
							}
						}
						// Consecutive duplicate points are dropped: (0,0), (0,0), (1,1) keeps
						// (0,0), (1,1).
						if (dX != aPartPoints[iLast].X || dY != aPartPoints[iLast].Y)
						{
							iLast++; aPartPoints[iLast].X = dX;
							aPartPoints[iLast].Y = dY;
						}
					}
					iPointsRead += iPartPoints;
					// A part that collapsed to one distinct point is stored as null, and
					// IsLineInAreas skips null parts.
					if (iLast < 1)
					{
						line.aPoints[k] = null;
					}
					else
					{
						if (aPartPoints.Length != iLast + 1)
						{
							System.Array.Resize<PointDouble2D>(ref aPartPoints, iLast + 1);
						}
						line.aPoints[k] = aPartPoints;
					}
				}
			}
			// Skips any unread content in 4-byte steps until the counter reaches the record's end,
			// so the next record header is read at the right place.
			while (this.m_iCount16bitWords < iRecordStart + line.vRecord.ContentLength)
			{
				this.ReadLittleEndianInt32();
			}
			return line;
		}
		#endregion

		#region ReadPoints
		/// <summary>
		/// Reads point records until the counter reaches the file length. Each record is a header
		/// (4 words), a type (2 words) and two doubles (8 words), and coordinates are narrowed to
		/// float. A type other than point or null returns at once, before m_aSHPPoints is assigned,
		/// so that file then yields no points at all.
		/// </summary>
		private void ReadPoints(int layerIndex)
		{
			this.m_aSHPPoints = null;
			System.Collections.Generic.List<PointItem> list = new System.Collections.Generic.List<PointItem>(1000);
			while (this.m_iCount16bitWords < this.m_iFileLengthAs16bitWords)
			{
				this.ReadRecordHeader();
				int iShapeType = this.ReadLittleEndianInt32();
				if (iShapeType != 1 && iShapeType != 0)
				{
					return; /* If this happens we have aberrant data */
				}
				// Null shapes (type 0) hold no coordinates and are skipped.
				if (iShapeType == 0)
				{
					continue;
				}
				float fX = (float)this.ReadDouble();
				float fY = (float)this.ReadDouble();
				if (this.m_aLayerOffsets != null)
				{
					if (this.m_aLayerOffsets[layerIndex].X != 0 || this.m_aLayerOffsets[layerIndex].Y != 0)
					{
						// The X shift is computed from fY before fY itself is shifted.
						fX += (float)ChartTools.V(this.m_aLayerOffsets[layerIndex].X, fY);
						fY += (float)ChartTools.AB(this.m_aLayerOffsets[layerIndex].Y);
					}
				}
				list.Add(new ShapefileReader.PointItem(fX, fY));
			}
			if (0 < list.Count)
			{
				this.m_aSHPPoints = list.ToArray();
			}
		}
		#endregion

		#region ReadPolygons
		/// <summary>
		/// Clears and refills m_listPolygonsSHP, stopping at the first rejected record and keeping
		/// what was read. Unlike ReadPolyLines, this does not catch exceptions from the reader, so
		/// they reach the caller.
		/// </summary>
		private void ReadPolygons(int layerIndex)
		{
			this.m_listPolygonsSHP.Clear();
			while (this.m_iCount16bitWords < this.m_iFileLengthAs16bitWords)
			{
				ShapefileReader.PolygonRecord polygon = this.ReadPolygonRecord(layerIndex);
				if (polygon == null)
				{
					break;
				}
				if (0 < polygon.iNumParts)
				{
					this.m_listPolygonsSHP.Add(polygon);
				}
			}
		}
		#endregion

		#region ReadPolygonRecord
		private PolygonRecord ReadPolygonRecord(int layerIndex)
		{
			ShapefileReader.PolygonRecord polygon = new ShapefileReader.PolygonRecord();
			polygon.vRecord = this.ReadRecordHeader();
			// Allocated before the type check, so a null-shape record carries an empty box; it is
			// dropped anyway because it has no parts.
			polygon.bounding_areaRANGE = new double[4];
			int iShapeType = this.ReadLittleEndianInt32();
			if (iShapeType == 0)
			{
				return polygon;
			}
			if (iShapeType != 5)
			{
				return null;
			}
			for (int i = 0; i < 4; i++)
			{
				polygon.bounding_areaRANGE[i] = ReadDouble();
			}
			polygon.iNumParts = ReadLittleEndianInt32();
			int iNumPoints = ReadLittleEndianInt32();
			if (!AreCountsWithinStream(polygon.iNumParts, iNumPoints))
			{
				return null;
			}
			polygon.aPoints = new PointDouble2D[polygon.iNumParts][];
			int[] aPartStarts = new int[polygon.iNumParts];
			for (int j = 0; j < polygon.iNumParts; j++)
			{
				aPartStarts[j] = ReadLittleEndianInt32();
			}
			int iPointsRead = 0;
			for (int k = 0; k < polygon.iNumParts; k++)
			{
				int iPartPoints = 0;
				if (k == polygon.iNumParts - 1)
				{
					iPartPoints = iNumPoints - iPointsRead;
				}
				else
				{
					iPartPoints = aPartStarts[k + 1] - aPartStarts[k];
				}
				if (iPartPoints > iNumPoints - iPointsRead)
				{
					return null;
				}
				if (iPartPoints > 0)
				{
					PointDouble2D point = default(PointDouble2D);
					point.X = ReadDouble();
					point.Y = ReadDouble();
					if (m_aLayerOffsets != null)
					{
						if (m_aLayerOffsets[layerIndex].X != 0 || m_aLayerOffsets[layerIndex].Y != 0)
						{
							double DISTA = ChartTools.V(m_aLayerOffsets[layerIndex].X, point.Y);
							double distA = ChartTools.AB(m_aLayerOffsets[layerIndex].Y);
							point = new PointDouble2D(point.X + DISTA, point.Y + distA);
						}
					}

					// Uses the same duplicate-vertex removal as polylines, but a part reduced to
					// one vertex is kept, and the array is always trimmed to iLast + 1.
					PointDouble2D[] port = new PointDouble2D[iPartPoints];
					int iLast = 0;
					port[iLast] = point;

					iPointsRead++;
					for (int l = 1; l < iPartPoints; l++)
					{
						point = default(PointDouble2D);
						point.X = ReadDouble();
						point.Y = ReadDouble();
						if (m_aLayerOffsets != null)
						{
							if (m_aLayerOffsets[layerIndex].X != 0 || m_aLayerOffsets[layerIndex].Y != 0)
							{
								double DISTA = ChartTools.V(m_aLayerOffsets[layerIndex].X, point.Y);
								double distA = ChartTools.AB(m_aLayerOffsets[layerIndex].Y);
								point = new PointDouble2D(point.X + DISTA, point.Y + distA);
							}
						}
						if (point.X != port[iLast].X || point.Y != port[iLast].Y)
						{
							iLast++;
							port[iLast] = point;
						}
						iPointsRead++;
					}
					System.Array.Resize<PointDouble2D>(ref port, iLast + 1);
					polygon.aPoints[k] = port;
				}
			}
			return polygon;
		}
		#endregion

		#region AreCountsWithinStream
		/// <summary>
		/// Each part start takes 4 bytes and each point 16, so 2 parts and 100 points need 8 + 1600
		/// = 1608 bytes beyond the current position. Long arithmetic keeps large counts from
		/// overflowing int, and negative counts are rejected.
		/// </summary>
		private bool AreCountsWithinStream(int numParts, int numPoints)
		{
			if (numParts < 0 || numPoints < 0)
			{
				return false;
			}
			System.IO.Stream stream = m_binaryReader.BaseStream;
			long lRemaining = stream.Length - stream.Position;
			return 4L * numParts + 16L * numPoints <= lRemaining;
		}
		#endregion

		#region ReadRecordHeader
		/// <summary>
		/// Both fields are big-endian, and together they add 4 words to the counter.
		/// </summary>
		private RecordHeader ReadRecordHeader()
		{
			ShapefileReader.RecordHeader result = default(ShapefileReader.RecordHeader);
			result.RecordNumber = this.ReadBigEndianInt32();
			result.ContentLength = (this.ReadBigEndianInt32());
			return result;
		}
		#endregion

		#region ReadAttributes
		/// <summary>
		/// Closes the current reader and opens the attribute table beside the shape file. Parses
		/// the fixed header and the column descriptors, then decodes each live row into an
		/// AttributeRecord with m_encoding. The reader is closed again before returning, so callers
		/// must not read shapes after this.
		/// </summary>
		internal System.Collections.Generic.List<AttributeRecord> ReadAttributes(string shapefileName)
		{
			if (m_binaryReader != null)
			{
				m_binaryReader.Close();
			}
			m_iCount16bitWords = 0;
			// The path keeps shapefileName up to the last occurrence of A.UH.B(8869) and appends a
			// fixed suffix. A name without that text makes LastIndexOf return -1, and Substring
			// then throws.
			string sAttributeFileName = shapefileName.Substring(0, shapefileName.LastIndexOf(A.UH.B(8869))) + A.UH.B(22530);
			// FileShare.ReadWrite lets the table open even while another handle has it open for
			// writing.
			m_binaryReader = new System.IO.BinaryReader(System.IO.File.Open(sAttributeFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite));
			// Walks the 32-byte table header: 4 leading bytes, the little-endian record count at
			// bytes 4 to 7, two 16-bit lengths, then bytes up to offset 31. Only the record count
			// is kept.
			m_binaryReader.ReadByte();
			m_binaryReader.ReadByte();
			m_binaryReader.ReadByte();
			m_binaryReader.ReadByte();
			int iRecordCount = ReadLittleEndianInt32();
			FieldDescriptor field = default(FieldDescriptor);
			m_binaryReader.ReadInt16();
			m_binaryReader.ReadInt16();
			for (int i = 12; i <= 27; i++)
			{
				m_binaryReader.ReadByte();
			}
			m_binaryReader.ReadByte();
			m_binaryReader.ReadByte();
			m_binaryReader.ReadInt16();
			byte bNext = 0;
			System.Collections.Generic.List<FieldDescriptor> fields = new System.Collections.Generic.List<FieldDescriptor>();
			// Each 32-byte descriptor holds an 11-byte zero-padded name, a 1-byte type, 4 skipped
			// bytes, a 1-byte length at offset 16, then bytes up to offset 31. Descriptors repeat
			// until the next byte is 13, the header terminator.
			do
			{
				field = default(FieldDescriptor);
				byte[] bytes = m_binaryReader.ReadBytes(11);
				int i;
				// Trailing zero bytes are trimmed before decoding, so "ID" padded with nine zeros
				// decodes as "ID".
				for (i = bytes.Length; 0 < i && bytes[i - 1] == 0; i--)
				{
				}
				field.Name = this.m_encoding.GetString(bytes, 0, i);
				bytes = m_binaryReader.ReadBytes(1);
				field.Type = this.m_encoding.GetString(bytes);
				for (i = 12; i <= 15; i++)
				{
					m_binaryReader.ReadByte();
				}
				field.Length = m_binaryReader.ReadByte();
				m_binaryReader.ReadByte();
				m_binaryReader.ReadInt16();
				m_binaryReader.ReadByte();
				m_binaryReader.ReadInt16();
				m_binaryReader.ReadByte();
				for (i = 24; i <= 30; i++)
				{
					m_binaryReader.ReadByte();
				}
				m_binaryReader.ReadByte();
				// PeekChar does not advance the stream; the terminator byte 13 is consumed just
				// after the loop.
				bNext = (byte)m_binaryReader.PeekChar();
				fields.Add(field);
			}
			while (bNext != 13);
			m_binaryReader.ReadByte();
			long lRemainingBytes = m_binaryReader.BaseStream.Length - m_binaryReader.BaseStream.Position;
			// Capacity is capped by the bytes left, since every row takes at least its one-byte
			// deletion flag. A corrupt or negative record count therefore cannot force a huge
			// allocation.
			int iCapacity = (int)Math.Min((long)Math.Max(iRecordCount, 0), Math.Max(lRemainingBytes, 0L));
			System.Collections.Generic.List<AttributeRecord> records = new System.Collections.Generic.List<AttributeRecord>(iCapacity);
			for (int i2 = 0; i2 < iRecordCount; i2++)
			{
				// A flag byte of 42 ('*') marks a deleted row. Its bytes are still read to stay
				// aligned, but it is not added, so later rows move down one position relative to
				// the shape records.
				bool bDeleted = m_binaryReader.ReadByte() == 42;
				ShapefileReader.AttributeRecord record = new ShapefileReader.AttributeRecord();
				for (int j = 0; j < fields.Count; j++)
				{
					ShapefileReader.FieldDescriptor field2 = fields[j];
					byte[] bytes2 = m_binaryReader.ReadBytes(field2.Length);
					if (!bDeleted)
					{
						// Values are stored at fixed width with padding, hence the Trim.
						string sValue = this.m_encoding.GetString(bytes2).Trim();
						record.FieldNames.Add(field2.Name);
						record.FieldValues.Add(sValue);
					}
				}
				if (!bDeleted)
				{
					records.Add(record);
				}
			}
			m_binaryReader.Close();
			// Returns null rather than an empty list when no live row remains; both read loops
			// skip such layers.
			if (records.Count < 1)
			{
				return null;
			}
			return records;
		}
		#endregion

		#endregion

		#region ReadBigEndianInt32
		/// <summary>
		/// Treats the first byte as most significant: 00 00 27 0A gives 0x270A = 9994. Each call
		/// adds 2 words to the counter.
		/// </summary>
		private int ReadBigEndianInt32()
		{
			m_iCount16bitWords += 2; //Big endian used for sizes
			byte[] array = m_binaryReader.ReadBytes(4);
			return ((int)array[0] << 24) + ((int)array[1] << 16) + ((int)array[2] << 8) + ((int)array[3] << 0);  //Big endian
		}
		#endregion

		#region ReadLittleEndianInt32
		/// <summary>
		/// BinaryReader.ReadInt32 always reads little-endian, which the shapefile uses for every
		/// field except the sizes and the file code.
		/// </summary>
		private int ReadLittleEndianInt32()
		{
			m_iCount16bitWords += 2;
			return m_binaryReader.ReadInt32(); //Little endian
		}
		#endregion

		#region ReadDouble
		/// <summary>
		/// Reads eight bytes, so each call adds 4 words to the counter.
		/// </summary>
		private double ReadDouble()
		{
			m_iCount16bitWords += 4;
			return m_binaryReader.ReadDouble();
		}
		#endregion

		#region IsLineInAreas
		/// <summary>
		/// Returns true as soon as any vertex of any non-null part lies inside the bounding box and
		/// a part of any area. A line that crosses an area without a vertex inside it, or near an
		/// area vertex, is rejected, and an empty areas array gives false.
		/// </summary>
		private static bool IsLineInAreas(ShapefileReader.AreaItem[] areas, ShapefileReader.PolyLineRecord line)
		{
			int iAreaCount = areas.Length;
			for (int i = 0; i < iAreaCount; i++)
			{
				ShapefileReader.PolygonRecord polygon = areas[i].Polygon;
				for (int j = 0; j < line.aPoints.Length; j++)
				{
					if (line.aPoints[j] == null)
					{
						continue;
					}
					for (int k = 0; k < line.aPoints[j].Length; k++)
					{
						PointDouble2D item = line.aPoints[j][k];
						if (IsPointInBounds(polygon.bounding_areaRANGE, item))
						{
							for (int l = 0; l < polygon.aPoints.Length; l++)
							{
								if (IsPointInPolygon(item, polygon.aPoints[l]))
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
		#endregion

		#region IsPolygonInAreas
		/// <summary>
		/// Uses the same vertex test for polygons, so a single vertex inside an area is enough and
		/// full containment is not checked.
		/// </summary>
		private static bool IsPolygonInAreas(ShapefileReader.AreaItem[] areas, ShapefileReader.PolygonRecord polygonToCheck)
		{
			int iAreaCount = areas.Length;
			for (int i = 0; i < iAreaCount; i++)
			{
				ShapefileReader.PolygonRecord polygon = areas[i].Polygon;
				for (int j = 0; j < polygonToCheck.aPoints.Length; j++)
				{
					int k = 0;
					while (k < polygonToCheck.aPoints[j].Length)
					{
						PointDouble2D item = polygonToCheck.aPoints[j][k];
						if (IsPointInBounds(polygon.bounding_areaRANGE, item))
						{
							for (int l = 0; l < polygon.aPoints.Length; l++)
							{
								if (IsPointInPolygon(item, polygon.aPoints[l]))
								{
									return true;
								}
							}
						}
						k++;
					}
				}
			}
			return false;
		}
		#endregion

		#region IsPointInAreas
		/// <summary>
		/// Checks the bounding box first, then each of the area's iNumParts parts; the first part
		/// that contains the point returns true.
		/// </summary>
		internal static bool IsPointInAreas(ShapefileReader.AreaItem[] areas, PointDouble2D point)
		{
			int iAreaCount = areas.Length;
			for (int i = 0; i < iAreaCount; i++)
			{
				ShapefileReader.PolygonRecord polygon = areas[i].Polygon;
				if (IsPointInBounds(polygon.bounding_areaRANGE, point))
				{
					for (int i2 = 0; i2 < polygon.iNumParts; i2++)
					{
						if (IsPointInPolygon(point, polygon.aPoints[i2]))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region IsPointInPolygon
		/// <summary>
		/// Checks whether a point is inside a polygon or close to its nearest vertex.
		/// </summary>
		public static bool IsPointInPolygon(PointDouble2D point, PointDouble2D[] polygon)
		{
			System.Drawing.PointF nearestB = new System.Drawing.PointF();

			int iCount = polygon.Length;
			double dY = point.Y;
			double dX = point.X;
			bool bInside = false;
			// Even-odd ray casting: each edge from iPrevious to iCurrent that straddles the
			// point's Y toggles bInside when the point lies left of that edge's crossing.
			int iPrevious = iCount - 1;
			double dMinDistance = double.MaxValue;
			System.Drawing.PointF pointF = new System.Drawing.PointF((float)point.X, (float)point.Y);
			int iNearest = 0;
			int iCurrent = 0;
			while (iCurrent < iCount)
			{
				// The straddle test guarantees the two Y values differ, so the division is never
				// by zero. Example: square (0,0), (2,0), (2,2), (0,2) and point (1,1). The left
				// edge crosses at x = 0, which is not right of 1. The right edge crosses at x = 2,
				// so one toggle gives inside.
				if (polygon[iCurrent].Y > dY != polygon[iPrevious].Y > dY && dX < (polygon[iPrevious].X - polygon[iCurrent].X) * (dY - polygon[iCurrent].Y) /
					(polygon[iPrevious].Y - polygon[iCurrent].Y) + polygon[iCurrent].X)
					bInside = !bInside;
				// The squared distance, on float coordinates, only serves to pick the nearest
				// vertex.
				double dDiffX = pointF.X - polygon[iCurrent].X;
				double dDiffY = pointF.Y - polygon[iCurrent].Y;
				double dDistance = dDiffX * dDiffX + dDiffY * dDiffY;
				if (dDistance < dMinDistance)
				{
					dMinDistance = dDistance;
					iNearest = iCurrent;
				}
				iPrevious = iCurrent++;
			}

			nearestB = new System.Drawing.PointF((float)polygon[iNearest].X, (float)polygon[iNearest].Y);

			// The final test uses ChartTools.CalculateMapDistance between the point and that
			// vertex; a result under 2.0 forces true even outside the ring.
			dMinDistance = ChartTools.CalculateMapDistance(pointF, nearestB);

			if (dMinDistance < 2.0)
				bInside = true;
			return bInside;
		}
		#endregion

		#region IsPointInBounds

		/// <summary>
		/// Is Point inside bonding?
		/// </summary>
		private static bool IsPointInBounds(double[] bonding, PointDouble2D point)
		{
			// Inclusive on every side, with bonding ordered min X, min Y, max X, max Y, so a point
			// on the box edge passes.
			return bonding[0] <= point.X && point.X <= bonding[2]
				&& bonding[1] <= point.Y && point.Y <= bonding[3];
		}
		#endregion

		#region ToString
		/// <summary>
		/// Returns an empty string.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
		#endregion
	}
	#endregion
}
