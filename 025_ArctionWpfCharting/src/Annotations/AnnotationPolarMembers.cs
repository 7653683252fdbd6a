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
        /// <summary>The polar axis the annotation's values are on (the mouse item's m_axisPolar).</summary>
        internal AxisPolar m_axis { get { return m_axisPolar; } set { m_axisPolar = value; } }

        // State of a mouse drag, as the press stores it: the press point, the relative offset then, the location then
        // (rounded) and the drag's movement from the press (the XY annotation's drag adds the same, m_nSweepLocationX).
        internal PointFloat m_ptMouseDownCoords { get { return m_pnMouseDown; } set { m_pnMouseDown = value; } }
        internal PointFloat m_pnRelativeOffsetOnMouseDown { get { return m_pnMouseDownLocationRelativeOffset; } set { m_pnMouseDownLocationRelativeOffset = value; } }
        internal PointFloat m_vMouseMoveFromResizeOverNib { get { return new PointFloat(V, AB); } }
        internal int m_iMouseDownCoordXRnd { get { return MathRoutines.RoundToInt(m_pnMouseDownLocationMain.X); } }
        internal int m_iMouseDownCoordYRnd { get { return MathRoutines.RoundToInt(m_pnMouseDownLocationMain.Y); } }

        /// <summary>Set per dependency property while it is bound.</summary>
        [NonSerialized] internal bool[] m_dpIsBound = new bool[1];

        // Drawing state (the chart's drawing code's names).
        [NonSerialized] internal ViewXYZ.NoAreaTypeEnum m_areaType = ViewXYZ.NoAreaTypeEnum.None;
        /// <summary>The annotation is selected (O): its nibs are drawn, as 012's polar frame draws them in edit mode.</summary>
        internal bool m_bDataAttached { get { return O; } }
        // Set: the frame places the annotation and makes its shapes (CalculateVisualAttachments). It stays set, as the
        // annotation follows its axis values, which the view's zoom and pan move on the screen.
        [NonSerialized] internal bool[] m_bIsDataAttachedAnnotationState = new bool[] { true };
        /// <summary>The resize nib under the mouse (-1: none; 012's hit test's index).</summary>
        internal int m_iArrowIndex { get { return m_iMouseOverNibIndex; } }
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
        /// not used for polar views. 012's shapes of the annotation are made first (MakeRenderPerView: location, box
        /// at its anchor, arrow, and the nibs of a selected annotation, which the mouse tests read), and the box is
        /// drawn where they put it.
        /// </summary>
        internal void CalculateVisualAttachments(double dViewWidth, double dViewHeight, int iLayout)
        {
            MakeRenderPerView(dViewWidth, dViewHeight, 0);
            m_pointBoxDraw = m_pnRenderBoxCenter0;
            m_sizeBox = m_sizMain;
            m_pointTextCenter = m_pointBoxDraw;
            m_pointTextTopLeft = new PointFloat(m_pointBoxDraw.X - m_sizeBox.Width / 2f, m_pointBoxDraw.Y - m_sizeBox.Height / 2f);
            m_pointTranslateTopLeft = m_pointTextTopLeft;

            // The shapes through the chart's engine, made anew: the box (the fill's stencil), its shadow moved by the shadow
            // offset, the border round the box (m_dataMask) and, for the styles with an arrow, the arrow from the box to
            // the target with its tips.
            IRenderingEngine engine = m_chart != null ? m_chart.m_rd : null;
            DrawData.DisposeAndNull(ref m_ddBox);
            DrawData.DisposeAndNull(ref m_ddShadow);
            DrawData.DisposeAndNull(ref m_dataMask);
            DrawData.DisposeAndNull(ref m_ddArrow);
            DrawData.DisposeAndNull(ref m_ddArrowHeadLeft);
            DrawData.DisposeAndNull(ref m_ddArrowHeadRight);
            if (engine == null)
                return;
            Arction.RenderingDefinitions.PointFloat center = m_pointBoxDraw;
            if (m_style != AnnotationStyle.Arrow)
            {
                engine.MakeRectangle(new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), center, m_sizeBox.Width, m_sizeBox.Height, (float)m_dAngle, ColorRD.White, ColorRD.White, ref m_ddBox);
                engine.MakeRectangle(new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), new Arction.RenderingDefinitions.PointFloat(center.X + m_shadow.m_offset.m_iX, center.Y + m_shadow.m_offset.m_iY),
                    m_sizeBox.Width, m_sizeBox.Height, (float)m_dAngle, ColorRD.White, ColorRD.White, ref m_ddShadow);
                if (m_bBorderVisible)
                {
                    // The corners turned counter-clockwise by the angle about the box's centre, as the engine turns the box.
                    float halfWidth = m_sizeBox.Width / 2f, halfHeight = m_sizeBox.Height / 2f;
                    Arction.RenderingDefinitions.PointFloat[] corners = new Arction.RenderingDefinitions.PointFloat[5];
                    for (int i = 0; i < 5; i++)
                    {
                        float x = (i == 1 || i == 2) ? halfWidth : -halfWidth, y = i < 2 || i == 4 ? halfHeight : -halfHeight;
                        corners[i] = new Arction.RenderingDefinitions.PointFloat(center.X + x, center.Y - y);
                        AxisRoundBase.RotatePointAround(center, ref corners[i], m_dAngle * Math.PI / 180.0);
                    }
                    m_dataMask = engine.MakeLineDrawData(corners, false, m_lineStyleBorder.m_fWidth, m_lineStyleBorder.m_enumPattern, m_lineStyleBorder.m_iPatternScale,
                        m_lineStyleBorder.m_enumAntiAliasing, m_lineStyleBorder.m_color.ToArgb(), LineJointMitering.Miter, true, true);
                }
            }
            if (m_style == AnnotationStyle.Arrow || m_style == AnnotationStyle.RectangleArrow || m_style == AnnotationStyle.RoundedRectangleArrow
                || m_style == AnnotationStyle.EllipseArrow || m_style == AnnotationStyle.TriangleArrow)
            {
                engine.MakeLineAndArrowTips(new Arction.RenderingDefinitions.PointFloat[] { center, CalcTargetLocation(dViewWidth, dViewHeight) }, m_lineStyleArrow.m_fWidth,
                    m_lineStyleArrow.m_enumPattern, m_lineStyleArrow.m_iPatternScale, m_lineStyleArrow.m_enumAntiAliasing, LineJointMitering.Default, m_lineStyleArrow.m_color.ToArgb(),
                    (Arction.RenderingDefinitions.ArrowStyle)m_arrowStyleBegin, (Arction.RenderingDefinitions.ArrowStyle)m_arrowStyleEnd, m_fArrowEndAspectRatio,
                    ref m_ddArrow, ref m_ddArrowHeadLeft, ref m_ddArrowHeadRight);
            }
        }
    }
}
