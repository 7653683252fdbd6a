/*
 * Holds one AlarmSettings per monitored quantity plus the lockup timeout, each with a default, and
 * exposes them as lists for iteration. Alarms reads the same properties to build its alarms, and
 * only the eight named properties take part in JSON serialization.
 */
using PumpControl.Models;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace PumpControl
{
    /// <summary>
    /// All alarms with default settings.
    /// </summary>
    public class AlarmsSettings
    {
        /// <summary>
        /// JsonIgnore keeps this derived view out of the serialized JSON, so a settings file
        /// round-trips through the individual properties only.
        /// </summary>
        [JsonIgnore]
        public List<AlarmSettings> List
        {
            // Builds a new list on each access, so the order shown is fixed and adding to the
            // returned list does not change the settings.
            get
            {
                List<AlarmSettings> list = new();
                list.Add(EngineOilPressure);
                list.Add(EngineCoolantTemperature);
                list.Add(TransmissionOilTemperature);
                list.Add(PEOilPressure);
                list.Add(PEOilTemperature);
                list.Add(HydraulicOilTemperature);
                list.Add(BatteryVoltage);
                list.Add(LockupTimeout);

                return list;
            }
        }

        /// <summary>
        /// Filters the same fixed order down to entries whose IsSettable is true.
        /// </summary>
        [JsonIgnore]
        public List<AlarmSettings> SettingsList => List.Where(x => x.IsSettable).ToList();


        public AlarmSettings EngineOilPressure { get; set; } = new("EngineOilPressure", "605#0", "606#0", "", true);
        public AlarmSettings EngineCoolantTemperature { get; set; } = new("EngineCoolantTemperature", "605#4", "606#4", "", true);
        public AlarmSettings TransmissionOilTemperature { get; set; } = new("TransmissionOilTemperature", "613#1", "614#1", "", true);
        public AlarmSettings PEOilPressure { get; set; } = new("PEOilPressure", "621#0", "622#0", "", true);
        public AlarmSettings PEOilTemperature { get; set; } = new("PEOilTemperature", "621#1", "622#1", "", true);
        public AlarmSettings HydraulicOilTemperature { get; set; } = new("HydraulicOilTemperature", "629#5", "630#5", "", true);
        public AlarmSettings BatteryVoltage { get; set; } = new("BatteryVoltage", "605#12", "606#12", "", true);
        /// <summary>
        /// The only entry with empty first and second codes, a non-empty third code and a false
        /// last argument.
        /// </summary>
        public AlarmSettings LockupTimeout { get; set; } = new("LockupTimeout", "", "", "640#0", false);
    }
}
