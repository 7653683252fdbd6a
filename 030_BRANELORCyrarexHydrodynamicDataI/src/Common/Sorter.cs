using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Orders "heading, frequency, values..." rows.
    /// </summary>
    public static class Sorter
    {
        /// <summary>
        /// Sorts the rows by heading and, within a heading, by frequency; both are compared as
        /// numbers.
        /// </summary>
        public static List<string> SortRAOs(List<string> raos)
        {
            return raos.OrderBy(line => Field(line, 0)).ThenBy(line => Field(line, 1)).ToList();
        }

        private static double Field(string line, int index)
        {
            return double.Parse(line.Split(',')[index].Trim());
        }
    }
}
