using System;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Written from its callers: the members that the X, Y and 3D axes, the views and the chart of the newer build
    /// use on AxisBase (most are other names of AxisBase's own members).
    /// </summary>
    public partial class AxisBase
    {
        [NonSerialized]
        private double m_dSetLogMinimum;
        [NonSerialized]
        private double m_dSetLogMinimumFor = double.NaN;
        [NonSerialized]
        private double m_dSetLogMaximum;
        [NonSerialized]
        private double m_dSetLogMaximumFor = double.NaN;

        /// <summary>
        /// Logarithm of the minimum. A value set here holds while the minimum stays the one it was set for (the
        /// nib drag sets the drag start value for one conversion and puts the old one back).
        /// </summary>
        internal double RVB
        {
            get { return m_dMinimum == m_dSetLogMinimumFor ? m_dSetLogMinimum : calculateAxisLogarithmicValue(m_dMinimum); }
            set { m_dSetLogMinimum = value; m_dSetLogMinimumFor = m_dMinimum; }
        }

        /// <summary>Logarithm of the maximum, as <see cref="RVB"/>.</summary>
        internal double QVB
        {
            get { return m_dMaximum == m_dSetLogMaximumFor ? m_dSetLogMaximum : calculateAxisLogarithmicValue(m_dMaximum); }
            set { m_dSetLogMaximum = value; m_dSetLogMaximumFor = m_dMaximum; }
        }

        /// <summary>Releases the axis' graphics; the axes that hold draw data override it.</summary>
        internal virtual void QEC()
        {
            // AxisBase holds no draw data; the axes free theirs in their overrides and call this first or last.
        }

        /// <summary>Reports that the range changed from the given previous one.</summary>
        internal void AJE(double previousMinimum, double previousMaximum)
        {
            if (previousMinimum != m_dMinimum || previousMaximum != m_dMaximum)
            {
                m_bRangeChangedEventTriggered = true;
                InvalidateComponentBoundsDown(this, this, 128, "Range");
            }
        }

        /// <summary>The axis graphics are to be rebuilt.</summary>
        internal void DirtyAxis()
        {
            InvalidateCachedReferences();
        }

        internal void OnAxisDirty()
        {
            DirtyAxis();
        }

        internal string WIE(double range)
        {
            return GetDateTimeFormat(range);
        }

        internal static string GetTimeFormatForRange(double range)
        {
            return GetDateTimeFormat(range);
        }

        internal static void GIE(ref double min, ref double max, bool extendMaximum)
        {
            ExtendAxisValues(ref min, ref max, extendMaximum);
        }

        internal static void EnforceMinMax(ref double min, ref double max, bool extendMaximum)
        {
            ExtendAxisValues(ref min, ref max, extendMaximum);
        }

        internal static string ZIE(double value, string format, AxisDimension dimension, double tolerance, AxisValueType valueType)
        {
            return axisValueToCoordinateString(value, format, dimension, tolerance, valueType);
        }

        /// <summary>The label text of a value: a custom tick's text, else the value formatted as the labels are.</summary>
        internal string BJE(double value)
        {
            return FormatAxisValue(value, m_strLabelsTimeFormat, m_strLabelsNumberFormat);
        }
    }
}
