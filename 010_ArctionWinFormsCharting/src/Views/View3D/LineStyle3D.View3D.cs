// Written for this build from its callers (the 3D point line series' line drawing).
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class LineStyle3D
    {
        /// <summary>The joints the engine's 3D line drawing takes, under the series' name: this build's 3D line style
        /// keeps no joint setting, so its lines are drawn without joints.</summary>
        internal LineJointMitering m_iLineSolidLength
        {
            get { return LineJointMitering.None; }
        }
    }
}
