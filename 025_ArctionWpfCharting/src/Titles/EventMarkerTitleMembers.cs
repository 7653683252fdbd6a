// Written from its callers (the event marker drawing of 011 and 025): the label's font and colour as the engine takes
// them, its theme colour, and its measured rectangles.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    public partial class EventMarkerTitle
    {
        internal System.Windows.Media.Color m_colorUI;

        /// <summary>Measured text (011: m_rectMeasuredText, m_rectFMeasured; 025: m_xdbDummyLabel) and label bounds.</summary>
        [System.NonSerialized]
        internal RectangleRD m_rectMeasuredText = RectangleRD.Empty;

        [System.NonSerialized]
        internal RectangleRD m_rectFMeasured;

        [System.NonSerialized]
        internal Arction.RenderingDefinitions.RectangleRD m_xdbDummyLabel = Arction.RenderingDefinitions.RectangleRD.Empty;

        [System.NonSerialized]
        internal System.Drawing.Rectangle m_measuredLabelBounds;

        internal SharedFont cachedFont
        {
            get
            {
                if (m_font == null)
                    return null;
                if (m_font.m_fontWinforms == null)
                    m_font.CalculateWinformsFont();
                return m_font.m_fontWinforms;
            }
        }

        /// <summary>The text colour as the engine takes it (011's drawing's name).</summary>
        internal ColorRD m_textStyle
        {
            get { return m_color; }
        }
    }
}
