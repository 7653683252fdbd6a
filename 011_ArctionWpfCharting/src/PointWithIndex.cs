/*
 * Pairs a float X/Y position with the integer index of the source data point it was made from.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
	[Serializable]
	[Description("Point with index to source data point.")]
	internal struct PointWithIndex
	{
		public PointWithIndex(float x, float y, int index)
		{
			this.X = x;
			this.Y = y;
			this.Index = index;
		}

		public override string ToString()
		{
			return "";
		}

		[Description("X value.")]
		public float X;

		[Description("Y value.")]
		public float Y;

		/// <summary>
		/// The constructor does no checks, so any int is stored as given, negative values included.
		/// </summary>
		public int Index;
	}
}
