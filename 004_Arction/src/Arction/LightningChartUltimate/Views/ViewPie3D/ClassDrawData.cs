namespace Arction.WinForms.Charting.Views.ViewPie3D
{
	using System.ComponentModel;
	using SharpDX;
	using Arction.WinForms.Charting.Resources.Buffers_ViewPie;

	/// <summary>
	/// 3D pie draw data.
	/// </summary>
	[Description("3D pie draw data.")]
	internal class ClassDrawData
	{
		internal PieSegmentBuffer buffer;
		internal Vector3 center;
		internal Vector3 cornerA;
		internal Vector3 cornerB;
		internal PieSlice slice;
		/// <summary>
		/// Stays at double.MaxValue until CalculateDistanceToCamera runs.
		/// </summary>
		internal double distanceToCamera = double.MaxValue;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Pie slice that owns the data.</param>
		[Description("Constructor.")]
		internal ClassDrawData(PieSlice owner)
		{
			slice = owner;
		}

		/// <summary>
		/// Calculate distance to camera.
		/// </summary>
		/// <param name="cameraPosition">Camera position.</param>
		[Description("Calculate distance to camera.")]
		internal void CalculateDistanceToCamera(Vector3 cameraPosition)
		{
			// Squared distance keeps the ordering and skips a square root. Center (3,4,0) with the
			// camera at the origin gives 25, not 5.
			distanceToCamera = Vector3.DistanceSquared(center, cameraPosition);
			double distance = Vector3.DistanceSquared(center, cameraPosition);
			if (distance < distanceToCamera)
				distanceToCamera = distance;
		}
	}
}
