/*
 * Preallocated parallel arrays of one length, holding for each entry float coordinates, double
 * values, an X axis, a Y axis and a segment limit; index i in every array belongs to the same
 * entry.
 */
using System.Windows;
using Arction.Wpf.Charting.Axes;
namespace Arction.Wpf.Charting.SeriesXY
{
	internal class SegmentLimitBuffer
	{
		public SegmentLimitBuffer(int count)
		{
			// A count of 0 gives empty arrays, and a negative count throws.
			this.xCoordinates = new float[count];
			this.yCoordinates = new float[count];
			this.xValues = new double[count];
			this.yValues = new double[count];
			this.axesX = new AxisX[count];
			this.axesY = new AxisY[count];
			this.limits = new LimitYToSegment[count];
		}

		public float[] xCoordinates;

		public float[] yCoordinates;

		public double[] xValues;

		public double[] yValues;

		public AxisX[] axesX;

		public AxisY[] axesY;

		public LimitYToSegment[] limits;
	}
}
