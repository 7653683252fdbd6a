/*
 * A Smith-chart view that owns one AxisSmith and a zoom-center point held in Smith values, and
 * keeps that point matched to the base view's unit-circle center in m_pucZoomCenter. HolderToChart
 * pushes the Smith point into the base through SetZoomCenter while m_bSettingZoomCenter is set.
 * ChartToHolder pulls the base center back into the point, from ZoomCenterChanged or when the axis
 * reports a change through WEC, and the flag stops the two directions from feeding each other.
 * HandleViewChanged derives the circle diameters from the axis and the zoom scale. Mouse handling
 * tries the axis before deferring to the base, panning events turn unit-circle centers into Smith
 * points for handlers, and EPD lays out legend entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesRound;
using RenderingDefinitions = Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.EventMarkers;

using System.ComponentModel;
using System.ComponentModel.Composition;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.ViewSmith
{
    /// <summary>
    /// A class that provides the properties for the Smith Chart.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class ViewSmith : ViewSmithBase
    {
        #region declarations

        private AxisSmith m_Axis = null;
        PointSmith m_pointZoomCenter = null;
        /// <summary>
        /// True only while HolderToChart is inside SetZoomCenter. WEC and ZoomCenterChanged check
        /// it so the point being applied is not overwritten from the base center partway through.
        /// </summary>
        bool m_bSettingZoomCenter = false;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public ViewSmith():
            base()
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public ViewSmith(LightningChartUltimate owner)
            : base(owner)
		{
		}

        #region delegates
        /// <summary>
        /// The delegate to use for handlers that receive the BeforePanning event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the BeforePanning event.")]
        public delegate void BeforePanningEventHandler(object sender, BeforePanningSmithEventArgs e);

        /// <summary>
        /// The delegate to use for handlers that receive the Panned event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the Panned event.")]
        public delegate void PannedEventHandler(object sender, PannedSmithEventArgs e);
        #endregion
        #region events
        [field: NonSerialized] private event BeforePanningEventHandler m_eventBeforePanning;
        [field: NonSerialized] private event PannedEventHandler m_eventPanned;

        /// <summary>
        /// Panning is about to start.
        /// </summary>
        [Category("Chart"),
        Description("Panning is about to start.")]
        public event BeforePanningEventHandler BeforePanning
        {
            add
            {
                // A lock-free subscribe: read the current delegate list, combine it with the
                // handler, and store the result with CompareExchange only if the field still holds
                // what was read. If another thread changed the field in between, the loop retries
                // with the newer list, so no concurrent subscriber is lost.
                BeforePanningEventHandler headBeforePanningEvent = this.m_eventBeforePanning;
                BeforePanningEventHandler objA;
                do
                {
                    objA = headBeforePanningEvent;
                    BeforePanningEventHandler value2 = (BeforePanningEventHandler)Delegate.Combine(objA, value);
                    headBeforePanningEvent = System.Threading.Interlocked.CompareExchange<BeforePanningEventHandler>(ref this.m_eventBeforePanning, value2, objA);
                }
                while (objA != headBeforePanningEvent);
            }
            remove
            {
                // Same retry loop as add, but it removes the handler from the list.
                BeforePanningEventHandler headBeforePanningEvent = this.m_eventBeforePanning;
                BeforePanningEventHandler objA;
                do
                {
                    objA = headBeforePanningEvent;
                    BeforePanningEventHandler value2 = (BeforePanningEventHandler)Delegate.Remove(objA, value);
                    headBeforePanningEvent = System.Threading.Interlocked.CompareExchange<BeforePanningEventHandler>(ref this.m_eventBeforePanning, value2, objA);
                }
                while (objA != headBeforePanningEvent);
            }
        }

        /// <summary>
        /// Panning has ended.
        /// </summary>
        [Category("Chart"),
        Description("Panning has ended.")]
        public event PannedEventHandler Panned
        {
            add
            {
                // Same CompareExchange retry loop as BeforePanning, applied to the Panned list.
                PannedEventHandler headPannedEvent = this.m_eventPanned;
                PannedEventHandler objA;
                do
                {
                    objA = headPannedEvent;
                    PannedEventHandler value2 = (PannedEventHandler)Delegate.Combine(objA, value);
                    headPannedEvent = System.Threading.Interlocked.CompareExchange<PannedEventHandler>(ref this.m_eventPanned, value2, objA);
                }
                while (objA != headPannedEvent);
            }
            remove
            {
                PannedEventHandler headPannedEvent = this.m_eventPanned;
                PannedEventHandler objA;
                do
                {
                    objA = headPannedEvent;
                    PannedEventHandler value2 = (PannedEventHandler)Delegate.Remove(objA, value);
                    headPannedEvent = System.Threading.Interlocked.CompareExchange<PannedEventHandler>(ref this.m_eventPanned, value2, objA);
                }
                while (objA != headPannedEvent);
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Smith axis.
        /// </summary>

        [Category("Chart"),
         Description("Smith axis.")]
        public AxisSmith Axis
        {
            get { return m_Axis; }
            set { 
                // The previous axis is disposed only when a different one replaces it. A null
                // value creates a default AxisSmith owned by this view, so m_Axis is non-null
                // after the setter. After that, WEC is called and the geometry is recomputed.
                if (m_Axis != null && m_Axis != value)
                    m_Axis.Dispose(); 
                m_Axis = value;               
                if (m_Axis != null)
                    m_Axis.YEC(this);
                else
                    m_Axis = new AxisSmith(this);
                WEC(this, this, 0, "");
                HandleViewChanged();
            }
        }

        /// <summary>
        /// View center coordinates
        /// </summary>

        [Category("Chart"),
        Description("View center coordinates")]
        public PointSmith ZoomCenter
        {
            get { return m_pointZoomCenter; }
            set { SetZoomCenterPoint(value); }
        }
        #endregion
        /// <summary>
        /// Constructor.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            m_legendBox = new ViewRound.LegendBoxRound(this);
            // Default zoom center: real part 50, imaginary part 0.
            m_pointZoomCenter = new PointSmith(50, 0, this);
            // Assigning null through the property, not to the field, creates the default axis and
            // runs HandleViewChanged.
            this.Axis = null;
        }

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Calling YEC with a null owner passes this view again to the axis and zoom point once
            // deserialization has rebuilt them.
            YEC(null);
        }

        #region destructor
        /// <summary>
        /// Releases all unmanaged resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Axis != null)
                {
                    m_Axis.Dispose();
                    m_Axis = null;
                }
                m_pointZoomCenter.TB();
            }

            // The references are cleared whether or not disposing is true.
            m_pointZoomCenter = null;
            m_Axis = null;
            base.Dispose(disposing);
        }
        #endregion

        internal override void RFC()
        {
            if (m_Axis != null)
                m_Axis.QEC();
        }
        internal override bool YEC(A.JE owner)
        {
			// The owner is captured before base.YEC so the code can tell whether the base call
			// changed it.
			LightningChartUltimate lcOwner = O;
            bool ret = base.YEC(owner);
			bool bOwnerChanged = lcOwner != O;
            // The axis and zoom point are passed this view again, and their results are OR-ed into
            // the return value.
            if (m_Axis != null)
                ret |= m_Axis.YEC(this);
            if (m_pointZoomCenter != null)
                ret |= m_pointZoomCenter.YEC(this);

			// The geometry is recomputed only when the owner actually changed.
			if (bOwnerChanged)
				HandleViewChanged();
            return ret;
        }

        internal override void WEC(object source, object sorIO, uint ec, string str)
        {
            // For changes from the axis, bit 524288 is always cleared before the code is
            // forwarded. For example, 1024|524288 becomes 1024, and 524288 alone becomes 0. The
            // zoom point is then refreshed from the base center, because the axis's value mapping
            // may have moved.
            if (source == m_Axis)
            {
                if ((ec & 1024u) > 0 ||
                    (ec & 524288u) > 0) 
                    ec &= ~524288u;

                ChartToHolder(m_pointZoomCenter, m_pucZoomCenter);
            }

            // A change raised by the zoom point itself is pushed into the base center between
            // O.MLC and O.NLC. This is skipped when HolderToChart is already applying it.
            if (sorIO == m_pointZoomCenter && !m_bSettingZoomCenter)
            {
                O.MLC();
                HolderToChart(m_pointZoomCenter);
                O.NLC();
            }

            base.WEC(source, sorIO, ec, str);
        }

        protected override double CalcRadius(double zoomFactor)
        {
            // Without an axis, the radius is 0.
            if (m_Axis == null)
                return 0;

            // The two-argument overload is evaluated twice: once as an argument to A.SE.K and once
            // for the return value.
            A.SE.K(A.HM.C(37847), m_fDiameterNaturalPx, CalcRadius(zoomFactor, m_Axis), zoomFactor);

            return CalcRadius(zoomFactor, m_Axis);
        }
        protected override void HandleViewChanged()
        {
            if (m_Axis != null)
            {
                AxisSmith axis = m_Axis;
                // Example: a natural diameter of 400 px and a zoom scale of 1.5 give diam = 600.
                double diam = m_fDiameterNaturalPx * m_fZoomScale;

                // outer circle diameter
                double outer = axis.YJE(diam);
                // YU takes the outer diameter the axis derives from diam, and ZU is half of it as
                // a float.
                YU = outer;
                ZU = (float)(YU / 2.0);

                // axis (inner circle)
                axis.EXB = outer;

                // An infinite outer diameter would break every later coordinate step, so it is
                // rejected here.
                if (double.IsInfinity(YU))
                    throw new ArgumentException(A.HM.C(37914));

                // calculated diameter
                XU = diam;
                // The squared outer radius comes from XU. For diam 600 it is 300² = 90000.
                m_dOuterRadSq = Math.Pow(XU / 2.0, 2);

                m_Axis.XWB = m_Axis.m_bDiamAxisLineVisible;
                m_Axis.YWB = true;

                m_bContentMaskDirty = true;
            }

            // The axis draw center is copied only after base.HandleViewChanged and CGC have run,
            // so it takes DrawingCenter as those calls leave it.
            base.HandleViewChanged();

            CGC();

            if (m_Axis != null)
                m_Axis.DrawCenter = DrawingCenter;

            if (m_listSmithLineSeries != null)
            {
                // Every Smith line series gets IZ set to true after each geometry change.
                foreach (SeriesSmith.PointLineSeriesSmith ser in m_listSmithLineSeries)
                    ser.IZ = true;
            }
        }
        protected override void MouseCheckStarting()
        {
            // This dereferences m_Axis without a check. It relies on the Axis setter keeping the
            // field non-null after Construct.
            m_Axis.m_mouseOverState = AxisRoundBase.JL.Nothing;
            base.MouseCheckStarting();
        }

        protected override bool HandleMouseMoved(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled, bool front = true)
        {
            if (type == ObjectType.Axis)
            {
                AxisSmithBase axis = m_Axis;
                // The axis is skipped when it is the item already handled for this move.
                if (axis != mibHandled)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, axis))
                        return true;
                }
            }
            return base.HandleMouseMoved(type, eventArguments, bIsOutsideGraphArea, mibHandled, true);
        }
        protected override bool MouseDownCheck(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, bool front = true)
        {
            // Check axes   
            if (type == ObjectType.Axis)
            {
                AxisSmithBase axis = m_Axis;
                // The axis takes part when it is visible, or when both its diameter line and its
                // angular circle are hidden. For example, an invisible axis that still shows its
                // diameter line is skipped.
                if (axis.m_bVisible || (!axis.m_bDiamAxisLineVisible && !axis.m_bAngularAxisCircleVisible))
                {
                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, axis))
                        return true;
                }
            }
            return base.MouseDownCheck(type, eventArguments, bIsOutsideGraphArea);
        }
        protected override void MouseUpCheck(View2D.ObjectType type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, bool front = true)
        {
            // Check axes    
            if (type == ObjectType.Axis)
            {
                AxisSmithBase axis = m_Axis;
                if (axis.m_bVisible || (!axis.m_bDiamAxisLineVisible && !axis.m_bAngularAxisCircleVisible))
                {
                    // When HandleMouseUpAction sets bExit, the base check is skipped entirely.
                    HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, axis);
                    if (bExit)
                        return;
                }
            }
            base.MouseUpCheck(type, eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit);
        }
        protected override bool MouseClickCheck(View2D.ObjectType type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, bool Front = true)
        {
            // Base items get the click first, and the axis is tried only if none of them claims
            // it.
            if (base.MouseClickCheck(type, eventArguments, eventType, bIsOutsideGraphArea, Front))
                return true;

            // Axes
            if (type == ObjectType.Axis)
            {
                m_Axis.EFC(eventArguments, eventType, A.MB.F, false, bIsOutsideGraphArea, false);
                // Any focus status other than Nothing makes the axis the focused item and ends the
                // check as handled.
                if (m_Axis.LO != MouseFocusStatus.Nothing)
                {
                    FS.Item = m_Axis;
                    return true;
                }
            }
            return false;
        }

        protected override bool FireBeforePanningEvent(PointUnitCircle newCenter)
        {
            // With no handlers or no axis, nothing is raised and panning is not cancelled.
            if (m_eventBeforePanning != null && m_Axis != null)
            {
                // The proposed unit-circle center is turned into a Smith point using the axis
                // reference value. Handlers then see it next to the current zoom center.
                PointSmith ab = m_Axis.BLE(newCenter.AED().EB());
                ab.EED(m_Axis.m_dRefValue);
                BeforePanningSmithEventArgs e = new BeforePanningSmithEventArgs()
                {
                    Cancel = false,
                    NewValue = ab,
                    OldValue = m_pointZoomCenter
                };
                m_eventBeforePanning(this, e);
                // True tells the caller that a handler cancelled the pan.
                return e.Cancel;
            }
            return false;
        }

        protected override bool FirePannedEvent(PointUnitCircle oldCenter)
        {
            if (m_eventPanned != null && m_Axis != null)
            {
                // After the pan, the old unit-circle center is converted the same way, and the
                // current zoom center is reported as the new value.
                PointSmith old = m_Axis.BLE(oldCenter.AED().EB());
                old.EED(m_Axis.m_dRefValue);
                PannedSmithEventArgs e = new PannedSmithEventArgs()
                {
                    CancelRendering = false,
                    NewValue = m_pointZoomCenter,
                    OldValue = old
                };
                m_eventPanned(this, e);
                // The value handlers left in CancelRendering is returned to the caller.
                return e.CancelRendering;
            }
            return false;
        }

        /// <summary>
        /// Computes the screen-space bounding box of the points in series that have
        /// IncludeInAutoFit set. For a series with ClipInsideGraph, points outside the outer circle
        /// are left out. For example, with YU = 600, radsq is 90000, and a point 310 px from the
        /// center (96100) is skipped. If no point qualifies, low and high keep their shared initial
        /// value.
        /// </summary>
        protected override System.Drawing.RectangleF GetDataBounds()
        {
            PointFloat low = new PointFloat();
            PointFloat high = low;

            bool bFirst = true;

            RenderingDefinitions.PointFloat ctr = DrawingCenter;
            double radsq = Math.Pow(YU / 2.0, 2);

            foreach (SeriesSmith.PointLineSeriesSmith ser in m_listSmithLineSeries)
            {
                if (!ser.IncludeInAutoFit)
                    continue;
                foreach (SmithSeriesPoint p in ser.Points)
                {
                    PointFloat pf = Axis.ValueToCoord(p, false);

                    if (ser.ClipInsideGraph && pf.DistanceSquareTo(ctr) > radsq)
                        continue;
                    // The first kept point seeds both corners. Each later point only widens them.
                    if (bFirst)
                    {
                        bFirst = false;
                        low = high = pf;
                    }
                    else
                    {
                        if (pf.X < low.X)
                            low.X = pf.X;
                        if (pf.Y < low.Y)
                            low.Y = pf.Y;
                        if (pf.X > high.X)
                            high.X = pf.X;
                        if (pf.Y > high.Y)
                            high.Y = pf.Y;
                    }
                }
            }
            PointFloat diff = high - low;
            return new RectangleF(low.X, low.Y, diff.X, diff.Y);
        }

        /// <summary>
        /// Customize viewing so that two opposite corners (in terms real and imaginary part) in 2D plane define new viewing area.
        /// </summary>
        public void Zoom(PointSmith corner1, PointSmith corner2)
        {
            if (m_Axis == null)
                return;

            // Both corners are mapped to screen coordinates. The rectangle then has its aspect
            // ratio adjusted by FixAspectRatio before it is passed to NOD.
            PointFloat pf1 = m_Axis.ValueToCoord(corner1, false);
            PointFloat pf2 = m_Axis.ValueToCoord(corner2, false);
            RectangleF gsa = new RectangleF(pf1.X, pf1.Y, pf2.X - pf1.X, pf2.Y - pf1.Y);
            FixAspectRatio(ref gsa, true);
            NOD(gsa);
        }
        public void GetViewCornerValues(out PointSmith leftTopCorner, out PointSmith rightBottomCorner)
        {
            // The pixel corners (0,0) and ViewSize are mapped back to Smith values. This needs a
            // non-null axis.
            leftTopCorner = m_Axis.CoordToValue(new PointFloat(0, 0), false);
            rightBottomCorner = m_Axis.CoordToValue(new PointFloat(ViewSize), false);
        }
        public void GetViewCornerValues(out PointSmith leftTopCorner, out PointSmith rightTopCorner, out PointSmith rightBottomCorner, out PointSmith leftBottomCorner)
        {
            // The four-corner form maps each pixel corner of the view the same way.
            PointFloat view = ViewSize.BB();
            leftTopCorner = m_Axis.CoordToValue(new PointFloat(0, 0), false);
            rightTopCorner = m_Axis.CoordToValue(new PointFloat(view.X, 0), false);
            rightBottomCorner = m_Axis.CoordToValue(view, false);
            leftBottomCorner = m_Axis.CoordToValue(new PointFloat(0, view.Y), false);
        }

        void SetZoomCenterPoint(PointSmith pSmith)
        {
            // Assigning the current instance does nothing.
            if (pSmith == m_pointZoomCenter)
                return;

            if (m_Axis == null)
                throw new System.ArgumentException(A.HM.C(38064));
            // Null becomes the point (axis reference value, 0).
            if (pSmith == null)
                pSmith = new PointSmith(m_Axis.m_dRefValue, 0, null);

            // A point still in its default state takes the current center values. Any other point
            // is applied to the base, and if the base rejects it, HolderToChart rewrites it with
            // the center actually in use.
            if (pSmith.m_bDefaultState)
                pSmith.BED(m_pointZoomCenter.RealValue, m_pointZoomCenter.ImgValue);
            else
                HolderToChart(pSmith);

            // The new point is passed this view through YEC before it replaces the old one. This
            // lets its later changes reach WEC.
            pSmith.YEC(this);
            m_pointZoomCenter = pSmith;
        }
        bool HolderToChart(PointSmith pHolder)
        {
            if (m_Axis == null)
                throw new System.ArgumentException(A.HM.C(38149));

            // The copy takes the CED change, so the caller's point keeps its own values.
            PointSmith pCopy = new PointSmith(pHolder);
            pCopy.CED(m_Axis.m_dRefValue);

            PointUnitCircle pucSmith = new PointUnitCircle(m_Axis.ALE(pCopy));
            // The flag brackets SetZoomCenter so the change notifications this raises do not copy
            // the old center back into the point mid-update.
            m_bSettingZoomCenter = true;
            bool bSet = this.SetZoomCenter(pucSmith, true);
            m_bSettingZoomCenter = false;
            // If the base refuses the center, the holder is reset to the base's current center, so
            // it never shows a value the view did not accept.
            if (bSet == false)
                ChartToHolder(pHolder, m_pucZoomCenter);

            return bSet;
        }
        protected override void ZoomCenterChanged()
        {
            base.ZoomCenterChanged();

            if (m_Axis == null)
                return;

            // While HolderToChart is applying a point, the holder is left alone. It already holds
            // the value being set.
            if (m_bSettingZoomCenter)
                return;
            ChartToHolder(m_pointZoomCenter, m_pucZoomCenter);
        }

        void ChartToHolder(PointSmith pHolder, PointUnitCircle pucChart)
        {
            if (m_Axis == null)
                throw new System.ArgumentException(A.HM.C(38301));

            // The base center is turned into a Smith point using the axis reference value. Its
            // values are copied into the holder, so the holder instance itself is kept.
            PointSmith pOutput = m_Axis.BLE(pucChart.AED().EB());
            pOutput.EED(m_Axis.m_dRefValue);

            if (pOutput != pHolder)
                pHolder.BED(pOutput.RealValue, pOutput.ImgValue);
        }

        internal override bool EGC()
        {
            return false;
        }

        internal override void QFC()
        {
            // Each annotation bitmap fill, event-marker symbol and series-title bitmap fill gets
            // its own call before base.QFC runs.
            if (m_listAnnotations != null)
            {
                foreach (AnnotationSmith annotation in m_listAnnotations)
                {
                    if (annotation.m_fill != null && annotation.m_fill.m_bitmapFill != null)
                        annotation.m_fill.m_bitmapFill.AJC();
                }
            }
            if (m_listEventMarkers != null)
            {
                foreach (SmithEventMarker marker in m_listEventMarkers)
                {
                    if (marker.m_symbol != null)
                        marker.m_symbol.XDD();
                }
            }
            if (m_listSmithLineSeries != null)
            {
                foreach (SeriesSmith.PointLineSeriesSmith ser in m_listSmithLineSeries)
                {
                    if (ser.m_title != null && ser.m_title.m_fill != null && ser.m_title.m_fill.m_bitmapFill != null)
                        ser.m_title.m_fill.m_bitmapFill.AJC();
                }
            }
            base.QFC();
        }

        #region JG
        protected override void HandleMarginsChanged()
        {
            base.HandleMarginsChanged();
        }

        /// <summary>
        /// Collects the title of each undisposed series that is shown in the legend box. JHD is
        /// called once per title, and the code then chooses the L and J counts from the layout
        /// before passing them to A.WE.AC. It returns null when the owner is not a
        /// LightningChartUltimate.
        /// </summary>
        internal A.XD EPD(float inLegendPlacement_h, LightningChartUltimate.CC inLegendPlacement_plc)
        {
            A.XD inLegendPlacement_pgs = new A.XD(this.m_legendBox, inLegendPlacement_plc, inLegendPlacement_h);
            var chart = this.M as LightningChartUltimate;
            if (chart == null)
                return null;
            LegendBoxBase leg = this.m_legendBox;
            List<SeriesBaseRound> ser = this.JGC();
            List<string> titles = new List<string>();
            foreach (SeriesBaseRound s in ser)
            {
                if (s.IsDisposed || !s.m_bShowInLegendBox)
                    continue;
                titles.Add(s.m_title.m_strTitleText);
            }
            if (leg.m_layout == LegendBoxLayout.HorizontalLine || leg.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                int size = 0;
                foreach (string str in titles)
                {
                    ++size;
                    JHD(inLegendPlacement_plc, leg, inLegendPlacement_pgs, str);
                }
                inLegendPlacement_pgs.M = inLegendPlacement_pgs.CB + 4;
                inLegendPlacement_pgs.L = size;
                inLegendPlacement_pgs.J = 1; // no of bricks
                // Example: with 7 titles, M = 50 and au = 150, the total 350 exceeds 150. J =
                // ceil(350/150) = 3 and L = floor(7/3) = 2. Because 2×3 = 6 < 7, J grows to 4, and
                // 8 ≥ 7 stops the loop.
                if (inLegendPlacement_pgs.M * size > chart.au && leg.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    inLegendPlacement_pgs.J = (int)Math.Ceiling((float)inLegendPlacement_pgs.M * size / chart.au);

                    if (inLegendPlacement_pgs.J > size)
                        inLegendPlacement_pgs.J = size;

                    inLegendPlacement_pgs.L = (int)Math.Floor((float)size / inLegendPlacement_pgs.J);
                    // The loop runs only when L is positive, because with L at 0 it could never
                    // end.
                    if (0 < inLegendPlacement_pgs.L)
                        while (inLegendPlacement_pgs.L * inLegendPlacement_pgs.J < size)
                            ++inLegendPlacement_pgs.J;
                }
            }
            else if (leg.m_layout == LegendBoxLayout.Vertical || leg.m_layout == LegendBoxLayout.VerticalColumnSpan)
            {
                int fullHeight = 0;
                foreach (string str in titles)
                {
                    JHD(inLegendPlacement_plc, leg, inLegendPlacement_pgs, str);
                    // fullHeight adds up the K value that JHD leaves after each title. J is then
                    // divided using the K left by the last title.
                    fullHeight += inLegendPlacement_pgs.K;
                }

                inLegendPlacement_pgs.M = inLegendPlacement_pgs.CB + 4;
                inLegendPlacement_pgs.L = 1;
                inLegendPlacement_pgs.J = (int)((float)fullHeight / inLegendPlacement_pgs.K);

                // Example: with 10 titles each at K = 20, fullHeight = 200. With at = 90, L =
                // ceil(200/90) = 3 and J = (int)(200/3/20) = 3. Because 3×3 = 9 < 10, L grows to
                // 4, and 12 ≥ 10 stops the loop.
                if (fullHeight > chart.at && leg.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    // easy but not pretty
                    inLegendPlacement_pgs.L = (int)Math.Ceiling((float)fullHeight / chart.at);
                    inLegendPlacement_pgs.J = (int)((float)fullHeight / inLegendPlacement_pgs.L / inLegendPlacement_pgs.K);
                    // When J truncates to 0, the growth loop is skipped, because it would never
                    // end.
                    if (0 < inLegendPlacement_pgs.J)
                        while (inLegendPlacement_pgs.L * inLegendPlacement_pgs.J < fullHeight / inLegendPlacement_pgs.K)
                            ++inLegendPlacement_pgs.L;
                }
            }
            // The final L, M, J and K go to A.WE.AC, which fills the A, C, F and H outputs of the
            // placement.
            A.WE.AC(chart, leg, inLegendPlacement_pgs.L, inLegendPlacement_pgs.M, inLegendPlacement_pgs.J, inLegendPlacement_pgs.K, out inLegendPlacement_pgs.A, out inLegendPlacement_pgs.C, out inLegendPlacement_pgs.F, out inLegendPlacement_pgs.H, inLegendPlacement_pgs.I);
            return inLegendPlacement_pgs;
        }
        #endregion
    }
}
