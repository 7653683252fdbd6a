/*
 * Holds an axis's tick-mark settings (length, visibility, alignment and colour) as a serializable
 * chart node. Each public setter stores the value, with length clamped to 0–20, and then reports
 * the change through NotifyPropertyChanged. The colour is kept internally as a
 * System.Drawing.Color and converted to and from a WPF Media colour at the public property. Both
 * constructors call Construct to set defaults, and after deserialization the non-serialized owner
 * reference is null while DeserializationConstructor runs on the instance.
 */
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Alignment = Arction.RenderingDefinitions.Alignment;

namespace Arction.Wpf.Charting.Axes
{
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Axis tick style class.")]
    public partial class AxisTickStyle : ChartNode
    {
        #region Fields

        /// <summary>
        /// Not serialized, so it is null after deserialization; Dispose also clears it.
        /// </summary>
        [NonSerialized]
        internal AxisBase m_axisOwner = null;

        internal int m_iLineLength = 5;
        internal bool m_bVisible = true;

        internal Alignment m_enumAlignment = Alignment.Near;
        internal System.Drawing.Color m_color = System.Drawing.Color.Red;

        // The tick colour as the drawing takes it (011's name).
        internal Arction.RenderingDefinitions.ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }

        #endregion

        #region Constructor

        public AxisTickStyle()
        {
            Construct();
        }

        public AxisTickStyle(IChartNode owner)
            : base(owner)
        {
            Construct();
        }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            // Drops the owner reference before base disposal so the style no longer points at its
            // axis.
            m_axisOwner = null;

            base.Dispose(disposing);
        }

        protected virtual void Construct()
        {
            // Repeats the field initializer values for length, alignment and colour; visibility
            // keeps its initializer value.
            m_iLineLength = 5;
            m_enumAlignment = Alignment.Near;
            m_color = System.Drawing.Color.Red;
        }

        [OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {            
            // The serializer calls this after restoring the fields, and it hands this instance to
            // DeserializationConstructor.
            DeserializationConstructor(this);          
        }

        #endregion

        #region Public

        public override string ToString()
        {
            return "";
        }

        #endregion

        #region Properties

        [Description("Line length.")]
        [DefaultValue(5)]
        public int LineLength
        {
            get { return m_iLineLength; }
            set {
                // Out-of-range lengths are clamped rather than rejected: -3 becomes 0 and 25
                // becomes 20.
                if (value < 0)
                {
                    m_iLineLength = 0;
                }
                else if (value > 20)
                {
                    m_iLineLength = 20;
                }
                else
                {
                    m_iLineLength = value;
                }

                // Notifies even when the stored value did not change, for example when setting 20
                // while the length is already 20.
                NotifyPropertyChanged(this, this, 0u, "");
            }
        }

        [DefaultValue(true)]
        [Description("Defines if division ticks are visible or not.")]
        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                m_bVisible = value;
                NotifyPropertyChanged(this, this, 0u, "");
            }
        }

        [Description("Tick alignment.")]
        [DefaultValue(Alignment.Near)]
        public Alignment Alignment
        {
            get { return m_enumAlignment; }
            set
            {
                m_enumAlignment = value;
                NotifyPropertyChanged(this, this, 0u, "");
            }
        }

        [Description("Line color.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Red")]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public System.Windows.Media.Color Color
        {
            // Converts on every read, so the returned WPF colour is built fresh from the stored
            // System.Drawing.Color each time.
            get { return ConversionRoutines.ToMediaColor(m_color); }
            set
            {
                m_color = ConversionRoutines.ToDrawingColor(value);
                NotifyPropertyChanged(this, this, 0u, "");
            }
        }

        #endregion

    }
}
