/*
 * Wraps a WindData for display, giving it the wind icon and its help page.
 */
using BRANELOR.Cyrarex.Wind.OutputView;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// Provides wind component information.
    /// </summary>
    public class WindViewVM : BaseComponentView
    {
        #region Properties
        /// <summary>
        /// Null when the wrapped component is not a WindData.
        /// </summary>
        public WindData WindData => ComponentData as WindData;

        #endregion

        #region Construction
        public WindViewVM(WindData data) : base(data)
        {
            // Pack URI into the icon pack assembly's resources.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentWind.png";
        }
        #endregion

        #region Overrides
        public override string HelpURL => @"wind-component.html";

        #endregion

        #region Commands
        #endregion
    }
}
