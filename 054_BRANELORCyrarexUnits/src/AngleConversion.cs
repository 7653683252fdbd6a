using System;

namespace BRANELOR.Cyrarex.Units
{
    public static class AngleConversion
    {
        public static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
