/*
 * Holds revision-control description strings as internal static fields, visible only inside this
 * assembly.
 */
namespace Arction.RenderingDefinitions {
    internal static class GIT_REV_INFO {
        /// <summary>
        /// These fields are not readonly, so code in the assembly can reassign them.
        /// </summary>
        internal static string GIT_REV = "9.1.1.1-freeze-939-ge374d546e-dirty";
        internal static string GIT_COMMITDATE = "Fri Jul 16 10:20:18 2021 +0300";
        internal static string GIT_DESCRIBEALL = "heads/100_obfuscationFixes-0-ge374d546e-dirty";
        internal static string GIT_DESCRIBESHORT = "heads/100_obfuscationFixes";
    }
}
