/*
 * Presents a CurrentData in the UI with its icon and help page.
 */
using System.Windows;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.Generic;
using BRANELOR.Cyrarex.Wind.OutputView;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// View model for the current component.
    /// </summary>
    public class CurrentViewVM : BaseComponentView
    {
        #region Properties
        /// <summary>
        /// Typed access to the wrapped data, or null when the data is of another class.
        /// </summary>
        public CurrentData CurrentData => ComponentData as CurrentData;
        #endregion

        #region Construction
        public CurrentViewVM(CurrentData data) : base(data)
        {
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentCurrent.png";
        }
        #endregion

        #region Overrides
        /// <summary>
        /// A relative help page name, not a full address.
        /// </summary>
        public override string HelpURL => @"current-component.html";

        #endregion

        #region Commands
        #endregion
    }
}
