// Written from its callers (the XY legend layouts, 025's and 011's): the palette's own text of a value, tried before
// the type-based formatting. The palette has no formatter of its own in this chart, so the text is empty and the
// layouts format the value by its type.
namespace Arction.Wpf.Charting
{
    public partial class ValueRangePalette
    {
        internal string QXD(double value)
        {
            return "";
        }

        internal string latko(double value)
        {
            return QXD(value);
        }
    }
}
