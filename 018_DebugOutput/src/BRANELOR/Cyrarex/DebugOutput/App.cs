using System.Windows;
using System.Windows.Markup;

namespace BRANELOR.Cyrarex.DebugOutput
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Left empty; App.xaml's StartupUri opens the main window at startup.
        /// </summary>
        public App()
        {
        }
    }
}
