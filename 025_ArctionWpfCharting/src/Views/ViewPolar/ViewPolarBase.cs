/*
 * Holds a polar chart view's line series, area series, event markers, annotations and sectors, and
 * routes setup, change notification, mouse input, hit testing and zoom through them. List setters,
 * TDC and SetZoomPanOptions pass this view to each item's TDC. SDC reacts to flag bits by
 * refreshing sectors before it defers to the base view. Mouse handlers let legend entries and then
 * sectors see an event first, and call the base handler only when nothing here consumed it. Stored
 * list counts let UHC and TDC detect additions or removals between calls, and Dispose nulls every
 * list field, which is why most loops read the lists through a null-coalescing empty sequence.
 */
namespace Arction.Wpf.Charting.Views.ViewPolar
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Arction.Wpf.Charting;
    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.EventMarkers;
    using Arction.Wpf.Charting.SeriesPolar;
    using Arction.Wpf.Charting.SeriesRound;
    using Arction.Wpf.Charting.TypeConverters;
    using Arction.Wpf.Charting.Views.ViewRound;
    using View2D = Arction.Wpf.Charting.Views.View2D;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;


    /// <summary>
    /// Polar chart view's base class.
    /// </summary>
    [Serializable]
    [Description("Polar chart view's base class.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public abstract partial class ViewPolarBase : ViewRoundBase
    {
        /// <summary>
        /// Line series. THE lists these ahead of the area series, so they also come first in legend
        /// hit tests, and XHC puts them at index 0.
        /// </summary>
        internal List<PointLineSeriesPolar> m_listPolarLineSeries = new List<PointLineSeriesPolar>();

        /// <summary>
        /// Area series. GetDataBounds reaches these after the line series within one combined index
        /// loop.
        /// </summary>
        internal List<AreaSeriesPolar> m_listAreaSeriesPolar = new List<AreaSeriesPolar>();

        /// <summary>
        /// Event markers. AIC wraps this list, and returns null instead once Dispose has nulled it.
        /// </summary>
        internal List<PolarEventMarker> m_listEventMarkers = new List<PolarEventMarker>();

        /// <summary>
        /// Annotations. YHC wraps this list, or returns an empty A.PF when the field is null.
        /// </summary>
        internal List<AnnotationPolar> m_listAnnotations = new List<AnnotationPolar>();

        /// <summary>
        /// Sectors. The mouse checks walk this list from its last element to its first, so later
        /// sectors are tested before earlier ones.
        /// </summary>
        internal List<Sector> m_listSectors = new List<Sector>();

        /// <summary>
        /// Counts last seen by UHC. Each differing count makes UHC return true once and is then
        /// overwritten, so the next call with no change returns only the base result.
        /// </summary>
        [NonSerialized]
        private int m_iPreviousLineSeriesCount;

        [NonSerialized]
        private int m_iPreviousAreaSeriesCount;

        [NonSerialized]
        private int m_iPreviousSectorCount;

        /// <summary>
        /// Sector count last seen by TDC, kept apart from m_iPreviousSectorCount so that TDC and
        /// UHC each detect the same sector change independently.
        /// </summary>
        private int m_iPreviousTimerSectorCount;


        /// <summary>
        /// Zoom and pan settings. CreateZoomPanOptions and SetZoomPanOptions both dispose the
        /// previous instance before replacing it, and CalcMarginEffects reads its padding.
        /// </summary>
        protected ZoomPanOptionsPolar m_zoomPanOptions;

        #region - Constructors/Destructors

        internal ViewPolarBase()
        {
        }

        internal ViewPolarBase(LightningChart chart)
            : base(chart)
        {
        }

        /// <summary>
        /// Called by constructors.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
        }

        #endregion

        #region - Internal Methods

        /// <summary>
        /// Uses the non-short-circuit | so that every child's TDC runs even after an earlier one
        /// has returned true; with || the remaining series, sectors and markers would be skipped.
        /// The result is true if the base call or any child returned true.
        /// </summary>
        internal override bool TDC(A.A owner)
        {
            bool b = base.TDC(owner);
            b = b | m_zoomPanOptions.TDC(this);

            foreach (AreaSeriesPolar area in m_listAreaSeriesPolar)
            {
                b = b | area.TDC(this);
            }
            foreach (PointLineSeriesPolar pLine in m_listPolarLineSeries)
            {
                b = b | pLine.TDC(this);
            }
            foreach (Sector sector in m_listSectors ?? Enumerable.Empty<Sector>())
            {
                b = b | sector.TDC(this);
            }

            // When the sector count differs from the count stored on the previous call, ZGC(false)
            // runs and a visible legend box is refreshed through AHC. Storing the count afterwards
            // makes this happen once per change: adding two sectors to three moves the stored
            // count from 3 to 5 in a single pass.
            if (m_listSectors != null && m_listSectors.Count != m_iPreviousTimerSectorCount)
            {
                ZGC(false);

                // Update legendBox.
                if (m_legendBox != null && m_legendBox.m_bVisible)
                    AHC();

                m_iPreviousTimerSectorCount = m_listSectors.Count;
            }

            foreach (PolarEventMarker evMarker in m_listEventMarkers ?? Enumerable.Empty<PolarEventMarker>())
            {
                b = b | evMarker.TDC(this);
            }
            return b;
        }

        /// <summary>
        /// Items are released through ExtensionsClass.GB only when disposing is true, but the
        /// fields are nulled in either case before the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_listAreaSeriesPolar != null)
                {
                    ExtensionsClass.GB<AreaSeriesPolar>(m_listAreaSeriesPolar);
                }

                if (m_listPolarLineSeries != null)
                {
                    ExtensionsClass.GB<PointLineSeriesPolar>(m_listPolarLineSeries);
                }

                if (m_listEventMarkers != null)
                {
                    ExtensionsClass.GB<PolarEventMarker>(m_listEventMarkers);
                }

                if (m_listSectors != null)
                {
                    ExtensionsClass.GB<Sector>(m_listSectors);
                }

                if (m_listAnnotations != null)
                {
                    ExtensionsClass.GB<AnnotationPolar>(m_listAnnotations);
                }

                if (m_zoomPanOptions != null)
                {
                    m_zoomPanOptions.Dispose();
                }
            }

            // From here on the list fields are null. The loops that use ?? Enumerable.Empty, and
            // the null checks in UHC, AIC, YHC and the mouse checks, read such a null field as
            // empty.
            m_zoomPanOptions = null;
            m_listSectors = null;
            m_listEventMarkers = null;
            m_listPolarLineSeries = null;
            m_listAreaSeriesPolar = null;
            m_listAnnotations = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// The base update finishes first, and only then does each sector run its QFC.
        /// </summary>
        internal override void AHC()
        {
            // Update properties concerned with axis drawing coordinates.
            base.AHC();

            // Sectors.
            foreach (Sector sector in m_listSectors ?? Enumerable.Empty<Sector>())
            {
                sector.QFC();
            }
        }

        protected override void FreeZoomDrawData()
        {
            base.FreeZoomDrawData();
        }

        /// <summary>
        /// The previous legend box is disposed before a LegendBoxPolar bound to this view takes its
        /// place.
        /// </summary>
        protected override void CreateLegendBox()
        {
            if (m_legendBox != null) { m_legendBox.Dispose(); }
            m_legendBox = new LegendBoxPolar(this);
        }

        protected override void CreateZoomPanOptions()
        {
            if (m_zoomPanOptions != null) { m_zoomPanOptions.Dispose(); }
            m_zoomPanOptions = new ZoomPanOptionsPolar(this);
        }

        /// <summary>
        /// Assigning the instance already held does nothing. Otherwise the old options are
        /// disposed, a null value is replaced by fresh options from CreateZoomPanOptions, and TDC
        /// binds the result to this view, so the field is not left null by this method.
        /// </summary>
        protected void SetZoomPanOptions(ZoomPanOptionsPolar value)
        {
            if (value != m_zoomPanOptions)
            {
                if (m_zoomPanOptions != null)
                {
                    m_zoomPanOptions.Dispose();
                }

                m_zoomPanOptions = value;
                if (m_zoomPanOptions == null) { CreateZoomPanOptions(); }
                m_zoomPanOptions.TDC(this);
            }
        }

        /// <summary>
        /// Tests individual flag bits, and several may apply in one call. Bit 128 with an
        /// AxisRoundBase source runs GEC on sectors whose OB is that axis. Bit 16 or bit 64 runs
        /// QFC on every sector. Bit 32 with a Sector source runs GEC on that sector. For example,
        /// flags 80 sets bits 16 and 64 and refreshes all sectors. The base handler always runs
        /// last.
        /// </summary>
        internal override void SDC(object source, object parent, uint flags, string propertyName)
        {
            if (source is Axes.AxisRoundBase && (flags & 128u) == 128u)
            {
                foreach (Sector sector in m_listSectors ?? Enumerable.Empty<Sector>())
                {
                    if (sector.OB == source)
                        sector.GEC();
                }
            }
            if ((flags & 16u) == 16u || (flags & 64u) == 64u)
            {
                foreach (Sector sector in m_listSectors ?? Enumerable.Empty<Sector>())
                {
                    sector.QFC();
                }
            }
            Sector changedSector = source as Sector;
            if (changedSector != null && (flags & 32u) == 32u)
            {
                changedSector.GEC();
            }
            base.SDC(source, parent, flags, propertyName);
        }

        protected override bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            bool bResult = false;

            if (item is LegendBoxRound)
            {
                // The pointer position is read from H.FU and H.GU and compared against
                // m_legendBox's border rectangle.
                int iMouseX = H.FU;
                int iMouseY = H.GU;

                if (iMouseX >= m_legendBox.m_borderRect.X && iMouseX <= m_legendBox.m_borderRect.Right &&
                    iMouseY >= m_legendBox.m_borderRect.Y && iMouseY <= m_legendBox.m_borderRect.Bottom)
                {
                    #region Color checkBox series titles.

                    if (m_legendBox.m_bShowCheckboxes == true)
                    {
                        // The first series or sector (012's order) that accepts the press ends handling with
                        // true, and the base handler is then not called.
                        foreach (SeriesBasePolar series in THE())
                            if (series.cjktm.I(iMouseX, iMouseY, m_legendBox, this))
                                return true;
                        foreach (var sector in m_listSectors ?? Enumerable.Empty<Sector>())
                        {
                            if (((LegendBoxMouseObject)sector).I(iMouseX, iMouseY, m_legendBox, this) == true)
                            {
                                return true;
                            }
                        }
                    }

                    #endregion

                    #region Color series titles.

                    else
                    {
                        // With m_bMoveFromSeriesTitle true no entry is tested, and the press falls
                        // through to the base handler.
                        if (m_legendBox.m_bMoveFromSeriesTitle == false)
                        {
                            foreach (SeriesBasePolar series in THE())
                                if (series.cjktm.J(iMouseX, iMouseY, m_legendBox, this))
                                    return true;
                            foreach (var sector in m_listSectors ?? Enumerable.Empty<Sector>())
                            {
                                if (((LegendBoxMouseObject)sector).J(iMouseX, iMouseY, m_legendBox, this) == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    #endregion
                }
            }

            // Search corresponding parts.
            bResult = bResult || base.HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item);

            return bResult;
        }

        /// <summary>
        /// Clearing bFlag when a legend entry consumes the release keeps the base handler from
        /// running, and bExit is set for the caller. Each break leaves only its own loop, so a
        /// series hit still lets the sector loop run afterwards.
        /// </summary>
        protected override void HandleMouseUpAction(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, MouseItemBase item)
        {
            bool bFlag = true;

            int iMouseX = H.FU;
            int iMouseY = H.GU;

            if (item is LegendBoxRound)
            {
                LegendBoxRound legendBox = item as LegendBoxRound;

                #region Color checkBox series titles.

                // Series entries are tested with K, and sector entries after them, both against
                // m_legendBox.
                if (legendBox.m_bShowCheckboxes == true)
                {
                    // A series' check box as a sector's (012's order: the series first).
                    foreach (SeriesBasePolar series in THE())
                    {
                        if (series.cjktm.K(iMouseX, iMouseY, m_legendBox, this))
                        {
                            // Visibility is toggled and the check-box event raised only when PTB
                            // is set; GEC(false) runs in either case.
                            if (m_legendBox.PTB != null)
                            {
                                series.m_bVisible = !series.m_bVisible;
                                // SetCurrentValue keeps the dependency property in step with the
                                // m_bVisible field without replacing a binding on it.
                                series.SetCurrentValue(SeriesBasePolar.VisibleProperty, series.m_bVisible);
                                // m_checkBoxSeries is set before the event is raised, so handlers
                                // can read which series changed.
                                m_legendBox.m_checkBoxSeries = series;
                                m_legendBox.RaiseCheckBoxStateChanged();
                            }
                            series.GEC(false);
                            bExit = true;
                            bFlag = false;
                            break;
                        }
                    }
                    foreach (var sector in m_listSectors ?? Enumerable.Empty<Sector>())
                    {
                        if (((LegendBoxMouseObject)sector).K(iMouseX, iMouseY, m_legendBox, this) == true)
                        {
                            // Toggle and update visibility.
                            if (m_legendBox.PTB != null)
                            {
                                sector.m_bVisible = !sector.m_bVisible;
                                sector.SetCurrentValue(Sector.VisibleProperty, sector.m_bVisible);
                                // The legend box reports the sector and its new visibility.
                                m_legendBox.m_checkBoxSeries = sector;
                                m_legendBox.RaiseCheckBoxStateChanged();
                            }

                            // As with series, GEC runs whether or not PTB allowed the toggle.
                            sector.GEC();

                            bExit = true;
                            bFlag = false;
                            break;
                        }
                    }
                }

                #endregion

                #region Color series titles.

                else
                {
                    // L is tried on series entries and then on sector entries, and only while
                    // m_bMoveFromSeriesTitle is false.
                    if (m_legendBox.m_bMoveFromSeriesTitle == false)
                    {
                        foreach (SeriesBasePolar series in THE())
                        {
                            if (series.cjktm.L(iMouseX, iMouseY, m_legendBox, this))
                            {
                                bExit = true;
                                bFlag = false;
                                break;
                            }
                        }
                        foreach (var sector in m_listSectors ?? Enumerable.Empty<Sector>())
                        {
                            if (((LegendBoxMouseObject)sector).L(iMouseX, iMouseY, m_legendBox, this) == true)
                            {
                                bExit = true;
                                bFlag = false;
                                break;
                            }
                        }
                    }
                }

                #endregion
            }

            // Base handling runs only if no legend entry above consumed the release.
            if (bFlag)
            {
                base.HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, item);
            }
        }

        protected override bool HandleMouseMoveAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            // While the hovered legend box highlights series on title hover, its series' and sectors' entries are tested
            // first (012's polar move step, the 3D view's H): OnMouseOver flips each entry's legend highlight and the
            // legend raises SeriesTitleMouseMoveOverOn/Off.
            bool bInTheLegend = false;
            if (item == m_legendBox && m_legendBox.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
            {
                foreach (SeriesBasePolar series in THE())
                    bInTheLegend |= series.cjktm.H(H.FU, H.GU, m_legendBox, this);
                foreach (var sector in m_listSectors ?? Enumerable.Empty<Sector>())
                    bInTheLegend |= ((LegendBoxMouseObject)sector).H(H.FU, H.GU, m_legendBox, this);
            }
            // The base handler is the first operand, so it runs whatever bInTheLegend holds.
            return base.HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, item) || bInTheLegend;
        }

        /// <summary>
        /// Sectors are tested from last to first, and the first one whose HandleMouseDownAction
        /// returns true ends the search. Other object types, or no hit, fall through to the base
        /// check.
        /// </summary>
        protected override bool MouseDownCheck(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, bool front = true)
        {
            if (type == View2D.ObjectType.Sectors)
            {
                int iCount = m_listSectors != null ? m_listSectors.Count : 0;
                for (int i = iCount - 1; i >= 0; i--)
                {
                    Sector sector = m_listSectors[i];
                    // Mouse down handles sectors whose m_bIsBehind differs from front.
                    if (sector.m_bIsBehind == front)
                    {
                        continue;
                    }
                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, sector))
                    {
                        return true;
                    }
                }
            }
            return base.MouseDownCheck(type, eventArguments, bIsOutsideGraphArea, front);
        }

        /// <summary>
        /// Unlike the down check, every sector on the requested side receives HandleMouseUpAction
        /// with bExit passed by reference, and the base check always runs afterwards.
        /// </summary>
        protected override void MouseUpCheck(View2D.ObjectType type, MouseEventArgs eventArguments,
            MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, bool front = true)
        {
            if (type == View2D.ObjectType.Sectors)
            {
                int iCount = m_listSectors != null ? m_listSectors.Count : 0;
                for (int i = iCount - 1; i >= 0; i--)
                {
                    Sector sector = m_listSectors[i];
                    if (sector.m_bIsBehind == front)
                    {
                        continue;
                    }

                    HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, sector);
                }
            }
            base.MouseUpCheck(type, eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, front);
        }

        protected override bool MouseClickCheck(View2D.ObjectType type, MouseEventArgs eventArguments,
            MouseEventType eventType, bool bIsOutsideGraphArea, bool front = true)
        {
            if (type == View2D.ObjectType.Sectors)
            {
                int iCount = m_listSectors != null ? m_listSectors.Count : 0;
                for (int i = iCount - 1; i >= 0; i--)
                {
                    Sector sector = m_listSectors[i];
                    if (sector.m_bIsBehind == front)
                    {
                        continue;
                    }
                    sector.AEC(eventArguments, eventType, global::A.CC.F, false, bIsOutsideGraphArea, false);
                    if (sector.I != eEvaluationAreaType.TypeOutside)
                    {
                        this.RUB.Item = sector;
                        return true;
                    }
                }
            }
            return base.MouseClickCheck(type, eventArguments, eventType, bIsOutsideGraphArea, front);
        }

        /// <summary>
        /// mibHandled is skipped so that the sector already given this move is not passed it a
        /// second time. The first sector whose move action returns true ends the check.
        /// </summary>
        protected override bool HandleMouseMoved(View2D.ObjectType type, MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled, bool front = true)
        {
            if (type == View2D.ObjectType.Sectors)
            {
                int iCount = m_listSectors != null ? m_listSectors.Count : 0;
                for (int i = iCount - 1; i >= 0; i--)
                {
                    Sector sector = m_listSectors[i];
                    if (sector.m_bIsBehind == front)
                    {
                        continue;
                    }
                    if (sector == mibHandled)
                    {
                        continue;
                    }
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, sector))
                    {
                        return true;
                    }
                }
            }
            return base.HandleMouseMoved(type, eventArguments, bIsOutsideGraphArea, mibHandled, front);
        }

        public override string ToString()
        {
            return "Polar View";
        }

        /// <summary>
        /// Each of the three counts is checked and stored even when an earlier check already set
        /// flag, so one call brings all of them up to date. With a stored line count of 2 and a
        /// list count of 3, the call returns true and stores 3; the next call with no change
        /// returns only the base result.
        /// </summary>
        internal override bool UHC()
        {
            bool flag = base.UHC();
            if (m_listAreaSeriesPolar != null && m_iPreviousAreaSeriesCount != m_listAreaSeriesPolar.Count)
            {
                flag = true;
                m_iPreviousAreaSeriesCount = m_listAreaSeriesPolar.Count;
            }
            if (m_listPolarLineSeries != null && m_iPreviousLineSeriesCount != m_listPolarLineSeries.Count)
            {
                flag = true;
                m_iPreviousLineSeriesCount = m_listPolarLineSeries.Count;
            }
            if (m_listSectors != null && m_iPreviousSectorCount != m_listSectors.Count)
            {
                flag = true;
                m_iPreviousSectorCount = m_listSectors.Count;
            }
            return flag;
        }

        /// <summary>
        /// A.RF is built over the marker list with bOption. When the list field is null, the method
        /// returns null rather than an empty enumerator.
        /// </summary>
        internal override IEnumerator<RoundEventMarkerBase> AIC(bool bOption = false)
        {
            if (m_listEventMarkers != null)
            {
                return new A.RF<RoundEventMarkerBase>(m_listEventMarkers, bOption);
            }
            return null;
        }

        /// <summary>
        /// Does not return null. A null annotation list yields an empty A.PF, to which bOption is
        /// not applied.
        /// </summary>
        internal override A.PF<AnnotationRound> YHC(bool bOption = false)
        {
            A.PF<AnnotationRound> pF;
            if (m_listAnnotations != null)
            {
                pF = new A.PF<AnnotationRound>(m_listAnnotations);
                pF.L = bOption;
            }
            else
            {
                pF = new A.PF<AnnotationRound>();
            }
            return pF;
        }

        /// <summary>
        /// Copies THE's combined list into a new SeriesBaseRound list, so changes to that list
        /// leave the view's own lists untouched.
        /// </summary>
        internal override List<SeriesBaseRound> ZHC()
        {
            return new List<SeriesBaseRound>(THE().ToArray());
        }

        /// <summary>
        /// Builds a fresh list of the line series followed by the area series, and a null list
        /// contributes nothing. Legend hit tests walk this list, so a line series is tested before
        /// any area series.
        /// </summary>
        internal List<SeriesBasePolar> THE()
        {
            List<SeriesBasePolar> arrayList = new List<SeriesBasePolar>();
            int item = 0;
            if (m_listPolarLineSeries != null)
            {
                item = m_listPolarLineSeries.Count;
                for (int i = 0; i < item; i++)
                {
                    arrayList.Add(m_listPolarLineSeries[i]);
                }
            }
            if (m_listAreaSeriesPolar != null)
            {
                item = m_listAreaSeriesPolar.Count;
                for (int j = 0; j < item; j++)
                {
                    arrayList.Add(m_listAreaSeriesPolar[j]);
                }
            }
            return arrayList;
        }

        /// <summary>
        /// Returns the line and area series whose OB equals the given axis, line series first.
        /// </summary>
        internal List<SeriesBasePolar> UHE(AxisPolar axis)
        {
            List<SeriesBasePolar> list = new List<SeriesBasePolar>();
            foreach (SeriesBasePolar item in m_listPolarLineSeries)
            {
                if (item.OB == axis)
                {
                    list.Add(item);
                }
            }
            foreach (SeriesBasePolar item2 in m_listAreaSeriesPolar)
            {
                if (item2.OB == axis)
                {
                    list.Add(item2);
                }
            }
            return list;
        }

        /// <summary>
        /// Builds the bounding rectangle of every point in series that have IncludeInAutoFit, using
        /// coordinates from each series' OB.ValueToCoord. With ClipInsideGraph, points farther than
        /// SAC/2 from DrawingCenter are ignored: an SAC of 200 gives a squared limit of 10000, so a
        /// point 120 away (14400) is skipped.
        /// </summary>
        protected override RectangleF GetDataBounds()
        {
            PointFloat coord = new PointFloat(0f, 0f);
            PointFloat minCoord = coord;
            PointFloat maxCoord = coord;
            bool bFirst = true;
            int lineCount = m_listPolarLineSeries.Count;
            int areaCount = m_listAreaSeriesPolar.Count;
            Arction.RenderingDefinitions.PointFloat drawingCenter = DrawingCenter;
            double maxDistanceSquare = Math.Pow((double)(SAC / 2f), 2.0);
            for (int i = 0; i < lineCount + areaCount; i++)
            {
                SeriesBasePolar seriesBasePolar;
                if (i < lineCount)
                {
                    seriesBasePolar = m_listPolarLineSeries[i];
                }
                else
                {
                    seriesBasePolar = m_listAreaSeriesPolar[i - lineCount];
                }
                if (!seriesBasePolar.IncludeInAutoFit)
                {
                    continue;
                }
                int pointCount = seriesBasePolar.Points.Length;
                for (int j = 0; j < pointCount; j++)
                {
                    PolarSeriesPoint polarSeriesPoint = seriesBasePolar.Points[j];
                    coord = seriesBasePolar.OB.ValueToCoord(polarSeriesPoint, false);
                    // Comparing squared distances avoids a square root per point.
                    if (!seriesBasePolar.ClipInsideGraph || !(coord.DistanceSquareTo(drawingCenter) > maxDistanceSquare))
                    {
                        // The first accepted point seeds both corners. Until then they hold (0,0),
                        // so when no point is accepted the result is an empty rectangle at the
                        // origin.
                        if (bFirst)
                        {
                            minCoord = (maxCoord = coord);
                            bFirst = false;
                        }
                        if (coord.X < minCoord.X)
                        {
                            minCoord.X = coord.X;
                        }
                        if (coord.Y < minCoord.Y)
                        {
                            minCoord.Y = coord.Y;
                        }
                        if (coord.X > maxCoord.X)
                        {
                            maxCoord.X = coord.X;
                        }
                        if (coord.Y > maxCoord.Y)
                        {
                            maxCoord.Y = coord.Y;
                        }
                    }
                }
            }
            // Turns the max corner into a size: a min of (10,20) and a max of (50,80) give a
            // rectangle at (10,20) with width 40 and height 60.
            maxCoord = maxCoord - minCoord;
            return new RectangleF(minCoord.X, minCoord.Y, maxCoord.X, maxCoord.Y);
        }

        /// <summary>
        /// Returns the series point closest to point by DistanceCbSquareTo, after conversion with
        /// OB.ValueToCoord and DB, and returns that measure in distance. With ClipInsideGraph, only
        /// points whose measure from DrawingCenter is below TAC squared count. If none qualifies,
        /// the point and distance are NaN. On ties the earlier point wins because the comparison is
        /// strict.
        /// </summary>
        internal override Arction.RenderingDefinitions.PointFloat VHC(Arction.RenderingDefinitions.PointFloat point, SeriesBaseRound series, out double distance)
        {
            double minDistance = double.NaN;
            double pointDistance = double.NaN;
            Arction.RenderingDefinitions.PointFloat nearestPoint;
            Arction.RenderingDefinitions.PointFloat result = new Arction.RenderingDefinitions.PointFloat(float.NaN, float.NaN);
            SeriesBasePolar seriesBasePolar = series as SeriesBasePolar;
            // The cast is needed for Points and OB, so any other series type throws
            // ArgumentException.
            if (seriesBasePolar == null)
            {
                throw new ArgumentException("seriesRound must be of type PolarSeries.");
            }
            int pointCount = seriesBasePolar.Points.Length;
            Arction.RenderingDefinitions.PointFloat drawingCenter = DrawingCenter;
            bool clipInsideGraph = series.ClipInsideGraph;
            // TAC squared is the clip limit here, whereas GetDataBounds uses half of SAC.
            double radiusSquare = Math.Pow(TAC, 2.0);
            for (int i = 0; i < pointCount; i++)
            {
                PolarSeriesPoint polarSeriesPoint = seriesBasePolar.m_aPoints[i];
                Arction.RenderingDefinitions.PointFloat pointF = seriesBasePolar.OB.ValueToCoord(polarSeriesPoint, false).DB();
                if (!clipInsideGraph || drawingCenter.DistanceCbSquareTo(pointF) < radiusSquare)
                {
                    nearestPoint = pointF;
                    pointDistance = point.DistanceCbSquareTo(nearestPoint);
                    if (double.IsNaN(minDistance) || pointDistance < minDistance)
                    {
                        minDistance = pointDistance;
                        result = nearestPoint;
                    }
                }
            }
            distance = minDistance;
            return result;
        }

        /// <summary>
        /// Runs the same search as VHC but tracks the index of the closest point, so its Angle and
        /// Amplitude come from the stored point values. If no point qualifies, nearestIndex stays
        /// -1 and all three outputs are NaN.
        /// </summary>
        internal override void WHC(Arction.RenderingDefinitions.PointFloat point, SeriesBaseRound series, out double distance, out double angle, out double amplitude)
        {
            if (series is SeriesBasePolar == false)
            {
                throw new ArgumentException("seriesRound must be of type PolarSeries.");
            }
            SeriesBasePolar pLine = series as SeriesBasePolar;
            int pointCount = pLine.Points.Length;
            Arction.RenderingDefinitions.PointFloat drawingCenter = DrawingCenter;
            bool clipInsideGraph = series.ClipInsideGraph;
            double radiusSquare = Math.Pow(TAC, 2.0);
            int nearestIndex = -1;
            // Starting from MaxValue lets the first qualifying point with a finite distance
            // replace it.
            double minDistance = double.MaxValue;
            for (int i = 0; i < pointCount; i++)
            {
                PolarSeriesPoint polarSeriesPoint = pLine.m_aPoints[i];
                Arction.RenderingDefinitions.PointFloat pPhysical = pLine.OB.ValueToCoord(polarSeriesPoint, false).DB();
                if (!clipInsideGraph || drawingCenter.DistanceCbSquareTo(pPhysical) < radiusSquare)
                {
                    double pointDistance = point.DistanceCbSquareTo(pPhysical);
                    if (pointDistance < minDistance)
                    {
                        nearestIndex = i;
                        minDistance = pointDistance;
                    }
                }
            }
            if (0 <= nearestIndex)
            {
                distance = minDistance;
                angle = pLine.m_aPoints[nearestIndex].Angle;
                amplitude = pLine.m_aPoints[nearestIndex].Amplitude;
                return;
            }
            distance = double.NaN;
            angle = double.NaN;
            amplitude = double.NaN;
        }

        /// <summary>
        /// Enumerates line series, area series and sectors, in that order, through A.QF.
        /// </summary>
        internal override IEnumerator XHC()
        {
            IList[] lists = new IList[3];
            lists[0] = m_listPolarLineSeries;
            lists[1] = m_listAreaSeriesPolar;
            lists[2] = m_listSectors;
            return new A.QF(lists, false);
        }

        /// <summary>
        /// Shifts the whole range by one percent of its span, up when zoomIn is true and down
        /// otherwise, and keeps the span. A range of 0..100 with zoomIn becomes 1..101.
        /// </summary>
        protected void MouseWheelPanOnAxis(bool zoomIn, AxisPolar axis)
        {
            // Get wanted move amount.
            int iMoveAmount = zoomIn ? 1 : -1;

            double dSpan = axis.m_dMaxAmplitude - axis.m_dMinAmplitude;
            double dMoveAmount = axis.m_dMinAmplitude + iMoveAmount * dSpan / 100.0;
            axis.SetRange(dMoveAmount, dMoveAmount + dSpan);
        }

        /// <summary>
        /// Zooms a polar axis
        /// </summary>
        protected void MouseWheelZoomOnAxis(bool zoomIn, AxisPolar axis, int iCoordX, int iCoordY)
        {
            // Get center and radii.
            double dCenterX = axis.DrawCenter.X;
            double dCenterY = axis.DrawCenter.Y;
            // The outer radius is half of axis.DI, and the inner radius is
            // m_innerCircleRadiusPercentage percent of it: an outer radius of 100 at 20 percent
            // gives an inner radius of 20.
            double dOuterRadius = axis.DI / 2.0;
            double dInnerRadius = axis.m_innerCircleRadiusPercentage * dOuterRadius / 100.0;

            // Get point's distance from center.
            double dDistance = Math.Sqrt(Math.Pow(dCenterX - iCoordX, 2) + Math.Pow(dCenterY - iCoordY, 2));

            // Determine coefficient.
            double dCoefficient = 1.1f;

            #region Calculate visible max & min amplitude.

            // Determine amount of zoom (amplitutes, not weird coordinates).
            double dAmpSpan = axis.m_dMaxAmplitude - axis.m_dMinAmplitude;
            // Zooming in divides the span by the coefficient and zooming out multiplies it, so a
            // span of 100 becomes about 90.9 or 110.
            double dSpan = zoomIn ? dAmpSpan / dCoefficient :
                dAmpSpan * dCoefficient;

            // Calculate amplitudes at point under mouse.
            double dMaxAmp, dMinAmp;
            axis.NNC(iCoordX, iCoordY, dOuterRadius, out dMaxAmp, out dMinAmp, false);

            #endregion

            #region Determinate linear intensity.

            // Once done, calculate intensity on linear scale.
            double dIntensityLinear;

            // H.VV is raised by one under a lock on H.NU before SetRange and lowered after it
            // under the same lock, so neither change interleaves with other code that locks H.NU.
            lock (H.NU)
            {
                H.VV++;
            }

            // Gives 0 at the outer radius and 1 at the inner radius. With an outer radius of 100,
            // an inner radius of 0 and a distance of 25, the result is 0.75, so a new span of 90.9
            // yields dMinAmp - 22.7 to dMinAmp + 68.2, putting dMinAmp a quarter of the span above
            // the new minimum.
            dIntensityLinear = (dOuterRadius - dDistance) / (dOuterRadius - dInnerRadius);

            axis.SetRange(
                dMinAmp - dSpan * (1 - dIntensityLinear),
                dMinAmp + dSpan * dIntensityLinear);

            lock (H.NU)
            {
                H.VV--;
            }

            #endregion
        }

        internal override ZoomPanOptionsRound QHC()
        {
            return m_zoomPanOptions;
        }

        /// <summary>
        /// Overwrites PUB with the view size minus the margins and the zoom padding on each side. A
        /// width of 800, margins of 50 left and 30 right, and padding of 10 on each side give an X
        /// of 60 and a width of 700.
        /// </summary>
        protected override void CalcMarginEffects()
        {
            // Calculate view rectangle
            base.CalcMarginEffects();

            // Then shrink it from all sides with zoom padding
            PUB = new System.Drawing.RectangleF(
                (float)(m_margins.Left + m_zoomPanOptions.m_ppZoomPadding.Left),
                (float)(m_margins.Top + m_zoomPanOptions.m_ppZoomPadding.Top),
                (float)(ViewSize.X - m_margins.Right - m_margins.Left - m_zoomPanOptions.m_ppZoomPadding.Left - m_zoomPanOptions.m_ppZoomPadding.Right),
                (float)(ViewSize.Y - m_margins.Bottom - m_margins.Top - m_zoomPanOptions.m_ppZoomPadding.Top - m_zoomPanOptions.m_ppZoomPadding.Bottom));
        }

        /// <summary>
        /// Returns appropriate zoom padding.
        /// </summary>
        protected override Thickness GetZoomPadding()
        {
            // Without zoom-pan options the padding is zero on every side.
            if (m_zoomPanOptions == null) { return new Thickness(); }
            return m_zoomPanOptions.m_ppZoomPadding;
        }

        #endregion

        #region - Public Properties

        /// <summary>
        /// Polar point line series list
        /// </summary>
        [Category("ChartSeriesPolar")]
        [Description("Polar point line series list")]
        public List<PointLineSeriesPolar> PointLineSeries
        {
            get
            {
                return m_listPolarLineSeries;
            }
            // Releases the old list through GB and binds each new series with TDC. A null value is
            // replaced with an empty list, so the field stays non-null. ZGC(false) and SDC with
            // flags 0 then run.
            set
            {
                if (m_listPolarLineSeries != null)
                {
                    ExtensionsClass.GB<PointLineSeriesPolar>(m_listPolarLineSeries);
                }

                m_listPolarLineSeries = value;

                if (m_listPolarLineSeries != null)
                {
                    foreach (PointLineSeriesPolar pLine in m_listPolarLineSeries)
                    {
                        pLine.TDC(this);
                    }
                }
                else
                {
                    m_listPolarLineSeries = new List<PointLineSeriesPolar>();
                }

                ZGC(false);
                SDC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Polar area series list
        /// </summary>
        [Description("Polar area series list")]
        [Category("ChartSeriesPolar")]
        public List<AreaSeriesPolar> AreaSeries
        {
            get
            {
                return m_listAreaSeriesPolar;
            }
            // Same steps as the PointLineSeries setter, applied to area series.
            set
            {
                if (m_listAreaSeriesPolar != null)
                {
                    ExtensionsClass.GB<AreaSeriesPolar>(m_listAreaSeriesPolar);
                }

                m_listAreaSeriesPolar = value;

                if (m_listAreaSeriesPolar != null)
                {
                    foreach (AreaSeriesPolar area in m_listAreaSeriesPolar)
                    {
                        area.TDC(this);
                    }
                }
                else
                {
                    m_listAreaSeriesPolar = new List<AreaSeriesPolar>();
                }

                ZGC(false);
                SDC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Polar markers
        /// </summary>
        [Description("Polar markers")]
        [Category("Polar chart")]
        public List<PolarEventMarker> Markers
        {
            get
            {
                return m_listEventMarkers;
            }
            // Same steps as the series setters, applied to event markers.
            set
            {
                if (m_listEventMarkers != null)
                {
                    ExtensionsClass.GB<PolarEventMarker>(m_listEventMarkers);
                }

                m_listEventMarkers = value;

                if (m_listEventMarkers != null)
                {
                    foreach (PolarEventMarker evMarker in m_listEventMarkers)
                    {
                        evMarker.TDC(this);
                    }
                }
                else
                {
                    m_listEventMarkers = new List<PolarEventMarker>();
                }

                ZGC(false);
                SDC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// User defined annotations.
        /// </summary>
        [Description("Annotations list.")]
        public List<AnnotationPolar> Annotations
        {
            get
            {
                return m_listAnnotations;
            }
            // Same steps as the series setters, but SDC runs without a ZGC(false) call before it.
            set
            {
                if (m_listAnnotations != null)
                {
                    ExtensionsClass.GB<AnnotationPolar>(m_listAnnotations);
                }

                m_listAnnotations = value;
                if (m_listAnnotations != null)
                {
                    foreach (AnnotationPolar item in m_listAnnotations)
                    {
                        item.TDC(this);
                    }
                }
                else
                {
                    m_listAnnotations = new List<AnnotationPolar>();
                }

                SDC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Legend box.
        /// </summary>
        [Description("Legend box")]
        [Category("Chart")]
        public LegendBoxPolar LegendBox
        {
            get { return m_legendBox as LegendBoxPolar; }
            // SDC runs after SetLegendBox has installed the new legend box.
            set
            {
                SetLegendBox(value);
                SDC(this, this, 0U, "");
            }
        }

        /// <summary>
        /// Zoom, pan and auto-fit options.
        /// </summary>
        [Category("Chart")]
        [Description("Zoom, pan and auto-fit options")]
        public ZoomPanOptionsPolar ZoomPanOptions
        {
            get
            {
                return m_zoomPanOptions;
            }
            set
            {
                SetZoomPanOptions(value);
            }
        }

        /// <summary>
        /// Sector list.
        /// </summary>
        [Description("Sector list.")]
        public List<Sector> Sectors
        {
            get
            {
                return m_listSectors;
            }
            // Besides binding each sector, calls this view's own TDC. That call rebinds every
            // child and, when the sector count differs from the last stored count, runs ZGC(false)
            // and refreshes a visible legend box.
            set
            {
                if (m_listSectors != null)
                {
                    ExtensionsClass.GB<Sector>(m_listSectors);
                }

                m_listSectors = value;

                if (m_listSectors != null)
                {
                    foreach (Sector sector in m_listSectors)
                    {
                        sector.TDC(this);
                    }
                }
                else
                {
                    m_listSectors = new List<Sector>();
                }

                TDC(this);
                SDC(this, this, 0, "");
            }
        }

        #endregion
    }
}
