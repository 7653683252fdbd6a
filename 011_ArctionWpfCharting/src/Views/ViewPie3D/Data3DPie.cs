/*
 * Holds the 3D drawing state for one pie slice: the slice itself, its rendering draw data, its
 * projected positions and a squared distance to the camera. CalcDistance reads ProjectedCenter, so
 * that must be set before it is called. Dispose releases the draw data.
 */
using System;

using Arction.RenderingEngine;

using SharpDX;
using SharpDXColor = SharpDX.Color;
using SharpDXColor4 = SharpDX.Color4;
using System.ComponentModel;


namespace Arction.Wpf.Charting.Views.ViewPie3D
{
    [Description("3D pie draw data.")]
    class Data3DPie
    {
        #region Constructors

        [Description("Constructor.")]
        internal Data3DPie(PieSlice pie)
        {
            this.Pie = pie;
        }

        #endregion

        #region Internal methods
        
        internal void Dispose()
        {
            DrawData.DisposeAndNull(ref this.DrawData);
        }

        [Description("Calculate distance to camera.")]
        internal void CalcDistance(Vector3 cameraPos)
        {
            // A squared distance skips the square root. It ranks slices the same way the true
            // distance would, but it is not in world units.
            this.Distance = Vector3.DistanceSquared(this.ProjectedCenter, cameraPos);


            double d = Vector3.DistanceSquared(this.ProjectedCenter, cameraPos);
            if (d < this.Distance)
            {
                this.Distance = d;
            }
        }

        #endregion

        #region Data
        
        [NonSerialized]
        internal DrawData DrawData = null;

        [NonSerialized]
        internal Vector3 ProjectedCenter;

        [NonSerialized]
        internal Vector3 ProjectedPinPos;

        [NonSerialized]
        internal Vector3 ProjectedPinPosTarget;

        /// <summary>
        /// Stays at double.MaxValue until CalcDistance runs.
        /// </summary>
        internal double Distance = double.MaxValue;

        internal PieSlice Pie;

        #endregion
    }
}
