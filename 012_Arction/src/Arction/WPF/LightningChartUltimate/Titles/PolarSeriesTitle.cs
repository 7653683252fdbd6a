/*
 * Adds an integer XY Offset dependency property to a bordered filled title, mirrored in
 * m_pointOffset. Construct creates a zero offset. When Offset is set, the property callback adopts
 * the new value as a child node, replacing null with a fresh zero offset, and then reports the
 * change through SDC.
 */
using System;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;


namespace Arction.Wpf.Charting.Titles
{
    /// <summary>
    /// Polar axis title.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Polar axis title.")]
    public class PolarSeriesTitle : BorderedFilledTitle
    {
        /// <summary>
        /// OffsetChanged returns early when the new value is already this field. This stops the
        /// SetCurrentValue in InternalConstructOffset from re-entering the callback.
        /// </summary>
        internal PointIntXY m_pointOffset;

        /// <summary>
        /// Constructor
        /// </summary>
        public PolarSeriesTitle() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public PolarSeriesTitle(IChartNode owner)
            : base(owner)
        {
        }

        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof(PointIntXY), typeof(PolarSeriesTitle), new PropertyMetadata(null,
          new PropertyChangedCallback(OffsetChanged)));

        protected override void Construct()
        {
            base.Construct();
            InternalConstructOffset();
        }

        private void InternalConstructOffset()
        {
            m_pointOffset = new PointIntXY(this, 0, 0);
            SetCurrentValue(OffsetProperty, m_pointOffset);
        }

        /// <summary>
        /// Null is replaced by a new zero offset, so SetSubNodeOwners can dereference m_pointOffset
        /// after this runs.
        /// </summary>
        private void InternalSetOffset(PointIntXY offset)
        {
            m_pointOffset = offset;
            if (m_pointOffset != null)
                m_pointOffset.SetSubNodeOwners(this);
            else
                InternalConstructOffset();
        }

        /// <summary>
        /// The offset is always re-owned by this title rather than by ownerNode. Returns true if
        /// either the base or the offset reports a change.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool changed = base.SetSubNodeOwners(ownerNode);
            changed |= m_pointOffset.SetSubNodeOwners(this);
            return changed;
        }

        internal static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolarSeriesTitle owner = (PolarSeriesTitle)d;
            PointIntXY offset = (PointIntXY)e.NewValue;
            if (owner.m_pointOffset == offset)
                return;
            owner.InternalSetOffset(offset);
            owner.ChangesMade(0);
        }

        /// <summary>
        /// Gets or sets offset. This is a dependency property.
        /// </summary>
        [Description("Gets or sets offset. This is a dependency property.")]
        public PointIntXY Offset
        {
            get
            {
                return (PointIntXY)GetValue(OffsetProperty);
            }
            set
            {
                SetValue(OffsetProperty, value);
            }
        }
        /// <summary>
        /// Freezable cloning needs a fresh instance of this exact type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new PolarSeriesTitle();
        }

        /// <summary>The title changed (its offset): the owner is told.</summary>
        internal void ChangesMade(uint flags)
        {
            SDC(this, this, flags, "");
        }
    }
}
