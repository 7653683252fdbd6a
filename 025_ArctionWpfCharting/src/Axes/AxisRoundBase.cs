// Written from its callers (the polar and Smith axes, the round views and the chart's round-axis drawing).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewRound;
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// Base class for round axes: the axis circle's center and diameter on screen, its visibility and
    /// direction, and the parts of the axis under the mouse or being dragged.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Base class for round axes.")]
    public abstract class AxisRoundBase : MouseMoveItem
    {
        /// <summary>
        /// Part of the axis being dragged (the letters are the drawing code's names, the words the axis code's).
        /// </summary>
        internal enum m
        {
            A,
            B,
            C,
            H,
            I,
            None = A,
            Circle = B,
            AxisLine = C,
            ScaleNibMin = H,
            ScaleNibMax = I
        }

        /// <summary>
        /// Part of the axis under the mouse.
        /// </summary>
        internal enum n
        {
            A,
            B,
            C,
            H,
            I,
            None = A,
            Circle = B,
            AxisLine = C,
            ScaleNibMin = H,
            ScaleNibMax = I
        }

        /// <summary>
        /// The dragged part under the names of 011's drawing code; the default is no part.
        /// </summary>
        internal enum awfyp
        {
            ycsny = m.C,
            ycsoa = m.H,
            ycsob = m.I
        }

        /// <summary>
        /// The part under the mouse under the names of 011's drawing code.
        /// </summary>
        internal static class awfyq
        {
            internal const n xoboa = n.C;
            internal const n xoboc = n.H;
            internal const n xobod = n.I;
        }

        [NonSerialized]
        internal n m_mouseOverState = n.A;

        [NonSerialized]
        internal m TH = m.A;

        /// <summary>Owner view.</summary>
        [NonSerialized]
        internal ViewRoundBase m_View;

        internal bool m_bVisible = true;
        internal bool m_bReversed;
        internal bool m_bAngularAxisCircleVisible = true;
        internal bool m_bDiamAxisLineVisible = true;

        /// <summary>Center of the axis circle on screen.</summary>
        [NonSerialized]
        internal PointFloat m_drawCenter = new PointFloat();

        /// <summary>Diameter of the axis circle on screen, in pixels.</summary>
        [NonSerialized]
        internal double m_dDrawDiameter;

        /// <summary>Angle in radians the axis is turned by (a polar axis: its angle origin); 0 for the other axes.</summary>
        internal virtual double RotationRadians
        {
            get { return 0; }
        }

        /// <summary>
        /// Position of a title that follows the axis rotation: on the ray of the axis' rotation angle, the title's
        /// distance outside the axis circle (025's name; 011 calls it ifduh).
        /// </summary>
        internal PointFloat PointIsRotatetedAccordingTo(Arction.Wpf.Charting.Titles.RoundAxisTitle title)
        {
            double radius = m_dDrawDiameter / 2.0 + title.m_iDistanceFromAxis;
            double angle = RotationRadians;
            float x = (float)(m_drawCenter.X + Math.Cos(angle) * radius);
            float y = (float)(m_drawCenter.Y - Math.Sin(angle) * radius);
            return new PointFloat(x, y);
        }

        internal PointFloat ifduh(Arction.Wpf.Charting.Titles.RoundAxisTitle title)
        {
            return PointIsRotatetedAccordingTo(title);
        }

        /// <summary>Set when the mouse areas of the axis have to be recalculated.</summary>
        [NonSerialized]
        internal bool WH = true;

        /// <summary>Set when the draw data of the axis has to be rebuilt.</summary>
        [NonSerialized]
        internal bool XH = true;

        // State of a mouse drag of the axis.
        [NonSerialized]
        internal bool m_bRedrawRequired;
        [NonSerialized]
        internal int m_iMouseX_DragStart;
        [NonSerialized]
        internal int m_iMouseY_DragStart;
        [NonSerialized]
        internal MouseItemBase.ObjectMouseState m_objectMouseState_prev;

        internal AxisRoundBase()
        {
        }

        internal AxisRoundBase(IChartNode owner)
            : base(owner)
        {
            m_View = owner as ViewRoundBase;
        }

        /// <summary>The dragged part under 011's name.</summary>
        internal awfyp cjlya
        {
            get { return (awfyp)TH; }
        }

        /// <summary>Owner view under 011's name.</summary>
        internal ViewRoundBase m_ViewBase
        {
            get { return m_View; }
        }

        /// <summary>The chart under 012's name.</summary>
        internal LightningChart View
        {
            get { return FindChart(this); }
        }

        /// <summary>Mouse state of the item under 012's axis code's name.</summary>
        internal MouseItemBase.ObjectMouseState m_objectMouseState
        {
            get { return this.m_mouseState; }
            set { this.m_mouseState = value; }
        }

        internal PointFloatRD DrawCenter
        {
            get { return m_drawCenter; }
            set { m_drawCenter = value; }
        }

        internal PointFloatRD m_AxisCenter
        {
            get { return m_drawCenter; }
        }

        internal double DI
        {
            get { return m_dDrawDiameter; }
            set { m_dDrawDiameter = value; }
        }

        /// <summary>Diameter under 011's name.</summary>
        internal double cjlyk
        {
            get { return m_dDrawDiameter; }
        }

        internal bool cjlye
        {
            get { return XH; }
        }

        /// <summary>
        /// Diameter of the axis circle when the given diameter is available for the axis and its labels.
        /// </summary>
        internal virtual double YMC(double dAvailableDiameter)
        {
            return dAvailableDiameter;
        }

        /// <summary>
        /// Frees the draw data of the axis; it is rebuilt on the next frame.
        /// </summary>
        internal override void GEC()
        {
            XH = true;
            WH = true;
        }

        internal override bool TDC(global::A.A ownerNode)
        {
            bool bChanged = base.TDC(ownerNode);
            ViewRoundBase view = ownerNode as ViewRoundBase;
            if (view != null)
                m_View = view;
            return bChanged;
        }

        /// <summary>
        /// Mouse move over the axis; the axes that can be dragged handle it. The round base takes the mouse position and
        /// the item's mouse state from the event when asked to (calculateState), which the polar axis' hit tests then read;
        /// true when the state changed or the axis is being dragged.
        /// </summary>
        internal virtual bool MouseMove(System.Windows.Input.MouseEventArgs eventArgs, MouseEventType mouseEventType, ChartMouseContext context, bool calculateState, bool justSurface)
        {
            if (!calculateState)
                return false;
            return HandleMouse(eventArgs, mouseEventType, OverState.Unknown, false, false);
        }

        /// <summary>
        /// Screen point of a Smith series point; the Smith axes map it, other round axes have none.
        /// </summary>
        internal virtual PointFloat ValueToCoord(SmithSeriesPoint point, bool bUseDip)
        {
            return new PointFloat(float.NaN, float.NaN);
        }

        #region Rotation

        /// <summary>
        /// Rotates a point about a pivot by an angle in radians, counter-clockwise on screen (screen Y grows
        /// downwards).
        /// </summary>
        internal static void RMC(PointFloatRD pivot, ref PointFloatRD point, double dAngle)
        {
            float dx = point.X - pivot.X;
            float dy = pivot.Y - point.Y;
            float outX = (float)(dx * Math.Cos(dAngle) - dy * Math.Sin(dAngle));
            float outY = (float)(dx * Math.Sin(dAngle) + dy * Math.Cos(dAngle));
            point.X = pivot.X + outX;
            point.Y = pivot.Y - outY;
        }

        internal static void RMC(PointFloat pivot, ref PointFloat point, double dAngle)
        {
            PointFloatRD p = point;
            RMC((PointFloatRD)pivot, ref p, dAngle);
            point = p;
        }

        internal static void deshw(PointFloatRD pivot, ref PointFloatRD point, double dAngle)
        {
            RMC(pivot, ref point, dAngle);
        }

        internal static void deshw(PointFloat pivot, ref PointFloat point, double dAngle)
        {
            RMC(pivot, ref point, dAngle);
        }

        internal static void RotatePointAround(PointFloatRD pivot, ref PointFloatRD point, double dAngle)
        {
            RMC(pivot, ref point, dAngle);
        }

        internal static void RotatePointAround(PointFloat pivot, ref PointFloat point, double dAngle)
        {
            RMC(pivot, ref point, dAngle);
        }

        internal static void RotatePoint(PointFloat pivot, ref PointFloat point, double dAngle)
        {
            RMC(pivot, ref point, dAngle);
        }

        internal static double Distance(PointFloatRD p1, PointFloatRD p2)
        {
            double dx = p1.X - p2.X;
            double dy = p1.Y - p2.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        #endregion
    }
}
