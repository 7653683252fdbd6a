/*
 * A bar of pump controls that turns button presses and a group choice into commands sent to the
 * devices of a shared MultiPumpControl. The constructor restores this bar's stored group for its
 * window and tints the combo box, and each selection change is passed back to the controller.
 * Pressed/Released pairs send Set and then Clear of one command to every controllable device.
 * Gear, speed, brake, neutral, setpoint and sync commands go only to devices that
 * CanControlFromMPC accepts for this bar and window. Overpressure setpoints are held under a limit
 * kept in the controller's settings.
 */
using PumpControl;
using PumpControl.Commands;
using static PumpControl.Commands.DeviceCommands;
using PumpControl_UI.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static PumpControl.Commands.DeviceCommands.CommandModel;

namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Interaction logic for UCMultiPumpControlBar.xaml
    /// </summary>
    public partial class UCMultiPumpControlBar : UserControl
    {
        /// <summary>
        /// Shared controller whose Devices are iterated by every handler and whose Settings hold
        /// the stored groups and the overpressure limit.
        /// </summary>
        private readonly MultiPumpControl mpc;
        /// <summary>
        /// Zero-based bar index; every call into the controller adds one to it.
        /// </summary>
        private readonly int controlBarID;
        /// <summary>
        /// Items for CBGroup, so SelectedItem is always one of these strings or null.
        /// </summary>
        private static readonly String[] GROUPS = new String[]{"ABCD","A","B","C","D","-"};


        /// <summary>
        /// Bar 0 restores SelectedGroup1 and gets the green background; any other ID restores
        /// SelectedGroup2 and gets blue (bars 0 and 1 are the library's control bars 1 and 2).
        /// </summary>
        public UCMultiPumpControlBar(MultiPumpControl mpc, int controlBarID)
        {
            this.mpc = mpc;
            this.controlBarID = controlBarID;
            // Must run before CBGroup is touched, since the named element is created here.
            InitializeComponent();
            CBGroup.ItemsSource = GROUPS;
            // XAML bindings on this bar resolve against the shared controller.
            DataContext = mpc;

            if (controlBarID == 0)
            {
                CBGroup.SelectedItem = mpc.Settings.GetWindowSettings(Helper.GetWindowIndex(this)).SelectedGroup1;
                var res = Application.Current.MainWindow.TryFindResource("BackgroundGreen");
                // TryFindResource gives null when the key is missing, and the combo box then keeps
                // its default background.
                if (res != null) CBGroup.Background = (Brush)res;
            }
            else
            {
                CBGroup.SelectedItem = mpc.Settings.GetWindowSettings(Helper.GetWindowIndex(this)).SelectedGroup2;
                var res = Application.Current.MainWindow.TryFindResource("BackgroundBlue");
                if (res != null) CBGroup.Background = (Brush)res;
            }
        }

        private void CBGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast to a nullable string is needed because SelectedItem is null when nothing is
            // selected.
            mpc.SelectedGroupChanged(controlBarID + 1, Helper.GetWindowIndex(this), (string?)CBGroup.SelectedItem);
        }

        private void BtnStop_Pressed(object sender, EventArgs e)
        {
            // Set on press and Clear on release keep the command asserted only while the button is
            // held. The group selection plays no part here.
            SendToAll(new CommandModel(Commands.StopEngine, CommandModes.Set));
        }
        private void BtnStop_Released(object sender, EventArgs e)
        {
            SendToAll(new CommandModel(Commands.StopEngine, CommandModes.Clear));
        }
        private void BtnInstantNeutral_Pressed(object sender, EventArgs e)
        {
            SendToAll(new CommandModel(Commands.IstandNeutral, CommandModes.Set));
        }
        private void BtnInstantNeutral_Released(object sender, EventArgs e)
        {
            SendToAll(new CommandModel(Commands.IstandNeutral, CommandModes.Clear));
        }
        private void BtnResetTotal_Pressed(object sender, EventArgs e)
        {
            SendToAll(new CommandModel(Commands.ResetTotalizer, CommandModes.Set));
        }
        private void BtnResetTotal_Released(object sender, EventArgs e)
        {
            SendToAll(new CommandModel(Commands.ResetTotalizer, CommandModes.Clear));
        }
        private void BtnCalibration_Pressed(object sender, EventArgs e)
        {
            SendToAll(new CommandModel(Commands.CalHighPressure, CommandModes.Set));
        }
        private void BtnCalibration_Released(object sender, EventArgs e)
        {
            SendToAll(new CommandModel(Commands.CalHighPressure, CommandModes.Clear));
        }
        private void BtnOverpressureSetpointMax_Click(object sender, RoutedEventArgs e)
        {
            InputValueWindow inputValueWindow = new InputValueWindow();
            // The current limit is shown as the starting value, and f is used only when the dialog
            // returns true.
            var ret = inputValueWindow.ShowWindow(InputValueWindow.Mode.OverpressureSetpointLimit, mpc.Settings.OverpressureSetpointLimit, out float f);
            if (ret)
            {
                // After storing the new limit, only setpoints above it are lowered. For example,
                // with a limit of 300 a device at 350 is sent 300 and one at 250 is left alone.
                // This covers every controllable device, not only those in this bar's group.
                mpc.Settings.OverpressureSetpointLimit = f;
                foreach (var d in mpc.Devices)
                {
                    if (d.DeviceData.CanControl)
                    {
                        if (d.DeviceData.OverpressureSetPoint.Value > f)
                            d.DeviceCommands.SendCommand(new CommandModel(Commands.OverpressureSetPoint, f));
                    }
                }
            }
        }
        private void BtnOverpressureSetpoint_Click(object sender, RoutedEventArgs e)
        {
            InputValueWindow inputValueWindow = new InputValueWindow();
            // Unlike the limit dialog, this one starts at 0.
            var ret = inputValueWindow.ShowWindow(InputValueWindow.Mode.OverpressureSetpoint, 0, out float f);
            if (ret)
            {
                // Clamps the entry to the stored limit, so entering 400 with a limit of 300 sends
                // 300.
                if (f > mpc.Settings.OverpressureSetpointLimit) f = mpc.Settings.OverpressureSetpointLimit;
                foreach (var d in mpc.Devices)
                {
                    if (d.DeviceData.CanControl)
                    {
                        if (d.CanControlFromMPC(controlBarID + 1, Helper.GetWindowIndex(this)))
                            d.DeviceCommands.SendCommand(new CommandModel(Commands.OverpressureSetPoint, f));
                    }
                }
            }
        }
        private void BtnGearDown_Click(object sender, RoutedEventArgs e)
        {
            // Gear steps carry no value, so the argument is null.
            SendToAllSelected(new CommandModel(Commands.GearDown, null));
        }
        private void BtnGearUp_Click(object sender, RoutedEventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.GearUp, null));
        }
        private void BtnDown_Pressed(object sender, EventArgs e)
        {
            // The two down buttons differ only in step size, 1.0 here and 5.0 for the second.
            SendToAllSelected(new CommandModel(Commands.EngineSpeedDown, 1.0f));
        }
        private void BtnDown2_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.EngineSpeedDown, 5.0f));
        }
        private void BtnUp_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.EngineSpeedUp, 1.0f));
        }
        private void BtnUp2_Pressed(object sender, EventArgs e)
        {
            SendToAllSelected(new CommandModel(Commands.EngineSpeedUp, 5.0f));
        }
        private void BtnBrake_Click(object sender, RoutedEventArgs e)
        {
            // Declared as short so a short, not an int, is passed to CommandModel.
            short gear = -2; // Brake
            SendToAllSelected(new CommandModel(Commands.SetGear, gear));
        }
        private void BtnNeutral_Click(object sender, RoutedEventArgs e)
        {
            short gear = 0; // Neutral
            SendToAllSelected(new CommandModel(Commands.SetGear, gear));
        }
        private void BtnRpmSync_Click(object sender, RoutedEventArgs e)
        {
            // -1 marks that no running speed has been found yet.
            float min = -1;
            foreach (var d in mpc.Devices)
            {
                if (d.DeviceData.CanControl)
                {
                    if (d.CanControlFromMPC(controlBarID + 1, Helper.GetWindowIndex(this)))
                    {
                        // The first device with a positive speed seeds min. The next check cannot
                        // lower it further for that same device, because a value is never less
                        // than itself. With speeds 0, 1200 and 900, min becomes 1200 and then 900.
                        if (min == -1 && d.DeviceData.EngineSpeedControl.Value > 0)
                            min = d.DeviceData.EngineSpeedControl.Value;
                        if (d.DeviceData.EngineSpeedControl.Value > 0 && d.DeviceData.EngineSpeedControl.Value < min)
                            min = d.DeviceData.EngineSpeedControl.Value;
                    }
                }
            }
            // If no eligible device has a positive speed, nothing is sent.
            if (min > 0)
            {
                foreach (var d in mpc.Devices)
                {
                    // Devices at speed 0 are skipped, so syncing never starts a stopped engine and
                    // only brings running ones down to the slowest.
                    if (d.DeviceData.EngineSpeedControl.Value > 0)
                    {
                        if (d.DeviceData.CanControl)
                        {
                            if (d.CanControlFromMPC(controlBarID + 1, Helper.GetWindowIndex(this)))
                                d?.DeviceCommands.SendCommand(new CommandModel(Commands.EngineSpeed, min));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sends the same command instance to each controllable device and ignores the bar's group
        /// selection.
        /// </summary>
        private void SendToAll(CommandModel command)
        {
            foreach (var d in mpc.Devices)
            {
                if (d.DeviceData.CanControl)
                {
                    d?.DeviceCommands.SendCommand(command);
                }
            }
        }
        /// <summary>
        /// A pump must be controllable and assigned to this bar (CanControlFromMPC with bar 1 for bar 0,
        /// bar 2 for bar 1).
        /// </summary>
        private void SendToAllSelected(CommandModel command)
        {
            foreach (var d in mpc.Devices)
            {
                if (d.DeviceData.CanControl)
                {
                    if (d.CanControlFromMPC(controlBarID + 1, Helper.GetWindowIndex(this)))
                        d?.DeviceCommands.SendCommand(command);
                }
            }
        }
    }
}
