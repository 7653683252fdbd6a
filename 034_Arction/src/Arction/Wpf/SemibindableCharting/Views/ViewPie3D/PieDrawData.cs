/*
 * Holds the drawing state of one 3D pie slice: its draw-data object, center point, start and end
 * directions, and the squared distance from the center to a given point.
 */
using System;
using System.ComponentModel;

using SharpDX.Mathematics;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Series3D;

namespace Arction.Wpf.SemibindableCharting.Views.ViewPie3D
{
	[Description("3D pie draw data.")]
	class PieDrawData
	{
		[NonSerialized]
		internal object m_ddDrawData;
		
		[NonSerialized]
		internal Vector3 m_pointCenter;
		
		[NonSerialized]
		internal Vector3 m_directionStart;
		
		[NonSerialized]
		internal Vector3 m_directionEnd;

		internal PieSlice m_pieSlice;

		internal double m_dDistanceToCamera = double.MaxValue;

		[Description("Constructor.")]
		internal PieDrawData(PieSlice pieSlice)
		{
			m_pieSlice = pieSlice;
		}
		
		internal void FreeDrawData(LightningChartUltimate chart)
		{
			// With no chart or no m_rd, nothing is disposed and m_ddDrawData is kept.
			if(chart != null && chart.m_rd != null)
			{
				chart.m_rd.DisposeDrawData(m_ddDrawData);
				m_ddDrawData = null;
			}
		}
		
		[Description("Calculate distance to camera.")]
		internal void CalculateDistanceToCamera(Vector3 vector)
		{
			// Squared distance from the slice center; center (0,0,0) and point (3,4,0) give 25.
			m_dDistanceToCamera = Vector3.DistanceSquared(m_pointCenter, vector);
			double dist = Vector3.DistanceSquared(this.m_pointCenter, vector);
			if(dist < this.m_dDistanceToCamera)
			{
				this.m_dDistanceToCamera = dist;
			}
		}
	}	
}
