// Written from its callers (the chart's drawing in 011 and 025): the fill's and the border's colours, theme colours,
// widths and cached draw data under the names those callers use, and the fill copy under 011's name.
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    public partial class Fill
    {
        /// <summary>Theme colours (WPF) of the colour and the gradient colour.</summary>
        internal MediaColor m_colorUI;
        internal MediaColor m_colorGradientUI;

        /// <summary>Draw data the drawing caches for the fill.</summary>
        internal DrawData KN;
        internal DrawData LN;
        internal DrawData cjkko;
        internal DrawData cjkkq;

        internal ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }

        internal ColorRD cjkkp
        {
            get { return m_colorGradient; }
            set { m_colorGradient = value; }
        }

        internal ColorRD m_color1
        {
            get { return cjkkl; }
            set { cjkkl = value; }
        }

        internal ColorRD m_fillColorStart
        {
            get { return cjkkl; }
            set { cjkkl = value; }
        }

        internal ColorRD m_gradientColor
        {
            get { return cjkkp; }
            set { cjkkp = value; }
        }

        internal ColorRD m_fillColorEnd
        {
            get { return cjkkp; }
            set { cjkkp = value; }
        }

        /// <summary>A copy of the fill without owner (025: DRC, 011: ctbrg).</summary>
        internal static Fill DRC(Fill source, bool isClearFilter)
        {
            return CreateCopy(source, isClearFilter);
        }

        internal static Fill ctbrg(Fill source, bool isClearFilter)
        {
            return CreateCopy(source, isClearFilter);
        }

        /// <summary>The same copy as a series' legend icon fill (the name 025's legend icon code calls).</summary>
        internal static Fill GetLegendIconFill(Fill source, bool isClearFilter)
        {
            return CreateCopy(source, isClearFilter);
        }

        /// <summary>Releases the fill's render caches (the print's stand-in fills when the chart's own come back).</summary>
        internal void CleanUp()
        {
            DisposeRenderCache();
        }
    }

    public partial class Border
    {
    }

    public partial class BitmapFill
    {
    }

    public partial class Shadow
    {
        /// <summary>Theme colour (WPF) of the shadow.</summary>
        internal MediaColor m_colorUI;

        internal ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    public partial class PaletteStep
    {
        internal ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }
}
