using System;
using Arction.WinForms.Charting.Axes;
using System.ComponentModel;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting {
	/// <summary>
	/// Graph segment info. Needed when showing multiple Y axes stacked.
	/// </summary>
	[Serializable()]
	[Description("Graph segment info. Needed when showing multiple Y axes stacked.")]
	public class GraphSegmentInfo
	{
		/// <summary>
		/// Graph height.
		/// </summary>
		[Description("Graph height.")]
		public float GraphHeight;

		/// <summary>
		/// Segment count.
		/// </summary>
		[Description("Segment count.")]
		public int SegmentCount;

		/// <summary>
		/// First segment top.
		/// </summary>
		[Description("First segment top.")]
		public float FirstSegmentTop;
		
		/// <summary>
		/// Segment top coordinates.
		/// </summary>
		[Description("Segment top coordinates.")]
		public float[] SegmentTops;

		/// <summary>
		/// Segment bottom coordinates.
		/// </summary>
		[Description("Segment bottom coordinates.")]
		public float[] SegmentBottoms;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GraphSegmentInfo()
		{
		}

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The string form is always empty, so the field values never show up in debugger or
			// log output.
			return "";
		}
	}
}
