// Written from its callers (View3D switches the mouse-over highlight of a 3D series through it).
namespace Arction.Wpf.Charting.Series3D
{
    internal interface SeriesMouseInteractions
    {
        /// <summary>Sets or clears the series' mouse-over highlight.</summary>
        void BEC(bool highlighted);

        /// <summary>Sets or clears the series' highlight while the mouse is over its legend box entry.</summary>
        void CEC(bool highlighted);
    }
}
