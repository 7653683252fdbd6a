/*
 * Tracks touch points by id and keeps a separate list of ids in arrival order, so GetPoints
 * returns points in the order their ids first came. An update overwrites the point in place and
 * keeps the id's position. Remove drops the id from both the dictionary and the list.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
	internal class TouchPointCache
	{
		/// <summary>
		/// The capacity is only a starting size; both collections grow past it.
		/// </summary>
		public TouchPointCache(int capacity = 2)
		{
			this.points = new Dictionary<uint, PointFloat>(capacity);
			this.order = new List<uint>(capacity);
		}

		public int Count
		{
			get
			{
				return this.points.Count;
			}
		}

		public bool AddOrUpdate(uint id, PointFloat point)
		{
			if (this.points.ContainsKey(id))
			{
				// A formatted message is passed to a helper before the point is overwritten, and
				// the id keeps its place in order.
				fxpmm.acovh(string.Format(fxpqt.yfrbm(29484), id, point));
				this.points[id] = point;
				return true;
			}
			fxpmm.acovh(string.Format(fxpqt.yfrbm(29458), id, point));
			this.points.Add(id, point);
			this.order.Add(id);
			// Returns true for an update and false for a new id. Adding 7, then 3, then updating 7
			// leaves the order as 7, 3.
			return false;
		}

		public bool Remove(uint id)
		{
			if (this.points.ContainsKey(id))
			{
				this.points.Remove(id);
				this.order.Remove(id);
				return true;
			}
			return false;
		}

		/// <summary>
		/// On a miss the ref value is left untouched, so the caller's earlier value stands.
		/// </summary>
		public bool TryGet(uint id, ref PointFloat point)
		{
			if (this.points.ContainsKey(id))
			{
				point = this.points[id];
				return true;
			}
			return false;
		}

		public PointFloat[] GetPoints()
		{
			PointFloat[] array = new PointFloat[this.order.Count];
			for (int i = 0; i < this.order.Count; i++)
			{
				array[i] = this.points[this.order[i]];
			}
			return array;
		}

		public void Clear()
		{
			fxpmm.acovk(fxpqt.yfrbm(29691), new object[]
			{
				DateTime.Now.ToString(fxpqt.yfrbm(29603))
			});
			this.points.Clear();
			this.order.Clear();
		}

		[NonSerialized]
		private Dictionary<uint, PointFloat> points;

		private List<uint> order;
	}
}
