using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.SeriesRound;
using RectangleF = System.Drawing.RectangleF;
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting.Views.ViewRound
{
    /// <summary>
    /// Base of the round views (polar, Smith). The members below the constructors are written from their
    /// callers (the polar and Smith views, their axes and the chart's round-view drawing): the graph circle
    /// (its natural diameter from the graph area, the zoom scale and the zoom center in unit-circle
    /// coordinates), the legend box, and the overridable steps of the view's mouse handling and layout.
    /// </summary>
    public abstract class ViewRoundBase : View2D
    {
        internal ViewRoundBase()
        {
            Construct();
        }

        internal ViewRoundBase(LightningChart owner)
            : base(owner)
        {
            Construct();
        }

        /// <summary>
        /// The view's own construction steps, called by the constructors (the polar and Smith views make their default
        /// axes and zoom centre in theirs): the legend box and zoom/pan options of the view's kind, and the graph fill.
        /// </summary>
        protected virtual void Construct()
        {
            CreateLegendBox();
            CreateZoomPanOptions();
            if (m_fillGraph == null)
                m_fillGraph = new Fill(this);
            m_pucZoomCenter.TDC(this);
        }

        #region Graph circle

        /// <summary>Legend box of the view.</summary>
        internal LegendBoxRound m_legendBox;

        /// <summary>Fill of the graph circle.</summary>
        internal Fill m_fillGraph;

        /// <summary>
        /// Fill of the graph circle's background.
        /// </summary>
        [System.ComponentModel.Description("Fill of the graph background.")]
        public Fill GraphBackground
        {
            get { return m_fillGraph; }
            set
            {
                m_fillGraph = value;
                if (m_fillGraph != null)
                    m_fillGraph.TDC(this);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>Data cursor of the view.</summary>
        internal Arction.Wpf.Charting.DataCursor.DataCursor m_dataCursor;

        /// <summary>Unit-circle point shown at the middle of the graph area.</summary>
        internal PointUnitCircle m_pucZoomCenter = new PointUnitCircle(0, 0);

        /// <summary>Zoom scale; 1 shows the whole unit circle in the graph area.</summary>
        internal float m_fZoomScale = 1f;

        /// <summary>Diameter of the unit circle at zoom scale 1: the shorter side of the graph area.</summary>
        internal float m_fDiameterNaturalPx;

        /// <summary>Graph area: the view less the margins and the zoom padding.</summary>
        internal RectangleF PUB;

        /// <summary>The graph area (the Smith data cursor's name).</summary>
        internal RectangleRD m_rectBounds
        {
            get { return new RectangleRD(PUB.X, PUB.Y, PUB.Width, PUB.Height); }
        }

        /// <summary>Diameter of the first axis in pixels.</summary>
        internal double SAC;

        /// <summary>Radius of the first axis in pixels.</summary>
        internal float TAC;

        /// <summary>Zoomed diameter of the unit circle in pixels.</summary>
        internal double RAC;

        /// <summary>Square of the zoomed radius, for hit tests without a square root.</summary>
        internal double m_dOuterRadSq;

        /// <summary>Set when the circle's clip mask has to be rebuilt.</summary>
        internal bool m_bContentMaskDirty = true;

        /// <summary>Clip rectangle of the graph fill.</summary>
        internal RectangleF GraphClipRect;

        /// <summary>Rectangles of the zoom-in and zoom-out selections; empty when none is being drawn.</summary>
        internal RectangleF ZoomInRect = RectangleF.Empty;
        internal RectangleF ZoomOutRect = RectangleF.Empty;

        /// <summary>Draw data of the zoom selection outline and its corner points.</summary>
        internal Arction.RenderingEngine.DrawData ZoomRectDrawData;
        internal Arction.RenderingEngine.DrawData ZoomInfoDrawData;

        // The zoom selection and the view's zoom options, bounds and graph circle under 011's drawing's names.
        internal RectangleRD cjkoo
        {
            get { return ZoomInRect.IsEmpty ? RectangleRD.Empty : new RectangleRD(ZoomInRect.X, ZoomInRect.Y, ZoomInRect.Width, ZoomInRect.Height); }
        }

        internal RectangleRD cjkop
        {
            get { return ZoomOutRect.IsEmpty ? RectangleRD.Empty : new RectangleRD(ZoomOutRect.X, ZoomOutRect.Y, ZoomOutRect.Width, ZoomOutRect.Height); }
        }

        internal Arction.RenderingEngine.DrawData cjkoq
        {
            get { return ZoomRectDrawData; }
        }

        internal Arction.RenderingEngine.DrawData cjkor
        {
            get { return ZoomInfoDrawData; }
        }

        internal RectangleRD cjkou
        {
            get { return m_rectBounds; }
        }

        internal ZoomPanOptionsRound vwhvh()
        {
            return QHC();
        }

        /// <summary>Text items of the axis titles and of the legend, rebuilt on every frame.</summary>
        internal List<BatchTextDrawItem> DBC = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> EBC = new List<BatchTextDrawItem>();

        /// <summary>The object under the mouse, for the highlighting of titles.</summary>
        internal MouseObject MouseOverItem = new MouseObject();

        [NonSerialized]
        private PointUnitCircle m_pucGestureStartCenter;

        [NonSerialized]
        private PointFloatRD m_pfGestureStart;

        /// <summary>
        /// Center of the unit circle on screen. The zoom center is the unit-circle point at the middle of the
        /// graph area; unit-circle Y grows upwards, screen Y downwards.
        /// </summary>
        internal PointFloatRD DrawingCenter
        {
            get
            {
                double dRadius = m_fDiameterNaturalPx * m_fZoomScale / 2.0;
                double dCenterX = PUB.X + PUB.Width / 2.0;
                double dCenterY = PUB.Y + PUB.Height / 2.0;
                double dZoomX = m_pucZoomCenter != null ? m_pucZoomCenter.X : 0;
                double dZoomY = m_pucZoomCenter != null ? m_pucZoomCenter.Y : 0;
                return new PointFloatRD((float)(dCenterX - dZoomX * dRadius), (float)(dCenterY + dZoomY * dRadius));
            }
        }

        /// <summary>Zoomed diameter of the unit circle in pixels.</summary>
        internal float Diameter
        {
            get { return m_fDiameterNaturalPx * m_fZoomScale; }
        }

        /// <summary>The graph circle's centre and diameter (011's drawing's names).</summary>
        internal PointFloatRD khcbz
        {
            get { return DrawingCenter; }
        }

        internal float khcca
        {
            get { return Diameter; }
        }

        /// <summary>
        /// Radius of the unit circle in pixels at the given zoom scale.
        /// </summary>
        protected virtual double CalcRadius(double zoomFactor)
        {
            return m_fDiameterNaturalPx * zoomFactor / 2.0;
        }

        /// <summary>
        /// Radius of an axis in pixels at the given zoom scale: the zoomed diameter less the axis' label space.
        /// </summary>
        protected double CalcRadius(double zoomFactor, AxisRoundBase axis)
        {
            return axis.YMC(m_fDiameterNaturalPx * zoomFactor) / 2.0;
        }

        /// <summary>
        /// Recalculates the view after a zoom, pan or resize. The views extend it with their axes.
        /// </summary>
        protected virtual void HandleViewChanged()
        {
            RAC = Diameter;
            m_dOuterRadSq = Math.Pow(RAC / 2.0, 2.0);
            GraphClipRect = PUB;
            m_bContentMaskDirty = true;
        }

        internal override void ResizeGraph(bool bImmediate = false)
        {
            CalcMarginEffects();
            m_fDiameterNaturalPx = Math.Max(0f, Math.Min(PUB.Width, PUB.Height));
            HandleViewChanged();
        }

        internal override void UpdateGraphLayout()
        {
            ResizeGraph(true);
        }

        #endregion

        #region Zoom and pan

        /// <summary>
        /// Moves the zoom center. Returns false when a BeforePanning handler cancels the move.
        /// </summary>
        internal bool SetZoomCenter(PointUnitCircle center, bool bFireEvents)
        {
            if (center == null)
                return false;
            if (bFireEvents && FireBeforePanningEvent(center))
                return false;

            PointUnitCircle oldCenter = new PointUnitCircle(m_pucZoomCenter.X, m_pucZoomCenter.Y);
            m_pucZoomCenter.ShallowClone(center);
            ZoomCenterChanged();
            HandleViewChanged();
            if (bFireEvents)
                FirePannedEvent(oldCenter);
            oldCenter.Dispose();
            return true;
        }

        /// <summary>
        /// Sets the zoom scale; the unit-circle point under the given screen point stays in place.
        /// </summary>
        internal void ZoomAt(PointFloatRD point, float fZoomScale)
        {
            if (float.IsNaN(fZoomScale) || fZoomScale <= 0f || m_fDiameterNaturalPx <= 0f)
                return;
            PointFloatRD center = DrawingCenter;
            double dOldRadius = Diameter / 2.0;
            // Unit-circle point under the screen point before the zoom.
            double dUx = (point.X - center.X) / dOldRadius;
            double dUy = -(point.Y - center.Y) / dOldRadius;
            m_fZoomScale = fZoomScale;
            double dNewRadius = Diameter / 2.0;
            double dMidX = PUB.X + PUB.Width / 2.0;
            double dMidY = PUB.Y + PUB.Height / 2.0;
            // The zoom center that keeps (dUx, dUy) under the screen point.
            double dZx = dUx - (point.X - dMidX) / dNewRadius;
            double dZy = dUy + (point.Y - dMidY) / dNewRadius;
            m_pucZoomCenter.ShallowClone(new PointUnitCircle(dZx, dZy));
            ZoomCenterChanged();
            HandleViewChanged();
        }

        /// <summary>
        /// Makes a zoom rectangle square (the graph is a circle) with non-negative sides: the larger side is kept, around
        /// the rectangle's centre when asked, otherwise from its first corner.
        /// </summary>
        internal static void FixAspectRatio(ref RectangleF rect, bool bKeepCenter)
        {
            float fSide = Math.Max(Math.Abs(rect.Width), Math.Abs(rect.Height));
            if (bKeepCenter)
            {
                float fCenterX = rect.X + rect.Width / 2f;
                float fCenterY = rect.Y + rect.Height / 2f;
                rect = new RectangleF(fCenterX - fSide / 2f, fCenterY - fSide / 2f, fSide, fSide);
            }
            else
            {
                float fX = rect.Width < 0 ? rect.X - fSide : rect.X;
                float fY = rect.Height < 0 ? rect.Y - fSide : rect.Y;
                rect = new RectangleF(fX, fY, fSide, fSide);
            }
        }

        /// <summary>
        /// Mouse wheel over the view: with wheel zooming on, zooms in (wheel forward) or out by the zoom factor, keeping
        /// the point under the mouse in place. True when the view zoomed.
        /// </summary>
        internal virtual bool GHC(System.Windows.Input.MouseWheelEventArgs eventArguments, LightningChart chart)
        {
            ZoomPanOptionsRound options = QHC();
            if (chart == null || options == null || !options.m_mouseWheelZooming || eventArguments.Delta == 0)
                return false;
            double dFactor = options.m_dZoomFactor > 1.0 ? options.m_dZoomFactor : 2.0;
            System.Windows.Point point = eventArguments.GetPosition(chart);
            float fScale = (float)(eventArguments.Delta > 0 ? m_fZoomScale * dFactor : m_fZoomScale / dFactor);
            ZoomAt(new PointFloatRD((float)point.X, (float)point.Y), fScale);
            return true;
        }

        /// <summary>
        /// Zooms to a screen rectangle: its centre becomes the zoom centre and it fills the graph area.
        /// </summary>
        internal void IHE(RectangleF rect)
        {
            if (rect.Width <= 0 || rect.Height <= 0 || PUB.Width <= 0 || PUB.Height <= 0)
                return;
            PointFloatRD center = CoordToUCValue(new PointFloatRD(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f), false);
            if (float.IsNaN(center.X) || float.IsNaN(center.Y))
                return;
            m_fZoomScale *= Math.Min(PUB.Width / rect.Width, PUB.Height / rect.Height);
            m_pucZoomCenter.ShallowClone(new PointUnitCircle(center.X, center.Y));
            ZoomCenterChanged();
            HandleViewChanged();
        }

        /// <summary>
        /// Converts a screen point to unit-circle coordinates of the current view.
        /// </summary>
        internal PointFloatRD CoordToUCValue(PointFloatRD coord, bool bUseDip)
        {
            PointFloatRD center = DrawingCenter;
            double dRadius = Diameter / 2.0;
            if (dRadius <= 0)
                return new PointFloatRD(float.NaN, float.NaN);
            return new PointFloatRD((float)((coord.X - center.X) / dRadius), (float)(-(coord.Y - center.Y) / dRadius));
        }

        /// <summary>
        /// The unit-circle point under a screen point (the drawing code's names).
        /// </summary>
        internal PointUnitCircle LHE(PointFloatRD coord, bool bUseDip)
        {
            return new PointUnitCircle(CoordToUCValue(coord, bUseDip));
        }

        internal PointUnitCircle jtatk(PointFloatRD coord)
        {
            return LHE(coord, false);
        }

        internal PointUnitCircle UnProject(PointFloatRD coord, bool bUseDip)
        {
            return LHE(coord, bUseDip);
        }

        // The conversions under the Smith grid's names.
        internal PointFloatRD UCToCoords(PointFloatRD value, bool bUseDip)
        {
            return UCValueToCoord(value, bUseDip);
        }

        internal PointFloatRD MHE(PointFloatRD value, bool bUseDip)
        {
            return UCValueToCoord(value, bUseDip);
        }

        internal void LHE(ref PointFloatRD coord, bool bUseDip)
        {
            coord = CoordToUCValue(coord, bUseDip);
        }

        internal void CoordsToUC(ref PointFloatRD coord, bool bUseDip)
        {
            coord = CoordToUCValue(coord, bUseDip);
        }

        internal void CoordsToUCValue(ref PointFloat coord, bool bUseDip)
        {
            coord = CoordToUCValue(coord, bUseDip);
        }

        /// <summary>
        /// Converts a unit-circle point to screen coordinates of the current view.
        /// </summary>
        internal PointFloatRD UCValueToCoord(PointFloatRD value, bool bUseDip)
        {
            PointFloatRD center = DrawingCenter;
            double dRadius = Diameter / 2.0;
            return new PointFloatRD((float)(center.X + value.X * dRadius), (float)(center.Y - value.Y * dRadius));
        }

        internal void MultiTouchZoom(PointInt point, float fZoomScale)
        {
            ZoomAt(new PointFloatRD(point.X, point.Y), fZoomScale);
        }

        internal void MultiTouchStart(float x, float y)
        {
            m_pfGestureStart = new PointFloatRD(x, y);
            m_pucGestureStartCenter = new PointUnitCircle(m_pucZoomCenter.X, m_pucZoomCenter.Y);
        }

        /// <summary>
        /// Pans by the total offset since <see cref="MultiTouchStart"/>.
        /// </summary>
        internal void MultiTouchTranslate(float dx, float dy)
        {
            if (m_pucGestureStartCenter == null || Diameter <= 0f)
                return;
            double dRadius = Diameter / 2.0;
            SetZoomCenter(new PointUnitCircle(m_pucGestureStartCenter.X - dx / dRadius, m_pucGestureStartCenter.Y + dy / dRadius), true);
        }

        /// <summary>
        /// Screen bounds of the series' points that take part in fitting the view to its data.
        /// </summary>
        protected abstract RectangleF GetDataBounds();

        /// <summary>True when a BeforePanning handler cancels the move to the new centre.</summary>
        protected virtual bool FireBeforePanningEvent(PointUnitCircle newCenter)
        {
            // The round base has no panning events (the Smith view raises its own), so nothing cancels the pan.
            return false;
        }

        /// <summary>True when a Panned handler cancels the rendering after the move.</summary>
        protected virtual bool FirePannedEvent(PointUnitCircle oldCenter)
        {
            // The round base has no panning events (the Smith view raises its own), so nothing cancels the rendering.
            return false;
        }

        /// <summary>
        /// The zoom centre moved (the view's items follow it in HandleViewChanged): the chart draws the view again.
        /// </summary>
        protected virtual void ZoomCenterChanged()
        {
            SDC(this, this, 0u, "");
        }

        internal abstract ZoomPanOptionsRound QHC();

        internal ZoomPanOptionsRound GetZoomPanOptions()
        {
            return QHC();
        }

        #endregion

        #region Legend box

        /// <summary>Makes the legend box of the view's kind (the polar and Smith views).</summary>
        protected abstract void CreateLegendBox();

        protected void SetLegendBox(LegendBoxRound value)
        {
            if (value == m_legendBox)
                return;
            if (m_legendBox != null)
                m_legendBox.Dispose();
            m_legendBox = value;
            if (m_legendBox != null)
                m_legendBox.TDC(this);
        }

        #endregion

        #region Contents

        /// <summary>The view's event markers (null when it has no list).</summary>
        internal abstract IEnumerator<RoundEventMarkerBase> AIC(bool bOption = false);

        internal virtual global::A.PF<AnnotationRound> YHC(bool bOption = false)
        {
            return new global::A.PF<AnnotationRound>();
        }

        /// <summary>The view's series.</summary>
        internal abstract List<SeriesBaseRound> ZHC();

        /// <summary>The view's series and sectors, one list after another.</summary>
        internal abstract IEnumerator XHC();

        /// <summary>
        /// Nearest point of a series to a screen point, and the squared distance to it.
        /// </summary>
        internal virtual PointFloatRD VHC(PointFloatRD point, SeriesBaseRound series, out double distance)
        {
            distance = double.NaN;
            return new PointFloatRD(float.NaN, float.NaN);
        }

        /// <summary>Nearest point of a series to a screen point (the event markers' snapping; VHC).</summary>
        internal PointFloatRD GetClosestPoint(PointFloatRD point, SeriesBaseRound series, out double distance)
        {
            return VHC(point, series, out distance);
        }

        /// <summary>
        /// Nearest point of the view's series that allow marker snapping to a screen point; result is left as it is
        /// when no series has a point. True when a point was found.
        /// </summary>
        internal bool GetClosestPoint(PointFloatRD point, ref PointFloatRD result)
        {
            double best = double.MaxValue;
            bool found = false;
            foreach (SeriesBaseRound series in ZHC())
            {
                if (series == null || !series.AllowMarkerSnapping)
                    continue;
                double distance;
                PointFloatRD candidate = VHC(point, series, out distance);
                if (double.IsNaN(distance) || float.IsNaN(candidate.X) || distance >= best)
                    continue;
                best = distance;
                result = candidate;
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Values of the nearest point of a series to a screen point.
        /// </summary>
        internal virtual void WHC(PointFloatRD point, SeriesBaseRound series, out double distance, out double value1, out double value2)
        {
            distance = double.NaN;
            value1 = double.NaN;
            value2 = double.NaN;
        }

        /// <summary>
        /// Checks the view's lists before drawing; true when the contents changed.
        /// </summary>
        internal virtual bool UHC()
        {
            // The round base holds no lists of its own (the polar and Smith views compare theirs), so nothing changed here.
            return false;
        }

        /// <summary>
        /// Clean-up after a frame.
        /// </summary>
        internal virtual void JHC()
        {
            // The graph background's bitmap texture is released like the views release their items' (made again when drawn).
            if (m_fillGraph != null && m_fillGraph.m_bitmapFill != null)
                m_fillGraph.m_bitmapFill.MRC();
        }

        /// <summary>
        /// Updates the event markers after the view changed (the views update their markers, the base the annotations:
        /// their draw data is made again at the new place).
        /// </summary>
        internal virtual void SHC()
        {
            global::A.PF<AnnotationRound> annotations = YHC();
            while (annotations != null && annotations.MoveNext())
            {
                if (annotations.Current != null)
                    annotations.Current.GEC();
            }
        }

        /// <summary>
        /// Frees the event markers' draw data; with creatingDeviceOrDisposing their engine resources go too.
        /// </summary>
        public virtual void FreeMarkersDrawData(bool creatingDeviceOrDisposing = false)
        {
            IEnumerator<RoundEventMarkerBase> markers = AIC();
            while (markers != null && markers.MoveNext())
            {
                if (markers.Current != null)
                    markers.Current.InvalidateRenderData(creatingDeviceOrDisposing);
            }
        }

        /// <summary>
        /// The view taken by the chart (025's view setters call it before TDC).
        /// </summary>
        internal void BHC()
        {
            // A round view makes its parts in Construct and lays itself out on TDC and the frame, so nothing is left here.
        }

        /// <summary>
        /// 011's free step for the view's axes (the chart's resource release): drops the axes' cached draw data (YGC).
        /// </summary>
        internal void xotob()
        {
            YGC();
        }

        /// <summary>
        /// 011's free step for the view's draw data (the chart's resource release and its sweep-page drawing): the view
        /// drops its draw data (ZGC), which is rebuilt on the next frame; releaseData does not change what a round view
        /// drops (its markers are freed by FreeMarkersDrawData).
        /// </summary>
        internal void vwhvf(bool releaseData)
        {
            ZGC();
        }

        /// <summary>
        /// 011's step after the margins change in the sweep-page drawing: the series' and sectors' drawing coordinates are
        /// updated (AHC).
        /// </summary>
        internal void vwhve()
        {
            AHC();
        }

        #endregion

        #region Mouse

        // The round base's share of the mouse checks is the legend box (ObjectType.LegendBox) and its scroll bars; the
        // views handle their axes, series and sectors and then ask the base.

        /// <summary>Before a round of mouse checks: the title under the mouse is found again.</summary>
        protected virtual void MouseCheckStarting()
        {
            MouseOverItem.Item = null;
        }

        protected virtual bool MouseDownCheck(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, bool front = true)
        {
            if (type != View2D.ObjectType.LegendBox || m_legendBox == null || !m_legendBox.m_bVisible)
                return false;
            return HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, m_legendBox);
        }

        protected virtual void MouseUpCheck(View2D.ObjectType type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, bool front = true)
        {
            if (type != View2D.ObjectType.LegendBox || m_legendBox == null)
                return;
            HandleMouseUpOnLegendBoxScrollBars(m_legendBox, eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit);
            HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, m_legendBox);
        }

        protected virtual bool MouseClickCheck(View2D.ObjectType type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, bool front = true)
        {
            if (type != View2D.ObjectType.LegendBox || m_legendBox == null || !m_legendBox.m_bVisible)
                return false;
            if (HandleMouseClickedOnLegendBoxScrollBars(m_legendBox, eventArguments, eventType, bIsOutsideGraphArea))
                return true;
            if (!m_legendBox.m_bMouseInteraction)
                return false;
            // The entries (series, sectors) are tested first, as the XY view's click step and the views' release steps test
            // theirs: a check box, or with check boxes hidden a title (OnMouseClick, which names the title's item for the
            // legend's SeriesTitleMouseClick / SeriesTitleMouseDoubleClick).
            for (IEnumerator entries = XHC(); entries.MoveNext();)
            {
                LegendBoxMouseObject entry = entries.Current is SeriesPolar.SeriesBasePolar ? ((SeriesPolar.SeriesBasePolar)entries.Current).cjktm
                    : entries.Current is SeriesSmith.SeriesBaseSmith ? ((SeriesSmith.SeriesBaseSmith)entries.Current).cjktm : (entries.Current as SeriesPolar.Sector)?.m_vlegendBoxMouseObject;
                if (entry != null && (m_legendBox.m_bShowCheckboxes ? entry.K(H.FU, H.GU, m_legendBox, this) : !m_legendBox.m_bMoveFromSeriesTitle && entry.L(H.FU, H.GU, m_legendBox, this)))
                    return true;
            }
            m_legendBox.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, bIsOutsideGraphArea, false);
            if (m_legendBox.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Idle)
                return false;
            RUB.Item = m_legendBox;
            return true;
        }

        protected virtual bool HandleMouseMoved(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled, bool front = true)
        {
            if (type != View2D.ObjectType.LegendBox || m_legendBox == null || !m_legendBox.m_bVisible || m_legendBox == mibHandled)
                return false;
            if (HandleMouseMoveOnLegendBoxScrollBars(m_legendBox, eventArguments, bIsOutsideGraphArea))
                return true;
            return HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, m_legendBox);
        }

        // The view's mouse steps, in 012's polar view's order: legend box, annotations (here), axes, sectors in front,
        // series, sectors behind, each kind through the checks above as the views override them. A press tests the
        // sectors whose m_bIsBehind is the flag given; the other checks test those whose m_bIsBehind differs from it.

        /// <summary>The view's annotations, the last added (drawn on top) first.</summary>
        private List<AnnotationRound> MouseAnnotations()
        {
            List<AnnotationRound> list = new List<AnnotationRound>();
            for (global::A.PF<AnnotationRound> annotations = YHC(); annotations.MoveNext();)
                list.Insert(0, annotations.Current);
            return list;
        }

        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            base.MouseDown(eventArguments, eventType, chart);
            bool outside = !m_bMouseIsOverGraph;
            MouseCheckStarting();
            if (MouseDownCheck(ObjectType.LegendBox, eventArguments, outside))
                return true;
            foreach (AnnotationRound annotation in MouseAnnotations())
                if (HandleMouseDownAction(eventArguments, outside, annotation))
                    return true;
            return MouseDownCheck(ObjectType.Axis, eventArguments, outside) || MouseDownCheck(ObjectType.Sectors, eventArguments, outside, false)
                || MouseDownCheck(ObjectType.Series, eventArguments, outside) || MouseDownCheck(ObjectType.Sectors, eventArguments, outside, true);
        }

        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            bool outside = !m_bMouseIsOverGraph, first = true, exit = false;
            MouseUpCheck(ObjectType.LegendBox, eventArguments, eventType, outside, ref first, ref exit);
            foreach (AnnotationRound annotation in MouseAnnotations())
                HandleMouseUpAction(eventArguments, eventType, outside, ref first, ref exit, annotation);
            MouseUpCheck(ObjectType.Axis, eventArguments, eventType, outside, ref first, ref exit);
            MouseUpCheck(ObjectType.Sectors, eventArguments, eventType, outside, ref first, ref exit, true);
            MouseUpCheck(ObjectType.Series, eventArguments, eventType, outside, ref first, ref exit);
            MouseUpCheck(ObjectType.Sectors, eventArguments, eventType, outside, ref first, ref exit, false);
            return exit;
        }

        protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            base.MouseClicked(eventArguments, eventType, chart);
            bool outside = !m_bMouseIsOverGraph;
            MouseCheckStarting();
            if (MouseClickCheck(ObjectType.LegendBox, eventArguments, eventType, outside))
                return true;
            // A click selects an annotation (its nibs are made on the next frame).
            foreach (AnnotationRound annotation in MouseAnnotations())
            {
                annotation.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, false, outside, false);
                if (annotation.MouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    RUB.Item = annotation;
                    return true;
                }
            }
            return MouseClickCheck(ObjectType.Axis, eventArguments, eventType, outside) || MouseClickCheck(ObjectType.Sectors, eventArguments, eventType, outside, true)
                || MouseClickCheck(ObjectType.Series, eventArguments, eventType, outside) || MouseClickCheck(ObjectType.Sectors, eventArguments, eventType, outside, false);
        }

        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            bool outside = !m_bMouseIsOverGraph;
            // The item pressed, dragged, resized or rotated (the one the view kept) takes the move first.
            MouseItemBase handled = RUB.Item as MouseItemBase;
            if (handled != null && HandleMouseMoveAction(eventArguments, outside, handled))
                return true;
            MouseCheckStarting();
            if (HandleMouseMoved(ObjectType.LegendBox, eventArguments, outside, handled))
                return true;
            foreach (AnnotationRound annotation in MouseAnnotations())
                if (annotation != handled && HandleMouseMoveAction(eventArguments, outside, annotation))
                    return true;
            return HandleMouseMoved(ObjectType.Axis, eventArguments, outside, handled) || HandleMouseMoved(ObjectType.Sectors, eventArguments, outside, handled, true)
                || HandleMouseMoved(ObjectType.Series, eventArguments, outside, handled) || HandleMouseMoved(ObjectType.Sectors, eventArguments, outside, handled, false);
        }

        #endregion
    }
}
