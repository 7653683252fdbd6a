/*
 * Opens a fixed path in Windows Explorer: a folder is opened directly, and a file is shown
 * selected in its containing folder. The path is first classified and checked, with a message box
 * for a missing or inaccessible path, and only then is Explorer started. Failures at either stage
 * are reported to the user rather than thrown.
 */
namespace BRANELOR.Cyrarex
{
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;

    public class OpenInWindowsExplorerCommand : CommandModel
    {
        #region Life Cycle
        /// <summary>
        /// The path is stored once per command instance; the name and icon have defaults for the
        /// common menu entry.
        /// </summary>
        public OpenInWindowsExplorerCommand(string pathToOpen, string name = "Open in Windows Explorer", string icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/OpenFolder.png")
        {
            _pathToOpen = pathToOpen;

            Name = name;
            IconSource = icon;
        }
        #endregion

        #region CommanModel
        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            bool isDir = false;

            try
            {
                // For a path that does not exist this call throws, so missing paths usually end in
                // the "Cannot access" message below rather than in the existence checks.
                var attributes = File.GetAttributes(_pathToOpen);
                isDir = (attributes & FileAttributes.Directory) != 0;

                // These checks run after the attributes were read, so they cover an entry that
                // vanished between the two calls.
                if (isDir && !System.IO.Directory.Exists(_pathToOpen))
                {
                    MessageBox.Show(
                        Application.Current.MainWindow,
                        String.Format("Cannot find specified folder:{1}{0}", _pathToOpen, Environment.NewLine),
                        "Cyrarex",
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);

                    return;
                }
                else if (!isDir && !System.IO.File.Exists(_pathToOpen))
                {
                    MessageBox.Show(
                        Application.Current.MainWindow,
                        String.Format("Cannot find specified file:{1}{0}", _pathToOpen, Environment.NewLine),
                        "Cyrarex",
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);

                    return;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(
                    Application.Current.MainWindow,
                    String.Format("Cannot access specified path.{1}{0}", ex.Message, Environment.NewLine),
                    "Cyrarex",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);

                return;
            }

            try
            {
                ProcessStartInfo argumentsInfo = new ProcessStartInfo();
                string arguments = "";
                // Explorer's /select, switch opens the parent folder with the file highlighted; a
                // folder needs no switch. Example: the file C:\data\run.txt gives the arguments
                // /select,"C:\data\run.txt".
                arguments =  isDir? "": "/select,";
                Process folderOpener = new Process();

                argumentsInfo.CreateNoWindow = true;
                argumentsInfo.UseShellExecute = false;
                argumentsInfo.FileName = "Explorer.exe";
                // Quoting keeps a path that contains spaces as a single argument.
                argumentsInfo.Arguments = arguments + "\"" + _pathToOpen + "\"";
                
                folderOpener.StartInfo = argumentsInfo;
                folderOpener.Start();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(
                    Application.Current.MainWindow,
                    String.Format("Cannot open specified path in Windows Explorer:{2}{0}{2}{1}", _pathToOpen, ex.Message, Environment.NewLine),
                    "Cyrarex",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }
        #endregion

        #region Fields

        private string _pathToOpen;
        #endregion
    }
}
