/*
 * Stores the points of an XY line series, either plain X/Y points or points with error extents,
 * and turns them into pixel positions for drawing. Data arrives through Points, PointsWithErrors,
 * AddPoints or a CSV file. With the point count limit on, storage becomes a fixed-size ring whose
 * oldest slot is m_iIndexOfFirstPointInArray, and ApplyPointCountLimit rebuilds the arrays
 * whenever the limit or its switch changes. FRB, GRB and IRB map stored values to screen
 * coordinates from the axes' ranges and widen the running extremes in m_stat. Without a limit,
 * their per-pass markers (GFB/HFB, IFB/JFB, KFB/LFB) remember how far they got, so later passes
 * handle only newer points. Setting, adding, clearing and limiting points run under
 * m_lockDataPoints, and GRB hands large point sets to ProcessPointsInThreads, which splits the
 * work over several workers and merges their statistics.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Threading;
using SharpDX;

namespace Arction.LightningChartUltimate.SeriesXY
{
    /// <summary>
    /// Freeform point-line series.
    /// </summary>
    [Serializable]
    [Description("Freeform point-line series")]
    public class FreeformPointLineSeries : PointLineSeriesBase
    {
        /// <summary>
        /// Carries one worker's share of a threaded pass: axis geometry and scale settings copied
        /// once in ProcessPointsInThreads, the slice to process, where to write it, the output
        /// array shared by all tasks and a private statistics record. Each task writes only
        /// Points[TargetIndex .. TargetIndex + Count - 1], so no two tasks share an output slot.
        /// The Stat record is read by the waiting caller only after the task has signalled or its
        /// thread has ended.
        /// </summary>
        internal class PointProcessingTask
        {
            /// <summary>
            /// Left edge in pixels; unreversed X positions are measured rightward from here.
            /// </summary>
            internal float SegLeft;
            /// <summary>
            /// Graph width minus the right margin; reversed X positions are measured leftward from
            /// here.
            /// </summary>
            internal float Right;
            internal float SegTop;
            internal float SegHeight;
            internal double DataXMin;
            internal bool LogScaleY;
            internal bool LogScaleX;
            internal double LogBase;
            /// <summary>
            /// JUB values of the visible X minimum and maximum, used as the ends of the X span when
            /// LogScaleX is set.
            /// </summary>
            internal double LogXMin;
            internal double LogXMax;
            /// <summary>
            /// Graph width minus both margins; a logarithmic X mapping spreads points across Width
            /// - 1 pixels.
            /// </summary>
            internal double Width;
            /// <summary>
            /// Pixels per Y unit for a linear Y axis, (SegHeight - 1) / (YMax - YMin), or 1 when
            /// the Y range is zero.
            /// </summary>
            internal double RatioY;
            /// <summary>
            /// Pixels per X unit for a linear X axis, (graph width - 1 - left - right) / X range,
            /// or 1 when the X range is zero.
            /// </summary>
            internal double RatioX;
            internal bool XReversed;
            internal bool YReversed;

            internal double YMin;
            internal double YMax;
            /// <summary>
            /// Number of points in this task's slice; it can be 0, and the task then writes
            /// nothing.
            /// </summary>
            internal int Count;
            /// <summary>
            /// Position in the stored data where the slice begins: the pass start plus the slice
            /// offset. The task wraps it with modulo the point count, so the value may exceed the
            /// count.
            /// </summary>
            internal int StartIndex;
            /// <summary>
            /// First slot this task fills in Points: the sum of the counts of all tasks created
            /// before it.
            /// </summary>
            internal int TargetIndex;
            /// <summary>
            /// One output array shared by every task of the pass; slices do not overlap, so no lock
            /// guards it.
            /// </summary>
            internal PointFloat[] Points;
            /// <summary>
            /// Per-task extremes; they start as empty sentinels and are merged into m_stat by the
            /// caller after the wait.
            /// </summary>
            internal LineSeriesStat Stat;
        }


		#region defines

		protected const int ciPointInitialSize = 0;

		#endregion

		#region variables
		#region locals

        /// <summary>
        /// Storage for plain X/Y points. Without a limit it is a growing buffer whose capacity can
        /// exceed m_iDataPointCount. With the limit on it is a ring of PointCountLimit slots whose
        /// oldest entry sits at m_iIndexOfFirstPointInArray. SetPointsType sets it to null while
        /// PointsType is ErrorPoints.
        /// </summary>
        internal SeriesPoint[] m_aPoints = new SeriesPoint[0];
        /// <summary>
        /// Chooses which of the two arrays holds the data; almost every method branches on it.
        /// </summary>
        internal PointsType m_pointsType;
        /// <summary>
        /// Storage for error points, laid out the same way as m_aPoints; SetPointsType sets it to
        /// null while PointsType is Points.
        /// </summary>
        internal SeriesErrorPoint[] m_aPointsWithErrors;
        internal Arction.LightningChartUltimate.Views.ViewXY.ErrorBarSettings m_errorBarSettings;

        //this limits point count to drawn.
        internal bool m_bPointCountLimitEnabled;
        /// <summary>
        /// Ring size used when limiting is on; the PointCountLimit setter raises values below 1 to
        /// 1.
        /// </summary>
        internal int m_iPointCountLimit = 100;

        /// <summary>
        /// Slot of the oldest point. It stays 0 without a limit, and AddPoints advances it as a
        /// full ring overwrites its oldest entries.
        /// </summary>
        internal int m_iIndexOfFirstPointInArray;



        [NonSerialized]
        internal int EFB;
        [NonSerialized]
        internal int FFB;
        /// <summary>
        /// FRB uses GFB as the first index of a primary pass (enumRepTag 0) without the limit, and
        /// afterwards leaves it at count - 1.
        /// </summary>
        [NonSerialized]
        internal int GFB; //marks the 'the point source array' progress for the next iteration. This is to save already done iterations. 
        /// <summary>
        /// HFB plays the part of GFB in FRB for passes whose enumRepTag is not 0.
        /// </summary>
        [NonSerialized]
        internal int HFB; //marks the 'the point source array' progress for the next iteration. This is to save already done iterations. Secondary color
        /// <summary>
        /// GRB and ProcessPointsInThreads take IFB as the start of a primary pass and afterwards
        /// set it to the point count, so a later pass covers only points added since. JFB does the
        /// same for other passes.
        /// </summary>
        [NonSerialized]
        internal int IFB;
        [NonSerialized]
        internal int JFB;
        /// <summary>
        /// KFB and LFB are IRB's start markers for primary and other passes, set to the point count
        /// after each pass.
        /// </summary>
        [NonSerialized]
        internal int KFB;
        [NonSerialized]
        internal int LFB;
        /// <summary>
        /// IRB clears MFB and OFB for primary passes under the point limit, and NFB and PFB for
        /// other passes. Clear and CQB empty all four, and OnDeserialized recreates any that come
        /// back null.
        /// </summary>
        [NonSerialized]
        internal List<Arction.LightningChartUltimate.AxesThread.U> MFB = new List<Arction.LightningChartUltimate.AxesThread.U>();
        [NonSerialized]
        internal List<Arction.LightningChartUltimate.AxesThread.U> NFB = new List<Arction.LightningChartUltimate.AxesThread.U>();
        [NonSerialized]
        internal List<Arction.LightningChartUltimate.AxesThread.U> OFB = new List<Arction.LightningChartUltimate.AxesThread.U>();
        [NonSerialized]
        internal List<Arction.LightningChartUltimate.AxesThread.U> PFB = new List<Arction.LightningChartUltimate.AxesThread.U>();




        [NonSerialized]
        internal int QFB;

        [NonSerialized]
        internal int RFB;

        /// <summary>
        /// Statistics records of the tasks from the most recent threaded pass, one per task,
        /// refilled on every call of ProcessPointsInThreads.
        /// </summary>
        [NonSerialized]
        private LineSeriesStat[] m_aThreadStats;



        /// <summary>
        /// Recomputed from m_lineStyle by LWC.
        /// </summary>
        [NonSerialized]
        internal Arction.LightningChartUltimate.AxesThread.MH TFB = new Arction.LightningChartUltimate.AxesThread.MH();
        #endregion

		#endregion


		/// <summary>
		/// Builds the series without an owner or axes; FRB, GRB and IRB return null until m_owner,
		/// m_axisXBottom and m_axisYLeft are all set.
		/// </summary>
		public FreeformPointLineSeries()
		{
			Construct();
		}



        /// <summary>
        /// Stores the given axes as the series' X and Y axes, attaches the owning view, then runs
        /// Construct, so error bar settings exist from the start.
        /// </summary>
        public FreeformPointLineSeries(Arction.LightningChartUltimate.Views.ViewXY.ViewXY owner, Arction.LightningChartUltimate.Axes.AxisX axisX, Arction.LightningChartUltimate.Axes.AxisY axisY)
            : base(owner)
        {
            m_axisYLeft = axisY;
            m_axisXBottom = axisX;
            AssignMainView(owner);
            Construct();
        }

        /// <summary>
        /// Releases LDB when the series is collected, if it is still set.
        /// </summary>
        ~FreeformPointLineSeries()
        {
            if (LDB != null)
            {
                LDB.Dispose();
                LDB = null;
            }
        }

        /// <summary>
        /// The base construction runs first, then a fresh ErrorBarSettings owned by this series is
        /// created.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            CreateErrorBarSettings();
        }

        private void CreateErrorBarSettings()
        {
            m_errorBarSettings = new Arction.LightningChartUltimate.Views.ViewXY.ErrorBarSettings(this);
        }


        /// <summary>
        /// Replaces the plain point array under m_lockDataPoints. The count becomes the array
        /// length, or 0 for null, and the ring start returns to 0. The statistics drop to empty
        /// sentinels (minimum MaxValue, maximum MinValue), so the next processing pass rebuilds
        /// them. Unless the limit lays the points out anew, the caller's array is kept by
        /// reference, so later edits to it reach the series.
        /// </summary>
        private void SetPoints(SeriesPoint[] A)
        {
            lock (m_lockDataPoints)
            {
                m_aPoints = A;
                m_iIndexOfFirstPointInArray = 0;
                if (m_aPoints != null)
                {
                    m_iDataPointCount = m_aPoints.Length;
                }
                else
                {
                    m_iDataPointCount = 0;
                }

                // Old processed index bounds refer to the replaced array, so they restart at 0.
                m_iOldStartIndex = 0;
                m_iOldEndIndex = 0;
                // Real data now replaces any designer-made points, so OnDeserialized must not
                // clear this array.
                m_bPointsCreatedByDesignerRandomizer = false;
                m_stat.PointCount = 0;
                m_stat.VisiblePointCount = 0;
                m_stat.StatDataValid = false;
                m_stat.XMax = double.MinValue;
                m_stat.XMin = double.MaxValue;
                m_stat.VisibleYMin = double.MaxValue;
                m_stat.VisibleYMax = double.MinValue;
                // With the limit on, the new array is laid out as the limit's ring, its newest points kept.
                if (m_bPointCountLimitEnabled && A != null && m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                    ApplyPointCountLimit(true);
            }
        }

        /// <summary>
        /// Switches which array holds the data. The array of the other kind is set to null, so
        /// switching discards its points, and the count is taken from the array that stays, or 0 if
        /// it is null. The PointsType setter calls this only on a real change.
        /// </summary>
        private void SetPointsType(PointsType A)
        {
            m_pointsType = A;
            if (A == Arction.LightningChartUltimate.PointsType.ErrorPoints)
            {
                if (m_aPointsWithErrors == null)
                {
                    m_iDataPointCount = 0;
                }
                else
                {
                    m_iDataPointCount = m_aPointsWithErrors.Length;
                }

                m_aPoints = null;
            }
            else if (A == Arction.LightningChartUltimate.PointsType.Points)
            {
                if (m_aPoints == null)
                {
                    m_iDataPointCount = 0;
                }
                else
                {
                    m_iDataPointCount = m_aPoints.Length;
                }

                m_aPointsWithErrors = null;
            }
        }


        /// <summary>
        /// Replaces the error point array under m_lockDataPoints, with the same count, ring start
        /// and statistics resets as SetPoints.
        /// </summary>
        private void SetPointsWithErrors(SeriesErrorPoint[] A)
        {
            lock (m_lockDataPoints)
            {
                m_aPointsWithErrors = A;
                m_iIndexOfFirstPointInArray = 0;

                m_iDataPointCount = m_aPointsWithErrors.Length;

                m_iOldStartIndex = 0;
                m_iOldEndIndex = 0;
                m_bPointsCreatedByDesignerRandomizer = false;
                m_stat.PointCount = 0;
                m_stat.VisiblePointCount = 0;
                m_stat.StatDataValid = false;
                m_stat.XMax = double.MinValue;
                m_stat.XMin = double.MaxValue;
                m_stat.VisibleYMin = double.MaxValue;
                m_stat.VisibleYMax = double.MinValue;
                // With the limit on, the new array is laid out as the limit's ring, its newest points kept.
                if (m_bPointCountLimitEnabled && A != null && m_pointsType == Arction.LightningChartUltimate.PointsType.ErrorPoints)
                    ApplyPointCountLimit(true);
            }
        }


        /// <summary>
        /// Takes the given settings and makes this series their owner; null is replaced by a new
        /// default instance, so ErrorBars never reads back as null through this path.
        /// </summary>
        private void SetErrorBars(Arction.LightningChartUltimate.Views.ViewXY.ErrorBarSettings A)
        {
            m_errorBarSettings = A;

            if (m_errorBarSettings != null)
            {
                m_errorBarSettings.SetSubNodeOwners(this); //this copies this series as owner
            }
            else
            {
                //we do not allow null settings, always new
                CreateErrorBarSettings();
            }
        }

        /// <summary>
        /// The order matters: ApplyPointCountLimit reads the old m_bPointCountLimitEnabled. A
        /// switch-on is seen as a fresh start that keeps the newest points, and a switch-off
        /// unwraps the ring only while the flag is still true. Storing the flag first would change
        /// both cases.
        /// </summary>
        private void SetPointCountLimitEnabled(bool A)
        {
            ApplyPointCountLimit(A);
            m_bPointCountLimitEnabled = A;
        }


        /// <summary>
        /// Stores the new limit and, when limiting is on, rebuilds the ring at the new size. A
        /// smaller limit drops the oldest points, and a larger one copies the ring into a bigger
        /// array with the oldest point at slot 0.
        /// </summary>
        private void SetPointCountLimit(int A)
        {
            m_iPointCountLimit = A;

            if (m_bPointCountLimitEnabled)
            {
                ApplyPointCountLimit(m_bPointCountLimitEnabled);
            }
        }



        /// <summary>
        /// Returns the newest point. With the ring start at 0 the newest point sits at count - 1;
        /// otherwise it sits just before the oldest. For example, a limit of 5 with
        /// OldestPointIndex 2 gives the newest point at slot 1. An empty series returns a default
        /// SeriesPoint.
        /// </summary>
        public SeriesPoint GetLastPoint()
        {
            SeriesPoint res;

            res = new SeriesPoint();
            if (m_iDataPointCount > 0)
            {
                int iLast = (m_iIndexOfFirstPointInArray == 0) ? m_iDataPointCount - 1 : m_iIndexOfFirstPointInArray - 1;
                res.X = (m_pointsType == Arction.LightningChartUltimate.PointsType.Points) ? m_aPoints[iLast].X : m_aPointsWithErrors[iLast].X;
                res.Y = (m_pointsType == Arction.LightningChartUltimate.PointsType.Points) ? m_aPoints[iLast].Y : m_aPointsWithErrors[iLast].Y;
            }

            return res;
        }


        /// <summary>
        /// Scans the X values of slots 0..count-1 in storage order. In the ring layout AddPoints
        /// builds, the stored points fill those slots whatever OldestPointIndex is, so scan order
        /// does not change the extremes.
        /// </summary>
        public override bool GetXMinMax(out double xMin, out double xMax)
        {
            xMin = 0;
            xMax = 0;

            // An empty series returns false with both outputs at 0.
            if (m_iDataPointCount <= 0)
            {
                return false;
            }

            double min = double.MaxValue;
            double max = double.MinValue;

            double d;

            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
            {
                for (int i = 0; i < m_iDataPointCount; i++)
                {
                    d = m_aPoints[i].X;
                    if (d > max)
                    {
                        max = d;
                    }
                    if (d < min)
                    {
                        min = d;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_iDataPointCount; i++)
                {
                    d = m_aPointsWithErrors[i].X;
                    if (d > max)
                    {
                        max = d;
                    }
                    if (d < min)
                    {
                        min = d;
                    }
                }
            }

            xMin = min;
            xMax = max;

            return true;
        }


        /// <summary>
        /// Rebuilds the array that holds the data for a point limit. With A true it sizes storage
        /// to exactly PointCountLimit slots, oldest point at slot 0. With A false while the limit
        /// is still on, it unwraps the ring into an array half again as large, so unlimited
        /// appending can continue. With A false and the limit already off it does nothing. If
        /// allocation fails twice, it reports through the owner and returns with the arrays
        /// unchanged.
        /// </summary>
        private void ApplyPointCountLimit(bool A)
        {
            lock (m_lockDataPoints)
            {
                if (A)
                {
                    //PointCountLimitEnabled being set to true => truncate old and update cache info accordingly

                    int iTotalPointCount;
                    // Capacity, not m_iDataPointCount, is compared with the limit: an array of 100
                    // slots holding 30 points counts as 100 here. Storage of exactly
                    // PointCountLimit slots falls through both branches and is left as it is, ring
                    // start included.
                    iTotalPointCount = 0;
                    if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                    {
                        iTotalPointCount = m_aPoints.Length;
                    }
                    else
                    {
                        iTotalPointCount = m_aPointsWithErrors.Length;
                    }

                    if (iTotalPointCount > m_iPointCountLimit)
                    {
                        #region m_aPoints.Length > limit

                        SeriesPoint[] aResultPoints;
                        SeriesErrorPoint[] aResultPointsWithErrors;
                        aResultPoints = null;
                        aResultPointsWithErrors = null;
                        try
                        {
                            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                            {
                                aResultPoints = new SeriesPoint[m_iPointCountLimit];
                            }
                            else
                            {
                                aResultPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
                            }
                        }
                        catch (System.OutOfMemoryException)
                        {
                            // One retry after a forced collection; a second OutOfMemoryException
                            // is reported as MemoryAllocationError and the method returns before
                            // touching the data.
                            GC.Collect(); //Force garbage collection.
                            try
                            {
                                if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                                {
                                    aResultPoints = new SeriesPoint[m_iPointCountLimit];
                                }
                                else
                                {
                                    aResultPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
                                }
                            }
                            catch (System.OutOfMemoryException e2)
                            {
                                if (m_owner != null)
                                {
                                    m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(39759), e2.StackTrace, false);
                                }
                                return;
                            }
                        }
                        // Limiting is being switched on, or the data is contiguous from slot 0 and
                        // does not fill the array, so the newest points can be copied as one
                        // block.
                        if (!m_bPointCountLimitEnabled || ((m_iIndexOfFirstPointInArray == 0) && (m_iDataPointCount < iTotalPointCount)))
                        {
                            //enabled from being "disabled".
                            //old data no accessible
                            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                            {
                                // Limiting is being turned on, or the data is contiguous from 0,
                                // so the newest stored points, up to PointCountLimit, are kept.
                                // For example, 250 stored points and limit 100 copies from index
                                // 150.
                                Array.Copy(m_aPoints, Math.Max(m_iDataPointCount - m_iPointCountLimit, 0), aResultPoints, 0, Math.Min(m_iDataPointCount, m_iPointCountLimit));
                            }
                            else
                            {
                                Array.Copy(m_aPointsWithErrors, Math.Max(m_iDataPointCount - m_iPointCountLimit, 0), aResultPointsWithErrors, 0, Math.Min(m_iDataPointCount, m_iPointCountLimit));
                            }
                        }
                        else
                        {
                            //oldest values in between or at 0
                            int iSubEndOfArray;
                            int iSubStartOfArray;
                            // The ring has wrapped. The newest points are the min(first, limit)
                            // slots just before the oldest slot, preceded by slots at the end of
                            // the stored data. The first copy fills the tail of the result, the
                            // second its head. Example: 8 points, oldest at 3, new limit 5. The
                            // age order is 3,4,5,6,7,0,1,2 and the newest five are 6,7,0,1,2, so
                            // slots 0..2 go to result 2..4 and slots 6..7 to result 0..1.
                            iSubEndOfArray = m_iIndexOfFirstPointInArray;
                            iSubStartOfArray = 0;
                            if (iSubEndOfArray >= m_iPointCountLimit)
                            {
                                iSubStartOfArray = m_iPointCountLimit;
                            }
                            else
                            {
                                iSubStartOfArray = iSubEndOfArray;
                            }

                            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                            {
                                Array.Copy(m_aPoints, m_iIndexOfFirstPointInArray - iSubStartOfArray, aResultPoints, m_iPointCountLimit - iSubStartOfArray, iSubStartOfArray);
                            }
                            else
                            {
                                Array.Copy(m_aPointsWithErrors, m_iIndexOfFirstPointInArray - iSubStartOfArray, aResultPointsWithErrors, m_iPointCountLimit - iSubStartOfArray, iSubStartOfArray);
                            }

                            // The slots before the oldest did not fill the new array, so the
                            // remaining limit - iSubStartOfArray places come from the end of the
                            // stored data.
                            if (iSubStartOfArray < m_iPointCountLimit)
                            {
                                //something left
                                int iSubEnd;
                                iSubEnd = m_iPointCountLimit - iSubStartOfArray;
                                if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                                {
                                    Array.Copy(m_aPoints, m_iDataPointCount - iSubEnd, aResultPoints, 0, iSubEnd);
                                }
                                else
                                {
                                    Array.Copy(m_aPointsWithErrors, m_iDataPointCount - iSubEnd, aResultPointsWithErrors, 0, iSubEnd);
                                }
                            }
                        }

                        //reset buffer start
                        m_iIndexOfFirstPointInArray = 0;

                        //reset buffer end
                        m_iDataPointCount = Math.Min(m_iDataPointCount, m_iPointCountLimit);
                        // The count was just cut to min(count, limit), so 8 points under a limit
                        // of 5 leave 5 and 3 leave 3. Only one result array was allocated, so the
                        // array of the other kind becomes null, as SetPointsType would leave it.
                        m_aPoints = aResultPoints;
                        m_aPointsWithErrors = aResultPointsWithErrors;

                        #endregion m_aPoints.Length > limit
                    }
                    else if (iTotalPointCount < m_iPointCountLimit)
                    {
                        #region m_aPoints.Length < limit

                        //resize
                        if ((m_iIndexOfFirstPointInArray == 0) && (m_iDataPointCount < iTotalPointCount))
                        {
                            // The data is contiguous from slot 0 and does not fill the array, so
                            // growing in place to PointCountLimit keeps the order; the new slots
                            // stay empty until AddPoints fills them.
                            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                            {
                                Array.Resize<SeriesPoint>(ref m_aPoints, m_iPointCountLimit);
                            }
                            else
                            {
                                Array.Resize<SeriesErrorPoint>(ref m_aPointsWithErrors, m_iPointCountLimit);
                            }
                        }
                        else
                        {
                            //first index and rest until end, swap positions
                            SeriesPoint[] aResultPoints;
                            SeriesErrorPoint[] aResultPointsWithErrors;
                            aResultPoints = null;
                            aResultPointsWithErrors = null;
                            try
                            {
                                if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                                {
                                    aResultPoints = new SeriesPoint[m_iPointCountLimit];
                                }
                                else
                                {
                                    aResultPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
                                }
                            }
                            catch (System.OutOfMemoryException)
                            {
                                GC.Collect(); //Force garbage collection.
                                try
                                {
                                    if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                                    {
                                        aResultPoints = new SeriesPoint[m_iPointCountLimit];
                                    }
                                    else
                                    {
                                        aResultPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
                                    }
                                }
                                catch (System.OutOfMemoryException e2)
                                {
                                    if (m_owner != null)
                                    {
                                        m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(39759), e2.StackTrace, false);
                                    }
                                    return;
                                }
                            }
                            int iTmp;
                            // iTmp counts the points from the oldest slot to the end of the data;
                            // they go first and the slots before the oldest follow. Example: 5
                            // full slots, oldest at 2 and a limit raised to 8 give result slots
                            // 0..2 from old 2..4 and 3..4 from old 0..1.
                            iTmp = m_iDataPointCount - m_iIndexOfFirstPointInArray;
                            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                            {
                                Array.Copy(m_aPoints, m_iIndexOfFirstPointInArray, aResultPoints, 0, iTmp);
                                Array.Copy(m_aPoints, 0, aResultPoints, iTmp, m_iDataPointCount - iTmp);
                                m_aPoints = aResultPoints;
                            }
                            else
                            {
                                Array.Copy(m_aPointsWithErrors, m_iIndexOfFirstPointInArray, aResultPointsWithErrors, 0, iTmp);
                                Array.Copy(m_aPointsWithErrors, 0, aResultPointsWithErrors, iTmp, m_iDataPointCount - iTmp);
                                m_aPointsWithErrors = aResultPointsWithErrors;
                            }
                        }
                        //rebuffer
                        m_iIndexOfFirstPointInArray = 0;

                        #endregion m_aPoints.Length < limit
                    }
                }
                else if (m_bPointCountLimitEnabled)
                {
                    //PointCountLimitEnabled being set to false => resize array to include all
                    SeriesPoint[] aResultPoints;
                    SeriesErrorPoint[] aResultPointsWithErrors;
                    aResultPoints = null;
                    aResultPointsWithErrors = null;
                    try
                    {
                        if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                        {
                            // Room for half as many again: a 100-slot ring becomes a 150-slot
                            // buffer, leaving space for unlimited appends before AddPoints must
                            // grow it.
                            aResultPoints = new SeriesPoint[m_aPoints.Length * 6 / 4];
                        }
                        else
                        {
                            aResultPointsWithErrors = new SeriesErrorPoint[m_aPointsWithErrors.Length * 6 / 4];
                        }
                    }
                    catch (System.OutOfMemoryException)
                    {
                        GC.Collect(); //Force garbage collection.

                        try
                        {
                            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                            {
                                aResultPoints = new SeriesPoint[m_aPoints.Length * 6 / 4];
                            }
                            else
                            {
                                aResultPointsWithErrors = new SeriesErrorPoint[m_aPointsWithErrors.Length * 6 / 4];
                            }
                        }
                        catch (System.OutOfMemoryException e2)
                        {
                            if (m_owner != null)
                            {
                                m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(39759), e2.StackTrace, false);
                            }
                            return;
                        }
                    }

                    //disabled => renew array cache and buffer
                    int iSubEnd;
                    // Unwraps oldest first: the points from the oldest slot to the end of the
                    // data, then those before it. For 100 points with the oldest at 40, slots
                    // 40..99 land at 0..59 and slots 0..39 at 60..99.
                    iSubEnd = m_iDataPointCount - m_iIndexOfFirstPointInArray;
                    if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                    {
                        Array.Copy(m_aPoints, m_iIndexOfFirstPointInArray, aResultPoints, 0, iSubEnd);
                        Array.Copy(m_aPoints, 0, aResultPoints, iSubEnd, m_iDataPointCount - iSubEnd);
                        m_aPoints = aResultPoints;
                    }
                    else
                    {
                        Array.Copy(m_aPointsWithErrors, m_iIndexOfFirstPointInArray, aResultPointsWithErrors, 0, iSubEnd);
                        Array.Copy(m_aPointsWithErrors, 0, aResultPointsWithErrors, iSubEnd, m_iDataPointCount - iSubEnd);
                        m_aPointsWithErrors = aResultPointsWithErrors;
                    }
                    m_iIndexOfFirstPointInArray = 0;
                }
            }
        }


        /// <summary>
        /// Add points to series. Faster than calling AddPoint() multiple times. Added points are connected as connected lines.
        /// </summary>
        /// <param name="points">Points to add.</param>
        /// <param name="invalidateChart">Allow refresh of the chart after this operation. Should be false if performing
        /// several operations to create new drawing for performance reason and to prevent flickering.</param>
        /// <returns>Total point count.</returns>
        public int AddPoints(SeriesPoint[] points, bool invalidateChart)
        {
            // A call for the wrong point type is reported as DataPointTypeMismatch and changes
            // nothing. On every early exit, including null, empty or failed input, the return
            // value is the current point count.
            if (m_pointsType != Arction.LightningChartUltimate.PointsType.Points)
            {
                if (m_owner != null)
                {
                    m_owner.XBC(ErrorType.DataPointTypeMismatch, this, SeriesXYText.Get(39820), "", false);
                }
                return m_iDataPointCount;
            }

            if (points == null)
            {
                return m_iDataPointCount;
            }

            if (points.Length == 0)
            {
                return m_iDataPointCount;
            }

            lock (m_lockDataPoints)
            {
                // With the limit on, new points are written into the ring in place. This relies on
                // the array already having PointCountLimit slots, which ApplyPointCountLimit,
                // SetPoints and Clear arrange.
                if (m_bPointCountLimitEnabled)
                {
                    int iSubTag;
                    int iSubCount;

                    int iPointsAdded;
                    iPointsAdded = points.Length;

                    // A batch at least as large as the limit replaces everything: only its last
                    // PointCountLimit points are kept, oldest at slot 0. With a limit of 5 and 7
                    // new points, points 2..6 fill slots 0..4.
                    if (m_iPointCountLimit <= iPointsAdded)
                    {
                        //add all
                        Array.Copy(points, iPointsAdded - m_iPointCountLimit, m_aPoints, 0, m_iPointCountLimit);
                        m_iDataPointCount = m_iPointCountLimit;
                        m_iIndexOfFirstPointInArray = 0;
                    }
                    else
                    {
                        //some to place with couple operations
                        bool bSuitableSegmentSize;
                        iSubCount = iPointsAdded;
                        bSuitableSegmentSize = true;

                        //checking where to insert
                        if (m_iDataPointCount == m_iPointCountLimit)
                        {
                            //replace oldest to end
                            if ((m_iPointCountLimit - m_iIndexOfFirstPointInArray) < iSubCount)
                            {
                                iSubCount = m_iPointCountLimit - m_iIndexOfFirstPointInArray;
                                bSuitableSegmentSize = false;
                            }

                            iSubTag = m_iIndexOfFirstPointInArray;


                            m_iIndexOfFirstPointInArray = (m_iIndexOfFirstPointInArray + iSubCount) % m_iPointCountLimit;
                        }
                        else
                        {
                            //filling array to max first
                            int iFreeCount;
                            iFreeCount = m_iPointCountLimit - m_iDataPointCount;
                            if (iFreeCount < iSubCount)
                            {
                                iSubCount = iFreeCount;
                                bSuitableSegmentSize = false;
                            }
                            iSubTag = m_iDataPointCount;
                        }

                        //to end or start
                        Array.Copy(points, 0, m_aPoints, iSubTag, iSubCount);
                        m_iDataPointCount += iSubCount;
                        // The count never exceeds the ring size; the overflow part of the batch
                        // replaces points rather than adding to them.
                        if (m_iDataPointCount > m_iPointCountLimit)
                        {
                            m_iDataPointCount = m_iPointCountLimit;
                        }
                        if (!bSuitableSegmentSize)
                        {
                            //either start or end got too large != exactly same as amount of points being replaced
                            int iSubSize;
                            iSubSize = iPointsAdded - iSubCount;

                            //to start. iSegindex = 0
                            Array.Copy(points, iSubCount, m_aPoints, 0, iSubSize);
                            // Each point written at the start of the array overwrote an oldest
                            // point, so the oldest index moves on by the same number, modulo the
                            // ring size.
                            m_iIndexOfFirstPointInArray = (m_iIndexOfFirstPointInArray + iSubSize) % m_iPointCountLimit;
                        }
                    }
                }
                else
                {
                    // A null array is treated as empty, so the growth step below allocates it.
                    if (m_aPoints == null)
                    {
                        m_aPoints = new SeriesPoint[0];
                    }

                    //no point limit, resize data array if bigger than current capacity
                    if (m_iDataPointCount + points.Length > m_aPoints.Length)
                    {
                        //new size needed. Apply proper jump from old size		
                        int iSize;
                        // Grows to half again the needed size, so repeated small appends do not
                        // reallocate every time: 100 stored points plus 50 new ones give 225
                        // slots.
                        iSize = 6 * (m_iDataPointCount + points.Length) / 4;
                        SeriesPoint[] aResult;
                        aResult = null;
                        try
                        {
                            aResult = new SeriesPoint[iSize];
                        }
                        catch (System.OutOfMemoryException)
                        {
                            GC.Collect(); //Force garbage collection.
                            try
                            {
                                aResult = new SeriesPoint[iSize];
                            }
                            catch (System.OutOfMemoryException e2)
                            {
                                if (m_owner != null)
                                {
                                    m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(38967), e2.StackTrace, false);
                                }
                                return m_iDataPointCount;
                            }
                        }
                        // Only the m_iDataPointCount used slots are copied; the spare capacity
                        // after them holds no data.
                        Array.Copy(m_aPoints, aResult, m_iDataPointCount);
                        m_aPoints = aResult;
                    }

                    Array.Copy(points, 0, m_aPoints, m_iDataPointCount, points.Length);	//dup all elements
                    m_iDataPointCount += points.Length;	//set new size outside generated data array
                    // PointCount is updated here only on the unlimited path; the processing passes
                    // set it for both.
                    m_stat.PointCount = m_iDataPointCount;
                }
            }

            //mark for calculation processing thread
            bool bRefreshDisabled;
            bRefreshDisabled = false;
            // Marks the points as changed for the next draw-data update. Slot 0 stays false when
            // the X axis scrolls in Sweeping mode and its scroll position is past the axis
            // maximum; slot 1 is set on every call.
            if ((m_owner != null) && (m_axisXBottom != null))
            {
                //disable y refresh if xmin out of bounds and scroll mode sweeping
                bRefreshDisabled = ((m_axisXBottom.m_enumScrollMode == Arction.LightningChartUltimate.XAxisScrollMode.Sweeping) && (m_axisXBottom.m_dScrollPos > m_axisXBottom.m_dMaximum));
            }
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bRefreshDisabled;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;	//Yes. disable possibility doesn't exist

            HDB = true;

            //invalidate
            if(invalidateChart) ChildPropertyChanged(this, this, 0, "");

            return m_iDataPointCount;
        }


        /// <summary>
        /// Add points to series. Faster than calling AddPoint() multiple times. Added points are connected as connected lines.
        /// </summary>
        /// <param name="points">Points to add.</param>
        /// <param name="invalidateChart">Allow refresh of the chart after this operation. Should be false if performing
        /// several operations to create new drawing for performance reason and to prevent flickering.</param>
        /// <returns>Total point count.</returns>
        public int AddPoints(SeriesErrorPoint[] points, bool invalidateChart)
        {
            // Same ring and growth logic as the SeriesPoint overload, applied to
            // m_aPointsWithErrors, with the same mismatch report and early returns.
            if (m_pointsType != Arction.LightningChartUltimate.PointsType.ErrorPoints)
            {
                if (m_owner != null)
                {
                    m_owner.XBC(ErrorType.DataPointTypeMismatch, this, SeriesXYText.Get(39820), "", false);
                }
                return m_iDataPointCount;
            }

            if (points == null)
            {
                return m_iDataPointCount;
            }

            if (points.Length == 0)
            {
                return m_iDataPointCount;
            }

            lock (m_lockDataPoints)
            {
                if (m_bPointCountLimitEnabled)
                {
                    int iSubTag;
                    int iSubCount;

                    int iPointsAdded;
                    iPointsAdded = points.Length;

                    if (m_iPointCountLimit <= iPointsAdded)
                    {
                        //add all
                        Array.Copy(points, iPointsAdded - m_iPointCountLimit, m_aPointsWithErrors, 0, m_iPointCountLimit);
                        m_iDataPointCount = m_iPointCountLimit;
                        m_iIndexOfFirstPointInArray = 0;
                    }
                    else
                    {
                        //some to place with couple operations
                        bool bSuitableSegmentSize;
                        iSubCount = iPointsAdded;
                        bSuitableSegmentSize = true;

                        //checking where to insert
                        if (m_iDataPointCount == m_iPointCountLimit)
                        {
                            //replace oldest to end
                            if ((m_iPointCountLimit - m_iIndexOfFirstPointInArray) < iSubCount)
                            {
                                iSubCount = m_iPointCountLimit - m_iIndexOfFirstPointInArray;
                                bSuitableSegmentSize = false;
                            }

                            iSubTag = m_iIndexOfFirstPointInArray; 


                            m_iIndexOfFirstPointInArray = (m_iIndexOfFirstPointInArray + iSubCount) % m_iPointCountLimit;
                        }
                        else
                        {
                            //filling array to max first
                            int iFreeCount;
                            iFreeCount = m_iPointCountLimit - m_iDataPointCount;
                            if (iFreeCount < iSubCount)
                            {
                                iSubCount = iFreeCount;
                                bSuitableSegmentSize = false;
                            }
                            iSubTag = m_iDataPointCount;
                        }

                        //to end or start
                        if (m_aPointsWithErrors == null)
                        {
                            m_aPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
                        }
                        Array.Copy(points, 0, m_aPointsWithErrors, iSubTag, iSubCount);
                        m_iDataPointCount += iSubCount;
                        if (m_iDataPointCount > m_iPointCountLimit)
                        {
                            m_iDataPointCount = m_iPointCountLimit;
                        }
                        if (!bSuitableSegmentSize)
                        {
                            //either start or end got too large != exactly same as amount of points being replaced
                            int iSubSize;
                            iSubSize = iPointsAdded - iSubCount;

                            //to start. iSegindex = 0
                            Array.Copy(points, iSubCount, m_aPointsWithErrors, 0, iSubSize);
                            m_iIndexOfFirstPointInArray = (m_iIndexOfFirstPointInArray + iSubSize) % m_iPointCountLimit;
                        }
                    }
                }
                else
                {
                    // A null error array is treated as empty, so the growth step below allocates
                    // it.
                    if (m_aPointsWithErrors == null)
                    {
                        m_aPointsWithErrors = new SeriesErrorPoint[0];
                    }

                    //no point limit, resize data array if bigger than current capacity
                    if (m_iDataPointCount + points.Length > m_aPointsWithErrors.Length)
                    {
                        //new size needed. Apply proper jump from old size		
                        int iSize;
                        // Same growth rule as for plain points: 100 stored plus 50 new error
                        // points give 225 slots.
                        iSize = 6 * (m_iDataPointCount + points.Length) / 4;
                        SeriesErrorPoint[] aResult;
                        aResult = null;
                        try
                        {
                            aResult = new SeriesErrorPoint[iSize];
                        }
                        catch (System.OutOfMemoryException)
                        {
                            GC.Collect(); //Force garbage collection.
                            try
                            {
                                aResult = new SeriesErrorPoint[iSize];
                            }
                            catch (System.OutOfMemoryException e2)
                            {
                                if (m_owner != null)
                                {
                                    m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(38967), e2.StackTrace, false);
                                }
                                return m_iDataPointCount;
                            }
                        }
                        Array.Copy(m_aPointsWithErrors, aResult, m_iDataPointCount);
                        m_aPointsWithErrors = aResult;
                    }

                    Array.Copy(points, 0, m_aPointsWithErrors, m_iDataPointCount, points.Length);	//dup all elements
                    m_iDataPointCount += points.Length;	//set new size outside generated data array
                    m_stat.PointCount = m_iDataPointCount;
                }
            }

            //mark for calculation processing thread
            bool bRefreshDisabled;
            bRefreshDisabled = false;
            if ((m_owner != null) && (m_axisXBottom != null))
            {
                //disable y refresh if xmin out of bounds and scroll mode sweeping
                bRefreshDisabled = ((m_axisXBottom.m_enumScrollMode == Arction.LightningChartUltimate.XAxisScrollMode.Sweeping) && (m_axisXBottom.m_dScrollPos > m_axisXBottom.m_dMaximum));
            }
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bRefreshDisabled;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;	//Yes. disable possibility doesn't exist

            HDB = true;

            //invalidate
            if (invalidateChart) ChildPropertyChanged(this, this, 0, "");

            return m_iDataPointCount;
        }


        /// <summary>
        /// Add points to series. Faster than calling AddPoint() multiple times. Added points are connected as connected lines.
        /// This method performs half-auto convert to XYPoint[] type and calls the correct overload of AddPoints.
        /// </summary>
        /// <param name="xValues">X points to add.</param>
        /// <param name="yValues">Y points to add.</param>
        /// <param name="invalidateChart">Allow refresh of the chart after this operation. Should be false if performing
        /// several operations to create new drawing for performance reason and to prevent flickering.</param>
        /// <returns>Total point count.</returns>
        public int AddPoints(double[] xValues, double[] yValues, bool invalidateChart)
        {
            if (m_pointsType != Arction.LightningChartUltimate.PointsType.Points)
            {
                if (m_owner != null)
                {
                    m_owner.XBC(ErrorType.DataPointTypeMismatch, this, SeriesXYText.Get(39820), "", false);
                }
                return m_iDataPointCount;
            }

            // A null or empty array on either side adds nothing and returns the current count.
            if ((xValues == null) || (xValues.Length == 0))
            {
                return m_iDataPointCount;
            }
            if ((yValues == null) || (yValues.Length == 0))
            {
                return m_iDataPointCount;
            }

            if ((xValues == null) || (yValues == null))
            {
                return m_iDataPointCount;
            }

            // Pairs values by index up to the shorter array, ignoring the rest of the longer one:
            // five X values with three Y values add three points.
            int xLen, yLen, len;

            xLen = xValues.Length;
            yLen = yValues.Length;
            len = xLen;
            if (yLen < xLen)
            {
                len = yLen;
            }

            SeriesPoint[] aPoints;
            aPoints = null;
            try
            {
                aPoints = new SeriesPoint[len];
            }
            catch (System.OutOfMemoryException)
            {
                // One retry after a forced collection; a second failure is reported and nothing is
                // added.
                GC.Collect(); //Force garbage collection.
                try
                {
                    aPoints = new SeriesPoint[len];
                }
                catch (System.OutOfMemoryException e2)
                {
                    if (m_owner != null)
                    {
                        m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(38967), e2.StackTrace, false);
                    }
                    return m_iDataPointCount;
                }
            }
            for (int i = 0; i < len; i++)
            {
                aPoints[i].X = xValues[i];
                aPoints[i].Y = yValues[i];
            }

            // The built points go through the SeriesPoint overload, so the limit, ring and refresh
            // rules apply unchanged.
            return AddPoints(aPoints, invalidateChart);
        }


        /// <summary>
        /// Forces data statistics to be invalid.
        /// </summary>
        public override void InvalidateData()
        {
            // Recomputes the statistics from every stored point in oldest-first order and treats
            // all of them as visible, so VisiblePointCount equals PointCount and the visible X
            // range equals the full one.
            m_stat.PointCount = m_iDataPointCount;
            m_stat.VisiblePointCount = m_iDataPointCount;
            m_stat.StatDataValid = false;
            m_stat.XMax = double.MinValue;
            m_stat.XMin = double.MaxValue;
            m_stat.VisibleXMin = double.MaxValue;
            m_stat.VisibleXMax = double.MinValue;
            m_stat.VisibleYMin = double.MaxValue;
            m_stat.VisibleYMax = double.MinValue;

            int iSize;
            // iSize is the length of the array in use. Indices are taken modulo it, so a ring that
            // starts mid-array is read in order: with 5 slots and the oldest at 3 the walk is 3,
            // 4, 0, 1, 2.
            iSize = (m_aPoints != null) ? m_aPoints.Length : 0;
            if (m_pointsType == Arction.LightningChartUltimate.PointsType.ErrorPoints)
            {
                iSize = (m_aPointsWithErrors != null) ? m_aPointsWithErrors.Length : 0;
            }
            // With no points the statistics stay at their empty sentinels and StatDataValid stays
            // false.
            if (m_iDataPointCount > 0)
            {
                if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                {
                    SeriesPoint j;
                    double min, max;
                    double minX, maxX;
                    min = double.MaxValue;
                    max = double.MinValue;
                    minX = double.MaxValue;
                    maxX = double.MinValue;

                    for (int i = 0; i < m_iDataPointCount; i++)
                    {
                        j = m_aPoints[(m_iIndexOfFirstPointInArray + i) % iSize];
                        if (j.X > maxX)
                        {
                            maxX = j.X;
                        }
                        if (j.X < minX)
                        {
                            minX = j.X;
                        }
                        if (j.Y > max)
                        {
                            max = j.Y;
                        }
                        if (j.Y < min)
                        {
                            min = j.Y;
                        }
                    }

                    m_stat.XMin = minX;
                    m_stat.XMax = maxX;
                    m_stat.VisibleXMax = maxX;
                    m_stat.VisibleXMin = minX;
                    m_stat.VisibleYMax = max;
                    m_stat.VisibleYMin = min;
                    m_stat.StatDataValid = true;
                }
                else
                {
                    SeriesErrorPoint j;
                    double min, max;
                    double minX, maxX;
                    min = double.MaxValue;
                    max = double.MinValue;
                    minX = double.MaxValue;
                    maxX = double.MinValue;

                    for (int i = 0; i < m_iDataPointCount; i++)
                    {
                        j = m_aPointsWithErrors[(m_iIndexOfFirstPointInArray + i) % iSize];
                        if (j.X > maxX)
                        {
                            maxX = j.X;
                        }
                        if (j.X < minX)
                        {
                            minX = j.X;
                        }
                        if (j.Y > max)
                        {
                            max = j.Y;
                        }
                        if (j.Y < min)
                        {
                            min = j.Y;
                        }
                    }

                    m_stat.XMin = minX;
                    m_stat.XMax = maxX;
                    m_stat.VisibleXMax = maxX;
                    m_stat.VisibleXMin = minX;
                    m_stat.VisibleYMax = max;
                    m_stat.VisibleYMin = min;
                    m_stat.StatDataValid = true;
                }
            }

            // The base invalidation runs after this series' statistics are rebuilt.
            base.InvalidateData();
        }


        /// <summary>
        /// Gets X values that format series. 
        /// <remarks>They can be used for advanced processing of data, but they should NOT be overwritten.</remarks>
        /// </summary>
        /// <returns></returns>
        public double[] GetXValues()
        {
            // Copies the X values of slots 0..count-1 in storage order into a new array under the
            // data lock. With a wrapped ring, element 0 is slot 0 and not the oldest point (see
            // OldestPointIndex). Only m_aPoints is read.
            lock (m_lockDataPoints)
            {
                double[] aResult;
                aResult = new double[m_iDataPointCount];
                for (int i = 0; i < m_iDataPointCount; i++)
                {
                    aResult[i] = m_aPoints[i].X;
                }
                return aResult;
            }
        }


        /// <summary>
        /// Gets Y values that formats series. 
        /// <remarks>They can be used for advanced processing of data, but they should NOT be overwritten.</remarks>
        /// </summary>
        /// <returns></returns>
        public double[] GetYValues()
        {
            // Y counterpart of GetXValues, with the same storage order and the same reading of
            // m_aPoints only.
            lock (m_lockDataPoints)
            {
                double[] aResult;
                aResult = new double[m_iDataPointCount];
                for (int i = 0; i < m_iDataPointCount; i++)
                {
                    aResult[i] = m_aPoints[i].Y;
                }
                return aResult;
            }
        }


        /// <summary>
        /// Modifies X-value at specific point index in series. No updates are performed if index is out of bounds.
        /// </summary>
        /// <param name="index">Index of the point to be modified.</param>
        /// <param name="xValue">New value for the X-value.</param>
        public void SetXValue(int index, double xValue)
        {
            // index addresses a storage slot directly, numbered as in GetXValues. Out-of-range
            // indices are ignored, and the statistics are not recomputed here; InvalidateData
            // brings them up to date.
            if ((index < m_iDataPointCount) && (index >= 0))
            {
                lock (m_lockDataPoints)
                {
                    m_aPoints[index].X = xValue;
                }
            }
        }


        /// <summary>
        /// Modifies Y-value at specific point index in series. No updates are performed if index is out of bounds.
        /// </summary>
        /// <param name="index">Index of the point to be modified.</param>
        /// <param name="yValue">New value for the Y-value.</param>
        public void SetYValue(int index, double yValue)
        {
            // Same slot addressing and bounds rule as SetXValue, applied to Y.
            if ((index < m_iDataPointCount) && (index >= 0))
            {
                lock (m_lockDataPoints)
                {
                    m_aPoints[index].Y = yValue;
                }
            }
        }


        /// <summary>
        /// Clear all points.
        /// </summary>
        public override void Clear()
        {
            // base.Clear runs first, then the array is replaced. With the limit on it becomes a
            // fresh array of PointCountLimit slots, so ring writes in AddPoints have room; without
            // it, an empty array that AddPoints grows on demand.
            base.Clear();

            lock (m_lockDataPoints)
            {
                if (m_bPointCountLimitEnabled)
                {
                    if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                    {
                        m_aPoints = new SeriesPoint[m_iPointCountLimit];
                    }
                    else
                    {
                        m_aPointsWithErrors = new SeriesErrorPoint[m_iPointCountLimit];
                    }
                    m_iIndexOfFirstPointInArray = 0;
                }
                else
                {
                    if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                    {
                        m_aPoints = new SeriesPoint[0];
                    }
                    else
                    {
                        m_aPointsWithErrors = new SeriesErrorPoint[0];
                    }
                }
                // No points remain, whichever array is in use.
                m_iDataPointCount = 0;
            }

            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

            // Every per-pass marker returns to 0 and the cached lists are emptied, so the next
            // processing passes start from the first point instead of an index into the discarded
            // data.
            m_iOldStartIndex = 0;
            m_iOldEndIndex = 0;
            JCB = 0; 
            KCB = 0;
            GFB = 0;
            HFB = 0;
            IFB = 0;
            JFB = 0;
            KFB = 0;
            LFB = 0;

            ZCB.Clear();
            ADB.Clear();
            CDB.Clear();
            DDB.Clear();

            if (MFB != null) MFB.Clear();
            if (NFB != null) NFB.Clear();
            if (OFB != null) OFB.Clear();
            if (PFB != null) PFB.Clear();

            // The X extremes return to empty sentinels, so the next pass rebuilds them from new
            // data only.
            m_stat.XMax = double.MinValue;
            m_stat.XMin = double.MaxValue;

            // Notifies the owner so the emptied series is redrawn.
            ChildPropertyChanged(this, this, 0, "");
        }



        /// <summary>
        /// Finds nearest value to series by coordinates and returns related {x,y}-values.
        /// </summary>
        /// <param name="xCoordinate">X-coordinate.</param>
        /// <param name="yCoordinate">Y-coordinate.</param>
        /// <param name="nearestPointXValue">X-value nearest to parameters.</param>
        /// <param name="nearestPointYValue">Y-value nearest to parameters.</param>
        /// <param name="nearestIndex">Index of point in points array nearest to parameters.</param>
        /// <returns>True if a point was found, false otherwise.</returns>
        public bool SolveNearestDataPointByCoord(int xCoordinate, int yCoordinate, out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
        {
            // The outputs default to index -1 and values 0, which is what the caller gets whenever
            // false is returned.
            nearestIndex = -1;

            nearestPointXValue = 0;
            nearestPointYValue = 0;

            if (m_axisXBottom == null)
            {
                return false;
            }
            if (m_axisYLeft == null)
            {
                return false;
            }

            double dXValue = 0, dYValue = 0;

            // The pixel position is converted to axis values first; if either axis cannot map it,
            // no search is made.
            bool xSuccess = m_axisXBottom.CoordToValue(xCoordinate, out dXValue, false);
            bool ySuccess = m_axisYLeft.CoordToValue(yCoordinate, out dYValue);

            if ((xSuccess == false) || (ySuccess == false))
            {
                return false;
            }

            // The search runs in SolveNearestDataPointByValueInternal with the current point type
            // and both arrays.
            return SolveNearestDataPointByValueInternal(dXValue, dYValue, out nearestPointXValue, out nearestPointYValue, out nearestIndex,
                m_pointsType, m_aPoints, m_aPointsWithErrors);
        }


        /// <summary>
        /// Finds nearest value to series by values and returns related {x,y}-values.
        /// </summary>
        /// <param name="xValue">X-value.</param>
        /// <param name="yValue">Y-value.</param>
        /// <param name="nearestPointXValue">X-coordinate nearest to parameters.</param>
        /// <param name="nearestPointYValue">Y-coordinate nearest to parameters.</param>
        /// <param name="nearestIndex">Index of point in points array nearest to parameters.</param>
        /// <returns>True if a point was found, false otherwise.</returns>
        public bool SolveNearestDataPointByValue(double xValue, double yValue, out double nearestPointXValue, out double nearestPointYValue, out int nearestIndex)
        {
            // Skips the pixel conversion and passes the values straight to the shared search.
            return SolveNearestDataPointByValueInternal(xValue, yValue, out nearestPointXValue, out nearestPointYValue, out nearestIndex,
                m_pointsType, m_aPoints, m_aPointsWithErrors);
        }


        /// <summary>
        /// Calculates and returns series graph points.
        /// </summary>
        /// <param name="dataXMin">Minimum range of X axis.</param>
        /// <param name="dataXMax">Maximum range of X axis.</param>
        /// <param name="iGraphWidthRounded">Width of graph area in pixels.</param>
        /// <param name="iSegLeft">X coordinate of left edge of graph area.</param>
        /// <param name="iSegRight">X coordinate of right edge of graph area.</param>
        /// <param name="enumRepTag">0 if primary color.</param>
        /// <param name="Px">x processing shift coordinate.</param>
        /// <param name="iThreadIndex">Index of thread [0,thread count-1].</param>
        /// <param name="Xp">x rendering shift coordinate.</param>
        /// <returns>Processed points.</returns>
        internal override PointFloat[] FRB(double dataXMin, double dataXMax, int iGraphWidthRounded, int iSegLeft, int iSegRight,
            int enumRepTag, double Px, int iThreadIndex, double Xp)
        {
            // Turns stored points into pixel positions for one drawing pass and drops repeats.
            // Without the limit it starts at the pass's marker (GFB for enumRepTag 0, HFB
            // otherwise), so it covers the points added since the last pass. With the limit on it
            // redoes the whole ring from the oldest point, after clearing the matching ZCB or ADB
            // list and the statistics. It returns null when an axis or the owner is missing or the
            // series is empty.
            if (m_axisYLeft == null)
            {
                return null;
            }
            if (m_axisXBottom == null)
            {
                return null;
            }
            if (m_owner == null)
            {
                return null;
            }
          		
            if (m_iDataPointCount == 0)
            {
                return null;
            }
			
            float iSegTop, iSegHeight;
            m_axisYLeft.GetGraphSegmentTopAndHeight(out iSegTop, out iSegHeight);
            double dRatioX, dRatioY;
            dRatioX = 1;
            dRatioY = 1;
            bool bXReverse;
            bool bYReverse;
            bXReverse = m_axisXBottom.m_bReversed;
            bYReverse = m_axisYLeft.m_bReversed;
            double dMinimumY, dMaximumY;
            dMinimumY = m_axisYLeft.m_dMinimum;
            dMaximumY = m_axisYLeft.m_dMaximum;
            double dLeft, dWidth, dHeight, dRight;
            dLeft = iSegLeft;
            // Right edge of the graph area, the graph width minus the right margin, moved one
            // pixel further left when X is reversed.
            dRight = iGraphWidthRounded - iSegRight;
            if (bXReverse)
            {
                dRight--;
            }
            // Width between the margins; the logarithmic X mapping spreads the range over dWidth -
            // 1 pixels.
            dWidth = iGraphWidthRounded - dLeft - iSegRight;
            dHeight = iSegHeight - 1;
            // Pixels per X unit. A graph width of 500, margins 40 and 10 and an X range of 0..100
            // give 449 / 100 = 4.49, so X = 50 maps to 40 + 224.5 = 264.5. A zero range keeps the
            // ratio at 1 instead of dividing by zero.
            if ((dataXMax - dataXMin) != 0)
            {
                dRatioX = (iGraphWidthRounded - 1 - iSegLeft - iSegRight) / (dataXMax - dataXMin);
            }
            // Pixels per Y unit: a segment height of 301 gives dHeight 300, and a Y range of 0..10
            // gives 30 pixels per unit. A zero range keeps 1.
            if ((dMaximumY - dMinimumY) != 0)
            {
                dRatioY = dHeight / (dMaximumY - dMinimumY);
            }

            bool bLogScaleX;
            bool bLogScaleY;
            bLogScaleY = (m_axisYLeft.m_scaleType == ScaleType.Logarithmic);
            bLogScaleX = (m_axisXBottom.m_scaleType == ScaleType.Logarithmic);
            double dLogBase;
            dLogBase = m_axisXBottom.m_dLogBase;
            double dLogBin;
            double dLogEnd;
            dLogBin = 0;
            dLogEnd = 1;
            // For a logarithmic X axis, each point is placed by its JUB value between the JUB
            // values of the range ends.
            if (bLogScaleX)
            {
                dLogBin = m_axisXBottom.JUB(dataXMin);
                dLogEnd = m_axisXBottom.JUB(dataXMax);
            }

            //bin/end related calc
            int iStartIndex;
            int iProcessingPointCount;
            // Under the limit the whole ring is reprocessed from the oldest slot on every pass,
            // since overwritten points invalidate anything cached.
            if (m_bPointCountLimitEnabled)
            {
                iProcessingPointCount = m_iDataPointCount;
                iStartIndex = m_iIndexOfFirstPointInArray;
                if (enumRepTag == 0)
                {
                    ZCB.Clear();
                }
                else
                {
                    ADB.Clear();
                }
                m_stat.XMax = double.MinValue; //because entire to be rebuilt series are wanted to be only evaluated now
                m_stat.XMin = double.MaxValue; //because entire to be rebuilt series are wanted to be only evaluated now
                m_stat.VisibleYMin = double.MaxValue;
                m_stat.VisibleYMax = double.MinValue;
            }
            else
            {
                //array caching
                if (enumRepTag == 0)
                {
                    iProcessingPointCount = m_iDataPointCount - GFB;
                    iStartIndex = GFB;
                }
                else
                {
                    iProcessingPointCount = m_iDataPointCount - HFB;
                    iStartIndex = HFB;
                }
            }

            //auto < (defined max)
            PointFloat[] aPoints;
            aPoints = null;
            try
            {
                // Sized for the case where no point is dropped; the unused tail is trimmed at the
                // end.
                aPoints = new PointFloat[iProcessingPointCount];
            }
            catch (System.OutOfMemoryException)
            {
                GC.Collect(); //Force garbage collection.
                try
                {
                    aPoints = new PointFloat[iProcessingPointCount];
                }
                catch (System.OutOfMemoryException e2)
                {
                    if (m_owner != null)
                    {
                        m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(39869), e2.StackTrace, false);
                    }
                    return null;
                }
            }

            float fTmp, fTmpY;
            int iRealIndex;
            int iCachedPointCount;
            iCachedPointCount = 0;
            double tmpXValue, lastXValue;
            double tmpYValue, lastYValue;
            tmpXValue = 0;
            tmpYValue = 0;
            lastXValue = 0;
            lastYValue = 0;
            float fXShift;
            // Xp is added to every X position after mapping.
            fXShift = (float)Xp;
            int iArrayLength;
            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
            {
                iArrayLength = m_aPoints.Length;
            }
            else
            {
                iArrayLength = m_aPointsWithErrors.Length;
            }

            //calc
            for (int i = 0; i < iProcessingPointCount; i++)
            {
                // Walks oldest first by wrapping with modulo the point count; with a full ring of
                // 5 and a start of 3 the slots are read as 3, 4, 0, 1, 2.
                iRealIndex = (i + iStartIndex) % m_iDataPointCount;

                if (iRealIndex < iArrayLength)
                {
                    if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                    {
                        tmpXValue = m_aPoints[iRealIndex].X;
                        tmpYValue = m_aPoints[iRealIndex].Y;
                    }
                    else
                    {
                        tmpXValue = m_aPointsWithErrors[iRealIndex].X;
                        tmpYValue = m_aPointsWithErrors[iRealIndex].Y;
                    }
                }

                // A point whose X and Y both equal the previous stored point adds nothing, so it
                // is skipped before any mapping. The first point of a pass is always kept.
                if ((i > 0) && (tmpXValue == lastXValue) && (tmpYValue == lastYValue))
                {
                    continue;
                }

                lastXValue = tmpXValue;
                lastYValue = tmpYValue;

                if (bLogScaleX)
                {
                    if (bXReverse)
                    {
                        fTmp = (float)(dRight - (m_axisXBottom.JUB(tmpXValue) - dLogBin) * (dWidth - 1) / (dLogEnd - dLogBin));
                    }
                    else
                    {
                        fTmp = (float)(dLeft + (m_axisXBottom.JUB(tmpXValue) - dLogBin) * (dWidth - 1) / (dLogEnd - dLogBin));
                    }
                }
                else
                {
                    // Reversed X counts leftward from dRight. With the numbers above, dRight is
                    // 489, so X = 50 maps to 489 - 224.5 = 264.5.
                    if (bXReverse)
                    {
                        fTmp = (float)(dRight - (tmpXValue - dataXMin) * dRatioX);
                    }
                    else
                    {
                        fTmp = (float)(dLeft + (tmpXValue - dataXMin) * dRatioX);
                    }
                }
                fTmp += fXShift;

                if (bLogScaleY)
                {
                    if (bYReverse)
                    {
                        fTmpY = iSegTop + (float)((m_axisYLeft.JUB(tmpYValue) - m_axisYLeft.ZE) * dHeight / (m_axisYLeft.YE - m_axisYLeft.ZE));
                    }
                    else
                    {
                        fTmpY = iSegTop + iSegHeight - 1 - (float)((m_axisYLeft.JUB(tmpYValue) - m_axisYLeft.ZE) * dHeight / (m_axisYLeft.YE - m_axisYLeft.ZE));
                    }
                }
                else
                {
                    // Screen Y grows downward, so an unreversed axis measures up from the bottom
                    // row iSegTop + iSegHeight - 1 and a reversed one down from iSegTop. With a
                    // top of 20, a height of 301 and a ratio of 30, Y = 4 maps to 20 + 300 - 120 =
                    // 200, or to 20 + 120 = 140 when reversed.
                    if (bYReverse)
                    {
                        fTmpY = iSegTop - (float)((tmpYValue - dMinimumY) * (-dRatioY));
                    }
                    else
                    {
                        fTmpY = iSegTop + iSegHeight - 1 - (float)((tmpYValue - dMinimumY) * dRatioY);
                    }
                }

                //skip points that land on the same coordinate as the previous one
                if ((i == 0) || (fTmp != aPoints[iCachedPointCount - 1].X) || (fTmpY != aPoints[iCachedPointCount - 1].Y))
                {
                    // iCachedPointCount - 1 is a valid index whenever i > 0, because the first
                    // point of the pass is always stored.
                    aPoints[iCachedPointCount].X = fTmp;
                    aPoints[iCachedPointCount].Y = fTmpY;
                    iCachedPointCount++;
                }

                //min max x
                if (tmpXValue < m_stat.XMin)
                {
                    m_stat.XMin = tmpXValue;
                }
                if (tmpXValue > m_stat.XMax)
                {
                    m_stat.XMax = tmpXValue;
                }

                //min max y
                if (tmpYValue < m_stat.VisibleYMin)
                {
                    m_stat.VisibleYMin = tmpYValue;
                }
                if (tmpYValue > m_stat.VisibleYMax)
                {
                    m_stat.VisibleYMax = tmpYValue;
                }
            }

            // The extremes above include points dropped as coordinate duplicates, because they are
            // updated after the drop test; they reflect data values, not drawn positions.
            if (m_iDataPointCount > 0)
            {
                m_stat.StatDataValid = true;
            }
            else
            {
                m_stat.StatDataValid = false;
            }
            // VisiblePointCount grows by the processed count on every pass, dropped points
            // included; PointCount is set to the stored total.
            m_stat.VisiblePointCount += iProcessingPointCount;
            m_stat.PointCount = m_iDataPointCount;

            // Without the limit the marker is left at count - 1, so the next pass begins with the
            // last point of this one and maps it again as its first position.
            if (m_bPointCountLimitEnabled == false)
            {
                if (enumRepTag == 0)
                {
                    GFB = m_iDataPointCount - 1;
                }
                else
                {
                    HFB = m_iDataPointCount - 1;
                }
            }

            //optional trim
            if (iCachedPointCount != iProcessingPointCount)
            {
                // Drops the unused tail left by skipped points; nothing is copied when no point
                // was skipped.
                Array.Resize<PointFloat>(ref aPoints, iCachedPointCount);
            }

            return aPoints;
        }


        /// <summary>
        /// Calculates and returns series graph points. This method performs cached point processing as a part of
        /// optimization.
        /// </summary>
        /// <param name="dataXMin">Minimum range of X axis.</param>
        /// <param name="dataXMax">Maximum range of X axis.</param>
        /// <param name="iGraphWidthRounded">Width of graph area in pixels.</param>
        /// <param name="iSegLeft">X coordinate of left edge of graph area.</param>
        /// <param name="iSegRight">X coordinate of right edge of graph area.</param>
        /// <param name="enumRepTag">0 if primary color.</param>
        /// <param name="Px">x processing shift coordinate.</param>
        /// <param name="iThreadIndex">Index of thread [0,thread count-1].</param>
        /// <param name="Xp">x rendering shift coordinate.</param>
        /// <returns>Processed points.</returns>
        internal override PointFloat[] GRB(double dataXMin, double dataXMax, int iGraphWidthRounded, int iSegLeft, int iSegRight,
            int enumRepTag, double Px, int iThreadIndex, double Xp)
        {
            // Uses the same mapping as FRB, but without dropping duplicates and with X snapped to
            // whole pixels. Without the limit it processes from IFB (enumRepTag 0) or JFB onward
            // and returns null when no points were added since the last pass. Large point sets go
            // to ProcessPointsInThreads instead.
            if (m_axisYLeft == null)
            {
                return null;
            }

            if (m_axisXBottom == null)
            {
                return null;
            }

            if (m_owner == null)
            {
                return null;
            }

            if (m_iDataPointCount == 0)
            {
                return null;
            }

            if (m_owner == null)
            {
                return null;
            }

            int iFixedThreadCount;

            iFixedThreadCount = m_owner.DZB();
            // Threads are used only when m_owner.DZB() returns 2 or more and there are at least
            // 10000 points. For example, 20000 points with DZB() at 4 go threaded, while 9999
            // points stay on this thread whatever DZB() returns.
            if ((iFixedThreadCount >= 2) && (m_iDataPointCount >= 10000))
            {
                return ProcessPointsInThreads(dataXMin, dataXMax, iGraphWidthRounded, iSegLeft, iSegRight, enumRepTag, Px, iThreadIndex, iFixedThreadCount);
            }
            else
            {
                float iSegTop, iSegHeight;
                m_axisYLeft.GetGraphSegmentTopAndHeight(out iSegTop, out iSegHeight);
                double dRatioX, dRatioY;
                dRatioX = 1;
                dRatioY = 1;
                bool bXReverse, bYReverse;
                bXReverse = m_axisXBottom.m_bReversed;
                bYReverse = m_axisYLeft.m_bReversed;
                double dMinimumY, dMaximumY;
                dMinimumY = m_axisYLeft.m_dMinimum;
                dMaximumY = m_axisYLeft.m_dMaximum;
                double dLeft, dWidth, dHeight, dRight;
                dLeft = iSegLeft;
                dRight = iGraphWidthRounded - iSegRight;
                dHeight = iSegHeight - 1;
                if (bXReverse)
                {
                    dRight--;
                }
                dWidth = iGraphWidthRounded - dLeft - iSegRight;
                if ((dataXMax - dataXMin) != 0)
                {
                    dRatioX = (iGraphWidthRounded - 1 - iSegLeft - iSegRight) / (dataXMax - dataXMin);
                }
                if ((dMaximumY - dMinimumY) != 0)
                {
                    dRatioY = dHeight / (dMaximumY - dMinimumY);
                }

                //bin/end related calc
                int iStartIndex;
                int iProcessingPointCount;
                if (m_bPointCountLimitEnabled)
                {
                    iProcessingPointCount = m_iDataPointCount;
                    iStartIndex = m_iIndexOfFirstPointInArray;
                    if (enumRepTag == 0)
                    {
                        CDB.Clear();
                    }
                    else
                    {
                        DDB.Clear();
                    }
                    // Statistics are reset here only when the line is hidden; with the line
                    // visible they are left as they are, and this pass only widens them.
                    if (m_bLineVisible == false)
                    {
                        m_stat.XMax = double.MinValue; //because entire to be rebuilt series are wanted to be only evaluated now
                        m_stat.XMin = double.MaxValue; //because entire to be rebuilt series are wanted to be only evaluated now
                        m_stat.VisibleYMin = double.MaxValue;
                        m_stat.VisibleYMax = double.MinValue;
                    }
                }
                else
                {
                    //array caching
                    if (enumRepTag == 0)
                    {
                        iProcessingPointCount = m_iDataPointCount - IFB;
                        iStartIndex = IFB;
                    }
                    else
                    {
                        iProcessingPointCount = m_iDataPointCount - JFB;
                        iStartIndex = JFB;
                    }
                }

                // No points since the marker means there is nothing to draw, so null is returned.
                if (iProcessingPointCount < 1)
                {
                    return null;
                }

                //auto < (defined max)
                PointFloat[] aPoints;
                aPoints = null;
                try
                {
                    aPoints = new PointFloat[iProcessingPointCount];
                }
                catch (System.OutOfMemoryException)
                {
                    GC.Collect(); //Force garbage collection.
                    try
                    {
                        aPoints = new PointFloat[iProcessingPointCount];
                    }
                    catch (System.OutOfMemoryException e2)
                    {
                        if (m_owner != null)
                        {
                            m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(39869), e2.StackTrace, false);
                        }
                        return null;
                    }
                }

                float tmp, tmpY;
                int iRealIndex;
                int iCachedPointCount;
                iCachedPointCount = 0;
                double tmpXValue;
                double tmpYValue;
                bool bLogScaleXActivated;
                bool bLogScaleYActivated;
                double dAjustedXMin, dAjustedXMax;
                bLogScaleXActivated = (m_axisXBottom.m_scaleType == ScaleType.Logarithmic);
                bLogScaleYActivated = (m_axisYLeft.m_scaleType == ScaleType.Logarithmic);
                double dTmpLogbase;
                dTmpLogbase = m_axisXBottom.m_dLogBase;
                // JUB values of the range ends, used as the span of a logarithmic X axis.
                dAjustedXMin = m_axisXBottom.JUB(dataXMin);
                dAjustedXMax = m_axisXBottom.JUB(dataXMax);
                float fXShift;
                fXShift = (float)Xp;

                //calc
                for (int i = 0; i < iProcessingPointCount; i++)
                {
                    iRealIndex = (i + iStartIndex) % m_iDataPointCount;
                    if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                    {
                        tmpXValue = m_aPoints[iRealIndex].X;
                        tmpYValue = m_aPoints[iRealIndex].Y;
                    }
                    else
                    {
                        tmpXValue = m_aPointsWithErrors[iRealIndex].X;
                        tmpYValue = m_aPointsWithErrors[iRealIndex].Y;
                    }

                    if (bLogScaleXActivated)
                    {
                        if (bXReverse)
                        {
                            tmp = (float)(dRight - (m_axisXBottom.JUB(tmpXValue) - dAjustedXMin) * (dWidth - 1) / (dAjustedXMax - dAjustedXMin));
                        }
                        else
                        {
                            tmp = (float)(dLeft + (m_axisXBottom.JUB(tmpXValue) - dAjustedXMin) * (dWidth - 1) / (dAjustedXMax - dAjustedXMin));
                        }
                    }
                    else
                    {
                        if (bXReverse)
                        {
                            tmp = (float)(dRight - (tmpXValue - dataXMin) * dRatioX);
                        }
                        else
                        {
                            tmp = (float)(dLeft + (tmpXValue - dataXMin) * dRatioX);
                        }
                    }

                    if (bLogScaleYActivated)
                    {
                        if (bYReverse)
                        {
                            tmpY = iSegTop + (float)((m_axisYLeft.JUB(tmpYValue) - m_axisYLeft.ZE) * dHeight / (m_axisYLeft.YE - m_axisYLeft.ZE));
                        }
                        else
                        {
                            tmpY = iSegTop + iSegHeight - 1 - (float)((m_axisYLeft.JUB(tmpYValue) - m_axisYLeft.ZE) * dHeight / (m_axisYLeft.YE - m_axisYLeft.ZE));
                        }
                    }
                    else
                    {
                        if (bYReverse)
                        {
                            tmpY = iSegTop - (float)((tmpYValue - dMinimumY) * (-dRatioY));
                        }
                        else
                        {
                            tmpY = iSegTop + iSegHeight - 1 - (float)((tmpYValue - dMinimumY) * dRatioY);
                        }
                    }

                    //rendering shifts
                    tmp += fXShift;
                    // Rounds X to the nearest whole pixel with halves away from zero: 264.5
                    // becomes 265 and -3.5 becomes -4. The cast truncates toward zero, which is
                    // why negative values subtract 0.5. Y keeps its fraction.
                    if (tmp < 0)
                    {
                        tmp = (int)(tmp - 0.5);
                    }
                    else
                    {
                        tmp = (int)(tmp + 0.5);
                    }
                    aPoints[iCachedPointCount].X = tmp;
                    aPoints[iCachedPointCount].Y = tmpY;
                    iCachedPointCount++;

                    //min max x
                    if (tmpXValue < m_stat.XMin)
                    {
                        m_stat.XMin = tmpXValue;
                    }
                    if (tmpXValue > m_stat.XMax)
                    {
                        m_stat.XMax = tmpXValue;
                    }

                    //min max y
                    if (tmpYValue < m_stat.VisibleYMin)
                    {
                        m_stat.VisibleYMin = tmpYValue;
                    }
                    if (tmpYValue > m_stat.VisibleYMax)
                    {
                        m_stat.VisibleYMax = tmpYValue;
                    }
                }

                if (m_iDataPointCount > 0)
                {
                    m_stat.StatDataValid = true;
                }
                else
                {
                    m_stat.StatDataValid = false;
                }
                m_stat.VisiblePointCount += iProcessingPointCount;
                m_stat.PointCount = m_iDataPointCount;

                // The marker moves past the last point, so the next pass starts with the first
                // point added after this one.
                if (enumRepTag == 0)
                {
                    IFB = m_iDataPointCount;
                }
                else
                {
                    JFB = m_iDataPointCount;
                }

                return aPoints;
            }
        }


        /// <summary>
        /// Processes points in threads.
        /// </summary>
        /// <param name="dataXMin">Minimum range of X axis.</param>
        /// <param name="dataXMax">Maximum range of X axis.</param>
        /// <param name="iGraphWidthRounded">Width of graph area in pixels.</param>
        /// <param name="iSegLeft">X coordinate of left edge of graph area.</param>
        /// <param name="iSegRight">X coordinate of right edge of graph area.</param>
        /// <param name="enumRepTag">0 if primary color.</param>
        /// <param name="Px">x processing shift coordinate.</param>
        /// <param name="iThreadIndex">Index of thread [0,thread count-1].</param>
        /// <param name="threadCount">Number of threads to use.</param>
        /// <returns>Processed points.</returns>
        internal PointFloat[] ProcessPointsInThreads(double dataXMin, double dataXMax, int iGraphWidthRounded, int iSegLeft, int iSegRight, int enumRepTag, double Px, int iThreadIndex, int threadCount)
        {
            // Runs a GRB-style pass on several workers while holding m_lockDataPoints for the
            // whole pass, the wait included. It works out the geometry once, splits the points
            // with ChartTools.DivideArrayForThreads and hands each slice to
            // ProcessPointsThreadTask. After waiting for every worker, it merges their statistics
            // into m_stat and moves IFB or JFB to the point count.
            lock (m_lockDataPoints)
            {
                if (m_axisYLeft == null)
                {
                    return null;
                }

                if (m_axisXBottom == null)
                {
                    return null;
                }
                if (m_owner == null)
                {
                    return null;
                }

                if (m_iDataPointCount == 0)
                {
                    return null;
                }

                float iSegTop, iSegHeight;
                m_axisYLeft.GetGraphSegmentTopAndHeight(out iSegTop, out iSegHeight);
                double dRatioX, dRatioY;
                dRatioX = 1;
                dRatioY = 1;
                double dMinimumY, dMaximumY;
                double dLeft, dWidth, dRight;
                dMinimumY = m_axisYLeft.m_dMinimum;
                dMaximumY = m_axisYLeft.m_dMaximum;
                dLeft = iSegLeft;
                dRight = iGraphWidthRounded - iSegRight;
                dWidth = iGraphWidthRounded - dLeft - iSegRight;
                if ((dataXMax - dataXMin) != 0)
                {
                    dRatioX = (iGraphWidthRounded - 1 - iSegLeft - iSegRight) / (dataXMax - dataXMin);
                }
                if ((dMaximumY - dMinimumY) != 0)
                {
                    dRatioY = (iSegHeight - 1) / (dMaximumY - dMinimumY);
                }

                //bin/end related calc
                bool bXReverse, bYReverse;
                bXReverse = m_axisXBottom.m_bReversed;
                bYReverse = m_axisYLeft.m_bReversed;

                int iStartIndex;
                int iProcessingPointCount;
                if (m_bPointCountLimitEnabled)
                {
                    iProcessingPointCount = m_iDataPointCount;
                    iStartIndex = m_iIndexOfFirstPointInArray;
                    if (enumRepTag == 0)
                    {
                        CDB.Clear();
                    }
                    else
                    {
                        DDB.Clear();
                    }
                    // As in GRB, statistics are reset under the limit only when the line is
                    // hidden.
                    if (m_bLineVisible == false)
                    {
                        m_stat.XMax = double.MinValue; //because entire to be rebuilt series are wanted to be only evaluated now
                        m_stat.XMin = double.MaxValue; //because entire to be rebuilt series are wanted to be only evaluated now
                        m_stat.VisibleYMin = double.MaxValue;
                        m_stat.VisibleYMax = double.MinValue;
                    }
                }
                else
                {
                    //array caching
                    if (enumRepTag == 0)
                    {
                        iProcessingPointCount = m_iDataPointCount - IFB;
                        iStartIndex = IFB;
                    }
                    else
                    {
                        iProcessingPointCount = m_iDataPointCount - JFB;
                        iStartIndex = JFB;
                    }
                }

                // No points since the marker returns null without starting any worker.
                if (iProcessingPointCount < 1)
                {
                    return null;
                }

                //auto < (defined max)
                PointFloat[] aPoints;
                aPoints = null;
                try
                {
                    aPoints = new PointFloat[iProcessingPointCount];
                }
                catch (System.OutOfMemoryException)
                {
                    GC.Collect(); //Force garbage collection.
                    try
                    {
                        aPoints = new PointFloat[iProcessingPointCount];
                    }
                    catch (System.OutOfMemoryException e2)
                    {
                        if (m_owner != null)
                        {
                            m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(39869), e2.StackTrace, false);
                        }
                        return null;
                    }
                }

                ArrayProcessThreadInfo[] aSub;
                // The number of tasks follows the number of parts returned, which can differ from
                // threadCount.
                aSub = ChartTools.DivideArrayForThreads(iProcessingPointCount, threadCount);
                int iThreadCount;
                iThreadCount = aSub.Length;

                //partial min-max's of each thread
                m_aThreadStats = new LineSeriesStat[iThreadCount];
                PointProcessingTask[] aTasks = new PointProcessingTask[iThreadCount];

                //thread init												
                System.Threading.Thread[] aThreads;
                aThreads = new System.Threading.Thread[iThreadCount];
                AutoResetEvent[] aThreadDoneEvents;
                aThreadDoneEvents = new AutoResetEvent[iThreadCount];
                int iSubTag2;
                iSubTag2 = 0;
                // TargetIndex is the running sum of earlier slice counts, so slices fill aPoints
                // back to back: counts of 10000 and 15000 give targets 0 and 10000. StartIndex
                // adds the slice offset to the pass start, and the task wraps it.
                for (int iThread = 0; iThread < iThreadCount; iThread++)
                {
                    //distribute info to threads
                    PointProcessingTask tmp;
                    tmp = new PointProcessingTask();
                    //bounds
                    tmp.SegLeft = iSegLeft;
                    tmp.Right = (float)dRight;
                    tmp.SegTop = iSegTop;
                    tmp.SegHeight = iSegHeight;
                    tmp.DataXMin = dataXMin;
                    tmp.LogScaleY = (m_axisYLeft.m_scaleType == ScaleType.Logarithmic);
                    tmp.LogScaleX = (m_axisXBottom.m_scaleType == ScaleType.Logarithmic);
                    tmp.LogBase = m_axisXBottom.m_dLogBase;
                    tmp.LogXMin = m_axisXBottom.JUB(dataXMin);
                    tmp.LogXMax = m_axisXBottom.JUB(dataXMax);
                    tmp.Width = dWidth;
                    tmp.RatioX = dRatioX;
                    tmp.RatioY = dRatioY;
                    tmp.XReversed = bXReverse;
                    tmp.YReversed = bYReverse;
                    tmp.YMin = dMinimumY;
                    tmp.YMax = dMaximumY;
                    //points of current thread
                    tmp.Points = aPoints;
                    //Stat
                    tmp.Stat = new LineSeriesStat();
                    tmp.Stat.VisibleXMax = double.MinValue;
                    tmp.Stat.VisibleXMin = double.MaxValue;
                    tmp.Stat.XMin = double.MaxValue;
                    tmp.Stat.XMax = double.MinValue;
                    tmp.Stat.VisibleYMin = double.MaxValue;
                    tmp.Stat.VisibleYMax = double.MinValue;
                    aTasks[iThread] = tmp;
                    //loop
                    tmp.StartIndex = iStartIndex + aSub[iThread].StartIndex; //array dependent index
                    tmp.Count = aSub[iThread].Count;
                    tmp.TargetIndex = iSubTag2;

                    // With the render option set, work goes to the thread pool and completion is
                    // seen through a per-task AutoResetEvent. Otherwise a dedicated thread is
                    // started with a null event, and completion is seen by Join.
                    if (m_owner.m_renderOptions.m_bUseThreadPool)
                    {
                        aThreadDoneEvents[iThread] = new AutoResetEvent(false);
                        //use pool
                        System.Threading.ThreadPool.QueueUserWorkItem(ProcessPointsThreadTask, new object[] { tmp, aThreadDoneEvents[iThread] });
                    }
                    else
                    {
                        //create thread
                        System.Threading.ParameterizedThreadStart ts = new System.Threading.ParameterizedThreadStart(ProcessPointsThreadTask);
                        aThreads[iThread] = new System.Threading.Thread(ts);
                        aThreads[iThread].Start(new object[] { tmp, null });
                    }

                    iSubTag2 += aSub[iThread].Count;
                }

                //min max total
                for (int i = 0; i < iThreadCount; i++)
                {
                    //wait
                    if (aThreadDoneEvents[i] != null)
                    {
                        // Waits for each task in creation order; a task's Stat is read only after
                        // its own wait returns.
                        aThreadDoneEvents[i].WaitOne();
                    }
                    else
                    {
                        aThreads[i].Join();
                    }

                    // Keeps each task's record and folds its extremes into the series statistics.
                    m_aThreadStats[i] = aTasks[i].Stat;

                    //data range
                    if (m_aThreadStats[i].XMin < m_stat.XMin)
                    {
                        m_stat.XMin = m_aThreadStats[i].XMin;
                    }
                    if (m_aThreadStats[i].XMax > m_stat.XMax)
                    {
                        m_stat.XMax = m_aThreadStats[i].XMax;
                    }

                    //min max y
                    if (m_aThreadStats[i].VisibleYMax > m_stat.VisibleYMax)
                    {
                        m_stat.VisibleYMax = m_aThreadStats[i].VisibleYMax;
                    }
                    if (m_aThreadStats[i].VisibleYMin < m_stat.VisibleYMin)
                    {
                        m_stat.VisibleYMin = m_aThreadStats[i].VisibleYMin;
                    }
                }

                if (m_iDataPointCount > 0)
                {
                    m_stat.StatDataValid = true;
                }
                else
                {
                    m_stat.StatDataValid = false;
                }
                // VisiblePointCount grows by the processed count, as in the single-thread paths.
                m_stat.VisiblePointCount += iProcessingPointCount;
                m_stat.PointCount = m_iDataPointCount;

                if (enumRepTag == 0)
                {
                    IFB = m_iDataPointCount;
                }
                else
                {
                    JFB = m_iDataPointCount;
                }

                return aPoints;
            }
        }



        /// <summary>
        /// Thread task.
        /// </summary>
        /// <param name="A">Parameters.</param>
        private void ProcessPointsThreadTask(object A)
        {
            //launch in a thread
            object[] aParam;
            // Unpacks the object[] of { task, event } built by ProcessPointsInThreads; the event
            // is null when the task runs on a dedicated thread.
            aParam = A as object[];
            PointProcessingTask tmp;
            tmp = aParam[0] as PointProcessingTask;
            AutoResetEvent autoEvent;
            autoEvent = aParam[1] as AutoResetEvent;

            //simple bound set
            int iSubCount;
            int iSubStart;
            iSubCount = tmp.Count;
            iSubStart = tmp.StartIndex;

            // Returns at once when an axis is missing, but still signals the event; without that
            // Set, the WaitOne in ProcessPointsInThreads would block for good.
            if ((m_axisXBottom == null) || (m_axisYLeft == null))
            {
                if (autoEvent != null)
                {
                    autoEvent.Set();
                }
                return;
            }

            int iActualIndex;
            double tmpXValue;
            double dValueY;
            float fX;
            float fY;

            //loop
            for (int i = 0; i < iSubCount; i++)
            {
                // Wraps past the end of the data: with 12 stored points, a slice starting at 10
                // reads 10, 11, 0, 1 and so on.
                iActualIndex = (iSubStart + i) % m_iDataPointCount;
                if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                {
                    tmpXValue = m_aPoints[iActualIndex].X;
                    dValueY = m_aPoints[iActualIndex].Y;
                }
                else
                {
                    tmpXValue = m_aPointsWithErrors[iActualIndex].X;
                    dValueY = m_aPointsWithErrors[iActualIndex].Y;
                }

                if (tmp.LogScaleX)
                {
                    if (tmp.XReversed)
                    {
                        fX = (float)(tmp.Right - (m_axisXBottom.JUB(tmpXValue) - tmp.LogXMin) * (tmp.Width - 1) / (tmp.LogXMax - tmp.LogXMin));
                    }
                    else
                    {
                        fX = (float)(tmp.SegLeft + (m_axisXBottom.JUB(tmpXValue) - tmp.LogXMin) * (tmp.Width - 1) / (tmp.LogXMax - tmp.LogXMin));
                    }
                }
                else
                {
                    if (tmp.XReversed)
                    {
                        // Same linear mapping as GRB, measured from the task's copied edges and
                        // ratio.
                        fX = tmp.Right - (float)((tmpXValue - tmp.DataXMin) * tmp.RatioX);
                    }
                    else
                    {
                        fX = tmp.SegLeft + (float)((tmpXValue - tmp.DataXMin) * tmp.RatioX);
                    }
                }

                if (tmp.LogScaleY)
                {
                    if (tmp.YReversed)
                    {
                        fY = tmp.SegTop + (float)((m_axisYLeft.JUB(dValueY) - m_axisYLeft.ZE) * (tmp.SegHeight - 1d) / (m_axisYLeft.YE - m_axisYLeft.ZE));
                    }
                    else
                    {
                        fY = tmp.SegTop + tmp.SegHeight - 1f - (float)((m_axisYLeft.JUB(dValueY) - m_axisYLeft.ZE) * (tmp.SegHeight - 1d) / (m_axisYLeft.YE - m_axisYLeft.ZE));
                    }
                }
                else
                {
                    if (tmp.YReversed)
                    {
                        fY = tmp.SegTop - (float)((dValueY - tmp.YMin) * (-tmp.RatioY));
                    }
                    else
                    {
                        fY = tmp.SegTop + tmp.SegHeight - 1f - (float)((dValueY - tmp.YMin) * tmp.RatioY);
                    }
                }

                // Writes only into this task's slice of the shared output array.
                tmp.Points[tmp.TargetIndex + i].X = fX;
                tmp.Points[tmp.TargetIndex + i].Y = fY;

                //min max x
                if (tmpXValue < tmp.Stat.XMin)
                {
                    tmp.Stat.XMin = tmpXValue;
                }
                if (tmpXValue > tmp.Stat.XMax)
                {
                    tmp.Stat.XMax = tmpXValue;
                }

                //min max y
                if (dValueY < tmp.Stat.VisibleYMin)
                {
                    tmp.Stat.VisibleYMin = dValueY;
                }
                if (dValueY > tmp.Stat.VisibleYMax)
                {
                    tmp.Stat.VisibleYMax = dValueY;
                }
            }


            // Signals completion for pooled tasks; a dedicated thread is awaited by Join instead.
            if (autoEvent != null)
            {
                autoEvent.Set();
            }
        }


        /// <summary>
        /// Calculates and returns series error point graph points.
        /// </summary>
        /// <param name="dataXMin">Minimum range of X axis.</param>
        /// <param name="dataXMax">Maximum range of X axis.</param>
        /// <param name="iGraphWidthRounded">Width of graph area in pixels.</param>
        /// <param name="iSegLeft">X coordinate of left edge of graph area.</param>
        /// <param name="iSegRight">X coordinate of right edge of graph area.</param>
        /// <param name="enumRepTag">0 if primary color.</param>
        /// <param name="Px">x processing shift coordinate.</param>
        /// <param name="iThreadIndex">Index of thread [0,thread count-1].</param>
        /// <returns>Processed points.</returns>
        internal virtual SeriesErrorPoint[] IRB(double dataXMin, double dataXMax, int iGraphWidthRounded, int iSegLeft, int iSegRight,
            int enumRepTag, double Px, int iThreadIndex)
        {
            // Maps error points to pixels for error bar drawing. Each result holds the point's
            // pixel X and Y and its four error extents turned into pixel lengths measured from the
            // point. It reads m_aPointsWithErrors only, so it needs PointsType ErrorPoints.
            // Without the limit it continues from KFB (enumRepTag 0) or LFB; with the limit it
            // redoes the ring and clears MFB and OFB, or NFB and PFB.
            if (m_axisYLeft == null)
            {
                return null;
            }
            if (m_axisXBottom == null)
            {
                return null;
            }
            if (m_owner == null)
            {
                return null;
            }
          
            if (m_iDataPointCount == 0)
            {
                return null;
            }
			
            float iSegTop, iSegHeight;
            m_axisYLeft.GetGraphSegmentTopAndHeight(out iSegTop, out iSegHeight);
            double dRatioX, dRatioY;
            dRatioX = 1;
            dRatioY = 1;
            double dMinimumY, dMaximumY;
            dMinimumY = m_axisYLeft.m_dMinimum;
            dMaximumY = m_axisYLeft.m_dMaximum;
            double dLeft, dRight, dWidth, dHeight;
            dRight = iGraphWidthRounded - iSegRight;
            dLeft = iSegLeft;
            dWidth = iGraphWidthRounded - dLeft - iSegRight;
            dHeight = iSegHeight - 1;
            if ((dataXMax - dataXMin) != 0)
            {
                dRatioX = (iGraphWidthRounded - 1 - iSegLeft - iSegRight) / (dataXMax - dataXMin);
            }
            if ((dMaximumY - dMinimumY) != 0)
            {
                dRatioY = dHeight / (dMaximumY - dMinimumY);
            }

            //bin/end related calc
            bool bXReverse, bYReverse;
            bXReverse = m_axisXBottom.m_bReversed;
            bYReverse = m_axisYLeft.m_bReversed;

            int iStartIndex;
            int iProcessingPointCount;
            if (m_bPointCountLimitEnabled)
            {
                iProcessingPointCount = m_iDataPointCount;
                iStartIndex = m_iIndexOfFirstPointInArray;
                if (enumRepTag == 0)
                {
                    MFB.Clear();
                    OFB.Clear();
                }
                else
                {
                    NFB.Clear();
                    PFB.Clear();
                }
                // As in GRB, statistics are reset under the limit only when the line is hidden.
                if (m_bLineVisible == false)
                {
                    m_stat.XMax = double.MinValue; //because entire to be rebuilt series are wanted to be only evaluated now
                    m_stat.XMin = double.MaxValue; //because entire to be rebuilt series are wanted to be only evaluated now
                    m_stat.VisibleYMin = double.MaxValue;
                    m_stat.VisibleYMax = double.MinValue;
                }
            }
            else
            {
                //array caching
                if (enumRepTag == 0)
                {
                    iProcessingPointCount = m_iDataPointCount - KFB;
                    iStartIndex = KFB;
                }
                else
                {
                    iProcessingPointCount = m_iDataPointCount - LFB;
                    iStartIndex = LFB;
                }
            }

            //auto < (defined max)
            SeriesErrorPoint[] aPoints;
            aPoints = null;
            try
            {
                aPoints = new SeriesErrorPoint[iProcessingPointCount];
            }
            catch (System.OutOfMemoryException)
            {
                GC.Collect(); //Force garbage collection.
                try
                {
                    aPoints = new SeriesErrorPoint[iProcessingPointCount];
                }
                catch (System.OutOfMemoryException e2)
                {
                    if (m_owner != null)
                    {
                        m_owner.XBC(ErrorType.MemoryAllocationError, this, SeriesXYText.Get(39869), e2.StackTrace, false);
                    }
                    return null;
                }
            }

            float tmp;
            float tmpY;
            int iRealIndex;
            int iCachedPointCount;
            iCachedPointCount = 0;
            double tmpXValue;
            double tmpYValue;
            bool bLogScaleXActivated;
            bool bLogScaleYActivated;
            double dAjustedXMin, dAjustedXMax;
            bLogScaleXActivated = (m_axisXBottom.m_scaleType == ScaleType.Logarithmic);
            bLogScaleYActivated = (m_axisYLeft.m_scaleType == ScaleType.Logarithmic);
            double dTmpLogbase;
            dTmpLogbase = m_axisXBottom.m_dLogBase;
            dAjustedXMin = m_axisXBottom.JUB(dataXMin);
            dAjustedXMax = m_axisXBottom.JUB(dataXMax);

            for (int i = 0; i < iProcessingPointCount; i++)
            {
                iRealIndex = (i + iStartIndex) % m_iDataPointCount;
                tmpXValue = m_aPointsWithErrors[iRealIndex].X;
                // On a logarithmic X axis the error lengths come from mapping X - ErrorXMinus and
                // X + ErrorXPlus the same way as the point and subtracting, not from scaling by a
                // ratio.
                if (bLogScaleXActivated)
                {
                    if (bXReverse)
                    {
                        tmp = (float)(dRight - (m_axisXBottom.JUB(m_aPointsWithErrors[iRealIndex].X) - dAjustedXMin) * (dWidth - 1) / (dAjustedXMax - dAjustedXMin));
                        aPoints[iCachedPointCount].ErrorXMinus = tmp - (float)(dRight - (m_axisXBottom.JUB(m_aPointsWithErrors[iRealIndex].X - m_aPointsWithErrors[iRealIndex].ErrorXMinus) - dAjustedXMin) * (dWidth - 1) / (dAjustedXMax - dAjustedXMin));
                        aPoints[iCachedPointCount].ErrorXPlus = (float)(dRight - (m_axisXBottom.JUB(m_aPointsWithErrors[iRealIndex].X + m_aPointsWithErrors[iRealIndex].ErrorXPlus) - dAjustedXMin) * (dWidth - 1) / (dAjustedXMax - dAjustedXMin)) - tmp;
                    }
                    else
                    {
                        tmp = (float)(dLeft + (m_axisXBottom.JUB(m_aPointsWithErrors[iRealIndex].X) - dAjustedXMin) * (dWidth - 1) / (dAjustedXMax - dAjustedXMin));
                        aPoints[iCachedPointCount].ErrorXMinus = tmp - (float)(dLeft + (m_axisXBottom.JUB(m_aPointsWithErrors[iRealIndex].X - m_aPointsWithErrors[iRealIndex].ErrorXMinus) - dAjustedXMin) * (dWidth - 1) / (dAjustedXMax - dAjustedXMin));
                        aPoints[iCachedPointCount].ErrorXPlus = (float)(dLeft + (m_axisXBottom.JUB(m_aPointsWithErrors[iRealIndex].X + m_aPointsWithErrors[iRealIndex].ErrorXPlus) - dAjustedXMin) * (dWidth - 1) / (dAjustedXMax - dAjustedXMin)) - tmp;
                    }
                }
                else
                {
                    // On a linear X axis an error length is the value extent times the pixel
                    // ratio: a ratio of 4.49 and an ErrorXPlus of 2 give 8.98. A reversed axis
                    // makes both lengths negative, since X then grows leftward.
                    if (bXReverse)
                    {
                        tmp = (float)(dRight - (m_aPointsWithErrors[iRealIndex].X - dataXMin) * dRatioX);
                        aPoints[iCachedPointCount].ErrorXMinus = (float)(m_aPointsWithErrors[iRealIndex].ErrorXMinus * (-dRatioX));
                        aPoints[iCachedPointCount].ErrorXPlus = (float)(m_aPointsWithErrors[iRealIndex].ErrorXPlus * (-dRatioX));
                    }
                    else
                    {
                        tmp = (float)(dLeft + (m_aPointsWithErrors[iRealIndex].X - dataXMin) * dRatioX);
                        aPoints[iCachedPointCount].ErrorXMinus = (float)(m_aPointsWithErrors[iRealIndex].ErrorXMinus * dRatioX);
                        aPoints[iCachedPointCount].ErrorXPlus = (float)(m_aPointsWithErrors[iRealIndex].ErrorXPlus * dRatioX);
                    }
                }
                tmpYValue = m_aPointsWithErrors[iRealIndex].Y;
                // On a logarithmic Y axis, the Y error lengths likewise come from mapping Y -
                // ErrorYMinus and Y + ErrorYPlus and taking differences from the mapped point.
                if (bLogScaleYActivated)
                {
                    if (bYReverse)
                    {
                        tmpY = iSegTop + (float)((m_axisYLeft.JUB(tmpYValue) - m_axisYLeft.ZE) * (iSegHeight - 1) / (m_axisYLeft.YE - m_axisYLeft.ZE));
                        aPoints[iCachedPointCount].ErrorYMinus = tmpY - (float)(iSegTop + (m_axisYLeft.JUB(tmpYValue - m_aPointsWithErrors[iRealIndex].ErrorYMinus) - m_axisYLeft.ZE) * (iSegHeight - 1) / (m_axisYLeft.YE - m_axisYLeft.ZE));
                        aPoints[iCachedPointCount].ErrorYPlus = (float)(iSegTop + (m_axisYLeft.JUB(tmpYValue + m_aPointsWithErrors[iRealIndex].ErrorYPlus) - m_axisYLeft.ZE) * (iSegHeight - 1) / (m_axisYLeft.YE - m_axisYLeft.ZE)) - tmpY;
                    }
                    else
                    {
                        tmpY = iSegTop + iSegHeight - 1 - (float)((m_axisYLeft.JUB(tmpYValue) - m_axisYLeft.ZE) * (iSegHeight - 1) / (m_axisYLeft.YE - m_axisYLeft.ZE));
                        aPoints[iCachedPointCount].ErrorYMinus = tmpY - (float)(iSegTop + iSegHeight - 1 - ((m_axisYLeft.JUB(tmpYValue - m_aPointsWithErrors[iRealIndex].ErrorYMinus) - m_axisYLeft.ZE) * (iSegHeight - 1) / (m_axisYLeft.YE - m_axisYLeft.ZE)));
                        aPoints[iCachedPointCount].ErrorYPlus = (float)(iSegTop + iSegHeight - 1 - ((m_axisYLeft.JUB(tmpYValue + m_aPointsWithErrors[iRealIndex].ErrorYPlus) - m_axisYLeft.ZE) * (iSegHeight - 1) / (m_axisYLeft.YE - m_axisYLeft.ZE))) - tmpY;
                    }
                }
                else
                {
                    // On a linear Y axis the error lengths are extents times dRatioY: a ratio of
                    // 30 and an ErrorYPlus of 0.5 give 15 pixels, negated on a reversed axis.
                    if (bYReverse)
                    {
                        tmpY = iSegTop - (float)((tmpYValue - dMinimumY) * (-dRatioY));
                        aPoints[iCachedPointCount].ErrorYMinus = m_aPointsWithErrors[iRealIndex].ErrorYMinus * (-dRatioY);
                        aPoints[iCachedPointCount].ErrorYPlus = m_aPointsWithErrors[iRealIndex].ErrorYPlus * (-dRatioY);
                    }
                    else
                    {
                        tmpY = iSegTop + iSegHeight - 1 - (float)((tmpYValue - dMinimumY) * dRatioY);
                        aPoints[iCachedPointCount].ErrorYMinus = m_aPointsWithErrors[iRealIndex].ErrorYMinus * dRatioY;
                        aPoints[iCachedPointCount].ErrorYPlus = m_aPointsWithErrors[iRealIndex].ErrorYPlus * dRatioY;
                    }
                }
                aPoints[iCachedPointCount].X = tmp;
                aPoints[iCachedPointCount].Y = tmpY;

                iCachedPointCount++;

                //min max x
                if (tmpXValue < m_stat.XMin)
                {
                    m_stat.XMin = tmpXValue;
                }
                if (tmpXValue > m_stat.XMax)
                {
                    m_stat.XMax = tmpXValue;
                }

                //min max y
                if (tmpYValue < m_stat.VisibleYMin)
                {
                    m_stat.VisibleYMin = tmpYValue;
                }
                if (tmpYValue > m_stat.VisibleYMax)
                {
                    m_stat.VisibleYMax = tmpYValue;
                }
            }

            if (m_iDataPointCount > 0)
            {
                m_stat.StatDataValid = true;
            }
            else
            {
                m_stat.StatDataValid = false;
            }
            // VisiblePointCount grows by the processed count, as in FRB and GRB.
            m_stat.VisiblePointCount += iProcessingPointCount;
            m_stat.PointCount = m_iDataPointCount;

            // The marker moves past the last point, so the next pass starts with the first new
            // error point.
            if (enumRepTag == 0)
            {
                KFB = m_iDataPointCount;
            }
            else
            {
                LFB = m_iDataPointCount;
            }

            return aPoints;
        }





        /// <summary>
        /// TFB is recomputed from the current m_lineStyle.
        /// </summary>
        internal void LWC()
        {
            TFB = Arction.LightningChartUltimate.AxesThread.KB.YJ(m_lineStyle);
        }


        /// <summary>
        /// After the base reset, every per-pass marker and cached error list is cleared, so each
        /// processing method starts again from the first stored point on its next call.
        /// </summary>
        internal override void CQB()
        {
            base.CQB();

            GFB = 0;
            HFB = 0;
            KFB = 0;
            LFB = 0;
            IFB = 0;
            JFB = 0;

            EFB = 0;
            FFB = 0;

            if (MFB != null) MFB.Clear();
            if (NFB != null) NFB.Clear();
            if (OFB != null) OFB.Clear();
            if (PFB != null) PFB.Clear();
        }


        /// <summary>
        /// Loads series data from CSV file.
        /// </summary>
        /// <param name="fileName">Name of the file to load.</param>
        /// <param name="separator">Character to separate Y, X, errX, errY, etc. values. '.' or ','.</param>
        /// <returns>Success status.</returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file gives false without touching the series.
            if (System.IO.File.Exists(fileName) == false)
            {
                return false;
            }

            bool bSuccess;
            bSuccess = true;

            try
            {
                using (System.IO.StreamReader stmrRead = new System.IO.StreamReader(fileName))
                {
                    char chrPoint, chrSeparator;
                    ChartTools.M(separator, out chrPoint, out chrSeparator); //select characters

                    string line;
                    // The first ReadLine drops the header row that SaveToCSV writes; the second
                    // reads the first data row.
                    line = stmrRead.ReadLine();
                    line = stmrRead.ReadLine();

                    //Points
                    if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
                    {
                        List<SeriesPoint> list;
                        list = new List<SeriesPoint>();
                        while (line != null)
                        {
                            string[] tmp;
                            // Each row is split on chrPoint, and a plain point row must give
                            // exactly two fields. Any other field count stops reading and returns
                            // false, and the series keeps its existing points.
                            tmp = line.Split(chrPoint);
                            if (tmp.Length != 2)
                            {
                                bSuccess = false;
                                break;
                            }
                            else
                            {
                                SeriesPoint point;
                                point = new SeriesPoint();
                                point.X = ParseDoubleFromUnescapedString(tmp[0]);
                                point.Y = ParseDoubleFromUnescapedString(tmp[1]);
                                list.Add(point);
                            }
                            line = stmrRead.ReadLine();
                        }

                        if (bSuccess == true)
                        {
                            // Assigning through Points runs SetPoints and the change notification,
                            // so the limit layout and statistics resets apply to loaded data as
                            // well.
                            Points = list.ToArray();
                        }
                    }
                    //ErrorPoints
                    else if (m_pointsType == Arction.LightningChartUltimate.PointsType.ErrorPoints)
                    {
                        List<SeriesErrorPoint> list;
                        list = new List<SeriesErrorPoint>();
                        while (line != null)
                        {
                            string[] tmp;
                            tmp = line.Split(chrPoint);
                            // An error point row needs six fields in the order X, Y, ErrorXMinus,
                            // ErrorXPlus, ErrorYMinus, ErrorYPlus.
                            if (tmp.Length != 6)
                            {
                                bSuccess = false;
                                break;
                            }
                            else
                            {
                                SeriesErrorPoint point;
                                point = new SeriesErrorPoint();
                                point.X = ParseDoubleFromUnescapedString(tmp[0]);
                                point.Y = ParseDoubleFromUnescapedString(tmp[1]);
                                point.ErrorXMinus = ParseDoubleFromUnescapedString(tmp[2]);
                                point.ErrorXPlus = ParseDoubleFromUnescapedString(tmp[3]);
                                point.ErrorYMinus = ParseDoubleFromUnescapedString(tmp[4]);
                                point.ErrorYPlus = ParseDoubleFromUnescapedString(tmp[5]);
                                list.Add(point);
                            }
                            line = stmrRead.ReadLine();
                        }

                        if (bSuccess == true)
                        {
                            PointsWithErrors = list.ToArray();
                        }
                    }
                    else
                    {
                        // A point type other than the two handled ones loads nothing and returns
                        // false.
                        bSuccess = false;
                    }
                }
            }
            catch
            {
                // Any exception while opening, reading or parsing yields false instead of
                // propagating.
                bSuccess = false;
            }

            return bSuccess;
        }


        /// <summary>
        /// Saves series data to CSV file.
        /// </summary>
        /// <param name="fileName">Name of the file to save.</param>
        /// <param name="separator">Character to separate Y, X, errX, errY, etc. values. '.' or ','.</param>
        /// <returns></returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator) //just add each point. for empty series, 1 empty line is added
        {
            // Any existing file of that name is replaced.
            if (System.IO.File.Exists(fileName) == true)
            {
                System.IO.File.Delete(fileName);
            }

            bool bSuccess;
            bSuccess = false;

            // The writer is disposed when the block ends, which flushes the written rows to the
            // file.
            using (System.IO.StreamWriter err = System.IO.File.CreateText(fileName))
            {
                if ((m_aPoints != null) && (m_pointsType == Arction.LightningChartUltimate.PointsType.Points))
                {
                    int iSize;
                    iSize = m_aPoints.Length;

                    SeriesPoint j;
                    char chrPoint, chrSeparator;
                    ChartTools.M(separator, out chrSeparator, out chrPoint);

                    err.WriteLine("X" + chrSeparator + "Y");
                    // Rows are written oldest first, wrapping with modulo the array length, so a
                    // ring with 5 slots and its oldest at slot 3 comes out as slots 3, 4, 0, 1, 2.
                    // With zero points only the header row is written.
                    for (int i = 0; i < m_iDataPointCount; i++)
                    {
                        j = m_aPoints[(m_iIndexOfFirstPointInArray + i) % iSize];
                        string line;
                        line = string.Format(@"{0}" + chrSeparator + "{1}", ChartTools.O(j.X, chrPoint), ChartTools.O(j.Y, chrPoint));
                        err.WriteLine(line);
                    }
                }
                else if ((m_aPointsWithErrors != null) && (m_pointsType == Arction.LightningChartUltimate.PointsType.ErrorPoints))
                {
                    int iSize;
                    iSize = m_aPointsWithErrors.Length;
                    SeriesErrorPoint j;
                    char chrPoint, chrSeparator;
                    ChartTools.M(separator, out chrSeparator, out chrPoint);
                    // The error header names the six columns in the order LoadFromCSV reads them.
                    err.WriteLine("X" + chrSeparator + "Y" + chrSeparator + "ERR-X-" + chrSeparator + "ERR-X+" + chrSeparator + "ERR-Y-" + chrSeparator + "ERR-Y+");
                    for (int i = 0; i < m_iDataPointCount; i++)
                    {
                        j = m_aPointsWithErrors[(m_iIndexOfFirstPointInArray + i) % iSize];
                        string line;
                        line = string.Format(@"{0}" + chrSeparator + "{1}" + chrSeparator + "{2}" + chrSeparator + "{3}" + chrSeparator + "{4}" + chrSeparator + "{5}",
                            ChartTools.O(j.X, chrPoint), ChartTools.O(j.Y, chrPoint), ChartTools.O(j.ErrorXMinus, chrPoint),
                            ChartTools.O(j.ErrorXPlus, chrPoint), ChartTools.O(j.ErrorYMinus, chrPoint), ChartTools.O(j.ErrorYPlus, chrPoint));
                        err.WriteLine(line);
                    }
                }

                // true is returned whenever the writer was created, even when the array in use is
                // null and no rows were written.
                bSuccess = true;
            }

            return bSuccess;
        }


        [System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context) 
		{
            // [NonSerialized] fields are not restored by deserialization and their initializers do
            // not run, so the four lists are recreated here before a processing pass such as IRB
            // clears them.
            if (MFB == null)
            {
                MFB = new List<Arction.LightningChartUltimate.AxesThread.U>();
            }

            if (NFB == null)
            {
                NFB = new List<Arction.LightningChartUltimate.AxesThread.U>();
            }

            if (OFB == null)
            {
                OFB = new List<Arction.LightningChartUltimate.AxesThread.U>();
            }

            if (PFB == null)
            {
                PFB = new List<Arction.LightningChartUltimate.AxesThread.U>();
            }

            // Settings missing from the stream are replaced by a fresh instance owned by this
            // series.
            if (m_errorBarSettings == null)
            {
                CreateErrorBarSettings();
            }

            // Points made up by the designer are discarded after loading, and the flag is cleared
            // so this happens only once.
            if (m_bPointsCreatedByDesignerRandomizer == true)
			{
				Clear();
				m_bPointsCreatedByDesignerRandomizer = false;
			}

            // The base handler runs after this class's own fields are repaired.
            base.OnDeserialized(context);
		}

        /// <summary>
        /// Returns min and max y values in series from given x-range.
        /// </summary>
        /// <remarks>Good for checking min and max values before plotting series. Useful when optimizing performance.</remarks>
        /// <param name="yMin">Out of Y min value.</param>
        /// <param name="yMax">Out of Y max value.</param>
        /// <param name="xRangeMin">Minimum X value for checking range.</param>
        /// <param name="xRangeMax">Maximum X value for checking range.</param>
        /// <param name="ignoreZeros">Should zeros be ignored on min and max calculation process.</param>
        /// <returns>Success status.</returns>
        public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
        {
            // Both ends of the X range are inclusive; with ignoreZeros, a Y of exactly 0 is left
            // out of both extremes.
            double min = double.MaxValue;
            double max = double.MinValue;

            double tmpY, tmpX;

            if (m_pointsType == Arction.LightningChartUltimate.PointsType.Points)
            {
                // A null array returns false, with the sentinels as outputs.
                if (m_aPoints == null)
                {
                    yMin = min;
                    yMax = max;
                    return false;
                }

                // Scans indices 0..count-1 in storage order. Returns MaxValue/MinValue as min/max
                // and false when no point lies in the range.
                for (int i = 0; i < m_iDataPointCount; i++)
                {
                    tmpX = m_aPoints[i].X;
                    if ((xRangeMin <= tmpX) && (tmpX <= xRangeMax))
                    {
                        tmpY = m_aPoints[i].Y;

                        if ((ignoreZeros == true) && (tmpY == 0))
                        {
                            continue;
                        }

                        if (tmpY > max)
                        {
                            max = tmpY;
                        }
                        if (tmpY < min)
                        {
                            min = tmpY;
                        }
                    }
                }
            }
            else if (m_pointsType == Arction.LightningChartUltimate.PointsType.ErrorPoints)
            {
                if (m_aPointsWithErrors == null)
                {
                    yMin = min;
                    yMax = max;
                    return false;
                }

                for (int i = 0; i < m_iDataPointCount; i++)
                {
                    tmpX = m_aPointsWithErrors[i].X;
                    if ((xRangeMin <= tmpX) && (tmpX <= xRangeMax))
                    {
                        tmpY = m_aPointsWithErrors[i].Y;

                        if ((ignoreZeros == true) && (tmpY == 0))
                        {
                            continue;
                        }

                        if (tmpY > max)
                        {
                            max = tmpY;
                        }
                        if (tmpY < min)
                        {
                            min = tmpY;
                        }
                    }
                }
            }

            yMin = min;
            yMax = max;

            // true only when at least one point passed the filters; for example, a range of 0..10
            // holding Y values 3 and 7 yields 3, 7 and true.
            return min <= max;
        }

		#region properties
		/// <summary>
		/// Series points.
		/// <remarks>This information is related to crosshair calculation and therefore, can't be modified.</remarks>
		/// </summary>
        [Description("Series points.")]
        public SeriesPoint[] Points
        {
			get
			{               
                // Returns the storage array itself, not a copy. Its length can exceed the point
                // count, and with the limit on its order is the ring's (see OldestPointIndex).
                return m_aPoints;
            }
            set
            {
                // Resets counts and statistics through SetPoints, then raises the change
                // notification.
                SetPoints(value);

                ChildPropertyChanged(this, this, 32, "");
            }
        }


        /// <summary>
        /// Series points type.
        /// </summary>
        [DefaultValue(Arction.LightningChartUltimate.PointsType.Points)]
        [Description("Series points.")]
        public PointsType PointsType
        {
            get
            {               
                return m_pointsType;
            }
            set
            {
                // SetPointsType runs only on a real change, so assigning the current type keeps
                // both arrays; the notification is raised either way.
                if (value != m_pointsType)
                {
                    SetPointsType(value);
                }

                m_pointsType = value;

                ChildPropertyChanged(this, this, 32, "");
            }
        }


        /// <summary>
        /// Series points with error tolerance indicators.
        /// </summary>
        [Description("Series points with error tolerance indicators.")]
        public SeriesErrorPoint[] PointsWithErrors
        {
            get
            {
                return m_aPointsWithErrors;
            }
            set
            {
                // Resets counts and statistics through SetPointsWithErrors, then raises the change
                // notification.
                SetPointsWithErrors(value);

                ChildPropertyChanged(this, this, 32, "");
            }
        }


        /// <summary>
        /// Error bars.
        /// </summary>
        [Description("Error bars.")]
        public Arction.LightningChartUltimate.Views.ViewXY.ErrorBarSettings ErrorBars
        {
            get
            {
                return m_errorBarSettings;
            }
            set
            {
                // A null value is turned into fresh settings by SetErrorBars before the
                // notification.
                SetErrorBars(value);
                ChildPropertyChanged(this, this, 32, "");
            }
        }


        /// <summary>
        /// Number of points to be drawn by the chart. If 'false', all the array points are to be drawn, which may affect
        /// performance if usually amount of data is not known.
        /// </summary>
        [DefaultValue(false)]
        [Description("Limit point count by dropping oldest points.")]
        public bool PointCountLimitEnabled
        {
            get
            {
                return m_bPointCountLimitEnabled;
            }
            set
            {
                // Rebuilding the arrays happens inside SetPointCountLimitEnabled before the flag
                // changes; see the order rule there.
                SetPointCountLimitEnabled(value);
                ChildPropertyChanged(this, this, 32, "");
            }
        }


        /// <summary>
        /// Maximum number of points, which is to be visualized.
        /// Please notive that if number of points within source array exceeds this value,
        /// the maximum number of points is truncated, losing most of the old points.
        /// </summary>
        [Description("Point count limit.")]
        [DefaultValue(100)]
        public int PointCountLimit
        {
            get
            {
                return m_iPointCountLimit;
            }
            set
            {
                // Values below 1 are raised to 1, so 0 or -5 become 1, which keeps the modulo by
                // PointCountLimit in AddPoints away from zero.
                if (value < 1)
                {
                    value = 1;
                }

                SetPointCountLimit(value);
                ChildPropertyChanged(this, this, 32, "");
            }
        }


        /// <summary>
        /// Gets index of oldest point. This is commonly non-zero although data is inserted at positions [0,...]. 
        /// This is a result of optimization, where data count limitation is not implemented by Array.Move(...),
        /// but by optimized array distribution.
        /// </summary>
        [Description("Index of oldest point in Points array.")]
        public int OldestPointIndex
        {
            get
            {
                // 0 while the points are contiguous; once a limited ring is full, it is the slot
                // AddPoints overwrites next.
                return m_iIndexOfFirstPointInArray;
            }
        }

        #endregion
	}
}
