/*
 * A window that shows a single pump. The constructor places a UCPumpControlField2 for the given
 * device index into GdPumpControl and points the details panel and the tab control at that device.
 * When the field raises ShowInDetailBox, the same handler retargets Device, the details panel and
 * the tabs.
 */
using System.ComponentModel;
using System.Windows;
using PumpControl;
using PumpControl_UI.UserControls;
using static PumpControl.Commands.DeviceCommands;
using PumpControl.Models;

namespace PumpControl_UI.Views
{
    public partial class SinglePumpControlWindow : Window
    {
        public Device Device { get; set; }
        private readonly MultiPumpControl _multiPumpControl;
        private UCPumpControlField2 ucPumpControl;
        /// <summary>
        /// Read back from the control field hosted in the grid; returns 0 while the grid is missing
        /// or still empty.
        /// </summary>
        public int DeviceIndex
        {
            get
            {
                if (GdPumpControl == null) return 0;
                if (GdPumpControl.Children.Count == 0) return 0;
                UCPumpControlField2 controlFiled = GdPumpControl.Children[0] as UCPumpControlField2;
                return controlFiled.DeviceIndex;
            }
        }

        public SinglePumpControlWindow(MultiPumpControl multiPumpControl, int deviceIndex)
        {
            _multiPumpControl = multiPumpControl;
            // Must run before GdPumpControl and UCDeviceDetails are touched, since those elements
            // come from the XAML.
            InitializeComponent();

            int sizeScale = 1;
            bool stretchToSize = true;

            ucPumpControl = new UCPumpControlField2(multiPumpControl, deviceIndex, sizeScale, stretchToSize);
            ucPumpControl.ShowInDetailBox += UcPumpControl_ShowInDetailBox;
            GdPumpControl.Children.Add(ucPumpControl);

            // The details control binds to the whole MultiPumpControl; ChangeDevice then chooses
            // which device it shows.
            UCDeviceDetails.DataContext = _multiPumpControl;
            UCDeviceDetails.SetAsExternalWindow();

            this.Device = _multiPumpControl.Devices[deviceIndex];
            // Calls the handler directly so the details and tabs are filled for the starting
            // device before any event fires.
            UcPumpControl_ShowInDetailBox(_multiPumpControl.Devices[deviceIndex]);
        }

        private void UcPumpControl_ShowInDetailBox(Device device)
        {
            Device = device;
            UCDeviceDetails.ChangeDevice(device);
            TCTabControl.DataContext = device;
        }

        public void LoadWindowSizeAndPosition(WindowSettings windowSettings)
        {
            Helper.SetWindowSizeAndPosition(this, windowSettings);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // On closing, network-connected pumps were sent a stop-in-regulation command. The links
            // here run no regulation and keep control while connected, so there is none to send.
            //if (Device.DeviceSettings.CommType == DeviceSettings.CommTypes.Ethernet || Device.DeviceSettings.CommType == DeviceSettings.CommTypes.commDLL_TCP)
            //    Device.DeviceCommands.SendCommand(new CommandModel(Commands.StopInRegulation));
        }
    }
}
