// Written for this build from its callers: what the main control's 3D axis drawing (LightningChartUltimate.Axis3DDrawData.cs)
// keeps on a 3D axis title: whether it is to be placed again, and the angle it was drawn at.
namespace Arction.WinForms.Charting.Titles
{
    public partial class AxisTitle3D
    {
        [System.NonSerialized]
        internal bool NeedsUpdate = true;

        [System.NonSerialized]
        internal double m_dLocalAngle;
    }

    public partial class SeriesTitle3D
    {
        /// <summary>Where the main control's 3D pie frame (LightningChartUltimate.Bars3DAndPie3D.cs) last drew the title.</summary>
        [System.NonSerialized]
        internal System.Drawing.RectangleF lastValidScreenRectangle;
    }
}
