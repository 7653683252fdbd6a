using System;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
    #region class GridOptionsAngular : GridOptionsRound

    /// <summary>
    /// Grid options for angular grid.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Grid options for angular grid.")]
    public class GridOptionsAngular : GridOptionsRound
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsAngular()
            : base()
        { }
        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsAngular(IChartNode owner) : base(owner)
        {
        }
    }
    #endregion
}
