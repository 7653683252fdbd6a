/*
 * Finds the data point nearest the mouse on a Smith chart and draws a cursor indicator for it.
 * DataCursorLogic scans the PointLineSeriesSmith series that have cursor tracking enabled and
 * keeps the closest point in m_trackingData. It then fills the results table for the series
 * sharing that point, draws the marker and hair cross, and calls HitTestForSmithAxisIndicator.
 * That method turns the tracked real and imaginary values into label texts, positions, rotation
 * angles and circle or triangle draw data, all kept in fields. Draw_Override later renders those
 * fields, so it shows whatever the last hit test built, until FreeDrawData, Dispose or the hit
 * test's own guard releases them.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Extensions;
using Arction.Wpf.Charting.SeriesSmith;
using Arction.Wpf.Charting.TypeConverters;
using SharpDX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace Arction.Wpf.Charting.DataCursor
{
    using PointFloat = Arction.RenderingDefinitions.PointFloat;
    using Color = System.Windows.Media.Color;

    /// <summary>
    /// Data Cursor.
    /// </summary>
    [System.Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("DataCursor shows information about the closest data value to the mouse cursor.")]
    public class DataCursorSmith : DataCursor
    {
        /// <summary>
        /// Tracking data of the closest tracked point.
        /// </summary>
        [NonSerialized]
        internal TrackingDataSmith m_trackingData;

        /// <summary>
        /// Not marked NonSerialized, so unlike the draw data below it is serialized with the
        /// cursor. InitData sets it to true; when false, the hit test frees the indicator draw data
        /// and Draw_Override skips the indicator.
        /// </summary>
        internal bool m_bShowSmithAxisIndicator;
        [NonSerialized]
        private DrawData m_imgSmithBoxDrawData;
        [NonSerialized]
        private DrawData m_imgSmithTriangleDrawData;
        [NonSerialized]
        private DrawData m_realSmithBoxDrawData;
        [NonSerialized]
        private DrawData m_realSmithLineDrawData;
        [NonSerialized]
        internal BatchTextDrawItem m_realLabelDrawData;
        [NonSerialized]
        internal BatchTextDrawItem m_imgLabelDrawData;
        [NonSerialized]
        private PointFloat m_deltaLabelCoords;
        [NonSerialized]
        private PointFloat m_imgLabelCoords;
        [NonSerialized]
        private double m_dRealLabelRotationAngle;
        [NonSerialized]
        private double m_dImgLabelRotationAngle;
        [NonSerialized]
        private SizeFloat m_realLabelSize;
        [NonSerialized]
        private SizeFloat m_imgLabelSize;
        [NonSerialized]
        private ColorRD m_realLabelBackgroundColor;

        /// <summary>
        /// Builds a new font on each call, taking family and size from the approximated font and
        /// the bold and italic flags from m_labelFont. The same font is used for measuring and for
        /// drawing the labels.
        /// </summary>
        internal Arction.RenderingDefinitions.SharedFont GetLabelFontApproximation()
        {
            return new RenderingDefinitions.SharedFont(m_labelFontApproximation.Family, m_labelFontApproximation.Size, m_labelFont.Bold, m_labelFont.Italic);
        }

        /// <summary>
        /// Holds the indicator's styles, colours and visibility flags. When it is null, the hit
        /// test and Draw_Override both skip the indicator.
        /// </summary>
        internal ConfigureSmith m_Configure;

        /// <summary>
        /// Construct a new <see cref="DataCursor"/>.
        /// </summary>
        public DataCursorSmith() : this(null)
        {
        }

        /// <summary>
        /// Construct a new <see cref="DataCursor"/> that is a subcomponent of <paramref name="owner"/>.
        /// </summary>
        /// <param name="owner">Owner of the <see cref="DataCursor"/>.</param>
        public DataCursorSmith(IChartNode owner) : base(owner)
        {
            // Creates the tracking data, the Configure object and the defaults before anything can
            // bind to or draw this cursor.
            InitData();
        }

        private void InitData()
        {
            // DataCursorLogic reads and writes this object on every pass and recreates it if it
            // has been freed.
            m_trackingData = new TrackingDataSmith();
            m_bShowSmithAxisIndicator = true;
            m_Configure = new ConfigureSmith(this);
            // The results table starts hidden, so DataSetSeriesResultsSmith writes nothing until
            // it is turned on.
            m_bShowResultTable = false;
            CreateLocalMembers();
        }

        /// <summary>
        /// Rebinds the base cursor and then each child node to this cursor, skipping any child that
        /// is null. The returned flag is true if any of these rebinds reported a change.
        /// </summary>
        internal override bool BindTo_Override(IChartNodeInt source)
        {
            bool changed = base.BindTo_Override(source);
            if (m_results != null)
                changed |= m_results.BindTo_Override(this);
            if (m_Configure != null)
                changed |= m_Configure.BindTo_Override(this);
            if (m_trackingPointStyle != null)
                changed |= m_trackingPointStyle.BindTo_Override(this);

            return changed;
        }

        private void CreateLocalMembers()
        {
        }

        /// <summary>
        /// Only acts when bDeviceResourcesOnlyIfExists is true: it then disposes and drops the
        /// tracking data and Configure. DataCursorLogic recreates the tracking data on its next
        /// pass, but Configure stays null until it is assigned again through the property.
        /// </summary>
        internal override void FreeAllocatedNativeResources_Override(bool bDeviceResourcesOnlyIfExists)
        {
            if (bDeviceResourcesOnlyIfExists)
            {
                if (m_trackingData != null)
                {
                    m_trackingData.Dispose();
                }
                if (m_Configure != null)
                {
                    m_Configure.Dispose();
                }

                m_Configure = null;
                m_trackingData = null;
            }
        }

        /// <summary>
        /// The base class frees its own draw data first. The four indicator buffers are released
        /// only for the Normal draw-data type and set to null, so the next hit test builds them
        /// again.
        /// </summary>
        internal override void FreeDrawData(RequestedDrawDataType type)
        {
            base.FreeDrawData(type);

            if (type == RequestedDrawDataType.Normal)
            {
                m_imgSmithBoxDrawData.TryDispose();
                m_imgSmithTriangleDrawData.TryDispose();
                m_realSmithBoxDrawData.TryDispose();
                m_realSmithLineDrawData.TryDispose();

                this.m_imgSmithBoxDrawData = null;
                this.m_imgSmithTriangleDrawData = null;
                this.m_realSmithBoxDrawData = null;
                this.m_realSmithLineDrawData = null;
            }
        }

        /// <summary>
        /// Turns the tracked point into the Smith indicator. It fills the label colour, texts,
        /// sizes, positions and angles, and builds the real circle, the ring around the imaginary
        /// part and the triangle pointer. Draw_Override then draws from these fields. The method
        /// must run after DataCursorLogic has filled m_trackingData.
        /// </summary>
        internal void HitTestForSmithAxisIndicator(IRenderingEngine renderingEngine, PointFloat targetCoords)
        {
            // With the indicator off, no tracked series or no Configure, every indicator buffer is
            // released and nulled. Draw_Override then has nothing stale to draw.
            if (!m_bShowSmithAxisIndicator || m_trackingData.trackingPointSerie == null || m_Configure == null)
            {
                this.m_imgSmithBoxDrawData.TryDispose();
                this.m_imgSmithTriangleDrawData.TryDispose();
                this.m_realSmithBoxDrawData.TryDispose();
                this.m_realSmithLineDrawData.TryDispose();

                this.m_imgSmithBoxDrawData = null;
                this.m_imgSmithTriangleDrawData = null;
                this.m_realSmithBoxDrawData = null;
                this.m_realSmithLineDrawData = null;
                return;
            }

            Color labelColor;
            // The palette input depends on the series colour style: the tracked Y for amplitude, X
            // for angle and Z for value. With any other style, the colour from the previous call
            // is kept.
            if (m_trackingData.trackingPointSerie.ColorStyle == PolarColorStyle.PalettedByAmplitude)
            {
                m_trackingData.trackingPointSerie.ValueRangePalette.GetColorByValue(m_trackingData.coordinatesImg.Y, out labelColor);
                this.m_realLabelBackgroundColor = (ColorRD)labelColor;
            }
            else if (m_trackingData.trackingPointSerie.ColorStyle == PolarColorStyle.Default)
            {
                this.m_realLabelBackgroundColor = m_trackingData.trackingPointSerie.LineStyle.Color.ToRDColor();
            }
            else if (m_trackingData.trackingPointSerie.ColorStyle == PolarColorStyle.PalettedByAngle)
            {
                m_trackingData.trackingPointSerie.ValueRangePalette.GetColorByValue(m_trackingData.coordinatesImg.X, out labelColor);
                this.m_realLabelBackgroundColor = (ColorRD)labelColor;
            }
            else if (m_trackingData.trackingPointSerie.ColorStyle == PolarColorStyle.PalettedByValue)
            {
                m_trackingData.trackingPointSerie.ValueRangePalette.GetColorByValue(m_trackingData.coordinatesImg.Z, out labelColor);
                this.m_realLabelBackgroundColor = (ColorRD)labelColor;
            }

            AxisSmith theAxis = m_trackingData.trackingPointSerie.theAxis;
            // Half the axis radius. It offsets the point that sets the imaginary label's real
            // part, and it is passed to DrawSmall.
            double delta = m_trackingData.trackingPointSerie.theAxis.m_dAxisRadius / 2;

            double Real;
            double Img;

            // A Z of -1 means no point index was recorded, so the tracked X and Y are used as real
            // and imaginary parts. Any other Z is cast to an index into the series' Points.
            if (m_trackingData.coordinatesImg.Z == -1)
            {
                Real = m_trackingData.coordinatesImg.X;
                Img = m_trackingData.coordinatesImg.Y;
            }
            else
            {
                Real = (m_trackingData.trackingPointSerie as PointLineSeriesSmith).Points[(int)m_trackingData.coordinatesImg.Z].m_Real;
                Img = (m_trackingData.trackingPointSerie as PointLineSeriesSmith).Points[(int)m_trackingData.coordinatesImg.Z].m_Img;
            }

            string strText = "";

            // Both label texts use three decimals, for example 12.3456 becomes "12.346". With
            // ShowAbsoluteValues off, the value is first passed through AbsToNorm.
            if (viewChart.ViewSmith.m_Axis.ShowAbsoluteValues)
            {
                strText = Real.ToString("F3");
            }
            else
            {
                double normalizedReal = viewChart.ViewSmith.m_Axis.AbsToNorm(Real);
                strText = normalizedReal.ToString("F3");
            }

            // The measured rectangle is also passed by reference to the text draw item built
            // below.
            RectangleRD textSize = viewChart.m_measureStringFunction(strText, GetLabelFontApproximation());
            m_realLabelSize = textSize.Size;

            // If the real value has no valid screen position, the method returns here. The draw
            // data from the previous call is then left in place.
            this.m_deltaLabelCoords = ExtensionsClass.PointF(theAxis.ValueToCoord(new PointSmith(Real, 0, null), false));
            if (m_deltaLabelCoords.IsNaN)
                return;

            // Real part of the value found at the axis centre. It is used below to place the point
            // that sets the real circle's size.
            PointSmith centerToValue = m_trackingData.trackingPointSerie.theAxis.CoordToValue(new Charting.PointFloat(theAxis.m_AxisCenter.X, theAxis.m_AxisCenter.Y), false);
            // Side effect on the shared axis: it is asked to show its diameter line whenever the
            // indicator is built.
            theAxis.m_bDiamAxisLineVisible = true;


            m_realLabelSize.Width += 10;
            m_realLabelSize.Height += 4;

            // The real label is drawn vertically, and the reversed axis turns it the other way. It is centred on its
            // point, as its background box (Draw_Override, anchor 0.5) is.
            m_dRealLabelRotationAngle = theAxis.m_bReversed ? 270 : 90;
            m_realLabelDrawData = new BatchTextDrawItem(this, null, strText, m_deltaLabelCoords, GetLabelFontApproximation(), m_Configure.m_bRealLabelDynamicColor ? m_realLabelBackgroundColor : m_Configure.m_RealLabelForeground, Alignment.Center, Alignment.Center, m_dRealLabelRotationAngle, ref textSize);

            // The circle's diameter is the distance from startPoint, which lies half a radius
            // right of the centre, to the point with the tracked real part and the centre's real
            // part as imaginary part.
            PointFloat reflectedPoint = ExtensionsClass.PointF(theAxis.ValueToCoord(new PointSmith(Real, centerToValue.m_Real, null), false));
            PointFloat startPoint = new PointFloat((float)(theAxis.m_AxisCenter.X + theAxis.m_dAxisRadius / 2), theAxis.m_AxisCenter.Y);
            double distance = edistance(reflectedPoint, startPoint);
            PointFloat[] pointsTemp = null;

            RectangleRD boundsTemp = new RectangleRD();

            //label should move to the center of the smithzone
            double distanceA = m_deltaLabelCoords.X - (m_deltaLabelCoords.X-startPoint.X)/2;

            // Circle centre: the midpoint above, on the horizontal line through the axis centre.
            PointFloat labelPointTemp = new PointFloat((float)distanceA, theAxis.m_AxisCenter.Y);

            // A full sweep from 0 to 2π gives a closed circle of radius distance / 2, drawn in the
            // real line style.
            renderingEngine.MakeArcSectorDrawData(labelPointTemp, 0, 2 * Math.PI, 0, 0, distance / 2, m_Configure.m_RealLineStyle.ACol, m_Configure.m_RealLineStyle.ACol, m_Configure.m_RealLineStyle.m_dWidth, false, m_Configure.m_RealLineStyle.m_enumPattern, m_Configure.m_RealLineStyle.m_iPatternScale, ref pointsTemp, ref boundsTemp, ref m_realSmithLineDrawData);
            // Real part taken from a screen point to the right of the centre, offset by delta, 400
            // and half the imaginary label width. The imaginary part is the tracked Img.
            PointSmith realLabelValue = new PointSmith(theAxis.CoordToValue(new Charting.PointFloat((float)(theAxis.m_AxisCenter.X + delta + 400 + m_imgLabelSize.Width / 2), theAxis.m_AxisCenter.Y), false).m_Real, Img, null);
            m_imgLabelCoords = ExtensionsClass.PointF(theAxis.ValueToCoord(realLabelValue, false));

            // Screen position of that value before the label is pushed outward. The triangle
            // pointer ends here.
            PointFloat coords = ExtensionsClass.PointF(theAxis.ValueToCoord(realLabelValue, false));

            // text
            string strTextImg = "";

            if (viewChart.ViewSmith.m_Axis.ShowAbsoluteValues)
            {
                strTextImg = Img.ToString("F3");
            }
            else
            {
                double normalizedImg = viewChart.ViewSmith.m_Axis.AbsToNorm(Img);
                strTextImg = normalizedImg.ToString("F3");
            }

            // Unlike the real label, the imaginary label size is measured after its position has
            // been derived.
            RectangleRD strRet = viewChart.m_measureStringFunction(strTextImg, GetLabelFontApproximation());
            m_imgLabelSize = strRet.Size;

            realLabelValue.SetReferenceValue(viewChart.ViewSmith.m_Axis.m_dRefValue);
            // Angle in degrees from the axis centre to the label point. Y is negated because
            // screen Y grows downward. For example, a point 50 pixels straight above the centre
            // gives atan2(50, 0) = 90°.
            m_dImgLabelRotationAngle = Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(Math.Atan2((float)(-1 * (m_imgLabelCoords.Y - theAxis.m_AxisCenter.Y)), (float)(m_imgLabelCoords.X - theAxis.m_AxisCenter.X)));

            // The label is moved outward along that angle by 40 plus half its text width. For
            // example, at 90° with a width of 60 it moves 70 pixels up, which is why Y is reduced.
            double length = 40 + strRet.Size.Width / 2;

            m_imgLabelCoords.X += (float)(length * Math.Cos(Extensions.Extensions.DegToRad(m_dImgLabelRotationAngle)));
            m_imgLabelCoords.Y -= (float)(length * Math.Sin(Extensions.Extensions.DegToRad(m_dImgLabelRotationAngle)));

            // Text at angles from 90 to 180 or from -180 to -90 is turned by 180° so that it never
            // reads upside down. For example, 135 becomes -45. The background box keeps the
            // unflipped angle; being a rectangle, it looks the same either way.
            m_imgLabelDrawData = new BatchTextDrawItem(this, null, strTextImg, m_imgLabelCoords, GetLabelFontApproximation(), m_Configure.m_bImgLabelDynamicColor ? m_realLabelBackgroundColor : m_Configure.m_ImgLabelForeground, Alignment.Center, Alignment.Center, (m_dImgLabelRotationAngle <= 180 && m_dImgLabelRotationAngle >= 90) || (m_dImgLabelRotationAngle >= -180 && m_dImgLabelRotationAngle <= -90) ? m_dImgLabelRotationAngle - 180 : m_dImgLabelRotationAngle, ref strRet);

            // Padding so the background box is larger than the text.
            m_imgLabelSize.Width += 10;
            m_imgLabelSize.Height += 4;

            // A copy enlarged by 4 more, so the triangle base reaches slightly past the background
            // box.
            SizeFloat sizeTemp = m_imgLabelSize;
            sizeTemp.Width += 4;
            sizeTemp.Height += 4;

            // The box's local +X axis points outward along the label angle. Corners 0 and 3, at
            // local negative X, therefore form the side that faces back toward the tracked point.
            Vector2[] coordsVector = GetRotatedBoxCoords(sizeTemp, m_dImgLabelRotationAngle, m_imgLabelCoords);

            // Filled triangle from that side of the box to the unpushed label point, drawn in the
            // imaginary border colour.
            renderingEngine.MakeTriangleDrawData(ref m_realSmithBoxDrawData, new PointFloat[] { new PointFloat() { X = coordsVector[0].X, Y = coordsVector[0].Y }, new PointFloat() { X = coordsVector[3].X, Y = coordsVector[3].Y }, new PointFloat() { X = coords.X, Y = coords.Y } }, m_Configure.m_ImgBorderColor, true);

            renderingEngine.MakeArcSectorDrawData(labelPointTemp, 0, 2 * Math.PI, 0, 0, distance / 2, m_Configure.m_ImgLineStyle.ACol, m_Configure.m_ImgLineStyle.ACol, m_Configure.m_ImgLineStyle.m_dWidth, false, m_Configure.m_ImgLineStyle.m_enumPattern, m_Configure.m_ImgLineStyle.m_iPatternScale, ref pointsTemp, ref boundsTemp, ref m_imgSmithBoxDrawData);

            RectangleRD viewAreaf = viewChart.m_viewSmith.m_rectBounds;

            BatchTextDrawItem textSmallCircle = null;
            double angle2 = 0;
            PointFloat pointPolar = new PointFloat();

            // DrawSmall returns new ring data through its out parameter, so the ring built just
            // above is released first.
            m_imgSmithBoxDrawData.TryDispose();
            // Draws the inner ring for the computed real part with white Arial 12. The text item,
            // angle and polar point that DrawSmall also returns are not used here.
            theAxis.DrawSmall(realLabelValue.m_Real, AxisSmith.RingPosition.Inner, m_Configure.m_ImgLineStyle, new RenderingDefinitions.SharedFont(Fonts.Arial, 12), (ColorRD)Color.FromArgb(255, 255, 255, 255), viewAreaf, delta, out m_imgSmithBoxDrawData, out textSmallCircle, ref angle2, out pointPolar);
        }
        /// <summary>
        /// Searches every tracked series for the point closest to targetCoords and records it in
        /// m_trackingData. It fills the results table and draws the marker and hair cross, then
        /// always calls the Smith indicator hit test. The return value is the screen position of
        /// the nearest point, or NaN coordinates when no series found one.
        /// </summary>
        internal override PointFloat DataCursorLogic(IRenderingEngine renderingEngine, PointFloat targetCoords, bool bFindOnlyExacts)
        {
            if (this.m_trackingData == null)
            {
                this.m_trackingData = new TrackingDataSmith();
            }

            // Only series with cursor tracking enabled take part. The null test also drops null
            // entries in the series list.
            IList<IDataCursor<PointDouble3D>> cursorTrackDataList = new List<IDataCursor<PointDouble3D>>();
            List<PointLineSeriesSmith> list = viewChart.ViewSmith.PointLineSeries;
            // Tables are cleared on every pass, so only the series found in this pass appear in
            // the results.
            m_results.ResetTables();

            foreach (PointLineSeriesSmith series in list)
            {
                IDataCursor<PointDouble3D> testSeries = series;

                if (testSeries != null && series.m_bEnableCursorTracking)
                {
                    cursorTrackDataList.Add(testSeries);
                }
            }

            //results for Tracking Point
            float distanceMinimum = float.MaxValue;
            PointFloat nearestPoint = new PointFloat(float.NaN, float.NaN);
            // Cleared before the search, so when no point is found the indicator hit test sees no
            // series and frees its draw data.
            m_trackingData.trackingPointSerie = null;
            // Data value of the current nearest point. A later series at the same screen distance
            // joins the result only if its value matches this one.
            PointDouble3D performanceImprovData = new PointDouble3D(double.NaN, double.NaN, double.NaN); //improve performance if on same point
            // Series whose point is at the current minimum distance. Each of them gets a row in
            // the results table.
            List<IDataCursor<PointDouble3D>> cursorTrackDataList2 = new List<IDataCursor<PointDouble3D>>();
            cursorTrackDataList2.Clear();

            foreach (IDataCursor<PointDouble3D> series in cursorTrackDataList) //find points
            {
                PointDouble3D TrackCoordinates; // local result

                PointFloat dataCursorPosition;
                float distance;

                TrackCoordinates = series.GetNearestDataPoint(targetCoords, this, out dataCursorPosition, out distance);

                if (!dataCursorPosition.IsNaN)
                {
                    float pointIndex = float.NaN;
                    // [1] point found
                    distance = MathRoutines.distanceFromTwoPoints(dataCursorPosition, targetCoords);
                    if (distance <= distanceMinimum)
                    {
                        // On a tie, the series joins when its X and Y equal the stored value
                        // exactly. Otherwise it joins when both differences are below 1e-6,
                        // because log10 is under -6. For example, a difference of 1e-7 gives -7
                        // and the series is accepted.
                        if (distance == distanceMinimum)
                        {
                            if (TrackCoordinates.X == performanceImprovData.X && TrackCoordinates.Y == performanceImprovData.Y)
                            {
                                cursorTrackDataList2.Add(series);
                                distanceMinimum = distance;
                                nearestPoint = dataCursorPosition;
                                m_trackingData.coordinatesImg.X = TrackCoordinates.X;
                                m_trackingData.coordinatesImg.Y = TrackCoordinates.Y;
                                if (!float.IsNaN(pointIndex))
                                {
                                    m_trackingData.coordinatesImg.Z = pointIndex;
                                }
                                else
                                {
                                    m_trackingData.coordinatesImg.Z = -1;
                                }
                                m_trackingData.coordinatesImg.Tag = TrackCoordinates.Tag;
                                m_trackingData.trackingPointSerie = series as PointLineSeriesSmith;
                            }
                            else
                            {
                                double deltaX = TrackCoordinates.X - performanceImprovData.X;
                                double deltaY = TrackCoordinates.Y - performanceImprovData.Y;
                                if (deltaX < 0.0) deltaX = -deltaX;
                                if (deltaY < 0.0) deltaY = -deltaY;
                                // to log10:
                                deltaX = Math.Log10(deltaX);
                                deltaY = Math.Log10(deltaY);
                                if (deltaX < -6 && deltaY < -6)
                                {
                                    cursorTrackDataList2.Add(series);
                                    distanceMinimum = distance;
                                    nearestPoint = dataCursorPosition;
                                    m_trackingData.coordinatesImg.X = TrackCoordinates.X;
                                    m_trackingData.coordinatesImg.Y = TrackCoordinates.Y;
                                    if (!float.IsNaN(pointIndex))
                                    {
                                        m_trackingData.coordinatesImg.Z = pointIndex;
                                    }
                                    else
                                    {
                                        m_trackingData.coordinatesImg.Z = -1;
                                    }
                                    m_trackingData.coordinatesImg.Tag = TrackCoordinates.Tag;
                                    m_trackingData.trackingPointSerie = series as PointLineSeriesSmith;
                                }
                            }
                        }
                        else
                        {


                            cursorTrackDataList2.Clear();
                            nearestPoint = dataCursorPosition;
                            distanceMinimum = distance;
                            performanceImprovData = TrackCoordinates;
                            cursorTrackDataList2.Add(series);
                            m_trackingData.coordinatesImg.X = TrackCoordinates.X;
                            m_trackingData.coordinatesImg.Y = TrackCoordinates.Y;
                            if (!float.IsNaN(pointIndex))
                            {
                                m_trackingData.coordinatesImg.Z = pointIndex;
                            }
                            else
                            {
                                m_trackingData.coordinatesImg.Z = -1;
                            }
                            m_trackingData.coordinatesImg.Tag = TrackCoordinates.Tag;
                            m_trackingData.trackingPointSerie = series as PointLineSeriesSmith;
                        }
                    }
                }
            }

            // Results are written only for the series left in the tie list once all series have
            // been checked.
            foreach (IDataCursor<PointDouble3D> series in cursorTrackDataList2)
            {
                PointLineSeriesSmith start = series as PointLineSeriesSmith;
                if (start != null)
                    DataSetSeriesResultsSmith(start); //fill results
            }

            // Ok we have now checked all the points so we can draw them
            if (!float.IsNaN(nearestPoint.X))
            {
                if (m_bShowTrackingPoint)
                    DrawCursorMarker(renderingEngine, nearestPoint);

                HitTestHairCross(renderingEngine, nearestPoint);
            }

            HitTestForSmithAxisIndicator(renderingEngine, nearestPoint);

            return nearestPoint;
        }

        /// <summary>
        /// Writes the tracked real and imaginary values into the results table under the series
        /// title. It does nothing when the table is hidden or the series shows neither points nor
        /// line. Values use the default ToString format and are normalised with AbsToNorm when
        /// ShowAbsoluteValues is off.
        /// </summary>
        private void DataSetSeriesResultsSmith(PointLineSeriesSmith series)
        {
            if (series == null || m_bShowResultTable == false)
                return;

            List<string> strTestXvalue = new List<string>();
            string seriesName = series.Title.Text;
            if (series.PointsVisible || series.LineVisible)
            {
                strTestXvalue.Clear();

                if (viewChart.ViewSmith.m_Axis.ShowAbsoluteValues)
                {
                    strTestXvalue.Add(m_trackingData.coordinatesImg.X.ToString());
                    SetResultsTable(series, seriesName, STR_ResultsTableReal, strTestXvalue);

                    // The list is reused, so it is cleared before the imaginary value is added.
                    strTestXvalue.Clear();
                    strTestXvalue.Add(m_trackingData.coordinatesImg.Y.ToString());
                    SetResultsTable(series, seriesName, STR_ResultsTableImg, strTestXvalue);
                }
                else
                {
                    strTestXvalue.Add(viewChart.ViewSmith.m_Axis.AbsToNorm(m_trackingData.coordinatesImg.X).ToString());
                    SetResultsTable(series, seriesName, STR_ResultsTableReal, strTestXvalue);

                    strTestXvalue.Clear();
                    strTestXvalue.Add(viewChart.ViewSmith.m_Axis.AbsToNorm(m_trackingData.coordinatesImg.Y).ToString());
                    SetResultsTable(series, seriesName, STR_ResultsTableImg, strTestXvalue);
                }
            }
        }

        /// <summary>
        /// Euclidean distance between two screen points. For example, (0,0) and (3,4) give 5.
        /// </summary>
        internal double edistance(PointFloat A, PointFloat B)
        {

            double deltaX = Math.Abs(A.X - B.X);
            double deltaY = Math.Abs(A.Y - B.Y);

            return Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
        }



        /// <summary>
        /// Returns the four corners of a box centred on center and rotated by rotationAngle
        /// degrees. They come in local order top-left, top-right, bottom-right, bottom-left. The
        /// angle is negated because screen Y grows downward, which matches the angle measured in
        /// the hit test. For example, a 20×10 box at 0° centred at (100,50) gives (90,45),
        /// (110,45), (110,55) and (90,55).
        /// </summary>
        internal SharpDX.Vector2[] GetRotatedBoxCoords(SizeFloat boxsize, double rotationAngle, PointFloat center)
        {
            float width = boxsize.Width;
            float height = boxsize.Height;
            float angle = -(float)(Math.PI / 180 * rotationAngle);
            Vector2 screenCoordinates = new Vector2(center.X, center.Y);

            SharpDX.Vector2[] points = new SharpDX.Vector2[4];

            points[0].X = -width / 2f;
            points[0].Y = -height / 2f;

            points[1].X = width / 2f;
            points[1].Y = -height / 2f;

            points[2].X = width / 2f;
            points[2].Y = height / 2f;

            points[3].X = -width / 2f;
            points[3].Y = height / 2f;

            // Rotation first, then translation, so the corners turn around the box's own centre
            // before being moved to center.
            SharpDX.Matrix srcMatrix = (SharpDX.Matrix.RotationZ(angle) * SharpDX.Matrix.Translation(screenCoordinates.X, screenCoordinates.Y, 0));

            // Transforms the array in place and returns the same array.
            Vector2.TransformCoordinate(points, ref srcMatrix, points);
            return points;
        }

        /// <summary>
        /// Expects node to be a PointLineSeriesSmith, the only series type that DataCursorLogic
        /// adds to the results. The line colour comes from its line style.
        /// </summary>
        internal override ColorRD GetResultsTableLineColor(ChartNode node)
        {
            return ((node as PointLineSeriesSmith).m_lineStyle.ACol);
        }

        /// <summary>
        /// Expects a PointLineSeriesSmith as well. The text colour is the series title colour.
        /// </summary>
        internal override ColorRD GetResultsTableTextColor(ChartNode node)
        {
            return ((node as PointLineSeriesSmith).m_title.ACol);
        }

        /// <summary>
        /// Draws the base cursor and then the Smith indicator from the fields
        /// HitTestForSmithAxisIndicator built. Circles are drawn only when hair-cross lines are
        /// shown, and labels only when ShowLabels is set. Each part also depends on its own
        /// visibility flag in Configure.
        /// </summary>
        internal override void Draw_Override(IRenderingEngine renderingEngine)
        {
            base.Draw_Override(renderingEngine);

            if (m_bShowSmithAxisIndicator && m_trackingData != null && m_trackingData.trackingPointSerie != null && m_Configure != null)
            {

                ColorRD backgroundLabelRealColor;
                if (m_Configure.m_bRealLabelDynamicColor)
                {
                    // Dynamic background: the tracked series colour at alpha 100 of 255, so the
                    // chart stays visible through the label.
                    backgroundLabelRealColor = Color.FromArgb(100, m_realLabelBackgroundColor.R, m_realLabelBackgroundColor.G, m_realLabelBackgroundColor.B).ToRDColor();
                }
                else
                {
                    backgroundLabelRealColor = m_Configure.m_RealLabelBackground;
                }

                ColorRD backgroundLabelImgColor;
                if (m_Configure.m_bImgLabelDynamicColor)
                {
                    // The imaginary label also takes its dynamic colour from the colour computed
                    // for the real label.
                    backgroundLabelImgColor = Color.FromArgb(100, m_realLabelBackgroundColor.R, m_realLabelBackgroundColor.G, m_realLabelBackgroundColor.B).ToRDColor();
                }
                else
                {
                    backgroundLabelImgColor = m_Configure.m_ImgLabelBackground;
                }

                if (ShowHaircrossLines)
                {
                    if (m_Configure.m_bImgLineVisible)
                    {
                        // This field holds the ring that DrawSmall produced during the hit test.
                        renderingEngine.DrawWithDrawData(m_imgSmithBoxDrawData);
                    }
                    if (m_Configure.m_bRealLineVisible)
                    {
                        renderingEngine.DrawWithDrawData(m_realSmithLineDrawData);
                    }
                }
                if (ShowLabels)
                {
                    if (m_Configure.m_bRealLabelVisible)
                    {
                        // fill color and background
                        renderingEngine.DrawRotatedRectBordered(new PointFloat { X = 0.5F, Y = 0.5F }, m_deltaLabelCoords, m_realLabelSize, backgroundLabelRealColor, backgroundLabelRealColor, Direction.LeftTopToRightBottom, m_dRealLabelRotationAngle, BorderType.RightBottom, 2, m_Configure.m_RealBorderColor, m_Configure.m_RealBorderColor);
                        renderingEngine.DrawRotatedString(m_realLabelDrawData);
                    }
                    if (m_Configure.m_bImgLabelVisible)
                    {
                        // The box is anchored at its centre (0.5, 0.5) and rotated by the
                        // unflipped label angle. The triangle pointer drawn after it connects the
                        // box to the tracked point.
                        renderingEngine.DrawRotatedRectBordered(new PointFloat { X = 0.5F, Y = 0.5F }, m_imgLabelCoords, m_imgLabelSize, backgroundLabelImgColor, backgroundLabelImgColor, Direction.LeftTopToRightBottom, m_dImgLabelRotationAngle, BorderType.RightBottom, 2, m_Configure.m_ImgBorderColor, m_Configure.m_ImgBorderColor);
                        renderingEngine.DrawRotatedString(m_imgLabelDrawData);
                        renderingEngine.DrawWithDrawData(m_realSmithBoxDrawData);
                    }
                }
            }
        }

        // overrides
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="DataCursorSmith"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><value>true</value> to release both managed and unmanaged resources; <value>false</value> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The draw-data buffers are disposed only when disposing is true, but the fields are
            // cleared in both cases before the base class cleans up.
            if (disposing)
            {
                if (m_imgSmithBoxDrawData != null)
                {
                    m_imgSmithBoxDrawData.Dispose();
                }
                if (m_imgSmithTriangleDrawData != null)
                {
                    m_imgSmithTriangleDrawData.Dispose();
                }
                if (m_realSmithLineDrawData != null)
                {
                    m_realSmithLineDrawData.Dispose();
                }
                if (m_realSmithBoxDrawData != null)
                {
                    m_realSmithBoxDrawData.Dispose();
                }
            }

            this.m_imgSmithBoxDrawData = null;
            this.m_imgSmithTriangleDrawData = null;
            this.m_realSmithBoxDrawData = null;
            this.m_realSmithLineDrawData = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        /// <returns>Empty string.</returns>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Return tracked data coordinates: real value as X, imaginary value as Y.
        /// </summary>
        /// <returns>Tracked data coordinates.</returns>
        public PointDouble3D GetImgAndReal()
        {
            // Returns a new point with the tracked values from the last DataCursorLogic pass: real
            // part as X, imaginary part as Y, the point index or -1 as Z, and the tag.
            return new PointDouble3D(m_trackingData.coordinatesImg.X, m_trackingData.coordinatesImg.Y, m_trackingData.coordinatesImg.Z, m_trackingData.coordinatesImg.Tag);
        }

        /// <summary>
        /// toggle smith axis indicator visibility.
        /// </summary>
        [Description("Shows or hides the polar axis indicator.")]
        public bool ShowSmithAxisIndicator
        {
            get { return m_bShowSmithAxisIndicator; }
            set
            {
                // The change notification is raised only when SetValue returns true.
                if (ChartNode.SetValue(ref m_bShowSmithAxisIndicator, value))
                {
                    DoGlobalOnAttributeChanged(this, this, 0, "");
                }
            }
        }

        /// <summary>
        /// Configure properties of Smith datacursor.
        /// </summary>
        [Description("Polar configurations")]
        public ConfigureSmith Configure
        {
            get { return m_Configure; }
            set
            {
                // The value is not checked for null. A null Configure makes the hit test and
                // Draw_Override skip the indicator.
                m_Configure = value;
                DoGlobalOnAttributeChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Specify style of tracking point. If set to null then tracking point will be hidden
        /// </summary>
        [Description("Tracking point style.")]
        public new PointShapeStyle TrackingPointStyle
        {
            get { return m_trackingPointStyle; }
            set
            {
                // This property hides the inherited TrackingPointStyle. It stores the style
                // through SetTrackingPointStyle and then raises the change notification.
                SetTrackingPointStyle(value);
                DoGlobalOnAttributeChanged(this, this, 0, "");
            }
        }
    }
}
