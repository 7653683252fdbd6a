using PumpControl;
using PumpControl_UI.Views;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PumpControl.Models;
using static PumpControl.Commands.DeviceCommands;

namespace PumpControl_UI.UserControls
{
    public partial class UCPumpControlField2 : UserControl
    {
        /// <summary>
        /// The last entry "-" appears in both group combo boxes alongside the four named groups.
        /// </summary>
        private static readonly string[] GROUPS = new string[] { "A", "B", "C", "D", "-" };

        /// <summary>
        /// Starts at the first device. The constructor overwrites it before anything reads it.
        /// </summary>
        private int _deviceIndex = 0;

        /// <summary>
        /// pole ukazujici na mpc.Devices
        /// </summary>
        public int DeviceIndex
        {
            get => _deviceIndex;
            set
            {
                _deviceIndex = value;
                // The index must be valid for mpc.Devices, or this throws. Setting it moves both
                // the cached device and the DataContext to that entry, so every command handler
                // then targets the new device.
                SetDataContext(mpc.Devices[_deviceIndex]);
            }
        }

        /// <summary>
        /// 0 is the compact view and 1 is the extended view. Any other value shows the compact
        /// view.
        /// </summary>
        private int _viewMode = 0;

        /// <summary>
        /// 0 = mini okno
        /// 1 = rozsirene okno
        /// </summary>
        public int ViewMode
        {
            get => _viewMode;
            set
            {
                _viewMode = value;
                SetViewMode(_viewMode);
            }
        }

        private Device device;     // pripojene zarizeni        
        private readonly MultiPumpControl mpc;  // objekt pro komunikaci s CANboy
        public delegate void ShowInDetailBoxEvent(Device device);
        public event ShowInDetailBoxEvent ShowInDetailBox;

        // pokud se napise komentar z uchopenim threadu:
        // https://docs.microsoft.com/en-us/previous-versions/visualstudio/visual-studio-2010/ms741870(v=vs.100)

        private SynchronizationContext syncContext = SynchronizationContext.Current;

        public UCPumpControlField2(MultiPumpControl multiPumpControl, int deviceIndex, int viewMode,bool externalWindow)
        {
            // mpc must be assigned before DeviceIndex is set below, because the DeviceIndex setter
            // reads mpc.Devices and SetDataContext does nothing while mpc is null.
            mpc = multiPumpControl;

            InitializeComponent();

            // DeviceIndex must be set before the comm type check below, since that check reads the
            // device field that this setter fills in.
            DeviceIndex = deviceIndex;
            ViewMode = viewMode;

            if (!externalWindow)
            {
                // Only an embedded field with a GOES link or its simulator subscribes to the
                // data change event (diagnostic and DM1 flags among it). Stop() later unsubscribes
                // from whichever device is current at that moment.
                if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.GOESModbusTCP
                   || device.DeviceSettings.CommType == DeviceSettings.CommTypes.ModbusTCPSimulator)
                    // vyvolani udalosti pri zmene hodnot v promennych J1939 diagnostic message, nebo DM1 zpravy
                    device.DeviceData.PropertyChanged += this.DeviceData_diagnosticOrDM1MessagesChanged;
            }
            else
            {
                // In an external window the Details button is hidden and the device picker is
                // shown instead, so the user switches devices inside the window rather than in a
                // detail box.
                BtnShowDetails2.Visibility = Visibility.Collapsed;
                CbDevice.Visibility = Visibility.Visible;
            }
        }

        // pro aktualizaci J1939 - diagnostic message, nebo DM1 zpravy
        private void DeviceData_diagnosticOrDM1MessagesChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
        }



        /// <summary>
        /// Vola se pri zavreni okna - view,  v ramci okna s detaily--
        /// </summary>
        public  void Stop()
        {
            // odhlaseni od odberu udalosti
            device.DeviceData.PropertyChanged -= this.DeviceData_diagnosticOrDM1MessagesChanged;
        }


        /// <summary>
        /// Loaded udalost okna
        /// 
        /// zde jsou s ostatníma zdejåíma prvky (*.xaml) provedeny povinné inicializaáne operace
        /// pokud je to s odkazy na CANboy funkeznaloadmi
        ///           ---------       zde inicializace pouze zdejåího UCPumpControl             ---------
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // povinna podminka, tj. existuje mpc
            if (mpc != null){
                cbGroup.ItemsSource = GROUPS;
                cbGroup2.ItemsSource = GROUPS;
                // The picker lists only active devices, while the selected item comes from the
                // full Devices array. A device that is not active is therefore not selectable in
                // the list.
                CbDevice.ItemsSource = mpc.ActiveDevices;

                // v pripade spusteni v novem okne se nastavi Selecetd item v Combobox
                CbDevice.SelectedItem = mpc.Devices[DeviceIndex];

                // nastaveni DataContext na 'Device' z mpc.Devices
                SetDataContext(mpc.Devices[DeviceIndex]);

                // nastaveni TabulkaTab==0->mini, TabulkaTab==1->extended
                SetViewMode(ViewMode);

                // reinicializace
                CbDevice.SelectionChanged += this.CbDevice_SelectionChanged;
            }
        }


        /// <summary>
        /// Prirazeni DataContext 
        /// </summary>
        /// <param name="device"></param>
        private void SetDataContext(Device device)
        {
            // Without mpc the device field stays unset, and the handlers that use device?. send
            // nothing.
            if (mpc != null) {
                // uchovat device
                this.device = device;
                // nastaveni DataContext
                DataContext = device;
            }
        }




        private void SetViewMode(int newViewMode)
        {
            switch (newViewMode)
            {
                // Only 1 selects the extended layout. Any other value falls back to compact. The
                // widths match the layout of each tab, and 148 equals the Width set in the XAML.
                case 1:
                    // extended
                    Width = 436;
                    TCTabControl.SelectedIndex = 1;
                    break;
                default:
                    // compact
                    Width = 148;
                    TCTabControl.SelectedIndex = 0;
                    break;
            }
        }


        private void BtnResetConnectionFailsCounter_Click(object sender, RoutedEventArgs e)
        {
            // Resetting the connection calls Start on the current device, so it applies to
            // whichever device is selected at the time of the click.
            this.device.Start();
        }


        private void BtnShowInNewWindow_Click(object sender, RoutedEventArgs e)
        {
            ShowInNewWindow();
        }


        /// <summary>
        /// Zobrazeni v samostatnem okne
        /// DataContext okna je device z DevicesMPC.Devices
        /// 
        /// pokud je okno otevreno, pouze se obnovi z minimalizace
        /// </summary>
        private void ShowInNewWindow()
        {
            Window parentWindow = null;

            // There is at most one extended window per device. If one already exists, it is only
            // restored from the minimized state, and a new one is not created.
            if (!Helper.CheckIfDeviceOpenedInExtendedView(device, out parentWindow)) {
                // The new window gets the index, not the device, so it resolves the device from
                // mpc.Devices itself.
                SinglePumpControlWindow f = new SinglePumpControlWindow(this.mpc, DeviceIndex);
                f.Owner = Window.GetWindow(this); // Refernce to parent window -> _this.Owner reference parentWindow
                f.Show();
            }
            else
            {
                if (parentWindow != null)
                    if (parentWindow.WindowState == WindowState.Minimized)
                        parentWindow.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Button zobrazeni detailu 
        /// </summary>
        private void BtnShowDetails_Click(object sender, RoutedEventArgs e)
        {
            // If nothing subscribes to the event, the click has no effect.
            ShowInDetailBox?.Invoke(device);
        }


        private void CbDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // reinicializace
            if (CbDevice.SelectedIndex != -1)
            {
                Device d = CbDevice.SelectedItem as Device;
            
                // Devices are matched by reference. If nothing matches, DeviceIndex keeps its
                // previous value, but ShowInDetailBox is still raised with the selected item.
                for (int i = 0; i < mpc.Devices.Length; i++)
                {
                    if (d == mpc.Devices[i])
                    {
                        DeviceIndex = i;
                    }
                }
                
                ShowInDetailBox?.Invoke(d);
            }
        }


        /// <summary>
        /// POWER button touch down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPower_Pressed(object sender, EventArgs e)
        {
            // Send take-control command
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.TakeControl, CommandModes.Set));
             
            // kvuli CAN-BOY refreshu - neda se udelat na primo tak, ze bych nastavil do morose
            int tempSelectedIndex = CbDevice.SelectedIndex;
            // Clearing the selection and then restoring it forces the combo box to rebind.
            // SelectionChanged is attached in UserControl_Loaded, so the restore goes through
            // CbDevice_SelectionChanged. That handler reassigns DeviceIndex and raises
            // ShowInDetailBox. The -1 step is ignored by that handler.
            CbDevice.SelectedIndex = -1;
            CbDevice.SelectedIndex = tempSelectedIndex;
            CbDevice.Items.Refresh();  // v pripade, ze se nepresmeruji data na Device.Data
        }


        /// <summary>
        /// POWER button touch release event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPower_Released(object sender, EventArgs e)
        {
            // The release of the momentary press (not Clear, which hands a Dragon unit's control back)
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.TakeControl, CommandModes.Released));
        }


        private void BtnEKill_Click(object sender, RoutedEventArgs e)
        {
            // This uses the DataContext of the button that was clicked rather than the cached
            // device field. If EStop is already set, the command is sent without asking for
            // confirmation. Otherwise it is sent only when the user answers Yes.
            Device device = (sender as Button).DataContext as Device;

            // pokud neni resen EKill (Emergency Kill)
            if (device.DeviceData.EStop || MessageBox.Show($"{Environment.NewLine}" +
                    $"{Helper.TryFindTranslation("DoYouWantToProcessCommand")}: '{Helper.TryFindTranslation("E_KILL")}'?",
                Helper.TryFindTranslation("Warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == System.Windows.MessageBoxResult.Yes)
                device?.DeviceCommands.SendCommand(new CommandModel(Commands.EStop, CommandModes.Toggle));
        }

        /// <summary>
        /// Button NEUTRAL pro Inching
        /// </summary>
        private void BtnITREnable_Pressed(object sender, EventArgs e)
        {
            // Send Inching_On command
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.ITRToggle, CommandModes.Set));
        }


        /// <summary>
        /// Button NEUTRAL pro Inching
        /// </summary>
        private void BtnITREnable_Released(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.ITRToggle, CommandModes.Clear));
        }


        /// <summary>
        /// Button Gear 1
        /// </summary>
        private void BtnGear1_Click(object sender, RoutedEventArgs e)
        {
            // Gears are sent as absolute numbers from 1 to 10. Neutral is 0 and brake is -2, sent
            // through the same command.
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)1));
        }

        /// <summary>
        /// Button Gear 2
        /// </summary>
        private void BtnGear2_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)2));
        }
        /// <summary>
        /// Button Gear 3
        /// </summary>
        private void BtnGear3_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)3));
        }
        /// <summary>
        /// Button Gear 4
        /// </summary>
        private void BtnGear4_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)4));
        }
        /// <summary>
        /// Button Gear 5
        /// </summary>
        private void BtnGear5_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)5));
        }
        /// <summary>
        /// Button Gear 6
        /// </summary>
        private void BtnGear6_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)6));
        }
        /// <summary>
        /// Button Gear 7
        /// </summary>
        private void BtnGear7_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)7));
        }
        /// <summary>
        /// Button Gear 8
        /// </summary>
        private void BtnGear8_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)8));
        }
        /// <summary>
        /// Button Gear 9
        /// </summary>
        private void BtnGear9_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)9));
        }
        /// <summary>
        /// Button Gear 10
        /// </summary>
        private void BtnGear10_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)10));
        }
        /// <summary>
        /// Button Gear Down
        /// </summary>
        private void BtnGearDown_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.GearDown));
        }
        /// <summary>
        /// Button Gear Up
        /// </summary>
        private void BtnGearUp_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.GearUp));
        }
        /// <summary>
        /// Button Gear Brake
        /// </summary>
        private void BtnGearBrake_Click(object sender, RoutedEventArgs e)
        {
            // -2 selects the gear brake through the same gear-number command.
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)-2));
        }
        /// <summary>
        /// Button Gear Neutral
        /// </summary>
        private void BtnGearNeutral_Click(object sender, RoutedEventArgs e)
        {
            // 0 is sent as neutral. The short type selects the same constructor overload as the
            // numbered gears.
            short neutral = 0;
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, neutral));
        }


        /// <summary>
        /// Button Instant neutral down
        /// </summary>
        private void BtnInstantNeutral_Pressed(object sender, EventArgs e)
        {
            // Instant neutral is held: Pressed engages it, and Released, sent from the matching
            // handler, ends it.
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.IstandNeutral, CommandModes.Set));
        }

        /// <summary>
        /// Button Instant neutral up
        /// </summary>
        private void BtnInstantNeutral_Released(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.IstandNeutral, CommandModes.Clear));
        }


        private void BtnLockupInhibit_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.LockupInhibit, CommandModes.Toggle));                 
        }


        /// <summary>
        /// Calibration
        /// </summary>
        private void BtnCalibration_Click(object sender, RoutedEventArgs e)
        {
            // Calibration is sent only after a Yes answer. The 1000 passed here is the same value
            // that Reset total passes.
            if (MessageBox.Show($"{Environment.NewLine}" +
                   $"{Helper.TryFindTranslation("DoYouWantToProcessCommand")}: '{Helper.TryFindTranslation("CalibratePressureSensorRange")}'?",
                Helper.TryFindTranslation("Warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == System.Windows.MessageBoxResult.Yes)                
                device?.DeviceCommands.SendCommand(new CommandModel(Commands.CalHighPressure, CommandModes.SetAndRelease, 1000));
        }


        /// <summary>
        /// OPERSET Overpressure button
        /// </summary>
        private void BtnOverpressure_Click(object sender, RoutedEventArgs e)
        {
            InputValueWindow operSetWindow = new InputValueWindow();
          
            // The input window limits the value with the station-wide OverpressureSetpointLimit.
            // The per-device limit below may lower it further.
            if (operSetWindow.ShowWindow(InputValueWindow.Mode.OverpressureSetpoint,
                device.DeviceData.OverpressureSetPoint.Value,
                out float newOperSetPointValue,              
                mpc.Settings.OverpressureSetpointLimit))

            {
                if (device.MultiPumpSettings != null)
                {
                    // The value is clamped to the device's own limit when the device has
                    // MultiPumpSettings. For example, with a device limit of 800 and an entry of
                    // 900, 800 is sent. Without MultiPumpSettings the value from the input window
                    // is sent unchanged.
                    if (newOperSetPointValue > device.MultiPumpSettings.OverpressureSetpointLimit)
                        newOperSetPointValue = device.MultiPumpSettings.OverpressureSetpointLimit;
                }

                //Send oper set point command
                device?.DeviceCommands.SendCommand(new CommandModel(Commands.OverpressureSetPoint, newOperSetPointValue));
            }
        }

        /// <summary>
        /// Reset Total button
        /// </summary>
        private void BtnResetTotal_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show($"{Environment.NewLine}" +
                    $"{Helper.TryFindTranslation("DoYouWantToProcessCommand")}: '{Helper.TryFindTranslation("ResetTotal")}'?",
                Helper.TryFindTranslation("Warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == System.Windows.MessageBoxResult.Yes)
                device?.DeviceCommands.SendCommand(new CommandModel(Commands.ResetTotalizer, CommandModes.SetAndRelease, 1000));
        }


        /// <summary>
        /// Button Down down
        /// </summary>
        private void BtnDown_Pressed(object sender, EventArgs e)
        {
            // The single-step buttons change the setpoint by 1, and the double-step buttons by 5.
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.EngineSpeedDown, 1.0f));
        }


        /// <summary>
        /// Button Down down
        /// </summary>
        private void BtnDown2_Pressed(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.EngineSpeedDown, 5.0f));
        }


        /// <summary>
        /// Button Up down
        /// </summary>
        private void BtnUp_Pressed(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.EngineSpeedUp, 1.0f));
        }

        /// <summary>
        /// Button Up down
        /// </summary>
        private void BtnUp2_Pressed(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.EngineSpeedUp, 5.0f));
        }


        private void BtnStart_Pressed(object sender, EventArgs e)
        {
            // Start and Stop are hold-to-act. Pressed sends Set and Released sends Clear, so
            // both events must stay wired in the XAML.
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.StartEngine, CommandModes.Set));
        }

        private void BtnStart_Released(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.StartEngine, CommandModes.Clear));
        }
        private void BtnStop_Pressed(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.StopEngine, CommandModes.Set));
        }
        private void BtnStop_Released(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.StopEngine, CommandModes.Clear));
        }



        /// <summary>
        /// The links read the DM1 and diagnostic messages every second, so the button acknowledges
        /// them (clears their new-message flags) instead of requesting them.
        /// </summary>
        private void BtnDiagnostic_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.ConfirmDM1Messages));
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.ConfirmDiagnosticMessages));

            // The J1939 (GOES) and CAN (Caltatra) messages are DM1 messages here, acknowledged above;
            // the link types below and their request commands do not exist in PumpControl.
            //if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.VolvoPents
            //       || device.DeviceSettings.CommType == DeviceSettings.CommTypes.Simulator)
            //{
            //    device?.DeviceCommands.SendCommand(new CommandModel(Commands.REQ_J1939_DM));
            //}

            //if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.CanOpenPumpControllerV2
            //        || device.DeviceSettings.CommType == DeviceSettings.CommTypes.CanOpenPumpControllerV3)
            //{                           
            //    device?.DeviceCommands.SendCommand(new CommandModel(Commands.CO_REQ_DM)); 
            //}
        }


        /// <summary>
        /// All four data buttons open the same details window, and the button that was pressed is
        /// not passed on.
        /// </summary>
        private void BtnShowEngineData_Click(object sender, RoutedEventArgs e)
        {
            OpenDetailsWindow();

        }

        private void BtnShowTransmissionData_Click(object sender, RoutedEventArgs e)
        {
            OpenDetailsWindow();
        }

        private void BtnShowPumpData_Click(object sender, RoutedEventArgs e)
        {
            OpenDetailsWindow();
        }

        private void BtnShowHydraulicData_Click(object sender, RoutedEventArgs e)
        {
            OpenDetailsWindow();
        }


        /// <summary>
        /// Details window opening in Compact-Normal mode
        /// </summary>
        private void OpenDetailsWindow()
        {
            // Detail windows open only from the compact view (ViewMode 0). In the extended view
            // all four data buttons do nothing.
            if (ViewMode != 0) // pouze v Compact-Normal mode
                return;

            // The tag is the device IP with dots replaced by underscores, appended to
            // "DetailsWindow_", so each device gets its own tag string.
            string vymyslenyNazev = "DetailsWindow_" + device.DeviceSettings.IP.Replace(".", "_");   // hack - nazev pro identifikaci otevreneho okna

            // Only one details window exists, found by the fixed name "MPCDetailsWindow". It is
            // shared by all pump fields, so a second request reuses that window instead of opening
            // another.
            if (!Helper.IsWindowOpen<DetailsWindow>("MPCDetailsWindow"))
            {
                DetailsWindow detailsWindow = new DetailsWindow(this.device)
                {
                    Name = "MPCDetailsWindow",
                    Title = Helper.TryFindTranslation("DetailsWindow"),
                    Tag = vymyslenyNazev,
                    Owner = Window.GetWindow(this),   // Refernce to parent window -> _this.Owner reference parentWindow
                };
                detailsWindow.Show();
            }
            else
            {
                // When the window is reused, its DataContext is switched to this field's device so
                // that it shows the pump whose button was pressed.
                Window w = Helper.GetWindowByName("MPCDetailsWindow");

                // musi se dat device, i v pripade, ze uz je okno otevrene
                w.DataContext = this.device;

                if (w.WindowState == WindowState.Minimized)
                    w.WindowState = WindowState.Normal;
            }
        }



        private void BtnPressureTest_Click(object sender, RoutedEventArgs e)
        {
            // Index 1 of the middle panel is the pressure test page, 2 is the C-Pump page, and 0
            // is the main page.
            TCMiddleDisplay.SelectedIndex = 1;
        }


        private void BtnCPumpBack_Click(object sender, RoutedEventArgs e)
        {
            TCMiddleDisplay.SelectedIndex = 0;
        }

        private void BtnCPumpControl_Click(object sender, RoutedEventArgs e)
        {
            const string cpumpControlWindowName = "CPumpControlWindow";

            // The C-Pump window is also a single shared instance, found by name. When it is
            // reused, RefreshView gets a one-element array holding this field's device.
            if (!Helper.IsWindowOpen<CPumpControlWindow>(cpumpControlWindowName))
            {                
                CPumpControlWindow f = new CPumpControlWindow(new Device[] { this.device })
                {
                    Name = cpumpControlWindowName,
                    Owner = Window.GetWindow(this)   // Refernce to parent window -> _this.Owner reference parentWindow
                };
                f.Show();
            }
            else
            {
                Window tempWindow = Helper.GetWindowByName(cpumpControlWindowName);

                CPumpControlWindow cPumpControlWindow = tempWindow as CPumpControlWindow;
                cPumpControlWindow.RefreshView(new Device[] { this.device });

                if (tempWindow.WindowState == WindowState.Minimized)
                    tempWindow.WindowState = WindowState.Normal;
            }
        }

        private void BtnCPump_Click(object sender, RoutedEventArgs e)
        {
            TCMiddleDisplay.SelectedIndex = 2;
        }


        private void BtnPressureTestBack_Click(object sender, RoutedEventArgs e)
        {
            Device device = (sender as Button).DataContext as Device;

            // Leaving the pressure test page switches lockup inhibit off if it is active. Without
            // this, the inhibit would stay on after its buttons are hidden. The device comes from
            // the sender's DataContext.
            if (device.DeviceData.LockupInhibit)
                device?.DeviceCommands.SendCommand(new CommandModel(Commands.LockupInhibit, CommandModes.Clear));

            TCMiddleDisplay.SelectedIndex = 0;
        }

        private void BtnCPumpSpeed3_Click(object sender, RoutedEventArgs e)
        {
            // The fixed charge-pump speeds of 0, 50, 75 and 100 percent match the button labels.
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.CPumpSpeed, 100.0f));
        }

        private void BtnCPumpSpeed2_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.CPumpSpeed, 75.0f));
        }

        private void BtnCPumpSpeed1_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.CPumpSpeed, 50.0f));
        }

        private void BtnCPumpSpeed0_Click(object sender, RoutedEventArgs e)
        {          
            float propSpeed = 0.0f;
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.CPumpSpeed, propSpeed));
        }

        private void BtnCPumpUp2_Pressed(object sender, EventArgs e)
        {
            // The charge-pump steps are 1 and 5, matching the setpoint step buttons.
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.CPumpSpeedUp, 5.0f));
        }

        private void BtnCPumpUp_Pressed(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.CPumpSpeedUp, 1.0f));
        }

        private void BtnCPumpDown_Pressed(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.CPumpSpeedDown, 1.0f));
        }

        private void BtnCPumpDown2_Pressed(object sender, EventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.CPumpSpeedDown, 5.0f));
        }


        /// <summary>
        /// The key byte from the remote control is passed through unchanged.
        /// </summary>
        private void UCBJRemote_KeyPressed(object sender, byte key)
        {
            // ok, down, up, back, menu, cpu, s/s, lobrake
            // send commad to BJRemote Control
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.BJSendKey, key));            
        }

        private void UCBJRemote_CloseButtonClick(object sender)
        {
            // send commad to BJRemote Control
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.BJHideRemote));
        }

        /// <summary>
        /// Close SplicedDeviceSettings dialog - hide it
        /// </summary>      
        private void BtnSAndSSettingsClose_Click(object sender, RoutedEventArgs e)
        {
            // Close and the save buttons only send a command, and the group box stays visible
            // here.
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SAndSHideSettings));           
        }

        /// <summary>
        /// Save splicedAndSwapsSettings.TransOilOvertemperatureTrip button
        /// </summary>
        private void SAndSSaveTransOilOvertemperatureTrip_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SAndSSaveTransOilOvertemperatureTrip));           
        }

        /// <summary>
        /// Save splicedAndSwapsSettings.TransOilUnderpressureTrip button
        /// </summary>
        private void SAndSSaveTransOilUnderpressureTrip_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SAndSSaveTransOilUnderspressureTrip));
        }

        /// <summary>
        /// Save splicedAndSwapsSettings.LubeOilUnderpressureTrip button
        /// </summary>
        private void SAndSSaveLubeOilUnderpressureTrip_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SAndSSaveLubeOilUnderpressureTrip));
        }

        /// <summary>
        /// Save splicedAndSwapsSettings.SuctionUnderpressureTrip button
        /// </summary>
        private void SAndSSaveSuctionUnderpressureTrip_Click(object sender, RoutedEventArgs e)
        {
            device?.DeviceCommands.SendCommand(new CommandModel(Commands.SAndSSaveSuctionUnderpressureTrip));
        }
    }
}
