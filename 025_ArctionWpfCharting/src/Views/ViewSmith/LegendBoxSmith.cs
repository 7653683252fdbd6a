/*
 * Smith-view legend box that adds nothing to LegendBoxRound: both constructors run an empty
 * Construct, Dispose only calls the base, and ToString returns an empty string.
 */
#region using

using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewRound;

#endregion

namespace Arction.Wpf.Charting.Views.ViewSmith
{
	/// <summary>
	/// Legend box for Smith views.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
    [Description("LegendBox shows the series names and line/point styles in a box.")]
    public class LegendBoxSmith : LegendBoxRound
    {
        public LegendBoxSmith(IChartNode owner) : base(owner)
        {
            Construct();
        }

        public LegendBoxSmith()
        {
            Construct();
        }

        /// <summary>
        /// Same as constructor.
        /// </summary>
        private void Construct()
        {
        }

        #region Disposing

        /// <summary>
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Empty text rather than the type name that object.ToString would give.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
