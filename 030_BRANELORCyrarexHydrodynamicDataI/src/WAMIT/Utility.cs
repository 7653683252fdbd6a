/*
 * Static conversions between period and frequency, plus instance helpers that default the water
 * density and move headings and phases between WAMIT and Cyrarex conventions.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using System;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    class Utility
    {

        /// <summary>
        /// Period 10 gives 0.1; period 0 gives infinity under double division.
        /// </summary>
        public static double PeriodToFrequency(double period)
        {
            return (1 / period);
        }

        public static double FrequencyToPeriod(double freq)
        {
            return (1 / freq);
        }

        /// <summary>
        /// Period 10 gives 2 * pi / 10, about 0.628.
        /// </summary>
        public static double PeriodToWaveFrequency(double period)
        {
            double pi = Math.PI;
            return ((2 * pi) / period);
        }

        public static double WaveFrequencyToPeriod(double freq)
        {
            // This takes 2*pi over frequency; it is the
            // inverse of the method above.
            double pi = Math.PI;
            return ((2 * pi) / freq);
        }
        public double CheckWaterDensity(double WaterDensity, double gravity)
        {
            // Only an exact zero density is replaced, and only while gravity lies strictly between
            // the two bounds. Density 0 with gravity 9.81 gives 1025; with gravity 32.2 it stays
            // 0.
            if (WaterDensity == 0 && (9.3195 < gravity && gravity < 10.3005))
            {
                WaterDensity = 1025;        
            }
            return WaterDensity;
        }

        /// <summary>
        /// For example, 180 becomes 0 and 0 becomes -180; the result is not wrapped.
        /// </summary>
        public double WAMITHeadingToCyrarexHeading(double heading)
        {
            return heading - 180;
        }

        public double CyrarexHeadingToWAMITHeading(double heading)
        {
            return heading + 180;
        }

        /// <summary>
        /// Negating twice restores the phase, so the two phase helpers undo each other.
        /// </summary>
        public double WAMITPhaseToCyrarexPhase(double phase)
        {
            return phase * -1;
        }

        public double CyrarexPhaseToWAMITPhase(double phase)
        {
            return phase * -1;
        }
    }
}
