using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using BRANELOR.Cyrarex.Units;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.UnitsImporter
{
    /// <summary>
    /// Imports the project directory tree of the input directory into the output directory for a
    /// unit system. A keyword file's unit system is its extension (Dimensions), so every keyword
    /// file is written with the extension of the chosen unit system, with the keyword file names it
    /// refers to changed the same way; the project file (*.fcproj) is written as
    /// [project name].fcproj with its keyword file names changed; other files are copied. Each
    /// step is reported through MessageManager (and so to the log).
    /// </summary>
    public class Importer
    {
        /// <summary>True while an import runs; the window locks its inputs meanwhile.</summary>
        public static bool Processing { get; private set; }

        /// <summary>Set by the window to stop the running import before its next file.</summary>
        public static bool CancelRequested { get; set; }

        public static bool CloseOnComplete { get; set; }

        public static bool ViewLog { get; set; }

        private readonly DirectoryHelper _input;
        private readonly DirectoryHelper _output;
        private readonly string _projectFileName;
        private readonly UnitSystem _unitSystem;
        private readonly string _guiPath;
        private readonly bool _launchGUI;
        private readonly Dispatcher _dispatcher;

        public Importer(DirectoryHelper input, DirectoryHelper output, string projectFileName, UnitSystem unitSystem, string guiPath, bool launchGUI, Window1 window, Dispatcher dispatcher)
        {
            _input = input;
            _output = output;
            _projectFileName = projectFileName;
            _unitSystem = unitSystem;
            _guiPath = guiPath;
            _launchGUI = launchGUI;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Runs the import on the calling (worker) thread, then opens the new project in the GUI,
        /// shows the log and closes the window as asked.
        /// </summary>
        public void ImportProjectDirs()
        {
            Processing = true;
            CancelRequested = false;
            _dispatcher.Invoke(new Action(Window1.SetCancelClose));

            string projectFile = null;
            try
            {
                projectFile = ImportProject(_input.FullPath, _output.FullPath, _projectFileName, _unitSystem);
            }
            catch (Exception ex)
            {
                MessageManager.Add(MessageLevel.Error, "The import failed: " + ex.Message);
            }

            Processing = false;
            _dispatcher.Invoke(new Action(Window1.SetCancelClose));

            if (projectFile != null && _launchGUI)
                Process.Start(_guiPath, "\"" + projectFile + "\"");
            if (ViewLog)
                LogManager.ViewLog();
            if (CloseOnComplete)
                _dispatcher.Invoke(new Action(Window1.InitiateClose));
        }

        /// <summary>
        /// Imports the files under inputDir into outputDir (both ending with a separator). Returns
        /// the new project file, or null when there was none or the import was cancelled.
        /// </summary>
        internal static string ImportProject(string inputDir, string outputDir, string projectFileName, UnitSystem unitSystem)
        {
            string[] keywordExtensions = Enum.GetValues(typeof(UnitSystem)).Cast<UnitSystem>().Select(Dimensions.FileExtensionFromUnitSystem).ToArray();
            string newExtension = Dimensions.FileExtensionFromUnitSystem(unitSystem);
            Regex keywordFileName = new Regex("(" + string.Join("|", keywordExtensions.Select(Regex.Escape)) + ")\\b", RegexOptions.IgnoreCase);
            string projectFile = null;

            MessageManager.Add(MessageLevel.Info, "Importing " + inputDir + " into " + outputDir + " (" + unitSystem + ")");
            foreach (string file in Directory.GetFiles(inputDir, "*", SearchOption.AllDirectories))
            {
                if (CancelRequested)
                {
                    MessageManager.Add(MessageLevel.Info, "The import was cancelled.");
                    return null;
                }

                string relative = file.Substring(inputDir.Length);
                string target = Path.Combine(outputDir, relative);
                string extension = Path.GetExtension(file);
                Directory.CreateDirectory(Path.GetDirectoryName(target));

                if (keywordExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase))
                {
                    target = Path.ChangeExtension(target, newExtension);
                    File.WriteAllText(target, keywordFileName.Replace(File.ReadAllText(file), newExtension));
                }
                else if (string.Equals(extension, ".fcproj", StringComparison.OrdinalIgnoreCase))
                {
                    target = Path.Combine(Path.GetDirectoryName(target), projectFileName + extension);
                    File.WriteAllText(target, keywordFileName.Replace(File.ReadAllText(file), newExtension));
                    projectFile = projectFile ?? target;
                }
                else
                {
                    File.Copy(file, target, true);
                }
                MessageManager.Add(MessageLevel.Info, relative + " -> " + target);
            }
            MessageManager.Add(MessageLevel.Info, "The import is complete.");
            return projectFile;
        }
    }
}
