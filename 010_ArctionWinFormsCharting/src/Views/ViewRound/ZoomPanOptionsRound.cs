// Written for this build from its callers (ZoomPanOptionsPolar derives from it, the main control reads the zoom
// rectangle fills of a round view through it): no file of the tree declares it.
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Views.ViewRound
{
    /// <summary>
    /// Zoom and pan options of the round views.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Serializable]
    public class ZoomPanOptionsRound : ZoomPanOptionsBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ZoomPanOptionsRound()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ZoomPanOptionsRound(ViewRoundBase owner)
            : base(owner)
        {
        }
    }
}
