/*
 * View model wrapper for an AerofoilData, supplying its icon and help page name.
 */
using System.Windows;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.Generic;
using BRANELOR.Cyrarex.Wind.OutputView;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// View model for the aerofoil component.
    /// </summary>
    public class AerofoilViewVM : BaseComponentView
    {
        #region Properties
        /// <summary>
        /// The as cast gives null if the wrapped component is not an AerofoilData.
        /// </summary>
        public AerofoilData AerofoilData => ComponentData as AerofoilData;
        #endregion

        #region Construction
        public AerofoilViewVM(AerofoilData data) : base(data)
        {
            // WPF pack URI pointing at an image resource compiled into the icon pack assembly.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentAerofoil.png";
        }
        #endregion

        #region Overrides
        public override string HelpURL => @"aerofoil-component.html";
        #endregion

        #region Commands
        #endregion
    }
}
