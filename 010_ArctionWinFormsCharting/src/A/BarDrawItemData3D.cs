/*
 * Holds the per-item data used to draw one element of a 3D bar series (a bar or another
 * BarDrawItemType3D) and measures how near that element is to the camera. CalculateCameraDistance
 * takes the eight corners of boundingBox, caches them on its first call and stores in distance the
 * smallest squared distance from any corner to the camera point. The bounding box must therefore
 * be set before the first call. Later changes to it do not move the cached corners.
 */
namespace A
{
    using System;
    using System.ComponentModel;
    using Arction.WinForms.Charting;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Annotations;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.View3D;
    using Arction.WinForms.Charting.Series3D;
    using Arction.WinForms.Charting.Titles;
    using Arction.RenderingEngine;
    using SharpDX;

    [Description("3D Bar draw item data.")]
    internal class BarDrawItemData3D
    {
        internal String text;
        internal SeriesTitle3DBar title;
        internal Object tag;
        internal BoundingBox boundingBox;
        internal Boolean highlighted;
        internal BarSeries3D barSeries;
        internal SharpDX.Matrix worldMatrix = SharpDX.Matrix.Identity;
        internal SharpDX.Matrix rotationMatrix = SharpDX.Matrix.Identity;
        /// <summary>
        /// Stays at Double.MaxValue until CalculateCameraDistance runs, and afterwards holds a
        /// squared distance, not a plain one.
        /// </summary>
        internal Double distance = Double.MaxValue;
        /// <summary>
        /// Remains -1 when the two-argument constructor is used, because only the three-argument
        /// constructor sets a bar index.
        /// </summary>
        internal Int32 barIndex = -1;
        internal BarDrawItemType3D drawItemType = BarDrawItemType3D.Bar;
        /// <summary>
        /// True until the corner cache in points has been filled; CalculateCameraDistance clears it
        /// after the first fill.
        /// </summary>
        internal Boolean bFirst = true;
        /// <summary>
        /// Cache of the eight bounding box corners, written once and reused by every later distance
        /// calculation.
        /// </summary>
        private Vector3[] points = new Vector3[8];

        [Description("Constructor.")]
        internal BarDrawItemData3D(BarSeries3D barSeries, BarDrawItemType3D drawItemType)
        {
            this.barSeries = barSeries;
            this.drawItemType = drawItemType;
        }

        [Description("Constructor.")]
        internal BarDrawItemData3D(BarSeries3D barSeries, BarDrawItemType3D drawItemType, Int32 barIndex)
        {
            this.barSeries = barSeries;
            this.drawItemType = drawItemType;
            this.barIndex = barIndex;
        }

        [Description("Calculate distance to camera.")]
        internal void CalculateCameraDistance(Vector3 camera)
        {
            // Reset before the search so that the loop below keeps only the minimum corner
            // distance of this call.
            distance = double.MaxValue;

            if (this.bFirst)
            {
                // Corners 0 to 3 lie on the Minimum.Z face and corners 4 to 7 on the Maximum.Z
                // face, with the same X/Y order on both faces.
                this.points[0] = new Vector3(this.boundingBox.Maximum.X, boundingBox.Maximum.Y, boundingBox.Minimum.Z);
                this.points[1] = new Vector3(this.boundingBox.Maximum.X, boundingBox.Minimum.Y, boundingBox.Minimum.Z);
                this.points[2] = new Vector3(this.boundingBox.Minimum.X, boundingBox.Minimum.Y, boundingBox.Minimum.Z);
                this.points[3] = new Vector3(this.boundingBox.Minimum.X, boundingBox.Maximum.Y, boundingBox.Minimum.Z);
                this.points[4] = new Vector3(this.boundingBox.Maximum.X, boundingBox.Maximum.Y, boundingBox.Maximum.Z);
                this.points[5] = new Vector3(this.boundingBox.Maximum.X, boundingBox.Minimum.Y, boundingBox.Maximum.Z);
                this.points[6] = new Vector3(this.boundingBox.Minimum.X, boundingBox.Minimum.Y, boundingBox.Maximum.Z);
                this.points[7] = new Vector3(this.boundingBox.Minimum.X, boundingBox.Maximum.Y, boundingBox.Maximum.Z);
                this.bFirst = false;
            }

            // Takes the nearest corner using squared distances, which skips the square root but
            // keeps the same ordering; for a box from (0,0,0) to (1,1,1) and a camera at (3,0,0),
            // corner (1,0,0) gives 4, so distance becomes 4.
            for (Int32 cnt = 0; cnt < points.Length; cnt++)
            {
                Double dValue = Vector3.DistanceSquared(points[cnt], camera);
                if (dValue < distance)
                {
                    distance = dValue;
                }
            }
        }
    }
}
