/*
 * Stores autostart and pump-data switches with the countdown and recording period; the static
 * arrays list the selectable values, which include the defaults 60 and 10.
 */
namespace PumpControl.Models;

public class DbLoggerAndCloudSettings
{
    public static int[] RecordingPeriods { get; } = new[] { 1, 3, 5, 10, 30, 60 };
    public static int[] DBAutostartDelays { get; } = new[] { 10, 30, 60, 120, 180 };

    public bool DbAutostart { get; set; }

    public bool CloudAutostart { get; set; }

    public bool LogPumpDataToDb { get; set; }

    public bool ExportPumpData { get; set; }

    public int DBAutostartCountdownTime { get; set; } = 60;

    public int PumpDataRecordingPeriod { get; set; } = 10;
}
