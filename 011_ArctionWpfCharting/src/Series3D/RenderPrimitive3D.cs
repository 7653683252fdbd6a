// Written from its callers (012's PointLineSeries3D keeps its line and its fast points as these: the world positions
// with their colours, ready for the renderer).
using System;
using SharpDX;

namespace Arction.Wpf.Charting.Series3D
{
    /// <summary>Line or points of a 3D series in world coordinates, with a colour per position.</summary>
    internal class RenderPrimitive3D
    {
        /// <summary>World positions.</summary>
        internal readonly Vector3[] Positions;

        /// <summary>ARGB colour of each position.</summary>
        internal readonly int[] Colors;

        /// <summary>Width of a line (pixels).</summary>
        internal float LineWidth = 1f;

        /// <summary>The positions, each with its own colour (one colour for all when <paramref name="colors"/> is shorter or null).</summary>
        internal RenderPrimitive3D(Vector3[] positions, System.Drawing.Color[] colors)
        {
            Positions = positions ?? new Vector3[0];
            Colors = new int[Positions.Length];
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = colors != null && i < colors.Length ? colors[i].ToArgb() : System.Drawing.Color.White.ToArgb();
            }
        }

        /// <summary>The positions in one colour.</summary>
        internal RenderPrimitive3D(Vector3[] positions, System.Drawing.Color color)
        {
            Positions = positions ?? new Vector3[0];
            Colors = new int[Positions.Length];
            int argb = color.ToArgb();
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = argb;
            }
        }
    }
}
