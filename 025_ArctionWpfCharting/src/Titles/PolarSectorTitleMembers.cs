// Written from its callers (the polar sector drawing of 011 and 025, the half-donut control): the title's font and
// colour as the engine takes them, its measured text rectangle and whether its place is to be worked out again, and
// the user's mouse interaction.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    public partial class PolarSectorTitle
    {
        /// <summary>Set while the title's place must be worked out again (025: m_bLandscapeDirty; 011: cjklq).</summary>
        [System.NonSerialized]
        internal bool m_bLandscapeDirty = true;

        /// <summary>Measured text (025: m_rectTextBound; 011: cjkzq).</summary>
        [System.NonSerialized]
        internal RectangleRD m_rectTextBound = RectangleRD.Empty;

        [System.NonSerialized]
        internal RectangleRD cjkzq;

        internal bool cjklq
        {
            get { return m_bLandscapeDirty; }
            set { m_bLandscapeDirty = value; }
        }

        internal SharedFont cjkkm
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

        internal ColorRD cjkkl
        {
            get { return m_color; }
        }

        /// <summary>Whether the user may use the title with the mouse.</summary>
        public bool AllowUserInteraction
        {
            get { return m_bMouseInteraction; }
            set { m_bMouseInteraction = value; }
        }
    }
}
