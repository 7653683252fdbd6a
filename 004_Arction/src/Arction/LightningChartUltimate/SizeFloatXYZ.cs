/*
 * Holds a 3D width, height and depth in floats as a chart node. The three setters, SetValues and
 * the owner-less constructor clamp negative input to zero, while the owner constructor stores its
 * arguments as given. Each property setter reports its change through the ChildPropertyChanged
 * overload that also passes 0u and the property's name. SetValues uses the two-argument form once
 * for all three sides. After deserialization the owner links are set again.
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
    /// 3D size
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("3D size")]
    public class SizeFloatXYZ : ChartNode
    {
        internal float m_fWidth;
        internal float m_fHeight;
        internal float m_fDepth;

        /// <summary>
        /// No clamping happens here, so a negative width, height or depth is kept until a setter or
        /// SetValues replaces it.
        /// </summary>
        public SizeFloatXYZ(IChartNode owner, float width, float height, float depth)
            : base(owner)
        {
            m_fWidth = width;
            m_fHeight = height;
            m_fDepth = depth;
        }

        public SizeFloatXYZ(float width, float height, float depth)
        {
            if (width < 0.0F) width = 0.0F;
            if (height < 0.0F) height = 0.0F;
            if (depth < 0.0F) depth = 0.0F;
            m_fWidth = width;
            m_fHeight = height;
            m_fDepth = depth;
        }

        public SizeFloatXYZ()
        {
            m_fWidth = 0.0F;
            m_fHeight = 0.0F;
            m_fDepth = 0.0F;
        }

        /// <summary>
        /// For example, SetValues(2, -1, 3) stores 2, 0 and 3, and sends one notification that
        /// carries no property name.
        /// </summary>
        public void SetValues(float width, float height, float depth)
        {
            if (width < 0.0F) width = 0.0F;
            if (height < 0.0F) height = 0.0F;
            if (depth < 0.0F) depth = 0.0F;
            m_fWidth = width;
            m_fHeight = height;
            m_fDepth = depth;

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
                if (value < 0.0F) value = 0.0F;
                m_fWidth = value;
                // Passes the name of the changed property along with the change, which SetValues
                // does not do.
                ChildPropertyChanged(this, this, 0u, "Width");
            }
        }

        /// <summary>
        /// Height
        /// </summary>
        /// <remarks>Clamped to >= 0.</remarks>
        [DefaultValue(typeof(float), "0")]
        [Description("Height")]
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
                ChildPropertyChanged(this, this, 0u, "Height");
            }
        }

        /// <summary>
        /// Depth
        /// </summary>
        /// <remarks>Clamped to >= 0.</remarks>
        [Description("Depth")]
        [DefaultValue(typeof(float), "0")]
        public float Depth
        {
            get
            {
                return m_fDepth;
            }
            set
            {
                // A negative depth is stored and reported as zero.
                if (value < 0.0F) value = 0.0F;
                m_fDepth = value;
                ChildPropertyChanged(this, this, 0u, "Depth");
            }
        }
    }
}
