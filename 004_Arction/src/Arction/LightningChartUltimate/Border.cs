/*
 * Holds the two colors, the style and the width of a border as a node in the chart's node tree.
 * Each property setter stores its value in the matching internal field and then calls
 * ChildPropertyChanged with this node as both arguments, so each edit made through a property is
 * reported at once. The internal fields can also be written directly from inside the assembly, and
 * that reports nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Arction.LightningChartUltimate
{
    ///<summary>
    ///Border.
    ///</summary>
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("Shadow class shows a shadow behind it's master object.")]
    public class Border : ChartNode
    {
        /// <summary>
        /// These starting values equal the DefaultValue attributes on Color1, Color2, Style and
        /// Width, so a new Border already holds its defaults; keep each pair in step when changing
        /// one.
        /// </summary>
        internal Color m_color1 = Color.Gray;
        internal Color m_color2 = Color.Black;
        internal BorderType m_style = BorderType.Inner;
        internal float m_fWidth = 2.0f;

        #region Constructor & finalizers --------------------------------------------------------------------------------------

        ///<summary>
        ///Constructor.
        ///</summary>
        public Border()
            : base()
        {
        }

        ///<summary>
        ///Constructor.
        ///</summary>
        ///<param name="owner"></param>
        public Border(IChartNode owner)
            : base(owner)
        {
        }
        #endregion

        #region Serialization -------------------------------------------------------------------------------------------------

        /// <summary>
        /// The serializer calls this after the fields are restored, and the node then passes itself
        /// to SetSubNodeOwners.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            this.SetSubNodeOwners(this);
        }

        #endregion
        /// <summary>
        /// Converts this object to a concise readable style string representation of the object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns an empty string for every Border, whatever its colors, style or width.
            return "";
        }

        #region Properties ----------------------------------------------------------------------------------------------------

        /// <summary>
        /// Primary color.
        /// </summary>
        [DefaultValue(typeof(Color), "Gray")]
        [Description("Primary color.")]
        public Color Color1
        {
            set
            {
                m_color1 = value;
                // The field is set before the call, so code handling the change already reads the
                // new value; each setter keeps this order.
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_color1;
            }
        }

        /// <summary>
        /// Secondary color.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Description("Secondary color.")]
        public Color Color2
        {
            set
            {
                m_color2 = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_color2;
            }
        }

        /// <summary>
        /// Border style.
        /// </summary>
        [DefaultValue(BorderType.Inner)]
        [Description("Border style.")]
        public BorderType Style
        {
            set
            {
                m_style = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_style;
            }
        }

        /// <summary>
        /// Border width.
        /// </summary>
        [DefaultValue(typeof(float), "2")]
        [Description("Border width.")]
        public float Width
        {
            set
            {
                // Negative widths are raised to zero before storing, so setting -3 leaves Width at
                // 0; zero and positive widths are kept as given.
                if (value < 0.0f)
                    value = 0.0f;
                m_fWidth = value;
                // The change is reported after the clamped value is stored, not the value passed
                // in.
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_fWidth;
            }
        }
        #endregion
    }
}
