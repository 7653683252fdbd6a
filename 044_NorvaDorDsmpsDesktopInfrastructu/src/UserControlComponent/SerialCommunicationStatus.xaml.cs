/*
 * Code-behind for a status user control; it only loads its markup and holds no state, properties
 * or handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    /// <summary>
    /// Logique d'interaction pour SerialCommunicationStatus.xaml
    /// </summary>
    public partial class SerialCommunicationStatus : UserControl
    {
        public SerialCommunicationStatus()
        {
            InitializeComponent();
        }
    }
}
