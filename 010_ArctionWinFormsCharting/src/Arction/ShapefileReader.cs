/*
 * Loads ESRI shapefile layers for map display. For each file it parses the binary .shp geometry
 * and the matching .dbf attribute table, lets the user pick fields and records in dialogs, and
 * builds point, polyline or polygon layers indexed by file position. open drives the work, and
 * mainReadHeader must run before readInDBFFields because the latter closes the shared BinaryReader
 * br and reopens it on the .dbf file. The big-endian and little-endian readers keep byteCounter in
 * 16-bit words, so record loops can stop at the file length given in the header. When
 * MapFileNumberSel names an already built polygon layer, other layers keep only shapes with a
 * vertex inside it; computeMapBounds then widens the X/Y bounds over all layers, and the
 * FileMapSelection overload rebuilds polygon and polyline layers from stored choices without
 * dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.TypeConverters;
using A;

namespace Arction
{
	namespace WinForms
	{
		namespace Charting
		{
			/// <summary>
			/// <para xml:lang="en">Shape file reader.</para>
			/// <para xml:lang="fi">Shape-tiedostojen lukija.</para>
			/// </summary>
            [Description("Shape file reader.")] 
			[TypeConverter(typeof(GeneralTypeConverter))]
			class ShapefileReader
			{
				// Shape types.
				const int ShpTypeNull = 0;
				/// <summary>
				/// Together with ShpTypeNull above, these are the shape type codes stored in the
				/// .shp header and in each record; a null record carries only its type.
				/// </summary>
				const int ShpTypePoint = 1;
				const int ShpTypePolyLine = 3;
				const int ShpTypePolygon = 5;

				// File information.
				internal BinaryReader br;

				// Main file information.
				int mainFileLength;
				int fileVersion;
				/// <summary>
				/// Point geometry of the file currently being read, in record order;
				/// readPointMapData pairs entry n with .dbf record n. Null when the file held no
				/// point records.
				/// </summary>
				PointField[] pointRecords;
				/// <summary>
				/// Running count of 16-bit words read: 2 per readInt or BigEndianReadInt call, 4
				/// per readDouble. It is compared with mainFileLength, which the header also gives
				/// in 16-bit words, and readInDBFFields resets it to zero.
				/// </summary>
				int byteCounter;

				// Data.
				internal PolygonField[][] polygonLayers;
				/// <summary>
				/// Like polygonLayers above, indexed by file position; an entry stays null when its
				/// file was skipped or produced nothing.
				/// </summary>
				internal PointField[][] pointLayers;
				internal PolylineField[][] polylineLayers;
				/// <summary>
				/// Set first to DBF column indexes chosen in the dialog; the point and polyline
				/// builders then replace them with the position in each record's values list.
				/// Example: chosen columns {3,5} plus label column 7 become {3,5,7}, so the label
				/// index turns into 2.
				/// </summary>
				internal int[] labelFieldIndexes;
				internal int[] valueFieldIndexes;
				internal string[] captionsSel;
				internal MapLayer.LayerType[] layerTypesSel;
				/// <summary>
				/// Optional per-file offsets; a non-zero entry shifts every coordinate read for
				/// that file, while null, as in the reopen path, keeps coordinates as read.
				/// </summary>
				internal PointDouble2D[] mapPositionsSel;
				XmlWriter writer;
				/// <summary>
				/// Geometry of the current file only: readMainPolyGon clears polygonShapes and
				/// readMainPolyLine replaces polylineShapes before filling them.
				/// </summary>
				List<PolygonShape> polygonShapes = new List<PolygonShape>();
				List<PolylineShape> polylineShapes = new List<PolylineShape>();

				/// <summary>
				/// File index of the polygon layer used as a clipping mask for the other layers; -1
				/// turns clipping off.
				/// </summary>
				internal int MapFileNumberSel = -1;

				// Area bounds.
				internal float xMax = float.MinValue;
				/// <summary>
				/// Bounds start inverted so the first compared coordinate replaces them; if no
				/// shape is ever loaded they keep these extremes.
				/// </summary>
				internal float yMax = float.MinValue;
				internal float xMin = float.MaxValue;
				internal float yMin = float.MaxValue;

				/// <summary>
				/// Decodes .dbf field names and values; both open overloads set it before
				/// readInDBFFields runs.
				/// </summary>
				[NonSerialized]
				internal Encoding encoding = Encoding.Default;

				/// <summary>
				/// <para xml:lang="en">Constructor.</para>
				/// <para xml:lang="fi">Konstruktori.</para>
				/// </summary>
				[Description("Constructor.")] 
				public ShapefileReader()
				{
				}

				/// <summary>
				/// <para xml:lang="en">Area longitude maximum.</para>
				/// <para xml:lang="fi">Alueen pitkittäiskoordinaatin maksimi.</para>
				/// </summary>
                [Description("Area longitude maximum.")] 
                public float XMaximum { get { return xMax; } }

				/// <summary>
				/// <para xml:lang="en">Area latitude maximum.</para>
				/// <para xml:lang="fi">Alueen leveyskoordinaatin maksimi.</para>
				/// </summary>
                [Description("Area latitude maximum.")] 
                public float YMaximum { get { return yMax; } }

				/// <summary>
				/// <para xml:lang="en">Area longitude minimum.</para>
				/// <para xml:lang="fi">Alueen pitkittäiskoordinaatin minimi.</para>
				/// </summary>
                [Description("Area longitude minimum.")] 
                public float XMinimum { get { return xMin; } }

				/// <summary>
				/// <para xml:lang="en">Area latitude minimum.</para>
				/// <para xml:lang="fi">Alueen leveyskoordinaatin minimi.</para>
				/// </summary>
                [Description("Area latitude minimum.")] 
                public float YMinimum { get { return yMin; } }

				/// <summary>
				/// <para xml:lang="en">Read file data.</para>
				/// <para xml:lang="fi">Lukee tiedostovdat.</para>
				/// </summary>
                [Description("Read file data.")] 
                public bool open(string[] filenames, string[] captions, MapLayer.LayerType[] types, PointDouble2D[] MapPositions, int MapFileNumberSel, XmlWriter writer)
                {
			        // Initialize
                    polygonLayers = null;
                    pointRecords = null;
					polylineLayers = null;
					captionsSel = captions;
					layerTypesSel = types;
					mapPositionsSel = MapPositions;

					this.MapFileNumberSel = MapFileNumberSel;

					this.writer = writer;
                    // An empty filenames array returns false after the selections are stored but
                    // before any layer array is allocated.
                    int len = filenames.Length;
                    if (len == 0)
                        return false;
					polygonLayers = new PolygonField[len][];
					pointLayers = new PointField[len][];
					polylineLayers = new PolylineField[len][];
					labelFieldIndexes = new int[len];
					valueFieldIndexes = new int[len];
					// Files are handled from last to first. A layer is clipped only when
					// polygonLayers[MapFileNumberSel] is already built, so the mask must have a
					// higher index than the layers it clips; the mask itself is built while its
					// own slot is still null, so it is not clipped.
					for (int i = len - 1; 0 <= i; i--)
					{
						bool bOk = false;

						String filename = filenames[i];
						br = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read));

						// Reads the header and all geometry now, because readInDBFFields below
						// closes br and reopens it on the .dbf file. i is passed so the readers
						// pick this file's offset entry.
						int type = mainReadHeader(true, i);
						var dlg = new Shapefile_Options_Form(filename, captionsSel[i]);
						// When the options form reports no filter fields, the whole file is
						// skipped and its layer slots stay null.
						if (dlg.FilterFieldsAvailable())
						{
							int descIndex = -1;
							// Cancelling leaves descIndex at -1, so no values are blanked below
							// and the default encoding is used.
							if (dlg.ShowDialog() == DialogResult.OK)
							{
								encoding = dlg.GetEncoding();
								descIndex = dlg.GetDescFieldIndex();
							}
							else
							{
								// Set default encoding
								encoding = System.Text.Encoding.Default;
							}
							// The .dbf path is the shapefile path with its last extension
							// replaced, e.g. roads.shp becomes roads.dbf; encoding must already be
							// set because names and values are decoded during this call.
							var arrDbfFields = readInDBFFields(filename);
							// Mark fields that should be filtered out as empty.
							if (0 <= descIndex && arrDbfFields != null)
							{
								var filteredFields = dlg.GetFilteredInFields();
								if (0 < filteredFields.Count)
								{
									foreach (var str in filteredFields)
									{
										foreach (DBF_Field f in arrDbfFields)
										{
											if (f.fields[descIndex] == str)
											{
												f.fields[descIndex] = "";
											}
										}
									}
								}
							}
							// Check DBF fields loaded correctly.
							if (arrDbfFields == null)
							{
								// A .dbf with no live records skips this file, leaving its layer
								// entries null.
								br.Close();
								continue;
							}
							if (this.writer != null)
							{
								// Each file's choices go into an element named shp_file_ plus the
								// index; the type-specific reader adds its own child element
								// before the end element below closes it.
								this.writer.WriteStartElement("shp_file_" + i.ToString());
								this.writer.WriteElementString("shp_filename", filenames[i]);
								this.writer.WriteElementString("shp_caption", captionsSel[i]);
								this.writer.WriteElementString("shp_layer_type", layerTypesSel[i].ToString());
								this.writer.WriteElementString("shp_encoding", encoding.ToString());
							}
							// Unknown shape types, null-type files included, leave bOk false, so
							// open returns false for them.
							switch (type)
							{
								case ShpTypePoint:
									{
										bOk = readPointMapData(arrDbfFields, filename, i, descIndex);
									}
									break;
								case ShpTypePolyLine:
									{
										bOk = readPolyLineData(arrDbfFields, filename, i, descIndex);
									}
									break;
								case ShpTypePolygon:
									{
										bOk = readPolyGonData(arrDbfFields, filename, i, descIndex);
									}
									break;
								default:
									break;
							}
							if (this.writer != null)
							{
								this.writer.WriteEndElement();
							}
							br.Close();
							// A failed or cancelled layer stops the whole open with false; layers
							// already built stay in the arrays and bounds are not computed.
							if (!bOk)
                            {
								return false;
							}
						}
					}
					computeMapBounds();
					return true;
				}

				/// <summary>
				/// <para xml:lang="en">Reopen files with earlier selections.</para>
				/// <para xml:lang="fi">Avaa tiedostot uudelleen aiemmilla valinnoilla.</para>
				/// </summary>
				internal bool open(FileMapSelection selection)
				{
					// Rebuilds layers from a stored FileMapSelection: offsets and XML output are
					// turned off, and each layer reuses its stored encoding and filter.
					polygonLayers = null;
					pointRecords = null;
					polylineLayers = null;
					mapPositionsSel = null;
					MapFileNumberSel = selection.MapFileNumberSel;
					writer = null;
					int len = selection.CaptionsSel.Count;
					if (len == 0)
						return false;

					if (selection.CaptionsSel.Count > 0)
					{
						captionsSel = new string[selection.CaptionsSel.Count];
						layerTypesSel = new MapLayer.LayerType[selection.CaptionsSel.Count];
						for (int j = 0; j < selection.CaptionsSel.Count; j++)
						{
							captionsSel[j] = selection.CaptionsSel[j].caption;
							layerTypesSel[j] = selection.CaptionsSel[j].layerType;
						}
					}

					polygonLayers = new PolygonField[len][];
					pointLayers = new PointField[len][];
					polylineLayers = new PolylineField[len][];
					labelFieldIndexes = new int[len];
					valueFieldIndexes = new int[len];
					// The stored layer settings name no label or value field: -1 leaves them unused,
					// where 0 would add field 0 to every layer and read it as both.
					for (int j = 0; j < len; j++) labelFieldIndexes[j] = valueFieldIndexes[j] = -1;
					// Every layer re-reads the same file, selection.FilenameSel, in the same
					// last-to-first order as the other overload.
					for (int i = len - 1; 0 <= i; i--)
					{
						bool bOk = false;
						br = new BinaryReader(File.Open(selection.FilenameSel, FileMode.Open, FileAccess.Read));

						// As in the other overload, the geometry must be read before
						// readInDBFFields replaces br.
						int type = mainReadHeader(true, i);
						// Set before readInDBFFields, which decodes with it.
						encoding = selection.CaptionsSel[i].encoding;
						
						int desc_index = -1;

						List<DBF_Field> arrDbfFields = readInDBFFields(selection.FilenameSel);
						if (arrDbfFields == null)
						{
							br.Close();
							continue;
						}
						// All records are selected when reopening.
						int count = arrDbfFields.Count;
						// Every record index is passed, e.g. 4 live records give {0,1,2,3}; the
						// stored filter decides the columns, not the records.
						List<int> indexs = new List<int>(count);
						for(int j = 0; j < count; j++)
						{
							indexs.Add(j);
						}
						switch (type)
						{
							case ShpTypePoint:
								{
									// Point layers go through the dialog-driven reader, so the
									// filter form is shown again for them.
									bOk = readPointMapData(arrDbfFields, selection.FilenameSel, i, desc_index);
								}
								break;
							case ShpTypePolyLine:
								{
									// The stored filter must be a PolylineFilterStruct. Its field
									// list and width index are handed to the builder, which
									// appends columns to that list and turns the width index into
									// a position, changing the stored filter.
									PolylineFilterStruct filter = selection.CaptionsSel[i].filter as PolylineFilterStruct;
									bOk = readPolyLineData(arrDbfFields, i, filter.descFieldIndex, filter.fieldIndexes, indexs, ref filter.widthFieldIndex, filter.displayOption);
								}
								break;
							case ShpTypePolygon:
								{
									// The stored filter must be a PolygonFilterStruct; the label
									// indexes are -1 here, so the builder appends no label column
									// to its field list.
									PolygonFilterStruct filter = selection.CaptionsSel[i].filter as PolygonFilterStruct;
									bOk = readPolyGonData(arrDbfFields, i, filter.descFieldIndex, filter.fieldIndexes, indexs, filter.displayOption);
								}
								break;
							default:
								break;
						}
						br.Close();
						if (!bOk)
						{
							return false;
						}
					}
					computeMapBounds();
					return true;
				}

				/// <summary>
				/// <para xml:lang="en">Finds the four corner coordinates out of the filetypes.</para>
				/// <para xml:lang="fi">Etsii kaikkien karttatyyppien nurkkakoordinaatit.</para>
				/// </summary>
				void computeMapBounds()
				{
					// mbr holds xmin, ymin, xmax, ymax of each shape, so entries 0 and 1 can only
					// lower the minimums and entries 2 and 3 raise the maximums. Bounds only
					// widen; they are not reset here.
					if (polygonLayers != null && polygonLayers.Length != 0)
					{
						for (int i = 0; i < polygonLayers.Length; i++)
                        {
                            if (polygonLayers[i] != null)
							{
								for (int j = 0; j < polygonLayers[i].Length; j++)
								{
									PolygonField fm = polygonLayers[i][j];
									if (fm.shape.mbr[0] < xMin)
										xMin = (float)fm.shape.mbr[0];
									if (fm.shape.mbr[1] < yMin)
										yMin = (float)fm.shape.mbr[1];
									if (xMax < fm.shape.mbr[2])
										xMax = (float)fm.shape.mbr[2];
									if (yMax < fm.shape.mbr[3])
										yMax = (float)fm.shape.mbr[3];
								}
							}
                        }
					}
					if (polylineLayers != null && polylineLayers.Length != 0)
					{
						for (int i = 0; i < polylineLayers.Length; i++)
                        {
                            if (polylineLayers[i] != null)
							{
								for (int j = 0; j < polylineLayers[i].Length; j++)
								{
									PolylineField fm = polylineLayers[i][j];
									if (fm.shape.mbr[0] < xMin)
										xMin = (float)fm.shape.mbr[0];
									if (fm.shape.mbr[1] < yMin)
										yMin = (float)fm.shape.mbr[1];
									if (xMax < fm.shape.mbr[2])
										xMax = (float)fm.shape.mbr[2];
									if (yMax < fm.shape.mbr[3])
										yMax = (float)fm.shape.mbr[3];
								}
							}
                        }
					}
					// Points feed their position into both the minimum and maximum checks; doubles
					// are narrowed to float.
					if (pointLayers != null && pointLayers.Length != 0)
					{
						for (int i = 0; i < pointLayers.Length; i++)
                        {
                            if (pointLayers[i] != null)
							{
								for (int j = 0; j < pointLayers[i].Length; j++)
								{
									PointField fm = pointLayers[i][j];
									if (fm.position.X < xMin)
										xMin = (float)fm.position.X;
									if (fm.position.Y < yMin)
										yMin = (float)fm.position.Y;
									if (xMax < fm.position.X)
										xMax = (float)fm.position.X;
									if (yMax < fm.position.Y)
										yMax = (float)fm.position.Y;
								}
							}
                        }
					}
                }

				/// <summary>
				/// <para xml:lang="en">Read polygon type data with the user's selections.</para>
				/// <para xml:lang="fi">Lukee polygon-tiedot käyttäjän valinnoilla.</para>
				/// </summary>
				bool readPolyGonData(List<DBF_Field> dbfFields, string filename, int fileIndex, int descIndex)
				{
					// The filter form lets the user choose description, label, shown columns and
					// records; cancelling, or choosing no description column, returns false and
					// makes open fail.
					ShapefileFilterForm dlg = new ShapefileFilterForm(layerTypesSel[fileIndex], filename, captionsSel[fileIndex], descIndex);
					dlg.Text = StringTable.Get(67382) + captionsSel[fileIndex];
					dlg.SetFields(dbfFields);
					if (dlg.ShowDialog() != DialogResult.OK)
					{
						return false;
					}
					int descField = dlg.GetDescFieldIndex();
					if (descField == -1)
					{
						return false;
					}
					List<int> fieldIndexes = dlg.GetSelectedFieldIndexes();
					List<int> recordIndexes = dlg.GetSelectedRecordIndexes();
					labelFieldIndexes[fileIndex] = dlg.GetLabelFieldIndex();
					int displayOption = dlg.GetDisplayOption();
					int fillOption = dlg.GetFillOption();
					int borderOption = dlg.GetBorderOption();
					// XML element names come from StringTable; the fill and border options are
					// only written out and play no part in building the layer.
					if (writer != null)
					{
						writer.WriteStartElement(StringTable.Get(53077));
						writer.WriteElementString(StringTable.Get(67429), descField.ToString());
						writer.WriteElementString(StringTable.Get(67448), labelFieldIndexes[fileIndex].ToString());
						writer.WriteElementString(StringTable.Get(67479), displayOption.ToString());
						writer.WriteElementString(StringTable.Get(67492), fillOption.ToString());
						writer.WriteElementString(StringTable.Get(67505), borderOption.ToString());
						writer.WriteStartElement(StringTable.Get(67528));
						int count = fieldIndexes.Count;
						for (int i = 0; i < count; i++)
						{
							string elementName = StringTable.Get(67541) + i.ToString();
							string elementValue = fieldIndexes[i].ToString();
							writer.WriteElementString(elementName, elementValue);
						}
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					// The builder's result is not passed on: this returns true even when no record
					// survived and the layer slot was left null.
					readPolyGonData(dbfFields, fileIndex, descField, fieldIndexes, recordIndexes, displayOption);
					return true;
				}

				/// <summary>
				/// <para xml:lang="en">Build polygon layer from attribute information and shapes.</para>
				/// <para xml:lang="fi">Muodostaa polygon-tason attribuuteista ja kuvioista.</para>
				/// </summary>
				bool readPolyGonData(List<DBF_Field> dbfFields, int fileIndex, int descField, List<int> fieldIndexes, List<int> recordIndexes, int displayOption)
				{
					List<string> fieldNames = new List<string>(fieldIndexes.Count);
					// The label column is appended to the caller's list when absent, so every
					// values list includes it; here labelFieldIndexes keeps the DBF column index
					// instead of being turned into a position.
					if (0 <= labelFieldIndexes[fileIndex] && !fieldIndexes.Contains(labelFieldIndexes[fileIndex]))
					{
						fieldIndexes.Add(labelFieldIndexes[fileIndex]);
					}
					for (int i = 0; i < fieldIndexes.Count; i++)
					{
						// Names come from the first record's name list. Columns past its end are
						// left out here and again per record below.
						if (fieldIndexes[i] < dbfFields[0].shp.Count)
						{
							fieldNames.Add(dbfFields[0].shp[fieldIndexes[i]]);
						}
					}
					List<PolygonField> selected = new List<PolygonField>();
					for (int i = 0; i < recordIndexes.Count; i++)
					{
						int recordIndex = recordIndexes[i];
						// Shapes and records are paired by index: record n uses polygonShapes[n],
						// and indexes past the last shape are skipped.
						if (polygonShapes.Count <= recordIndex)
							continue;
						List<string> values = new List<string>();
						for (int j = 0; j < fieldIndexes.Count; j++)
						{
							if (fieldIndexes[j] < dbfFields[recordIndex].fields.Count)
							{
								values.Add(dbfFields[recordIndex].fields[fieldIndexes[j]]);
							}
						}
						PolygonField field = new PolygonField();
						field.description = dbfFields[recordIndex].fields[descField];
						field.shp = fieldNames;
						field.displayOption = displayOption;
						field.shape = polygonShapes[recordIndex];
						field.fields = values;
						// While MapFileNumberSel names a built polygon layer, a polygon is kept
						// only if one of its vertices lies inside that layer; otherwise every
						// selected record is kept.
						if (0 <= MapFileNumberSel && polygonLayers[MapFileNumberSel] != null)
						{
							if (chkDbfConstraintsPolyGon(polygonLayers[MapFileNumberSel], field.shape))
							{
								selected.Add(field);
							}
						}
						else
						{
							selected.Add(field);
						}
					}
					// An empty selection stores null, and the false result tells the caller
					// nothing was built.
					polygonLayers[fileIndex] = 0 < selected.Count ? selected.ToArray() : null;
					return polygonLayers[fileIndex] != null;
				}

				/// <summary>
				/// <para xml:lang="en">Read point type data with the user's selections.</para>
				/// <para xml:lang="fi">Lukee pistetiedot käyttäjän valinnoilla.</para>
				/// </summary>
				bool readPointMapData(List<DBF_Field> dbfFields, string filename, int fileIndex, int descIndex)
				{
					ShapefileFilterForm dlg = new ShapefileFilterForm(layerTypesSel[fileIndex], filename, captionsSel[fileIndex], descIndex);
					dlg.Text = StringTable.Get(67382) + captionsSel[fileIndex];
					dlg.SetFields(dbfFields);
					if (dlg.ShowDialog() != DialogResult.OK)
					{
						return false;
					}
					int descField = dlg.GetDescFieldIndex();
					if (descField == -1)
					{
						return false;
					}
					List<int> fieldIndexes = dlg.GetSelectedFieldIndexes();
					List<int> recordIndexes = dlg.GetSelectedRecordIndexes();
					labelFieldIndexes[fileIndex] = dlg.GetLabelFieldIndex();
					// The value column is read here but not written to XML.
					valueFieldIndexes[fileIndex] = dlg.GetValueFieldIndex();
					int displayOption = dlg.GetDisplayOption();
					int count = 0;
					if (writer != null)
					{
						writer.WriteStartElement(StringTable.Get(66344));
						writer.WriteElementString(StringTable.Get(67544), displayOption.ToString());
						writer.WriteElementString(StringTable.Get(67429), descField.ToString());
						writer.WriteStartElement(StringTable.Get(67528));
						count = fieldIndexes.Count;
						for (int i = 0; i < count; i++)
						{
							writer.WriteElementString(StringTable.Get(67541) + i.ToString(), fieldIndexes[i].ToString());
						}
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					// Label and value columns are appended after the XML was written, so the saved
					// field list holds only the user's own columns.
					if (0 <= labelFieldIndexes[fileIndex] && !fieldIndexes.Contains(labelFieldIndexes[fileIndex]))
					{
						fieldIndexes.Add(labelFieldIndexes[fileIndex]);
					}
					if (0 <= valueFieldIndexes[fileIndex] && !fieldIndexes.Contains(valueFieldIndexes[fileIndex]))
					{
						fieldIndexes.Add(valueFieldIndexes[fileIndex]);
					}
					count = fieldIndexes.Count;
					List<string> fieldNames = new List<string>(count);
					for (int i = 0; i < count; i++)
					{
						fieldNames.Add(dbfFields[0].shp[fieldIndexes[i]]);
					}
					// Records and point shapes are paired by position up to the shorter count,
					// e.g. 120 records and 118 points give 118 points. The PointField objects from
					// pointRecords themselves receive the record's names and values.
					count = dbfFields.Count;
					if (pointRecords.Length < count)
					{
						count = pointRecords.Length;
					}
					List<PointField> points = new List<PointField>(count);
					for (int i = 0; i < count; i++)
					{
						DBF_Field dbfField = dbfFields[i];
						PointField point = pointRecords[i];
						point.shp = dbfField.shp;
						point.fields = dbfField.fields;
						points.Add(point);
					}
					// Turns the label column into its position in fieldIndexes, which is also its
					// position in each values list; a label of -1 matches nothing and stays -1.
					for (int i = 0; i < fieldIndexes.Count; i++)
					{
						if (fieldIndexes[i] == labelFieldIndexes[fileIndex])
						{
							labelFieldIndexes[fileIndex] = i;
							break;
						}
					}
					List<PointField> selected = new List<PointField>();
					foreach (int recordIndex in recordIndexes)
					{
						// Record indexes past the paired points are skipped.
						if (points.Count > recordIndex)
						{
							List<string> values = new List<string>(fieldIndexes.Count);
							for (int j = 0; j < fieldIndexes.Count; j++)
							{
								values.Add(points[recordIndex].fields[fieldIndexes[j]]);
							}
							PointField field = new PointField();
							field.shp = fieldNames;
							field.description = points[recordIndex].fields[descField];
							field.displayOption = displayOption;
							field.fields = values;
							field.position = points[recordIndex].position;
							// Same clipping rule as the polygon builder, tested on the single
							// position.
							if (0 <= MapFileNumberSel && polygonLayers[MapFileNumberSel] != null)
							{
								if (chkDbfConstraintsPoint(polygonLayers[MapFileNumberSel], field.position))
								{
									selected.Add(field);
								}
							}
							else
							{
								selected.Add(field);
							}
						}
					}
					// The value column is turned into a position the same way, after the records
					// are built.
					for (int i = 0; i < fieldIndexes.Count; i++)
					{
						if (fieldIndexes[i] == valueFieldIndexes[fileIndex])
						{
							valueFieldIndexes[fileIndex] = i;
							break;
						}
					}
					// The array is stored even when empty, and success is reported either way.
					pointLayers[fileIndex] = selected.ToArray();
					return true;
				}

				/// <summary>
				/// <para xml:lang="en">Read polyline type data with the user's selections.</para>
				/// <para xml:lang="fi">Lukee lineaatritiedot käyttäjän valinnoilla.</para>
				/// </summary>
				bool readPolyLineData(List<DBF_Field> dbfFields, string filename, int fileIndex, int descIndex)
				{
					ShapefileFilterForm dlg = new ShapefileFilterForm(layerTypesSel[fileIndex], filename, captionsSel[fileIndex], descIndex);
					dlg.Text = StringTable.Get(67382) + captionsSel[fileIndex];
					dlg.SetFields(dbfFields);
					if (dlg.ShowDialog() != DialogResult.OK)
					{
						return false;
					}
					int descField = dlg.GetDescFieldIndex();
					if (descField == -1)
					{
						return false;
					}
					List<int> fieldIndexes = dlg.GetSelectedFieldIndexes();
					List<int> recordIndexes = dlg.GetSelectedRecordIndexes();
					labelFieldIndexes[fileIndex] = dlg.GetLabelFieldIndex();
					valueFieldIndexes[fileIndex] = dlg.GetValueFieldIndex();
					// Column giving each line's width value; -1 means none.
					int widthFieldIndex = dlg.GetWidthFieldIndex();
					int displayOption = dlg.GetDisplayOption();
					int count = 0;
					if (writer != null)
					{
						writer.WriteStartElement(StringTable.Get(53035));
						writer.WriteElementString(StringTable.Get(67544), displayOption.ToString());
						writer.WriteElementString(StringTable.Get(67429), descField.ToString());
						writer.WriteElementString(StringTable.Get(67555), valueFieldIndexes[fileIndex].ToString());
						writer.WriteElementString(StringTable.Get(67580), widthFieldIndex.ToString());
						writer.WriteStartElement(StringTable.Get(67528));
						count = fieldIndexes.Count;
						for (int i = 0; i < count; i++)
						{
							writer.WriteElementString(StringTable.Get(67541) + i.ToString(), fieldIndexes[i].ToString());
						}
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					// As with polygons, the builder's result is not passed on; this returns true
					// once the dialog was accepted.
					readPolyLineData(dbfFields, fileIndex, descField, fieldIndexes, recordIndexes, ref widthFieldIndex, displayOption);
					return true;
				}

				/// <summary>
				/// <para xml:lang="en">Build polyline layer from attribute information and shapes.</para>
				/// <para xml:lang="fi">Muodostaa lineaaritason attribuuteista ja kuvioista.</para>
				/// </summary>
				bool readPolyLineData(List<DBF_Field> dbfFields, int fileIndex, int descField, List<int> fieldIndexes, List<int> recordIndexes, ref int widthFieldIndex, int displayOption)
				{
					// Label, value and width columns are appended when absent, so each values list
					// carries them.
					if (0 <= labelFieldIndexes[fileIndex] && !fieldIndexes.Contains(labelFieldIndexes[fileIndex]))
					{
						fieldIndexes.Add(labelFieldIndexes[fileIndex]);
					}
					if (0 <= valueFieldIndexes[fileIndex] && !fieldIndexes.Contains(valueFieldIndexes[fileIndex]))
					{
						fieldIndexes.Add(valueFieldIndexes[fileIndex]);
					}
					if (0 <= widthFieldIndex && !fieldIndexes.Contains(widthFieldIndex))
					{
						fieldIndexes.Add(widthFieldIndex);
					}
					int count = fieldIndexes.Count;
					List<string> fieldNames = new List<string>(count);
					for (int i = 0; i < count; i++)
					{
						fieldNames.Add(dbfFields[0].shp[fieldIndexes[i]]);
					}
					count = dbfFields.Count;
					// Records and polyline shapes are paired by position up to the shorter count.
					if (polylineShapes.Count < count)
					{
						count = polylineShapes.Count;
					}
					List<PolylineField> lines = new List<PolylineField>(count);
					for (int i = 0; i < count; i++)
					{
						DBF_Field dbfField = dbfFields[i];
						PolylineField line = new PolylineField();
						line.shp = dbfField.shp;
						line.fields = dbfField.fields;
						line.shape = polylineShapes[i];
						lines.Add(line);
					}
					for (int i = 0; i < fieldIndexes.Count; i++)
					{
						if (fieldIndexes[i] == labelFieldIndexes[fileIndex])
						{
							labelFieldIndexes[fileIndex] = i;
							break;
						}
					}
					// The width column must be a position before the loop below, because it
					// indexes each record's values list; the ref parameter hands that position
					// back to the caller.
					for (int i = 0; i < fieldIndexes.Count; i++)
					{
						if (fieldIndexes[i] == widthFieldIndex)
						{
							widthFieldIndex = i;
							break;
						}
					}
					List<PolylineField> selected = new List<PolylineField>();
					foreach (int recordIndex in recordIndexes)
					{
						if (lines.Count > recordIndex)
						{
							List<string> values = new List<string>(fieldIndexes.Count);
							for (int j = 0; j < fieldIndexes.Count; j++)
							{
								values.Add(lines[recordIndex].fields[fieldIndexes[j]]);
							}
							PolylineField field = new PolylineField();
							field.shp = fieldNames;
							field.description = lines[recordIndex].fields[descField];
							field.displayOption = displayOption;
							field.fields = values;
							field.shape = lines[recordIndex].shape;
							// Without a width column the value is 1. Otherwise it is parsed with
							// the invariant culture and only a decimal point allowed: "2.5" gives
							// 2.5, while "-3" or "1,5" fail and give 0.
							float value = 1f;
							if (0 <= widthFieldIndex)
							{
								double parsed = 0d;
								double.TryParse(values[widthFieldIndex], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out parsed);
								value = (float)parsed;
							}
							field.value = value;
							// Same clipping rule as the polygon builder, using the line's
							// vertices.
							if (0 <= MapFileNumberSel && polygonLayers[MapFileNumberSel] != null)
							{
								if (chkDbfConstraintsPolyLine(polygonLayers[MapFileNumberSel], field.shape))
								{
									selected.Add(field);
								}
							}
							else
							{
								selected.Add(field);
							}
						}
					}
					for (int i = 0; i < fieldIndexes.Count; i++)
					{
						if (fieldIndexes[i] == valueFieldIndexes[fileIndex])
						{
							valueFieldIndexes[fileIndex] = i;
							break;
						}
					}
					// The empty array is stored too, but only a non-empty selection returns true.
					polylineLayers[fileIndex] = selected.ToArray();
					return 0 < selected.Count;
				}

				/// <summary>
				/// <para xml:lang="en">Read main file header information.</para>
				/// <para xml:lang="fi">Lukee päätiedoston otsakerivit.</para>
				/// </summary>
				/// <param name="readType">
				/// <para xml:lang="en">Are the shapes read after the header.</para>
				/// <para xml:lang="fi">Luetaanko kuviot otsakkeen jälkeen.</para>
				/// </param>
				/// <returns>
				/// <para xml:lang="en">Map type.</para>
				/// <para xml:lang="fi">Karttatyyppi.</para>
				/// </returns>
				int mainReadHeader(bool readType, int i)
				{
					// Without an open reader there is nothing to parse and -1 is returned.
					if (br == null)
					{
						return -1;
					}
                    // The first value must be 9994 read big-endian, otherwise an exception is
                    // thrown; the next five big-endian values are skipped.
                    if (BigEndianReadInt() != 9994)
                    {
                        throw new System.Exception("MainReadHeader error");
                    }
                    for (int unused1 = 0; unused1 < 5; unused1++)
                    {
                        BigEndianReadInt();							// unused
                    }
                    // The length is big-endian and in 16-bit words; version and shape type are
                    // little-endian. These nine integers plus the eight bounding-box doubles below
                    // add 18 + 32 = 50 words to byteCounter, the 100-byte header.
                    mainFileLength = BigEndianReadInt();			// in 16 bits words
                    fileVersion = readInt();						// file version
                    int mapType = readInt();						// shape type
					// Null-type files and calls with readType false stop after the type, leaving
					// the stream at the bounding box.
					if (mapType == 0)
					{
						return mapType;
					}
					if (!readType)
					{
						return mapType;
					}
					for (int unused = 0; unused < 8; unused++)
					{
						readDouble();								// bounding box
					}
					// i is the file index; the readers use it to pick that file's entry in
					// mapPositionsSel.
					switch (mapType)
					{
						case ShpTypePoint:
							{
								readMainPointInfo(i);
							}
							break;
						case ShpTypePolyLine:
							{
								readMainPolyLine(i);
							}
							break;
						case ShpTypePolygon:
							{
								readMainPolyGon(i);
							}
							break;
						default:
							break;
					}
					return mapType;
                }

				/// <summary>
				/// <para xml:lang="en">Read polyline type data</para>
				/// <para xml:lang="fi">Lukee lineaatritiedot.</para>
				/// </summary>
				void readMainPolyLine(int mapType)
				{
					// Reads records until the word counter reaches the file length. A null return
					// or any exception, such as reading past the end, ends the loop and keeps the
					// shapes read so far; null records and lines without parts are not added.
					polylineShapes = new List<PolylineShape>();

					while(byteCounter < mainFileLength)
					{
						try
						{
							PolylineShape mapFormat = readMainPolyLineCoordinates(mapType);
							if (mapFormat != null)
							{
								if (0 < mapFormat.segments)
									polylineShapes.Add(mapFormat);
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
				/// <para xml:lang="en">Read polyline types data form main file.</para>
				/// <para xml:lang="fi">Lukee lineaataritiedostot päätiedostosta.</para>
				/// </summary>
				/// <returns>
				/// <para xml:lang="en">Coordinates.</para>
				/// <para xml:lang="fi">Koordinaatit.</para>
				/// </returns>
				PolylineShape readMainPolyLineCoordinates(int mapType)
				{
					PolylineShape fileFormat = new PolylineShape();
					fileFormat.header = readMainRecordHeader();
					// Position just after the 4-word record header; contentLength counts from
					// here, so the skip loop at the end can consume unread content.
					int startNodePos = byteCounter;
					int contentType = readInt();
					// A null record has type 0 and zero content length and comes back with zero
					// segments.
					if (contentType == 0 && fileFormat.header.contentLength == 0)
					{
						return fileFormat;
					}
					if (contentType != ShpTypePolyLine)
					{
						return null;
					}
					fileFormat.mbr = new double[4];
					for (int i = 0; i < 4; i++)
					{
						fileFormat.mbr[i] = readDouble();
					}
                    int segments = readInt();
					int points = readInt();
					// Rejects negative counts and counts whose part indexes and points would not
					// fit in the rest of the stream before any array is sized from them.
					if (!recordFits(segments, points))
					{
						return null;
					}
					fileFormat.segments = segments;
					fileFormat.part = new PointDouble2D[segments][];
                    int[] pnarr = new int[segments];
                    for (int i = 0; i < segments; i++)
                    {
                        pnarr[i] = readInt();
                    }
                    // Each part's point count is the difference of consecutive start indexes, and
                    // the last part takes what remains. Example: 10 points with starts {0,4} give
                    // 4 and 10 - 4 = 6.
                    int segment = 0;
                    for (int i = 0; i < segments; i++)
                    {
                        int segmentPoints = 0;
                        if (i == segments - 1)
                        {
                            segmentPoints = points - segment;
                        }
                        else
                        {
                            segmentPoints = pnarr[i + 1] - pnarr[i];
                        }
                        // A count above the total ends the record with null; a zero or negative
                        // count reads nothing and leaves the part null.
                        if (segmentPoints > points)
                        {
                            return null;
                        }
                        if (segmentPoints > 0)
                        {
                            double xPos = readDouble();
							double yPos = readDouble();
                            if (mapPositionsSel != null)
                            {
								// A non-zero offset entry shifts x by ChartTools.calcNSDistance of
								// the entry's X and the point's y, and y by
								// ChartTools.calcWEDistance of the entry's Y.
								if (mapPositionsSel[mapType].X != 0.0 || mapPositionsSel[mapType].Y != 0.0)
								{
									double modxPos = ChartTools.calcNSDistance(mapPositionsSel[mapType].X, yPos);
									double modyPos = ChartTools.calcWEDistance(mapPositionsSel[mapType].Y);
									xPos += modxPos;
									yPos += modyPos;
								}
                            }
                            PointDouble2D[] pd2 = new PointDouble2D[segmentPoints];

							int counter;
							counter = 0;
							pd2[counter].X = xPos;
							pd2[counter].Y = yPos;
							for (int k = 1; k < segmentPoints; k++)
							{
								xPos = readDouble();
								yPos = readDouble();
								if (mapPositionsSel != null)
								{
									if (mapPositionsSel[mapType].X != 0.0 || mapPositionsSel[mapType].Y != 0.0)
									{
										double modxPos = ChartTools.calcNSDistance(mapPositionsSel[mapType].X, yPos);
										double modyPos = ChartTools.calcWEDistance(mapPositionsSel[mapType].Y);
										xPos += modxPos;
										yPos += modyPos;
									}
								}
								// Consecutive duplicate points are dropped, e.g. (1,1),(1,1),(2,3)
								// keeps two points.
								if (pd2[counter].X != xPos || pd2[counter].Y != yPos)
								{
									pd2[++counter].X = xPos;
									pd2[counter].Y = yPos;
								}
							}
                            // segment grows by the full count read, duplicates included, so the
                            // last part's count stays right.
                            segment += segmentPoints;
							// A part left with one distinct point is stored as null;
							// chkDbfConstraintsPolyLine skips null parts.
							if (counter < 1)
							{
                                fileFormat.part[i] = null;
								continue;
							}
							if (pd2.Length != counter + 1)
							{
								Array.Resize(ref pd2, counter + 1);
							}
							fileFormat.part[i] = pd2;
                        }
                    }

					// Consumes content beyond what was parsed, four bytes at a time, so the next
					// record header is read from its place.
					while (byteCounter < startNodePos + fileFormat.header.contentLength)
					{
						readInt();
					}
					return fileFormat;
				}

				/// <summary>
				/// <para xml:lang="en">Read point type data.</para>
				/// <para xml:lang="fi">Lukee pistetiedoston rivitiedot.</para>
				/// </summary>
				void readMainPointInfo(int mapType)
				{
					// Collects point records until the file length. A null record holds only its
					// type and is skipped; any other type stops reading. Coordinates are narrowed
					// to float, then offset like in the other readers.
					pointRecords = null;
					List<PointField> arr = new List<PointField>(1000);
					while (byteCounter < mainFileLength)
					{
						Shape_Header mainHeader = readMainRecordHeader();
						int contentType = readInt();
						if (contentType != ShpTypePoint && contentType != ShpTypeNull)
						{
							return;
						}
						if (contentType == ShpTypeNull)
						{
							continue;
						}
						float xPos = (float)readDouble();
						float yPos = (float)readDouble();
						if (mapPositionsSel != null)
						{
							if (mapPositionsSel[mapType].X != 0.0 || mapPositionsSel[mapType].Y != 0.0)
							{
								float modxPos = (float)ChartTools.calcNSDistance(mapPositionsSel[mapType].X, yPos);
								float modyPos = (float)ChartTools.calcWEDistance(mapPositionsSel[mapType].Y);
								xPos += modxPos;
								yPos += modyPos;
							}
						}
						arr.Add(new PointField(xPos, yPos));
					}
					// pointRecords stays null when no point was read.
					if (0 < arr.Count)
					{
						pointRecords = arr.ToArray();
					}
				}

				/// <summary>
				/// <para xml:lang="en">Read polygon type data</para>
				/// <para xml:lang="fi">Lukee polygon-tietuetyyppisiä tietoja.</para>
				/// </summary>
				void readMainPolyGon(int mapType)
				{
					// No exception is caught in this loop, so a read past the end reaches the
					// caller of open.
					polygonShapes.Clear();
					while(byteCounter < mainFileLength)
					{
						PolygonShape mapFormat = readMainPolygonCoordinates(mapType);
						if (mapFormat == null)
							break;
						if (0 < mapFormat.segments)
						{
							polygonShapes.Add(mapFormat);
						}
					}
				}

				/// <summary>
				/// <para xml:lang="en">Read polygon types data</para>
				/// <para xml:lang="fi">Lukee polygon-tietuetyyppisiä tietoja.</para>
				/// </summary>
				/// <returns>
				/// <para xml:lang="en">Coordinates.</para>
				/// <para xml:lang="fi">Koordinaatit.</para>
				/// </returns>
				PolygonShape readMainPolygonCoordinates(int mapType)
				{
					PolygonShape fileFormat = new PolygonShape();
					fileFormat.header = readMainRecordHeader();
					fileFormat.mbr = new double[4];
					int contentType = readInt();
					// A null record has type 0 and zero content length and comes back with zero
					// segments, so it is not added.
					if (contentType == 0 && fileFormat.header.contentLength == 0)
					{
						return fileFormat;
					}
					if (contentType != ShpTypePolygon)
					{
						return null;
					}
					for (int i = 0; i < 4; i++)
					{
						fileFormat.mbr[i] = readDouble();
					}
					fileFormat.segments = readInt();
					int points = readInt();
					// Same size guard as for polylines before arrays are sized from the counts.
					if (!recordFits(fileFormat.segments, points))
					{
						return null;
					}
					fileFormat.part = new PointDouble2D[fileFormat.segments][];
					int[] rnarr = new int[fileFormat.segments];
					for (int i = 0; i < fileFormat.segments; i++)
					{
						rnarr[i] = readInt();
					}
					// ring counts every point read, duplicates included, so the last ring gets
					// points - ring. Example: 12 points with starts {0,5} give rings of 5 and 7
					// points.
					int ring = 0;
					for (int i = 0; i < fileFormat.segments; i++)
					{
						int ringPoints = 0;
						if (i == fileFormat.segments - 1)
						{
							ringPoints = points - ring;
						}
						else
						{
							ringPoints = rnarr[i + 1] - rnarr[i];
						}
						// A count above the total ends the record with null; zero or negative
						// counts read nothing and leave the ring null.
						if (ringPoints > points)
						{
							return null;
						}
						if (ringPoints > 0)
						{
							PointDouble2D ld;
							ld = new PointDouble2D();
							ld.X = readDouble();
							ld.Y = readDouble();
							if (mapPositionsSel != null)
							{
								if (mapPositionsSel[mapType].X != 0.0 || mapPositionsSel[mapType].Y != 0.0)
								{
									double modxPos = ChartTools.calcNSDistance(mapPositionsSel[mapType].X, ld.Y);
									double modyPos = ChartTools.calcWEDistance(mapPositionsSel[mapType].Y);
									ld = new PointDouble2D(ld.X + modxPos, ld.Y + modyPos);
								}
							}
							PointDouble2D[] pd2 = new PointDouble2D[ringPoints];

							int counter;
							counter = 0;
							pd2[counter] = ld;
							ring++;
							for (int k = 1; k < ringPoints; k++)
							{
								ld = new PointDouble2D();
								ld.X = readDouble();
								ld.Y = readDouble();
								if (mapPositionsSel != null)
								{
									if (mapPositionsSel[mapType].X != 0.0 || mapPositionsSel[mapType].Y != 0.0)
									{
										double modxPos = ChartTools.calcNSDistance(mapPositionsSel[mapType].X, ld.Y);
										double modyPos = ChartTools.calcWEDistance(mapPositionsSel[mapType].Y);
										ld = new PointDouble2D(ld.X + modxPos, ld.Y + modyPos);
									}
								}
								// Consecutive duplicate points are dropped, as in the polyline
								// reader.
								if (ld.X != pd2[counter].X || ld.Y != pd2[counter].Y)
								{
									pd2[++counter] = ld;
								}
								ring++;
							}
							// Trims to the distinct points; unlike polylines, a ring with one
							// distinct point is kept with length 1.
							Array.Resize(ref pd2, counter + 1);
							fileFormat.part[i] = pd2;
						}
					}
					return fileFormat;
				}

				/// <summary>
				/// Negative counts fail, and 4 bytes per part plus 16 per point must fit in the
				/// unread stream bytes. Example: 3 parts and 100 points need 12 + 1600 = 1612
				/// bytes.
				/// </summary>
				private bool recordFits(int segments, int points)
				{
					if (segments < 0 || points < 0)
						return false;
					long remaining = br.BaseStream.Length - br.BaseStream.Position;
					return 4L * segments + 16L * points <= remaining;
				}

				/// <summary>
				/// Record number and content length are both big-endian; reading them adds 4 words
				/// to byteCounter.
				/// </summary>
				Shape_Header readMainRecordHeader()
				{
                    Shape_Header mainHeader;
                    mainHeader.number = BigEndianReadInt();
                    mainHeader.contentLength = BigEndianReadInt();     // 16 bitin sanaa
					return mainHeader;
                }

				/// <summary>
				/// Closes the current reader, the .shp reader included, resets byteCounter and
				/// reads the dBASE table beside filename. Returns one DBF_Field per record not
				/// marked deleted, or null when there is none.
				/// </summary>
				internal List<DBF_Field> readInDBFFields(string filename)
                {
					if(br != null)
						br.Close();
					byteCounter = 0;
					string dbfname = filename.Substring(0, filename.LastIndexOf(".")) + ".dbf";
					br = new BinaryReader(File.Open(dbfname, FileMode.Open, FileAccess.Read));
					br.ReadByte();							// version
					br.ReadByte();							// year when file was last updated
					br.ReadByte();							// month
					br.ReadByte();							// day
					// The header is 32 bytes: four single bytes, the little-endian record count,
					// two 16-bit lengths, then 16 + 1 + 1 + 2 skipped bytes.
					int recordCount = readInt();			// number of records
					br.ReadInt16();							// length of header in bytes
					br.ReadInt16();							// length of records in bytes
					for (int i = 12; i <= 27; i++)
						br.ReadByte();
					br.ReadByte();
					br.ReadByte();
					br.ReadInt16();

					// Each field descriptor is 32 bytes: an 11-byte name with trailing zero bytes
					// cut, a one-byte type code kept in desc, four skipped bytes, the field
					// length, then 15 skipped bytes. The loop peeks the next byte and stops at the
					// 0x0D terminator, so at least one descriptor is always read.
					byte fieldSpecification = 0x00;
					List<DBF_Format> dbfs = new List<DBF_Format>();
					do
					{
						byte[] bytes = br.ReadBytes(11);
						int len = bytes.Length;
						for (; 0 < len && bytes[len - 1] == 0; len--)
							;
						String name = encoding.GetString(bytes, 0, len);
						bytes = br.ReadBytes(1);
						String desc = encoding.GetString(bytes);
						for (int i = 12; i <= 15; i++)
							br.ReadByte();
						int field_length = br.ReadByte();
						br.ReadByte();
						br.ReadInt16();
						br.ReadByte();
						br.ReadInt16();
						br.ReadByte();
						for (int i = 24; i <= 30; i++)
							br.ReadByte();
						br.ReadByte();
						fieldSpecification = (byte)br.PeekChar();
						var dbf = new DBF_Format();
						dbf.name = name;
						dbf.length = field_length;
						dbf.desc = desc;
						dbfs.Add(dbf);
					} while (fieldSpecification != 0x0d);
					// Consumes the terminator; records are read from the next byte.
					br.ReadByte();
					var dbfHeader = new List<DBF_Field>(recordCount);
					for (int i = 0; i < recordCount; i++)
					{
						// A record starts with a deletion flag, where 0x2A marks it deleted. Its
						// bytes are still read field by field to keep the stream aligned, but
						// nothing is stored.
						bool del_flag = br.ReadByte() == 0x2a;
						DBF_Field field = new DBF_Field();
						for (int k = 0; k < dbfs.Count; k++)
						{
							var dbf = dbfs[k];
							byte[] bytes = br.ReadBytes(dbf.length);
							if (!del_flag)
							{
								// Values are decoded with encoding and trimmed; every record gets
								// its own copy of the name list, parallel with its values.
								var field_item = encoding.GetString(bytes).Trim();
								field.shp.Add(dbf.name);
								field.fields.Add(field_item);
							}
						}
						if (!del_flag)
							dbfHeader.Add(field);
					}
					br.Close();
					if (dbfHeader.Count < 1)
						return null;
					return dbfHeader;
				}

				/// <summary>
				/// Builds the integer from four bytes, most significant first, e.g. 00 00 27 0A
				/// gives 9994. Near the end of the stream fewer bytes come back and the indexing
				/// throws.
				/// </summary>
				int BigEndianReadInt()
                {
					byteCounter += 2;
					byte[] arr = br.ReadBytes(4);
					int x1 = arr[0] << 24;
					x1 |= arr[1] << 16;
					x1 |= arr[2] << 8;
					x1 |= arr[3];
					return x1;
                }

                /// <summary>
                /// BinaryReader reads little-endian; one int is 2 words.
                /// </summary>
                int readInt()
                {
					byteCounter += 2;
					int x1;
					x1 = br.ReadInt32();
					return x1;
                }

                /// <summary>
                /// One double is 8 bytes, 4 words.
                /// </summary>
                double readDouble()
                {
					byteCounter += 4;
					double x1;
					x1 = br.ReadDouble();
					return x1;
                }

				/// <summary>
				/// True as soon as any vertex of any non-null part passes the inclusive box test of
				/// a mask polygon and lies inside one of its rings. Each ring is tested on its own.
				/// </summary>
				static bool chkDbfConstraintsPolyLine(PolygonField[] fileFormats, PolylineShape dbFormat)
                {
					int count = fileFormats.Length;
					for (int i = 0; i < count; i++)
					{
						PolygonShape map = fileFormats[i].shape;
						for (int k = 0; k < dbFormat.part.Length; k++)
						{
							if (dbFormat.part[k] == null)
								continue;
							foreach (var point in dbFormat.part[k])
							{
								if (insideFrame(map.mbr, point))
								{
									for (int j = 0; j < map.part.Length; j++)
									{
										if(InPolygon(point, map.part[j]))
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
				/// Same test for polygon vertices; every part of the tested polygon is enumerated.
				/// </summary>
				static bool chkDbfConstraintsPolyGon(PolygonField[] fileFormats, PolygonShape dbFormat)
                {
					int count = fileFormats.Length;
					for (int i = 0; i < count; i++)
					{
						PolygonShape map = fileFormats[i].shape;
						for (int k = 0; k < dbFormat.part.Length; k++)
						{
							foreach (var point in dbFormat.part[k])
							{
								if (insideFrame(map.mbr, point))
								{
									for (int j = 0; j < map.part.Length; j++)
									{
										if (InPolygon(point, map.part[j]))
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
				/// Single-point form; it loops over map.segments rings, which equals part.Length
				/// for shapes built by readMainPolygonCoordinates.
				/// </summary>
				internal static bool chkDbfConstraintsPoint(PolygonField[] fileFormats, PointDouble2D ld)
				{
					int fm_u = fileFormats.Length;
					for(int i = 0; i < fm_u; i++)
					{
						PolygonShape map = fileFormats[i].shape;
						if(insideFrame(map.mbr, ld))
						{
							for(int j = 0; j < map.segments; j++)
							{
								if(InPolygon(ld, map.part[j]))
								{
									return true;
								}
							}
						}
					}
					return false;
				}

				/// <summary>
				/// Even-odd ray casting: for each edge from corner j to corner i that straddles the
				/// point's y, the x where the edge reaches that height is computed, and each
				/// crossing right of the point flips the result. Square (0,0),(10,0),(10,10),(0,10)
				/// with point (5,5): only the edges at x = 10 and x = 0 straddle, one crossing lies
				/// right, so the point is inside.
				/// </summary>
				public static bool InPolygon(PointDouble2D ld, PointDouble2D[] polyCorners)
				{
					int  polyCornerCnt = polyCorners.Length;
					double x, y;
					y = ld.Y;
					x = ld.X;
					bool oddNodes = false;
					int j = polyCornerCnt - 1;
					double distance = Double.MaxValue;

					System.Drawing.PointF pt1 = new System.Drawing.PointF((float)ld.X, (float)ld.Y);
					int iClose = 0;

					for (int i = 0; i < polyCornerCnt; i++)
					{
						// The straddle check means the two Y values differ, so the division below
						// cannot be by zero.
						if ((polyCorners[i].Y > y) != (polyCorners[j].Y > y))
						{
							if (x < (polyCorners[j].X - polyCorners[i].X) * (y - polyCorners[i].Y) / 
										(polyCorners[j].Y - polyCorners[i].Y) + polyCorners[i].X)
							{
								oddNodes = !oddNodes;
							}
						}

						// Calculate the distance to point
						double xDistCalc = pt1.X - polyCorners[i].X;
						double yDistCalc = pt1.Y - polyCorners[i].Y;
						double dist = xDistCalc * xDistCalc + yDistCalc * yDistCalc;
						// Tracks the nearest corner by squared distance, only to choose iClose.
						if (dist < distance)
						{
							distance = dist;
							iClose = i;
						}

						j = i;
					}

					// A point closer than 2 to its nearest corner, as measured by
					// ChartTools.CalculateMapDistance, counts as inside even when the crossing
					// count is even.
					System.Drawing.PointF pt2 = new System.Drawing.PointF((float)polyCorners[iClose].X, (float)polyCorners[iClose].Y);
					distance = ChartTools.CalculateMapDistance(pt1, pt2);
					if (distance < 2d)
						oddNodes = true;

					return oddNodes;
				}

				/// <summary>
				/// Inclusive test against xmin, ymin, xmax, ymax, used to skip ring tests for
				/// points outside a polygon's box.
				/// </summary>
				static bool insideFrame(double[] d2, PointDouble2D ld)
				{
					return d2[0] <= ld.X && ld.X <= d2[2] && d2[1] <= ld.Y && ld.Y <= d2[3];
				}

				/// <summary>
				/// Returns an empty string instead of the type name.
				/// </summary>
				public override string ToString()
				{
					return "";
				}

				// Polygon shape of the main file.
				internal class PolygonShape
				{
					internal Shape_Header header;
					/// <summary>
					/// mbr holds xmin, ymin, xmax, ymax from the record, segments the ring count,
					/// and part one point array per ring, null for rings with no points.
					/// </summary>
					internal double[] mbr;
					internal int segments;
					internal PointDouble2D[][] part;

					public PolygonShape()
					{
					}
				}

				// Polyline shape of the main file.
				internal class PolylineShape
				{
					internal Shape_Header header;
					/// <summary>
					/// Same layout as PolygonShape; a part is null when it had fewer than two
					/// distinct points.
					/// </summary>
					internal double[] mbr;
					internal int segments;
					internal PointDouble2D[][] part;

					public PolylineShape()
					{
					}
				}

				// Attribute names and values of one record.
				internal class DBF_Field
				{
					/// <summary>
					/// shp holds column names and fields the values, parallel by position; in built
					/// layers both cover only the chosen columns.
					/// </summary>
					internal List<string> shp;
					internal List<string> fields;
					/// <summary>
					/// Display option from the filter form, copied to each built layer item.
					/// </summary>
					internal int displayOption;

					public DBF_Field()
					{
						shp = new List<string>();
						fields = new List<string>();
					}
				}

				// Point with its attributes.
				internal class PointField : DBF_Field
				{
					internal string description;
					/// <summary>
					/// Coordinates after any offset, narrowed to float when read from the file.
					/// </summary>
					internal PointDouble2D position;

					public PointField()
					{
					}

					public PointField(float x, float y)
					{
						position.X = x;
						position.Y = y;
					}
				}

				// Polygon with its attributes.
				internal class PolygonField : DBF_Field
				{
					internal string description;
					internal PolygonShape shape;

					public PolygonField()
					{
					}
				}

				// Polyline with its attributes.
				internal class PolylineField : DBF_Field
				{
					internal string description;
					internal PolylineShape shape;
					/// <summary>
					/// Width value from the width column, or 1 without one.
					/// </summary>
					internal float value;

					public PolylineField()
					{
					}
				}

				// Field description of the attribute file.
                internal struct DBF_Format
                {
                    internal String name;
                    /// <summary>
                    /// One-character field type code from the descriptor.
                    /// </summary>
                    internal string desc;
                    /// <summary>
                    /// Byte width of this field in every record, used to step through record bytes.
                    /// </summary>
                    internal int length;
                }

				// Record header of the main file.
                internal struct Shape_Header
                {
                    internal int number;
                    internal int contentLength;			// in 16 bits words
                }
            }
		}
	}
}
