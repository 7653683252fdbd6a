/*
 * Holds the drawing data for one item of a 3D bar series, and finds how close that item's bounding
 * box comes to a camera position. The eight corners of the box are cached and rebuilt only while
 * RebuildBoundingBoxPoints is true. After BoundingBox changes, set that flag before the next
 * distance calculation, or the old corners are measured.
 */
namespace Arction.Wpf.Charting
{
    using System.ComponentModel;
    using SharpDX;
    using Arction.RenderingEngine;
    using Arction.Wpf.Charting.Series3D;
    using Arction.Wpf.Charting.Titles;

    // ***************************************************
    // 3D Bars draw items.
    // ***************************************************
    #region Bar3DDrawItem

    [Description("3D Bar draw item data.")]
    internal class Bar3DDrawItem
    {
        #region Constructors

        [Description("Constructor.")]
        internal Bar3DDrawItem(BarSeries3D series, BarDrawItemType3D drawItemType)
        {
            this.Series = series;
            this.DrawItemType = drawItemType;
        }

        /// <summary>
        /// Use this overload when the item belongs to a specific data point; the other constructor
        /// leaves Point at -1.
        /// </summary>
        [Description("Constructor.")]
        internal Bar3DDrawItem(BarSeries3D series, BarDrawItemType3D drawItemType, int point)
        {
            this.Series = series;
            this.DrawItemType = drawItemType;
            this.Point = point;
        }

        #endregion

        #region Public methods

        [Description("Calculate distance to camera.")]
        internal void CalculateDistanceToCamera(Vector3 cameraPosition)
        {
            // Starting at MaxValue lets the loop below keep the smallest corner distance, since
            // any real distance replaces it.
            this.CameraDistance = double.MaxValue;

            //Calculate bounding box corners.
            if (this.RebuildBoundingBoxPoints)
            {
                // Corners 0 to 3 lie on the Minimum.Z face and corners 4 to 7 on the Maximum.Z
                // face, in the same X/Y order.
                boundingBoxPoints[0] = new Vector3(BoundingBox.Maximum.X, BoundingBox.Maximum.Y, BoundingBox.Minimum.Z);
                boundingBoxPoints[1] = new Vector3(BoundingBox.Maximum.X, BoundingBox.Minimum.Y, BoundingBox.Minimum.Z);
                boundingBoxPoints[2] = new Vector3(BoundingBox.Minimum.X, BoundingBox.Minimum.Y, BoundingBox.Minimum.Z);
                boundingBoxPoints[3] = new Vector3(BoundingBox.Minimum.X, BoundingBox.Maximum.Y, BoundingBox.Minimum.Z);

                boundingBoxPoints[4] = new Vector3(BoundingBox.Maximum.X, BoundingBox.Maximum.Y, BoundingBox.Maximum.Z);
                boundingBoxPoints[5] = new Vector3(BoundingBox.Maximum.X, BoundingBox.Minimum.Y, BoundingBox.Maximum.Z);
                boundingBoxPoints[6] = new Vector3(BoundingBox.Minimum.X, BoundingBox.Minimum.Y, BoundingBox.Maximum.Z);
                boundingBoxPoints[7] = new Vector3(BoundingBox.Minimum.X, BoundingBox.Maximum.Y, BoundingBox.Maximum.Z);

                this.RebuildBoundingBoxPoints = false;
            }

            for (int i = 0; i < 8; i++)
            {
                // The result is a squared distance, which still orders corners correctly. Corners
                // 3 and 4 units away give 9 and 16, so CameraDistance ends at 9.
                double distance = Vector3.DistanceSquared(boundingBoxPoints[i], cameraPosition);
                if (distance < this.CameraDistance)
                {
                    this.CameraDistance = distance;
                }
            }
        }
        #endregion

        #region Variables
        internal Matrix OriginalMatrix = Matrix.Identity;
        internal Matrix TransformMatrix = Matrix.Identity;
        internal string Name;
        internal SeriesTitle3DBar SeriesTitle;
        internal double CameraDistance = double.MaxValue;
        internal DrawData DrawData;
        internal BoundingBox BoundingBox;
        internal bool Visible;
        internal BarSeries3D Series;
        /// <summary>
        /// Stays -1 when the item was built without a point index.
        /// </summary>
        internal int Point = -1;
        internal BarDrawItemType3D DrawItemType = BarDrawItemType3D.Bar;

        //Cache for bar bounding box corners.
        internal bool RebuildBoundingBoxPoints = true;
        /// <summary>
        /// Filled only when RebuildBoundingBoxPoints is true; otherwise the last corners are
        /// reused.
        /// </summary>
        private Vector3[] boundingBoxPoints = new Vector3[8];
        #endregion
    }
    #endregion
}
