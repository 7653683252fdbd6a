using PumpControl.Models;
using PumpControllerStandIns;
using Xunit;
using static PumpControl.Commands.DeviceCommands;
using static PumpControl.Tests.TestSupport;

namespace PumpControl.Tests
{
    using Commands = PumpControl.Commands.DeviceCommands.Commands;

    public class CommandQueueTests
    {
        [Fact]
        public void FullQueueDropsCommands_SameCommandQueuedAtMostTwice_NoControlNoQueue()
        {
            var device = NewDevice(DeviceSettings.CommTypes.GOESModbusTCP, 1);
            var offered = 0;
            device.DeviceCommands.NewCommand += () => offered++;

            device.DeviceCommands.SendCommand(new CommandModel(Commands.GearUp));
            Assert.Equal(0, offered);

            device.DeviceData.Connected = true;
            device.DeviceData.IsActive = true;
            for (int i = 0; i < 3; i++)
                device.DeviceCommands.SendCommand(new CommandModel(Commands.GearUp));
            var others = new[] { Commands.GearDown, Commands.ResetTotalizer, Commands.CalHighPressure, Commands.ITRToggle, Commands.LockupInhibit, Commands.IstandNeutral, Commands.EngineSpeedUp, Commands.EngineSpeedDown, Commands.CPumpSpeedUp };
            foreach (var command in others)
                device.DeviceCommands.SendCommand(new CommandModel(command, 1f));

            Assert.Equal(12, offered);
            var taken = 0;
            while (device.DeviceCommands.GetCommandToWrite(out var command))
            {
                Assert.NotEqual(Commands.CPumpSpeedUp, command.Command);
                taken++;
            }
            Assert.Equal(10, taken);

            // The release half of a press-and-release is queued although two of the same command wait.
            device.DeviceCommands.SendCommand(new CommandModel(Commands.EStop, CommandModes.SetAndRelease, 100));
            device.DeviceCommands.SendCommand(new CommandModel(Commands.EStop, CommandModes.Set));
            WaitFor(() => offered == 15, what: "release");
            CommandModel last = null;
            while (device.DeviceCommands.GetCommandToWrite(out var command)) last = command;
            Assert.Equal(CommandModes.Clear, last.Mode);

            device.DeviceData.Connected = false;
            device.DeviceCommands.SendCommand(new CommandModel(Commands.TakeControl, CommandModes.Set));
            Assert.False(device.DeviceCommands.GetCommandToWrite(out _));
        }

        [Fact]
        public void RefusedConnection_GivesUpAfterFiveTries()
        {
            int port;
            using (var closed = new GoesPump()) port = closed.Port;
            var device = NewDevice(DeviceSettings.CommTypes.GOESModbusTCP, port);
            device.Start();
            try
            {
                WaitFor(() => device.DeviceData.ConnectingFailed, 15000, "giving up");
                Assert.False(device.DeviceData.Connected);
                Assert.Contains("Connecting/reading error", device.DeviceData.ErrorMessage);
            }
            finally
            {
                device.Stop();
            }
        }

        [Fact]
        public void StopDuringTheReconnectWait_EndsTheRetries()
        {
            int port;
            using (var closed = new GoesPump()) port = closed.Port;
            var device = NewDevice(DeviceSettings.CommTypes.GOESModbusTCP, port);
            device.Start();
            WaitFor(() => device.DeviceData.ErrorMessage?.Contains("Connecting/reading error") == true, what: "first failure");
            System.Threading.Thread.Sleep(200);
            device.Stop();
            System.Threading.Thread.Sleep(5000);
            Assert.False(device.DeviceData.ConnectingFailed);
        }
    }
}
