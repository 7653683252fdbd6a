/*
 * Groups draw data items under one bounds value and answers mouse hit tests against them. A point
 * must first fall inside the bounds rectangle; only then is the rendering engine asked about each
 * item, in list order, and the first hit wins. ClearDrawData and the replace step dispose the
 * items they remove, and Dispose hands the list to a helper. The list is not serialized and is
 * made again, empty, after deserialization. Several internal properties return this same list
 * under other names, and a separate field holds a combined draw data item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.SeriesXY
{
	internal partial class DrawDataGroup : IDisposable
	{
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// The list is NonSerialized, so without this step it would be null after
			// deserialization and every add or hit test would throw.
			this.drawDataList = new List<DrawData>();
		}

		public DrawDataGroup(fxplx bounds)
		{
			this.bounds = bounds;
			this.drawDataList = new List<DrawData>();
		}

		public void ClearDrawData()
		{
			// AddDrawData accepts null, so null entries can be present and are skipped here.
			foreach (DrawData drawData in this.drawDataList)
			{
				if (drawData != null)
				{
					drawData.Dispose();
				}
			}
			this.drawDataList.Clear();
		}

		public void AddDrawData(DrawData drawData)
		{
			this.drawDataList.Add(drawData);
		}

		public void AddDrawData(DrawData[] drawDataArray)
		{
			// A null array throws here, and null items inside an array are added as they are.
			foreach (DrawData item in drawDataArray)
			{
				this.drawDataList.Add(item);
			}
		}

		public bool Overlaps(fxplx other)
		{
			// The result is true unless this.bounds.jrduh < other.jrdug or other.jrduh <
			// this.bounds.jrdug, so equal values count as overlapping (jrduh 5 against jrdug 5
			// overlaps). A null on either side gives false.
			return this.bounds != null && other != null && (!(this.bounds.jrduh < other.jrdug) && !(other.jrduh < this.bounds.jrdug));
		}

		public bool IsMouseOver(int x, int y, IRenderingEngine engine)
		{
			// This cheap check runs before the engine is asked and includes every edge. With X 10
			// and Right 30, x from 10 through 30 passes.
			if (this.bounds != null && this.bounds.jrdul.X <= x && x <= this.bounds.jrdul.Right && this.bounds.jrdul.Y <= y && y <= this.bounds.jrdul.Bottom)
			{
				for (int i = 0; i < this.drawDataList.Count; i++)
				{
					DrawData drawData = this.drawDataList[i];
					if (engine.IsMouseOverDrawData(drawData, x, y))
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsMouseOverTriangle(int x, int y, IRenderingEngine engine, float tolerance, out int triangleIndex)
		{
			if (this.bounds != null && this.bounds.jrdul.X <= x && x <= this.bounds.jrdul.Right && this.bounds.jrdul.Y <= y && y <= this.bounds.jrdul.Bottom)
			{
				for (int i = 0; i < this.drawDataList.Count; i++)
				{
					DrawData drawData = this.drawDataList[i];
					if (engine.IsMouseOverTriangleDrawData(drawData, x, y, tolerance, out triangleIndex))
					{
						return true;
					}
				}
			}
			// The engine sets triangleIndex on every call; it is reset to -1 only when nothing was
			// hit.
			triangleIndex = -1;
			return false;
		}

		/// <summary>
		/// Returns the live list, not a copy, so changes a caller makes show up in the group.
		/// </summary>
		public List<DrawData> DrawDataList
		{
			get
			{
				return this.drawDataList;
			}
		}

		// The draw data list and its add step under the other names the drawing gives them (011: bwbgt, hxvel;
		// 025: L, H; and segmentList, m_listVertices, m_lstDrawData, Items), and the draw data combined from the
		// list (setDrawData, Set).
		internal List<DrawData> bwbgt { get { return this.drawDataList; } }
		internal List<DrawData> L { get { return this.drawDataList; } }
		internal List<DrawData> segmentList { get { return this.drawDataList; } }
		internal List<DrawData> m_listVertices { get { return this.drawDataList; } }
		internal List<DrawData> m_lstDrawData { get { return this.drawDataList; } }
		internal List<DrawData> Items { get { return this.drawDataList; } }

		/// <summary>
		/// The group's draw data replaced by one (built again, or combined and shifted from what the group held): the
		/// replaced draw data is freed.
		/// </summary>
		internal void hxvel(DrawData drawData)
		{
			// The new item is skipped if it is already in the list, so it is not disposed just
			// before being added back; every other non-null item is disposed.
			foreach (DrawData old in this.drawDataList)
			{
				if (old != null && old != drawData)
				{
					old.Dispose();
				}
			}
			this.drawDataList.Clear();
			AddDrawData(drawData);
		}

		internal void H(DrawData drawData)
		{
			hxvel(drawData);
		}

		/// <summary>
		/// Set only by setDrawData; ClearDrawData, hxvel and Dispose don't touch it.
		/// </summary>
		[NonSerialized]
		internal DrawData m_combinedDrawData;

		internal void setDrawData(DrawData drawData)
		{
			this.m_combinedDrawData = drawData;
		}

		internal void Set(DrawData drawData)
		{
			setDrawData(drawData);
		}

		public void Dispose()
		{
			ExtensionsClass.qiqug<DrawData>(this.drawDataList);
		}

		[NonSerialized]
		private List<DrawData> drawDataList;

		private fxplx bounds;
	}
}
