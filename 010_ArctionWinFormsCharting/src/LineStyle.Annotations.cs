// Written for this build from its callers: the line style's joint (KO) as the annotations and the legend box
// scroll bars hand it to the engine, and the width scaling the scroll bars set.
using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class LineStyle
    {
        /// <summary>How the line's segments are joined, as the engine takes it.</summary>
        internal LineJointMitering RenderScale
        {
            get { return (LineJointMitering)KO; }
        }

        internal LineJointMitering m_iLineRenderingSpace
        {
            get { return (LineJointMitering)KO; }
        }

        /// <summary>How the line width follows the chart's scaling.</summary>
        [NonSerialized]
        internal LineWidthScaling m_enumWidthScaling = LineWidthScaling.None;
    }
}
