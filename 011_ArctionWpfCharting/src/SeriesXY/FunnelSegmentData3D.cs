/*
 * Extends the funnel segment state with 3D data: a position, a bottom text, top and side draw
 * data, a bounds rectangle and 3D point arrays. Disposal frees the top and side draw data first,
 * then lets the base free the rest.
 */
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.SeriesXY
{
	internal class FunnelSegmentData3D : FunnelSegmentData
	{
		public FunnelSegmentData3D()
		{
			this.bottomText = "";
			this.topDrawData = null;
			this.sideDrawData = null;
			this.bounds3D = default(RectangleRD);
			// Only the label, connector and bottom arrays are made here, with 3 points each; the
			// outline, shadow and top arrays stay null until assigned.
			this.labelPoints3D = new PointFloat3D[3];
			this.connectorPoints3D = new PointFloat3D[3];
			this.bottomPoints3D = new PointFloat3D[3];
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.topDrawData != null)
				{
					this.topDrawData.Dispose();
				}
				if (this.sideDrawData != null)
				{
					this.sideDrawData.Dispose();
				}
			}
			this.topDrawData = null;
			this.sideDrawData = null;
			base.Dispose(disposing);
		}

		internal PointDouble3D position;

		internal string bottomText;

		internal DrawData topDrawData;

		internal DrawData sideDrawData;

		internal RectangleRD bounds3D;

		internal PointFloat3D[] outlinePoints3D;

		internal PointFloat3D[] labelPoints3D;

		internal PointFloat3D[] shadowPoints3D;

		internal PointFloat3D[] connectorPoints3D;

		internal PointFloat3D[] topPoints3D;

		internal PointFloat3D[] bottomPoints3D;
	}
}
