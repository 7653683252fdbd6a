/*
 * Caches one entry per bar in four parallel lists (rectangle, value, fill, source index), which
 * Add fills in step so one position across all four describes one bar. Clear disposes every fill
 * and empties the lists so the cache can be reused. Dispose passes the fills to a helper, clears
 * the other lists and then nulls all four, so the cache can't be used after that.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.SeriesXY
{
	internal class BarRenderCache : IDisposable
	{
		public BarRenderCache(BarSeries series)
		{
			this.series = series;
			this.rectangles = new List<RectangleRD>();
			this.values = new List<double>();
			this.fills = new List<Fill>();
			this.indices = new List<int>();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.fills != null)
				{
					ExtensionsClass.qiqug<Fill>(this.fills);
				}
				if (this.values != null)
				{
					this.values.Clear();
				}
				if (this.indices != null)
				{
					this.indices.Clear();
				}
				if (this.rectangles != null)
				{
					this.rectangles.Clear();
				}
			}
			// The fields are nulled even when not disposing, so a second Dispose finds only nulls
			// and skips the cleanup.
			this.fills = null;
			this.values = null;
			this.indices = null;
			this.rectangles = null;
		}

		public void Clear()
		{
			this.rectangles.Clear();
			this.values.Clear();
			foreach (Fill fill in this.fills)
			{
				fill.Dispose();
			}
			this.fills.Clear();
			this.indices.Clear();
		}

		public int Add(RectangleRD rectangle, double value, Fill fill, int index)
		{
			this.rectangles.Add(rectangle);
			this.values.Add(value);
			this.fills.Add(fill);
			this.indices.Add(index);
			// The new count is the one-based position of the added bar: the third Add returns 3,
			// and its items sit at index 2 in each list.
			return this.rectangles.Count;
		}

		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Only rectangles is recreated empty here, since it is NonSerialized; the other lists
			// keep whatever they were deserialized with.
			this.rectangles = new List<RectangleRD>();
		}

		private BarSeries series;

		[NonSerialized]
		internal List<RectangleRD> rectangles = new List<RectangleRD>();

		internal List<double> values = new List<double>();

		internal List<Fill> fills = new List<Fill>();

		internal List<int> indices = new List<int>();
	}
}
