using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Cyrarex Wind: starts the main window and holds what the commands reach the shell by.
    /// </summary>
    public class App : Application
    {
        public static CyrarexWindMainWindow MainView { get; private set; }

        public static DocumentHost DocumentHost { get; private set; }

        public static Dispatcher UIDispatcher { get; private set; }

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            UIDispatcher = Dispatcher;
            DocumentHost = new DocumentHost();
            MainView = new CyrarexWindMainWindow();
            MainWindow = MainView;
            MainView.Show();
        }

        /// <summary>
        /// Shows the cursor over the whole program (null: the usual cursors again); delayed
        /// leaves the change until the work queued on the user interface is done.
        /// </summary>
        public static void SetMouseCursorOverride(Cursor cursor, bool delayed)
        {
            if (delayed)
                UIDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => Mouse.OverrideCursor = cursor));
            else
                Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// Writes a resource of the assembly (its path as in a pack URI, e.g.
        /// "Resources/file.dat") to the file, making its folder.
        /// </summary>
        public static void SaveResourceToFile(string assemblyName, string resourcePath, string fileName)
        {
            var resource = GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/{1}", assemblyName, resourcePath.Replace('\\', '/'))));
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (var input = resource.Stream)
            using (var output = File.Create(fileName))
            {
                input.CopyTo(output);
            }
        }
    }
}
