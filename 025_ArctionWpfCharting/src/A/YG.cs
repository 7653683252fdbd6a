// Written from its callers (the chart's queue of cursor/series items, emptied when the chart is disposed): one queued
// item, its object and the values that go with it.
namespace A
{
    internal class YG
    {
        internal object A;
        internal object[] C;
    }
}
