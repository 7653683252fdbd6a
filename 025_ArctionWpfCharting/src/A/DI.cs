// Written from its callers: the kind of a primitive. G is the triangle list the annotations build; the
// others are the kinds the chart's primitive builders give.
namespace A
{
    internal enum DI
    {
        PointList,
        LineList,
        LineStrip,
        G
    }
}
