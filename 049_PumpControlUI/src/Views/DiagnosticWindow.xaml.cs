using System.Windows;
using PumpControl;

namespace PumpControl_UI.Views
{
    /// <summary>
    /// The diagnostic and DM1 messages of all units.
    /// </summary>
    public partial class DiagnosticWindow : Window
    {
        public DiagnosticWindow(MultiPumpControl multiPumpControl)
        {
            InitializeComponent();
            DataContext = multiPumpControl;
        }
    }
}
