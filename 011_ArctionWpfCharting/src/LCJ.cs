// Written from its callers (a chart message about series event markers): a text of the hidden string table, which is
// not part of the source, so it is null.
namespace Arction.Wpf.Charting
{
    internal static class LCJ
    {
        internal static readonly string JJJDA = null;
    }
}
