// Stand-in: the licence this product reads (the licence file, its format and its signature check)
// is not part of the source. These classes answer as an installation without a licence does: a
// demo, no modules, no analysis processes granted, no licence number. Nothing here lets a check pass.
using System;

namespace BRANELOR.Cyrarex.Licensing
{
    public static class Licensing
    {
        /// <summary>
        /// A demo version; without a licence every installation is one.
        /// </summary>
        public static bool IsDemo
        {
            get { return true; }
        }

        /// <summary>
        /// A licence of the maker's own company (every module): not without a licence.
        /// </summary>
        public static bool IsBRANELORNordaraOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Analysis processes the licence grants: none without a licence.
        /// </summary>
        public static int MaxProcsToRunFromLicence()
        {
            return 0;
        }

        public static int GetNumberOfLogicalProcessors()
        {
            return Environment.ProcessorCount;
        }
    }

    /// <summary>
    /// The licence file's contents: with no licence present, no module and no number.
    /// </summary>
    public static class LicenceFile
    {
        /// <summary>
        /// The licence holds the Cyrarex Wind module.
        /// </summary>
        public static bool IsWind
        {
            get { return false; }
        }

        public static string LicenceNumberString
        {
            get { return string.Empty; }
        }
    }
}
