using System;
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// RAO output file: one "heading, frequency, values..." row per line.
    /// </summary>
    public class FROutputFiles : OutputFile
    {
        private List<string> _rows = new List<string>();

        public FROutputFiles()
        {
        }

        public FROutputFiles(List<string> rows)
        {
            _rows = rows;
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, _rows) + Environment.NewLine;
        }
    }
}
