/*
 * Tracks one chart label for automatic placement: the text item it draws, the X and Y axes of the
 * series it belongs to, its current position in axis values and a list of candidate positions.
 * Axis values become screen coordinates through the X axis's ValueToCoord and the Y axis's FRC,
 * both for single points and for label rectangles. Intersects compares two labels by centering
 * each title's drawn size on its current position and testing the two rectangles for overlap.
 * UpdateAxisFromChartLabel must have found axes before any coordinate method runs, and
 * ResetPosition clears the candidates and moves the current position to the origin.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Arction.RenderingDefinitions;
using Arction.Wpf.BindableCharting.TypeConverters;
using Arction.Wpf.BindableCharting.Titles;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.SeriesXY;

// Suppress warnings for obsolete code that is still there for version compatibility
#pragma warning disable 612, 618

namespace Arction.Wpf.BindableCharting
{
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Automatically positioned label item.")]
    class LabelItemPosCancel
            {

                #region Members

                /// <summary>
                /// The label whose m_objectRelated decides both which axes convert its positions
                /// and which title size is used in overlap tests.
                /// </summary>
                [NonSerialized]
                internal BatchTextDrawItem m_chartLabel = null;

                internal int m_indexFirst = 0;

                /// <summary>
                /// Candidate positions in axis values, read by GetLabelXYLocation(int); null until
                /// filled and set back to null by ResetPosition.
                /// </summary>
                internal PointDouble2D[] m_cancelPoints = null;
                /// <summary>
                /// Current position in axis values, not pixels; it starts as a NaN pair and
                /// ResetPosition sets it to (0, 0).
                /// </summary>
                internal PointDouble2D m_labelPositionCurrent = new PointDouble2D(Double.NaN, Double.NaN);


                internal PointDouble2D m_labelPosition = new PointDouble2D(Double.NaN, Double.NaN);
                /// <summary>
                /// The only field that ResetPosition clears while holding the lock on this
                /// instance.
                /// </summary>
                [NonSerialized]
                internal Arction.RenderingDefinitions.PointFloat[] m_labelPointsCoordinates = null;
                internal int m_labelPointsCount = 0;
                internal AxisX m_labelAxisX = null;
                internal AxisY m_labelAxisY = null;
                Views.ViewXY.ViewXY m_view = null;
                #endregion

                #region Constructor

                /// <summary>
                /// chartLabel must not be null, because the axis lookup reads its m_objectRelated
                /// straight away.
                /// </summary>
                public LabelItemPosCancel(BatchTextDrawItem chartLabel)
                {
                    m_chartLabel = chartLabel;
                    UpdateAxisFromChartLabel();
                }
                #endregion

                #region Update Axis Pointers

                internal void UpdateAxisFromChartLabel()
                {
                    // Only a label related to a SeriesBaseXY gets axes; for anything else both
                    // axes become null, and Intersects and GetLabelXYLocation would then throw a
                    // NullReferenceException when they dereference them.
                    if (m_chartLabel.m_objectRelated is SeriesBaseXY)

                    {
                        SeriesBaseXY activeSeries = (m_chartLabel.m_objectRelated as SeriesBaseXY);

                        m_labelAxisX = activeSeries.m_axisX;
                        m_labelAxisY = activeSeries.m_axisY;
                        // m_view is taken from the X axis only when that axis exists; the else
                        // branch leaves m_view as it was.
                        if (m_labelAxisX != null)
                            m_view = m_labelAxisX.m_view;
                    }
                    else
                    {
                        m_labelAxisX = null;
                        m_labelAxisY = null;

                    }
                }
                #endregion

                internal bool Intersects(LabelItemPosCancel anotherLabel)
                {

                    // The title comes from the first of five related types that matches; any other
                    // related object leaves the title null.
                    Titles.TitleBase title1 = null;
                    Titles.TitleBase title2 = null;
                    //Point
                    if (this.m_chartLabel.m_objectRelated is PointLineSeriesBase)
                    {
                        title1 = (this.m_chartLabel.m_objectRelated as PointLineSeriesBase).m_title;
                    }
                    //Bar Series
                    else if (this.m_chartLabel.m_objectRelated is BarSeries)
                    {
                        title1 = (this.m_chartLabel.m_objectRelated as BarSeries).m_title;
                    }
                    //PolygonSeries
                    else if (this.m_chartLabel.m_objectRelated is PolygonSeries)
                    {
                        title1 = (this.m_chartLabel.m_objectRelated as PolygonSeries).m_title;

                    }
                    //Constant Line
                    else if (this.m_chartLabel.m_objectRelated is ConstantLine)
                    {
                        title1 = (this.m_chartLabel.m_objectRelated as ConstantLine).m_title;

                    }
                    //Band
                    else if (this.m_chartLabel.m_objectRelated is Band)
                    {
                        title1 = (this.m_chartLabel.m_objectRelated as Band).m_title;

                    }
                    //Anotherlabel
                    //Point
                    if (anotherLabel.m_chartLabel.m_objectRelated is PointLineSeriesBase)
                    {
                        title2 = (anotherLabel.m_chartLabel.m_objectRelated as PointLineSeriesBase).m_title;
                    }
                    //Bar Series
                    else if (anotherLabel.m_chartLabel.m_objectRelated is BarSeries)
                    {
                        title2 = (anotherLabel.m_chartLabel.m_objectRelated as BarSeries).m_title;
                    }
                    //PolygonSeries
                    else if (anotherLabel.m_chartLabel.m_objectRelated is PolygonSeries)
                    {
                        title2 = (anotherLabel.m_chartLabel.m_objectRelated as PolygonSeries).m_title;
                    }
                    //Constant Line
                    else if (anotherLabel.m_chartLabel.m_objectRelated is ConstantLine)
                    {
                        title2 = (anotherLabel.m_chartLabel.m_objectRelated as ConstantLine).m_title;

                    }
                    //Band
                    else if (anotherLabel.m_chartLabel.m_objectRelated is Band)
                    {
                        title2 = (anotherLabel.m_chartLabel.m_objectRelated as Band).m_title;

                    }
                    // When either label's related object is not one of those five types, the pair
                    // is treated as not overlapping and no coordinates are computed.
                    if (title2 == null || title1 == null)
                    {
                        return false;
                    }

                    PointFloat L1LocationCoordinate = new PointFloat();

                    // Both labels need their axes set, since the X value goes through ValueToCoord
                    // and the Y value through FRC.
                    L1LocationCoordinate.X = m_labelAxisX.ValueToCoord(m_labelPositionCurrent.X, true);
                    L1LocationCoordinate.Y = m_labelAxisY.FRC(m_labelPositionCurrent.Y);

                    // The rectangle is centered on the label point; Width / 2 and Height / 2 are
                    // integer divisions and the cast truncates. Example: point (100.7, 50.2) with
                    // a 41x20 title gives 100.7 - 20 = 80.7 and 50.2 - 10 = 40.2, so the rectangle
                    // is (80, 40, 41, 20).
                    System.Drawing.Rectangle rectLabel1 =
                        new System.Drawing.Rectangle(
                            (int)(L1LocationCoordinate.X - title1.m_rectDraw.Width / 2),
                            (int)(L1LocationCoordinate.Y - title1.m_rectDraw.Height / 2),
                            title1.m_rectDraw.Width,
                            title1.m_rectDraw.Height);

                    PointFloat L2LocationCoordinate = new PointFloat();


                    // The other label is converted with its own axes, so two labels on different
                    // axes are still compared in the same screen space.
                    L2LocationCoordinate.X = anotherLabel.m_labelAxisX.ValueToCoord(anotherLabel.m_labelPositionCurrent.X, true);
                    L2LocationCoordinate.Y = anotherLabel.m_labelAxisY.FRC(anotherLabel.m_labelPositionCurrent.Y);

                    System.Drawing.Rectangle rectLabel2 =
                        new System.Drawing.Rectangle(
                            (int)(L2LocationCoordinate.X - title2.m_rectDraw.Width / 2),
                            (int)(L2LocationCoordinate.Y - title2.m_rectDraw.Height / 2),
                            title2.m_rectDraw.Width,
                            title2.m_rectDraw.Height);


                    // Rectangle.IntersectsWith uses strict comparisons, so two labels that only
                    // share an edge do not count as intersecting.
                    return rectLabel1.IntersectsWith(rectLabel2);
                }



                /// <summary>
                /// Clears the candidate list and the first-candidate index and moves the current
                /// position to the axis origin rather than back to NaN.
                /// </summary>
                internal void ResetPosition()
                {
                    lock (this)
                    {
                        m_labelPointsCoordinates = null;
                    }
                    m_cancelPoints = null;
                    m_labelPositionCurrent = new PointDouble2D(0, 0);
                    m_indexFirst = 0;
                }

                /// <summary>
                /// Converts the current position, not m_labelPosition, to screen coordinates.
                /// </summary>
                internal Arction.RenderingDefinitions.PointFloat GetLabelXYLocation()
                {
                    return new Arction.RenderingDefinitions.PointFloat(m_labelAxisX.ValueToCoord(m_labelPositionCurrent.X, true), m_labelAxisY.FRC(m_labelPositionCurrent.Y));
                }

                internal Arction.RenderingDefinitions.PointFloat GetLabelXYLocation(int i)
                {
                    // With no candidates, float.MaxValue is returned for both coordinates instead
                    // of throwing.
                    if (m_cancelPoints == null)
                        return new Arction.RenderingDefinitions.PointFloat(float.MaxValue, float.MaxValue);

                    // i must be a valid index into m_cancelPoints, otherwise an
                    // IndexOutOfRangeException is thrown.
                    return new Arction.RenderingDefinitions.PointFloat(m_labelAxisX.ValueToCoord(m_cancelPoints[i].X, true), m_labelAxisY.FRC(m_cancelPoints[i].Y));
                }


            }
}
