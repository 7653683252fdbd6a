using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRANELOR.Cyrarex.Units
{
    /// <summary>
    /// The keyword file extension of each unit system; a file's unit system is read from its
    /// extension. Files of other extensions (.dat, .mod, ...) are SI.
    /// </summary>
    public static class Dimensions
    {
        private static readonly Dictionary<UnitSystem, string> Extensions = new Dictionary<UnitSystem, string>
        {
            { UnitSystem.SI, ".keyxm" },
            { UnitSystem.Imperial, ".keyxi" },
            { UnitSystem.Metric, ".keyxt" },
            { UnitSystem.English, ".keyxe" },
        };

        /// <summary>
        /// The extension, with its dot, of keyword files in the unit system.
        /// </summary>
        public static string FileExtensionFromUnitSystem(UnitSystem unitSystem)
        {
            return Extensions[unitSystem];
        }

        public static UnitSystem UnitSystemFromFileName(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty);
            return Extensions.Where(e => e.Value.Equals(extension, StringComparison.OrdinalIgnoreCase))
                .Select(e => e.Key).DefaultIfEmpty(UnitSystem.SI).First();
        }
    }
}
