// Written from its callers (LightningChart.DefineBarGroups sets a value's group H, its offset C in the group and its
// position A; 012's BarSeries3D reads them and the owner series I to place the bars).
using System;
using Arction.Wpf.Charting.Series3D;

namespace Arction.Wpf.Charting
{
    public partial class BarSeriesValue3D
    {
        [NonSerialized]
        private double m_dPositionInGroup;

        /// <summary>Offset of the bar inside its group: the summed bar widths of the values before it.</summary>
        [NonSerialized]
        internal double C;

        /// <summary>Stack base set by the chart's bar grouping (the summed Y values below the bar in its group; 0 when
        /// the bars are not stacked).</summary>
        [NonSerialized]
        internal double F;

        /// <summary>The group the value belongs to (null before grouping).</summary>
        [NonSerialized]
        internal global::A.FH H;

        /// <summary>Position of the value in its group (0 for the first).</summary>
        internal double A
        {
            get
            {
                if (H != null)
                {
                    int index = H.C.IndexOf(this);
                    if (index >= 0)
                        return index;
                }
                return m_dPositionInGroup;
            }
            set { m_dPositionInGroup = value; }
        }

        /// <summary>The series the value belongs to.</summary>
        internal BarSeries3D I
        {
            get { return OwnerSeries; }
            set { OwnerSeries = value; }
        }

        /// <summary>Level where a stacked bar starts: the summed heights of the values before it in its group.</summary>
        internal double StackLevel
        {
            get
            {
                double level = 0;
                if (H == null)
                    return level;
                foreach (BarSeriesValue3D value in H.C)
                {
                    if (ReferenceEquals(value, this))
                        break;
                    if (!double.IsNaN(value.Y))
                        level += value.Y;
                }
                return level;
            }
        }
    }
}
