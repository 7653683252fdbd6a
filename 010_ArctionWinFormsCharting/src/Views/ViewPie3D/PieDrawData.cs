/*
 * Holds per-slice rendering state for a 3D pie: the slice, a rendering object, a center and two
 * auxiliary points, plus a camera distance derived from the center. CalculateDistanceToCamera
 * reads Center, so Center must be set before calling it.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

using SharpDX;



namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    /// <summary>
    /// 3D pie draw data.
    /// </summary>
    [Description("3D pie draw data.")]
    internal partial class PieDrawData
    {
        [NonSerialized]
        internal object DrawObject;
        internal Arction.WinForms.Charting.Views.ViewPie3D.PieSlice Slice;
        [NonSerialized]
        internal Vector3 Center;
        [NonSerialized]
        internal Vector3 AuxPoint1;
        [NonSerialized]
        internal Vector3 AuxPoint2;
        /// <summary>
        /// Starts at double.MaxValue, so a slice whose distance was never calculated compares as
        /// farthest from the camera.
        /// </summary>
        internal double DistanceToCamera = double.MaxValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        internal PieDrawData(Arction.WinForms.Charting.Views.ViewPie3D.PieSlice slice)
        {
            Slice = slice;
        }




        internal void DisposeDrawData()
        {
            DrawData.DisposeAndNull(ref DrawObject);

        }

        /// <summary>
        /// Calculate distance to camera.
        /// </summary>
        [Description("Calculate distance to camera.")]
        internal void CalculateDistanceToCamera(Vector3 cameraPosition)
        {
            // Stores the squared distance, which avoids a square root. For example, Center (0,0,0)
            // and camera (3,4,0) give 25, not 5.
            DistanceToCamera = Vector3.DistanceSquared(Center, cameraPosition);

            double f = Vector3.DistanceSquared(Center, cameraPosition);
            if (f < DistanceToCamera)
                DistanceToCamera = f;
        }





    }
}
