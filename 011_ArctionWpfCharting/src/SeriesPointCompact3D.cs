// Written from its callers (View3D's point conversions read X, Y and Z of the compact point lists).
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Compact 3D point.
    /// </summary>
    public struct SeriesPointCompact3D
    {
        public float X;
        public float Y;
        public float Z;

        public SeriesPointCompact3D(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// Compact 3D point with its own colour.
    /// </summary>
    public struct SeriesPointCompactColored3D
    {
        public float X;
        public float Y;
        public float Z;
        /// <summary>Point colour as ARGB.</summary>
        public int Color;

        public SeriesPointCompactColored3D(float x, float y, float z, int color)
        {
            X = x;
            Y = y;
            Z = z;
            Color = color;
        }
    }
}
