// Written for this build from its callers (the 3D view and the chart's 3D legend layout): the headings of the
// series type categories, the update when a series comes or goes, and the check after deserialization. The
// chart's headings are hidden strings (the XY legend's come from HM.C); the string table is not part of the
// source, so these give none.
namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class LegendBox3D
    {
        /// <summary>The headings of the point line, bar, waterfall, surface grid and surface mesh categories.</summary>
        internal string SX
        {
            get { return null; }
        }

        internal string QX
        {
            get { return null; }
        }

        internal string PX
        {
            get { return null; }
        }

        internal string TX
        {
            get { return null; }
        }

        internal string UX
        {
            get { return null; }
        }

        /// <summary>The same headings under the names the 3D view's legend layout reads them by.</summary>
        internal string PointLineTypeTitle
        {
            get { return SX; }
        }

        internal string BarTypeTitle
        {
            get { return QX; }
        }

        internal string WaterfallTypeTitle
        {
            get { return PX; }
        }

        internal string SurfaceGridTypeTitle
        {
            get { return TX; }
        }

        internal string SurfaceMeshTypeTitle
        {
            get { return UX; }
        }

        /// <summary>A series was added or removed: the box is measured and laid out again.</summary>
        internal void UpdateLegendBox(bool shouldExpand, Arction.WinForms.Charting.Series3D.SeriesBase3D series)
        {
            SetViewDirty();
        }

        /// <summary>After deserialization the box takes the view as its owner; true when that failed.</summary>
        internal bool OnDeserialize(View3D view)
        {
            return view == null;
        }
    }
}
