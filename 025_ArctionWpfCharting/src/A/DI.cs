// Written from its callers: the kind of a primitive. G is the triangle list the annotations build; the
// others are the kinds the chart's primitive builders give.
namespace A
{
    internal enum DI
    {
        PointList,
        LineList,
        LineStrip,
        G,
        // 012's letters for the same kinds (its device draws A as a line list, B as a line strip, I as points).
        A = LineList,
        B = LineStrip,
        I = PointList,
        /// <summary>Patterned lines (segments, polyline): the points are kept for the pattern.</summary>
        C,
        F,
        /// <summary>Indexed triangle list of coloured vertices with values (A.XI.H with J or K indices).</summary>
        H
    }
}
