// Written for this build from its callers (the Smith axis's conversions, the Smith view's zoom centre, the Smith
// annotations and event markers): no file of the tree declares it.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A Smith chart point: an impedance with a real and an imaginary part, either absolute (ohms) or normalized
    /// (divided by the axis's reference value).
    /// </summary>
    [Serializable]
    [Description("Smith point.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class PointSmith : PointRound, IPointSmith
    {
        /// <summary>Real part.</summary>
        internal double m_Real;

        /// <summary>Imaginary part.</summary>
        internal double m_Img;

        /// <summary>The values are normalized (divided by the reference value).</summary>
        [NonSerialized]
        internal bool m_bNormalized;

        /// <summary>The point still holds values the chart set, not values a user gave.</summary>
        [NonSerialized]
        internal bool m_bDefaultState;

        /// <summary>
        /// Creates a Smith point.
        /// </summary>
        public PointSmith()
            : this(0, 0, null)
        {
        }

        /// <summary>
        /// Creates a Smith point.
        /// </summary>
        /// <param name="real">Real part.</param>
        /// <param name="img">Imaginary part.</param>
        /// <param name="owner">Owning chart node.</param>
        public PointSmith(double real, double img, IChartNode owner = null)
            : base(owner)
        {
            m_Real = real;
            m_Img = img;
        }

        /// <summary>A Smith point whose values are already divided by the reference value (normalized) or not (the
        /// Smith axis's grid drawing; written for this build from that caller).</summary>
        internal PointSmith(double real, double img, bool normalized, IChartNode owner)
            : this(real, img, owner)
        {
            m_bNormalized = normalized;
        }

        /// <summary>
        /// Creates a detached copy of a Smith point (a PointSmith keeps its normalized state).
        /// </summary>
        public PointSmith(IPointSmith point)
            : this(point.RealValue, point.ImgValue, null)
        {
            PointSmith smithPoint = point as PointSmith;
            if (smithPoint != null)
            {
                m_bNormalized = smithPoint.m_bNormalized;
            }
        }

        [OnDeserialized]
        protected new void OnDeserialized(StreamingContext context)
        {
            this.YEC(this);
        }

        /// <summary>
        /// Real part.
        /// </summary>
        [Description("Real value.")]
        [DefaultValue(typeof(double), "0")]
        public double RealValue
        {
            [DebuggerStepThrough]
            get { return m_Real; }
            set
            {
                m_Real = value;
                m_bDefaultState = false;
                this.WEC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Imaginary part.
        /// </summary>
        [Description("Imaginary value.")]
        [DefaultValue(typeof(double), "0")]
        public double ImgValue
        {
            [DebuggerStepThrough]
            get { return m_Img; }
            set
            {
                m_Img = value;
                m_bDefaultState = false;
                this.WEC(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Sets the real and imaginary parts.
        /// </summary>
        public override void SetValues(double real, double img)
        {
            m_Real = real;
            m_Img = img;
            m_bDefaultState = false;
            this.WEC(this, this, 0u, "");
        }

        /// <summary>Sets the values without a change report (the chart writes its own state back).</summary>
        internal void BED(double real, double img)
        {
            m_Real = real;
            m_Img = img;
        }

        /// <summary>Normalizes the values in place with the reference value (absolute / reference).</summary>
        internal void CED(double referenceValue)
        {
            if (!m_bNormalized)
            {
                m_Real /= referenceValue;
                m_Img /= referenceValue;
                m_bNormalized = true;
            }
        }

        /// <summary>A normalized copy of the point (this point is left as it is).</summary>
        internal PointSmith DED(double referenceValue)
        {
            PointSmith copy = new PointSmith(this);
            copy.CED(referenceValue);
            return copy;
        }

        /// <summary>Turns normalized values back into absolute values in place (normalized * reference).</summary>
        internal void EED(double referenceValue)
        {
            if (m_bNormalized)
            {
                m_Real *= referenceValue;
                m_Img *= referenceValue;
                m_bNormalized = false;
            }
        }

        /// <summary>
        /// The point takes part in its owner's update: tells whether its owner changed.
        /// </summary>
        internal bool OnChartUpdate(IChartNode owner)
        {
            return this.YEC(owner as A.JE);
        }

        public static bool operator ==(PointSmith p1, PointSmith p2)
        {
            if (ReferenceEquals(p1, p2))
            {
                return true;
            }
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return false;
            }
            return p1.m_Real == p2.m_Real && p1.m_Img == p2.m_Img && p1.m_bNormalized == p2.m_bNormalized;
        }

        public static bool operator !=(PointSmith p1, PointSmith p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            return this == (obj as PointSmith);
        }

        public override int GetHashCode()
        {
            return m_Real.GetHashCode() ^ (m_Img.GetHashCode() * 397);
        }

        public override string ToString()
        {
            return m_Real.ToString() + A.HM.C(30850) + m_Img.ToString();
        }

        /// <summary>
        /// Gets the string representation with the given number format.
        /// </summary>
        public string ToString(string format)
        {
            return m_Real.ToString(format) + A.HM.C(30850) + m_Img.ToString(format);
        }
    }
}
