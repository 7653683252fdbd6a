/*
 * Holds a 2D width and height in floats as a chart node. The Width and Height setters, SetValues
 * and the owner-less constructor clamp negative input to zero. The setters and SetValues report
 * changes through ChildPropertyChanged. After deserialization the owner links are set again.
 */
using System;
using global::System.Drawing;
using Arction.WinForms.Charting.TypeConverters;
using System.ComponentModel;
using global::System.Drawing.Drawing2D;
using global::System.Drawing.Imaging;
using System.Runtime.Serialization;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// 2D size
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("2D size")]
    public class SizeFloatXY : ChartNode
    {
        internal float m_fWidth;
        internal float m_fHeight;

        /// <summary>
        /// Unlike the other constructors, this one stores width and height without clamping. A
        /// negative value passed here is kept until a setter or SetValues replaces it.
        /// </summary>
        public SizeFloatXY(IChartNode owner, float width, float height)
            : base(owner)
        {
            m_fWidth = width;
            m_fHeight = height;
        }

        public SizeFloatXY(float width, float height)
        {
            if (width < 0.0F) width = 0.0F;
            if (height < 0.0F) height = 0.0F;
            m_fWidth = width;
            m_fHeight = height;
        }

        public SizeFloatXY()
        {
            m_fWidth = 0.0F;
            m_fHeight = 0.0F;
        }

        /// <summary>
        /// Clamps both sides before storing them and sends one notification for the pair; for
        /// example, SetValues(-1, 2) stores 0 by 2.
        /// </summary>
        public void SetValues(float width, float height)
        {
            if (width < 0.0F) width = 0.0F;
            if (height < 0.0F) height = 0.0F;
            m_fWidth = width;
            m_fHeight = height;

            ChildPropertyChanged(this, this);
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Width
        /// </summary>
        /// <remarks>Clamped to >= 0.</remarks>
        [Description("Width")]
        [DefaultValue(typeof(float), "0")]
        public float Width
        {
            get
            {
                return m_fWidth;
            }
            set
            {
                // A negative width becomes zero before it is stored and reported.
                if (value < 0.0F) value = 0.0F;
                m_fWidth = value;
                ChildPropertyChanged(this, this);
            }
        }

        /// <summary>
        /// Height
        /// </summary>
        /// <remarks>Clamped to >= 0.</remarks>
        [Description("Height")]
        [DefaultValue(typeof(float), "0")]
        public float Height
        {
            get
            {
                return m_fHeight;
            }
            set
            {
                if (value < 0.0F) value = 0.0F;
                m_fHeight = value;
                ChildPropertyChanged(this, this);
            }
        }
    }
}
