using System;
using System.Windows;

namespace SampleDataBlockSeriesDemo
{
    /// <summary>
    /// Starts the demo: its control panel, MainWindow.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run(new MainWindow());
        }
    }
}
