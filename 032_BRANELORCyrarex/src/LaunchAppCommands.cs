/*
 * Provides four menu commands, each starting a separate executable expected to sit in the same
 * folder as the assembly containing this code. Each command builds the path from the executing
 * assembly's location plus a fixed file name and hands it to Process.Start. Any failure, such as a
 * missing executable, is swallowed, so the command then does nothing visible.
 */
namespace BRANELOR.Cyrarex
{
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows.Input;

    public class LaunchCyrarexWaveCommand : CommandModel
    {
        /// <summary>
        /// The pack URI points into the icon pack assembly, and the image must exist there as a
        /// resource for the icon to load.
        /// </summary>
        public LaunchCyrarexWaveCommand()
        {
            this.Name = "Cyrarex Wave";
            this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/LaunchCyrarexWave.png";
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The path is resolved on each run, so the executable is looked up beside the
                // running assembly rather than in the current working directory.
                Process.Start(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), 
                    "BRANELOR.Cyrarex.Wave.exe"));
            }
            catch
            {
            }
        }
    }

    public class LaunchCyrarexWindCommand : CommandModel
    {
        public LaunchCyrarexWindCommand()
        {
            this.Name = "Cyrarex Wind";
            this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/LaunchCyrarexWind.png";
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // This uses the same lookup as the other launch commands; only the file name
                // differs.
                Process.Start(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), 
                    "BRANELOR.Cyrarex.Wind.exe"));
            }
            catch
            {
            }
        }
    }

    public class LaunchHydrodynamicDataImporterCommand : CommandModel
    {
        public LaunchHydrodynamicDataImporterCommand()
        {
            this.Name = "Hydrodynamic Data Importer";
            this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/LaunchOtherCyrarexApp.png";
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A failed launch is discarded by the empty catch, so no message reaches the user.
                Process.Start(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), 
                    "HydrodynamicDataImporter.exe"));
            }
            catch
            {
            }
        }
    }

    public class LaunchWindFieldGeneratorCommand : CommandModel
    {
        public LaunchWindFieldGeneratorCommand()
        {
            this.Name = "Wind Field Generator";
            this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/LaunchWindFieldGenerator.png";
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), 
                    "WindFieldGenerator.exe"));
            }
            catch
            {
            }
        }
    }

}
