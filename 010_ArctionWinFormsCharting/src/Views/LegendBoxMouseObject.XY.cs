using System.Drawing;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// Written from the callers of the XY group: the check box (A) and title (C) rectangles the chart lays out for
    /// an XY series' legend box entry, under 004's names too, and the XY legend box's mouse tests.
    /// </summary>
    public partial class LegendBoxMouseObject
    {
        /// <summary>Check box rectangle of the entry.</summary>
        [System.NonSerialized]
        internal Rectangle A = Rectangle.Empty;

        /// <summary>Title rectangle of the entry.</summary>
        internal ref Rectangle C
        {
            get { return ref m_rectangle_for_SeriesName; }
        }

        internal Rectangle m_rectangle
        {
            get { return A; }
            set { A = value; }
        }

        internal Rectangle m_textRectangle
        {
            get { return C; }
            set { C = value; }
        }

        /// <summary>The series of the entry.</summary>
        internal object m_objectSource
        {
            get { return m_series; }
        }

        /// <summary>Whether the point is on the entry's title or check box.</summary>
        internal bool HitTest(int x, int y, LegendBoxXY legendBox, ViewXY.ViewXY view)
        {
            return C.Contains(x, y) || A.Contains(x, y);
        }

        /// <summary>A press on the check box: the legend box remembers the series; true when hit.</summary>
        internal bool HandleLegendBoxCheckboxMouseDown(int x, int y, LegendBoxXY legendBox, ViewXY.ViewXY view)
        {
            if (legendBox == null || !A.Contains(x, y))
                return false;
            legendBox.m_checkboxSeriesMouseDown = m_series;
            return true;
        }

        /// <summary>A press on the entry's title: the legend box remembers the series; true when hit.</summary>
        internal bool HandleLegendBoxEntryMouseDown(int x, int y, LegendBoxXY legendBox, ViewXY.ViewXY view)
        {
            if (legendBox == null || !C.Contains(x, y))
                return false;
            legendBox.m_entrySeriesMouseDown = m_series;
            return true;
        }
    }
}
