// Written for this build from its callers (the polar and Smith views that derive from it, the round axes, series and
// markers, and the main control's round-view drawing and touch zoom): no file of the tree declares it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewRound
{
    /// <summary>
    /// Base class of the round views (polar, Smith). The round axes draw around a unit circle whose origin lies at
    /// DrawingCenter and whose radius is ZU pixels; the zoom centre (a unit-circle point) is shown at the centre of
    /// the graph area and the zoom scale enlarges the natural diameter (the largest circle that fits the area).
    /// </summary>
    [Serializable]
    public abstract partial class ViewRoundBase : View2D
    {
        /// <summary>Diameter of the largest circle that fits the graph area, in pixels.</summary>
        [NonSerialized]
        internal float m_fDiameterNaturalPx;

        /// <summary>Zoom scale: 1 shows the natural diameter.</summary>
        internal float m_fZoomScale = 1f;

        /// <summary>Zoomed diameter (natural diameter times the zoom scale), in pixels.</summary>
        [NonSerialized]
        internal double XU;

        /// <summary>Diameter of the unit circle as the first axis draws it, in pixels.</summary>
        [NonSerialized]
        internal double YU;

        /// <summary>Radius of the unit circle in pixels (half of YU).</summary>
        [NonSerialized]
        internal float ZU;

        /// <summary>Square of the zoomed outer radius, for hit tests without a square root.</summary>
        [NonSerialized]
        internal double m_dOuterRadSq;

        [NonSerialized]
        internal bool m_bContentMaskDirty = true;

        [NonSerialized]
        internal bool m_bZoomScaleDirty = true;

        /// <summary>The unit-circle point shown at the centre of the graph area.</summary>
        internal PointUnitCircle m_pucZoomCenter;

        /// <summary>Screen position of the unit circle's origin, in pixels.</summary>
        [NonSerialized]
        private PointFloat m_drawingCenter;

        /// <summary>The legend box of the view.</summary>
        internal LegendBoxRound m_legendBox;

        /// <summary>Text items of the axis titles, batched for drawing.</summary>
        [NonSerialized]
        internal List<BatchTextDrawItem> KV = new List<BatchTextDrawItem>();

        protected ViewRoundBase()
        {
            Construct();
        }

        protected ViewRoundBase(LightningChartUltimate owner)
            : base(owner)
        {
            Construct();
        }

        /// <summary>Creates the view's parts; the views override it and call the base first or last.</summary>
        protected virtual void Construct()
        {
            if (m_pucZoomCenter == null)
            {
                m_pucZoomCenter = new PointUnitCircle(0, 0, this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_pucZoomCenter != null)
            {
                m_pucZoomCenter.Dispose();
            }
            m_pucZoomCenter = null;
            base.Dispose(disposing);
        }

        #region Geometry

        /// <summary>Screen position of the unit circle's origin, in pixels.</summary>
        internal PointFloat DrawingCenter
        {
            get { return m_drawingCenter; }
            set { m_drawingCenter = value; }
        }

        /// <summary>Zoomed diameter in pixels.</summary>
        internal float Diameter
        {
            get { return (float)XU; }
        }

        /// <summary>The largest diameter the graph area holds, in pixels.</summary>
        internal double MaxDiameter
        {
            get { return m_fDiameterNaturalPx; }
        }

        /// <summary>The graph area (inside the margins), in pixels.</summary>
        internal RectangleF GraphArea
        {
            get
            {
                Rectangle r = (O != null) ? GetMarginsRectPixels() : Rectangle.Empty;
                return new RectangleF(r.X, r.Y, r.Width, r.Height);
            }
        }

        /// <summary>The graph area, under the name the Smith grid reads it by.</summary>
        internal RectangleF ClientArea
        {
            get { return GraphArea; }
        }

        /// <summary>Size of the view (the whole chart area), in pixels.</summary>
        internal SizeF ViewSize
        {
            get { return (O != null) ? new SizeF(O.WB, O.XB) : SizeF.Empty; }
        }

        /// <summary>The view itself as the unit circle's coordinate mapper (the Smith grid calls it so).</summary>
        internal ViewRoundBase CoordinateMapper
        {
            get { return this; }
        }

        /// <summary>Radius in pixels that the view has at the given zoom factor.</summary>
        protected abstract double CalcRadius(double zoomFactor);

        /// <summary>Radius of the given axis's circle at the given zoom factor.</summary>
        protected double CalcRadius(double zoomFactor, AxisRoundBase axis)
        {
            return m_fDiameterNaturalPx * zoomFactor / 2.0;
        }

        /// <summary>The graph area the view was last laid out for.</summary>
        private RectangleF m_lastGraphArea;

        /// <summary>
        /// The frame's layout of the view (polar and Smith), before the view is drawn: when the graph area changed,
        /// the natural diameter (the largest circle the area holds) is taken from it, then the view (circle, axes,
        /// series) is laid out for it.
        /// </summary>
        internal void UpdateDeploymentForResize()
        {
            RectangleF area = GraphArea;
            if (area != m_lastGraphArea)
            {
                m_lastGraphArea = area;
                m_fDiameterNaturalPx = Math.Max(0f, Math.Min(area.Width, area.Height));
                HandleViewChanged();
            }
        }

        /// <summary>
        /// Places the drawing centre from the zoom centre (the zoom centre lands on the middle of the graph area),
        /// with the natural diameter the layout took (UpdateDeploymentForResize).
        /// </summary>
        protected virtual void HandleViewChanged()
        {
            RectangleF area = GraphArea;
            if (XU <= 0)
            {
                XU = m_fDiameterNaturalPx * m_fZoomScale;
            }
            if (YU <= 0)
            {
                YU = XU;
                ZU = (float)(YU / 2.0);
            }
            double zx = (m_pucZoomCenter != null) ? m_pucZoomCenter.X : 0.0;
            double zy = (m_pucZoomCenter != null) ? m_pucZoomCenter.Y : 0.0;
            float cx = area.X + area.Width / 2f;
            float cy = area.Y + area.Height / 2f;
            m_drawingCenter = new PointFloat((float)(cx - zx * ZU), (float)(cy + zy * ZU));
            m_bZoomScaleDirty = false;
        }

        protected override void HandleMarginsChanged()
        {
            base.HandleMarginsChanged();
            UpdateDeploymentForResize();
        }

        /// <summary>Converts a unit-circle point to screen coordinates (DIPs when useDIP is set).</summary>
        internal void UCValueToCoord(ref PointFloat coord, bool useDIP)
        {
            float x = m_drawingCenter.X + coord.X * ZU;
            float y = m_drawingCenter.Y - coord.Y * ZU;
            if (useDIP && O != null && O.GF > 0)
            {
                x /= O.GF;
                y /= O.GF;
            }
            coord = new PointFloat(x, y);
        }

        /// <summary>Converts a unit-circle point to screen coordinates (the Smith grid's name).</summary>
        internal PointFloat UCValueToCoord(PointFloat coord, bool useDIP)
        {
            UCValueToCoord(ref coord, useDIP);
            return coord;
        }

        /// <summary>Converts a unit-circle point to screen coordinates.</summary>
        internal PointFloat UCValueToCoords(PointFloat coord, bool useDIP)
        {
            UCValueToCoord(ref coord, useDIP);
            return coord;
        }

        /// <summary>Converts screen coordinates (DIPs when useDIP is set) to a unit-circle point.</summary>
        internal void CoordsToUCValue(ref PointFloat coord, bool useDIP)
        {
            float x = coord.X;
            float y = coord.Y;
            if (useDIP && O != null && O.GF > 0)
            {
                x *= O.GF;
                y *= O.GF;
            }
            if (ZU == 0)
            {
                coord = PointFloat.NaN;
                return;
            }
            coord = new PointFloat((x - m_drawingCenter.X) / ZU, (m_drawingCenter.Y - y) / ZU);
        }

        /// <summary>The unit-circle point at the given screen coordinates.</summary>
        internal PointUnitCircle QOD(PointFloat screen, bool useDIP)
        {
            CoordsToUCValue(ref screen, useDIP);
            return new PointUnitCircle(screen);
        }

        #endregion

        #region Zoom and pan

        /// <summary>Sets the zoom centre (copying the values); false when the centre is not a finite point.</summary>
        internal bool SetZoomCenter(PointUnitCircle center, bool force = false)
        {
            if (center == null || double.IsNaN(center.X) || double.IsNaN(center.Y) || double.IsInfinity(center.X) || double.IsInfinity(center.Y))
            {
                return false;
            }
            if (!force && m_pucZoomCenter != null && m_pucZoomCenter.X == center.X && m_pucZoomCenter.Y == center.Y)
            {
                return true;
            }
            PointUnitCircle oldCenter = new PointUnitCircle(m_pucZoomCenter != null ? m_pucZoomCenter.X : 0, m_pucZoomCenter != null ? m_pucZoomCenter.Y : 0, null);
            if (FireBeforePanningEvent(center))
            {
                return false;
            }
            if (m_pucZoomCenter == null)
            {
                m_pucZoomCenter = new PointUnitCircle(center.X, center.Y, this);
            }
            else if (m_pucZoomCenter != center)
            {
                m_pucZoomCenter.CopyValues(center);
            }
            HandleViewChanged();
            ZoomCenterChanged();
            FirePannedEvent(oldCenter);
            return true;
        }

        /// <summary>Called after the zoom centre changed.</summary>
        protected virtual void ZoomCenterChanged()
        {
            WEC(this, m_pucZoomCenter, 0u, "");
        }

        /// <summary>Tells the listeners that the view is about to pan; true cancels.</summary>
        protected virtual bool FireBeforePanningEvent(PointUnitCircle newCenter)
        {
            // A round view without pan events of its own (the polar view) lets every pan through; Smith overrides.
            return false;
        }

        /// <summary>Tells the listeners that the view panned; true cancels rendering.</summary>
        protected virtual bool FirePannedEvent(PointUnitCircle oldCenter)
        {
            // A round view without pan events of its own (the polar view) never cancels the frame; Smith overrides.
            return false;
        }

        /// <summary>Sets the zoom scale (at least a small positive value) and lays the view out again.</summary>
        internal void SetZoomScale(float scale)
        {
            if (float.IsNaN(scale) || scale <= 0f)
            {
                return;
            }
            m_fZoomScale = scale;
            m_bZoomScaleDirty = true;
            XU = 0;
            YU = 0;
            HandleViewChanged();
        }

        /// <summary>Zooms to the given scale keeping the unit-circle point under the given screen point in place.</summary>
        internal void MOD(PointInt screenCenter, float zoomScale)
        {
            PointFloat before = new PointFloat(screenCenter.X, screenCenter.Y);
            CoordsToUCValue(ref before, false);
            SetZoomScale(zoomScale);
            PointFloat after = new PointFloat(screenCenter.X, screenCenter.Y);
            CoordsToUCValue(ref after, false);
            if (m_pucZoomCenter != null && !before.IsNaN && !after.IsNaN)
            {
                SetZoomCenter(new PointUnitCircle(m_pucZoomCenter.X + before.X - after.X, m_pucZoomCenter.Y + before.Y - after.Y, null));
            }
        }

        /// <summary>Widens or heightens the rectangle so that it has the graph area's aspect ratio.</summary>
        internal void FixAspectRatio(ref RectangleF rect, bool keepCenter = false)
        {
            RectangleF area = GraphArea;
            if (area.Width <= 0 || area.Height <= 0)
            {
                return;
            }
            float x = Math.Min(rect.Left, rect.Right);
            float y = Math.Min(rect.Top, rect.Bottom);
            float w = Math.Abs(rect.Width);
            float h = Math.Abs(rect.Height);
            float aspect = area.Width / area.Height;
            float cx = x + w / 2f;
            float cy = y + h / 2f;
            if (w / Math.Max(h, 1e-6f) < aspect)
            {
                w = h * aspect;
            }
            else
            {
                h = w / aspect;
            }
            rect = new RectangleF(cx - w / 2f, cy - h / 2f, w, h);
        }

        /// <summary>Zooms so that the given screen rectangle fills the graph area.</summary>
        internal void NOD(RectangleF rect)
        {
            RectangleF area = GraphArea;
            if (rect.Width <= 0 || rect.Height <= 0 || area.Width <= 0)
            {
                return;
            }
            PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
            CoordsToUCValue(ref center, false);
            SetZoomScale(m_fZoomScale * area.Width / rect.Width);
            if (!center.IsNaN)
            {
                SetZoomCenter(new PointUnitCircle(center.X, center.Y, null));
            }
        }

        /// <summary>The zoom centre when the touch pan started (null when none is under way).</summary>
        [NonSerialized]
        private PointUnitCircle m_pucTouchPanStart;

        /// <summary>A touch pan starts at the screen point: the zoom centre of that moment is kept.</summary>
        internal void BeginTouchPan(float x, float y)
        {
            PointUnitCircle center = m_pucZoomCenter;
            m_pucTouchPanStart = new PointUnitCircle(center != null ? center.X : 0, center != null ? center.Y : 0, null);
        }

        /// <summary>
        /// Moves the zoom centre from where the touch pan started by the pan in pixels (x to the left and y upward are
        /// positive, as the chart gives them), in unit-circle units of the current radius.
        /// </summary>
        internal void TouchPan(float x, float y)
        {
            if (m_pucTouchPanStart == null)
            {
                BeginTouchPan(0, 0);
            }
            if (ZU <= 0)
            {
                return;
            }
            SetZoomCenter(new PointUnitCircle(m_pucTouchPanStart.X + x / ZU, m_pucTouchPanStart.Y + y / ZU, null));
        }

        /// <summary>A touch pan starts at the screen point (the polar and Smith frames' name); APD moves it by the pan
        /// since then.</summary>
        internal void ZOD(float x, float y)
        {
            BeginTouchPan(x, y);
        }

        internal void APD(float x, float y)
        {
            TouchPan(x, y);
        }

        /// <summary>The frame drew the circle at the current zoom: the zoom scale and the content mask are no longer new.</summary>
        internal void DrawingCompleted()
        {
            // Set again by a zoom (SetZoomScale) or a layout change; the axes' circles read the zoom flag.
            m_bZoomScaleDirty = false;
            m_bContentMaskDirty = false;
        }

        internal void DrawingOrAxisSizingFinished()
        {
            // The view was drawn (or failed) at its size: a resize that started (PFC) is over.
            m_bResizing = false;
        }

        /// <summary>The clip shape made last by MakeCircleClipDrawData (kept until the next one is made).</summary>
        private Arction.RenderingEngine.DrawData m_circleClipDrawData;

        /// <summary>
        /// Clip draw data of a whole circle of the radius round the centre, the thickness wide inward from it (a ring
        /// when thinner than the radius): the axes' clip shapes of the polar and Smith views; null without the
        /// chart's engine.
        /// </summary>
        protected Arction.RenderingEngine.DrawData MakeCircleClipDrawData(PointFloat center, double radius, double thickness)
        {
            if (O == null || O.m_rd == null)
                return null;
            PointFloat[] border = null;
            RectangleF area = new RectangleF();
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_circleClipDrawData);
            O.m_rd.MakeCircleSectorDrawData(center, 0, 2 * Math.PI, 0, 0, radius, Color.White, Color.White, thickness, ref border, ref area, ref m_circleClipDrawData);
            return m_circleClipDrawData;
        }

        /// <summary>Shows the whole circle again: zoom scale 1, centre at the origin.</summary>
        internal void ResetViewDocumentSize()
        {
            SetZoomScale(1f);
            SetZoomCenter(new PointUnitCircle(0, 0, null));
        }

        /// <summary>The bounds of the view's data in screen coordinates.</summary>
        protected virtual RectangleF GetDataBounds()
        {
            // The base view has no data of its own; the Smith view gives its series' bounds.
            return RectangleF.Empty;
        }

        #endregion

        #region Mouse

        /// <summary>Called before the view checks its items for a mouse event.</summary>
        protected virtual void MouseCheckStarting()
        {
            // The base view's items (legend box, annotations, markers) keep their own mouse state; the views reset their axes'.
        }

        /// <summary>
        /// The items the base view checks for the mouse, topmost first: for the series kind the view's event markers
        /// and annotations (they lie over the series), for the legend box kind its scroll bars and the legend box.
        /// </summary>
        private List<MouseItemBase> GetMouseItems(ObjectType type)
        {
            List<MouseItemBase> items = new List<MouseItemBase>();
            if (type == ObjectType.LegendBox)
            {
                if (m_legendBox != null)
                {
                    if (m_legendBox.m_horizontalScrollBar != null)
                        items.Add(m_legendBox.m_horizontalScrollBar);
                    if (m_legendBox.m_verticalScrollBar != null)
                        items.Add(m_legendBox.m_verticalScrollBar);
                    items.Add(m_legendBox);
                }
            }
            else if (type == ObjectType.Series)
            {
                ViewPolar.ViewPolarBase polarView = this as ViewPolar.ViewPolarBase;
                ViewSmith.ViewSmithBase smithView = this as ViewSmith.ViewSmithBase;
                if (polarView != null)
                {
                    items.AddRange(polarView.m_listEventMarkers);
                    items.AddRange(polarView.m_listAnnotations);
                }
                else if (smithView != null)
                {
                    items.AddRange(smithView.m_listEventMarkers);
                    items.AddRange(smithView.m_listAnnotations);
                }
                items.Reverse();
            }
            return items;
        }

        /// <summary>Checks the items of one kind for a mouse press; true when one took it.</summary>
        protected virtual bool MouseDownCheck(ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, bool front = true)
        {
            foreach (MouseItemBase item in GetMouseItems(type))
            {
                if (item != null && HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item))
                    return true;
            }
            return false;
        }

        /// <summary>Checks the items of one kind for a mouse release; bExit tells that one took it.</summary>
        protected virtual void MouseUpCheck(ObjectType type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, bool front = true)
        {
            foreach (MouseItemBase item in GetMouseItems(type))
            {
                if (item == null)
                    continue;
                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, item);
                if (bExit)
                    break;
            }
            if (type == ObjectType.LegendBox && O != null)
                O.m_actionedScrollBar = null;
        }

        /// <summary>Checks the items of one kind for a click; true when one took it (it becomes the mouse item).</summary>
        protected virtual bool MouseClickCheck(ObjectType type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, bool front = true)
        {
            foreach (MouseItemBase item in GetMouseItems(type))
            {
                if (item == null || !item.m_bMouseInteraction)
                    continue;
                item.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, true, bIsOutsideGraphArea, false);
                if (item.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    FS.Item = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>Checks the items of one kind for a mouse move, but the one that already had it; true when one took it.</summary>
        protected virtual bool HandleMouseMoved(ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled, bool front = true)
        {
            foreach (MouseItemBase item in GetMouseItems(type))
            {
                if (item != null && item != mibHandled && HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, item))
                    return true;
            }
            return false;
        }

        /// <summary>The legend box entry (series or sector) whose check box, as the frame drew it (XV.A), is at the point;
        /// null when none is or the box shows no check boxes. With title true, the entry whose title (XV.C) is there.</summary>
        private MouseItemBase LegendBoxCheckBoxAt(int x, int y, bool title = false)
        {
            if (!m_legendBox.m_bVisible || !m_legendBox.m_bMouseInteraction || !(title || m_legendBox.m_bShowCheckboxes))
                return null;
            List<MouseItemBase> entries = new List<MouseItemBase>();
            ViewPolar.ViewPolarBase polarView = this as ViewPolar.ViewPolarBase;
            ViewSmith.ViewSmithBase smithView = this as ViewSmith.ViewSmithBase;
            if (polarView != null)
            {
                entries.AddRange(polarView.HPD());
                entries.AddRange(polarView.m_listSectors);
            }
            else if (smithView != null)
            {
                entries.AddRange(smithView.m_listSmithLineSeries);
            }
            foreach (MouseItemBase entry in entries)
            {
                SeriesPolar.Sector sector = entry as SeriesPolar.Sector;
                LegendBoxMouseObject mouseObject = sector != null ? sector.XV : ((SeriesRound.SeriesBaseRound)entry).XV;
                if ((title ? mouseObject.C : mouseObject.A).Contains(x, y))
                    return entry;
            }
            return null;
        }

        /// <summary>Moving onto a legend box entry's title raises SeriesTitleMouseMoveOverOn, leaving it Off; the box
        /// keeps the entry under the mouse (m_mouseEventTarget).</summary>
        private void LegendBoxTitleMouseMove(int x, int y)
        {
            MouseItemBase title = LegendBoxCheckBoxAt(x, y, true);
            if (title == m_legendBox.m_mouseEventTarget)
                return;
            if (m_legendBox.m_mouseEventTarget != null)
                m_legendBox.SeriesTitleMouseMoveOver(false, (MouseMoveItem)m_legendBox.m_mouseEventTarget);
            m_legendBox.m_mouseEventTarget = title;
            if (title != null)
                m_legendBox.SeriesTitleMouseMoveOver(true, (MouseMoveItem)title);
        }

        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            MouseCheckStarting();
            // A press on a legend box check box is kept (UQ) for the release (MouseUp).
            m_legendBox.UQ = LegendBoxCheckBoxAt(chart.m_iMouseX, chart.m_iMouseY);
            if (m_legendBox.UQ != null)
                return true;
            bool outside = !GraphArea.Contains(eventArguments.X, eventArguments.Y);
            if (MouseDownCheck(ObjectType.LegendBox, eventArguments, outside) || MouseDownCheck(ObjectType.Axis, eventArguments, outside) || MouseDownCheck(ObjectType.Series, eventArguments, outside))
            {
                return true;
            }
            return base.MouseDown(eventArguments, eventType, chart);
        }

        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // The release of a press on a legend box check box is the box's: on the same box it shows or hides the entry.
            // The view reports the event handled, so the chart draws again.
            MouseItemBase checkBoxEntry = m_legendBox.UQ as MouseItemBase;
            if (checkBoxEntry != null)
            {
                if (checkBoxEntry == LegendBoxCheckBoxAt(chart.m_iMouseX, chart.m_iMouseY))
                {
                    checkBoxEntry.m_bVisible = !checkBoxEntry.m_bVisible;
                    m_legendBox.onCheckBoxStateChanged();
                }
                m_legendBox.UQ = null;
                return true;
            }
            bool outside = !GraphArea.Contains(eventArguments.X, eventArguments.Y);
            bool first = false;
            bool exit = false;
            MouseUpCheck(ObjectType.LegendBox, eventArguments, eventType, outside, ref first, ref exit);
            if (!exit)
            {
                MouseUpCheck(ObjectType.Axis, eventArguments, eventType, outside, ref first, ref exit);
            }
            if (!exit)
            {
                MouseUpCheck(ObjectType.Series, eventArguments, eventType, outside, ref first, ref exit);
            }
            return base.MouseUp(eventArguments, eventType, chart) || exit;
        }

        protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            bool outside = !GraphArea.Contains(eventArguments.X, eventArguments.Y);
            if (MouseClickCheck(ObjectType.LegendBox, eventArguments, eventType, outside) || MouseClickCheck(ObjectType.Axis, eventArguments, eventType, outside) || MouseClickCheck(ObjectType.Series, eventArguments, eventType, outside))
            {
                return true;
            }
            return base.MouseClicked(eventArguments, eventType, chart);
        }

        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            MouseCheckStarting();
            LegendBoxTitleMouseMove(chart.m_iMouseX, chart.m_iMouseY);
            bool outside = !GraphArea.Contains(eventArguments.X, eventArguments.Y);
            if (HandleMouseMoved(ObjectType.LegendBox, eventArguments, outside, null) || HandleMouseMoved(ObjectType.Axis, eventArguments, outside, null) || HandleMouseMoved(ObjectType.Series, eventArguments, outside, null))
            {
                return true;
            }
            return base.MouseMoved(eventArguments, eventType, chart);
        }

        #endregion

        /// <summary>Frees the draw data of the view's event markers (all of it when a device is created or the view disposed).</summary>
        public virtual void FreeMarkersDrawData(bool creatingDeviceOrDisposing = false)
        {
            foreach (MouseItemBase item in GetMouseItems(ObjectType.Series))
            {
                EventMarkers.RoundEventMarkerBase marker = item as EventMarkers.RoundEventMarkerBase;
                if (marker != null)
                    marker.QEC(creatingDeviceOrDisposing);
            }
        }

        /// <summary>The axes were set anew: the view lays itself out again.</summary>
        internal void NotifyNewCustomAxes()
        {
            HandleViewChanged();
        }

        /// <summary>An axis's layout changed: the view lays itself out again.</summary>
        internal void OnLayoutChanged()
        {
            HandleViewChanged();
        }

        /// <summary>The zoom and pan options of the view.</summary>
        internal abstract ZoomPanOptionsRound LGC();

        protected override void CreateZoomPanOptions()
        {
            // The polar and Smith bases make their own zoom options (LGC gives them); the base view keeps none.
        }

        /// <summary>
        /// The Smith series' point nearest to the screen point: its distance in pixels and its real and imaginary
        /// values (NaN when the series has no axis or points).
        /// </summary>
        internal void SolveNearestDataPoint(PointFloat coord, SeriesSmith.SeriesBaseSmith series, out double distance, out double real, out double imaginary)
        {
            distance = double.NaN;
            real = double.NaN;
            imaginary = double.NaN;
            if (series == null || series.m_axisSmith == null || series.m_aPoints == null)
            {
                return;
            }
            int count = Math.Min(series.PointCount, series.m_aPoints.Length);
            for (int i = 0; i < count; i++)
            {
                SmithSeriesPoint point = series.m_aPoints[i];
                PointFloat screen = series.m_axisSmith.ValueToCoord(new PointSmith(point.RealValue, point.ImgValue), false);
                double d = Math.Sqrt((screen.X - coord.X) * (screen.X - coord.X) + (screen.Y - coord.Y) * (screen.Y - coord.Y));
                if (double.IsNaN(distance) || d < distance)
                {
                    distance = d;
                    real = point.RealValue;
                    imaginary = point.ImgValue;
                }
            }
        }

        /// <summary>The series whose point the last snap of a marker to all series took (FGC).</summary>
        [NonSerialized]
        internal SeriesPolar.SeriesBasePolar seriesFound;

        /// <summary>
        /// Snaps p to the screen position of the point of the view's polar series nearest to the screen point, and
        /// keeps that series in seriesFound (p stays as it is when the view has no points).
        /// </summary>
        internal void FGC(PointFloat coord, ref PointFloat p)
        {
            ViewPolar.ViewPolarBase polarView = this as ViewPolar.ViewPolarBase;
            if (polarView == null)
            {
                return;
            }
            double nearest = double.NaN;
            foreach (SeriesPolar.SeriesBasePolar series in polarView.HPD())
            {
                double distanceSquared;
                PointFloat point = FGC(coord, series, out distanceSquared);
                if (!double.IsNaN(distanceSquared) && (double.IsNaN(nearest) || distanceSquared < nearest))
                {
                    nearest = distanceSquared;
                    p = point;
                    seriesFound = series;
                }
            }
        }

        /// <summary>
        /// The screen position of the series' point nearest to the screen point, and its squared distance in pixels
        /// (NaN, and the screen point itself, when the series has no axis or points).
        /// </summary>
        internal PointFloat FGC(PointFloat coord, SeriesRound.SeriesBaseRound series, out double distanceSquared)
        {
            distanceSquared = double.NaN;
            PointFloat nearestPoint = coord;
            SeriesPolar.SeriesBasePolar polarSeries = series as SeriesPolar.SeriesBasePolar;
            if (polarSeries == null || polarSeries.FP == null || polarSeries.m_aPoints == null)
            {
                return nearestPoint;
            }
            double minimum, maximum;
            polarSeries.FP.GetRange(out minimum, out maximum);
            int count = Math.Min(polarSeries.NZ, polarSeries.m_aPoints.Length);
            for (int i = 0; i < count; i++)
            {
                float x, y;
                polarSeries.FP.GetScreenCoordsFromPolarValues(polarSeries.m_aPoints[i].Angle, polarSeries.m_aPoints[i].Amplitude, minimum, maximum, out x, out y, false);
                double d = (x - coord.X) * (x - coord.X) + (y - coord.Y) * (y - coord.Y);
                if (double.IsNaN(distanceSquared) || d < distanceSquared)
                {
                    distanceSquared = d;
                    nearestPoint = new PointFloat(x, y);
                }
            }
            return nearestPoint;
        }

        /// <summary>
        /// The series' point nearest to the screen point: its distance in pixels, its angle and amplitude (NaN when
        /// the series has no axis or points).
        /// </summary>
        internal void GGC(PointFloat coord, SeriesPolar.SeriesBasePolar series, out double distance, out double angle, out double amplitude)
        {
            distance = double.NaN;
            angle = double.NaN;
            amplitude = double.NaN;
            if (series == null || series.FP == null || series.m_aPoints == null)
            {
                return;
            }
            double minimum, maximum;
            series.FP.GetRange(out minimum, out maximum);
            int count = Math.Min(series.NZ, series.m_aPoints.Length);
            for (int i = 0; i < count; i++)
            {
                float x, y;
                series.FP.GetScreenCoordsFromPolarValues(series.m_aPoints[i].Angle, series.m_aPoints[i].Amplitude, minimum, maximum, out x, out y, false);
                double d = Math.Sqrt((x - coord.X) * (x - coord.X) + (y - coord.Y) * (y - coord.Y));
                if (double.IsNaN(distance) || d < distance)
                {
                    distance = d;
                    angle = series.m_aPoints[i].Angle;
                    amplitude = series.m_aPoints[i].Amplitude;
                }
            }
        }
    }
}
