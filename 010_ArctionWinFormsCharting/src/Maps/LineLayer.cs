using System;
using System.ComponentModel;


namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// LineLayer.
    /// </summary>
    [Serializable()]
    [Description("LineLayer.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class LineLayer : MapLayer
    {
        #region private fields

        /// <summary>
        /// Automatically adjust line width.
        /// </summary>
        internal bool m_bAutoAdjustLineWidth = false;

        /// <summary>
        /// Adjust line width.
        /// </summary>
        internal float m_fLineWidthCoeff = 1.0f;

        /// <summary>
        /// Line draw type. Determine how line is drawn.
        /// </summary>
        internal Map.DrawStyle m_lineDrawStyle = Map.DrawStyle.Options;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public LineLayer()
        {
            // Construct myself.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LineLayer(Map owner)
            : base(owner)
        {
            // Construct myself.
            Construct();
        }
        #endregion

        #region method

        /// <summary>
        /// Construct.
        /// </summary>
        protected override void Construct()
        {
            // Construct parent.
            base.Construct();
        }


        #endregion

        #region properties

        /// <summary>
        /// Automatically adjust line width.
        /// </summary>
        [Description("Automatically adjust line width.")]
        [DefaultValue(false)]
        public bool AutoAdjustLineWidth
        {
            // DefaultValue(false) must match the field initializer. Otherwise the designer writes
            // or resets the wrong value.
            get
            {
                return m_bAutoAdjustLineWidth;
            }
            set
            {
                // Each setter here stores the value before notifying, so handlers see the new
                // setting.
                m_bAutoAdjustLineWidth = value;
                notifyEvent(this, this, 16384u, "");
            }
        }

        /// <summary>
        /// Border style. Adjust line width.
        /// </summary>
        [Description("Border style. Adjust line width.")]
        [DefaultValue(1.0f)]
        public float LineWidthCoeff
        {
            get
            {
                return m_fLineWidthCoeff;
            }
            set
            {
                // No range check is made, so zero or negative coefficients are stored as given.
                m_fLineWidthCoeff = value;
                notifyEvent(this, this, 16384u, "");
            }
        }

        /// <summary>
        /// Line draw type. Determine how line is drawn.
        /// </summary>
        [Description("Line draw type. Determine how line is drawn.")]
        [DefaultValue(Map.DrawStyle.Options)]
        public Map.DrawStyle LineDrawStyle
        {
            get
            {
                return m_lineDrawStyle;
            }
            set
            {
                m_lineDrawStyle = value;
                // DefaultValue(Map.DrawStyle.Options) must stay equal to the field initializer for
                // designer reset and serialization.
                notifyEvent(this, this, 16384u, "");
            }
        }

        #endregion
    }
}
