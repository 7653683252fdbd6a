// Written from its callers (025's X axis drawing): the scale of a set of X axis segments: label format (C), exponent
// text (F) and pixels per axis value (I). AxisX.UH (the segment sets' type) derives from it.
namespace A
{
    internal class UH
    {
        internal string C = "";
        internal string F = "";
        internal double I;
    }
}
