/*
 * Ties a ValueRange to the rendering objects drawn for it, stored as untyped entries. Hit tests
 * first check the point against the range's Bounds, inclusive on every edge. Only then is the
 * engine asked about each stored object in order, stopping at the first hit. DisposeDrawData
 * disposes the disposable entries and empties the list for reuse.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingEngine;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting.Internal
{
	internal class ValueRangeDrawData : IDisposable
	{
		private List<object> drawData;

		private ValueRange range;

		public ValueRangeDrawData(ValueRange range)
		{
			this.range = range;
			this.drawData = new List<object>();
		}

		public void DisposeDrawData()
		{
			foreach (object obj in this.drawData)
			{
				if (obj is IDisposable)
				{
					(obj as IDisposable).Dispose();
				}
			}
			this.drawData.Clear();
		}

		public void Add(object data)
		{
			this.drawData.Add(data);
		}

		/// <summary>
		/// Ranges that touch at an end count as overlapping: for 0–10 and 10–20, neither End is
		/// below the other's Start, so the result is true. A null on either side gives false.
		/// </summary>
		public bool Overlaps(ValueRange other)
		{
			return this.range != null && other != null && !(this.range.End < other.Start) && !(other.End < this.range.Start);
		}

		public bool IsMouseOver(int x, int y, IRenderingEngine engine)
		{
			if (this.range != null && (float)this.range.Bounds.X <= x && x <= this.range.Bounds.Right && (float)this.range.Bounds.Y <= y && y <= this.range.Bounds.Bottom)
			{
				for (int i = 0; i < this.drawData.Count; i++)
				{
					object obj = this.drawData[i];
					if (engine.IsMouseOverDrawData(obj, x, y))
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsMouseOverTriangle(int x, int y, IRenderingEngine engine, float tolerance, out int index)
		{
			if (this.range != null && (float)this.range.Bounds.X <= x && x <= this.range.Bounds.Right && (float)this.range.Bounds.Y <= y && y <= this.range.Bounds.Bottom)
			{
				for (int i = 0; i < this.drawData.Count; i++)
				{
					object obj = this.drawData[i];
					if (engine.IsMouseOverTriangleDrawData(obj, x, y, tolerance, out index))
					{
						return true;
					}
				}
			}
			// index is -1 on every miss, including a null range or a point outside Bounds.
			index = -1;
			return false;
		}

		public List<object> DrawData
		{
			get
			{
				return this.drawData;
			}
		}

		public void Dispose()
		{
			ExtensionsClass.FB(this.drawData);
		}
	}
}
