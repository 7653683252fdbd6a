/*
 * Implements a polar chart view that keeps a list of polar axes and passes layout, mouse, wheel
 * and legend work to those axes and to the view's series, sectors, annotations and event markers.
 * The axis list is built with one default axis on construction or deserialization, and its count
 * is cached in m_iAxisCount. A later change in the count is caught by YEC or EGC and handled by
 * HandleAxisCountChanged, which refreshes axes and sectors, spreads the start angles again and
 * redoes the layout in HandleViewChanged. The mouse handlers walk axes and series from last to
 * first, so the item drawn on top is tried first. EPD measures the legend entries and splits them
 * into rows and columns for the legend box.
 */
namespace Arction.WinForms.Charting.Views.ViewPolar
{
	using System;
	using System.Collections.Generic;

	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Xml.Serialization;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using Arction.WinForms.Charting.SeriesPolar;
	using Arction.RenderingEngine;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.TypeConverters;
	using Arction.WinForms.Charting.Annotations;
	using Arction.WinForms.Charting.EventMarkers;
	using Arction.RenderingDefinitions;
	using Arction.WinForms.Charting.Titles;
    using Arction.WinForms.Charting.Fills;
	using A;

	/// <summary>
	/// Defines a polar chart view.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	public partial class ViewPolar : ViewPolarBase
	{
        /// <summary>
        /// Not serialized cause this is calculated.
        /// </summary>
        [NonSerialized]
        protected int m_iAxisCount;

        /// <summary>
        /// Backing for Axes.
        /// </summary>
        [NonSerialized]
        internal List<AxisPolar> TV;

        /// <summary>The axes, under the names the chart's drawing code and the annotations read them by (written for
        /// this build from their uses).</summary>
        internal List<AxisPolar> m_rgYAxis
        {
            // Returns the very list held in TV, so a change made through this name or through TV
            // or Axes acts on one list.
            get { return TV; }
        }

        /// <summary>
        /// A further name for the same list as TV and m_rgYAxis.
        /// </summary>
        internal List<AxisPolar> polarAxes
        {
            get { return TV; }
        }

		/// <summary>
		/// Constructors
		/// </summary>
		public ViewPolar()
		{
		}
		/// <summary>
		/// Hands the owning chart to the base constructor; no axis work is done in either
		/// constructor body.
		/// </summary>
		public ViewPolar(LightningChartUltimate owner) : base(owner)
		{
		}

        /// <summary>
        /// Constructs this instance.
        /// </summary>
        protected override void Construct()
        {
            // Axes are created before the base construction and before the legend box is built, so
            // TV is non-null and m_iAxisCount matches it by the time those steps run.
            CreateDefaultAxesIfMissing();

            base.Construct();
            // The legend box is created after the base construction and is given this view; it
            // replaces whatever m_legendBox held.
            m_legendBox = new LegendBoxPolar(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose passes the axis list to ExtensionsClass.FB; on the
            // finalizer path the list is only dropped.
            if (disposing)
            {
                if (TV != null)
                {
                    ExtensionsClass.FB(TV);
                }
            }
            // TV is set to null on both paths, and the null checks elsewhere in the view accept a
            // null list.
            TV = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles default prop.
        /// </summary>
        /// <returns>Changed</returns>
        internal override bool YEC(JE A)
        {
            // The result is true if the base or any axis reports a change; |= keeps calling YEC on
            // every axis instead of stopping at the first true.
            bool bChanged = base.YEC(A);

            if (TV != null)
            {
                foreach (AxisPolar axis in TV)
                {
                    bChanged |= axis.YEC(this);
                }
            }

            // A count that differs from the cache, for example a cached 1 with TV now holding 3,
            // is handled here once and its result is added to the flag.
            if ((TV != null) && (TV.Count != m_iAxisCount))
            {
                bChanged |= HandleAxisCountChanged();
            }

            return bChanged;
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // TV is not serialized, so after deserialization a fresh list with exactly one default
            // axis is built, whatever axes existed before. The count is cached to match and the
            // start angles are set.
            m_iAxisCount = 0;
            TV = new List<AxisPolar>();
            AxisPolar item = new AxisPolar(this);
            TV.Add(item);
            m_iAxisCount = TV.Count;
            UpdateAxisStartAngles();
        }

        /// <summary>
        /// Spreads the axis start angles around the circle when auto placement is on. piece is -2π
        /// divided by the axis count, and each axis gets the previous angle minus piece. With three
        /// axes the angles are 0, 2π/3 and 4π/3. With auto placement off, piece stays 0 and every
        /// axis starts at 0. TV must be non-null.
        /// </summary>
        private void UpdateAxisStartAngles()
        {
            double topLeftAngle = 0f;
            double piece = 0;
            // calculate start angle for all axes
            if (m_bAxisAutoPlacement)
            {
                piece = (-2 * Math.PI) / TV.Count;
            }

            foreach (AxisPolar axis in TV)
            {
                axis.AngleAxisStart = topLeftAngle;
                topLeftAngle -= piece;
            }
        }

        /// <summary>
        /// Forwards all arguments to the base unchanged.
        /// </summary>
        internal override void WEC(object sender, object A, uint F, string H)
        {
            base.WEC(sender, A, F, H);
        }


        /// <summary>
        /// An existing list is left as it is, even an empty one; a one-axis list is created only
        /// when TV is null. In both cases the cached count and the start angles are brought in line
        /// with the list.
        /// </summary>
        private void CreateDefaultAxesIfMissing()
        {
            if (TV == null)
            {
                TV = new List<AxisPolar>();
                var axis = new AxisPolar(this);
                TV.Add(axis);
            }
            m_iAxisCount = TV.Count;

            UpdateAxisStartAngles();
        }

        public override void FreeMarkersDrawData(bool creatingDeviceOrDisposing = false)
        {
            base.FreeMarkersDrawData(creatingDeviceOrDisposing);
        }

        /// <summary>
        /// A pending axis count change is handled first, then the base check runs. The result is
        /// true if either of them happened. Unlike YEC, this ignores what HandleAxisCountChanged
        /// returns and sets ret itself.
        /// </summary>
        internal override bool EGC()
        {
            bool ret = false;

            if ((TV != null) && (m_iAxisCount != TV.Count))
            {
                ret = true;
                HandleAxisCountChanged();
            }

            if (base.EGC())
            {
                ret = true;
            }

            // O.XNC is called on every pass while O is set, whether or not anything changed.
            if (O != null)
            {
                O.XNC();
            }

            return ret;
        }

        /// <summary>
        /// Refreshes axes and sectors, updates the legend, caches the new count and redoes angles
        /// and layout. changed is read before the cache is overwritten, so it reports whether the
        /// count really differed. A call with equal counts still does all the refresh work but
        /// returns false.
        /// </summary>
        private bool HandleAxisCountChanged()
        {
            if (O != null)
            {
                O.XNC();
            }

            // RFC runs before the cached count and the angles are updated, so axes and sectors are
            // refreshed in their current state.
            RFC();

            // Change legend box content
            if (m_legendBox != null && m_legendBox.m_bVisible)
            {
                // Only a visible legend box gets TFC.
                TFC();
            }

            bool changed = m_iAxisCount != TV.Count;


            // The cache is updated before UpdateAxisStartAngles, which divides the circle by the
            // current TV.Count.
            m_iAxisCount = TV.Count;
         
            UpdateAxisStartAngles();
            HandleViewChanged();

            return changed;
        }

        /// <summary>
        /// Calls QEC on every axis and every sector; either list may be null and is then skipped.
        /// </summary>
        internal override void RFC()
        {
            if (TV != null)
            {
                foreach (AxisPolar axPolar in TV)
                {
                    axPolar.QEC();
                }
            }

            if (m_listSectors != null)
            {
				foreach (Sector sector in m_listSectors)
                {
                    sector.QEC();
                }
            }
        }

		/// <summary>
		/// Calls QEC only on the annotations, series and sectors whose FP is the given axis,
		/// compared by reference. After one axis rotates, items bound to other axes are left alone.
		/// </summary>
		private void UpdateAxisDependents(AxisPolar axis)
		{
			if (m_listAnnotations != null)
			{
				foreach (AnnotationPolar annotationsPolar in m_listAnnotations)
				{
					if (annotationsPolar.FP == axis)
					{
						annotationsPolar.QEC();
					}
				}
			}

			// The list from HPD may be null and is then skipped.
			List<SeriesBasePolar> plist = HPD();
            if (plist != null)
            {
				foreach (SeriesBasePolar seriesBasePolars in plist)
                {
                    if (seriesBasePolars.FP == axis)
                    {
                        seriesBasePolars.QEC(false);
                    }
                }
            }

            if (m_listSectors != null)
            {
				foreach (Sector sector in m_listSectors)
                {
                    if (sector.FP == axis)
                    {
                        sector.QEC();
                    }
                }
            }
		}

        /// <summary>
        /// The base gets the first chance. Axes or series are tried only if the base does not
        /// handle the press, and the first item that handles it ends the search.
        /// </summary>
        protected override bool MouseDownCheck(ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, bool front = true)
        {
            if (base.MouseDownCheck(type, eventArguments, bIsOutsideGraphArea, front))
            {
                return true;
            }
            switch (type)
            {
                // Axis objects.
                case ObjectType.Axis:
                    // Reverse Z-ORDER
                    for (int axisIndex = TV.Count - 1; axisIndex >= 0; axisIndex--)
                    {
                        // Walking from the last axis to the first gives the axis drawn on top
                        // priority.
                        AxisPolar ax = TV[axisIndex];

                        if (ax.m_bVisible)
                        {
                            // A visible axis that shows neither its diameter line nor its angular
                            // circle is skipped.
                            if (ax.m_bDiamAxisLineVisible || ax.m_bAngularAxisCircleVisible)
                            {
                                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, ax))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    break;
                // Series objects.
                case ObjectType.Series:
                    // Reverse Z-ORDER
                    for (int i = m_listPolarLineSeries.Count - 1; i >= 0; i--)
                    {
                        // Line series are tried before area series, each list from last to first.
                        PointLineSeriesPolar bs = m_listPolarLineSeries[i];

                        if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, bs))
                        {
                            return true;
                        }
                    }

                    for (int i = m_listAreaSeriesPolar.Count - 1; i >= 0; i--)
                    {
                        AreaSeriesPolar bs = m_listAreaSeriesPolar[i];

                        if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, bs))
                        {
                            return true;
                        }
                    }
                    break;
            }


            return false;
        }


        protected override void MouseUpCheck(ObjectType Type,
                               MouseEventArgs eventArguments,
                               MouseEventType eventType,
                               bool bIsOutsideGraphArea,
                               ref bool bMousedObjectFirst,
                               ref bool bExit, bool Front = true)
        {
            // Unlike mouse down, the base result does not end the search. Every axis or series
            // gets the release, and bMousedObjectFirst and bExit are passed by reference through
            // each HandleMouseUpAction call, so they carry state from one item to the next.
            base.MouseUpCheck(Type, eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, Front);
            MouseItemBase item;
            switch (Type)
            {
                // Axis objects.
                case ObjectType.Axis:
                    {
                        if (TV.Count > 0)
                        {
                            for (int i = TV.Count - 1; i >= 0; i--)
                            {
                                // Each axis gets the view's current DrawingCenter before the
                                // release is handled.
                                TV[i].DrawCenter = DrawingCenter;
                                item = TV[i];
                                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, item);
                            }
                        }
                        break;
                    }
                // Series objects.
                case ObjectType.Series:
                    {
                        // series are in reverse Z-order
                        if (m_listPolarLineSeries.Count > 0)
                        {
                            for (int i = m_listPolarLineSeries.Count - 1; i >= 0; i--)
                            {
                                item = m_listPolarLineSeries[i];
                                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, item);
                            }
                        }
                        if (m_listAreaSeriesPolar.Count > 0)
                        {
                            for (int i = m_listAreaSeriesPolar.Count - 1; i >= 0; i--)
                            {
                                item = m_listAreaSeriesPolar[i];
                                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, item);
                            }
                        }
                        break;
                    }
            }
        }

        protected override bool MouseClickCheck(ObjectType Type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, bool Front = true)
        {
            // A click handled by the base returns at once. Otherwise the first axis or series,
            // from last to first, that meets the test below becomes FS.Item and ends the search.
            if (base.MouseClickCheck(Type, eventArguments, eventType, bIsOutsideGraphArea, Front))
            {
                return true;
            }

            switch (Type)
            {
				// Axis objects.
				case ObjectType.Axis:
					{
						int iCount = TV.Count;
						if (iCount > 0)
						{
							for (int i = iCount - 1; i >= 0; i--)
							{
								AxisPolar ax = TV[i];

								ax.DrawCenter = DrawingCenter;
								// EFC runs with the event for each axis. The axis wins only if LO
								// is nonzero and its mouse-over state is not None.
								ax.EFC(eventArguments, eventType, MB.F, false, bIsOutsideGraphArea, false);

								if ((ax.LO != 0) && (ax.m_mouseOverState != AxisMouseOverState.None))
								{
									FS.Item = ax;
									return true;
								}
							}
						}
						break;
					}
				// Series objects.
				case ObjectType.Series:
					{
						int iCount = m_listPolarLineSeries.Count;
						if (iCount > 0)
						{
							for (int i = iCount - 1; i >= 0; i--)
							{
								PointLineSeriesPolar s = m_listPolarLineSeries[i];

								// Series use their own ProcessMouseEvent with the control as
								// source; a nonzero LO afterwards makes that series the clicked
								// item.
								s.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, false, bIsOutsideGraphArea, false);

								if (s.LO != 0)
								{
									FS.Item = s;
									return true;
								}
							}
						}


						iCount = m_listAreaSeriesPolar.Count;
						if (iCount > 0)
						{
							for (int i = iCount - 1; i >= 0; i--)
							{
								AreaSeriesPolar s = m_listAreaSeriesPolar[i];

								s.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, false, bIsOutsideGraphArea, false);

								if (s.LO != 0)

								{
									FS.Item = s;
									return true;
								}
							}
						}
						break;
					}
            }

            return false;
        }

        /// <summary>
        /// Resets every axis's mouse-over state before a new pass, so a state left from an earlier
        /// pass cannot meet the check in MouseClickCheck. TV must be non-null here.
        /// </summary>
        protected override void MouseCheckStarting()
        {
            foreach (AxisPolar ax in TV)
            {
                ax.m_mouseOverState = AxisMouseOverState.None;
            }
        }

        /// <summary>
        /// The item already handled, mibHandled, is skipped so it is not handled twice. Otherwise
        /// the first axis or series, last drawn first, that handles the move ends the search.
        /// </summary>
        protected override bool HandleMouseMoved(ObjectType Type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled, bool Front = true)
        {
            if (base.HandleMouseMoved(Type, eventArguments, bIsOutsideGraphArea, mibHandled, Front))
            {
                return true;
            }
            switch (Type)
            {
                // Axis objects.
                case ObjectType.Axis:
                    for (int i = TV.Count - 1; i >= 0; i--)
                    {
                        AxisPolarBase ax = TV[i];
                        
                        ax.DrawCenter = DrawingCenter;
                        // Each axis gets the current DrawingCenter before the move test, as in the
                        // other mouse handlers.
                        if ((ax != mibHandled) && HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, ax))
                        {
                            return true;
                        }
                    }
                    break;
                // Series objects.
                case ObjectType.Series:
                    // Reverse Z-ORDER
                    for (int i = m_listPolarLineSeries.Count - 1; i >= 0; i--)
                    {
                        SeriesBasePolar bs = m_listPolarLineSeries[i];
                        if ((bs != mibHandled) && HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, bs))
                        {
                            return true;
                        }
                    }

                    // Reverse Z-ORDER
                    for (int i = m_listAreaSeriesPolar.Count - 1; i >= 0; i--)
                    {
                        SeriesBasePolar bs = m_listAreaSeriesPolar[i];
                        if ((bs != mibHandled) && HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, bs))
                        {
                            return true;
                        }
                    }
                    break;
            }

            return false;
        }

        #region Mouse's zoom and pan ==============================================================

        internal override bool ZFC(MouseEventArgs A, LightningChartUltimate C)
        {
            // With no M the wheel is ignored and false is returned. With the wheel action Off, the
            // block below is skipped and the base handles the wheel.
            if (M == null) return false;
            if (m_zoomPanOptions.m_axisMouseWheelAction != AxisMouseWheelAction.Off)
            {
                bool dataZoomPan = false;
                bool axisRotation = false;

                bool bRotate = m_zoomPanOptions.m_axisRotateAction == PolarAxisRotateAction.Rotate;
                bool bPan = m_zoomPanOptions.m_axisMouseWheelAction == AxisMouseWheelAction.Pan;
                bool bZoom = m_zoomPanOptions.m_axisMouseWheelAction == AxisMouseWheelAction.Zoom;

                // The mouse point goes through O.ZOC and ExtensionsClass.WC to the integer
                // coordinates that the axis tests below take.
                PointInt location = ExtensionsClass.WC(O.ZOC(A), PB.A);
                int iMouseX = location.X;
                int iMouseY = location.Y;

                // scrollDown is true for a positive wheel Delta and sets the direction of the
                // rotate, pan and zoom steps below.
                bool scrollDown = A.Delta > 0;

                foreach (AxisPolar ax in TV)
                {
                    // If axis rotation, don't do any data zoom/pan and prevent rotate after axis rotation..
                    if ((m_zoomPanOptions.m_axisRotateAction != PolarAxisRotateAction.None) && ax.EKE(iMouseX, iMouseY))
                    {
                        if (bRotate)
                        {
                            // The step is one degree of m_dAngleOriginUI, and XOR with m_bReversed
                            // flips it for a reversed axis. A Delta of 120 adds 1 on a normal axis
                            // and subtracts 1 on a reversed one. The new angle is then stored in
                            // radians in SWB.
                            ax.m_dAngleOriginUI += (scrollDown ^ ax.m_bReversed) ? 1 : -1;
                            ax.SWB = MathRoutines.DegreesAsRadians(ax.m_dAngleOriginUI);

                            ax.JJE();

                            ax.NO = true;
                            // Only the items bound to this axis are refreshed here; the RotateAll
                            // path below refreshes everything.
                            UpdateAxisDependents(ax);
                        }

						// axisRotation is set for any rotate mode other than None, even when this
						// axis was not turned because the mode is RotateAll. Once it is set, the
						// data pan and zoom test below is blocked for this axis and every later
						// one.
						axisRotation = true;
                    }

					// An axis earlier in the list may already have panned or zoomed before a later
					// axis set axisRotation.
					if ((!axisRotation) && (m_zoomPanOptions.m_axisMouseWheelAction != AxisMouseWheelAction.Off) &&  ax.DKE(iMouseX, iMouseY))
                    {
                        // Only Pan and Zoom act on a single axis here. For PanAll and ZoomAll,
                        // bPan and bZoom are false, so this records the hit only.
                        if (bPan)
                            MouseWheelPanOnAxis(scrollDown, ax);
                        else if (bZoom)
                        {
                            MouseWheelZoomOnAxis(scrollDown, ax, iMouseX, iMouseY);
                        }
                        dataZoomPan = true;
                    }
                }

                // If an axis was rotated and all axes shall rotate..
                if (axisRotation && (m_zoomPanOptions.m_axisRotateAction == PolarAxisRotateAction.RotateAll))
                {
                    // With RotateAll, every axis, including the one under the mouse, turns by the
                    // same one-degree step. RFC and SFC then refresh axes, sectors and event
                    // markers.
                    foreach (AxisPolar ax in TV)
                    {
                        ax.m_dAngleOriginUI += (scrollDown ^ ax.m_bReversed) ? 1 : -1;
                        ax.SWB = MathRoutines.DegreesAsRadians(ax.m_dAngleOriginUI);

                        ax.JJE();
                        ax.NO = true;
                    }


                    RFC();
                    SFC();

                    return true;
                }


                // If no axis rotation was done, data zoom and pan may affect all axes..
                if (!axisRotation && dataZoomPan)
                {
                    // A hit on any axis's data area under PanAll or ZoomAll pans or zooms every
                    // axis, since the loop above did not move any axis for these modes.
                    if (m_zoomPanOptions.m_axisMouseWheelAction == AxisMouseWheelAction.PanAll)
                    {
                        foreach (AxisPolar ax in TV)
                        {
                            MouseWheelPanOnAxis(scrollDown, ax);
                        }

                        RFC();
                        SFC();

                        return true;
                    }

                    if (m_zoomPanOptions.m_axisMouseWheelAction == AxisMouseWheelAction.ZoomAll)
                    {
                        foreach (AxisPolar ax in TV)
                        {
                            MouseWheelZoomOnAxis(scrollDown, ax, iMouseX, iMouseY);
                        }

                        RFC();
                        SFC();
                        return true;
                    }
                }

                // A single-axis rotation, pan or zoom also ends with the refresh and returns true.
                // With no hit at all, control falls through to the base.
                if (dataZoomPan | axisRotation)
                {
                    RFC();
                    SFC();

                    return true;
                }
            }

            return base.ZFC(A, C);
        }

        #endregion

        /// <summary>
        /// The base runs first, then the same flag is passed to QEC on every polar event marker.
        /// </summary>
        internal override void SFC(bool A = false)
        {
            base.SFC(A);

            // Update event marker views..
            if (m_listEventMarkers != null)
            {
				foreach (PolarEventMarker em in m_listEventMarkers)
				{
                    em.QEC(A);
                }
			}

        }

        /// <summary>
        /// The radius follows the first axis only; with no axes it is 0.
        /// </summary>
        protected override double CalcRadius(double zoomFactor)
        {
            if (TV.Count > 0)
                return CalcRadius(zoomFactor, TV[0]);

            return 0;
        }

        /// <summary>
        /// Lays the axes out from the outside in. The full zoomed diameter goes to the first axis,
        /// and each later axis gets the width left after subtracting the previous axis's MWB,
        /// unless it sets UsePreviousAxisDiameter, in which case it reuses the same width. Example:
        /// natural diameter 400 with zoom 1.5 gives 600 to the first axis; if its MWB is 30, the
        /// next axis gets 570.
        /// </summary>
        protected override void HandleViewChanged()
        {
            if (TV != null)
            {
                PointFloat a = DrawingCenter;
                double fRemovedWidth = m_fDiameterNaturalPx * m_fZoomScale;
                double fEffectiveDiameter = m_fDiameterNaturalPx * m_fZoomScale;
                XU = fEffectiveDiameter;

                // Without O or its m_rd the method returns here: XU has been set, but the axis
                // layout, the cache flags and the base update do not run.
                if (O == null || O.m_rd == null)
                {
                    return;
                }

                double space = 0;
                bool firstRun = true;
                double fHeightPrev = 0f;
                if (TV != null)
                    foreach (AxisPolar axis in TV)
                    {
                        axis.DrawCenter = a;

                        if (!axis.UsePreviousAxisDiameter)
                        {
                            fRemovedWidth -= fHeightPrev;
                        }
                        space = axis.YJE(fRemovedWidth);
                        double spacePrev = space;
                        double prevR = axis.EXB;

                        axis.EXB = space;

                        if (firstRun)
                        {
                            // YU keeps the first axis's EXB, and ZU below is half of it; an EXB of
                            // 560 gives a ZU of 280.
                            YU = axis.EXB;
                            firstRun = false;
                        }

                        axis.XWB = true;

                        
						// The axis label font is measured through O.BG with the string from HM.C,
						// and the height of the returned rectangle is passed to FJE before MWB is
						// read.
						RectangleF rectangleF = (RectangleF)O.BG.Invoke(HM.C(38545), axis.m_labelsFont);

                        axis.FJE(rectangleF.Height);
                        fHeightPrev = axis.MWB;

                        axis.XWB = true;
                        axis.YWB = true;
                    }

                float fNew = (float)(YU / 2);
                ZU = fNew;
			 	// The square of half the zoomed diameter; an XU of 600 gives 300² = 90000.
			 	m_dOuterRadSq = Math.Pow(XU / 2, 2);

                if (m_listSectors != null)
                {
					// Sectors get the same IZ flag that the series lists get below.
					foreach (Sector sector in m_listSectors)
                    {
                        sector.IZ = true;
                    }
                }

                // Find all polar cache data and make them update.
                if (m_listPolarLineSeries != null)
                {
                    foreach (PointLineSeriesPolar plsP in m_listPolarLineSeries)
                    {
                        plsP.IZ = true;
                    }
                }

                if (m_listAreaSeriesPolar != null)
                {
                    foreach (AreaSeriesPolar asP in m_listAreaSeriesPolar)
                    {
                        asP.IZ = true;
                    }
                }
            }

            // The center is captured before the base update, so axes get a new DrawCenter only if
            // the base moved it; the axis loop above used the center from before.
            PointFloat drawCenterPrev = DrawingCenter;


            base.HandleViewChanged();

            if (drawCenterPrev != DrawingCenter)
            {
                if (TV != null)
                {
                    foreach (AxisPolar axis in TV)
                    {
                        axis.DrawCenter = DrawingCenter;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the view's top-left pixel (0,0) and its ViewSize corner to values through the
        /// chosen axis's CoordToValue. A null list throws Exception and an index above the last
        /// throws ArgumentException, both with messages from HM.C.
        /// </summary>
        public void GetViewCornerValues(int AxisIndex, out PointPolar leftTopCorner, out PointPolar rightBottomCorner)
        {
            if (TV == null)
                throw new Exception(HM.C(38554));

            if (AxisIndex > TV.Count - 1)
                throw new ArgumentException(HM.C(38591));


            AxisPolar ax = TV[AxisIndex];

            leftTopCorner = ax.CoordToValue(new PointFloat(0, 0));
            rightBottomCorner = ax.CoordToValue(new PointFloat(ViewSize));
        }

        /// <summary>
        /// Uses the same checks as the two-corner form. The size is turned into a PointFloat
        /// through ExtensionsClass.BB, and the four corners are taken clockwise from top-left.
        /// </summary>
        public void GetViewCornerValues(int AxisIndex, out PointPolar leftTopCorner, out PointPolar rightTopCorner, out PointPolar rightBottomCorner, out PointPolar leftBottomCorner)
        {
            if (TV == null)
                throw new Exception(HM.C(38554));

            if (AxisIndex > TV.Count - 1)
                throw new ArgumentException(HM.C(38591));


            AxisPolar ax = TV[AxisIndex];

            PointFloat pt = ExtensionsClass.BB(ViewSize);
            leftTopCorner = ax.CoordToValue(new PointFloat(0, 0));
            rightTopCorner = ax.CoordToValue(new PointFloat(pt.X, 0));
            rightBottomCorner = ax.CoordToValue(pt);
            leftBottomCorner = ax.CoordToValue(new PointFloat(0, pt.Y));
        }

        /// <summary>
        /// Turns two polar values into pixel points on the chosen axis and builds a rectangle from
        /// pt1 to pt2. FixAspectRatio adjusts it and NOD receives it. Width and height are pt2
        /// minus pt1, so they are negative when Corner2 maps left of or above Corner1.
        /// </summary>
        public void Zoom(PointPolar Corner1, PointPolar Corner2, int AxisIndex = 0)
        {
            if (TV == null)
                throw new Exception(HM.C(38554));

            if (AxisIndex > TV.Count - 1)
                throw new ArgumentException(HM.C(38591));


            AxisPolar ax = TV[AxisIndex];

            PointFloat pt1 = ax.ValueToCoord(Corner1);
            PointFloat pt2 = ax.ValueToCoord(Corner2);

            RectangleF rectF = new RectangleF(pt1.X, pt1.Y, pt2.X - pt1.X, pt2.Y - pt1.Y);


            FixAspectRatio(ref rectF);

            NOD(rectF);
        }

		#region Related to Zoom.Center...

		/// <summary>
		/// Sets ZoomCenter.
		/// </summary>
		/// <param name="center">New Center</param>
		private void ApplyZoomCenter(PointUnitCircle center)
		{
			// When SetZoomCenter returns false, the incoming object is overwritten with the
			// current values. The view then keeps its old center but holds the caller's object.
			// The old object is disposed only after the new one is stored and passed to YEC with
			// this view.
			if (m_pucZoomCenter != center)
			{
				// Sets values copy, checks error
				if (!SetZoomCenter(center))
				{
					center.SetValues(m_pucZoomCenter);
				}

				PointUnitCircle pucV = m_pucZoomCenter;

				m_pucZoomCenter = center;
				m_pucZoomCenter.YEC(this);

				pucV.Dispose();
			}
		}
		#endregion

        /// <summary>
        /// Calls AJC on each bitmap fill held by annotations, sectors and the titles of area and
        /// line series, and XDD on each event marker symbol. Any null link in each chain is
        /// skipped, and the base runs last.
        /// </summary>
        internal override void QFC()
        {
            // Annotations
            if (m_listAnnotations != null)
            {
				foreach (AnnotationPolar annotation in m_listAnnotations)
				{
                    if (annotation.m_fill != null &&
                        annotation.m_fill.m_bitmapFill != null)
                    {
                        annotation.m_fill.m_bitmapFill.AJC();
                    }
				}
			}

            // Event markers.
            if (m_listEventMarkers != null)
            {
				foreach (PolarEventMarker eventMarker in m_listEventMarkers)
				{
                    if (eventMarker.m_symbol != null)
                    {
                        eventMarker.m_symbol.XDD();
                    }
				}
			}


            // Sectors.
            if (m_listSectors != null)
            {
				foreach (Sector sector in m_listSectors)
				{
                    if (sector.m_fill != null &&
                        sector.m_fill.m_bitmapFill != null)
                    {
                        sector.m_fill.m_bitmapFill.AJC();
                    }
				}
			}


            // Polar area series.
            if (m_listAreaSeriesPolar != null)
            {
				foreach (AreaSeriesPolar seriesAreaPolar in m_listAreaSeriesPolar)
                {
                    if (seriesAreaPolar.m_title != null &&
                        seriesAreaPolar.m_title.m_fill != null &&
                        seriesAreaPolar.m_title.m_fill.m_bitmapFill != null)
                    {
                        seriesAreaPolar.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            // Polar line series.
            if (m_listPolarLineSeries != null)
            {
				foreach (PointLineSeriesPolar seriesLinePolar in m_listPolarLineSeries)
                {
                    if (seriesLinePolar.m_title != null &&
                        seriesLinePolar.m_title.m_fill != null &&
                        seriesLinePolar.m_title.m_fill.m_bitmapFill != null)
                    {
                        seriesLinePolar.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
				
			}

            base.QFC();
        }

        protected override void HandleMarginsChanged()
        {
            base.HandleMarginsChanged();
        }

		/// <summary>
		/// Builds the legend box arguments. It decides whether palette scales are shown, measures
		/// titles into cell heights and widths, counts the entries and splits them into rows and
		/// columns, then passes the totals to WE.AC. Returns null if M is not a
		/// LightningChartUltimate, even though args has already been created.
		/// </summary>
		internal BE EPD(float A, LightningChartUltimate.CC C)
		{
			LegendBoxPolar legendBoxPolar = m_legendBox as LegendBoxPolar;

			BE args = new BE(legendBoxPolar, C, A);

			LightningChartUltimate lightningChart = M as LightningChartUltimate;
			if (lightningChart == null)
			{
				return null;
			}

			List<SeriesBasePolar> plist = HPD();
            if (plist != null)
            {
				// args.OC becomes true for a line series with a palette that has steps and a color
				// style other than UseSerieColor. args.NC is cleared by any series that does not
				// meet this. The loop stops early once OC is true and NC is false.
				foreach (SeriesBasePolar seriesBasePolars in plist)
                {
                    var lineSeries = seriesBasePolars as PointLineSeriesPolar;
                    if (lineSeries != null)
                    {
                        if ((lineSeries.m_palette != null) && (lineSeries.m_ColorStyle != SeriesColorStyle.UseSerieColor) && (lineSeries.m_palette.Steps.Count > 0))
                        {
                            args.OC = true;
                        }
                        else
                        {
                            args.NC = false;
                        }
                    }
                    else
                    {
                        args.NC = false;
                    }
                    if (args.OC && !args.NC)
                    {
                        break;
                    }
                }
            }
            // A hidden scale cancels OC even when a series qualifies.
            if (legendBoxPolar.m_scale != null && !legendBoxPolar.m_scale.m_bVisible)
			{
				args.OC = false;
			}
			if (args.OC)
			{
				int legendMetric1 = 0;
				int legendMetric2 = 0;
				int legendMetric3 = 0;
				int legendMetric4 = 0;
				int legendMetric5 = 0;
				int legendMetric6 = 0;
				// Twice the scale border width; a 2 px border gives 4.
				int doubleBorderWidth = legendBoxPolar.m_scale.m_iScaleBorderWidth * 2;
				bool bCellHeightCalculated = false;
                // Only line series shown in the legend box are measured. WE.TB adds into args and
                // the six local metrics by reference, and WE.UB then works from those totals.
                foreach (object itemSeries in plist)
				{
					ValueRangePalette ipal = null;
					BorderedFilledTitle ititle = null;
					string strLegendBoxValueFormat = "";
					if (itemSeries is PointLineSeriesPolar)
					{
						PointLineSeriesPolar ls = itemSeries as PointLineSeriesPolar;
						if (ls.m_bShowInLegendBox)
						{
							ipal = ls.m_palette;
							ititle = ls.m_title;
							strLegendBoxValueFormat = ls.m_strLegendBoxValuesFormat;

							WE.TB(legendBoxPolar, legendBoxPolar.m_scale, args.NC, legendBoxPolar.m_layout, 4, args.HB, args.IB, args.JB, doubleBorderWidth, itemSeries, ipal, ititle, strLegendBoxValueFormat, C, ref args.Q, ref args.T, ref args.U, ref args.V, ref legendMetric1, ref legendMetric2, ref legendMetric3, ref legendMetric4, ref legendMetric5, ref legendMetric6, ref args.CB, ref args.DB, ref args.P);
							// bCellHeightCalculated keeps the result for the last measured series
							// only.
							bCellHeightCalculated = WE.YB(ipal);
						}
					}
				}
				// Calculate the widths and heights of all the columns and rows of the contents.
				WE.UB(legendBoxPolar, legendBoxPolar.m_scale, args.Q, args.T, args.U, args.V, legendMetric1, legendMetric2, legendMetric3, legendMetric4, legendMetric5, legendMetric6, args.CB, args.DB, bCellHeightCalculated, args.IB, doubleBorderWidth, C, ref args.KB, ref args.LB, ref args.MB);
			}
			else
			{
				// Without scales, each line series title is split on '\n'. args.P keeps the
				// largest line count and args.DB the tallest line plus 5, and DB is then
				// multiplied by P. If DB starts at 0, titles of 1 and 3 lines with a tallest line
				// of 14 give DB = 19 × 3 = 57.
				foreach (PointLineSeriesPolar lineSeries in m_listPolarLineSeries)
                {
					if (lineSeries.m_title != null)
                    {
						string sText = lineSeries.m_title.m_strTitleText;
						if (!string.IsNullOrEmpty(sText))
						{
							string[] items = sText.Split('\n');
							if (args.P < items.Length)
							{
								args.P = items.Length;
							}

							for (int i = 0; i < items.Length; i++)
							{
								args.DB = Math.Max(args.DB, 5 + C(items[i], args.HB).Height);
							}
						}
					}
                }
				args.DB *= args.P;
			}
            // args.K is raised to at least 5 plus twice args.I, so I = 6 gives at least 17, and
            // then to at least DB.
            args.K = Math.Max(args.K, 5 + (args.I * 2));
            args.K = Math.Max(args.K, args.DB);

			// NC is worked out again: it stays true only if every series in the list is a line
			// series with a usable palette, and the first other series clears it. An empty or null
			// list leaves it true.
			args.NC = true;
			if (plist != null)
			{
				foreach (SeriesBasePolar seriesBasePolars in plist)
				{
					if (seriesBasePolars is PointLineSeriesPolar)
					{
						PointLineSeriesPolar plsp = seriesBasePolars as PointLineSeriesPolar;
						if (plsp != null && (plsp.m_palette != null) && (plsp.m_ColorStyle != SeriesColorStyle.UseSerieColor) && (plsp.m_palette.Steps.Count > 0))
						{
							continue;
						}
					}

					args.NC = false;
					break;
				}
			}
			int nColumnAccumulation = 0;
			// nColumnAccumulation counts entries across categories. With SeriesType, KHD is called
			// at most once each for area series, line series and sectors, and only when the list
			// has an entry shown in the legend. With Axes, the axis count is added and args.FB
			// grows to the widest axis title rectangle returned by C.
			switch (legendBoxPolar.m_enumCategorization)
			{
				case PolarLegendBoxCategorization.SeriesType:
				{
					if (m_listAreaSeriesPolar != null)
					{
						foreach (AreaSeriesPolar seriesBlah in m_listAreaSeriesPolar)
						{
							if (seriesBlah.m_bShowInLegendBox)
							{
								ViewBase.KHD(C, legendBoxPolar.NV, args, ref args.LC, ref nColumnAccumulation);
								break;
							}
						}
					}
					if (m_listPolarLineSeries != null)
					{
						foreach (PointLineSeriesPolar lineSeriesLblah in m_listPolarLineSeries)
						{
							if (lineSeriesLblah.m_bShowInLegendBox)
							{
								ViewBase.KHD(C, legendBoxPolar.OV, args, ref args.GC, ref nColumnAccumulation);
								break;
							}
						}
					}
					if (m_listSectors != null)
					{
						foreach (Sector sectorlBlah in m_listSectors)
						{
							if (sectorlBlah.m_bShowInLegendBox)
							{
								ViewBase.KHD(C, legendBoxPolar.PV, args, ref args.MC, ref nColumnAccumulation);
								break;
							}
						}
					}
					break;

				}
				case PolarLegendBoxCategorization.Axes:
				{
					nColumnAccumulation += TV != null ? TV.Count : 0;
					if (TV != null)
					{
						foreach (AxisPolar axis in TV)
						{
							Rectangle rectp = C(axis.m_title.m_strTitleText, args.GB);
							if (rectp.Width > args.FB)
							{
								args.FB = rectp.Width;
							}
						}
					}

					break;
				}
			}
			if ((legendBoxPolar.m_layout == LegendBoxLayout.Horizontal) || (legendBoxPolar.m_layout == LegendBoxLayout.HorizontalRowSpan))
			{
				// Each series for which VGC returns a name adds one entry. Palette-colored line
				// series are sized by WE.WB and the rest by ViewBase.JHD. Each sector with a title
				// that is shown in the legend adds an entry too.
				int iScaleSizeDescent = legendBoxPolar.m_scale.m_iScaleSizeDim1;

				if (plist != null)
				{
					foreach (SeriesBasePolar seriesBasePolars in plist)
					{
						string sLegendBoxName;
						if (seriesBasePolars.VGC(out sLegendBoxName))
						{
							nColumnAccumulation++;
							// row dim1
							Rectangle rectPrcSeriesLegendBoxName = C(sLegendBoxName, args.HB);

							if (seriesBasePolars is PointLineSeriesPolar && ((seriesBasePolars as PointLineSeriesPolar).m_ColorStyle != SeriesColorStyle.UseSerieColor) &&
								seriesBasePolars.m_palette != null && seriesBasePolars.m_palette.Steps.Count > 0)
							{
								PointLineSeriesPolar plsp = (seriesBasePolars as PointLineSeriesPolar);

								WE.WB(legendBoxPolar, legendBoxPolar.m_scale, args.NC, 4, C, ref args.CB, plsp, plsp.m_palette, plsp.m_strLegendBoxValuesFormat, ref rectPrcSeriesLegendBoxName);
							}
							else
							{
								ViewBase.JHD(C, legendBoxPolar, args, sLegendBoxName);
							}
						}
					}
				}
				foreach (Sector sectorlBlah in m_listSectors)
				{
					if ((sectorlBlah.m_title != null) && sectorlBlah.m_bShowInLegendBox)
					{
						nColumnAccumulation++;
						ViewBase.JHD(C, legendBoxPolar, args, sectorlBlah.m_title.m_strTitleText);
					}
				}

				// args.M ends as the largest of its own value, FB and CB.
				args.M = Math.Max(args.M, args.FB);
				args.M = Math.Max(args.M, args.CB);

				args.L = nColumnAccumulation;
				args.J = 1;

				// For HorizontalRowSpan, when M times the entry count n exceeds lightningChart.au,
				// J = ceil(M·n/au), capped at n, and L = floor(n/J). J is then raised until L·J
				// covers n. Example: M 100, n 7, au 300 gives J = 3 and L = 2; 2·3 = 6 < 7, so J
				// becomes 4.
				if ((args.M * nColumnAccumulation) > lightningChart.au && legendBoxPolar.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					args.J = (int)Math.Ceiling((double)((args.M * (float)nColumnAccumulation) / lightningChart.au));

					if (args.J > nColumnAccumulation)
					{
						args.J = nColumnAccumulation;
					}

					args.L = (int)Math.Floor((double)(nColumnAccumulation / (float)args.J));
					while (args.L > 0)
					{
						while (((args.L * args.J) < nColumnAccumulation))
						{
							args.J++;
						}

						break;
					}
				}
			}
			else
			{
				// Each legend entry adds one args.K to previousRowsHeight, and CB grows to the
				// widest cell. A series cell is 4 + text width + 4, plus RQ + 4 for checkboxes and
				// SQ + 4 for icons. Text 80 with a 12 px checkbox and no icons gives 104. Sector
				// cells add no 4 after the text.
				int previousRowsHeight = 0;
                int iScaleSizeDim2 = legendBoxPolar.m_scale.m_iScaleSizeDim2;
                if (plist != null)
				{
					foreach (SeriesBasePolar seriesBasePolars in plist)
					{
						string sLegendBoxName;
						if (seriesBasePolars.VGC(out sLegendBoxName))
						{
							Rectangle dimensions = C(sLegendBoxName, args.HB);
							previousRowsHeight += args.K;

							bool customColorBandDrawn = false;

							if (seriesBasePolars is PointLineSeriesPolar)
							{
								PointLineSeriesPolar plsp = (seriesBasePolars as PointLineSeriesPolar);

								if ((plsp != null) && (plsp.m_ColorStyle != SeriesColorStyle.UseSerieColor) && (plsp.m_palette != null) && (plsp.m_palette.Steps.Count > 0))
								{
									WE.WB(legendBoxPolar, legendBoxPolar.m_scale, args.NC, 4, C, ref args.CB, plsp, plsp.m_palette, plsp.m_strLegendBoxValuesFormat, ref dimensions);
									customColorBandDrawn = true;
								}
							}
							if (!customColorBandDrawn)
							{
								int newCellWidth = 4;
								newCellWidth += dimensions.Width + 4;
								if (legendBoxPolar.m_bShowCheckboxes)
								{
									newCellWidth += legendBoxPolar.RQ + 4;
								}
								if (legendBoxPolar.m_bShowIcons)
								{
									newCellWidth += legendBoxPolar.SQ + 4;
								}
								if (args.CB < newCellWidth)
								{
									args.CB = newCellWidth;
								}
							}
						}
					}
				}
				// Legend box data for sectors.
				if (m_listSectors != null)
				{
					foreach (Sector sectorlBlah in m_listSectors)
					{
						if (sectorlBlah.m_title != null && sectorlBlah.m_bShowInLegendBox)
						{
							previousRowsHeight += args.K;

							string sText = sectorlBlah.m_title.m_strTitleText;
							Rectangle dimensions = C(sText, args.HB);

							int newCellWidth = 4;
							newCellWidth += dimensions.Width;
							if (legendBoxPolar.m_bShowCheckboxes)
							{
								newCellWidth += legendBoxPolar.RQ + 4;
							}
							if (legendBoxPolar.m_bShowIcons)
							{
								newCellWidth += legendBoxPolar.SQ + 4;
							}

							if (args.CB < newCellWidth)
							{
								args.CB = newCellWidth;
							}
						}
					}
				}
				// Now calculate the row and column counts.
				{
					// rows height..
					// row spacing for all series..
					int nCategorySpacings = 0;
					// SeriesType adds one K for each non-empty list, whether or not its items are
					// shown in the legend; Axes adds one K per axis.
					switch (legendBoxPolar.m_enumCategorization)
					{
						case PolarLegendBoxCategorization.SeriesType:
						{
							if (m_listPolarLineSeries != null && m_listPolarLineSeries.Count > 0)
							{
								nCategorySpacings += args.K;
							}
							if (m_listAreaSeriesPolar != null && m_listAreaSeriesPolar.Count > 0)
							{
								nCategorySpacings += args.K;
							}
							if (m_listSectors != null && m_listSectors.Count > 0)
							{
								nCategorySpacings += args.K;
							}
							break;
						}
						case PolarLegendBoxCategorization.Axes:
						{
							nCategorySpacings += TV != null ? TV.Count * args.K : 0;
							break;
						}
					}

					int iHeightAll = previousRowsHeight + nCategorySpacings;

					args.M = Math.Max(args.M, args.CB);
					// The cell width must also fit the widest axis title plus RQ.
					args.M = Math.Max(args.M, (args.FB + legendBoxPolar.RQ));

					// J is the total height in whole units of K, truncated.
					args.J = (int)(iHeightAll / (float)args.K);

					// For VerticalColumnSpan taller than lightningChart.at, L = ceil(height/at)
					// and J = height/L/K truncated. L then grows until L·J reaches height/K in
					// integer division. Height 500, at 200 and K 20 give L = 3, J = 8 and 24 < 25,
					// so L becomes 4 and 32 ≥ 25 stops the loop. With J = 0 the loop is skipped.
					if (iHeightAll > lightningChart.at && legendBoxPolar.m_layout == LegendBoxLayout.VerticalColumnSpan)
					{
						args.L = (int)Math.Ceiling((double)((iHeightAll) / (float)lightningChart.at));

						args.J = (int)(iHeightAll / (float)args.L / args.K);

						while (args.J > 0)
						{
							if (((args.L * args.J) >= (iHeightAll / args.K)))
							{
								break;
							}

							args.L++;
						}
					}
				}
			}

			WE.AC(lightningChart, legendBoxPolar, args.L, args.M, args.J, args.K, out args.A, out args.C, out args.F, out args.H, args.I);

			return args;
		}

		/// <summary>
		/// Builds a one-axis list with the parameterless AxisPolar constructor; unlike the lists
		/// built inside this view, the axis is not given a view.
		/// </summary>
		public static List<AxisPolar> CreateDefaultPolarAxes()
		{
			return new List<AxisPolar>() { new AxisPolar() };
		}

		#region Public properties


		/// <summary>
		/// Polar axes.
		/// </summary>
		[Category("Chart"), Description("Polar axis list.")]
		public List<AxisPolar> Axes
		{
			get
			{
				return TV;
			}
			// Assigning a different list disposes every axis of the old list and clears it;
			// assigning the same list skips this. An empty list gets one axis, null falls back to
			// CreateDefaultAxesIfMissing, and every axis is passed to YEC with this view. For a
			// non-null list m_iAxisCount is not updated here, so the next YEC or EGC sees any
			// count difference and handles it.
			set
			{
                // Dispose old.
                if (!ReferenceEquals(TV, value))
                {
                    foreach (AxisPolar axP in TV)
                    {
                        if (axP != null)
                        {
                            axP.Dispose();
                        }
                    }
                    TV.Clear();
                }

				TV = value;

				// If no axes, add a default one to keep thing visible.
				if (TV != null)
				{
					if (TV.Count < 1)
					{
						TV.Add(new AxisPolar(this));
					}

					foreach (AxisPolar axis in TV)
					{
						axis.YEC(this);
					}
				}
				else
                {
                    CreateDefaultAxesIfMissing();
                }

				if (O != null)
					O.XNC();

				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Visible views center as unit circle coordinate values.
		/// </summary>
		[Category("Chart"), Description("Visible views center as unit circle coordinates.")]
		public PointUnitCircle ZoomCenter
		{
			// Goes through ApplyZoomCenter, so a center rejected by SetZoomCenter leaves the
			// current values in place.
			set
			{
				ApplyZoomCenter(value);
			}

			get
			{
				return m_pucZoomCenter;
			}
		}

		#region Property AxisAutoPlacement


		/// <summary>
		/// Backing for AxisAutoPlacement.
		/// </summary>
		internal bool m_bAxisAutoPlacement = true;


		/// <summary>
		/// Set AxisAutoPlacement true to enable automatic placement of polar axis.
		/// </summary>
		[Description("Auto Placement of Amplitude Axis."), DefaultValue(true)]
		public bool AxisAutoPlacement
		{
			get
			{
				return m_bAxisAutoPlacement;
			}
			// Start angles are recomputed at once. Turning placement off sets every axis to 0, and
			// turning it on spreads them evenly. WEC is then called with flag 1024.
			set
			{
				m_bAxisAutoPlacement = value;
                UpdateAxisStartAngles();

				WEC(this, this, 1024u, null);
			}
		}

        #endregion

        #endregion
    }
}
