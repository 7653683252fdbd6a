/*
 * Always-enabled command that asks for a project name and folder in the CreateProject dialog, then
 * has the project manager create the project file.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    public class NewProjectCommand : CommandModel
    {
        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var createProjDialog = new CreateProject();
            createProjDialog.Owner = Application.Current.MainWindow;
            createProjDialog.ProjectFolder = UserStateManager.GetDefaultProjectsFolder();
            createProjDialog.ProjectName = "New Project";
            // ShowDialog returns a nullable bool; only an explicit false cancels, so a null result
            // still goes on to create the project.
            if (false == createProjDialog.ShowDialog())
            {
                return;
            }
            // Extension is forced to .fwtproj: a full name of C:\P\Rotor becomes
            // C:\P\Rotor.fwtproj, and C:\P\Rotor.txt also becomes C:\P\Rotor.fwtproj.
            WindProjectManager.Instance.NewProject(Path.ChangeExtension(createProjDialog.ProjectFullName, ".fwtproj"), true);
        }
    }
}
