using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Reads ESRI shape files (.shp, with the attribute table .dbf beside it) into the point, polyline and polygon
    /// entities the map converter writes into a map file (written for this build from MapConverter, which uses it):
    /// one layer per shape file, or per layer definition of a configuration, with the layers' bounds in longitude
    /// and latitude and, per layer, the attribute that names the items and the one that gives their colour class.
    /// </summary>
    internal class ShpConverter
    {
        internal class PointEntity
        {
            internal string EntityName = "";
            internal PointDouble2D Point;
            internal List<string> Attributes = new List<string>();
            internal List<string> AttributeValues = new List<string>();
        }

        internal class PolylineShape
        {
            internal PointDouble2D[][] Points = new PointDouble2D[0][];
            internal float[] Color = new float[] { 0f, 0f, 0f, 1f };

            internal int Count
            {
                get { return Points.Length; }
            }
        }

        internal class PolygonShape
        {
            internal PointDouble2D[][] Points = new PointDouble2D[0][];
            internal float[] Color = new float[] { 1f, 1f, 1f, 1f };

            internal int Count
            {
                get { return Points.Length; }
            }
        }

        internal class PolylineEntity
        {
            internal string EntityName = "";
            internal PolylineShape PolyLine = new PolylineShape();
            internal int LinePattern;
            internal List<string> Attributes = new List<string>();
            internal List<string> AttributeValues = new List<string>();
        }

        internal class PolygonEntity
        {
            internal string EntityName = "";
            internal PolygonShape Polygon = new PolygonShape();
            internal List<string> Attributes = new List<string>();
            internal List<string> AttributeValues = new List<string>();
        }

        /// <summary>The entities of each layer (a layer holds one kind).</summary>
        internal PointEntity[][] m_points;
        internal PolylineEntity[][] m_polylines;
        internal PolygonEntity[][] m_polygons;
        internal MapLayer.LayerType[] m_layerTypes;
        internal string[] m_layerAttributeNames;
        internal int[] m_nameAttributeIndices;
        internal int[] m_colorClassAttributeIndices;
        internal double m_longitudeMin = double.MaxValue;
        internal double m_longitudeMax = double.MinValue;
        internal double m_latitudeMin = double.MaxValue;
        internal double m_latitudeMax = double.MinValue;

        /// <summary>The shape file being read (closed when reading ends or fails).</summary>
        internal FileStream filestreams;

        /// <summary>
        /// One layer per shape file, named and typed as given; the layers are also written as layer definitions
        /// into the configuration writer, when there is one. filter is not used.
        /// </summary>
        internal bool init(string[] shpFiles, string[] layerNames, MapLayer.LayerType[] layerTypes, PointDouble2D[] filter, int epsg, XmlWriter writer)
        {
            int count = shpFiles == null ? 0 : shpFiles.Length;
            Allocate(count);
            bool any = false;
            for (int i = 0; i < count; i++)
            {
                string name = layerNames != null && i < layerNames.Length ? layerNames[i] : Path.GetFileNameWithoutExtension(shpFiles[i]);
                MapLayer.LayerType type = layerTypes != null && i < layerTypes.Length ? layerTypes[i] : MapLayer.LayerType.Other;
                any |= ReadLayer(i, shpFiles[i], name, type, Encoding.UTF8, null);
                if (writer != null)
                {
                    writer.WriteStartElement("Layer");
                    writer.WriteElementString("Name", name);
                    writer.WriteElementString("ID", i.ToString());
                    writer.WriteElementString("Type", type.ToString());
                    writer.WriteElementString("Encoding", "UTF8");
                    writer.WriteEndElement();
                }
            }
            if (writer != null)
                writer.WriteEndElement();
            return any;
        }

        /// <summary>One layer per layer definition of the configuration, all read from its shape file; false when none has data.</summary>
        internal bool init(MapConversionInfo info)
        {
            int count = info == null ? 0 : info.layerInfo.Count;
            Allocate(count);
            bool any = false;
            for (int i = 0; i < count; i++)
            {
                MapLayerDefinition definition = info.layerInfo[i];
                any |= ReadLayer(i, info.shapefile_name, definition.layer_name ?? "", definition.layer_type, definition.encoding ?? Encoding.UTF8, definition.layerInfo);
            }
            return any;
        }

        private void Allocate(int count)
        {
            m_points = new PointEntity[count][];
            m_polylines = new PolylineEntity[count][];
            m_polygons = new PolygonEntity[count][];
            m_layerTypes = new MapLayer.LayerType[count];
            m_layerAttributeNames = new string[count];
            m_nameAttributeIndices = new int[count];
            m_colorClassAttributeIndices = new int[count];
        }

        private bool ReadLayer(int layer, string shpFile, string name, MapLayer.LayerType type, Encoding encoding, LayerInfoBase settings)
        {
            m_layerTypes[layer] = type;
            m_layerAttributeNames[layer] = name;
            m_nameAttributeIndices[layer] = -1;
            m_colorClassAttributeIndices[layer] = -1;
            m_points[layer] = new PointEntity[0];
            m_polylines[layer] = new PolylineEntity[0];
            m_polygons[layer] = new PolygonEntity[0];
            if (shpFile == null || !File.Exists(shpFile))
                return false;

            ShapeFileReader dbf = new ShapeFileReader();
            dbf.m_encoding = encoding;
            List<ShapeFileReader.ShapeRecord> records = dbf.ShbReadShapeChunk(shpFile) ?? new List<ShapeFileReader.ShapeRecord>();
            if (records.Count > 0)
            {
                List<string> fields = records[0].m_sbDBF;
                string nameAttribute = settings != null ? settings.Get("NameAttribute") : null;
                string colorAttribute = settings != null ? settings.Get("ColorClassAttribute") : null;
                m_nameAttributeIndices[layer] = nameAttribute != null ? fields.IndexOf(nameAttribute) : fields.FindIndex(f => f.Equals("NAME", StringComparison.OrdinalIgnoreCase));
                m_colorClassAttributeIndices[layer] = colorAttribute != null ? fields.IndexOf(colorAttribute) : -1;
            }
            float[] color = settings != null ? settings.GetColor() : null;

            List<PointEntity> points = new List<PointEntity>();
            List<PolylineEntity> lines = new List<PolylineEntity>();
            List<PolygonEntity> polygons = new List<PolygonEntity>();
            try
            {
                filestreams = File.OpenRead(shpFile);
                BinaryReader reader = new BinaryReader(filestreams);
                if (filestreams.Length < 100 || ReadBigEndianInt(reader) != 9994)
                    return false;
                filestreams.Position = 100;
                int recordIndex = 0;
                while (filestreams.Position + 8 <= filestreams.Length)
                {
                    ReadBigEndianInt(reader);
                    long contentBytes = 2L * ReadBigEndianInt(reader);
                    long next = filestreams.Position + contentBytes;
                    if (contentBytes < 4 || next > filestreams.Length)
                        break;
                    int shapeType = reader.ReadInt32();
                    List<string> names = recordIndex < records.Count ? records[recordIndex].m_sbDBF : new List<string>();
                    List<string> values = new List<string>();
                    if (recordIndex < records.Count)
                        foreach (object value in records[recordIndex].m_vValues)
                            values.Add(value == null ? "" : value.ToString());
                    string entityName = m_nameAttributeIndices[layer] >= 0 && m_nameAttributeIndices[layer] < values.Count ? values[m_nameAttributeIndices[layer]] : "";
                    switch (shapeType % 10)
                    {
                        case 1:
                            PointEntity point = new PointEntity { EntityName = entityName, Point = new PointDouble2D(reader.ReadDouble(), reader.ReadDouble()) };
                            point.Attributes.AddRange(names);
                            point.AttributeValues.AddRange(values);
                            Extend(point.Point);
                            points.Add(point);
                            break;
                        case 3:
                            PolylineEntity line = new PolylineEntity { EntityName = entityName };
                            line.PolyLine.Points = ReadParts(reader);
                            if (color != null)
                                line.PolyLine.Color = color;
                            line.Attributes.AddRange(names);
                            line.AttributeValues.AddRange(values);
                            lines.Add(line);
                            break;
                        case 5:
                            PolygonEntity polygon = new PolygonEntity { EntityName = entityName };
                            polygon.Polygon.Points = ReadParts(reader);
                            if (color != null)
                                polygon.Polygon.Color = color;
                            polygon.Attributes.AddRange(names);
                            polygon.AttributeValues.AddRange(values);
                            polygons.Add(polygon);
                            break;
                    }
                    filestreams.Position = next;
                    recordIndex++;
                }
            }
            finally
            {
                if (filestreams != null)
                {
                    filestreams.Close();
                    filestreams = null;
                }
            }
            m_points[layer] = points.ToArray();
            m_polylines[layer] = lines.ToArray();
            m_polygons[layer] = polygons.ToArray();
            return points.Count + lines.Count + polygons.Count > 0;
        }

        /// <summary>The parts of a polyline or polygon record (its bounding box is skipped).</summary>
        private PointDouble2D[][] ReadParts(BinaryReader reader)
        {
            reader.ReadBytes(32);
            int partCount = reader.ReadInt32();
            int pointCount = reader.ReadInt32();
            int[] starts = new int[partCount];
            for (int i = 0; i < partCount; i++)
                starts[i] = reader.ReadInt32();
            PointDouble2D[] all = new PointDouble2D[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                all[i] = new PointDouble2D(reader.ReadDouble(), reader.ReadDouble());
                Extend(all[i]);
            }
            PointDouble2D[][] parts = new PointDouble2D[partCount][];
            for (int i = 0; i < partCount; i++)
            {
                int end = i + 1 < partCount ? starts[i + 1] : pointCount;
                int length = Math.Max(0, Math.Min(end, pointCount) - starts[i]);
                parts[i] = new PointDouble2D[length];
                Array.Copy(all, starts[i], parts[i], 0, length);
            }
            return parts;
        }

        private void Extend(PointDouble2D point)
        {
            m_longitudeMin = Math.Min(m_longitudeMin, point.X);
            m_longitudeMax = Math.Max(m_longitudeMax, point.X);
            m_latitudeMin = Math.Min(m_latitudeMin, point.Y);
            m_latitudeMax = Math.Max(m_latitudeMax, point.Y);
        }

        private static int ReadBigEndianInt(BinaryReader reader)
        {
            byte[] bytes = reader.ReadBytes(4);
            if (bytes.Length < 4)
                return 0;
            return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
        }
    }
}
