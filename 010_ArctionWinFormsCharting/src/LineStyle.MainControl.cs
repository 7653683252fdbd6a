// Written for this build from its callers: the line style's joint as the engine takes it and its colour, under the
// names the main control's point-line drawing (LightningChartUltimate.PointLineSeriesGeometry.cs) uses.
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class LineStyle
    {
        internal LineJointMitering LineJoin
        {
            get { return (LineJointMitering)KO; }
        }

        /// <summary>The colour (ARGB) the line is drawn in when it is not highlighted.</summary>
        internal int m_patternColor
        {
            get { return m_color.ToArgb(); }
        }
    }
}
