namespace BRANELOR.Cyrarex.Controls
{
    using System;
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Tools > Directory Cleanup of the Cyrarex programs: opens the DirectoryCleanup window on the
    /// folder the program gives (null while it has none: the command is disabled then).
    /// </summary>
    public class DirectoryCleanupCommand : CommandModel
    {
        private readonly Func<string> _rootPathToClean;

        public DirectoryCleanupCommand(Func<string> rootPathToClean)
        {
            this.Name = "Directory Cleanup...";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Delete2.png";
            _rootPathToClean = rootPathToClean;
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _rootPathToClean() != null;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DirectoryCleanup dlg = new DirectoryCleanup(
                _rootPathToClean(),
                Application.Current.MainWindow);
            dlg.ShowDialog();
        }
    }
}
