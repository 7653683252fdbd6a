// Written from its callers (012's 3D bar series): one item a bar series draws (a bar, its value label or a title).
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using SharpDX;

namespace A
{
    internal class IC
    {
        /// <summary>Name (the value label's text).</summary>
        internal string A;
        /// <summary>Title of a title item.</summary>
        internal SeriesTitle3DBar B;
        /// <summary>Original (C) and transformed (F) world matrix.</summary>
        internal SharpDX.Matrix C = SharpDX.Matrix.Identity;
        internal SharpDX.Matrix F = SharpDX.Matrix.Identity;
        /// <summary>Bar geometry.</summary>
        internal DJ G;
        /// <summary>Shared geometry the item is drawn with through its matrices (the ellipsoid bars' unit sphere).</summary>
        internal DJ H;
        /// <summary>World bounding box.</summary>
        internal BoundingBox I;
        internal bool J;
        /// <summary>Index of the bar's value, -1 for items without one.</summary>
        internal int M = -1;
        internal BarDrawItemType3D O = BarDrawItemType3D.Bar;
        internal BarSeries3D N;

        internal IC(BarSeries3D series, BarDrawItemType3D drawItemType)
        {
            N = series;
            O = drawItemType;
        }

        internal IC(BarSeries3D series, BarDrawItemType3D drawItemType, int point)
            : this(series, drawItemType)
        {
            M = point;
        }
    }
}
