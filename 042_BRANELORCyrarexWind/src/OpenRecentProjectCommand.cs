/*
 * One command per recent-project entry: it opens that file, or, when the file is gone, offers to
 * drop the entry from the recent list kept by UserStateManager.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    public class OpenRecentProjectCommand : CommandModel
    {
        private string _projectFileName;

        public OpenRecentProjectCommand(string projectFileName)
        {
            _projectFileName = projectFileName;
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/CyrarexWindProjectFile.png";
            // The full path is used as the menu text.
            Name = projectFileName;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The file is checked when the command runs, not when the menu is built, so a file
            // moved or deleted in between is caught here.
            if (!File.Exists(_projectFileName))
            {
                MessageBoxResult res = MessageBox.Show(Application.Current.MainWindow,
                                                "Project file does not exist. Remove it from the list of recent projects?",
                                                "Cyrarex Wind", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

                // Yes is the default button; either answer returns without opening anything.
                if (MessageBoxResult.Yes == res)
                {
                    UserStateManager.RemoveFromRecentProjects(_projectFileName);
                }
                return;
            }
            WindProjectManager.Instance.OpenProject(_projectFileName);
        }
    }
}
