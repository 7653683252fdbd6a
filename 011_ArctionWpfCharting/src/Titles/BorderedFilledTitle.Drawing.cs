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
    public partial class BorderedFilledTitle
    {
        /// <summary>
        /// The series or polygon title's entry in the view's automatic label placement, kept between frames (created by the
        /// drawing on first use); m_automaticTitle and BTB are the other drawings' names of it (TitleUnion: the locator's).
        /// </summary>
        internal Arction.Wpf.Charting.Views.ViewXY.TitleToIntervalUnion m_oSolidContainer;
        internal Arction.Wpf.Charting.Views.ViewXY.TitleToIntervalUnion m_automaticTitle { get { return m_oSolidContainer; } set { m_oSolidContainer = value; } }
        internal Arction.Wpf.Charting.Views.ViewXY.TitleToIntervalUnion BTB { get { return m_oSolidContainer; } set { m_oSolidContainer = value; } }
        internal Arction.Wpf.Charting.Views.ViewXY.TitleToIntervalUnion TitleUnion { get { return m_oSolidContainer; } }

        internal float UDB;
        internal float AB;
        internal float cjkli;
        internal float cjkzr;
        internal RectangleRD CurrentCustomFrame;
        internal Rectangle m_rectDrawWhenAutoPlace;
        internal AxisX cjklr;
        internal SharedFont TitleFont;
        internal SeriesBaseXY cjkki;
        internal bool cjklj;
        internal bool cjklk;
        internal SeriesBaseXY m_attachedTrackedObject;
        /// <summary>Where the title stands: the corner of the rectangle the frame last drew it in (m_rectDraw).</summary>
        internal int m_iTitleLocation_X { get { return m_rectDraw.X; } }
        internal int m_iTitleLocation_Y { get { return m_rectDraw.Y; } }
        internal bool UsesFixedLocation;
        internal AxisY cjkls;
        internal float cjklm;
        internal float cjkzh;
        internal float cjkzi;
        internal int m_rectDistanceFromRectBottom;
        internal bool m_bBelowMarginTop;
        internal bool m_bAboveMarginBottom;
        internal float TM;
        internal float UM;
        internal RectangleF m_rectFDraw;
        internal Rectangle m_rectBorder;

        internal RectangleRD CurrentTextRectangleCoordinates;
        internal RectangleRD m_reusableSizeFloat;
        internal RectangleRD m_rdaDamaged;
        internal int m_iDragAnchor_pixels_X;
        internal int m_iDragAnchor_pixels_Y;

        /// <summary>Colour of the title's text.</summary>
        internal ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>The title's font as the engine's shared font (011's name of m_sharedFont).</summary>
        internal SharedFont cjkkm
        {
            get { return m_sharedFont; }
        }

        /// <summary>The title's rectangle as last drawn (011's name).</summary>
        internal RectangleRD cjkzq;

        /// <summary>The same colour as the Smith data cursor's results table reads it.</summary>
        internal ColorRD ACol
        {
            get { return m_color; }
        }
    }
}
