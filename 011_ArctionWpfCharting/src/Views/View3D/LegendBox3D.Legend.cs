// Written from their callers (011's and 025's 3D legend drawing): the category header texts under the drawings' names.
namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class LegendBox3D
    {
        internal string UVB
        {
            get { return PointLineCategoryTitle; }
        }

        internal string TVB
        {
            get { return BarCategoryTitle; }
        }

        internal string SVB
        {
            get { return WaterfallCategoryTitle; }
        }

        internal string VVB
        {
            get { return SurfaceGridCategoryTitle; }
        }

        internal string WVB
        {
            get { return SurfaceMeshCategoryTitle; }
        }

        internal string cjkuy
        {
            get { return PointLineCategoryTitle; }
        }

        internal string cjkux
        {
            get { return BarCategoryTitle; }
        }

        internal string cjkuw
        {
            get { return WaterfallCategoryTitle; }
        }

        internal string cjkuz
        {
            get { return SurfaceGridCategoryTitle; }
        }

        internal string cjkva
        {
            get { return SurfaceMeshCategoryTitle; }
        }
    }
}
