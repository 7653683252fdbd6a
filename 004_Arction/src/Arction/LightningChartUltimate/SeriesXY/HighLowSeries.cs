/*
 * A chart series that keeps pairs of high and low Y values at each X, along with separate line and
 * point styles for the high and low edges. Points live in m_aPoints, which can be longer than the
 * valid count m_nPoints. All point data enters through the internal AddValues, which grows or
 * fills the array under m_lockDataPoints, updates the statistics and redraw flags, and raises
 * ChildPropertyChanged. The Points setter, and LoadFromCSV through it, replace the data by
 * resetting the count and calling AddValues. The style setters replace a null value with a freshly
 * created default and attach a non-null one to this series.
 */
namespace Arction.LightningChartUltimate.SeriesXY
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.IO;
    using System.Collections.Generic;

    using Arction.LightningChartUltimate.Axes;
    using Arction.LightningChartUltimate.Colors;
    using Arction.LightningChartUltimate.TypeConverters;
    using Arction.LightningChartUltimate.Views.ViewXY;
    using Arction.LightningChartUltimate.Shared;

    //! It holds the appearance and the data points of High low series.
    //! The data points in this class are stored in HighLowSeriesPoint structures.
    //!
    [Serializable]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Description("HighLow series.")]
    public class HighLowSeries :
    HighLowSeriesBase,
    ITrackable
    {

        //! Constructor.
        //!
        public HighLowSeries()
        {
            // Both constructors run the same setup, so a series built either way starts with the
            // same default styles and title.
            Construct();
        }

        public HighLowSeries(ViewXY owner, AxisX axisX, AxisY axisY) : base(owner, axisX, axisY)
        {
            Construct();
        }

        //-------------------------
        // METHODS
        //-------------------------

        protected override void Construct()
        {
            // The base setup runs first, and then the high/low line styles, point styles and title
            // are created on top of it.
            base.Construct();

            CreateLineStyleLow();
            CreateLineStyleHigh();
            CreatePointStyleHigh();
            CreatePointStyleLow();
            CreateTitle();
        }

        //! Creates title component.
        //!
        protected override void CreateTitle()
        {
            // The base title is created first and then given this series' defaults: no shadow,
            // right/top alignment, a 10 pt sans-serif font and black text.
            base.CreateTitle();
            m_title.m_shadow.m_style = TextShadowStyle.Off;
            m_title.m_strTitleText = "High Low";
            m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
            m_title.m_enumVertAlign = AlignmentVertical.Top;
            m_title.m_font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
            m_title.m_color = Color.Black;
        }


        //! Creates fill component for high points.
        //!
        protected virtual void CreatePointStyleHigh()
        {
            // High points default to rectangles and low points to triangles, so the two edges can
            // be told apart when both are shown.
            m_pointStyleHigh = new PointShapeStyle(this);
            m_pointStyleHigh.Shape = Shape.Rectangle;
        }

        //! Creates fill component for low points.
        //!
        protected virtual void CreatePointStyleLow()
        {
            m_pointStyleLow = new PointShapeStyle(this);
            m_pointStyleLow.Shape = Shape.Triangle;

        }

        //! Creates line style for low points.
        //!
        protected virtual void CreateLineStyleLow()
        {
            m_lineStyleLow = new LineStyle(this);

            // The low edge defaults to a 2-pixel red anti-aliased line; SetLineStyleLow also calls
            // this method when it is given null.
            m_lineStyleLow.m_fWidth = 2f;
            m_lineStyleLow.m_enumAntiAliasing = LineAntialias.Normal;
            m_lineStyleLow.m_color = Color.Red;

        }

        //! Creates line style for high points.
        //!
        private void CreateLineStyleHigh()
        {
            // The high edge reuses the base series' single line style (m_lineStyle), which is why
            // LineStyleHigh and the read-only LineStyle return the same object.
            base.CreateLineStyle();
        }

        /// <summary>
        /// LineStyle is read-only and hidden from property browsers here; the high edge is edited
        /// through LineStyleHigh instead.
        /// </summary>
        [Browsable(false)]
        public override LineStyle LineStyle
        {
            get
            {
                return m_lineStyle;
            }
        }

        //!  Destructor.
        //! 
        ~HighLowSeries()
        {
            // The finalizer calls Dispose, so any cleanup in the base Dispose runs even when user
            // code never disposes the series.
            Dispose();
        }

        //!  Dispose managed and unmanaged resources of this instance.
        //! 
        public override void Dispose()
        {
            base.Dispose();
        }

        #region IPointStyle
        /// <summary>
        /// PointStyle returns the base m_pointStyle, which is not either of the high or low point
        /// styles that this series creates.
        /// </summary>
        [Browsable(false)]
        public override PointShapeStyle PointStyle
        {
            get
            {
                return m_pointStyle;
            }
        }
        #endregion



        //!  Whether the points are visible.
        //! 
        [Browsable(false)]
        public override bool PointsVisible
        {
            // PointsVisible reads the base flag, while the visibility of the high and low points
            // is controlled separately by PointsVisibleHigh and PointsVisibleLow.
            get
            {
                return m_bPointsVisible;
            }
        }

        //!  Whether the line is visible.
        //!
        [Browsable(false)]
        public override bool LineVisible
        {
            // This reads the same m_bLineVisible field that LineVisibleHigh sets.
            get
            {
                return m_bLineVisible;
            }
        }



		/// <summary>
		/// A non-null fill is attached to this series through SetSubNodeOwners; a null fill is not
		/// stored as is but is replaced by calling CreateReversedFill.
		/// </summary>
		private void SetReverseFill(Arction.LightningChartUltimate.Fill fill)
		{
			this.m_fillReverse = fill;
			if (null != this.m_fillReverse)
			{
				this.m_fillReverse.SetSubNodeOwners(this);
			}
			else
			{
				CreateReversedFill();
			}
		}



        /// <summary>
        /// A null style is replaced by the default from CreateLineStyleHigh, so after LineStyleHigh
        /// = null the getter returns a fresh default rather than null.
        /// </summary>
        private void SetLineStyleHigh(LineStyle lineStyle)
        {
            m_lineStyle = lineStyle;
            if (null != m_lineStyle)
            {

                m_lineStyle.SetSubNodeOwners(this);
            }
            else
            {
                CreateLineStyleHigh();
            }
        }





        /// <summary>
        /// A null style is replaced by a new 2-pixel red default, so LineStyleLow never reads back
        /// as null after this runs.
        /// </summary>
        private void SetLineStyleLow(LineStyle lineStyle)
        {
            m_lineStyleLow = lineStyle;
            if (null != m_lineStyleLow)
            {

                m_lineStyleLow.SetSubNodeOwners(this);
            }
            else
            {
                CreateLineStyleLow();
            }
        }

        /// <summary>
        /// A non-null point style is attached to this series, and null is replaced by a new
        /// triangle style.
        /// </summary>
        private void SetPointStyleLow(PointShapeStyle pointStyle)
        {
            m_pointStyleLow = pointStyle;
            if (null != m_pointStyleLow)
            {

                m_pointStyleLow.SetSubNodeOwners(this);
            }
            else
            {
                CreatePointStyleLow();
            }
        }

        /// <summary>
        /// A non-null point style is attached to this series, and null is replaced by a new
        /// rectangle style.
        /// </summary>
        private void SetPointStyleHigh(PointShapeStyle pointStyle)
        {
            m_pointStyleHigh = pointStyle;
            if (null != m_pointStyleHigh)
            {

                m_pointStyleHigh.SetSubNodeOwners(this);
            }
            else
            {
                CreatePointStyleHigh();
            }
        }


        #region IClearable

        //! Removes all data points from the series.
        //!
        public override void Clear()
        {
            base.Clear();
        }
        #endregion

        //! Get existing data point.
        //!
        //! Parameters:
        //!     index - Index to the points array.
        //!     point - The data point, if point not found, the point has default values.
        //!
        //! Returns:
        //!     True, if point is founded from specified index, otherwise False.
        //!
        //!
        public bool GetPoint(int index, out HighLowSeriesPoint point)
        {
            // The out value is first set to a default point, so callers get zeros whenever the
            // method returns false.
            point = new HighLowSeriesPoint();
            // Valid indices are 0 to m_nPoints - 1, not the array length, because the slots beyond
            // m_nPoints are spare capacity left by growth.
            if (index >= 0 && index < m_nPoints)
            {
                point.X = m_aPoints[index].X;
                point.YHigh = m_aPoints[index].YHigh;
                point.YLow = m_aPoints[index].YLow;
                return true;
            }
            return false;
        }

        //! Adds high low data points.
        //!
        //! Returns:
        //!     Number of data points in the series after addition operation.
        public int AddValues(HighLowSeriesPoint[] values)
        {
            // Null or empty input is ignored, and the current count is returned unchanged.
            if (values == null || values.Length == 0) return m_nPoints;
            AddValues(values, true);
            return m_nPoints;
        }

        internal void AddValues(HighLowSeriesPoint[] values, bool allowResize)
        {
            // With allowResize false, an empty array is not skipped, so the Points setter can
            // clear the series and still refresh the statistics, flags and notification.
            if (values == null || (values.Length == 0 && allowResize)) return;

            bool lockTaken = false;
            try
            {
                // The lock is taken through the lockTaken flag, so the finally block releases it
                // only if Enter actually acquired it.
                Monitor.Enter(m_lockDataPoints, ref lockTaken);

                int count;
                // Without resize, the caller must have already sized m_aPoints to hold the new
                // values, as the Points setter does.
                if (allowResize)
                {
                    if (m_nPoints + values.Length > m_aPoints.Length)
                    {
                        // Growth is to 1.5 times the needed size, with integer division. For
                        // example, 10 stored points plus 6 new ones gives 6 * 16 / 4 = 24 slots,
                        // which leaves room for later appends without reallocating each time.
                        count = 6 * (m_nPoints + values.Length) / 4;
                        HighLowSeriesPoint[] newArray = null;
                        try
                        {
                            newArray = new HighLowSeriesPoint[count];
                        }
                        catch (OutOfMemoryException)
                        {
                            // After a failed allocation, one forced collection and a retry are
                            // attempted; a second failure is reported to the view owner as a
                            // memory allocation error.
                            System.GC.Collect();
                            try
                            {
                                newArray = new HighLowSeriesPoint[count];
                            }
                            catch (OutOfMemoryException oomEX)
                            {
                                m_viewOwner.ReceivedErrorFromRuntimeDraw(ErrorType.MemoryAllocationError, this, values.GetType().ToString(), oomEX.StackTrace, false);
                            }
                        }
                        // Only the m_nPoints valid entries are copied into the new array.
                        Array.Copy(m_aPoints, newArray, m_nPoints);
                        m_aPoints = newArray;
                    }
                }
                // New values are appended after the existing points.
                Array.Copy(values, 0, m_aPoints, m_nPoints, values.Length);
                m_nPoints += values.Length;
                m_stat.PointCount = m_nPoints;

                if (m_nPoints > 0)
                {
                    // The X range is taken from the first and last stored points, so it matches
                    // the data only when the points are in ascending X order.
                    m_stat.XMin = m_aPoints[0].X;
                    m_stat.XMax = m_aPoints[m_nPoints - 1].X;
                }

                bool sweeping = false;
                if (m_viewOwner != null && m_axisX != null)
                {
                    // Sweeping holds only when the X axis is in sweeping scroll mode and its
                    // scroll position is past the axis maximum.
                    sweeping = m_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && m_axisX.m_dScrollPos > m_axisX.m_dMaximum;
                }

                // While sweeping, the first change flag is left false; the second is always set,
                // as is the transform flag.
                m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !sweeping;
                m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

                HasPointsChangedSinceLastTransform = true;

            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_lockDataPoints);
            }

            // The change notification is raised after the lock is released, so listeners do not
            // run while m_lockDataPoints is held.
            ChildPropertyChanged(this, this, 0u, "");
        }

        //! Load points from CSV file to the series.
        //!
        //! Parameters:
        //!     fileName - CSV file name.
        //!     separator - Field separator for CSV file.
        //!
        //! Returns:
        //!     True, on success, false otherwise.
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file returns false and leaves the current points as they are.
            if (!File.Exists(fileName))
            {
                return false;
            }

            bool readOk = true;
            List<HighLowSeriesPoint> pointList = new List<HighLowSeriesPoint>();
            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    char cFieldSeparator, cDecimalSeparator;
                    ChartTools.GetSeparatorChars(separator, out cFieldSeparator, out cDecimalSeparator);

                    // The first line is treated as a header and skipped; a file with no lines or
                    // only a header loads as zero points and so clears the series.
                    string headerLine = sr.ReadLine();

                    string line = sr.ReadLine();

                    while (line != null)
                    {
                        string[] s = line.Split(new char[] { cFieldSeparator });
                        // Each data line must split into exactly X, YHigh and YLow. A blank line
                        // or a fourth field stops the read with false, and nothing already parsed
                        // is applied.
                        if (s.Length != 3)
                        {
                            readOk = false;
                            break;
                        }
                        HighLowSeriesPoint p = new HighLowSeriesPoint();
                        p.X = ChartTools.ToDouble(s[0]);
                        p.YHigh = ChartTools.ToDouble(s[1]);
                        p.YLow = ChartTools.ToDouble(s[2]);
                        pointList.Add(p);

                        line = sr.ReadLine();
                    }
                }
            }
            catch
            {
                // Any exception while reading or parsing is turned into a false result, and the
                // series keeps its previous points.
                readOk = false;
            }

            if (readOk)
            {
                // On success, all existing points are replaced through the Points setter rather
                // than appended to.
                Points = pointList.ToArray();
            }
            return readOk;
        }

        //! Save points to CSV file.
        //!
        //! Parameters:
        //!     fileName - CSV file name.
        //!     separator - Field separator for CSV file.
        //!
        //! Returns:
        //!     True, on success, false otherwise.
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            bool saveOk = false;

            // Any existing file is deleted first, so the output never keeps old content; unlike
            // LoadFromCSV, IO exceptions here are not caught and reach the caller.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            using (StreamWriter sw = File.CreateText(fileName))
            {
                // When m_aPoints is null, the file is created empty with no header, and the method
                // still returns true.
                if (m_aPoints != null)
                {
                    HighLowSeriesPoint p;
                    char cFieldSeparator, cDecimalSeparator;
                    ChartTools.GetSeparatorChars(separator, out cFieldSeparator, out cDecimalSeparator);
                    // The header row uses the same field separator as the data, so LoadFromCSV can
                    // skip it and read the file back.
                    sw.WriteLine("X" + cFieldSeparator + "YHigh" + cFieldSeparator + "YLow");
                    // Only the first m_nPoints entries are written, not the spare capacity at the
                    // end of the array.
                    for (int i = 0; i < m_nPoints; i++)
                    {
                        p = m_aPoints[i];
                        // Each value is formatted with the decimal separator that matches the
                        // chosen field separator, so a decimal comma does not collide with the
                        // field separator.
                        string sLine = String.Format("{0}" + cFieldSeparator + "{1}" + cFieldSeparator + "{2}",
                                ChartTools.ToString(p.X, cDecimalSeparator),
                                ChartTools.ToString(p.YHigh, cDecimalSeparator),
                                ChartTools.ToString(p.YLow, cDecimalSeparator));
                        sw.WriteLine(sLine);
                    }
                }
                saveOk = true;
            }
            return saveOk;
        }


        #region Properties

        //! Reverse fill.
        //!
        [Description("Reverse fill.")]
        public Fill ReverseFill
        {
            get
            {
                return m_fillReverse;
            }
            set
            {
                SetReverseFill(value);
                // Every style and visibility setter signals a change with code 32u, while
                // AddValues uses 0u.
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        //! Line style for high edge.
        //!
        [Description("Line style for high edge.")]
        public LineStyle LineStyleHigh
        {
            get
            {
                return m_lineStyle;
            }
            set
            {
                SetLineStyleHigh(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        //! Line style for low edge.
        //!
        [Description("Line style for low edge.")]
        public LineStyle LineStyleLow
        {
            get
            {
                return m_lineStyleLow;
            }
            set
            {
                SetLineStyleLow(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }


        //! Point style low.
        //!
        [Description("Point style low.")]
        public PointShapeStyle PointStyleLow
        {
            get
            {
                return m_pointStyleLow;
            }
            set
            {
                SetPointStyleLow(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        //! Point style high.
        //!
        [Description("Point style high.")]
        public PointShapeStyle PointStyleHigh
        {
            get
            {
                return m_pointStyleHigh;
            }
            set
            {
                SetPointStyleHigh(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        //! High line visible.
        //!
        [Description("High line visible.")]
        [DefaultValue(true)]
        public bool LineVisibleHigh
        {
            get
            {
                return m_bLineVisible;
            }
            set
            {
                // This writes the base m_bLineVisible field, so it also changes what LineVisible
                // returns.
                m_bLineVisible = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        //! Low line visible.
        //!
        [Description("Low line visible.")]
        [DefaultValue(true)]
        public bool LineVisibleLow
        {
            get
            {
                return m_bLineVisibleLow;
            }
            set
            {
                m_bLineVisibleLow = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }


        //! Low points visible.
        //!
        [DefaultValue(false)]
        [Description("Low points visible.")]
        public bool PointsVisibleLow
        {
            get
            {
                return m_bPointsVisibleLow;
            }
            set
            {
                m_bPointsVisibleLow = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        //! High points visible.
        //!
        [DefaultValue(false)]
        [Description("High points visible.")]
        public bool PointsVisibleHigh
        {
            get
            {
                return m_bPointsVisibleHigh;
            }
            set
            {
                m_bPointsVisibleHigh = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }



        /// <summary>
        /// The getter returns the internal array itself, which after AddValues growth can be longer
        /// than the point count; only the first m_nPoints entries are valid.
        /// </summary>
        [Description("Points array")]
        public HighLowSeriesPoint[] Points
        {
            get
            {
                return m_aPoints;
            }
            set
            {
                if (value != null)
                {
                    // The new array is sized exactly to the input, which lets AddValues copy into
                    // it without resizing.
                    m_aPoints = new HighLowSeriesPoint[value.Length];

                }
                else
                {
                    m_aPoints = new HighLowSeriesPoint[0];
                }

                // The count is reset before the copy, so the new values replace the old points
                // rather than being added after them.
                m_nPoints = 0;
                // Null is treated as an empty array, so Points = null clears the series and still
                // triggers the redraw flags.
                AddValues(value ?? new HighLowSeriesPoint[0], false);

                ChildPropertyChanged(this, this, 32u, "");

            }
        }
        #endregion
    }
}
