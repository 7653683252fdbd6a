/*
 * Routes an explicit interface request to refresh visual style into an abstract hook that each
 * derived UI element implements using the supplied rendering engine.
 */
namespace Arction.Wpf.Charting
{
    using Arction.RenderingEngine;

    internal abstract class UiLibVisualStyle : UiLib, IUiLibUpdateVisualStyle
    {
        /// <summary>
        /// Derived classes do the actual restyling here; it is reached through the explicit
        /// interface method below.
        /// </summary>
        internal abstract void updateVisualStyle_make(IRenderingEngine re);

        /// <summary>
        /// Chains to the main constructor with a null node and null settings.
        /// </summary>
        internal UiLibVisualStyle() : this((IChartNode)null, (IUiSettings)null)
        {
        }

        internal UiLibVisualStyle(IChartNode node, IUiSettings settings) : base(node, settings)
        {
        }

        /// <summary>
        /// Provide updating UI visuals during certain events, e.g. color theme change.
        /// </summary>
        void IUiLibUpdateVisualStyle.updateVisualStyle(IRenderingEngine re)
        {
            updateVisualStyle_make(re);
        }
    }
}
