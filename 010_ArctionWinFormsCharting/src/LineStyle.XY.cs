// Written for this build from its callers (the XY view's zoom rectangles, the polygon series and the line
// collection): the line style's joint (KO) under the names they hand it to the engine by.
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class LineStyle
    {
        internal LineJointMitering m_iThicknessPatternScale
        {
            get { return (LineJointMitering)KO; }
        }

        internal LineJointMitering m_iAutoAdjustLineWidthRange
        {
            get { return (LineJointMitering)KO; }
        }

        internal LineJointMitering m_enumJointMitering
        {
            get { return (LineJointMitering)KO; }
            set { KO = (A.JB)value; }
        }
    }
}
