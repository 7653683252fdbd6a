namespace BRANELOR.Cyrarex.RKSolver
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BRANELOR.Cyrarex.Core;

    /// <summary>
    /// Reads the finite-element set data of keywords: geometric sets (Set, Type F = flexible,
    /// R = rigid elastic, P = rigid plastic, and the properties of that type by name), internal
    /// fluid sets (Set, Density) and the ocean (WaterDepth, WaterDensity, Gravity).
    /// </summary>
    public static class FEMeshDef
    {
        public static IEnumerable<Tuple<string, GeometricInfo>> GenerateGeomSets(KeywordStorage storage)
        {
            foreach (var line in storage.GetMatchedLineList())
            {
                string set = StorageReader.Text(line, "Set");
                GeometricInfo info = ReadGeometricInfo(line);
                if (set != null && info != null) { yield return new Tuple<string, GeometricInfo>(set, info); }
            }
        }

        /// <summary>Taper sets are written like geometric sets, one line per set.</summary>
        public static IEnumerable<Tuple<string, GeometricInfo>> GenerateTaperSets(KeywordStorage storage)
        {
            return GenerateGeomSets(storage);
        }

        public static IEnumerable<Tuple<string, InternalFluidInfo>> GenerateInternalFluidSets(KeywordStorage storage)
        {
            foreach (var line in storage.GetMatchedLineList())
            {
                string set = StorageReader.Text(line, "Set");
                double? density = StorageReader.Number(line, "Density");
                if (set != null && density != null) { yield return new Tuple<string, InternalFluidInfo>(set, new InternalFluidInfo(density.Value)); }
            }
        }

        public static void GenerateOcean(KeywordStorage storage, out double waterDepth, out double waterDensity, out double gravity)
        {
            var line = storage.GetMatchedLineList().FirstOrDefault();
            waterDepth = line == null ? 0 : StorageReader.Number(line, "WaterDepth") ?? 0;
            waterDensity = line == null ? 0 : StorageReader.Number(line, "WaterDensity") ?? 0;
            gravity = line == null ? 0 : StorageReader.Number(line, "Gravity") ?? 0;
        }

        private static GeometricInfo ReadGeometricInfo(KeywordLineStorage line)
        {
            GeometricInfo info;
            switch ((StorageReader.Text(line, "Type") ?? string.Empty).ToUpperInvariant())
            {
                case "F": info = new FlexibleGeometricInfo(); break;
                case "R": info = new RigidElasticGeometricInfo(); break;
                case "P": info = new RigidPlasticGeometricInfo(); break;
                default: return null;
            }
            foreach (var property in info.GetType().GetProperties().Where(p => p.CanWrite))
            {
                if (property.PropertyType == typeof(double)) { property.SetValue(info, StorageReader.Number(line, property.Name) ?? 0); }
                else if (property.PropertyType == typeof(string)) { property.SetValue(info, StorageReader.Text(line, property.Name)); }
                else if (property.PropertyType == typeof(bool))
                {
                    string flag = StorageReader.Text(line, property.Name);
                    property.SetValue(info, flag != null && (flag.Equals("true", StringComparison.OrdinalIgnoreCase) || flag == "1"));
                }
            }
            return info;
        }
    }
}
