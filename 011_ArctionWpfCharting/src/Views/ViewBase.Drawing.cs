// Written from its callers (the chart's drawing and layout in 011 and 025): what the drawing keeps on the view
// between frames (draw data, rectangles, counts, fonts, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views
{
    public abstract partial class ViewBase
    {
        internal RectangleF m_rectBoundsClipMax;
        internal object SUB;

        /// <summary>The object the mouse highlights in the view (011: cjkoz.axugp, 025: m_mouseInteraction.m_highlightedObject and MouseInteraction.Item; the title drawing: m_highlightElement, m_componentActiveMouseOver).</summary>
        internal class HighlightTarget
        {
            internal object axugp;

            internal object m_highlightedObject
            {
                get { return axugp; }
                set { axugp = value; }
            }

            internal object Item
            {
                get { return axugp; }
                set { axugp = value; }
            }

            internal object m_highlightElement
            {
                get { return axugp; }
                set { axugp = value; }
            }

            internal object m_componentActiveMouseOver
            {
                get { return axugp; }
                set { axugp = value; }
            }
        }

        internal HighlightTarget cjkoz = new HighlightTarget();

        internal HighlightTarget m_mouseInteraction
        {
            get { return cjkoz; }
        }

        internal HighlightTarget MouseInteraction
        {
            get { return cjkoz; }
        }
    }
}
