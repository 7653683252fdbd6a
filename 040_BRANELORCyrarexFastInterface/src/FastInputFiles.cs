/*
 * Holds one FastInputFile template per file kind, loaded once from embedded XML resources when the
 * class is first used and shared by every caller afterwards. A resource that fails to load is left
 * out of Files, so its property getter throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.FastInterface
{
    internal class FastInputFiles
    {
        private static Dictionary<string, string> fileDetails    = new Dictionary<string, string>();

        public static Dictionary<string, FastInputFile> Files     { get; set; } 

        public static FastInputFile AeroDynDriver { get { return Files["AeroDynDriver"]; } }
        public static FastInputFile AeroDynInput { get { return Files["AeroDynInput"]; } }
        public static FastInputFile AeroDynBladeInput { get { return Files["AeroDynBladeInput"]; } }


        /// <summary>
        /// Static field initialisers run before this body, so fileDetails already exists when
        /// entries are added and Load runs.
        /// </summary>
        static FastInputFiles()
        {
            Files               = new Dictionary<string, FastInputFile>();

            fileDetails.Add("AeroDynDriver", "BRANELOR.Cyrarex.FastInterface.FileSpecifications.AeroDynDriver.xml");
            fileDetails.Add("AeroDynInput", "BRANELOR.Cyrarex.FastInterface.FileSpecifications.AeroDynInput.xml");
            fileDetails.Add("AeroDynBladeInput", "BRANELOR.Cyrarex.FastInterface.FileSpecifications.AeroDynBladeInput.xml");

            Load();
        }

        private static void Load()
        {
            if (fileDetails == null)            { return; }

            foreach (var fileDetail in fileDetails)
            {
                var fastFile        = FastInputFile.Load(fileDetail.Value);

                if (fastFile != null)
                {
                    Files.Add(fileDetail.Key, fastFile);
                }
            }
        }
    }
}
