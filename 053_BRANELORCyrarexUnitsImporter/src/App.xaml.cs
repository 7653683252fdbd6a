using System.Windows;

namespace BRANELOR.Cyrarex.UnitsImporter
{
    /// <summary>
    /// Start of the Project Importer: opens Window1, which reads the command line.
    /// </summary>
    public partial class App : Application
    {
    }
}
