using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NLog;

namespace PumpControl.Comm.GoesModbus
{
    /// <summary>
    /// Measurement units by the code a controller reports in its units block, read from the
    /// UTF-16 table Units/Units.txt: header "ID;Unit;language...", rows "code;unit;text...". Unit
    /// is the canonical name, the language columns the texts shown.
    /// </summary>
    public class GoesMessUnits
    {
        private const string UNITS_FILEPATH = "Units/Units.txt";
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private List<string> languages = new List<string>();
        private readonly List<string[]> rows = new List<string[]>();

        /// <summary>
        /// Positions in the 32-register units block; each position holds the unit code of a group
        /// of channels.
        /// </summary>
        public enum UnitIndexes
        {
            UNIT01, UNIT02, UNIT03, UNIT04, UNIT05, UNIT06, UNIT07, UNIT08,
            UNIT09, UNIT10, UNIT11, UNIT12, UNIT13, UNIT14, UNIT15, UNIT16,
            UNIT17, UNIT18, UNIT19, UNIT20, UNIT21, UNIT22, UNIT23, UNIT24,
            UNIT25, UNIT26, UNIT27, UNIT28, UNIT29, UNIT30, UNIT31, UNIT32
        }

        public GoesMessUnits()
        {
            try
            {
                var lines = File.ReadAllLines(UNITS_FILEPATH, Encoding.Unicode);
                for (int i = 0; i < lines.Length; i++)
                {
                    var items = lines[i].Split(';');
                    if (i == 0)
                        languages = items.Skip(2).ToList();
                    else if (items.Length >= 2)
                        rows.Add(items);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Read units from file error. ");
            }
        }

        /// <summary>
        /// The canonical unit of a code; "N.A." for an unknown code.
        /// </summary>
        public string GetUnit(ushort unitCode, string language)
        {
            var row = rows.Find(x => x[0] == unitCode.ToString());
            return row != null ? row[1] : "N.A.";
        }

        public string GetUnitTranslation(ushort unitCode, string language)
        {
            var row = rows.Find(x => x[0] == unitCode.ToString());
            return row != null ? Translate(row, language) : "N.A.";
        }

        /// <summary>
        /// The text of a canonical unit in the language; a unit not in the table is returned as
        /// given.
        /// </summary>
        public string GetUnitTranslation(string unitOrigin, string language)
        {
            var row = rows.Find(x => x[1] == unitOrigin);
            return row != null ? Translate(row, language) : unitOrigin;
        }

        private string Translate(string[] row, string language)
        {
            var index = languages.FindIndex(x => x == language);
            if (index != -1 && index + 2 < row.Length && !string.IsNullOrWhiteSpace(row[index + 2]))
                return row[index + 2];
            return row[1];
        }
    }
}
