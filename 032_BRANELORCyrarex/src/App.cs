namespace BRANELOR.Cyrarex
{
    using System;
    using System.IO;
    using System.Windows;
    using BRANELOR.Cyrarex.DataModels.FileModels;

    /// <summary>
    /// The Cyrarex program: starts the main window and holds what the commands reach the shell
    /// by. Arguments: a project file (.fcproj) to open, then files to open in editors (as Cyrarex
    /// Wind passes them).
    /// </summary>
    public class App : Application
    {
        public static CyrarexMainWindow MainView { get; private set; }

        public static DocumentHost DocumentHost { get; private set; }

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DocumentHost = new DocumentHost();
            MainView = new CyrarexMainWindow();
            MainWindow = MainView;
            foreach (var argument in e.Args)
            {
                if (!File.Exists(argument))
                    continue;
                if (Path.GetExtension(argument).Equals(".fcproj", StringComparison.OrdinalIgnoreCase))
                    MainView.OpenProject(argument);
                else
                    MainView.ShowDocument(DocumentHost.Open(argument));
            }
            MainView.Show();
        }
    }
}
