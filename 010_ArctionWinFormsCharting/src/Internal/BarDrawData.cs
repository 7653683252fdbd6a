/*
 * Holds the per-bar drawing data of a bar series as four parallel lists, so entry i of Rectangles,
 * Values, Fills and Indices describes the same bar. Add appends to all four together. Clear
 * empties them for reuse and disposes each fill, while Dispose releases the fills and drops the
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting.Internal
{
	internal class BarDrawData : IDisposable
	{
		public BarDrawData(BarSeries series)
		{
			this.series = series;
			this.Rectangles = new List<RectangleF>();
			this.Values = new List<double>();
			this.Fills = new List<Fill>();
			this.Indices = new List<int>();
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
				if (this.Fills != null)
				{
					ExtensionsClass.FB<Fill>(this.Fills);
				}
				if (this.Values != null)
				{
					this.Values.Clear();
				}
				if (this.Indices != null)
				{
					this.Indices.Clear();
				}
				if (this.Rectangles != null)
				{
					this.Rectangles.Clear();
				}
			}
			// The lists are set to null on both dispose paths, so Clear and Add must not be called
			// after Dispose.
			this.Fills = null;
			this.Values = null;
			this.Indices = null;
			this.Rectangles = null;
		}

		public void Clear()
		{
			this.Rectangles.Clear();
			this.Values.Clear();
			using (List<Fill>.Enumerator enumerator = this.Fills.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.Dispose();
				}
			}
			this.Fills.Clear();
			this.Indices.Clear();
		}

		/// <summary>
		/// Returns the new count, which is one past the added bar's position; for example, adding
		/// to three stored bars returns 4.
		/// </summary>
		public int Add(RectangleF rectangle, double value, Fill fill, int index)
		{
			this.Rectangles.Add(rectangle);
			this.Values.Add(value);
			this.Fills.Add(fill);
			this.Indices.Add(index);
			return this.Rectangles.Count;
		}

		private BarSeries series;

		internal List<RectangleF> Rectangles = new List<RectangleF>();

		internal List<double> Values = new List<double>();

		internal List<Fill> Fills = new List<Fill>();

		internal List<int> Indices = new List<int>();
	}
}
