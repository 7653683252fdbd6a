// Written from its callers (025's line series drawing hands the engine copies of its point and separation arrays):
// array copies under 025's names of this class.
namespace A
{
    internal static partial class DK
    {
        /// <summary>A copy of the points (null stays null).</summary>
        internal static Arction.RenderingDefinitions.PointFloat[] M(Arction.RenderingDefinitions.PointFloat[] points)
        {
            return points == null ? null : (Arction.RenderingDefinitions.PointFloat[])points.Clone();
        }

        /// <summary>A copy of the indexes (null stays null).</summary>
        internal static int[] P(int[] indexes)
        {
            return indexes == null ? null : (int[])indexes.Clone();
        }
    }
}
