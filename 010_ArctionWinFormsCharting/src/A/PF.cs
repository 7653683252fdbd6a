// Written for this build from its callers: one 3D bar as the main control draws the bar series (sorted far to near
// by its camera distance), under the names the main control uses for the bar draw item's data.
using Arction.RenderingEngine;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Titles;
using SharpDX;

namespace A
{
    /// <summary>
    /// A 3D bar's draw item: its label text (A), value title (C), world matrix (F), mesh draw data (I), bounding box
    /// (J), squared distance to the camera (L) and series (M); U measures the distance.
    /// </summary>
    internal class PF : BarDrawItemData3D
    {
        /// <summary>The bar's mesh, drawn with the world matrix F.</summary>
        internal DrawData I;

        internal PF(BarSeries3D barSeries, BarDrawItemType3D drawItemType)
            : base(barSeries, drawItemType)
        {
        }

        internal PF(BarSeries3D barSeries, BarDrawItemType3D drawItemType, int barIndex)
            : base(barSeries, drawItemType, barIndex)
        {
        }

        internal string A
        {
            get { return text; }
            set { text = value; }
        }

        internal SeriesTitle3DBar C
        {
            get { return title; }
            set { title = value; }
        }

        internal ref SharpDX.Matrix F
        {
            get { return ref worldMatrix; }
        }

        internal ref BoundingBox J
        {
            get { return ref boundingBox; }
        }

        internal double L
        {
            get { return distance; }
        }

        internal BarSeries3D M
        {
            get { return barSeries; }
        }

        internal void U(Vector3 camera)
        {
            CalculateCameraDistance(camera);
        }
    }
}
