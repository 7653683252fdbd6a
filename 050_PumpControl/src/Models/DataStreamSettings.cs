using System.Collections.Generic;

namespace PumpControl.Models
{
    /// <summary>
    /// Option lists for text output of data. "[sep]" in a date-time format stands for the data
    /// separator, giving separate date and time columns. Pairs are (name, value).
    /// </summary>
    public class DataStreamSettings
    {
        public static string[] DateTimeFormats { get; } = new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd[sep]HH:mm:ss", "dd.MM.yyyy HH:mm:ss", "MM/dd/yyyy HH:mm:ss" };

        public static KeyValuePair<string, string>[] DecimalSeparators { get; } = new[]
        {
            new KeyValuePair<string, string>("Dot", "."),
            new KeyValuePair<string, string>("Comma", ",")
        };

        public static KeyValuePair<string, string>[] DataSeparators { get; } = new[]
        {
            new KeyValuePair<string, string>("Semicolon", ";"),
            new KeyValuePair<string, string>("Comma", ","),
            new KeyValuePair<string, string>("Tab", "\t")
        };

        /// <summary>
        /// Decimal places; 0 means no rounding.
        /// </summary>
        public static int[] Roundings { get; } = new[] { 0, 1, 2, 3, 4, 5, 6 };
    }
}
