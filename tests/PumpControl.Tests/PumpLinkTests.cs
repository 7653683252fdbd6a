using System.Linq;
using PumpControl.Models;
using PumpControllerStandIns;
using Xunit;
using static PumpControl.Commands.DeviceCommands;
using static PumpControl.Tests.TestSupport;

namespace PumpControl.Tests
{
    using Commands = PumpControl.Commands.DeviceCommands.Commands;

    /// <summary>
    /// Each pump link against its stand-in: live data into DeviceData, the operator commands
    /// acting on the stand-in, diagnostic and DM1 messages decoded with the tables.
    /// </summary>
    public class PumpLinkTests
    {
        [Fact]
        public void Goes_ReadsLiveData_DecodesMessages_RaisesAlarmPastLimit()
        {
            using (var pump = new GoesPump())
            {
                var settings = new MultiPumpSettings();
                settings.AlarmsSettings.EngineCoolantTemperature.MaxAlarmEnabled = true;
                settings.AlarmsSettings.EngineCoolantTemperature.MaxAlarmSetpoint = 200;
                var device = NewDevice(DeviceSettings.CommTypes.GOESModbusTCP, pump.Port, settings: settings);
                device.Start();
                try
                {
                    WaitFor(() => device.DeviceData.DeviceSettingsLoaded && device.DeviceData.CanControl, what: "connection");
                    Assert.Equal("GOES-1", device.DeviceData.UnitName);
                    Assert.Equal(62f, device.DeviceData.EngineOilPressure.Value);
                    Assert.Equal("psi", device.DeviceData.EngineOilPressure.Unit);
                    Assert.Equal("°F", device.DeviceData.EngineCoolantTemperature.Unit);

                    // Messages present at the first diagnostic read are not flagged new.
                    WaitFor(() => device.DeviceData.EngineMessagesArray != null, what: "first diagnostic read");
                    pump.SetDiagnosticBit(605, 0, true);
                    pump.SetDm1(700, 0, 100, 1, 2);
                    WaitFor(() => device.DeviceData.EngineDiagMessages.Count == 1 && device.DeviceData.EngineDM1MessagesNewOrChanged, what: "messages");
                    Assert.Equal("Engine oil pressure low", device.DeviceData.EngineDiagMessages[0].Text);
                    Assert.True(device.DeviceData.EngineDiagMessagesNewMessage);
                    Assert.Equal("Engine oil pressure / Data valid but below normal operational range - most severe level", device.DeviceData.EngineDM1Messages[0].Text);
                    Assert.Equal(2, device.DeviceData.EngineDM1Messages[0].OC);

                    device.DeviceCommands.SendCommand(new CommandModel(Commands.ConfirmDiagnosticMessages));
                    WaitFor(() => !device.DeviceData.EngineDiagMessagesNewMessage, what: "acknowledge");
                    Assert.Single(device.DeviceData.EngineDiagMessages);

                    Assert.Empty(device.DeviceData.MPCDiagMessages);
                    pump.SetChannel(123, 230);
                    WaitFor(() => device.DeviceData.MPCDiagMessages.Any(x => x.Text == "Engine coolant temperature high"), what: "alarm");
                    Assert.True(device.DeviceData.EngineCoolantTemperature.MaxAlarmActive);
                }
                finally
                {
                    device.Stop();
                }
            }
        }

        [Fact]
        public void Goes_OperatorCommandsActOnTheController()
        {
            using (var pump = new GoesPump())
            {
                var device = NewDevice(DeviceSettings.CommTypes.GOESModbusTCP, pump.Port);
                device.Start();
                try
                {
                    WaitFor(() => device.DeviceData.CanControl && pump.ControlTaken, what: "control");
                    var commands = device.DeviceCommands;

                    commands.SendCommand(new CommandModel(Commands.StartEngine, CommandModes.SetAndRelease, 200));
                    WaitFor(() => pump.EngineRunning && device.DeviceData.EngineIsRunning, what: "engine start");

                    commands.SendCommand(new CommandModel(Commands.EngineSpeed, 50f));
                    WaitFor(() => pump.EngineSpeed == 1400 && device.DeviceData.EngineSpeedControl.Value == 50, what: "engine speed");
                    commands.SendCommand(new CommandModel(Commands.EngineSpeedUp, 5f));
                    WaitFor(() => device.DeviceData.EngineSpeedControl.Value == 55, what: "speed up");

                    commands.SendCommand(new CommandModel(Commands.GearUp));
                    WaitFor(() => pump.Gear == 1 && device.DeviceData.GearControl == 1, what: "gear up");
                    commands.SendCommand(new CommandModel(Commands.SetGear, (short)3));
                    WaitFor(() => pump.Gear == 3, what: "set gear");
                    commands.SendCommand(new CommandModel(Commands.GearDown));
                    WaitFor(() => pump.Gear == 2, what: "gear down");

                    commands.SendCommand(new CommandModel(Commands.OverpressureSetPoint, 8000f));
                    WaitFor(() => pump.OverpressureSetpoint == 8000 && device.DeviceData.PumpOverpressureSetpoint.Value == 8000, what: "overpressure set point");

                    commands.SendCommand(new CommandModel(Commands.CPumpSpeed, 75f));
                    WaitFor(() => pump.CPumpSpeed == 75 * 30, what: "C-pump speed");

                    commands.SendCommand(new CommandModel(Commands.EStop, CommandModes.SetAndRelease, 200));
                    WaitFor(() => !pump.EngineRunning, what: "e-stop");

                    commands.SendCommand(new CommandModel(Commands.StartEngine, CommandModes.SetAndRelease, 200));
                    WaitFor(() => pump.EngineRunning, what: "second start");
                    commands.SendCommand(new CommandModel(Commands.StopEngine, CommandModes.SetAndRelease, 200));
                    WaitFor(() => !pump.EngineRunning && !device.DeviceData.EngineIsRunning, what: "engine stop");
                }
                finally
                {
                    device.Stop();
                }
            }
        }

        [Fact]
        public void Goes_PowerClickTakesControlBackAfterTheControllerDroppedIt()
        {
            using (var pump = new GoesPump())
            {
                var device = NewDevice(DeviceSettings.CommTypes.GOESModbusTCP, pump.Port);
                device.Start();
                try
                {
                    // The connect pulse of the activate bit, ended.
                    WaitFor(() => device.DeviceData.CanControl && pump.ControlTaken && !pump.ActivateBit, what: "control");
                    for (int click = 0; click < 2; click++)
                    {
                        pump.DropControl();
                        WaitFor(() => !device.DeviceData.CanControl, what: "control dropped");
                        ClickPower(device.DeviceCommands);
                        WaitFor(() => device.DeviceData.CanControl && pump.ControlTaken && !pump.ActivateBit, what: "control taken back");
                    }
                }
                finally
                {
                    device.Stop();
                }
            }
        }

        /// <summary>
        /// What the Power button of 049's pump field sends: press, then release.
        /// </summary>
        private static void ClickPower(PumpControl.Commands.DeviceCommands commands)
        {
            commands.SendCommand(new CommandModel(Commands.TakeControl, CommandModes.Set));
            commands.SendCommand(new CommandModel(Commands.TakeControl, CommandModes.Released));
        }

        [Fact]
        public void Dragon_TakesControl_ReadsData_CommandsAct_DecodesDm1()
        {
            using (var pump = new DragonPump())
            {
                var device = NewDevice(DeviceSettings.CommTypes.DragonModbusTCP, pump.Port);
                device.Start();
                try
                {
                    WaitFor(() => device.DeviceData.DeviceSettingsLoaded && device.DeviceData.EngineDM1MessagesNewOrChanged, what: "connection");
                    Assert.Equal(60f, device.DeviceData.EngineOilPressure.Value);
                    Assert.Equal(9, device.DeviceData.GearControlMax);
                    Assert.Equal("Engine coolant temperature / Data valid but above normal operational range - most severe level", device.DeviceData.EngineDM1Messages[0].Text);
                    Assert.False(device.DeviceData.CanControl);

                    // A Power click; the start behind it runs only while the connect coil stays set.
                    var commands = device.DeviceCommands;
                    ClickPower(commands);
                    WaitFor(() => pump.Connected && device.DeviceData.CanControl, what: "take control");

                    commands.SendCommand(new CommandModel(Commands.StartEngine, CommandModes.SetAndRelease, 200));
                    WaitFor(() => pump.EngineRunning && pump.Connected, what: "engine start");
                    commands.SendCommand(new CommandModel(Commands.EngineSpeed, 50f));
                    WaitFor(() => pump.SpeedRaw == 430 && device.DeviceData.EngineSpeedControl.Value == 50, what: "engine speed");
                    commands.SendCommand(new CommandModel(Commands.GearUp));
                    WaitFor(() => pump.GearRaw == 126 && device.DeviceData.GearControl == 1, what: "gear up");
                    commands.SendCommand(new CommandModel(Commands.OverpressureSetPoint, 8000f));
                    WaitFor(() => pump.OverpressureSetpoint == 8000, what: "overpressure set point");
                    commands.SendCommand(new CommandModel(Commands.LockupInhibit, CommandModes.Set));
                    WaitFor(() => pump.LockupInhibit && device.DeviceData.LockupInhibit, what: "lockup inhibit");
                    commands.SendCommand(new CommandModel(Commands.EStop, CommandModes.Set));
                    WaitFor(() => pump.EStop && !pump.EngineRunning && device.DeviceData.EStop, what: "e-stop");
                    commands.SendCommand(new CommandModel(Commands.ConfirmDM1Messages));
                    WaitFor(() => !device.DeviceData.EngineDM1MessagesNewOrChanged, what: "acknowledge");
                    device.Stop();
                    WaitFor(() => !pump.Connected, what: "control released at stop");
                }
                finally
                {
                    device.Stop();
                }
            }
        }

        [Fact]
        public void BJ_ReadsTheDisplay_SetsTheWorkingPressureLimit_KeysAct()
        {
            using (var bj = new BJController())
            {
                var device = NewDevice(DeviceSettings.CommTypes.BJSerial, portName: bj.PortName);
                device.Start();
                try
                {
                    Assert.True(device.DeviceData.Connected);
                    WaitFor(() => device.DeviceData.DeviceSettingsLoaded && device.DeviceData.PumpSuctionPressure.Value == 80, what: "display");
                    Assert.Equal(0, device.DeviceData.GearControl);
                    Assert.Equal(2, device.DeviceData.TransmissionLockup);

                    // At start the link walks the menu and types in the configured limit (500 psi).
                    WaitFor(() => bj.WorkingPressureLimit == 500 && !device.DeviceData.SetOrReadOverpressureInProgress && device.DeviceData.DisplayLine1.StartsWith("ENG"), 20000, "working-pressure limit");
                    Assert.Equal(500f, device.DeviceData.PumpOverpressureSetpoint.Value);

                    var commands = device.DeviceCommands;
                    commands.SendCommand(new CommandModel(Commands.EngineSpeedUp));
                    WaitFor(() => bj.Rpm == 600 && device.DeviceData.EngineSpeed.Value == 600 && device.DeviceData.EngineIsRunning, what: "throttle up");
                    commands.SendCommand(new CommandModel(Commands.GearUp));
                    WaitFor(() => bj.Gear == 1 && device.DeviceData.GearControl == 1 && device.DeviceData.PumpDischargePressure.Value == 1400, what: "gear up");
                    commands.SendCommand(new CommandModel(Commands.StopEngine));
                    WaitFor(() => bj.Rpm == 0 && !device.DeviceData.EngineIsRunning, what: "stop");
                }
                finally
                {
                    device.Stop();
                }
            }
        }

        [Fact]
        public void SAndS_ReadsLiveDataAndConfiguration_CommandsAct()
        {
            using (var sands = new SAndSController())
            {
                var device = NewDevice(DeviceSettings.CommTypes.SAndSSerial, portName: sands.PortName);
                device.Start();
                try
                {
                    WaitFor(() => device.DeviceData.DeviceSettingsLoaded && device.DeviceData.GearControlMax == 8 && device.DeviceData.PumpOverpressureSetpoint.Value == 9500, what: "live data and configuration");
                    Assert.Equal(62f, device.DeviceData.EngineOilPressure.Value);
                    Assert.Equal("psi", device.DeviceData.EngineOilPressure.Unit);
                    Assert.Equal(9500f, device.DeviceData.PumpOverpressureSetpoint.Value);

                    var commands = device.DeviceCommands;
                    commands.SendCommand(new CommandModel(Commands.StartEngine, CommandModes.SetAndRelease, 200));
                    WaitFor(() => sands.EngineRunning && device.DeviceData.EngineIsRunning, what: "engine start");
                    commands.SendCommand(new CommandModel(Commands.GearUp));
                    WaitFor(() => sands.Gear == 1 && device.DeviceData.GearControl == 1, what: "gear up");
                    commands.SendCommand(new CommandModel(Commands.OverpressureSetPoint, 8000f));
                    WaitFor(() => System.BitConverter.ToUInt16(sands.Block(1), 7) == 8000 && device.DeviceData.PumpOverpressureSetpoint.Value == 8000, what: "overpressure set point");
                    commands.SendCommand(new CommandModel(Commands.EStop, CommandModes.Set));
                    WaitFor(() => sands.EStop && !sands.EngineRunning && device.DeviceData.EStop, what: "e-stop");
                }
                finally
                {
                    device.Stop();
                }
            }
        }

        [Fact]
        public void Caltatra_TakesControlOnTheCanBus_ReadsData_CommandsAct()
        {
            using (var bus = new VirtualCanBus(0))
            {
                System.Environment.SetEnvironmentVariable("PCAN_VIRTUAL_BUS_PORT", bus.Port.ToString());
                using (var pump = new CaltatraPump(bus.Port, "P0001", 0x05))
                {
                    var device = NewDevice(DeviceSettings.CommTypes.CaltatraCAN, portName: "P0001");
                    device.Start();
                    try
                    {
                        WaitFor(() => device.DeviceData.CanControl && device.DeviceData.EngineDM1MessagesNewOrChanged, 20000, "control handshake");
                        Assert.Equal(3, pump.State);
                        Assert.Equal("P0001", device.DeviceData.UnitName);
                        WaitFor(() => device.DeviceData.EngineOilPressure.Value == 62, what: "live data");
                        Assert.Equal("Engine oil pressure / Data valid but below normal operational range - most severe level", device.DeviceData.EngineDM1Messages[0].Text);

                        var commands = device.DeviceCommands;
                        commands.SendCommand(new CommandModel(Commands.StartEngine, CommandModes.SetAndRelease, 300));
                        WaitFor(() => pump.EngineRunning && device.DeviceData.EngineIsRunning, what: "engine start");
                        commands.SendCommand(new CommandModel(Commands.EngineSpeed, 50f));
                        WaitFor(() => pump.Throttle == 50 && device.DeviceData.EngineSpeed.Value == 1400, what: "engine speed");
                        commands.SendCommand(new CommandModel(Commands.GearUp));
                        WaitFor(() => pump.Gear == 1, what: "gear up");
                        commands.SendCommand(new CommandModel(Commands.OverpressureSetPoint, 8000f));
                        WaitFor(() => pump.OverpressureSetpoint == 8000 && device.DeviceData.PumpOverpressureSetpoint.Value == 8000, what: "overpressure set point");
                        commands.SendCommand(new CommandModel(Commands.EStop, CommandModes.Set));
                        WaitFor(() => pump.EStop && !pump.EngineRunning, what: "e-stop");
                    }
                    finally
                    {
                        device.Stop();
                        device.HandleCAN.Stop();
                    }
                }
            }
        }

        [Fact]
        public void Can_SubscriberThatThrows_LeavesTheReceiveLoopRunning()
        {
            using (var bus = new VirtualCanBus(0))
            {
                System.Environment.SetEnvironmentVariable("PCAN_VIRTUAL_BUS_PORT", bus.Port.ToString());
                using (var pump = new CaltatraPump(bus.Port, "P0001", 0x05))
                {
                    var handleCAN = new norlenia.HandleCAN();
                    int received = 0;
                    handleCAN.MessageReceived += message => { received++; throw new System.InvalidOperationException("subscriber fault"); };
                    handleCAN.Start();
                    try
                    {
                        WaitFor(() => received >= 3, what: "frames after a subscriber fault");
                    }
                    finally
                    {
                        handleCAN.Stop();
                    }
                }
            }
        }
    }
}
