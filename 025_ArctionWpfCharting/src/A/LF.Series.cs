// Written from its callers (012's point-line series: ShiftDrawData, GetDrawDataEdgeCoord): moving a 2D primitive's
// points along X, and the X coordinate of its first point.
namespace A
{
    internal static partial class LF
    {
        /// <summary>The primitive's points move left by the coordinate (a normal X axis).</summary>
        internal static void AB(XI item, float coord)
        {
            ShiftX(item, -coord);
        }

        /// <summary>The primitive's points move right by the coordinate (a reversed X axis).</summary>
        internal static void BB(XI item, float coord)
        {
            ShiftX(item, coord);
        }

        static void ShiftX(XI item, float dx)
        {
            if (item.B != null)
                for (int i = 0; i < item.B.Length; i++)
                    item.B[i].B += dx;
            if (item.C != null)
                for (int i = 0; i < item.C.Length; i++)
                    item.C[i].B += dx;
            if (item.F != null)
                for (int i = 0; i < item.F.Length; i++)
                    item.F[i].X += dx;
        }

        /// <summary>The X coordinate of the primitive's first point; false when it has none.</summary>
        internal static bool CB(XI item, out float coord)
        {
            coord = 0;
            if (item.B != null && item.B.Length > 0)
                coord = item.B[0].B;
            else if (item.C != null && item.C.Length > 0)
                coord = item.C[0].B;
            else if (item.F != null && item.F.Length > 0)
                coord = item.F[0].X;
            else
                return false;
            return true;
        }
    }
}
