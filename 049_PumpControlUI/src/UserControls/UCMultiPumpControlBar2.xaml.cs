/*
 * Adds a WPF bar of pump controls that sends commands to the devices picked by the bound
 * MultiPumpControl. MPC is read from DataContext. When the bar loads, it restores this bar's saved
 * group from the window's settings and then listens for group changes. Button handlers build a
 * CommandModel and pass it to SendToAllSelected. That method sends only to devices that allow
 * control and that CanControlFromMPC approves for this bar and window. Hold buttons send Set on
 * press and Clear on release, and the E-kill and total-reset buttons ask for confirmation first.
 */
using PumpControl;
using static PumpControl.Commands.DeviceCommands;
using PumpControl_UI.Views;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PumpControl_UI.UserControls
{   
    public partial class UCMultiPumpControlBar2 : UserControl
    {
        /// <summary>
        /// These group strings fill the combo box. The selected string goes unchanged to
        /// SelectedGroupChanged and is matched against the saved SelectedGroup1 or SelectedGroup2.
        /// </summary>
        private static readonly string[] GROUPS = { "ABCD", "A", "B", "C", "D", "-" };

        private MultiPumpControl mpc;
        /// <summary>
        /// Caches DataContext on the first read where it is a MultiPumpControl. While DataContext
        /// is null or of another type, it returns null and tries again on the next read. Once
        /// cached, a later DataContext change is not picked up.
        /// </summary>
        public MultiPumpControl MPC {
            get {
                if (mpc == null)
                    mpc = DataContext as MultiPumpControl;
                return mpc;
            }
        }

        /// <summary>
        /// A value of 1 or 2 selects which saved group is restored on load; any other value
        /// restores none. The ID is also passed to SelectedGroupChanged and CanControlFromMPC.
        /// </summary>
        public int ControlBarID { get; set; }

        public UCMultiPumpControlBar2()
        {
            InitializeComponent();         
            CBGroup.ItemsSource = GROUPS;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Returning here skips the subscription below, so this bar never reports group
            // changes.
            if (MPC == null) return;
            if (MPC.Settings == null) return;
            if (ControlBarID == 1)
                CBGroup.SelectedItem= MPC.Settings.GetWindowSettings(Helper.GetWindowIndex(this)).SelectedGroup1;
            else if(ControlBarID == 2)
                CBGroup.SelectedItem = MPC.Settings.GetWindowSettings(Helper.GetWindowIndex(this)).SelectedGroup2;
            // The handler is attached after the restore, so the restored selection is not reported
            // back to SelectedGroupChanged.
            CBGroup.SelectionChanged += CBGroup_SelectionChanged;
        }

        private void CBGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection casts to a null string.
            MPC?.SelectedGroupChanged(ControlBarID, Helper.GetWindowIndex(this), (string)CBGroup.SelectedItem);
        }

        private void BtnCPumpControl_Click(object sender, RoutedEventArgs e)
        {
            // The window gets ActiveDevices, not the group-filtered set used by the other buttons.
            CPumpControlWindow w = new CPumpControlWindow(MPC.ActiveDevices);
            w.Owner = Window.GetWindow(this);
            w.Show();
        }

        /// <summary>
        /// Press sends Set and release sends Clear, so the pumps see how long the button is
        /// held.
        /// </summary>
        private void BtnStop_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.StopEngine, CommandModes.Set));
        }

        private void BtnStop_Released(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.StopEngine, CommandModes.Clear));
        }

        private void BtnEKill_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent unless the user answers Yes.
            MessageBoxResult r = MessageBox.Show(Helper.TryFindTranslation("AreYouSure?"), Helper.TryFindTranslation("E_KILL"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (r == MessageBoxResult.Yes)
                SendToAllSelected(new CommandModel(Commands.EStop, CommandModes.Set));
        }

        private void BtnInstantNeutral_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.IstandNeutral, CommandModes.Set));
        }

        private void BtnInstantNeutral_Released(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.IstandNeutral, CommandModes.Clear));
        }

        private void BtnResetTotal_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult r = MessageBox.Show(Helper.TryFindTranslation("AreYouSure?"), Helper.TryFindTranslation("ResetTotal"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (r == MessageBoxResult.Yes)
                SendToAllSelected(new CommandModel(Commands.ResetTotalizer, CommandModes.SetAndRelease, 1000));
        }

        private void BtnCalibration_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.CalHighPressure, CommandModes.Set));
        }

        private void BtnCalibration_Released(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.CalHighPressure, CommandModes.Clear));
        }

        private void BtnOverpressureSetpoint_Click(object sender, RoutedEventArgs e)
        {
            var w = new InputValueWindow();
            float value;
            // The dialog starts at 0 and is given the limit. The value is still capped afterwards:
            // with a limit of 300 and an entry of 350, 300 is sent.
            if (w.ShowWindow(InputValueWindow.Mode.OverpressureSetpoint, 0f, out value, MPC.Settings.OverpressureSetpointLimit)) {
                if (value > MPC.Settings.OverpressureSetpointLimit)
                    value = MPC.Settings.OverpressureSetpointLimit;
                SendToAllSelected(new CommandModel(Commands.OverpressureSetPoint, value));
            }
        }

        private void BtnGearDown_Click(object sender, RoutedEventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.GearDown));
        }

        private void BtnGearUp_Click(object sender, RoutedEventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.GearUp));
        }

        private void BtnDown_Pressed(object sender, EventArgs e)
        {
            // The Down and Up buttons step by 1; Down2 and Up2 step by 5.
            SendToAllSelected(new CommandModel(Commands.EngineSpeedDown, 1f));
        }

        private void BtnDown2_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.EngineSpeedDown, 5f));
        }

        private void BtnUp_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.EngineSpeedUp, 1f));
        }

        private void BtnUp2_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.EngineSpeedUp, 5f));
        }

        private void BtnBrake_Click(object sender, RoutedEventArgs e)
        {
            // The short cast makes the gear value a short, the same type used for neutral below.
            SendToAllSelected(new CommandModel(Commands.SetGear, (short)-2));
        }

        private void BtnNeutral_Click(object sender, RoutedEventArgs e)
        {
            short value = 0;
            SendToAllSelected(new CommandModel(Commands.SetGear, value));
        }

        private void BtnRpmSync_Click(object sender, RoutedEventArgs e)
        {
            // -1 means no speed found yet. The loop keeps the lowest positive EngineSpeedControl
            // value among controllable devices. With speeds 1500, 0 and 1200, it ends at 1200.
            float rpmValue = -1;
            foreach (Device device in MPC.Devices) {
                if (device.DeviceData.CanControl) {
                    if (device.CanControlFromMPC(ControlBarID, Helper.GetWindowIndex(this))) {
                        if (rpmValue == -1 && device.DeviceData.EngineSpeedControl.Value > 0)
                            rpmValue = device.DeviceData.EngineSpeedControl.Value;
                        if (device.DeviceData.EngineSpeedControl.Value > 0 && device.DeviceData.EngineSpeedControl.Value < rpmValue)
                            rpmValue = device.DeviceData.EngineSpeedControl.Value;
                    }
                }
            }
            // If no device has a positive speed, nothing is sent.
            if (rpmValue > 0) {
                foreach (Device device in MPC.Devices) {
                    // Devices at speed 0 are skipped, so stopped engines are not started by the
                    // sync.
                    if(device.DeviceData.EngineSpeedControl.Value > 0) {
                        if(device.DeviceData.CanControl == true) {
                            var command = new CommandModel(Commands.EngineSpeed, rpmValue);
                            if (device.CanControlFromMPC(ControlBarID, Helper.GetWindowIndex(this)))
                                device.DeviceCommands.SendCommand(command);
                        }
                    }
                        
                }
            }
        }

        /// <summary>
        /// Sends to every device that allows control, with no bar or group check by
        /// CanControlFromMPC.
        /// </summary>
        private void SendToAll(CommandModel command)
        {
            foreach(Device device in MPC.Devices) {
                if(device.DeviceData.CanControl) {
                    device?.DeviceCommands.SendCommand(command);
                }
            }
        }
        /// <summary>
        /// The window index is looked up again for each device. A device must pass both CanControl
        /// and CanControlFromMPC to receive the command.
        /// </summary>
        private void SendToAllSelected(CommandModel command)
        {
            foreach (Device device in MPC.Devices) {
                if (device.DeviceData.CanControl) {
                    if(device.CanControlFromMPC(ControlBarID, Helper.GetWindowIndex(this)))
                        device.DeviceCommands.SendCommand(command);
                }
            }
        }
    }
}
