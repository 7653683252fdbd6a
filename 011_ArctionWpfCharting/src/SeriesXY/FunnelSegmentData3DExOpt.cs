/*
 * Adds just a 3D position to the funnel segment state, and its Dispose simply passes through to
 * the base class.
 */
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.SeriesXY
{
	internal class FunnelSegmentData3DExOpt : FunnelSegmentData
	{
		public FunnelSegmentData3DExOpt()
		{
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		internal PointDouble3D position;
	}
}
