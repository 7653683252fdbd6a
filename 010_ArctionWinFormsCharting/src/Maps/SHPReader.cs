using System.Collections.Generic;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// ShapeFileReader under the names the other build's shape file dialog (ExTable) uses (written for this build
    /// from that caller): ReadAll gives the records, each with the field names (m_aStrFields) and values
    /// (m_aStrValues).
    /// </summary>
    internal class SHPReader : ShapeFileReader
    {
        internal class Record
        {
            internal List<string> m_aStrFields;
            internal List<object> m_aStrValues;
        }

        internal List<Record> ReadAll(string shapeFilePath)
        {
            List<ShapeRecord> records = ShbReadShapeChunk(shapeFilePath);
            if (records == null)
                return null;
            List<Record> result = new List<Record>(records.Count);
            foreach (ShapeRecord record in records)
                result.Add(new Record { m_aStrFields = record.m_sbDBF, m_aStrValues = record.m_vValues });
            return result;
        }
    }
}
