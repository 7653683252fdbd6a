/*
 * Describes a shadow drawn behind its owner object, made of a color, a visibility flag and a pixel
 * offset held as a PointIntXY child node. Each property setter stores its value and then reports
 * the change through ChildPropertyChanged. Both constructors create a default offset of (1, 1)
 * owned by this shadow. After deserialization the owner links are set again, so the offset refers
 * back to this shadow.
 */
using System;
using global::System.Drawing;
using Arction.WinForms.Charting.TypeConverters;
using System.ComponentModel;
using global::System.Drawing.Drawing2D;
using global::System.Drawing.Imaging;
using System.Runtime.Serialization;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Shadow class shows a shadow behind it's master object. 
    /// </summary>
    [Serializable]
    [Description("Shadow class shows a shadow behind it's master object.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class Shadow : ChartNode
    {
        internal PointIntXY m_offset;
        /// <summary>
        /// The default color is black with alpha 160 of 255, which is a partly transparent black.
        /// </summary>
        internal Color m_color = Color.FromArgb(160, Color.Black);
        internal bool m_bVisible = true;

        public Shadow()
            : base()
        {   
            Create();
        }

        public Shadow(IChartNode owner)
            : base(owner)
        {
            Create();
        }

        /// <summary>
        /// Gives the offset its default of (1, 1), with this shadow as its owner.
        /// </summary>
        void Create()
        {
            m_offset = new PointIntXY(this, 1, 1);
        }

        /// <summary>
        /// A null offset is replaced by a new default (1, 1) offset, so m_offset never stays null.
        /// A non-null offset is re-owned by this shadow.
        /// </summary>
        void SetOffsetPrivate(PointIntXY offset)
        {
            m_offset = offset;
            if (m_offset != null)
                m_offset.SetSubNodeOwners(this);
            else
                Create();
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Restores the owner links of this node and of its offset once the object graph has
            // been read.
            SetSubNodeOwners(this);
        }

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool success = base.SetSubNodeOwners(ownerNode);
            // Using |= keeps success true if either the base call or the offset call reported
            // success.
            success |= m_offset.SetSubNodeOwners(this);
            return success;
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Color.
        /// </summary>        
        [Description("Color.")]
        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                ChildPropertyChanged(this, this);
            }
        }

        /// <summary>
        /// Is shadow visible or not.
        /// </summary>        
        [DefaultValue(true)]
        [Description("Is shadow visible or not.")]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                ChildPropertyChanged(this, this);
            }
        }

        /// <summary>
        /// Shadow offset from the object.
        /// </summary>        
        [Description("Shadow offset from the object.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;
            }
            set
            {
                SetOffsetPrivate(value);
                ChildPropertyChanged(this, this);
            }
        }
    }
}
