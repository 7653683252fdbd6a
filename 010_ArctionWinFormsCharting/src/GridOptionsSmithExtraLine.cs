// Written for this build from its callers (the Smith grid options' custom grid lines and the Smith axis's grid
// drawing): no file of the tree declares it.
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A custom grid line of the Smith chart: a real (resistance) circle or an imaginary (reactance) arc at the given
    /// value, with its own line and label looks.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Custom grid line of the Smith chart.")]
    public class GridOptionsSmithExtraLine : GridOptionsRound
    {
        internal double m_dValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsSmithExtraLine()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsSmithExtraLine(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Value of the line (absolute, in the axis's units).
        /// </summary>
        [Description("Value of the grid line.")]
        [DefaultValue(0.0)]
        public double Value
        {
            get { return m_dValue; }
            set
            {
                m_dValue = value;
                WEC(this, this, 0u, "");
            }
        }
    }
}
