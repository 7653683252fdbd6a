// Written from its callers: the names 011's annotation drawing and 025's theme code give the text style's font and
// colour (012's AnnotationTextStyle keeps them as a WpfFont and a GDI+ colour).
using Arction.RenderingDefinitions;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting.Annotations
{
    public partial class AnnotationTextStyle
    {
        /// <summary>Theme colour as shown to the user; the theme code sets it together with m_color.</summary>
        internal MediaColor m_colorUI;

        /// <summary>The font as the rendering engine takes it.</summary>
        internal SharedFont cjkkm
        {
            get
            {
                if (m_font == null)
                    return null;
                if (m_font.m_fontWinforms == null)
                    m_font.RecreateWinformsFont();
                return m_font.m_fontWinforms;
            }
            set { m_font = value != null ? new WpfFont(value.qiqwy()) : null; }
        }

        /// <summary>The text colour as the rendering engine takes it.</summary>
        internal ColorRD cjkkl
        {
            get { return ColorRD.FromArgb(m_color.ToArgb()); }
            set { m_color = System.Drawing.Color.FromArgb(value.ToArgb()); }
        }

        /// <summary>The engine's font resource made of the font (011's chart message annotation keeps it here).</summary>
        [System.NonSerialized]
        internal System.IDisposable mohtf;
    }
}
