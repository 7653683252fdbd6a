/*
 * Wraps a WaveData for display with the wave icon and its help page name.
 */
using BRANELOR.Cyrarex.Wind.OutputView;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// View model for the wave component.
    /// </summary>
    public class WaveViewVM : BaseComponentView
    {
        #region Properties
        /// <summary>
        /// Cast with as, so another component class gives null rather than an exception.
        /// </summary>
        public WaveData WaveData => ComponentData as WaveData;

        #endregion

        #region Construction
        public WaveViewVM(WaveData data) : base(data)
        {
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentWave.png";
        }
        #endregion

        #region Overrides
        public override string HelpURL => @"wave-component.html";

        #endregion

        #region Commands
        #endregion
    }
}
