/*
 * Plain value container of long timing counters plus an untyped ExtraData slot; it has no logic
 * and is hidden from editor completion.
 */
using System.ComponentModel;

namespace Arction.RenderingDefinitions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct DurationMeasData
    {
        public long StartTime, StopTime;
        public long Index;
        public long Tics;
        public long Time;
        public long TicksFromStart;
        public object ExtraData;

        /// <summary>
        /// Returns a default structure with all fields zero'ed
        /// </summary>
        public static DurationMeasData Default()
        {
            // Gives the same result as default(DurationMeasData): every counter zero and ExtraData
            // null.
            return new DurationMeasData()
            {
                StartTime = 0,
                StopTime = 0,
                TicksFromStart = 0,
                Index = 0,
                Tics = 0,
                Time = 0,
                ExtraData = null
            };
        }
    }
}
