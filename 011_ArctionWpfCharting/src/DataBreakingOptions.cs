// Written from its callers (the 3D view's point conversion reads a point line series' data breaking; 011's and 025's
// XY drawing read m_dataBreaking.m_bEnabled): where a series' line is broken into gaps.
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Data breaking (gaps) of a series: points whose value equals the gap value are not connected.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Data breaking options.")]
    public class DataBreakingOptions : ChartNode
    {
        internal bool m_bEnabled;
        internal double m_dValue = double.NaN;

        /// <summary>The gap value is NaN (NaN never compares equal, so gaps are found with IsNaN).</summary>
        [NonSerialized]
        internal bool m_bValueIsNaN = true;

        /// <summary>Values are compared after quantizing them the way the 3D point conversion does.</summary>
        internal bool m_valueQuantizeMode;

        public DataBreakingOptions()
        {
        }

        public DataBreakingOptions(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>Data gap enabled state.</summary>
        [Description("Data gap enabled state.")]
        public bool Enabled
        {
            get { return m_bEnabled; }
            set
            {
                bool changed = m_bEnabled != value;
                m_bEnabled = value;
                if (changed)
                    ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>Data gap defining value.</summary>
        [Description("Data gap defining value.")]
        public double Value
        {
            get { return m_dValue; }
            set
            {
                bool changed = !m_dValue.Equals(value);
                m_dValue = value;
                m_bValueIsNaN = double.IsNaN(m_dValue);
                if (changed)
                    ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>025's name of the quantize mode.</summary>
        internal bool QM
        {
            get { return m_valueQuantizeMode; }
            set { m_valueQuantizeMode = value; }
        }

        public override string ToString()
        {
            return m_bEnabled ? "Enabled" : "Disabled";
        }
    }
}
