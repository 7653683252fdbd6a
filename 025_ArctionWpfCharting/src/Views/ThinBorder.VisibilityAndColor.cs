// Written from its callers (the XY frame, ThinBorderXY, the colour themes): whether the border is drawn, and whether it is drawn behind the
// series (the XY view's border says so by its RenderBehindSeries).
namespace Arction.Wpf.Charting.Views
{
    public partial class ThinBorder
    {
        /// <summary>The border colour as the themes set it for the user (with m_Color).</summary>
        internal System.Windows.Media.Color m_ColorUI;

        /// <summary>The drawing's names of the border colour.</summary>
        internal System.Drawing.Color m_clrColor { get { return m_Color; } set { m_Color = value; } }
        internal System.Drawing.Color m_color { get { return m_Color; } set { m_Color = value; } }

        internal bool IsVisible()
        {
            return m_Visible;
        }

        /// <summary>The callers' other names of IsVisible.</summary>
        internal bool IsPresent()
        {
            return IsVisible();
        }

        internal bool XGC()
        {
            return IsVisible();
        }

        internal bool vikoo()
        {
            return IsVisible();
        }

        internal bool vikop()
        {
            return IsVisible();
        }

    }
}
