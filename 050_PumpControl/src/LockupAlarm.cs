/*
 * Raises a timeout alarm once engine speed above 1000, gear feedback above zero and a lockup value
 * other than 4 or 5 hold for 50 consecutive ticks of a 100 ms timer. Any tick failing the
 * condition resets the count and clears the alarm.
 */
using PumpControl.Models;
using System.Timers;

namespace PumpControl
{
    public class LockupAlarm : Alarm
    {
        public event AlarmStateChangedEvent TimeoutAlarmStateChanged;

        const int LOCKOUT_TIMEOUT = 50;

        private readonly Device device;
        private bool _timeoutAlarmActive;

        /// <summary>
        /// Lockup timeout alarm state.
        /// </summary>     
        public bool TimeoutAlarmActive
        {
            get
            {
                return _timeoutAlarmActive;
            }
            set
            {
                if (_timeoutAlarmActive == value) return;

                _timeoutAlarmActive = value;

                TimeoutAlarmStateChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// Diag fault code for this alarm. Can be 0.
        /// </summary>
        public string TimeoutAlarmCode { get; set; }

        private System.Timers.Timer timer;
        private int timeoutCounter = LOCKOUT_TIMEOUT;


        /// <summary>
        /// Passes no channel, so the base constructor skips its initial evaluation and its
        /// value-change subscription.
        /// </summary>
        public LockupAlarm(Device device, AlarmSettings alarmSettings) : base(device, alarmSettings, null)
        {
            this.device = device;
            AlarmSettings = alarmSettings;
            TimeoutAlarmCode = alarmSettings.TimeoutAlarmErrorCode;

            timer = new System.Timers.Timer(100);
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
        }

        private void Timer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            // With the 100 ms interval and a start of 50, the counter reaches zero after about 5
            // seconds of the condition holding without a break.
            if (device.DeviceData.EngineSpeed.Value > 1000 && device.DeviceData.TransmissionCurrentGearFeedbackActual > 0
                && device.DeviceData.TransmissionLockup != 4 && device.DeviceData.TransmissionLockup != 5)
            {
                // Stops at zero instead of going negative, so the alarm stays active on every
                // later qualifying tick.
                if (timeoutCounter > 0)
                    timeoutCounter--;

                if (timeoutCounter == 0)
                    TimeoutAlarmActive = true;
                else
                    TimeoutAlarmActive = false;
            }
            else
            {
                // One failing tick restarts the full 50-tick count.
                timeoutCounter = LOCKOUT_TIMEOUT;
                TimeoutAlarmActive = false;
            }
        }
    }
}
