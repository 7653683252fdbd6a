using System.Windows;
using System.Windows.Controls;
using PumpControl;

namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Detail box of one unit, beside the pump fields or in a single pump window.
    /// </summary>
    public partial class UCDeviceDetails : UserControl
    {
        public UCDeviceDetails()
        {
            InitializeComponent();
        }

        public void ChangeDevice(Device device)
        {
            GdDevice.DataContext = device;
        }

        /// <summary>
        /// In a single pump window the unit name is in the window's own field, so the box drops it.
        /// </summary>
        public void SetAsExternalWindow()
        {
            TbUnitName.Visibility = Visibility.Collapsed;
        }
    }
}
