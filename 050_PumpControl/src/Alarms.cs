/*
 * Builds one min/max alarm per monitored channel plus a lockup alarm from the settings, and
 * forwards each alarm state change into the device's diagnostic message collection. Min and max
 * alarms are reported as errors under their own diag codes, while the lockup timeout is reported
 * as a warning. The alarms are held in a private list that nothing else reads, so this object only
 * wires them to the diagnostics.
 */
using PumpControl.Models;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using static PumpControl.Alarm;

namespace PumpControl
{
    /// <summary>
    /// Collection of all alarms for device
    /// </summary>
    public class Alarms
    {
        // reference to diag messages collection (on device)
        private MPCDiagnosticMessages MPCDiagnosticMessages { get; set; }

        // list of all alarms in app
        private List<Alarm> AlarmList = new List<Alarm>();

        /// <summary>
        /// Constructor. Creates all alarms from the given settings.
        /// </summary>
        public Alarms(AlarmsSettings settings, Device device, MPCDiagnosticMessages mpcDiagnosticMessages)
        {
            // Must be assigned before the first NewAlarm call, because NewAlarm invokes the
            // handlers that write through this collection.
            MPCDiagnosticMessages = mpcDiagnosticMessages;

            // Creating the alarm subscribes its handlers only after the constructor's first
            // evaluation, so NewAlarm reports the initial state to the diag messages itself.
            AlarmList.Add(NewAlarm(device, settings.EngineOilPressure, device.DeviceData.EngineOilPressure));
            // The flag is set only after the alarm is built, so the constructor's first evaluation
            // and the initial report from NewAlarm used the flag's earlier value.
            settings.EngineOilPressure.MinAlarmActiveWhenEngineRunning = true;
            AlarmList.Add(NewAlarm(device, settings.EngineCoolantTemperature, device.DeviceData.EngineCoolantTemperature));
            AlarmList.Add(NewAlarm(device, settings.TransmissionOilTemperature, device.DeviceData.TransmissionOilTemperature));
            AlarmList.Add(NewAlarm(device, settings.PEOilPressure, device.DeviceData.PumpPELubeOilPressure));
            settings.PEOilPressure.MinAlarmActiveWhenEngineRunning = true;
            AlarmList.Add(NewAlarm(device, settings.PEOilTemperature, device.DeviceData.PumpPELubeOilTemperature));
            AlarmList.Add(NewAlarm(device, settings.HydraulicOilTemperature, device.DeviceData.HydraulicOilTemperature));
            AlarmList.Add(NewAlarm(device, settings.BatteryVoltage, device.DeviceData.EngineBatteryVoltage));
            // The lockup alarm has no channel and is wired only to its timeout event; its min/max
            // events are not subscribed.
            AlarmList.Add(LockupAlarm(device, settings.LockupTimeout));

        }

        private Alarm LockupAlarm(Device device, AlarmSettings settings)
        {
            var alarm = new LockupAlarm(device, settings);
            // This event is raised from the lockup alarm's System.Timers.Timer callback, so the
            // handler and its Update call run on a thread-pool thread, not on the thread that
            // built the alarms.
            alarm.TimeoutAlarmStateChanged += Alarm_TimeoutAlarmStateChanged;

            return alarm;
        }

        private void Alarm_TimeoutAlarmStateChanged(object sender)
        {            
            LockupAlarm alarm = (LockupAlarm)sender;
            // Passing TimeoutAlarmActive means the same call both raises and clears the entry for
            // TimeoutAlarmCode.
            MPCDiagnosticMessages.Update(alarm.TimeoutAlarmCode, DiagMessageModel.MessageSources.System, DiagMessageModel.MessageType.Warning, alarm.TimeoutAlarmActive, "");
        }

        private Alarm NewAlarm(Device device, AlarmSettings settings, ChannelModel channel)
        {

            var alarm = new Alarm(device, settings, channel);
            alarm.MinAlarmStateChanged += Alarm_MinAlarmStateChanged;
            alarm.MaxAlarmStateChanged += Alarm_MaxAlarmStateChanged;
            Alarm_MinAlarmStateChanged(alarm);
            Alarm_MaxAlarmStateChanged(alarm);

            return alarm;
        }

        private void Alarm_MinAlarmStateChanged(object sender)
        {
            Alarm alarm = (Alarm)sender;
            // The current active flag goes in as the fourth argument, so one call covers both
            // setting and clearing the entry under MinAlarmDiagCode.
            MPCDiagnosticMessages.Update(alarm.MinAlarmDiagCode, DiagMessageModel.MessageSources.System, DiagMessageModel.MessageType.Error, alarm.MinAlarmActive, "");
        }

        private void Alarm_MaxAlarmStateChanged(object sender)
        {
            Alarm alarm = (Alarm)sender;
            MPCDiagnosticMessages.Update(alarm.MaxAlarmDiagCode, DiagMessageModel.MessageSources.System, DiagMessageModel.MessageType.Error, alarm.MaxAlarmActive, "");
        }

    }
}
