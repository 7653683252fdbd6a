using System;
using System.ComponentModel;
using SharpDX;
using Arction.RenderingEngine;
namespace Arction.Wpf.Charting.Views.ViewPie3D {
	/// <summary>
	/// 3D pie draw data.
	/// </summary>
	[Description("3D pie draw data.")]
	class PieDrawData3D
	{

		#region Fields

		/// <summary>
		/// Geometry without data.
		/// </summary>
        [NonSerialized]
        internal Object Geometry = null;

		/// <summary>
		/// Offset vector for pie.
		/// </summary>
        [NonSerialized]
        internal Vector3 Offset = new Vector3();

		/// <summary>
		/// Squared distance to camera.
		/// </summary>
		internal double CameraDistance = double.MaxValue;

		/// <summary>
		/// Pie slice line color vector.
		/// </summary>
        [NonSerialized]
        internal Vector3 LineColor;

		/// <summary>
		/// Series.
		/// </summary>
        internal Arction.Wpf.Charting.Views.ViewPie3D.PieSlice Series;

		/// <summary>
		/// Pie slice text position vector.
		/// </summary>
        [NonSerialized]
        internal Vector3 TextPosition;
		#endregion

		#region Methods


		/// <summary>
		/// Constructor.
		/// </summary>
        [Description("Constructor.")]
        internal PieDrawData3D(Arction.Wpf.Charting.Views.ViewPie3D.PieSlice series)
        {
            this.Series = series;
        }

		/// <summary>
		/// Dispose.
		/// </summary>
        internal void DisposeGeometry()
        {
            // Only the geometry is released here; Series, Offset and TextPosition stay set, so
            // this draw data can be reused for the same slice.
            DrawData.DisposeAndNull(ref this.Geometry);
        }

		/// <summary>
		/// Calculate distance to camera.
		/// </summary>
        [Description("Calculate distance to camera.")]
        internal void CalculateCameraDistance(Vector3 cameraPosition)
        {
            // Squared distance skips the square root and still orders slices by depth correctly,
            // since squaring keeps the order of non-negative distances. The slice's offset vector
            // stands in for its position; until this runs, CameraDistance stays at
            // double.MaxValue, so an unmeasured slice counts as the farthest.
            this.CameraDistance = Vector3.DistanceSquared(this.Offset, cameraPosition);
            double fT = Vector3.DistanceSquared(this.Offset, cameraPosition);
            if (fT < this.CameraDistance)
            {
                this.CameraDistance = fT;
            }
        }
		#endregion
	}
}
