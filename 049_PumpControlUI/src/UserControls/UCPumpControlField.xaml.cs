/*
 * A WPF user control that operates one pump device: the constructor fills the group list and makes
 * the device the binding context, and every button handler builds a CommandModel and hands it to
 * the device's DeviceCommands.SendCommand. Hold-style buttons send a Set command when pressed and
 * a Clear command when released, while click buttons send a single command carrying a gear number,
 * a speed step or a setpoint. The overpressure button first asks for a value in an
 * InputValueWindow and caps it at the multi-pump limit when one exists. The detail buttons open
 * modeless DetailsWindow instances owned by the surrounding window, and all handlers share the
 * readonly device field.
 */
using System.Windows;
using System.Windows.Controls;
using PumpControl;
using static PumpControl.Commands.DeviceCommands;
using PumpControl_UI.Views;


namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Interaction logic for UCPumpControlField.xaml
    /// </summary>
    public partial class UCPumpControlField : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Five choices for the group combo box, the last being "-"; the array is static and
        /// public, so every instance of this control shows the same array.
        /// </summary>
        public static string[] GROUPS = { "A", "B", "C", "D", "-" };
        /// <summary>
        /// The device that every handler sends commands to; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        readonly Device device;
        public UCPumpControlField(PumpControl.Device device)
        {
            this.device = device;

            // Named elements such as cbGroup are created in InitializeComponent, so they can be
            // used only after this call.
            InitializeComponent();

            // The selected string is written straight into the device settings by
            // cbGroup_SelectionChanged.
            cbGroup.ItemsSource = GROUPS;

            // Bindings in the XAML resolve against the device, so displayed values follow the
            // device's own properties.
            DataContext = device;
        }

        private void cbGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection becomes the device's group, which the control bars read.
            device.DeviceSettings.Group = (string)cbGroup.SelectedItem;
        }

        /// <summary>
        /// Press sends TakeControl with Set and release sends Clear, so control is asserted only
        /// while the button is held.
        /// </summary>
        private void BtnPower_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.TakeControl, CommandModes.Set));
        }

        private void BtnPower_Released(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.TakeControl, CommandModes.Clear));
        }

        /// <summary>
        /// Buttons 1 to 9 each send SetGear with their own number, cast to short so that the
        /// payload is a short rather than an int.
        /// </summary>
        private void BtnGear1_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)1));

        }

        private void BtnGear2_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)2));

        }

        private void BtnGear3_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)3));

        }

        private void BtnGear4_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)4));

        }

        private void BtnGear5_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)5));

        }

        private void BtnGear6_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)6));

        }

        private void BtnGear7_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)7));

        }

        private void BtnGear8_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)8));

        }

        private void BtnGear9_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)9));

        }

        /// <summary>
        /// GearDown and GearUp carry no value, so the step is relative to the current gear rather
        /// than a target gear.
        /// </summary>
        private void BtnGearDown_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.GearDown, null));

        }

        private void BtnGearUp_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.GearUp, null));

        }

        /// <summary>
        /// Brake is requested as gear -2 through the same SetGear command, outside the 1 to 9 range
        /// used by the numbered buttons.
        /// </summary>
        private void BtnGearBrake_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.SetGear, (short)-2));
        }
        private void BtnGearNeutral_Click(object sender, RoutedEventArgs e)
        {
            // Neutral is gear 0, held in a short local so that the payload has the same short type
            // as the other gear values.
            short neutral = 0;
            device?.DeviceCommands.SendCommand(
                new CommandModel(Commands.SetGear, neutral));
        }

        /// <summary>
        /// Same hold pattern as power: IstandNeutral is Set on press and Clear on release.
        /// </summary>
        private void BtnInstantNeutral_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                new CommandModel(Commands.IstandNeutral, CommandModes.Set));
        }

        private void BtnInstantNeutral_Released(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                new CommandModel(Commands.IstandNeutral, CommandModes.Clear));
        }

        /// <summary>
        /// Lock-up inhibit is toggled once per click rather than sent as a press/release pair.
        /// </summary>
        private void BtnLockupInhibit_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.LockupInhibit, CommandModes.Toggle));

        }

        /// <summary>
        /// CalHighPressure follows the hold pattern, so calibration is requested only for as long
        /// as the button is held down.
        /// </summary>
        private void BtnCalibration_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.CalHighPressure, CommandModes.Set));
        }

        private void BtnCalibration_Released(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.CalHighPressure, CommandModes.Clear));
        }

        private void BtnOverpressure_Click(object sender, RoutedEventArgs e)
        {
            InputValueWindow inputValueWindow = new();
            // The dialog opens with the current setpoint, and the command is sent only when
            // ShowWindow returns true with a value in controlMpa.
            if (inputValueWindow.ShowWindow(
                    InputValueWindow.Mode.OverpressureSetpoint,
                    device.DeviceData.OverpressureSetPoint.Value,
                    out float controlMpa))
            {
                // Without multi-pump settings there is no cap, and the entered value is sent
                // unchanged.
                if (device.MultiPumpSettings != null)
                {
                    // Only the upper bound is enforced; for example, with a limit of 50, an entry
                    // of 60 is sent as 50, and an entry of 40 is sent as 40.
                    if (controlMpa > device.MultiPumpSettings.OverpressureSetpointLimit)
                        controlMpa = device.MultiPumpSettings.OverpressureSetpointLimit;
                }
                device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.OverpressureSetPoint, controlMpa));
            }
        }

        /// <summary>
        /// ResetTotalizer follows the hold pattern, so the reset request is cleared again when the
        /// button is released.
        /// </summary>
        private void BtnResetTotal_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.ResetTotalizer, CommandModes.Set));
        }

        private void BtnResetTotal_Released(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.ResetTotalizer, CommandModes.Clear));
        }

        /// <summary>
        /// Each press sends one EngineSpeedDown command with a step of 1.0; the Down2 button sends
        /// a step of 5.0, and there are no release handlers for speed.
        /// </summary>
        private void BtnDown_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.EngineSpeedDown, 1.0f));
        }

        private void BtnDown2_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.EngineSpeedDown, 5.0f));
        }

        /// <summary>
        /// EngineSpeedUp mirrors the down buttons, with a step of 1.0 here and 5.0 on Up2.
        /// </summary>
        private void BtnUp_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.EngineSpeedUp, 1.0f));
        }

        private void BtnUp2_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.EngineSpeedUp, 5.0f));
        }

        /// <summary>
        /// StartEngine is Set on press and Clear on release, so the start request lasts only while
        /// the button is held.
        /// </summary>
        private void BtnStart_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.StartEngine, CommandModes.Set));
        }

        private void BtnStart_Released(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.StartEngine, CommandModes.Clear));
        }

        /// <summary>
        /// StopEngine uses the same press and release pairing as start.
        /// </summary>
        private void BtnStop_Pressed(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.StopEngine, CommandModes.Set));
        }

        private void BtnStop_Released(object sender, System.EventArgs e)
        {
            device?.DeviceCommands.SendCommand(
                    new CommandModel(Commands.StopEngine, CommandModes.Clear));
        }




        /// <summary>
        /// All four detail buttons open the same DetailsWindow for this device, and each click
        /// creates a new window.
        /// </summary>
        private void BtnShowEngineData_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner to the containing window keeps the details window above that window
            // and minimizes and closes it along with that window.
            DetailsWindow detailsWindow = new(device)
            {
                Owner = Window.GetWindow(this)
            };
            // Show is modeless, so several details windows can be open at once while the control
            // stays usable.
            detailsWindow.Show();
        }

        private void BtnShowTransmissionData_Click(object sender, RoutedEventArgs e)
        {
            DetailsWindow detailsWindow = new(device)
            {
                Owner = Window.GetWindow(this)
            };
            detailsWindow.Show();
        }

        private void BtnShowPumpData_Click(object sender, RoutedEventArgs e)
        {
            DetailsWindow detailsWindow = new(device)
            {
                Owner = Window.GetWindow(this)
            };
            detailsWindow.Show();
        }

        private void BtnShowHydraulicData_Click(object sender, RoutedEventArgs e)
        {
            DetailsWindow detailsWindow = new(device)
            {
                Owner = Window.GetWindow(this)
            };
            detailsWindow.Show();
        }
    }


}
