/*
 * Stores the CSV logger's format and retention choices, each defaulting to an entry of the option
 * lists shared with DataStreamSettings.
 */
using System.Collections.Generic;

namespace PumpControl.Models
{
    public class DataLoggerSettings
    {
        public string DateTimeFormat { get; set; } = DateTimeFormats[0];

        public string DecimalSeparator { get; set; } = DecimalSeparators[0].Value;

        public string DataSeparator { get; set; } = DataSeparators[0].Value;

        /// <summary>
        /// Index 4 requires the shared Roundings list to hold at least five entries.
        /// </summary>
        public int Rounding { get; set; } = Roundings[4];

        /// <summary>
        /// Index 2 selects 6 from DeleteFilesPeriods.
        /// </summary>
        public int DeleteFilesPeriod { get; set; } = DeleteFilesPeriods[2];

        public static string[] DateTimeFormats { get; } = DataStreamSettings.DateTimeFormats;

        public static KeyValuePair<string, string>[] DecimalSeparators { get; } = DataStreamSettings.DecimalSeparators;

        public static KeyValuePair<string, string>[] DataSeparators { get; } = DataStreamSettings.DataSeparators;

        public static int[] Roundings { get; } = DataStreamSettings.Roundings;

        public static int[] DeleteFilesPeriods { get; } = new[] { 1, 3, 6, 12 };
    }
}
