// Written from its callers (the XY frame, ThinBorderXY): whether the border is drawn, and whether it is drawn behind the
// series (the XY view's border says so by its RenderBehindSeries).
namespace Arction.Wpf.Charting.Views
{
    public partial class ThinBorder
    {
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
