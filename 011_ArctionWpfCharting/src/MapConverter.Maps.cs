// Written from its callers (012's Map imports a shape file as a map layer through it; 012's stencil areas take their
// custom polygons through it): reads an ESRI shape file (.shp, with the item attributes of the .dbf beside it) and
// writes it as one layer of the chart's map stream, in the form Map.ImportAsNewLayer reads: version, map header, byte
// count, deflated layer data (bounds, layer count, then the layer as Map.ReadLayer reads it: cities, lines or
// regions). The data is deflated without compression, so the count of the deflated bytes is not smaller than the
// layer data that the importer reads back with it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting
{
    public partial class MapConverter
    {
        public enum ConversionResult
        {
            OK = 0,
            SHPFileNotFound = 1,
            SHPFileEmpty = 2,
            InvalidLayerIndex = 3,
            ConfigurationFileNotFound = 4,
            FileVersionNotSupported = 5,
            ShapeTypeNotSupported = 6,
        }

        public enum ConversionProgress
        {
            Converting = 0,
            Done = 1,
        }

        /// <summary>Kind of the items of a layer in the map stream: points (cities), polylines, polygons.</summary>
        internal enum VD
        {
            A = 1,
            B = 3,
            C = 5,
        }

        /// <summary>Result of the last conversion.</summary>
        internal ConversionResult B = ConversionResult.OK;

        /// <summary>Configuration file of the last conversion (null when converted without one).</summary>
        internal string F;

        /// <summary>The configuration file is a temporary one.</summary>
        internal bool G;

        private string m_strConvertedFile;

        /// <summary>Converts a shape file into a map layer with the default settings.</summary>
        internal ConversionResult L(string shpFileName, int layerIndex)
        {
            F = null;
            G = false;
            B = Convert(shpFileName);
            return B;
        }

        /// <summary>
        /// Converts a shape file with a configuration file. The configuration file's form is not in the tree: it is
        /// kept with the import and the conversion takes the default settings.
        /// </summary>
        internal void M(string shpFileName, string configFileName)
        {
            ConvertFromFile(shpFileName, configFileName);
        }

        internal void ConvertFromFile(string shpFileName, string configFileName)
        {
            F = configFileName;
            G = false;
            B = Convert(shpFileName);
        }

        /// <summary>The converted map stream (deleted when closed); empty when nothing was converted.</summary>
        internal FileStream GetConvertedMap()
        {
            if (m_strConvertedFile == null || !File.Exists(m_strConvertedFile))
            {
                m_strConvertedFile = Path.GetTempFileName();
            }
            return new FileStream(m_strConvertedFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose);
        }

        /// <summary>
        /// A stencil polygon: the points with repeats of the previous point and the closing repeat of the first point
        /// left out; closed when three or more points remain.
        /// </summary>
        internal void LB(PointDouble2D[] input, List<PointDouble2D> output, out bool closed)
        {
            output.Clear();
            if (input != null)
            {
                foreach (PointDouble2D point in input)
                {
                    if (output.Count > 0 && output[output.Count - 1].X == point.X && output[output.Count - 1].Y == point.Y)
                        continue;
                    output.Add(point);
                }
                if (output.Count > 1 && output[0].X == output[output.Count - 1].X && output[0].Y == output[output.Count - 1].Y)
                    output.RemoveAt(output.Count - 1);
            }
            closed = output.Count >= 3;
        }

        #region Shape file

        private class Shape
        {
            internal int Type;
            internal List<PointDouble2D[]> Parts = new List<PointDouble2D[]>();
            internal Dictionary<string, string> Values = new Dictionary<string, string>();
        }

        private ConversionResult Convert(string shpFileName)
        {
            if (string.IsNullOrEmpty(shpFileName) || !File.Exists(shpFileName))
                return ConversionResult.SHPFileNotFound;
            List<Shape> shapes;
            int fileShapeType;
            try
            {
                shapes = ReadShapes(shpFileName, out fileShapeType);
            }
            catch (Exception)
            {
                return ConversionResult.SHPFileEmpty;
            }
            ReadAttributes(Path.ChangeExtension(shpFileName, ".dbf"), shapes);
            shapes.RemoveAll(s => s.Parts.Count == 0);
            if (shapes.Count == 0)
                return ConversionResult.SHPFileEmpty;

            VD kind;
            switch (fileShapeType % 10)
            {
                case 1: case 8: kind = VD.A; break;
                case 3: kind = VD.B; break;
                case 5: kind = VD.C; break;
                default: return ConversionResult.ShapeTypeNotSupported;
            }

            string layerName = Path.GetFileNameWithoutExtension(shpFileName);
            MemoryStream layerData = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(layerData);
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (Shape shape in shapes)
            {
                foreach (PointDouble2D[] part in shape.Parts)
                {
                    foreach (PointDouble2D p in part)
                    {
                        minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                        minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
                    }
                }
            }
            writer.Write((float)minX);
            writer.Write((float)minY);
            writer.Write((float)maxX);
            writer.Write((float)maxY);
            writer.Write(1);
            writer.Write(layerName);
            writer.Write((int)(kind == VD.A ? MapLayer.LayerType.City : MapLayer.LayerType.Other));
            writer.Write((int)kind);
            writer.Write(kind == VD.A ? CountPoints(shapes) : shapes.Count);
            foreach (Shape shape in shapes)
            {
                if (kind == VD.A)
                    WriteCities(writer, shape);
                else if (kind == VD.B)
                    WriteLine(writer, shape);
                else
                    WriteRegion(writer, shape);
            }
            writer.Flush();

            byte[] deflated;
            using (MemoryStream packed = new MemoryStream())
            {
                using (DeflateStream deflate = new DeflateStream(packed, CompressionLevel.NoCompression, true))
                {
                    layerData.Position = 0;
                    layerData.CopyTo(deflate);
                }
                deflated = packed.ToArray();
            }

            m_strConvertedFile = Path.GetTempFileName();
            using (BinaryWriter file = new BinaryWriter(File.Create(m_strConvertedFile)))
            {
                file.Write(1);
                file.Write(layerName);
                file.Write(layerName);
                file.Write(deflated.Length);
                file.Write(deflated);
            }
            return ConversionResult.OK;
        }

        private static int CountPoints(List<Shape> shapes)
        {
            int count = 0;
            foreach (Shape shape in shapes)
                foreach (PointDouble2D[] part in shape.Parts)
                    count += part.Length;
            return count;
        }

        private static string Value(Shape shape, string key)
        {
            foreach (KeyValuePair<string, string> pair in shape.Values)
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                    return pair.Value;
            return "";
        }

        private static void WriteValues(BinaryWriter writer, Shape shape)
        {
            writer.Write(shape.Values.Count);
            foreach (KeyValuePair<string, string> pair in shape.Values)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        /// <summary>Each point as a city (City.MMD's form): name, country, population, longitude, latitude, attributes.</summary>
        private static void WriteCities(BinaryWriter writer, Shape shape)
        {
            uint population;
            uint.TryParse(Value(shape, "POPULATION"), out population);
            foreach (PointDouble2D[] part in shape.Parts)
            {
                foreach (PointDouble2D p in part)
                {
                    writer.Write(Value(shape, "NAME"));
                    writer.Write(Value(shape, "COUNTRY"));
                    writer.Write(population);
                    writer.Write((float)p.X);
                    writer.Write((float)p.Y);
                    WriteValues(writer, shape);
                }
            }
        }

        /// <summary>The parts as one line item (Line.DHD's form).</summary>
        private static void WriteLine(BinaryWriter writer, Shape shape)
        {
            Bounds(shape, out double minX, out double minY, out double maxX, out double maxY);
            writer.Write(Value(shape, "NAME"));
            writer.Write((float)minX);
            writer.Write((float)maxY);
            writer.Write((float)maxX);
            writer.Write((float)minY);
            writer.Write(1f);
            writer.Write(shape.Parts.Count);
            foreach (PointDouble2D[] part in shape.Parts)
            {
                writer.Write(part.Length);
                foreach (PointDouble2D p in part)
                {
                    writer.Write((float)p.X);
                    writer.Write((float)p.Y);
                }
            }
        }

        /// <summary>
        /// The rings as one region (Region.ReadFromDataStream's form): header, border points, each ring's fill
        /// triangles, hole indexes (rings wound counter-clockwise, the holes of the shape file), attributes.
        /// </summary>
        private void WriteRegion(BinaryWriter writer, Shape shape)
        {
            Bounds(shape, out double minX, out double minY, out double maxX, out double maxY);
            List<int> holes = new List<int>();
            for (int i = 0; i < shape.Parts.Count; i++)
            {
                if (SignedArea(shape.Parts[i]) > 0)
                    holes.Add(i);
            }
            writer.Write(Value(shape, "NAME"));
            writer.Write((float)minX);
            writer.Write((float)maxY);
            writer.Write((float)maxX);
            writer.Write((float)minY);
            writer.Write(shape.Parts.Count);
            writer.Write(holes.Count);
            writer.Write(shape.Values.Count);
            writer.Write((float)((minX + maxX) / 2));
            writer.Write((float)((minY + maxY) / 2));
            foreach (PointDouble2D[] part in shape.Parts)
            {
                writer.Write(part.Length);
                foreach (PointDouble2D p in part)
                {
                    writer.Write((float)p.X);
                    writer.Write((float)p.Y);
                }
            }
            foreach (PointDouble2D[] part in shape.Parts)
            {
                List<PointDouble2D> ring = new List<PointDouble2D>();
                bool closed;
                LB(part, ring, out closed);
                List<PointDouble2D> triangles = new List<PointDouble2D>();
                bool error;
                Triangulate(ring.ToArray(), triangles, out error);
                if (error)
                    triangles.Clear();
                writer.Write(triangles.Count / 3);
                foreach (PointDouble2D p in triangles)
                {
                    writer.Write((float)p.X);
                    writer.Write((float)p.Y);
                }
            }
            foreach (int hole in holes)
                writer.Write(hole);
            foreach (KeyValuePair<string, string> pair in shape.Values)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        private static void Bounds(Shape shape, out double minX, out double minY, out double maxX, out double maxY)
        {
            minX = double.MaxValue; minY = double.MaxValue; maxX = double.MinValue; maxY = double.MinValue;
            foreach (PointDouble2D[] part in shape.Parts)
            {
                foreach (PointDouble2D p in part)
                {
                    minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                    minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
                }
            }
        }

        private static double SignedArea(PointDouble2D[] ring)
        {
            double area = 0;
            for (int i = 0; i < ring.Length; i++)
            {
                PointDouble2D p = ring[i];
                PointDouble2D q = ring[(i + 1) % ring.Length];
                area += p.X * q.Y - q.X * p.Y;
            }
            return area / 2;
        }

        private static int ReadBigEndianInt32(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(4);
            if (b.Length < 4)
                throw new EndOfStreamException();
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        /// <summary>
        /// The shapes of a .shp file: null shapes stay empty; points, multipoints, polylines and polygons (also their
        /// Z and M forms) give their X, Y parts.
        /// </summary>
        private static List<Shape> ReadShapes(string fileName, out int fileShapeType)
        {
            List<Shape> shapes = new List<Shape>();
            using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
            {
                if (ReadBigEndianInt32(reader) != 9994)
                    throw new InvalidDataException();
                reader.BaseStream.Position = 32;
                fileShapeType = reader.ReadInt32();
                reader.BaseStream.Position = 100;
                long length = reader.BaseStream.Length;
                while (reader.BaseStream.Position + 8 <= length)
                {
                    ReadBigEndianInt32(reader);
                    long contentLength = ReadBigEndianInt32(reader) * 2L;
                    long next = reader.BaseStream.Position + contentLength;
                    Shape shape = new Shape();
                    shape.Type = reader.ReadInt32();
                    switch (shape.Type % 10)
                    {
                        case 1:
                            shape.Parts.Add(new[] { new PointDouble2D(reader.ReadDouble(), reader.ReadDouble()) });
                            break;
                        case 8:
                            {
                                reader.BaseStream.Position += 32;
                                int count = reader.ReadInt32();
                                PointDouble2D[] points = new PointDouble2D[count];
                                for (int i = 0; i < count; i++)
                                    points[i] = new PointDouble2D(reader.ReadDouble(), reader.ReadDouble());
                                shape.Parts.Add(points);
                                break;
                            }
                        case 3:
                        case 5:
                            {
                                reader.BaseStream.Position += 32;
                                int partCount = reader.ReadInt32();
                                int pointCount = reader.ReadInt32();
                                if (partCount < 0 || pointCount < 0 || (partCount + pointCount * 4L) * 4 > contentLength)
                                    throw new InvalidDataException();
                                int[] starts = new int[partCount];
                                for (int i = 0; i < partCount; i++)
                                    starts[i] = reader.ReadInt32();
                                PointDouble2D[] points = new PointDouble2D[pointCount];
                                for (int i = 0; i < pointCount; i++)
                                    points[i] = new PointDouble2D(reader.ReadDouble(), reader.ReadDouble());
                                for (int i = 0; i < partCount; i++)
                                {
                                    int start = starts[i];
                                    int end = i + 1 < partCount ? starts[i + 1] : pointCount;
                                    if (start < 0 || end > pointCount || end <= start)
                                        continue;
                                    PointDouble2D[] part = new PointDouble2D[end - start];
                                    Array.Copy(points, start, part, 0, part.Length);
                                    shape.Parts.Add(part);
                                }
                                break;
                            }
                    }
                    shapes.Add(shape);
                    reader.BaseStream.Position = next;
                }
            }
            return shapes;
        }

        /// <summary>The attributes of each shape from the dBASE file beside the shape file (when there is one).</summary>
        private static void ReadAttributes(string dbfFileName, List<Shape> shapes)
        {
            if (!File.Exists(dbfFileName))
                return;
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(dbfFileName)))
                {
                    Encoding encoding = Encoding.GetEncoding(28591);
                    reader.BaseStream.Position = 4;
                    int recordCount = reader.ReadInt32();
                    int headerLength = reader.ReadInt16();
                    int recordLength = reader.ReadInt16();
                    List<string> names = new List<string>();
                    List<int> widths = new List<int>();
                    reader.BaseStream.Position = 32;
                    while (reader.BaseStream.Position + 32 <= headerLength)
                    {
                        byte[] field = reader.ReadBytes(32);
                        if (field[0] == 0x0D)
                            break;
                        names.Add(encoding.GetString(field, 0, 11).TrimEnd('\0', ' '));
                        widths.Add(field[16]);
                    }
                    for (int r = 0; r < recordCount && r < shapes.Count; r++)
                    {
                        reader.BaseStream.Position = headerLength + (long)r * recordLength + 1;
                        for (int f = 0; f < names.Count; f++)
                        {
                            string value = encoding.GetString(reader.ReadBytes(widths[f])).Trim();
                            shapes[r].Values[names[f]] = value;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Items without attributes are kept.
            }
        }

        #endregion
    }
}
