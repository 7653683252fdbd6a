// Written for this build from its callers (the automatic title placement, the X axis' label work, the surface
// series): the split of an array's items into one range per thread; a freeform series'
// line drawing style; a value as CSV text.
using System;

namespace Arction.WinForms.Charting
{
    public partial class ChartTools
    {
        /// <summary>Splits countItems items into at most maxThreadCount consecutive ranges of nearly equal size
        /// (sizes multiples of alignment, the last takes the rest); no range when there are no items.</summary>
        internal static ArrayProcessThreadInfo[] DivideArrayForThreads(int countItems, int maxThreadCount, int alignment = 1)
        {
            if (countItems <= 0)
                return new ArrayProcessThreadInfo[0];
            alignment = Math.Max(1, alignment);
            int units = (countItems + alignment - 1) / alignment;
            int threads = Math.Max(1, Math.Min(maxThreadCount, units));
            ArrayProcessThreadInfo[] ranges = new ArrayProcessThreadInfo[threads];
            int start = 0;
            for (int i = 0; i < threads; i++)
            {
                int count = (units / threads + (i < units % threads ? 1 : 0)) * alignment;
                ranges[i].StartIndex = start;
                ranges[i].Count = Math.Min(count, countItems - start);
                start += ranges[i].Count;
            }
            return ranges;
        }

        /// <summary>The drawing style of a line style (the freeform series draws with it).</summary>
        internal static Arction.WinForms.Charting.SeriesXY.LineDrawStyle CalcLineDrawStyle(LineStyle lineStyle)
        {
            return new Arction.WinForms.Charting.SeriesXY.LineDrawStyle { Style = lineStyle };
        }

        /// <summary>A value as CSV text with the given decimal separator.</summary>
        internal static string O(double value, char decimalChar)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('.', decimalChar);
        }
    }
}
