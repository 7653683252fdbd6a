/*
 * Defines X/Y and DateTime/Y point structs for area series and typed collections that hold them.
 * AddRange and RemoveRange change the underlying Items list directly. Each then raises one
 * collection-changed event that carries every point it added or removed. Until a collection has a
 * Parent, those events are stored in m_pendingChanges instead of reaching the base SeriesData
 * handler.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Arction.WPF.LightningChartUltimate;
using System.Windows;
using Arction.WPF.Direct3D9;
using Arction.WPF.LightningChartUltimate.ErrorMessages;

namespace Arction.WPF.LightningChartUltimate.DataBinding
{
	public struct AreaSeriesPoint
	{
		double m_x, m_y;
		public double X
		{
			get { return m_x; }
			set { m_x = value; }
		}
		public double Y
		{
			get { return m_y; }
			set { m_y = value; }
		}
	}
	public struct AreaSeriesDateTimePoint
	{
		DateTime m_x;
		double m_y;

		public DateTime X
		{
			get { return m_x; }
			set { m_x = value; }
		}
		public double Y
		{
			get { return m_y; }
			set { m_y = value; }
		}
	}

	public abstract class AreaSeriesDataBase<T> : SeriesData<T>, ISeriesData
	{
		public AreaSeriesDataBase()
		{

		}

		public SeriesDataCollection Parent
		{
			get
			{
				return m_parent;
			}
			set
			{
				m_parent = value;
			}
		}

		public int YAxisIndex
		{
			get
			{
				return m_yAxisIndex;
			}
			set
			{
				m_yAxisIndex = value;
			}
		}

		public SeriesType Type
		{
			get
			{
				return SeriesType.AreaSeries;
			}
		}

		/// <summary>
		/// Without a Parent the event is added to m_pendingChanges and the base handler is not
		/// called; once Parent is set, events go straight to the base handler.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (m_parent == null)
			{
				m_pendingChanges.Add(e);
				return;
			}

			base.OnCollectionChanged(e);
		}
	}

	public class AreaSeriesData : AreaSeriesDataBase<AreaSeriesPoint>
	{
		public AreaSeriesData()
		{
		}

		public void AddRange(double[,] xyValues)
		{
			// Length counts every element and Rank is 2 for this array, so a [2, 5] array gives 10
			// / 2 = 5 points; row 0 supplies X and row 1 supplies Y.
			int pointCounts = xyValues.Length / xyValues.Rank;
			AreaSeriesPoint[] newPointsArray = new AreaSeriesPoint[pointCounts];
			IList<AreaSeriesPoint> items = Items;

			double valX, valY;
			// One struct is reused for every point; as a value type, each array slot and each Add
			// stores its own copy.
			AreaSeriesPoint dataPoint = new AreaSeriesPoint();

			for (int i = 0; i < pointCounts; i++)
			{
				valX = xyValues[0, i]; valY = xyValues[1, i];
				dataPoint.X = valX; dataPoint.Y = valY;
				newPointsArray[i] = dataPoint;
				items.Add(newPointsArray[i]);
			}

			//notify change
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newPointsArray);
			this.OnCollectionChanged(e);
		}

		public void RemoveRange(int startIndex, int count)
		{
			IList<AreaSeriesPoint> items = this.Items;
			AreaSeriesPoint[] oldPointsArray = new AreaSeriesPoint[count];

			// Removing at startIndex each time works because each removal shifts later items down:
			// for a, b, c, d, RemoveRange(1, 2) removes b then c and the event reports [b, c].
			for (int i = 0; i < count; i++)
			{
				oldPointsArray[i] = items[startIndex];
				items.RemoveAt(startIndex);
			}

			//notify change
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldPointsArray);
			this.OnCollectionChanged(e);
		}
	}

	public class AreaSeriesDateTimeData : AreaSeriesDataBase<AreaSeriesDateTimePoint>
	{
		public AreaSeriesDateTimeData()
		{
		}

		public void AddRange(DateTime[] xValues, double[] yValues)
		{
			// The count comes from xValues alone; yValues is read at the same indexes, so it must
			// hold at least as many entries.
			int pointCounts = xValues.Length;
			AreaSeriesDateTimePoint[] newPointsArray = new AreaSeriesDateTimePoint[pointCounts];

			AreaSeriesDateTimePoint dataPoint = new AreaSeriesDateTimePoint();
			IList<AreaSeriesDateTimePoint> items = Items;
			for (int i = 0; i < pointCounts; i++)
			{
				dataPoint.X = xValues[i];
				dataPoint.Y = yValues[i];

				newPointsArray[i] = dataPoint;
				items.Add(dataPoint);
			}

			//notify change
			NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newPointsArray);
			this.OnCollectionChanged(e);
		}
	}

	public class AreaSeriesTimeData : AreaSeriesData
	{
		public AreaSeriesTimeData()
		{
		}
	}
}
