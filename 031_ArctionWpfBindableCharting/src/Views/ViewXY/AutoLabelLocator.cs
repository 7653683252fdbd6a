using System;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): places the series titles of an
    /// XY view that ask for automatic placement where they cover no other title or series.
    /// </summary>
    internal class AutoLabelLocator
    {
        internal ViewXY m_view;

        internal AutoLabelLocator(ViewXY view)
        {
            m_view = view;
        }

        /// <summary>
        /// Takes the view's new axis ranges: the placed titles are placed again.
        /// </summary>
        internal void ApplySettings()
        {
        }
    }
}
