// Members of the polar annotation written from their callers: 012's annotation code itself (its axis, chart
// and mouse-down state), the polar view, the half-donut gauge and the chart's polar drawing, over the
// annotation's own state.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewPolar;
using PointFloat = Arction.Wpf.Charting.PointFloat;
using SizeFloat = Arction.Wpf.Charting.SizeFloat;

namespace Arction.Wpf.Charting.Annotations
{
    public partial class AnnotationPolar
    {
        /// <summary>The polar axis the annotation's values are on.</summary>
        [NonSerialized] internal AxisPolar m_axis;

        // State of a mouse drag.
        [NonSerialized] internal PointFloat m_ptMouseDownCoords;
        [NonSerialized] internal PointFloat m_pnRelativeOffsetOnMouseDown;
        [NonSerialized] internal PointFloat m_vMouseMoveFromResizeOverNib;
        [NonSerialized] internal int m_iMouseDownCoordXRnd;
        [NonSerialized] internal int m_iMouseDownCoordYRnd;

        /// <summary>Set per dependency property while it is bound.</summary>
        [NonSerialized] internal bool[] m_dpIsBound = new bool[1];

        // Drawing state (the chart's drawing code's names).
        [NonSerialized] internal ViewXYZ.NoAreaTypeEnum m_areaType = ViewXYZ.NoAreaTypeEnum.None;
        [NonSerialized] internal bool m_bDataAttached;
        [NonSerialized] internal bool[] m_bIsDataAttachedAnnotationState = new bool[1];
        [NonSerialized] internal int m_iArrowIndex;
        [NonSerialized] internal WpfFont m_font;
        [NonSerialized] internal SharedFont m_fontDX;
        [NonSerialized] internal List<BatchTextDrawItem> m_goodBatchItemContainer = new List<BatchTextDrawItem>();
        [NonSerialized] internal PointFloat m_pointTranslateTopLeft;
        [NonSerialized] internal PointFloat m_pointBoxDraw;
        [NonSerialized] internal PointFloat m_pointTextTopLeft;
        [NonSerialized] internal PointFloat m_pointTextCenter;
        [NonSerialized] internal SizeFloat m_sizeBox;
        [NonSerialized] internal DrawData m_ddShadow;
        [NonSerialized] internal DrawData m_ddArrow;
        [NonSerialized] internal DrawData m_ddArrowHeadLeft;
        [NonSerialized] internal DrawData m_ddArrowHeadRight;
        [NonSerialized] internal DrawData m_ddBox;
        [NonSerialized] internal DrawData m_dataMask;
        [NonSerialized] internal DrawData m_ddArrowMask;
        [NonSerialized] internal DrawData m_triangleLeft;
        [NonSerialized] internal DrawData m_triangleRight;
        [NonSerialized] internal DrawData[] m_circles;
        [NonSerialized] internal DrawData m_dataConnectionLine;

        /// <summary>The chart (012's annotation code's name).</summary>
        internal LightningChart m_parentLightningChart
        {
            get { return m_chart; }
        }

        /// <summary>The polar axis under the view's and the drawing code's names.</summary>
        internal override AxisPolar cjklt
        {
            get { return m_axis; }
        }

        internal AxisPolar OB
        {
            get { return m_axis; }
        }

        internal AxisPolar m_axisPolarOwner
        {
            get { return m_axis; }
        }

        /// <summary>
        /// The annotation reacts to the mouse.
        /// </summary>
        [DefaultValue(true)]
        [Description("The annotation reacts to the mouse.")]
        public bool AllowUserInteraction
        {
            get { return m_bMouseInteraction; }
            set { m_bMouseInteraction = value; }
        }

        /// <summary>
        /// Change notice with flags (012's annotation code).
        /// </summary>
        internal void FireInvalidateEvent(int flags)
        {
            ChildPropertyChanged(this, this, (uint)flags, "");
        }

        /// <summary>
        /// Prepares the fonts of the annotation for a frame of the given view.
        /// </summary>
        internal void InitForThisRender(ViewPolar view)
        {
            if (m_textStyle != null && m_textStyle.m_font != null)
            {
                m_font = m_textStyle.m_font;
                m_fontDX = new SharedFont(m_font.Family.Source, (float)m_font.Size);
            }
        }

        /// <summary>
        /// The places of the box, text and arrow are recalculated for the layout; the view size arguments are
        /// not used for polar views.
        /// </summary>
        internal void CalculateVisualAttachments(double dViewWidth, double dViewHeight, int iLayout)
        {
            m_pointBoxDraw = CalcLocation(dViewWidth, dViewHeight);
            m_sizeBox = CalcSize(dViewWidth, dViewHeight);
            m_pointTextCenter = m_pointBoxDraw;
            m_pointTextTopLeft = new PointFloat(m_pointBoxDraw.X - m_sizeBox.Width / 2f, m_pointBoxDraw.Y - m_sizeBox.Height / 2f);
            m_pointTranslateTopLeft = m_pointTextTopLeft;
        }
    }
}
