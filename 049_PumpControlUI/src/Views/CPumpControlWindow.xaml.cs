using System.Windows;
using PumpControl;
using PumpControl_UI.UserControls;

namespace PumpControl_UI.Views
{
    /// <summary>
    /// C-pump speed buttons that act on every unit given.
    /// </summary>
    public partial class CPumpControlWindow : Window
    {
        public CPumpControlWindow(Device[] devices)
        {
            InitializeComponent();
            RefreshView(devices);
        }

        public void RefreshView(Device[] devices)
        {
            CcCPumpControl.Content = new UCMultiCPumpControlField(devices);
        }
    }
}
