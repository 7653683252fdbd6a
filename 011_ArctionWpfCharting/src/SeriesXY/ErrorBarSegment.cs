// Written from its callers (the freeform series keeps its error bar lines and caps per sweep page in lists of these;
// the lists are only created and emptied, no member of a segment is read): one drawn error bar segment.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal class ErrorBarSegment
    {
    }
}
