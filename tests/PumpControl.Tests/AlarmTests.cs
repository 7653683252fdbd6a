using System.Linq;
using PumpControl.Models;
using Xunit;
using static PumpControl.Tests.TestSupport;

namespace PumpControl.Tests
{
    public class AlarmTests
    {
        [Fact]
        public void MaxAlarm_ActiveAtStartIsReported_AndKeepsItsStateInTheHysteresisBand()
        {
            var device = NewDevice(DeviceSettings.CommTypes.GOESModbusTCP);
            var settings = new MultiPumpSettings();
            settings.AlarmsSettings.EngineCoolantTemperature.MaxAlarmEnabled = true;
            settings.AlarmsSettings.EngineCoolantTemperature.MaxAlarmSetpoint = 200; // band 198..200
            var channel = device.DeviceData.EngineCoolantTemperature;
            channel.Value = 230;
            var messages = new MPCDiagnosticMessages(settings);
            new Alarms(settings.AlarmsSettings, device, messages);
            bool Reported() => messages.GetMessages("en-US").Any(x => x.Text == "Engine coolant temperature high");

            Assert.True(Reported());
            channel.Value = 199;
            Assert.True(channel.MaxAlarmActive);
            channel.Value = 150;
            Assert.False(Reported());
            channel.Value = 199;
            Assert.False(channel.MaxAlarmActive);
        }
    }
}
