using System.Windows;
using System.Windows.Controls;

namespace PumpControl_UI.Views
{
    /// <summary>
    /// Interaction logic for SecondaryWindow.xaml
    /// </summary>
    public partial class SecondaryWindow : Window
    {
        public SecondaryWindow()
        {
            // Loads the XAML; wpPumpControlFields and both grids stay null until this runs.
            InitializeComponent();
        }
    }
}
