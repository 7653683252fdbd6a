// Written from its callers (the Smith view, axis, grid and data cursor).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Point in Smith chart values: the real and imaginary part of an impedance, either in ohms or normalized
    /// to the axis' reference impedance.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Point in Smith chart values.")]
    public class PointSmith : PointRound
    {
        /// <summary>The values are relative to a reference impedance.</summary>
        internal bool m_bNormalized;

        /// <summary>Set until values are given to the point.</summary>
        [NonSerialized]
        internal bool m_bDefaultState;

        public PointSmith()
            : this(0, 0, null)
        {
            m_bDefaultState = true;
        }

        public PointSmith(double real, double imaginary, IChartNode owner = null)
            : base(real, imaginary, owner)
        {
        }

        public PointSmith(double real, double imaginary, bool bNormalized, IChartNode owner)
            : base(real, imaginary, owner)
        {
            m_bNormalized = bNormalized;
        }

        public PointSmith(PointSmith source)
            : base(source.m_X, source.m_Y, null)
        {
            m_bNormalized = source.m_bNormalized;
        }

        /// <summary>
        /// Real part (resistance).
        /// </summary>
        [Description("Real part (resistance).")]
        public double RealValue
        {
            get { return m_X; }
            set
            {
                m_X = value;
                m_bDefaultState = false;
                OnPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Imaginary part (reactance).
        /// </summary>
        [Description("Imaginary part (reactance).")]
        public double ImgValue
        {
            get { return m_Y; }
            set
            {
                m_Y = value;
                m_bDefaultState = false;
                OnPropertyChanged(this, this, 0, "");
            }
        }

        internal double m_Real
        {
            get { return m_X; }
        }

        internal double m_Img
        {
            get { return m_Y; }
        }

        /// <inheritdoc/>
        public override void SetValues(double real, double imaginary)
        {
            ZQD(real, imaginary);
        }

        /// <summary>
        /// Sets both parts with one change notice.
        /// </summary>
        internal void ZQD(double real, double imaginary)
        {
            m_X = real;
            m_Y = imaginary;
            m_bDefaultState = false;
            OnPropertyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Normalizes the values to the reference impedance (ohms to relative values).
        /// </summary>
        internal void ARD(double dReferenceValue)
        {
            if (m_bNormalized)
                return;
            m_X /= dReferenceValue;
            m_Y /= dReferenceValue;
            m_bNormalized = true;
        }

        /// <summary>
        /// Scales normalized values by the reference impedance (relative values to ohms).
        /// </summary>
        internal void CRD(double dReferenceValue)
        {
            if (!m_bNormalized)
                return;
            m_X *= dReferenceValue;
            m_Y *= dReferenceValue;
            m_bNormalized = false;
        }

        /// <summary>
        /// The point's values are given in ohms of the reference impedance.
        /// </summary>
        internal void SetReferenceValue(double dReferenceValue)
        {
            CRD(dReferenceValue);
        }

        /// <summary>
        /// Releases the point.
        /// </summary>
        internal void UB()
        {
            Dispose();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return m_X.ToString() + (m_Y < 0 ? " - j" : " + j") + Math.Abs(m_Y).ToString();
        }
    }
}
