using System;
using System.IO;

using BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.ORCAWAVE;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Properties;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter
{
    /// <summary>
    /// Start of HydrodynamicDataImporter.exe. The importer's window is not part of the source, so
    /// the converter type, the input file and the output folder come from the command line, else
    /// from the settings:
    /// HydrodynamicDataImporter.exe [AQWA|NEMOH|ORCAWAVE|WAMIT] [input file] [output folder]
    /// </summary>
    static class Program
    {
        internal static int Main(string[] args)
        {
            Settings settings = Settings.Default;
            string converterType = args.Length > 0 ? args[0] : settings.ConverterType;
            string inputPath = args.Length > 1 ? args[1] : settings.InputPath;
            string outputFolder = args.Length > 2 ? args[2] : settings.OutputFolder;
            // An empty folder is the current one, not the root.
            outputFolder = (outputFolder.Length == 0 ? "." : outputFolder.TrimEnd('/', '\\')) + Path.DirectorySeparatorChar;

            // The readers only report a missing file and leave their data empty.
            if (!File.Exists(inputPath))
            {
                ErrorHandler.LogError("The input file '" + inputPath + "' does not exist.");
                return 1;
            }

            try
            {
                Directory.CreateDirectory(outputFolder);

                switch (converterType.ToUpperInvariant())
                {
                    case "AQWA":
                        new AQWADataWriter(new AQWAFile(inputPath), outputFolder);
                        break;
                    case "NEMOH":
                        new NEMOHDataWriter(new NEMOHFile(inputPath), outputFolder);
                        break;
                    case "ORCAWAVE":
                        new ORCAWAVEDataWriter(new ORCAWAVEDataReader(inputPath), outputFolder).WriteAllFiles();
                        break;
                    case "WAMIT":
                        // WAMIT results are non-dimensional and give no water density.
                        WAMITFile wamitFile = new WAMITFile(inputPath);
                        wamitFile.waterdensity = settings.WaterDensity;
                        new WAMITDataWriter(new WAMITDataConverter().WamitDataConverter(wamitFile), outputFolder, settings.ExcitationForces == "Haskind");
                        break;
                    default:
                        ErrorHandler.LogError("Unknown converter type '" + converterType + "': use AQWA, NEMOH, ORCAWAVE or WAMIT.");
                        return 1;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError("The import stopped: " + ex.Message);
                return 1;
            }
            return 0;
        }
    }
}
