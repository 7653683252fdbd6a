using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Reads the attribute table (.dbf) that goes with a shape file, for the shape file dialog (written for this
    /// build from that caller): one record per shape, each with the table's field names (m_sbDBF) and its values
    /// (m_vValues, as text), in the encoding set in m_encoding.
    /// </summary>
    internal class ShapeFileReader
    {
        internal Encoding m_encoding = Encoding.UTF8;

        internal class ShapeRecord
        {
            internal List<string> m_sbDBF = new List<string>();
            internal List<object> m_vValues = new List<object>();
        }

        /// <summary>
        /// The records of the dBASE table beside the shape file (same name, extension .dbf); null when it can't
        /// be read.
        /// </summary>
        internal List<ShapeRecord> ShbReadShapeChunk(string shapeFilePath)
        {
            string dbfPath = Path.ChangeExtension(shapeFilePath, ".dbf");
            if (!File.Exists(dbfPath))
                return null;
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(dbfPath)))
                {
                    reader.ReadBytes(4);
                    int recordCount = reader.ReadInt32();
                    int headerLength = reader.ReadInt16();
                    int recordLength = reader.ReadInt16();
                    reader.ReadBytes(20);
                    List<string> names = new List<string>();
                    List<int> lengths = new List<int>();
                    // Field descriptors of 32 bytes follow until the 0x0D terminator.
                    while (reader.BaseStream.Position + 32 <= headerLength)
                    {
                        byte[] descriptor = reader.ReadBytes(32);
                        if (descriptor[0] == 0x0D)
                            break;
                        names.Add(Encoding.ASCII.GetString(descriptor, 0, 11).TrimEnd('\0', ' '));
                        lengths.Add(descriptor[16]);
                    }
                    reader.BaseStream.Position = headerLength;
                    List<ShapeRecord> records = new List<ShapeRecord>(recordCount);
                    for (int r = 0; r < recordCount; r++)
                    {
                        byte[] data = reader.ReadBytes(recordLength);
                        if (data.Length < recordLength)
                            break;
                        ShapeRecord record = new ShapeRecord();
                        record.m_sbDBF.AddRange(names);
                        // The first byte is the deletion flag.
                        int offset = 1;
                        for (int f = 0; f < lengths.Count; f++)
                        {
                            record.m_vValues.Add(m_encoding.GetString(data, offset, lengths[f]).Trim());
                            offset += lengths[f];
                        }
                        records.Add(record);
                    }
                    return records;
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
