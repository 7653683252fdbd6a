// Written from its callers: the mode passed to the hit test of the chart's mouse items.
namespace A
{
    internal enum CC
    {
        A,
        F
    }
}
