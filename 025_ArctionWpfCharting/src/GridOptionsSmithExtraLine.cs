// Written from its callers (the Smith grid, its axis and the Smith grid options).
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// An extra grid line of the Smith chart at a given reactance, with its own line options.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Smith grid extra line.")]
    public class GridOptionsSmithExtraLine : GridOptionsRound
    {
        private double m_dValue;

        public GridOptionsSmithExtraLine()
        {
        }

        public GridOptionsSmithExtraLine(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Value of the line, in ohms.
        /// </summary>
        [Description("Value of the line, in ohms.")]
        public double Value
        {
            get { return m_dValue; }
            set
            {
                m_dValue = value;
                OnChange(this, this, 0, "");
            }
        }
    }
}
