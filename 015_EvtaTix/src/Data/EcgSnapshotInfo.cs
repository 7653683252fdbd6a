using System;

namespace EvtaTix.Data
{
    public class EcgSnapshotInfo
    {
        /// <summary>
        /// Used as a scale factor. Set when loading from file. 
        /// </summary>
        /// <remarks>This is a kludge since we feel it's appropriate to distribute the ECG sample rate of 252 with the ecg data, but this is a stop-gap.</remarks>
        public static short EcgSampleRate { get; set; }
        public short HeartRate { get; set; }
        public int SampleIndex { get; set; }
        public EcgSnapshotType SnapshotType { get; set; }

        /// <summary>
        /// Rounds up to whole seconds. For example, index 500 at 252 Hz is 1.98 s, shown as
        /// 00:00:02. Relies on the static rate set by FromBlob. While it is 0 the quotient is not
        /// finite and FromSeconds throws.
        /// </summary>
        public string TimeDisplay => TimeSpan.FromSeconds(Math.Ceiling((double)SampleIndex / EcgSampleRate)).ToString();

        public string TypeDisplay
        {
            get
            {
                switch (SnapshotType)
                {
                    case EcgSnapshotType.None:
                        return string.Empty;
                    // StartGX is displayed blank, the same as None.
                    case EcgSnapshotType.StartGX:
                        return string.Empty;
                    case EcgSnapshotType.StartExercise:
                        return "Start Exercise";
                    case EcgSnapshotType.Exercise:
                        return "Exercise";
                    case EcgSnapshotType.Recovery:
                        return "Recovery";
                    case EcgSnapshotType.EndOfTest:
                        return "End Test";
                    case EcgSnapshotType.Rest:
                        return "Rest";
                    case EcgSnapshotType.Peak:
                        return "Peak";
                    default:
                        // Any type value outside this list, for instance a raw byte cast from a
                        // blob, throws when displayed.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
