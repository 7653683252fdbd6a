using System.Windows;

namespace BRANELOR.Cyrarex.AuxiliaryDataConverter
{
    /// <summary>
    /// Start of the Auxiliary Data Converter: opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
