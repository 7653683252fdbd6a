/*
 * Keeps a polar chart view's list of polar axes in step with everything that depends on it: the
 * axes' start angles and diameters, the series and sectors bound to each axis, mouse hit testing,
 * mouse wheel rotate/pan/zoom and the sizing of the legend box. The list is created with one
 * default axis during construction. m_iAxisCount holds the count last seen, so that TDC and UHC
 * can notice axes added or removed directly on the list. Such a change goes through
 * HandleAxisListChanged, which spreads the start angles again with HarmonizeAxes and recomputes
 * geometry in HandleViewChanged. Mouse checks visit axes and series from last to first and stop at
 * the first one that claims the event. VFE measures legend entries into an A.RH object and splits
 * them over rows or columns when they exceed the chart size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Xml.Serialization;

using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.SeriesRound;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.TypeConverters;

using System.Drawing;

using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.Views.ViewPolar
{
    #region "class ViewPolar"

    /// <summary>
    /// Summary description for ViewPolar.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class ViewPolar : ViewPolarBase
    {
        #region "class variables"

        /// <summary>
        /// a supporting variable to see if the user has added/removed axes
        /// </summary>
        [NonSerialized]
        protected int m_iAxisCount;

        /// <summary>
        /// The axis list.
        /// </summary>
        internal List<AxisPolar> m_listAxesPolar;

        /// <summary>
        /// The member to define the auto placement of axes
        /// </summary>
        internal bool m_bAxisAutoPlacement = true;

        #endregion

        #region "constructors & destructor"

        /// <summary>
        /// Overridden. Constructor.
        /// </summary>
        public ViewPolar()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">The LightningChartUltimate owning this ViewPolar.</param>
        public ViewPolar(LightningChart owner)
            : base(owner)
        {
        }

        #endregion

        #region "construct, dispose"

        /// <summary>
        /// Overridden. The basic constructor functions. This function is called only inside constructors.
        /// </summary>
        protected override void Construct()
        {
            #region "Create axis 1"

            // Runs before base.Construct so that the axis list, m_iAxisCount and the axes' start
            // angles are already in place when the base step runs.
            ArrangeAxisList(); //makes sure that there is default axis plus itself adds axesPolar axis or beyond

            #endregion

            //now call baseclass
            base.Construct();
        }

        /// <summary>
        /// Overridden. Frees the resources being used by this instance.
        /// </summary>
        /// <param name="disposing">True to indicate that the object is being disposed by the user (not the runtime), false if otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose passes the axes to ExtensionsClass.GB. A call with
            // disposing false skips that step but still drops the list reference below.
            if (disposing)
            {
                if (m_listAxesPolar != null)
                    ExtensionsClass.GB<AxisPolar>(m_listAxesPolar);
            }
            // The reference is cleared in both cases. TDC, UHC, YGC and HandleViewChanged each
            // test the list for null before using it.
            m_listAxesPolar = null;

            base.Dispose(disposing);
        }

        #endregion

        #region "ITHC_OWNER_ME"

        /// <summary>
        /// Check if this object needs tuning before drawing.
        /// </summary>
        /// <param name="A"></param>
        /// <returns></returns>
        internal override bool TDC(A.A A)
        {
            // The result ORs together the base result, each axis's own TDC result and a change in
            // the list count, so any single true makes the view report that tuning is needed. Each
            // axis is passed this view as its argument.
            bool B = base.TDC(A);

            // Every axis is visited even after one has returned true, because the |= operator does
            // not short-circuit, so each axis always gets its own TDC call.
            foreach (AxisPolar axisPolar in m_listAxesPolar ?? global::A.VB<AxisPolar>.A)
                B |= axisPolar.TDC(this);

            // Adding an axis to or removing one from the Axes list directly changes Count without
            // going through this class, and comparing against m_iAxisCount catches that. Example:
            // the snapshot is 1 and a second axis is added; Count 2 differs from 1, so
            // HandleAxisListChanged places both axes and returns true. Because m_iAxisCount is
            // NonSerialized, it is 0 after deserialization, so the first call afterwards also
            // takes this path.
            if (null != m_listAxesPolar && m_listAxesPolar.Count != m_iAxisCount)
                B |= HandleAxisListChanged();

            return B;
        }

        #endregion

        #region "OnDeserialization"

        /// <summary>
        /// Method is called when this object is de-serialized.
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserializedAttribute]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            //call base to de-serialize
            base.OnDeserialized(context);

            //make sure, that calculations are correct
            HandleViewChanged();
        }
         
        #endregion

        #region "Axes"

        /// <summary>
        /// Spreads AngleAxisStart evenly around the circle when auto placement is on, and sets
        /// every start to 0 when it is off. angleOffset is -2π/n, and subtracting it adds 2π/n for
        /// each axis: with 4 axes the starts are 0, π/2, π and 3π/2 radians. With an empty list
        /// this is a double division giving negative infinity, no exception is thrown, and the loop
        /// body never runs.
        /// </summary>
        private void HarmonizeAxes()
        {
            double angleAxisStart = 0d;
            double angleOffset = 0d;
            if (m_bAxisAutoPlacement)
                angleOffset = (-1.0 * Math.PI * 2 / m_listAxesPolar.Count);

            //set the angleStart for all
            foreach (AxisPolarBase ap in m_listAxesPolar)
            {
                // Each axis takes the current angle before it is advanced, so the first axis in
                // the list always starts at 0.
                ap.AngleAxisStart = angleAxisStart;
                angleAxisStart -= angleOffset;
            }
        }

        #endregion

        #region "Freeing resources and rebuild resources"

        /// <summary>
        /// Forwards unchanged to the base. The Axes and AxisAutoPlacement setters call it with this
        /// view as both object arguments.
        /// </summary>
        internal override void SDC(object A, object C, uint F, string H)
        {
            base.SDC(A, C, F, H);
        }

        #endregion

        #region "listAxes, listSeriesPolar && listSectors maintaining"

        /// <summary>
        /// Makes sure that the axis list exists with at least the default axis, and places the axes.
        /// </summary>
        private void ArrangeAxisList()
        {
            // Only a missing list is replaced. An existing list is kept as it is, even when it is
            // empty, and is only counted and placed again. The new default axis is created with
            // this view as its owner.
            if (m_listAxesPolar == null)
            {
                m_listAxesPolar = new List<AxisPolar>();
                AxisPolar tempAxisPolar = new AxisPolar(this);
                m_listAxesPolar.Add(tempAxisPolar);
            }
            //keep current count
            m_iAxisCount = m_listAxesPolar.Count;

            //set the 'axisStart's
            HarmonizeAxes();
        }
         
        /// <summary>
        /// Always frees UI objects. Frees appearance sensitive data preferred by the parameter.
        /// </summary>
        /// <param name="creatingDeviceOrDisposing"></param>
        public override void FreeMarkersDrawData(bool creatingDeviceOrDisposing = false)
        {
            // Adds nothing to the base behaviour. Draw data of axes and sectors is released
            // separately through YGC.
            base.FreeMarkersDrawData(creatingDeviceOrDisposing);
        }

        #endregion

        #region "Handling view"

        /// <summary>
        /// Call this method to update the chart view after changing ViewPolar objects or PolarAxis objects.
        /// </summary>
        internal override bool UHC()
        {
            // Becomes true when the axis count changed here or when the base reports that
            // resources must be rebuilt, and is handed back to the caller.
            bool rebuildResourcesAfterThis = false;

            //check if need to rearrange axis
            if (m_listAxesPolar != null && m_iAxisCount != m_listAxesPolar.Count)
            {
                rebuildResourcesAfterThis = true;
                // Its return value is not needed here, because the count mismatch just tested
                // already makes it true.
                HandleAxisListChanged();
            }

            // The base update runs after the axis list has been rearranged, so it works with the
            // new placement and geometry.
            if (base.UHC()) rebuildResourcesAfterThis = true;

            // DXC on H is called whenever H is set, whether or not the axis count changed.
            if (H != null)
            {
                H.DXC();
            }

            return rebuildResourcesAfterThis;
        }

        /// <summary>
        /// call this method every time the view needs changing
        /// </summary>
        private bool HandleAxisListChanged()
        {
            // The steps run in this order: H.DXC, then YGC (GEC on every axis and sector), then
            // AHC for a visible legend, then recounting, HarmonizeAxes and finally
            // HandleViewChanged. The geometry step comes last so that it measures the axes at
            // their new angles.
            if (H != null)
            {
                H.DXC();
            }
            YGC();

            // AHC runs only when a legend box exists and is visible; a hidden legend is left as it
            // is.
            if (m_legendBox != null && m_legendBox.m_bVisible)
                AHC();

            //this is mainly used when user is doing additions axes
            bool axisIndexChanged = (m_iAxisCount == m_listAxesPolar.Count) ? false : true;

            // The old snapshot is compared first and the new count stored afterwards, so the
            // return value reflects the change. Both callers only get here after finding a
            // mismatch, so on those paths the result is true.
            m_iAxisCount = m_listAxesPolar.Count;

            // Placement uses the new axis count. Example: going from 2 axes to 3 changes the
            // spacing from π to 2π/3.
            HarmonizeAxes();

            HandleViewChanged();

            return axisIndexChanged;
        }
        /// <summary>
        /// FreeMarkersDrawData on Axes and Sectors.
        /// </summary>
        internal override void YGC()
        {
            // The axis list may be null after disposal. The sector list falls back to
            // A.VB<Sector>.A when it is null.
            if (m_listAxesPolar != null)
            {
                foreach (AxisPolar m_axisPolar in m_listAxesPolar)
                {
                    m_axisPolar.GEC();
                }
            }
            foreach (Sector m_sector in m_listSectors ?? global::A.VB<Sector>.A)
            {
                m_sector.GEC();
            }
        }

        /// <summary>
        /// Force recalculating of potentially affected series and annotations.
        /// </summary>
        private void RecalculateAxisDependents(AxisPolar axis)
        {
            // Only items whose OB is the given axis are touched, so rotating one axis leaves
            // annotations, series and sectors bound to other axes unchanged. Series receive
            // GEC(false), while annotations and sectors receive GEC without an argument.
            foreach (AnnotationPolar ap in m_listAnnotations)
            {
                if (ap.OB == axis)
                    ap.GEC();
            }
            // The series come from THE(); a null result falls back to A.VB<SeriesBasePolar>.A.
            foreach (var s2 in THE() ?? global::A.VB<SeriesBasePolar>.A)
                if (s2.OB == axis)
                    s2.GEC(false);

            foreach (Sector sector in m_listSectors ?? global::A.VB<Sector>.A)
                if (sector.OB == axis)
                    sector.GEC();
        }

        #endregion

        #region Mouse handling

        /// <summary>
        /// Override. Methods checks mouse down events.
        /// </summary>
        /// <param name="type">Specifies current selected object (if not 'none'), that is used to select and send mouse checks to.</param>
        /// <param name="eventArguments">Left mouse button arguments.</param>
        /// <returns>True if need to exit checks.</returns>
        protected override bool MouseDownCheck(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, bool front = true)
        {
            // The base checks its own objects first. If it claims the event, no axis or polar
            // series is tested.
            if (base.MouseDownCheck(type, eventArguments, bIsOutsideGraphArea, front))
                return true;

            switch (type)
            {
                case View2D.ObjectType.Axis:
                    {
                        int count = m_listAxesPolar.Count;
                        // Walks from the last axis to the first, so an axis added later wins the
                        // hit test over an earlier one. The first HandleMouseDownAction that
                        // returns true ends the whole check with true.
                        for (int i = count - 1; i >= 0; i--)
                        {
                            AxisPolar axisPolar = m_listAxesPolar[i];
                            // Hidden axes are skipped, and so are axes whose diameter line and
                            // angular circle are both hidden.
                            if (!axisPolar.m_bVisible)
                                continue;
                            if (axisPolar.m_bDiamAxisLineVisible || axisPolar.m_bAngularAxisCircleVisible)
                            {
                                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, axisPolar))
                                    return true;
                            }
                        }
                        break;
                    }
                case View2D.ObjectType.Series:
                    {
                        //polarSeries
                        int count = m_listPolarLineSeries.Count;
                        // Point-line series are tested before area series, each list from last to
                        // first. The first claim stops all further testing.
                        for (int i = count - 1; i >= 0; i--)
                        {
                            PointLineSeriesPolar p = m_listPolarLineSeries[i];
                            if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, p))
                                return true;
                        }

                        //areaSeriesPolar
                        count = m_listAreaSeriesPolar.Count;
                        for (int i = count - 1; i >= 0; i--)
                        {
                            AreaSeriesPolar p = m_listAreaSeriesPolar[i];
                            if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, p))
                                return true;
                        }

                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Override. Method checks mouse up events.
        /// </summary>
        /// <param name="Type">Specifies current selected object (if not 'none'), that is used to select and send mouse checks to.</param>
        /// <param name="eventArguments">Mouse move (also possibly buttons) arguments.</param>
        /// <param name="eventType">The type of the event.</param>
        /// <param name="bMousedObjectFirst">If true, Up claas member is sent first.</param>
        /// <param name="bExit">Returns true if need to exit checks and clean up.</param>
        protected override void MouseUpCheck(View2D.ObjectType Type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, bool Front = true)
        {
            // Unlike the down and click checks, the base result does not end this method. The
            // outcome travels through bMousedObjectFirst and bExit, which are passed by reference
            // to every item in turn.
            base.MouseUpCheck(Type, eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, Front);

            switch (Type)
            {
                case View2D.ObjectType.Axis:
                    // Every axis receives the up event, from last to first, with no early exit.
                    // DrawCenter is refreshed first so that each axis holds the current
                    // DrawingCenter when its handler runs.
                    if (0 < m_listAxesPolar.Count)
                    {
                        for (int i = m_listAxesPolar.Count - 1; i >= 0; i--)
                        {
                            m_listAxesPolar[i].DrawCenter = DrawingCenter;
                            MouseItemBase mibHandled = m_listAxesPolar[i];
                            HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, mibHandled);
                        }
                    }
                    break;
                case View2D.ObjectType.Series:
                    // Every point-line series and then every area series receives the up event,
                    // each list from last to first.
                    if (0 < m_listPolarLineSeries.Count)
                    {
                        for (int i = m_listPolarLineSeries.Count - 1; i >= 0; i--)
                        {
                            MouseItemBase mibHandled = m_listPolarLineSeries[i];
                            HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, mibHandled);
                        }
                    }

                    if (0 < m_listAreaSeriesPolar.Count)
                    {
                        for (int i = m_listAreaSeriesPolar.Count - 1; i >= 0; i--)
                        {
                            MouseItemBase mibHandled = m_listAreaSeriesPolar[i];
                            HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, mibHandled);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Override. Method checks mouse click(s) events.
        /// </summary>
        /// <param name="Type">Specifies current selected object (if not 'none'), that is used to select and send mouse checks to.</param>
        /// <param name="eventArguments">Mouse move (also possibly buttons) arguments.</param>
        /// <param name="eventType">The type of the event.</param>
        /// <returns>Returns true if need to break the checks and clean up.</returns>
        protected override bool MouseClickCheck(View2D.ObjectType Type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, bool Front = true)
        {
            // The base gets the first chance, and a true result ends the click check before any
            // axis or series is tested.
            if (base.MouseClickCheck(Type, eventArguments, eventType, bIsOutsideGraphArea, Front))
                return true;

            switch (Type)
            {
                case View2D.ObjectType.Axis:
                    #region "AxisPolar"

                    int count = m_listAxesPolar.Count;
                    if (0 < count)
                    {
                        for (int i = count - 1; i >= 0; i--)
                        {
                            AxisPolar axisPolar = m_listAxesPolar[i];

                            axisPolar.DrawCenter = DrawingCenter;
                            axisPolar.AEC(eventArguments, eventType, global::A.CC.F, false, bIsOutsideGraphArea, false);
                            
                            //SELECTED
                            if (AxisPolarBase.ObjectType.None != axisPolar.I &&
                                axisPolar.m_mouseOverState != AxisRoundBase.n.A)
                            {
                                //ABORT REMAINING HIT TEST
                                RUB.Item = axisPolar;
                                // The selected axis has already been stored in RUB.Item; returning
                                // true skips every remaining axis and all series.
                                return true;
                            }
                        }

                    }
                    break;

                #endregion

                case View2D.ObjectType.Series:
                    #region "PointLineSeries"
                    {
                        int count1 = m_listPolarLineSeries.Count;
                        if (0 < count1)
                        {
                            for (int i = count1 - 1; i >= 0; i--)
                            {
                                PointLineSeriesPolar pls = m_listPolarLineSeries[i];

                                pls.AEC(eventArguments, eventType, global::A.CC.F, false, bIsOutsideGraphArea, false);

                                //SELECTED
                                if (pls.I != Arction.Wpf.Charting.SeriesXY.PointLineSeries.ObjectType.None)
                                {
                                    //ABORT REMAINING HIT TEST
                                    RUB.Item = pls;
                                    return true;
                                }
                            }

                        }
                    }

                    #endregion

                    #region "AreaSeries"

                    {
                        int count2 = m_listAreaSeriesPolar.Count;
                        if (0 < count2)
                        {
                            for (int i = count2 - 1; i >= 0; i--)
                            {
                                AreaSeriesPolar p = m_listAreaSeriesPolar[i];

                                p.AEC(eventArguments, eventType, global::A.CC.F, false, bIsOutsideGraphArea, false);

                                //SELECTED
                                if (p.I != Arction.Wpf.Charting.SeriesXY.PointLineSeries.ObjectType.None)
                                {
                                    //ABORT REMAINING HIT TEST
                                    RUB.Item = p;
                                    return true;
                                }
                            }

                        }
                        break;
                    }

                #endregion
            }
            // False tells the caller that no axis or polar series took the click.
            return false;
        }

        //Overridden. Methods goes through checks
        protected override void MouseCheckStarting()
        {
            // Runs before a round of checks and resets every axis to AxisRoundBase.n.A, the state
            // MouseClickCheck treats as not selected, so a state left over from an earlier event
            // cannot select an axis.
            foreach (AxisPolar a in m_listAxesPolar)
                a.m_mouseOverState = AxisRoundBase.n.A;

        }

        /// <summary>
        /// Method handles all mouse move events. IMPORTANT! Since mouse move events occur rapidly, use minimum tasks in this loop to keep stability.
        /// </summary>
        /// <param name="Type">Specifies current selected object (if not 'none'), that is used to select and send mouse checks to.</param>
        /// <param name="eventArguments">Mouse move (also possibly buttons) arguments.</param>
        protected override bool HandleMouseMoved(View2D.ObjectType Type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled, bool Front = true)
        {
            // The base gets the first chance; if it returns true, no axis or series here is moved
            // over.
            if (base.HandleMouseMoved(Type, eventArguments, bIsOutsideGraphArea, mibHandled, Front))
                return true;

            switch (Type)
            {
                case View2D.ObjectType.Axis:
                    #region "AxisPolar"

                    {
                        int count = m_listAxesPolar.Count;

                        for (int i = count - 1; i >= 0; i--)
                        {
                            AxisPolarBase axisPolar = m_listAxesPolar[i];
                            // DrawCenter is updated on every axis, including the one skipped below
                            // as mibHandled.
                            axisPolar.DrawCenter = DrawingCenter;

                            //Was it handled already
                            if (axisPolar != mibHandled)
                            {
                                // The first axis whose HandleMouseMoveAction returns true ends the
                                // method with true, so axes earlier in the list get no move event.
                                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, axisPolar))
                                    return true;
                            }
                        }
                    }
                    break;

                #endregion

                case View2D.ObjectType.Series:
                    #region "PointLineSeries"

                    {

                        // Point-line series are visited before area series, each from last to
                        // first, skipping mibHandled. The first one that returns true stops
                        // everything.
                        int count = m_listPolarLineSeries.Count;

                        for (int i = count - 1; i >= 0; i--)
                        {
                            SeriesBasePolar s = m_listPolarLineSeries[i];

                            //Was it handled already
                            if (s != mibHandled)
                            {
                                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, s))
                                    return true;
                            }
                        }
                    }

                    #endregion

                    #region "AreaSeries"

                    {
                        int count = m_listAreaSeriesPolar.Count;

                        for (int i = count - 1; i >= 0; i--)
                        {
                            SeriesBasePolar s = m_listAreaSeriesPolar[i];

                            //Was it handled already
                            if (s != mibHandled)
                            {
                                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, s))
                                    return true;
                            }
                        }
                    }
                    break;

                #endregion
            }
            return false;
        }

        #endregion

        #region "Mouse wheel handling (zoom/pan)"

        /// <summary>
        /// Handles the mouse wheel for polar axes. An axis hit by DNC is rotated; otherwise an axis
        /// hit by CNC is panned or zoomed. The base handler runs when no axis reacts or the wheel
        /// action is None. A null F returns false at once without reaching the base.
        /// </summary>
        internal override bool GHC(MouseWheelEventArgs A, LightningChart C)
        {
            if (F == null)
                return false;

            //Handle zooming and panning
            if (m_zoomPanOptions.m_axisMouseWheelAction != AxisMouseWheelAction.None)
            {
                bool panning = false;
                bool rotating = false;

                //Mouse event data
                bool allowRotate = (m_zoomPanOptions.m_axisRotateAction == PolarAxisRotateAction.Rotate);
                // panAction and zoomAction are true only for the single-axis Pan and Zoom actions.
                // PanAll and ZoomAll leave both false, so a hit axis is only marked in the loop
                // and the all-axes branches below do the work.
                bool panAction = (m_zoomPanOptions.m_axisMouseWheelAction == AxisMouseWheelAction.Pan);
                bool zoomAction = (m_zoomPanOptions.m_axisMouseWheelAction == AxisMouseWheelAction.Zoom);
                // The pointer position from H.HYC is converted by ExtensionsClass.XC into a
                // PointInt, whose X and Y feed both hit tests.
                PointInt pointMouseLocation = ExtensionsClass.XC(H.HYC(A), global::A.FC.A);
                int mouseX = pointMouseLocation.X; int mouseY = pointMouseLocation.Y;
                // Any positive Delta counts as one forward step, however large it is.
                bool bPosOrNeg = (A.Delta > 0);

                //Do hittesting
                foreach (AxisPolar axisPolar in m_listAxesPolar)
                {
                    // Rotation hit testing is skipped when the rotate action is None. With
                    // RotateAll, allowRotate is false, so a hit only sets rotating, and all axes
                    // are turned after the loop.
                    if (m_zoomPanOptions.m_axisRotateAction != PolarAxisRotateAction.None && axisPolar.DNC(mouseX, mouseY))
                    {
                        if (allowRotate)
                        {
                            // Rotates by one degree: +1 when the wheel goes forward on a normal
                            // axis, -1 when the axis is reversed. Example: Delta 120 on a reversed
                            // axis gives true XOR true = false, so -1, and an origin of 90 becomes
                            // 89, with PI = 89·π/180.
                            axisPolar.m_dAngleOriginUI += (((bPosOrNeg ^ axisPolar.m_bReversed) ? 1d : -1d));
                            axisPolar.PI = MathRoutines.DegreesAsRadians(axisPolar.m_dAngleOriginUI);

                            axisPolar.GNC();
                            axisPolar.K = true;

                            //update series
                            RecalculateAxisDependents(axisPolar);
                        }
                        // rotating is set on any rotate hit, even when allowRotate is false. Once
                        // it is true, later axes in this loop are no longer checked for pan or
                        // zoom.
                        rotating = true;
                    }

                    // An axis is tested for pan or zoom only while nothing has rotated so far in
                    // this loop. An earlier axis that panned does not stop a later axis from being
                    // rotated.
                    if (!rotating && m_zoomPanOptions.m_axisMouseWheelAction != AxisMouseWheelAction.None && axisPolar.CNC(mouseX, mouseY))
                    {
                        //take action
                        if (panAction)
                            MouseWheelPanOnAxis(bPosOrNeg, axisPolar);
                        else if (zoomAction)
                            MouseWheelZoomOnAxis(bPosOrNeg, axisPolar, mouseX, mouseY);
                        panning = true;
                    }
                }

                if (rotating)
                {
                    // RotateAll turns every axis by one step, including the one that was hit. It
                    // then refreshes all axes and sectors with YGC instead of recalculating
                    // per-axis dependents.
                    if (m_zoomPanOptions.m_axisRotateAction == PolarAxisRotateAction.RotateAll)
                    {
                        foreach (AxisPolar ap in m_listAxesPolar)
                        {
                            ap.m_dAngleOriginUI += (((bPosOrNeg ^ ap.m_bReversed) ? 1d : -1d));
                            ap.PI = MathRoutines.DegreesAsRadians(ap.m_dAngleOriginUI);

                            ap.GNC();
                            ap.K = true;
                        }
                        YGC();
                        ZGC(false);
                        return true;
                    }
                }
                else if (panning)
                {
                    // PanAll pans every axis once in the wheel direction, whichever axis was hit.
                    if (m_zoomPanOptions.m_axisMouseWheelAction == AxisMouseWheelAction.PanAll)
                    {
                        foreach (AxisPolar axisPolar in m_listAxesPolar)
                        {
                            MouseWheelPanOnAxis(bPosOrNeg, axisPolar);
                        }
                        YGC();
                        ZGC(false);

                        return true;
                    }
                    else if (m_zoomPanOptions.m_axisMouseWheelAction == AxisMouseWheelAction.ZoomAll)
                    {
                        // ZoomAll zooms every axis about the same pointer position.
                        foreach (AxisPolar axisPolar in m_listAxesPolar)
                        {

                            MouseWheelZoomOnAxis(bPosOrNeg, axisPolar, mouseX, mouseY);
                        }
                        YGC();
                        ZGC(false);
                        return true;
                    }
                }

                // Single-axis rotate, pan and zoom finish here. Their work was done inside the
                // loop, and YGC plus ZGC(false) refresh without animations.
                if (panning || rotating)
                {
                    YGC();
                    ZGC(false);
                    return true;
                }
            }

            // Reached when the wheel action is None or when no axis was hit for rotation, panning
            // or zooming.
            return base.GHC(A, C);
        }

        #endregion

        #region "Recalculation"

        /// <summary>
        /// Request to recalculate all graphical chart elements defined by this object.
        /// </summary>
        internal override void ZGC(bool bPlayAnimations = false)
        {
            // The base recalculates first; then every polar event marker is recalculated with the
            // same animation flag.
            base.ZGC(bPlayAnimations);

            //update event markers
            foreach (EventMarkers.PolarEventMarker m in m_listEventMarkers ?? global::A.VB<PolarEventMarker>.A)
                m.GEC(bPlayAnimations);
        }

        /// <summary>
        /// The method calculates radius (in pixels) of chart view based on current chart size and zoom scale.
        /// </summary>
        /// <returns></returns>
        protected override double CalcRadius(double zoomFactor)
        {
            //Make sure primary axis is available
            if (m_listAxesPolar.Count <= 0)
                return 0.0;
            // Only the first axis takes part in the radius. With no axes the radius is 0.
            return CalcRadius(zoomFactor, m_listAxesPolar[0]);
            
        }

        /// <summary>
        /// Method performs frequently needed tasks each time chart is zoomed or motion pan position changes.
        /// </summary>
        protected override void HandleViewChanged()
        {
            // When the list is null, the whole axis block is skipped, but base.HandleViewChanged
            // still runs below.
            if (m_listAxesPolar != null)
            {
                PointFloat drawCenter = DrawingCenter;

                // zoom only by scaling the axes' diameter.
                double axDiameter = m_fDiameterNaturalPx * m_fZoomScale;
                // Both start as natural diameter times zoom scale. Example: 400 px at zoom 1.5
                // gives 600. axDiameter shrinks per axis below, while RAC keeps the full 600.
                double lastAxDiameter = m_fDiameterNaturalPx * m_fZoomScale;
                RAC = lastAxDiameter;
                // If H or H.m_rd is missing, the method returns before the axes are measured and
                // before base.HandleViewChanged, leaving only RAC updated.
                if (H == null)
                    return;

                if (H.m_rd == null)
                {
                    return;
                }

                double AngularAxisSize = 0;
                bool bFirst = true;

                //Calculate diameter axes
                double lastagulargridsize = 0.0;
                foreach (AxisPolar ap in m_listAxesPolar ?? global::A.VB<AxisPolar>.A)
                {
                    ap.DrawCenter = drawCenter;

                    // The reduction accumulates down the list. Example: the first axis gets 600;
                    // if its HI is 40, the next gets 560, unless UsePreviousAxisDiameter keeps 600
                    // for it.
                    if (!ap.UsePreviousAxisDiameter)
                        axDiameter = axDiameter - lastagulargridsize;

                    AngularAxisSize = ap.YMC(axDiameter);
                    ap.DI = AngularAxisSize;
                    if (bFirst)
                    {
                        // SAC is taken from the first axis only; later axes never change it.
                        SAC = ap.DI;
                        bFirst = false;
                    }

                    ap.WH = true;
                    // The label font is created on demand so that it exists before it is measured.
                    if (ap.m_labelsFont.m_fontWinforms == null)
                        ap.m_labelsFont.PNE();
                    // The label font is measured by H.TV under the key "DIMENSION2", and the
                    // resulting Height goes to PNC.
                    var fDim2 = H.TV("DIMENSION2", ap.m_labelsFont.m_fontWinforms);
                    ap.PNC(fDim2.Height);

                    // HI is read after PNC and becomes the amount the next axis's diameter shrinks
                    // by.
                    lastagulargridsize = ap.HI;

                    ap.WH = true;
                    ap.XH = true;
                }

                // TAC is half of the first axis's DI. Example: DI 500 gives 250.
                float dim2AxisRad = (float)(SAC / 2);

                //Calculate center-offset
                TAC = dim2AxisRad;

                // Holds the square of half of RAC. Example: RAC 600 gives 300² = 90000.
                m_dOuterRadSq = Math.Pow(RAC / 2, 2);

                //Free memory
                foreach (Sector s in m_listSectors ?? global::A.VB<Sector>.A)
                {
                    // VG is set on every sector, line series and area series, and only after all
                    // axes have been measured.
                    s.VG = true;
                }

                if (m_listPolarLineSeries != null)
                {
                    foreach (SeriesBasePolar s in m_listPolarLineSeries)
                    {
                        s.VG = true;
                    }
                }
                if (m_listAreaSeriesPolar != null)
                {
                    foreach (SeriesBasePolar s in m_listAreaSeriesPolar)
                    {
                        s.VG = true;
                    }
                }
            }

            // The center is read before and after the base call. The axes were given the old
            // center in the loop above, so they receive the new one when it differs.
            PointFloat centerPointOld = DrawingCenter;
            base.HandleViewChanged();
            PointFloat centerPointNew = DrawingCenter;

            if (centerPointOld != centerPointNew)
            {
                if (m_listAxesPolar != null)
                {
                    foreach (AxisPolar ap in m_listAxesPolar)
                    {
                        ap.DrawCenter = DrawingCenter;
                    }
                }
            }
        }


        #endregion
        #region "Methods - Public"


        /// <summary>
        /// Returns the values of the corners of the current view for the polar axis identified by AxisIndex.
        /// </summary>
        /// <param name="AxisIndex">Index of the polar axis for the values are calculated. The index is zero based, that means the first axis, index 0, is the main axis on the chart.</param>
        /// <param name="leftTopCorner">To be used to refer to the top left corner of the current view area borders.</param>
        /// <param name="rightBottomCorner">To be used to refer to the bottom right corner of the current view area borders.</param>
        /// <remarks></remarks>
        public void GetViewCornerValues(int AxisIndex, out PointPolar leftTopCorner, out PointPolar rightBottomCorner)
        {
            // A null list throws a plain Exception, and an index past the last axis throws
            // ArgumentException. A negative index passes these checks, and List<T> then throws
            // ArgumentOutOfRangeException.
            if (m_listAxesPolar == null)
                throw new Exception("ViewPolar does not have any axis information");
            if (AxisIndex > m_listAxesPolar.Count - 1)
                throw new ArgumentException("Delivered AxisIndex value is outside the axis index range");

            AxisPolar axis = m_listAxesPolar[AxisIndex];

            // The pixel origin and ViewSize are converted into polar values with the chosen axis,
            // so the results depend on which axis is asked for.
            leftTopCorner = axis.CoordToValue(new PointFloat(0.0f, 0.0f), false);
            rightBottomCorner = axis.CoordToValue(ViewSize, false);
        }

        /// <summary>
        /// Returns the values of the corners of the current view for the polar axis identified by AxisIndex.
        /// </summary>
        /// <param name="AxisIndex">Index of the polar axis for the values are calculated. The index is zero based, that means the first axis, index 0, is the main axis on the chart.</param>
        /// <param name="leftTopCorner">To be used to refer to the top left corner of the current view area borders.</param>
        /// <param name="rightTopCorner">To be used to refer to the top right corner of the current view area borders.</param>
        /// <param name="rightBottomCorner">To be used to refer to the bottom right corner of the current view area borders.</param>
        /// <param name="leftBottomCorner">To be used to refer to the bottom left corner of the current view area borders.</param>
        public void GetViewCornerValues(int AxisIndex, out PointPolar leftTopCorner, out PointPolar rightTopCorner, out PointPolar rightBottomCorner, out PointPolar leftBottomCorner)
        {
            if (m_listAxesPolar == null)
                throw new Exception("ViewPolar does not have any axis information");
            if (AxisIndex > m_listAxesPolar.Count - 1)
                throw new ArgumentException("Delivered AxisIndex value is outside the axis index range");

            AxisPolar axis = m_listAxesPolar[AxisIndex];
            PointFloat viewSize = ViewSize.CB();

            // The four view corners are converted clockwise from top-left with the chosen axis.
            leftTopCorner = axis.CoordToValue(new PointFloat(0.0f, 0.0f), false);
            rightTopCorner = axis.CoordToValue(new PointFloat(viewSize.X, 0.0f), false);
            rightBottomCorner = axis.CoordToValue(viewSize, false);
            leftBottomCorner = axis.CoordToValue(new PointFloat(0.0f, viewSize.Y), false);
        }

        /// <summary>
        /// Method zooms to input area.
        /// </summary>
        /// <param name="Corner1">First corner of the zoom area.</param>
        /// <param name="Corner2">Opposite corner of the zoom area.</param>
        /// <param name="AxisIndex">The index of axis.</param>
        public void Zoom(PointPolar Corner1, PointPolar Corner2, int AxisIndex = 0)
        {
            if (m_listAxesPolar == null)
                throw new Exception("ViewPolar does not have any axis information");
            if (AxisIndex > m_listAxesPolar.Count - 1)
                throw new ArgumentException("Delivered AxisIndex value is outside the axis index range");

            AxisPolar axis = m_listAxesPolar[AxisIndex];

            var point1 = axis.ValueToCoord(Corner1, false);
            var point2 = axis.ValueToCoord(Corner2, false);

            // Width and height are plain differences and are negative when Corner2 lies left of or
            // above Corner1 in pixels. Example: (100,50) and (300,250) give a 200×200 rectangle at
            // (100,50).
            RectangleF rectf = new RectangleF(point1.X, point1.Y, point2.X - point1.X, point2.Y - point1.Y);

            // FixAspectRatio changes the rectangle in place before IHE receives it.
            FixAspectRatio(ref rectf, true);

            IHE(rectf);
        }

        /// <summary>
        /// Replaces the stored zoom center object; passing the same reference does nothing. When
        /// base.SetZoomCenter returns false, the new object is overwritten with the current
        /// center's values, so the old position is kept. The new object is then stored and receives
        /// TDC(this), and the previous instance is disposed, so a caller must not keep using the
        /// old object.
        /// </summary>
        private void ApplyZoomCenter(PointUnitCircle A)
        {
            if (!object.ReferenceEquals(m_pucZoomCenter, A))
            {
                bool flag = base.SetZoomCenter(A, true);
                if (!flag)
                {
                    A.SetValues(this.m_pucZoomCenter);
                }
                PointUnitCircle pucZoomCenter = this.m_pucZoomCenter;
                this.m_pucZoomCenter = A;
                this.m_pucZoomCenter.TDC(this);
                // The old center is disposed only after the swap, so m_pucZoomCenter never refers
                // to a disposed instance.
                pucZoomCenter.Dispose();
            }
        }
        #endregion
        #region "LeakFree"

        /// <summary>
        /// CleanUp called every time rendering is finished. Use this to clean up leaks etc.
        /// </summary>
        internal override void JHC()
        {
            // After rendering, the bitmap fills of annotations, sectors and series titles get MRC,
            // and event marker symbols get VQD. Each step touches only parts that are not null,
            // and the base runs last.
            foreach (AnnotationPolar m_annotationPolar in m_listAnnotations ?? global::A.VB<AnnotationPolar>.A)
            {

                if (m_annotationPolar.m_fill != null && m_annotationPolar.m_fill.m_bitmapFill != null)
                    m_annotationPolar.m_fill.m_bitmapFill.MRC();
            }

            foreach (PolarEventMarker m_eventMarker in m_listEventMarkers ?? global::A.VB<PolarEventMarker>.A)
            {
                if (m_eventMarker.m_symbol != null)
                    m_eventMarker.m_symbol.VQD();

            }

            foreach (Sector m_sector in m_listSectors ?? global::A.VB<Sector>.A)
            {
                if (m_sector.m_fill != null && m_sector.m_fill.m_bitmapFill != null)
                    m_sector.m_fill.m_bitmapFill.MRC();
            }

            foreach (AreaSeriesPolar m_locSeries in m_listAreaSeriesPolar ?? global::A.VB<AreaSeriesPolar>.A)
            {

                if (m_locSeries.m_title != null && m_locSeries.m_title.m_fill != null)
                {
                    if (m_locSeries.m_title.m_fill.m_bitmapFill != null)
                        m_locSeries.m_title.m_fill.m_bitmapFill.MRC();
                }
            }
            foreach (PointLineSeriesPolar m_locSeries in m_listPolarLineSeries ?? global::A.VB<PointLineSeriesPolar>.A)
            {

                if (m_locSeries.m_title != null && m_locSeries.m_title.m_fill != null)
                {
                    if (m_locSeries.m_title.m_fill.m_bitmapFill != null)
                        m_locSeries.m_title.m_fill.m_bitmapFill.MRC();
                }
            }

            // The base cleanup runs after all polar items have been handled.
            base.JHC();
        }
        #endregion

        #region LegendBox
        /// <summary>
        /// Passes margin changes straight to the base.
        /// </summary>
        protected override void HandleMarginsChanged()
        {
            base.HandleMarginsChanged();
        }

        /// <summary>
        /// Create info to create legend box visuals.
        /// </summary>
        /// <param name="A">The size of the indicator.</param>
        /// <param name="C"></param>
        /// <returns></returns>
        internal A.RH VFE(float A, LightningChart.BD C)
        {
            // The legend box is cast with as, so a legend box that is not a LegendBoxPolar gives
            // null here.
            LegendBoxPolar legendBox = m_legendBox as LegendBoxPolar;
            A.RH A2 = new A.RH(legendBox, C, A);
            // Returns null when F is not a LightningChart, before any measuring; the A2 built
            // above is discarded.
            LightningChart E = F as LightningChart;
            if (E == null)
            {
                return null;
            }
            List<SeriesBasePolar> D = THE();
            IList<SeriesBasePolar> B = D ?? global::A.VB<SeriesBasePolar>.A;
            // OC becomes true once any line series has a palette with steps and a color style
            // other than LineStyle; NC is cleared by any series that lacks this. The loop stops
            // once OC is true and NC is false, because within this loop OC is only ever set and NC
            // only ever cleared.
            foreach (SeriesBasePolar B2 in B)
            {
                PointLineSeriesPolar B3 = B2 as PointLineSeriesPolar;
                if (B3 != null)
                {
                    if (((B3.m_palette != null) && (B3.m_ColorStyle != PolarColorStyle.LineStyle)) && (B3.m_palette.Steps.Count > 0))
                    {
                        A2.OC = true;
                    }
                    else
                    {
                        A2.NC = false;
                    }
                }
                else
                {
                    A2.NC = false;
                }
                if (A2.OC && !A2.NC)
                {
                    break;
                }
            }
            // A hidden scale turns palette-scale layout off even when series have palettes. A
            // missing scale leaves OC as it is.
            if ((legendBox.m_scale != null) && !legendBox.m_scale.m_bVisible)
            {
                A2.OC = false;
            }
            if (A2.OC)
            {
                int scaleMeasure1 = 0;
                int scaleMeasure2 = 0;
                int scaleMeasure3 = 0;
                int scaleMeasure4 = 0;
                int scaleMeasure5 = 0;
                int scaleMeasure6 = 0;
                // The scale border is counted on both sides.
                int scaleBorders = legendBox.m_scale.m_iScaleBorderWidth * 2;
                bool paletteResult = false;
                foreach (object B4 in D)
                {
                    ValueRangePalette C2 = null;
                    Arction.Wpf.Charting.Titles.BorderedFilledTitle C3 = null;
                    string C4 = "";
                    PointLineSeriesPolar D2 = B4 as PointLineSeriesPolar;
                    if (D2 != null)
                    {
                        if (D2.m_bShowInLegendBox)
                        {
                            C2 = D2.m_palette;
                            C3 = D2.m_title;
                            C4 = D2.m_strLegendBoxValuesFormat;
                            // For each line series shown in the legend, HK.TB adds its sizes into
                            // A2's fields and the six scaleMeasure counters by reference.
                            // paletteResult keeps only the HK.YB result of the last such series.
                            global::A.HK.TB(legendBox, legendBox.m_scale, A2.NC, legendBox.m_layout, 4, A2.HB, A2.IB, A2.JB, scaleBorders, B4, C2, C3, C4, C, ref A2.Q, ref A2.T, ref A2.U, ref A2.V, ref scaleMeasure1, ref scaleMeasure2, ref scaleMeasure3, ref scaleMeasure4, ref scaleMeasure5, ref scaleMeasure6, ref A2.CB, ref A2.DB, ref A2.P);
                            paletteResult = global::A.HK.YB(C2);
                        }
                    }
                }
                // HK.UB turns the gathered totals into A2.KB, LB and MB.
                global::A.HK.UB(legendBox, legendBox.m_scale, A2.Q, A2.T, A2.U, A2.V, scaleMeasure1, scaleMeasure2, scaleMeasure3, scaleMeasure4, scaleMeasure5, scaleMeasure6, A2.CB, A2.DB, paletteResult, A2.IB, scaleBorders, C, ref A2.KB, ref A2.LB, ref A2.MB);
            }
            else
            {
                // Without palette scales, DB becomes the tallest title line plus 5, then
                // multiplied by the largest line count P. Example: titles "Speed" and "Max\nMin"
                // whose lines measure 12 high give DB 17 and P 2, so DB is 34.
                foreach (PointLineSeriesPolar lineSeries in m_listPolarLineSeries)
                {
                    if (lineSeries.m_title != null)
                    {
                        string titleText = lineSeries.m_title.m_strTitleText;
                        if (!string.IsNullOrEmpty(titleText))
                        {
                            string[] lines = titleText.Split('\n');
                            if (A2.P < lines.Length)
                            {
                                A2.P = lines.Length;
                            }
                            for (int iLine = 0; iLine < lines.Length; iLine++)
                            {
                                // Each line of a title is measured separately with HB. The 5 is
                                // added per line before DB is multiplied by P below.
                                A2.DB = Math.Max(A2.DB, 5 + C.Invoke(lines[iLine], A2.HB).Height);
                            }
                        }
                    }
                }
                A2.DB *= A2.P;
            }
            A2.K = Math.Max(A2.K, (5 + (A2.I * 2)));
            A2.K = Math.Max(A2.K, A2.DB);
            // NC is worked out again: it stays true only while every series in D is a line series
            // with a stepped, non-LineStyle palette. The first other series clears it and ends the
            // loop.
            A2.NC = true;
            foreach (object B4 in (D ?? global::A.VB<SeriesBasePolar>.A))
            {
                PointLineSeriesPolar B3 = B4 as PointLineSeriesPolar;
                if (B3 != null)
                {
                    if (((B3.m_palette != null) && (B3.m_ColorStyle != PolarColorStyle.LineStyle)) && (B3.m_palette.Steps.Count > 0))
                    {
                        continue;
                    }
                    A2.NC = false;
                    break;
                }
                A2.NC = false;
                break;
            }
            string E2 = "";
            int F2 = 0;
            // With SeriesType categorization, FZD runs at most once per kind (area, line, sector),
            // and only when at least one item of that kind is shown. It uses the matching OAC, PAC
            // or QAC and counts into F2 by reference.
            if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.SeriesType)
            {
                foreach (AreaSeriesPolar M1 in m_listAreaSeriesPolar ?? global::A.VB<AreaSeriesPolar>.A)
                {
                    if (M1.m_bShowInLegendBox)
                    {
                        ViewBase.FZD(C, legendBox.OAC, A2, ref A2.LC, ref F2);
                        break;
                    }
                }
                foreach (PointLineSeriesPolar N1 in m_listPolarLineSeries ?? global::A.VB<PointLineSeriesPolar>.A)
                {
                    if (N1.m_bShowInLegendBox)
                    {
                        ViewBase.FZD(C, legendBox.PAC, A2, ref A2.GC, ref F2);
                        break;
                    }
                }
                foreach (Sector O1 in m_listSectors ?? global::A.VB<Sector>.A)
                {
                    if (O1.m_bShowInLegendBox)
                    {
                        ViewBase.FZD(C, legendBox.QAC, A2, ref A2.MC, ref F2);
                        break;
                    }
                }
            }
            else if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes)
            {
                // With Axes categorization, F2 counts every axis, and FB becomes the widest axis
                // title measured with GB.
                F2 += (m_listAxesPolar != null) ? m_listAxesPolar.Count : 0;
                foreach (AxisPolar X in m_listAxesPolar ?? global::A.VB<AxisPolar>.A)
                {
                    Rectangle K1 = C.Invoke(X.m_title.m_strTitleText, A2.GB);
                    if (K1.Width > A2.FB)
                    {
                        A2.FB = K1.Width;
                    }
                }
            }
            // For a horizontal layout, F2 counts each series whose EGC returns true and each
            // titled, shown sector. Palette series are sized by HK.WB, and the others by
            // ViewBase.EZD.
            if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                foreach (SeriesBasePolar S in D ?? global::A.VB<SeriesBasePolar>.A)
                {
                    if (S.EGC(out E2))
                    {
                        F2++;
                        Rectangle V = C.Invoke(E2, A2.HB);
                        if ((S as PointLineSeriesPolar != null) && ((S as PointLineSeriesPolar).m_ColorStyle != PolarColorStyle.LineStyle) && (S.m_palette != null) && (S.m_palette.Steps.Count > 0))
                        {
                            PointLineSeriesPolar T = S as PointLineSeriesPolar;
                            global::A.HK.WB(legendBox, legendBox.m_scale, A2.NC, 4, C, ref A2.CB, T, T.m_palette, T.m_strLegendBoxValuesFormat, ref V);
                        }
                        else
                        {
                            ViewBase.EZD(C, legendBox, A2, E2);
                        }
                    }
                }
                foreach (Sector T1 in m_listSectors)
                {
                    if ((T1.m_title != null) && T1.m_bShowInLegendBox)
                    {
                        F2++;
                        ViewBase.EZD(C, legendBox, A2, T1.m_title.m_strTitleText);
                    }
                }
                // M becomes the widest of its current value, FB and CB.
                A2.M = Math.Max(A2.M, A2.FB);
                A2.M = Math.Max(A2.M, A2.CB);
                A2.L = F2;
                A2.J = 1;
                // Only HorizontalRowSpan wraps, and only when the width is exceeded. Example: M
                // 100, F2 7, KS 250 gives 700 > 250, so J = ceil(2.8) = 3 and L = floor(7/3) = 2.
                // Since 6 < 7, J rises to 4, and 8 ≥ 7 stops the loop.
                if (((A2.M * F2) > E.KS) && (legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan))
                {
                    A2.J = (int)Math.Ceiling((float)(A2.M * F2) / E.KS);
                    if (A2.J > F2)
                    {
                        A2.J = F2;
                    }
                    // J is capped at F2 just above, so L is at least 1 and the loop below always
                    // ends.
                    A2.L = (int)Math.Floor((float)F2 / A2.J);
                    while (A2.L > 0)
                    {
                        if ((A2.L * A2.J) >= F2)
                        {
                            break;
                        }
                        A2.J++;
                    }
                }
            }
            else
            {
                // For a vertical layout, W adds one row height K per shown series and sector
                // entry, and CB tracks the widest entry.
                int W = 0;
                {
                    foreach (SeriesBasePolar U in D ?? global::A.VB<SeriesBasePolar>.A)
                    {
                        if (U.EGC(out E2))
                        {
                            Rectangle AA = C.Invoke(E2, A2.HB);
                            W += A2.K;
                            bool BA = false;
                            if ((U as PointLineSeriesPolar != null) && ((U as PointLineSeriesPolar).m_ColorStyle != PolarColorStyle.LineStyle) && (U.m_palette != null) && (U.m_palette.Steps.Count > 0))
                            {
                                PointLineSeriesPolar CA = U as PointLineSeriesPolar;
                                global::A.HK.WB(legendBox, legendBox.m_scale, A2.NC, 4, C, ref A2.CB, CA, CA.m_palette, CA.m_strLegendBoxValuesFormat, ref AA);
                                BA = true;
                            }
                            if (!BA)
                            {
                                // Entry width is 4 + text + 4, plus checkbox + 4 and icon + 4 when
                                // those are shown. Example: text 60 and checkbox MTB 12 with no
                                // icons gives 4 + 64 + 16 = 84.
                                int DA = 4;
                                DA += AA.Width + 4;
                                if (legendBox.m_bShowCheckboxes)
                                {
                                    DA += (legendBox.MTB + 4);
                                }
                                if (legendBox.m_bShowIcons)
                                {
                                    DA += (legendBox.NTB + 4);
                                }
                                if (A2.CB < DA)
                                {
                                    A2.CB = DA;
                                }
                            }
                        }
                    }
                    foreach (Sector V in m_listSectors ?? global::A.VB<Sector>.A)
                    {
                        if ((V.m_title != null) && V.m_bShowInLegendBox)
                        {
                            W += A2.K;
                            string ST = V.m_title.m_strTitleText;
                            Rectangle BB = C.Invoke(ST, A2.HB);
                            // Sector entries start at 4 + text width, without the trailing 4 that
                            // series entries add.
                            int TB = 4;
                            TB += BB.Width;
                            if (legendBox.m_bShowCheckboxes)
                            {
                                TB += (legendBox.MTB + 4);
                            }
                            if (legendBox.m_bShowIcons)
                            {
                                TB += (legendBox.NTB + 4);
                            }
                            if (A2.CB < TB)
                            {
                                A2.CB = TB;
                            }
                        }
                    }
                    // UB adds one header row per non-empty kind for SeriesType, or one row per
                    // axis for Axes.
                    int UB = 0;
                    if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.SeriesType)
                    {
                        if ((m_listPolarLineSeries != null) && (m_listPolarLineSeries.Count > 0))
                        {
                            UB += A2.K;
                        }
                        if ((m_listAreaSeriesPolar != null) && (m_listAreaSeriesPolar.Count > 0))
                        {
                            UB += A2.K;
                        }
                        if ((m_listSectors != null) && (m_listSectors.Count > 0))
                        {
                            UB += A2.K;
                        }
                    }
                    else if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes)
                    {
                        UB += (m_listAxesPolar != null) ? (m_listAxesPolar.Count * A2.K) : 0;
                    }
                    int VB = W + UB;
                    A2.M = Math.Max(A2.M, A2.CB);
                    A2.M = Math.Max(A2.M, A2.FB + legendBox.MTB);
                    // J is the number of K-high rows in the total height VB.
                    A2.J = (int)((float)VB / A2.K);
                    // Only VerticalColumnSpan wraps. Example: K 20, VB 200, JS 90 gives L =
                    // ceil(2.22) = 3 and J = (int)(200/3/20) = 3. Since 9 < 200/20 = 10, L rises
                    // to 4, and 12 ≥ 10 stops the loop.
                    if ((VB > E.JS) && (legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan))
                    {
                        A2.L = (int)Math.Ceiling((float)VB / E.JS);
                        A2.J = (int)((float)VB / A2.L / A2.K);
                        while (A2.J > 0)
                        {
                            if ((A2.L * A2.J) >= VB / A2.K)
                            {
                                break;
                            }
                            A2.L++;
                        }
                    }
                }
            }
            global::A.HK.AC(E, legendBox, A2.L, A2.M, A2.J, A2.K, out A2.A, out A2.C, out A2.F, out A2.H, A2.I);
            return A2;
        }
        #endregion

        #region "Methods - Public"

        /// <summary>
        /// Creates the default array of axes, attached neither to a ViewPolar, that can be passed to the LightningChartUltimate
        /// constructor.
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public static List<AxisPolar> CreateDefaultPolarAxes()
        {
            // The single axis is built with the parameterless constructor, so it has no view as
            // owner until the list is handed to a chart.
            List<AxisPolar> axes = new List<AxisPolar>(1);
            AxisPolar ap = new AxisPolar();
            axes.Add(ap);
            return axes;
        }

        #endregion
        #region "properties"

        /// <summary>
        /// The list of all polar axes.
        /// </summary>
        [Category("Chart")]
        [Description("Polar axis list.")]
        public List<AxisPolar> Axes
        {
            get { return m_listAxesPolar; }
            set
            {
                // When a different list is assigned, the old axes are disposed and the old list
                // is cleared before the new list is taken. The current list passed back in is
                // kept as it is.
                if (!ReferenceEquals(m_listAxesPolar, value))
                {
                    foreach (AxisPolar m_axisPolar in m_listAxesPolar)
                    {
                        if (m_axisPolar != null)
                            m_axisPolar.Dispose();
                    }
                    m_listAxesPolar.Clear();
                }
                m_listAxesPolar = value;

                //Validate Axes list, add automatically main axis
                if (m_listAxesPolar != null)
                {
                    // An empty list gets a new main axis owned by this view, and every axis then
                    // receives TDC(this). m_iAxisCount is not updated on this path, so a later TDC
                    // or UHC re-places the axes only when the new count differs from the old
                    // snapshot.
                    if (m_listAxesPolar.Count < 1)
                    {
                        m_listAxesPolar.Add(new AxisPolar(this));
                    }
                    foreach (AxisPolar ap in m_listAxesPolar)
                    {
                        ap.TDC(this);
                    }
                }
                else
                {
                    // Assigning null makes ArrangeAxisList build a fresh default list and reset
                    // the count.
                    ArrangeAxisList();
                }

                if (H != null)
                    H.DXC();

                // SDC is called with 0 and an empty string after every assignment, including one
                // that passes back the current list.
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// The center of sector visible. Found from unit circle coordinates.
        /// </summary>
        [Category("Chart")]
        [Description("Visible views center as unit circle coordinates.")]
        public PointUnitCircle ZoomCenter
        {
            get { return m_pucZoomCenter; }
            // The assigned object becomes the view's own center, and the one it replaces is
            // disposed, as ApplyZoomCenter shows.
            set { ApplyZoomCenter(value); }
        }

        /// <summary>
        /// Determines if axis should be auto placed with specific angualr distance between axises.
        /// </summary>
        [Description("Auto Placement of Amplitude Axis.")]
        [DefaultValue(true)]
        public bool AxisAutoPlacement
        {
            get { return m_bAxisAutoPlacement; }
            set
            {
                // The new setting takes effect at once: start angles are spread again, or all set
                // to 0, before SDC is called with 1024.
                m_bAxisAutoPlacement = value;
                HarmonizeAxes();
                SDC(this, this, 1024, null);
            }
        }

        #endregion
    }

    #endregion
}
