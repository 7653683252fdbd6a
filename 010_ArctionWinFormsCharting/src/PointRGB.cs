using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A RGB Chart point.
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Description("RGB point.")]
    public class PointRGB : ChartNode
    {
        #region fields
        /// <summary>
        /// Channel values are stored as given; no range is enforced here.
        /// </summary>
        internal float m_fR;
        internal float m_fG;
        internal float m_fB;
        #endregion

        #region Public PointRGB( IChartNode owner, float r, float g, float b )
        /// <summary>
        /// Creates an instance of RGB Point.
        /// </summary>
        /// <param name="owner">Owning Chart node, which this point is part of.</param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public PointRGB(IChartNode owner, float r, float g, float b)
            : base(owner)
        {
            m_fR = r;
            m_fG = g;
            m_fB = b;
        }
        #endregion
        #region Public PointRGB( float r, float g, float b )
        /// <summary>
        /// Creates an instance of RGB Point.
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public PointRGB(float r, float g, float b)
            : base(null)
        {
            // The null owner leaves the point unattached until it is linked into a chart.
            m_fR = r;
            m_fG = g;
            m_fB = b;
        }
        #endregion
        #region Public PointRGB()
        /// <summary>
        /// Creates an instance of RGB Point.
        /// </summary>
        public PointRGB()
        {
            m_fR = 0;
            m_fG = 0;
            m_fB = 0;
        }
        #endregion

        #region Public override void Dispose( bool disposing )
        /// <summary>
        /// Disposes the Point, and releases unmamaged resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region Public void SetValues( float r, float g, float b )
        /// <summary>
        /// Sets R-G-B values of the point.
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public void SetValues(float r, float g, float b)
        {
            // All three channels are set before one notification, so listeners see a single
            // change.
            m_fR = r;
            m_fG = g;
            m_fB = b;
            this.WEC(this, this, 0u, "");
        }
        #endregion
        #region OnDeserialized
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
        }
        #endregion

        #region Public override string ToString()
        public override string ToString()
        {
            return "";
        }
        #endregion

        #region R
        /// <summary>
        /// R-Value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("R value")]
        public float R
        {
            get { return m_fR; }
            set
            {
                // Each channel setter notifies separately; SetValues avoids three notifications.
                m_fR = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region G
        /// <summary>
        /// G-Value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("G value")]
        public float G
        {
            get { return m_fG; }
            set
            {
                m_fG = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

        #region B
        /// <summary>
        /// B-Value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("B value")]
        public float B
        {
            get { return m_fB; }
            set
            {
                m_fB = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion

    }
}
