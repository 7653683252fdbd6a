using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.Wpf.BindableCharting.SeriesXY;

namespace Arction.Wpf.BindableCharting.Titles
{
    // Written for this build from their callers (the title classes are in no part of the tree): the chart's titles,
    // with the members the chart's drawing uses.

    /// <summary>
    /// The base of the chart's titles: text, font, colour and angle, and the rectangle it was last drawn in.
    /// </summary>
    [Serializable]
    public abstract class TitleBase : ChartNode
    {
        internal bool m_bVisible = true;
        internal string m_strTitleText = "";
        internal WpfFont m_font = new WpfFont();
        internal Color m_color = Color.White;
        internal double m_dAngle;

        [NonSerialized]
        internal Rectangle m_rectDraw;

        protected TitleBase()
        {
        }

        protected TitleBase(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// A title with a fill, a border and a shadow, aligned in its area and moved by an offset; a series title can
    /// be placed by hand (PositionLocked), or automatically by the view's label locator.
    /// </summary>
    [Serializable]
    public abstract class BorderedFilledTitle : TitleBase, global::A.H
    {
        /// <summary>
        /// Whether the mouse is over the title (it is then drawn highlighted).
        /// </summary>
        [NonSerialized]
        internal bool m_bMouseOver;

        void global::A.H.FEC(bool mouseOver)
        {
            if (m_bMouseOver == mouseOver)
                return;
            m_bMouseOver = mouseOver;
            InvalidateParent(0, null);
        }

        internal Fill m_fill;
        internal Border m_border = new Border();
        internal TextShadow m_shadow = new TextShadow();
        internal PointIntXY m_offset = new PointIntXY();
        internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;
        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
        internal bool m_bLimitInsideGraphMargins = true;
        internal bool m_bAutoPlacement;
        internal bool m_bLockAutoPosition;
        internal bool m_bPositionLocked;
        internal TitleTextMouseHighLightStyle m_mouseHighlight = TitleTextMouseHighLightStyle.None;

        /// <summary>
        /// Where the title was placed by hand (m_location, in pixels) or by the label locator
        /// (AutoPlacementPosition, ZSB: in axis values).
        /// </summary>
        internal PointFloat m_location;
        internal PointDouble2D AutoPlacementPosition = new PointDouble2D(double.NaN, double.NaN);

        /// <summary>
        /// The size of the text as last measured (m_rectangleFStringSize; XDB measured with the font the title is
        /// drawn with), and the rectangle of the previous frame.
        /// </summary>
        [NonSerialized]
        internal RectangleF m_rectangleFStringSize;
        [NonSerialized]
        internal RectangleF XDB;
        [NonSerialized]
        internal Rectangle m_rectDrawPrevious;

        protected BorderedFilledTitle()
        {
            m_fill = new Fill(this);
        }

        protected BorderedFilledTitle(IChartNode owner)
            : base(owner)
        {
            m_fill = new Fill(this);
            m_serie = owner;
        }

        /// <summary>
        /// The series the title belongs to; the title's order among the titles drawn in the frame and its tag.
        /// </summary>
        [NonSerialized]
        internal object m_serie;
        [NonSerialized]
        internal int m_iIndexOfInsertion;
        [NonSerialized]
        internal object m_tag;

        /// <summary>
        /// Tags the title with its series and numbers it among the titles drawn in this frame.
        /// </summary>
        internal void SetTitleTagAndIndexOfInsertion()
        {
            m_tag = m_serie;
            SeriesBaseXY series = m_serie as SeriesBaseXY;
            m_iIndexOfInsertion = series != null && series.F != null ? series.F.SeriesTitleDrawItems.Count : 0;
        }

        /// <summary>
        /// Whether the title stays where it was placed by hand.
        /// </summary>
        public bool PositionLocked
        {
            get { return m_bPositionLocked; }
        }

        internal bool LB
        {
            get { return m_bPositionLocked; }
        }

        /// <summary>
        /// AutoPlacementPosition, its X value as A and its Y value as C.
        /// </summary>
        internal (double A, double C) ZSB
        {
            get { return (AutoPlacementPosition.X, AutoPlacementPosition.Y); }
        }
    }

    /// <summary>
    /// The title of a series.
    /// </summary>
    [Serializable]
    public class SeriesTitle : BorderedFilledTitle
    {

        /// <summary>
        /// What the view's label locator knows of the title (LabelData; ETB in the other naming).
        /// </summary>
        [NonSerialized]
        internal TitleLabelData LabelData;
        [NonSerialized]
        internal global::A.GK ETB;


        public SeriesTitle()
        {
        }

        public SeriesTitle(IChartNode owner)
            : base(owner)
        {
        }

    }

    /// <summary>
    /// The title of a polygon series.
    /// </summary>
    [Serializable]
    public class PolygonSeriesTitle : SeriesTitle
    {
        /// <summary>
        /// A polygon's title can also sit at the polygon's centre of gravity.
        /// </summary>
        internal new PolygonTitleAlignmentHorizontal m_enumHorizAlign = PolygonTitleAlignmentHorizontal.CenterOfGravity;

        public static readonly System.Windows.DependencyProperty LimitInsideGraphMarginsProperty = System.Windows.DependencyProperty.Register("LimitInsideGraphMargins",
            typeof(bool), typeof(PolygonSeriesTitle), new System.Windows.PropertyMetadata(true, LimitInsideGraphMarginsChanged));

        private static void LimitInsideGraphMarginsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            PolygonSeriesTitle title = (PolygonSeriesTitle)d;
            if (title.m_bLimitInsideGraphMargins == (bool)e.NewValue)
                return;
            title.m_bLimitInsideGraphMargins = (bool)e.NewValue;
            title.InvalidateParent(0, null);
        }

        public PolygonSeriesTitle()
        {
        }

        public PolygonSeriesTitle(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// The chart's main title.
    /// </summary>
    [Serializable]
    public class ChartTitle : BorderedFilledTitle
    {
        /// <summary>
        /// Set while the chart is drawn in a designer; the title's width is measured once, lazily.
        /// </summary>
        internal bool m_bDesignChart;
        [NonSerialized]
        internal float m_pixelsAxisWidth = -1f;

        public ChartTitle(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// What the label locator knows of a title it places: the text to draw, where the title should go (NaN: not
    /// yet chosen) and at which rotation (null: the title's own).
    /// </summary>
    internal class TitleLabelData
    {
        internal Arction.RenderingDefinitions.BatchTextDrawItem m_batchTextDrawItem;
        internal PointDouble2D m_titleDesiredPosition = new PointDouble2D(double.NaN, double.NaN);
        internal double? m_desiredRotation;

        internal TitleLabelData(Arction.RenderingDefinitions.BatchTextDrawItem item)
        {
            m_batchTextDrawItem = item;
        }
    }
}
