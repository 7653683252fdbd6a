/*
 * Opens a modal directory cleanup dialog rooted either at the project folder or at the folder
 * picked in the file view. The command is only available once the project manager is initialized.
 */
namespace BRANELOR.Cyrarex
{
    using BRANELOR.Cyrarex.DataModels.FileModels;
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using System.Windows;
    using System.Windows.Input;

    public class DirectoryCleanupCommand : CommandModel
    {
        #region Constructors

        public DirectoryCleanupCommand()
        {
            this.Name = "Directory Cleanup...";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Delete2.png";
        }

        #endregion

        #region Methods

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ProjectManager.IsInitialized;
            // Marking the query handled stops the routed can-execute event here.
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string rootPathToClean;
            // The file view's selection only counts while that view is visible. Otherwise, or when
            // nothing is selected, the whole project root is cleaned.
            if (!App.MainView.FileView.IsVisible || App.MainView.FileView.SelectedItem == null)
            {
                rootPathToClean = ProjectManager.RootFolder;
            }
            else
            {
                // A selected directory is used as the root; a selected file contributes the folder
                // that contains it.
                if (App.MainView.FileView.SelectedItem.DataModel.IsDirectory)
                    rootPathToClean = App.MainView.FileView.SelectedItem.DataModel.FullName;
                else
                    rootPathToClean = App.MainView.FileView.SelectedItem.DataModel.Folder;
            }

            DirectoryCleanup dlg = new DirectoryCleanup(
                rootPathToClean, 
                Application.Current.MainWindow);
            dlg.ShowDialog();
        }

        #endregion
    }
}
