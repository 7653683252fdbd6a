using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.AuxiliaryDataConverter
{
    /// <summary>
    /// Normalises an addon keyword file into a profile file. The addon's points are the data lines
    /// of its *NODE keyword ("label, x, y, z"). They are moved first (auto: the first point goes to
    /// the origin; custom: shifted by the given X, Y, Z; none), then, when asked, turned about the
    /// vertical Z axis by the angle in degrees. A .sacs profile gets one SACS JOINT card per point,
    /// any other profile one "label, x, y, z" line per point.
    /// </summary>
    public static class AddonHelper
    {
        private const string NODE_KEYWORD = "*NODE";

        public static bool BuildProfile(string keywordFile, string profileFile, ProfileTranslate translateOption, Vector3D customTranslate, bool rotate, double rotateAngle)
        {
            return BuildProfileWithOffset(keywordFile, profileFile, translateOption, customTranslate.X, customTranslate.Y, customTranslate.Z, rotate, rotateAngle);
        }

        /// <summary>
        /// BuildProfile with the custom offset given as X, Y and Z (no WPF type in the signature).
        /// </summary>
        internal static bool BuildProfileWithOffset(string keywordFile, string profileFile, ProfileTranslate translateOption, double translateX, double translateY, double translateZ, bool rotate, double rotateAngle)
        {
            if (!File.Exists(keywordFile))
            {
                LogClient.Log(LogSeverity.Error, "Keyword file not found: " + keywordFile);
                return false;
            }
            if (string.IsNullOrWhiteSpace(profileFile))
            {
                LogClient.Log(LogSeverity.Error, "No profile file was given.");
                return false;
            }

            List<string> labels = new List<string>();
            List<double[]> points = new List<double[]>();
            bool inNodes = false;
            foreach (string line in File.ReadAllLines(keywordFile))
            {
                string trimmed = line.Trim();
                // Blank lines, comments ('!' or "C ") and pre-processor lines ('#') carry no data.
                if (trimmed.Length == 0 || trimmed[0] == '!' || trimmed[0] == '#' || trimmed.StartsWith("C ", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (trimmed[0] == '*' || trimmed[0] == '$')
                {
                    inNodes = trimmed.Equals(NODE_KEYWORD, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                if (!inNodes)
                    continue;

                string[] fields = trimmed.Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                double[] point = new double[3];
                if (fields.Length != 4 || !BRANELORDoubleParser.TryParse(fields[1], out point[0])
                    || !BRANELORDoubleParser.TryParse(fields[2], out point[1]) || !BRANELORDoubleParser.TryParse(fields[3], out point[2]))
                {
                    LogClient.Log(LogSeverity.Error, "Invalid node line: " + trimmed);
                    return false;
                }
                labels.Add(fields[0]);
                points.Add(point);
            }
            if (points.Count == 0)
            {
                LogClient.Log(LogSeverity.Error, "The keyword file has no " + NODE_KEYWORD + " data.");
                return false;
            }

            double[] offset = translateOption == ProfileTranslate.auto ? points[0].Select(v => -v).ToArray()
                : translateOption == ProfileTranslate.custom ? new[] { translateX, translateY, translateZ }
                : new double[3];
            double angle = rotate ? rotateAngle * Math.PI / 180.0 : 0.0;

            bool sacs = string.Equals(Path.GetExtension(profileFile), ".sacs", StringComparison.OrdinalIgnoreCase);
            List<string> output = new List<string>();
            for (int i = 0; i < points.Count; i++)
            {
                double x = points[i][0] + offset[0];
                double y = points[i][1] + offset[1];
                double z = points[i][2] + offset[2];
                double xr = x * Math.Cos(angle) - y * Math.Sin(angle);
                double yr = x * Math.Sin(angle) + y * Math.Cos(angle);

                output.Add(sacs
                    ? string.Format(CultureInfo.InvariantCulture, "JOINT {0,-4} {1,7:0.000}{2,7:0.000}{3,7:0.000}", labels[i], xr, yr, z)
                    : string.Format(CultureInfo.InvariantCulture, "{0}, {1:0.######}, {2:0.######}, {3:0.######}", labels[i], xr, yr, z));
            }
            File.WriteAllLines(profileFile, output);
            return true;
        }
    }
}
