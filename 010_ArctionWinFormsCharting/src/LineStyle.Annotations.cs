// Written for this build from its callers: the line style's joint (KO) as the annotations, the legend box scroll
// bars, the series, scale breaks and zoom rectangles hand it to the engine (other builds' names at the engine's
// joint argument), its colour as ARGB, and the width scaling the scroll bars set.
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

        internal LineJointMitering m_gapColor
        {
            get { return (LineJointMitering)KO; }
        }

        internal LineJointMitering SecondaryColorArgb
        {
            get { return (LineJointMitering)KO; }
        }

        internal LineJointMitering DrawColorSecondary
        {
            get { return (LineJointMitering)KO; }
        }

        /// <summary>The line colour as ARGB, as the engine takes it.</summary>
        internal int DrawColor
        {
            get { return m_color.ToArgb(); }
        }

        /// <summary>The colour slider the line is drawn with (the Smith axis's grid lines set None).</summary>
        [NonSerialized]
        internal ColorSliderType m_colorSliderType;

        /// <summary>How the line width follows the chart's scaling.</summary>
        [NonSerialized]
        internal LineWidthScaling m_enumWidthScaling = LineWidthScaling.None;
    }
}
