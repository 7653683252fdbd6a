/*
 * Holds the settings of a tick mark (line length, visibility, alignment and color) as a chart
 * node. Each public setter stores its value and sends WEC with flags 0, so changes reach the
 * node's owners. The virtual Construct, called from both constructors, sets the defaults again
 * after the field initializers, and derived styles can override it.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;


namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Axis tick style class.
    /// </summary>
    [Serializable]
    [Description("Axis tick style class.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class AxisTickStyle : ChartNode
    {
        /// <summary>
        /// These defaults match the ones Construct sets again from both constructors.
        /// </summary>
        internal int m_iLineLength = 5;
        internal bool m_bVisible = true;
        internal Alignment m_enumAlignment = Alignment.Near;
        internal System.Drawing.Color m_color = System.Drawing.Color.Red;

        public AxisTickStyle() : base()
        {
            Construct();
        }

        public AxisTickStyle(IChartNode owner)
            :
            base(owner)
        {
            Construct();
        }

        /// <summary>
        /// Not serialized, and cleared in Dispose before the base class disposes.
        /// </summary>
        [NonSerialized]
        internal AxisBase m_ownerAxis;



        protected override void Dispose(bool disposing)
        {
            m_ownerAxis = null;

            base.Dispose(disposing);
        }

        protected virtual void Construct()
        {
            m_iLineLength = 5;
            m_enumAlignment = Alignment.Near;
            m_color = System.Drawing.Color.Red;
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Line length.
        /// </summary>
        [Description("Line length.")]
        [System.ComponentModel.DefaultValue(5)]
        public int LineLength
        {
            get
            {
                return m_iLineLength;
            }
            set
            {
                // Clamped to 0..20: -3 stores 0, 25 stores 20 and 12 stores 12; the notification
                // follows in every case.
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
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Defines if division ticks are visible or not.
        /// </summary>
        [Description("Defines if division ticks are visible or not.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                // Visible, Alignment and Color store their value without an equality check and
                // notify on every assignment.
                m_bVisible = value;
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Tick alignment.
        /// </summary>
        [System.ComponentModel.DefaultValue(Alignment.Near)]
        [Description("Tick alignment.")]
        public Alignment Alignment
        {
            get
            {
                return m_enumAlignment;
            }
            set
            {
                m_enumAlignment = value;
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Line color.
        /// </summary>
        [DefaultValue(typeof(Color), "Red")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Line color.")]
        public System.Drawing.Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                WEC(this, this, 0, "");
            }
        }
    }
}
