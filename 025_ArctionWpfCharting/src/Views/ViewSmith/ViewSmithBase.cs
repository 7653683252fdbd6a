/*
 * Smith chart view built on ViewRoundBase. It keeps lists of point-line series, event markers and
 * annotations, plus zoom/pan options and a LegendBoxSmith. Each list setter releases the old
 * contents, hands this view to the new items through TDC, replaces null with an empty list and
 * then signals the change through SDC. Mouse events reach series from the last list entry to the
 * first, and legend entries get press, release and hover handling before the base logic.
 * Nearest-point queries scan series points in parallel, gather candidates in a ConcurrentBag and
 * pick the closest in a serial pass.
 */
#region using

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.SeriesRound;
using Arction.Wpf.Charting.SeriesSmith;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewRound;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Threading.Tasks;

#endregion

namespace Arction.Wpf.Charting.Views.ViewSmith
{
	/// <summary>
	/// Base class for Smith chart views.
	/// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Smith chart view's base class.")]
    public abstract class ViewSmithBase : ViewRoundBase
    {
        /// <summary>
        /// Created by CreateZoomPanOptions and replaced through SetZoomPanOptions; TDC, Dispose and
        /// CalcMarginEffects use it with no null check, while GetZoomPadding returns an empty
        /// Thickness for null.
        /// </summary>
        protected ZoomPanOptionsSmith m_zoomPanOptions;

        /// <summary>
        /// The list setters keep these fields non-null by substituting empty lists; only Dispose
        /// sets them to null.
        /// </summary>
        internal List<PointLineSeriesSmith> m_listSmithLineSeries = new List<PointLineSeriesSmith>();
        internal List<SmithEventMarker> m_listEventMarkers = new List<SmithEventMarker>();
        internal List<AnnotationSmith> m_listAnnotations = new List<AnnotationSmith>();


        #region Construct and Destruct

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal ViewSmithBase()
        {
        }


        internal ViewSmithBase(LightningChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Same as constructor.
        /// </summary>
        protected override void Construct()
        {
        	base.Construct();
        }

        /// <summary>
        /// Items are released only when disposing is true, but the fields are nulled either way, so
        /// after disposal the list getters and ZoomPanOptions return null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_listEventMarkers != null)
                {
                    ExtensionsClass.GB(m_listEventMarkers);
                }

                if (m_listSmithLineSeries != null)
                {
                    ExtensionsClass.GB(m_listSmithLineSeries);
                }

                m_zoomPanOptions.Dispose();

                ExtensionsClass.GB(m_listAnnotations);
            }

            m_listEventMarkers = null;
            m_listSmithLineSeries = null;
            m_listAnnotations = null;
            m_zoomPanOptions = null;

            base.Dispose(disposing);
        }

        protected override void FreeZoomDrawData()
        {
            base.FreeZoomDrawData();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Smith point line series list
        /// </summary>
        [Description("Smith point line series list")]
        [Category("ChartSeriesSmith")]
        public List<PointLineSeriesSmith> PointLineSeries
        {
            get { return m_listSmithLineSeries; }

            set
            {
                // A different list has every old series disposed and the old list cleared, which
                // also empties it for any caller still holding it; assigning the current list
                // again disposes nothing but re-adopts its items and signals the change.
                if (value != m_listSmithLineSeries)
                {
                    foreach (var series in m_listSmithLineSeries)
                    {
                        if (series != null)
                        {
                            series.Dispose();
                        }
                    }

                    m_listSmithLineSeries.Clear();
                }
                m_listSmithLineSeries = value;

                // A null assignment becomes an empty list, so the mouse handlers can read Count.
                if (m_listSmithLineSeries != null)
                {
                    foreach (PointLineSeriesSmith series in m_listSmithLineSeries)
                    {
                        // Set owner for sub components.
                        series.TDC(this);
                    }
                }
                else
                {
                    m_listSmithLineSeries = new List<PointLineSeriesSmith>();
                }

                SDC(this, this , 0, "");
            }
        }

        /// <summary>
        /// Gets or sets the list of Smith event markers.
        /// </summary>
        [Category("Smith chart")]
        [Description("Smith markers")]
        public List<SmithEventMarker> Markers
        {
            get { return m_listEventMarkers; }

            set
            {
                // The old list goes through ExtensionsClass.GB before the new one is adopted; null
                // becomes an empty list, and this setter alone also calls ZGC(false) before SDC.
                if (m_listEventMarkers != null)
                {
                    ExtensionsClass.GB(m_listEventMarkers);
                }

                m_listEventMarkers = value;

                if (m_listEventMarkers != null)
                {
                    foreach (var marker in m_listEventMarkers)
                    {
                        // Set owner for sub components.
                        marker.TDC(this);
                    }
                }
                else
                {
                    m_listEventMarkers = new List<SmithEventMarker>();
                }

                ZGC(false);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Annotation list.
        /// </summary>
        [Description("Annotations list.")]
        public List<AnnotationSmith> Annotations
        {
            get { return m_listAnnotations; }

            set
            {
                // Same sequence as Markers without the ZGC call: old list through GB, new items
                // adopted through TDC, and null replaced by an empty list.
                if (m_listAnnotations != null)
                {
                    ExtensionsClass.GB(m_listAnnotations);
                }

                m_listAnnotations = value;

                if (m_listAnnotations !=  null)
                {
                    foreach (var ann in m_listAnnotations)
                    {
                        // Set owner for sub components.
                        ann.TDC(this);
                    }
                }
                else
                {
                    m_listAnnotations = new List<AnnotationSmith>();
                }

                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Returns LegendBoxSmith for view's legend box.
        /// </summary>
        [Category("Chart")]
        [Description("Legend box")]
        public LegendBoxSmith LegendBox
        {
            get
            {
                // Null when m_legendBox holds a box of another type.
                return m_legendBox as LegendBoxSmith;
            }

            set
            {
                // The box goes to SetLegendBox, and SDC then signals the change as the list
                // setters do.
                SetLegendBox(value);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Options for zoom and pan attributes of a round view.
        /// </summary>
        [Category("Chart")]
        [Description("Zoom, pan and auto-fit options")]
        public ZoomPanOptionsSmith ZoomPanOptions
        {
            get { return m_zoomPanOptions; }
            // Unlike the other setters, this calls no SDC and does not hand this view to the new
            // options through TDC.
            set { SetZoomPanOptions(value); }
        }
        #endregion

        #region Methods

        #region MISCELLANEOUS

        internal override bool TDC(global::A.A owner)
        {
            bool result = base.TDC(owner);

            // Set owner for sub component.
            result |= m_zoomPanOptions.TDC(this);

            return result;
        }
        #endregion

        #region UTILITIES

        protected override void CreateLegendBox()
        {
            // Any existing box is disposed first, so calling this again replaces the old one
            // instead of leaving it undisposed.
            if (m_legendBox != null)
            {
                m_legendBox.Dispose();
            }

            m_legendBox = new LegendBoxSmith(this);
        }


        protected override void CreateZoomPanOptions()
        {
            if (m_zoomPanOptions != null)
            {
                m_zoomPanOptions.Dispose();
            }

            m_zoomPanOptions = new ZoomPanOptionsSmith(this);
        }

        protected void SetZoomPanOptions(ZoomPanOptionsSmith value)
        {
            // Assigning the current instance does nothing; otherwise the old options are disposed.
            // Null is accepted, after which GetZoomPadding gives an empty Thickness.
            if (value != m_zoomPanOptions)
            {
                if (m_zoomPanOptions != null)
                {
                    m_zoomPanOptions.Dispose();
                }

                m_zoomPanOptions = value;
            }
        }
        #endregion

        #region Lists

        internal override List<SeriesBaseRound> ZHC()
        {
            // A fresh list on every call, holding the point-line series upcast to SeriesBaseRound,
            // or empty when the field is null.
            var lstAllSeries = new List<SeriesBaseRound>();

            if (m_listSmithLineSeries != null)
            {
                foreach (SeriesBaseRound series in m_listSmithLineSeries)
                {
                    lstAllSeries.Add(series);
                }
            }

            return lstAllSeries;
        }

        /// <summary>
        /// The view's point-line series, as the chart's colour themes colour them (written from that caller); an empty
        /// list when there is none.
        /// </summary>
        internal List<PointLineSeriesSmith> GetSmithResultDataSeries()
        {
            // The live list is returned, so changes made by a caller reach the view; the empty
            // fallback is not stored.
            return m_listSmithLineSeries ?? new List<PointLineSeriesSmith>();
        }

        internal override IEnumerator<RoundEventMarkerBase> AIC(bool flag = false)
        {
            if (m_listEventMarkers == null)
            {
                // Null rather than an empty enumerator when the list is missing, unlike YHC below.
                return null;
            }

            var eventMarkerEnumerator = new global::A.RF<SmithEventMarker>(m_listEventMarkers, flag);

            return eventMarkerEnumerator;
        }

        internal override global::A.PF<AnnotationRound> YHC(bool flag = false)
        {
            global::A.PF<AnnotationRound> enumerator;

            // The flag is set on the enumerator's L only when a list exists; the empty enumerator
            // never receives it.
            if (m_listAnnotations != null)
            {
                enumerator = new global::A.PF<AnnotationRound>(m_listAnnotations);
                enumerator.L = flag;
            }
            else
            {
                enumerator = new global::A.PF<AnnotationRound>();
            }

            return enumerator;
        }
        #endregion

        #endregion

        public override string ToString()
        {
            return global::A.DM.C(71113);
        }


        protected override bool HandleMouseMoved(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled, bool front = true)
        {
            if (type == View2D.ObjectType.Series)
            {

                // Series are tried from the last list entry to the first, and the first whose move
                // handling returns true ends the walk.
                int seriesCount = m_listSmithLineSeries.Count;

                for (int seriesIndex = seriesCount - 1; 0 <= seriesIndex; seriesIndex--)
                {
                    var series = m_listSmithLineSeries[seriesIndex];

                    // MouseMoved effect was already given to mouse on
                    // this series. Therefore we don't want to call the
                    // handling method of this series anymore.
                    if (series != mibHandled)
                    {
                        if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, series))
                        {
                            return true;
                        }
                    }
                }
            }

            // The base call always gets front = true, whatever value was passed in.
            return base.HandleMouseMoved(type, eventArguments, bIsOutsideGraphArea, mibHandled, true);
        }

        protected override bool MouseDownCheck(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, bool front = true)
        {
            if (type == View2D.ObjectType.Series)
            {
                // Same reverse walk without skipping any series; the first that takes the press
                // returns true.
                int seriesCount = m_listSmithLineSeries.Count;

                for (int seriesIndex = seriesCount - 1; 0 <= seriesIndex; seriesIndex--)
                {
                    SeriesBaseRound series = m_listSmithLineSeries[seriesIndex];

                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, series))
                    {
                        return true;
                    }
                }
            }

            return base.MouseDownCheck(type, eventArguments, bIsOutsideGraphArea);
        }

        protected override void MouseUpCheck(View2D.ObjectType type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, bool front = true)
        {
            if (type == View2D.ObjectType.Series)
            {
                int seriesCount = m_listSmithLineSeries.Count;

                for (int seriesIndex = seriesCount - 1; 0 <= seriesIndex; seriesIndex--)
                {
                    SeriesBaseRound series = m_listSmithLineSeries[seriesIndex];

                    // The walk stops as soon as any handler sets bExit, and each series sees
                    // bMousedObjectFirst as the previous handler left it.
                    HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, series);

                    if (bExit)
                    {
                        return;
                    }
                }
            }

            base.MouseUpCheck(type, eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit);
        }

        protected override bool MouseClickCheck(View2D.ObjectType type, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, bool front = true)
        {
            if (type == View2D.ObjectType.Series)
            {
                int seriesCount = m_listSmithLineSeries.Count;

                if (0 < seriesCount)
                {
                    // Go through and series and check if something is to be clicked.
                    for (int seriesIndex = seriesCount - 1; 0 <= seriesIndex; seriesIndex--)
                    {
                        // Find matching series.
                        SeriesBaseRound series = m_listSmithLineSeries[seriesIndex];

                        series.AEC(eventArguments, eventType, global::A.CC.F, false, bIsOutsideGraphArea, false);

                        // Series didn't react, go to next
                        if (series.I != 0)
                        {
                            RUB.Item = series;
                            return true;
                        }
                    }
                }
            }

            return base.MouseClickCheck(type, eventArguments, eventType, bIsOutsideGraphArea, front);
        }

        // The legend's series entries (their check box and title as the legend drawing keeps them) take the press, release
        // and hover as the polar view's entries do: a check box pressed and released in place toggles its series and
        // raises CheckBoxStateChanged; with check boxes hidden a title takes the press and release (SeriesTitleMouseDown/Up).
        protected override bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            // Runs only for the legend box with H.FU between the border's X and Right and H.GU
            // between its Y and Bottom, edges included, e.g. X 10 and Right 110 accept FU from 10
            // to 110. With check boxes shown each series tests its check box (cjktm.I), otherwise
            // its title (cjktm.J) unless m_bMoveFromSeriesTitle is set; the first hit returns true
            // and the base is skipped.
            if (item == m_legendBox && H.FU >= m_legendBox.m_borderRect.X && H.FU <= m_legendBox.m_borderRect.Right && H.GU >= m_legendBox.m_borderRect.Y && H.GU <= m_legendBox.m_borderRect.Bottom)
                foreach (SeriesBaseSmith series in m_listSmithLineSeries)
                    if (m_legendBox.m_bShowCheckboxes ? series.cjktm.I(H.FU, H.GU, m_legendBox, this) : !m_legendBox.m_bMoveFromSeriesTitle && series.cjktm.J(H.FU, H.GU, m_legendBox, this))
                        return true;
            return base.HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item);
        }

        protected override void HandleMouseUpAction(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, MouseItemBase item)
        {
            // Unlike the press, the release has no border test. A check box release flips
            // m_bVisible, stores the series in m_checkBoxSeries, raises the event and refreshes
            // the series, while a title release only ends handling; either hit sets bExit and
            // skips the base.
            if (item == m_legendBox)
                foreach (SeriesBaseSmith series in m_listSmithLineSeries)
                    if (m_legendBox.m_bShowCheckboxes ? series.cjktm.K(H.FU, H.GU, m_legendBox, this) : !m_legendBox.m_bMoveFromSeriesTitle && series.cjktm.L(H.FU, H.GU, m_legendBox, this))
                    {
                        if (m_legendBox.m_bShowCheckboxes)
                        {
                            series.m_bVisible = !series.m_bVisible;
                            m_legendBox.m_checkBoxSeries = series;
                            m_legendBox.RaiseCheckBoxStateChanged();
                            series.RefreshGraphics(true);
                        }
                        bExit = true;
                        return;
                    }
            base.HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, item);
        }

        protected override bool HandleMouseMoveAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            // As the polar view's legend move step: OnMouseOver flips each entry's legend highlight and the legend raises
            // SeriesTitleMouseMoveOverOn/Off.
            bool bInTheLegend = false;
            // Hover tests run only when highlighting on title hover is enabled and the legend is
            // IdleMouseOver; with |= every series is still tested after a hit, so each entry
            // updates.
            if (item == m_legendBox && m_legendBox.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
                foreach (SeriesBaseSmith series in m_listSmithLineSeries)
                    bInTheLegend |= series.cjktm.H(H.FU, H.GU, m_legendBox, this);
            // The base handler always runs because it is the left operand of ||, and the result is
            // true if it or any legend entry reacted.
            return base.HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, item) || bInTheLegend;
        }
        #region Expand & Collapse

        internal override void SHC()
        {
            if (m_listEventMarkers != null)
            {
                SmithEventMarker marker;
                int markerCount;

                markerCount = m_listEventMarkers.Count;

                // Signalling that an update is in process.
                if (H != null)
                {
                    // VV is raised by one around the DSC(true) calls and lowered afterwards, so it
                    // returns to its prior value; with H null the markers are still updated.
                    H.VV += 1;
                }

                for (int markerIndex = 0; markerIndex < markerCount; markerIndex++)
                {
                    marker = m_listEventMarkers[markerIndex];
                    marker.DSC(true);
                }

                // Signalling that the update is done.
                if (H != null)
                {
                    H.VV -= 1;
                }
            }

            base.SHC();
        }
        #endregion


        #region Nearest point


        /// <summary>
        /// Converts a coordinates in screen pixel coordinate to series value.
        /// </summary>
        internal override Arction.RenderingDefinitions.PointFloat VHC(Arction.RenderingDefinitions.PointFloat coord, SeriesBaseRound seriesBase, out double distance)
        {

            Arction.RenderingDefinitions.PointFloat nearest = new Arction.RenderingDefinitions.PointFloat(float.NaN, float.NaN);

            var series = seriesBase as SeriesBaseSmith;
            if (series == null)
            {
                throw new ArgumentException(global::A.DM.C(70517));
            }

            // Throws ArgumentException above unless the series is a SeriesBaseSmith; each kept
            // point is mapped to screen through UCValueToCoord and measured against coord.
            int pointCount = series.m_aPoints.Length;
            double dMinDistance = double.NaN;
            distance = dMinDistance;
            var nearestBag = new ConcurrentBag<Tuple<double, Arction.RenderingDefinitions.PointFloat>>();
            Arction.RenderingDefinitions.PointFloat vec = new Arction.RenderingDefinitions.PointFloat(0.0f, 0.0f);
            bool clipInsideGraph = series.ClipInsideGraph;

            Parallel.For(0, pointCount, global::A.RL.I, i =>
            {
                SmithSeriesPoint CurrentSeriesPoint = series.m_aPoints[i];
                bool isValid = true;

                PointFloat UCV = series.PB.ValueToUCValue(CurrentSeriesPoint);
                // With ClipInsideGraph, a point counts only when its DistanceCbSquareTo from (0,
                // 0) in ValueToUCValue space is below 1.0.
                if (clipInsideGraph)
                {
                    double distFar = vec.DistanceCbSquareTo(ExtensionsClass.FB(UCV));
                    isValid = distFar < 1.0;
                }
                if (isValid)
                {
                    double dSquaredDistance;
                    var recalcPoint = ExtensionsClass.FB(series.PB.VI.UCValueToCoord(UCV, false));
                    dSquaredDistance = coord.DistanceCbSquareTo(recalcPoint);
                    // The shared dMinDistance only thins which candidates reach the bag; the loop
                    // after Parallel.For picks the smallest of those that did.
                    if (double.IsNaN(dMinDistance) || dSquaredDistance < dMinDistance)
                    {
                        dMinDistance = dSquaredDistance;
                        nearestBag.Add(new Tuple<double, Arction.RenderingDefinitions.PointFloat>(dSquaredDistance, recalcPoint));
                    }
                }
            });

            // Reset for the serial pass; when there are no points or all are clipped, nearest
            // stays NaN and distance stays NaN.
            dMinDistance = double.NaN;
            foreach (var pair in nearestBag)
            {
                if (double.IsNaN(dMinDistance) || pair.Item1 < dMinDistance)
                {
                    dMinDistance = pair.Item1;
                    nearest = pair.Item2;
                }
            }

            // distance is the DistanceCbSquareTo value measured for the chosen point.
            distance = dMinDistance;
            return nearest;
        }

            internal override void WHC(Arction.RenderingDefinitions.PointFloat coord, SeriesBaseRound seriesBase, out double distance, out double realValue, out double imgValue)
            {
                distance = double.NaN;
                realValue = double.NaN;
                imgValue = double.NaN;

            // Same parallel scan as VHC, but candidates carry the point index so that the stored
            // RealValue and ImgValue can be returned; double.MaxValue replaces NaN as the starting
            // minimum.
            var series = seriesBase as SeriesBaseSmith;
            if (series == null)
            {
                throw new ArgumentException(global::A.DM.C(70647));
            }

            int numPoints = series.m_aPoints.Length;
            double dMinDistanceSq = double.MaxValue;
            var nearestBag = new ConcurrentBag<Tuple<double, int>>();
            Arction.RenderingDefinitions.PointFloat vecOrigo = new Arction.RenderingDefinitions.PointFloat(0.0f, 0.0f);
            bool clipInsideGraph = series.ClipInsideGraph;

            Parallel.For(0, numPoints, global::A.RL.I, i =>
            {
                SmithSeriesPoint currentSeriesPoint = series.m_aPoints[i];
                bool isValid = true;

                PointFloat UCV = series.PB.ValueToUCValue(currentSeriesPoint);
                if (clipInsideGraph)
                {
                    double distFar = vecOrigo.DistanceCbSquareTo(ExtensionsClass.FB(UCV));
                    isValid = distFar < 1.0;
                }
                if (isValid)
                {
                    double dSquaredDistance;
                    var recalcPoint = ExtensionsClass.FB(series.PB.VI.UCValueToCoord(UCV, false));
                    dSquaredDistance = coord.DistanceCbSquareTo(recalcPoint);

                    if (dSquaredDistance < dMinDistanceSq)
                    {
                        dMinDistanceSq = dSquaredDistance;
                        nearestBag.Add(new Tuple<double, int>(dSquaredDistance, i));
                    }
                }
            });

            dMinDistanceSq = double.MaxValue;
            int index = -1;
            // Equal distances go to whichever candidate the bag yields first, and ConcurrentBag
            // gives no fixed order.
            foreach (var tuple in nearestBag)
            {
                if (tuple.Item1 < dMinDistanceSq)
                {
                    dMinDistanceSq = tuple.Item1;
                    index = tuple.Item2;
                }
            }

            // An index of -1 means no point qualified, e.g. an empty series, and all three outputs
            // stay NaN.
            if (0 <= index)
            {
                realValue = series.m_aPoints[index].RealValue;
                imgValue = series.m_aPoints[index].ImgValue;
                distance = dMinDistanceSq;
            }
            else
            {
                distance = double.NaN;
            }
        }
       #endregion


        #region Enumerator

        internal override System.Collections.IEnumerator XHC()
        {
            // Enumerates only the point-line series; markers and annotations are left out.
            return new global::A.QF(new System.Collections.IList[]{
												m_listSmithLineSeries
											}
                                        , false);
        }
        #endregion

        internal override ZoomPanOptionsRound QHC()
        {
            return m_zoomPanOptions;
        }

        #region Calculate Stuffs


        protected override void CalcMarginEffects()
        {
            base.CalcMarginEffects();

            // PUB is the view area inset by the margins plus the zoom padding, e.g. ViewSize.X
            // 500, margins Left 40 and Right 20 and padding 5 on each side give X 45 and width
            // 430.
            PUB = new RectangleF(
                (float)(m_margins.Left + m_zoomPanOptions.m_ppZoomPadding.Left),
                (float)(m_margins.Top + m_zoomPanOptions.m_ppZoomPadding.Top),
                (float)(ViewSize.X - m_margins.Right - m_margins.Left - m_zoomPanOptions.m_ppZoomPadding.Left - m_zoomPanOptions.m_ppZoomPadding.Right),
                (float)(ViewSize.Y - m_margins.Bottom - m_margins.Top - m_zoomPanOptions.m_ppZoomPadding.Top - m_zoomPanOptions.m_ppZoomPadding.Bottom));

        }

        protected override System.Windows.Thickness GetZoomPadding()
        {
            if (m_zoomPanOptions == null)
            {
                return new System.Windows.Thickness();
            }
            else
            {
                return m_zoomPanOptions.m_ppZoomPadding;
            }
        }
        #endregion
    }
}
