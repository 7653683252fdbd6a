// Written from its callers (the chart's drawing and layout in 011 and 025): what the drawing keeps on the title
// between frames (draw data, rectangles, counts, fonts, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Titles
{
    public partial class SeriesTitle
    {
        internal bool m_bUseDefinedPosition;
        internal bool ShowInSeriesLegend;
        internal bool m_bOverride;
        internal bool _bHasShadow;
        internal RectangleRD _titleRectangleAbsolute;
        internal PointDouble2D LockedValuePosition;
        internal SeriesBaseXY m_objectRelated;
        internal SharedFont FontResource;
        internal RectangleF GC;
        internal int PreviousDragPositionX;
        internal int PreviousDragPositionY;
        internal Rectangle WDB;
        internal bool ObjectOutsideGraphs;

        internal RectangleF m_rectFTitleMeasuredSize;
        internal RectangleRD _textRectangle;
        internal RectangleRD _titleRectangle;

        /// <summary>
        /// The title's entry in the view's automatic label placement, kept between frames (created by the
        /// drawing on first use); m_automaticTitle and BTB are the other drawings' names of it.
        /// </summary>
        internal Arction.Wpf.Charting.Views.ViewXY.TitleToIntervalUnion m_oSolidContainer;
        internal Arction.Wpf.Charting.Views.ViewXY.TitleToIntervalUnion m_automaticTitle { get { return m_oSolidContainer; } set { m_oSolidContainer = value; } }
        internal Arction.Wpf.Charting.Views.ViewXY.TitleToIntervalUnion BTB { get { return m_oSolidContainer; } set { m_oSolidContainer = value; } }
    }
}
