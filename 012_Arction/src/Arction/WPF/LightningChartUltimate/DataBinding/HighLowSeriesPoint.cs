using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Arction.WPF.LightningChartUltimate.DataBinding
{
    /// <summary>
    /// Single data point for HighLowSeries.
    /// </summary>
    public struct HighLowSeriesPoint
    {
        private double m_x;
        private double m_yHigh;
        private double m_yLow;

		/// <summary>
		/// X coordinate.
		/// </summary>
        public double X
        {
            get { return this.m_x; }
            set { this.m_x = value; }
        }

		/// <summary>
		/// Y high value.
		/// </summary>
        public double YHigh
        {
            get { return m_yHigh; }
            set { m_yHigh = value; }
        }

		/// <summary>
		/// Y low value.
		/// </summary>
        public double YLow
        {
            get { return m_yLow; }
            set { m_yLow = value; }
        }
    }

    /// <summary>
	/// Single data point for HighLowSeriesDateTime.
    /// </summary>
    public struct HighLowSeriesDateTimePoint
    {
		private DateTime m_x;
		private double m_yHigh;
        private double m_yLow;

		/// <summary>
		/// X coordinate.
		/// </summary>
		public DateTime X
        {
            get { return m_x; }
            set { m_x = value; }
        }

		/// <summary>
		/// Y high value.
		/// </summary>
		public double YHigh
        {
            get { return m_yHigh; }
            set { m_yHigh = value; }
        }

		/// <summary>
		/// Y low value.
		/// </summary>
		public double YLow
        {
            get { return m_yLow; }
            set { m_yLow = value; }
        }
    }

	/// <summary>
	/// Series data base. For internal use only.
	/// </summary>
	/// <typeparam name="T">Type of series data point.</typeparam>
	public abstract class SeriesData<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Collection change events raised while the series has no parent collection. They are
		/// stored here rather than raised, to be handled when the series is attached.
		/// </summary>
		internal List<NotifyCollectionChangedEventArgs> m_pendingChanges;
		internal int m_yAxisIndex;
		internal SeriesDataCollection m_parent;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SeriesData()
			: base()
		{
			m_pendingChanges = new List<NotifyCollectionChangedEventArgs>();
			m_yAxisIndex = 0;
			m_parent = null;
		}
	}

	/// <summary>
	/// Data base for HighLow series. For internal use only.
	/// </summary>
	/// <typeparam name="T">Type of data.</typeparam>
	public abstract class HighLowSeriesDataBase<T> : SeriesData<T>, ISeriesData
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public HighLowSeriesDataBase() : base()
		{ }

		#region ISeriesData Members

		/// <summary>
		/// Gets or sets <see cref="SeriesDataCollection"/> it belongs to.
		/// </summary>
		public SeriesDataCollection Parent
		{
			get => m_parent;
			set => m_parent = value;
		}

		/// <summary>
		/// Gets or sets index of Y-axis the series is attached to.
		/// </summary>
		public int YAxisIndex
		{
			get => m_yAxisIndex;
			set => m_yAxisIndex = value;
		}

		/// <summary>
		/// Gets type of series.
		/// </summary>
		public SeriesType Type => SeriesType.HighLowSeries;

		#endregion
		/// <summary>
		/// Without a parent, the event is stored, not raised, so handlers on CollectionChanged see
		/// nothing until the series is attached.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (m_parent == null)
			{
				m_pendingChanges.Add(e);
			}
			else
			{
				base.OnCollectionChanged(e);
			}
		}
	}

    /// <summary>
    ///  Data class for raw HighLowSeries.
    /// </summary>
    public class HighLowSeriesData : HighLowSeriesDataBase<HighLowSeriesPoint>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public HighLowSeriesData() : base()
        { }

        /// <summary>
        /// Adds range.
        /// </summary>
        /// <param name="xValues">X values array.</param>
        /// <param name="yValues">First index value must be 2 because array contains high and low values.</param>
        public void AddRange(double[] xValues, double[,] yValues)
        {
            // xValues sets the point count. yValues must have 2 rows and at least that many
            // columns, or indexing throws partway through the loop, after some points have already
            // been added.
            int len = xValues.Length;
            HighLowSeriesPoint[] rangeArray = new HighLowSeriesPoint[len];

            // Adds to the underlying list directly so that no Add event fires per item. A single
            // event for the whole range follows.
            IList<HighLowSeriesPoint> list = this.Items;
            HighLowSeriesPoint pt;
            for (int i = 0; i < len; i++)
            {
				pt = new HighLowSeriesPoint
				{
					X = xValues[i],
					YHigh = yValues[0, i],
					YLow = yValues[1, i]
				};
				rangeArray[i] = pt;
                list.Add(rangeArray[i]);
            }

            // One Add event without a start index covers the whole range.
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, rangeArray);
            OnCollectionChanged(args);
        }

        /// <summary>
        /// Removes range.
        /// </summary>
        /// <param name="startIndex">Start Index.</param>
        /// <param name="count">Number of items to be removed.</param>
        public void RemoveRange(int startIndex, int count)
        {
            // Removing at startIndex count times takes a contiguous block, since later items shift
            // down. For example, startIndex 2 and count 3 removes the old items 2, 3 and 4. Too
            // large a range throws after a partial removal.
            IList<HighLowSeriesPoint> list = this.Items;

            // Cache values to notify changed event.
            HighLowSeriesPoint[] removedItems = new HighLowSeriesPoint[count];

            for (int i = 0; i < count; i++)
            {
                removedItems[i] = list[startIndex];
                list.RemoveAt(startIndex);
            }

            // One Remove event for the block, without a start index.
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems);
            OnCollectionChanged(args);
        }
    }

    /// <summary>
    ///  Data class for raw HighLowSeries.
    /// </summary>
    public class HighLowSeriesDateTimeData : HighLowSeriesDataBase<HighLowSeriesDateTimePoint>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public HighLowSeriesDateTimeData() : base()
        { }

        /// <summary>
        /// Adds range.
        /// </summary>
        /// <param name="xValues">X values array.</param>
        /// <param name="yValues">First index value must be 2 because array contains high and low values.</param>
        public void AddRange(DateTime[] xValues, double[,] yValues)
        {
            int len = xValues.Length;
            HighLowSeriesDateTimePoint[] rangeArray = new HighLowSeriesDateTimePoint[len];

            // A struct, so each array store and list add copies the current values. Reusing one
            // variable is safe.
            HighLowSeriesDateTimePoint pt = new HighLowSeriesDateTimePoint();
            IList<HighLowSeriesDateTimePoint> list = this.Items;
            for (int i = 0; i < len; i++)
            {
                pt.X = xValues[i];
                // Row 0 holds high and row 1 holds low here.
                pt.YHigh = yValues[0, i];
                pt.YLow = yValues[1, i];
                rangeArray[i] = pt;
                // Adds to the underlying list directly, so a single Add event covers the range
                // instead of one per point.
                list.Add(pt);
            }

            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, rangeArray);
            OnCollectionChanged(args);
        }
    }

    /// <summary>
    ///  Data class for raw HighLowSeries.
    /// </summary>
    public class HighLowSeriesTimeData : HighLowSeriesData
    {
        public HighLowSeriesTimeData() : base()
        { }
    }
}
