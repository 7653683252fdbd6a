using System;
using System.Data;

namespace EvtaTix.Ascent.Common.Database
{
    /// <summary>
    /// Reads columns by name from a data reader; a database NULL reads as an empty string or an
    /// empty Guid instead of throwing.
    /// </summary>
    public class SafeDataReader
    {
        private readonly IDataReader _reader;

        public SafeDataReader(IDataReader reader)
        {
            _reader = reader;
        }

        public object this[string name] => _reader[name];

        public bool Read()
        {
            return _reader.Read();
        }

        public bool NextResult()
        {
            return _reader.NextResult();
        }

        public string GetString(string name)
        {
            int ordinal = _reader.GetOrdinal(name);
            return _reader.IsDBNull(ordinal) ? string.Empty : _reader.GetString(ordinal);
        }

        public Guid GetGuid(string name)
        {
            int ordinal = _reader.GetOrdinal(name);
            return _reader.IsDBNull(ordinal) ? Guid.Empty : _reader.GetGuid(ordinal);
        }
    }
}
