/*
 * Holds a polar sector title's offset point and radial offset percentage, mirroring each
 * dependency property into an internal field. Each change callback returns early when the new
 * value equals the stored field; otherwise it updates the field and calls
 * OnInternalPropertyChanged(0). Construct gives the title a (0, 0) offset owned by itself, and
 * SetOffset swaps a null offset for a fresh default. SetSubNodeOwners hands ownership on to
 * whatever offset is stored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Media.Media3D;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Axes;

using Color = System.Drawing.Color;

namespace Arction.WPF.LightningChartUltimate.Titles
{
    /// <summary>
    /// Polar sector title.
    /// </summary>
    [Serializable]
    [Description("Polar sector title.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    public class PolarSectorTitle : BorderedFilledTitle
    {
        /// <summary>
        /// Field copy of Offset that OffsetChanged compares against. It stays null until
        /// SetDefaultOffset or SetOffset assigns it.
        /// </summary>
        internal PointIntXY m_pointOffset;
        /// <summary>
        /// Field copy of RadialOffsetPercentage, 50 to match the registered default. Nothing here
        /// clamps it to 0–100.
        /// </summary>
        internal int m_iRadialOffsetPercentage = 50;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PolarSectorTitle()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PolarSectorTitle(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Dependency property for Offset.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register(
            "Offset", typeof(PointIntXY), typeof(PolarSectorTitle),
            new PropertyMetadata(null, new PropertyChangedCallback(OffsetChanged)));

        /// <summary>
        /// Dependency property for RadialOffsetPercentage.
        /// </summary>
        public static readonly DependencyProperty RadialOffsetPercentageProperty = DependencyProperty.Register(
            "RadialOffsetPercentage", typeof(int), typeof(PolarSectorTitle),
            new PropertyMetadata(50, new PropertyChangedCallback(RadialOffsetPercentageChanged)));


        internal static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolarSectorTitle title = (PolarSectorTitle)d;
            PointIntXY newValue = (PointIntXY)e.NewValue;
            // Skipping when the value matches the field avoids redundant change notifications,
            // including the one raised by SetDefaultOffset's own SetCurrentValue.
            if (title.m_pointOffset == newValue)
                return;

            // Goes through SetOffset rather than assigning directly, so a null value is replaced
            // by a new default and a non-null one gets this title as its owner.
            title.SetOffset(newValue);
            title.OnInternalPropertyChanged(0);
        }

        internal static void RadialOffsetPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolarSectorTitle title = (PolarSectorTitle)d;
            int newValue = (int)e.NewValue;
            if (title.m_iRadialOffsetPercentage == newValue)
                return;

            // Stored exactly as given: a value of 150 or -10 is kept unchanged.
            title.m_iRadialOffsetPercentage = newValue;
            title.OnInternalPropertyChanged(0);
        }

        #region Properties


        /// <summary>
        /// Offset. This is a dependency property.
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
        /// Radial offset value of title.
        /// </summary>  
        [Description("Gets or sets radial offset of title as percentage. 0 = axis begin, 100 = axis end. This is a dependency property.")]
        [DefaultValue(50)]
        public int RadialOffsetPercentage
        {
            get
            {
                return (int)GetValue(RadialOffsetPercentageProperty);
            }
            set
            {
                SetValue(RadialOffsetPercentageProperty, value);
            }
        }

        /// <summary>
        /// Creates a new instance of the System.Windows.Freezable derived class.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return new PolarSectorTitle();
        }

        #endregion

        /// <summary>
        /// Called when object is constructed.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            // Runs after the base setup so the title starts with a usable offset, not the null
            // default in the property metadata.
            SetDefaultOffset();
        }

        private void SetDefaultOffset()
        {
            // The field is assigned before SetCurrentValue. When OffsetChanged fires for that
            // call, it sees an equal value and returns without raising a change.
            m_pointOffset = new PointIntXY(this, 0, 0);
            // SetCurrentValue updates the value without replacing its value source, so an existing
            // binding on Offset is kept.
            SetCurrentValue(OffsetProperty, m_pointOffset);
        }

        private void SetOffset(PointIntXY offset)
        {
            m_pointOffset = offset;
            // A null offset is never kept. Setting Offset to null leaves a new (0, 0) offset in
            // the field and in the property.
            if (m_pointOffset != null)
                m_pointOffset.SetSubNodeOwners(this);
            else
                SetDefaultOffset();
        }

        /// <summary>
        /// Sets other child objects as properties.
        /// </summary>
        /// <param name="ownerNode">IChartNode implemented class which works as a owner.</param>
        /// <returns>If parent object and/or its existence has been changed then returns true otherwise false.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bRet = base.SetSubNodeOwners(ownerNode);
            // Dereferences m_pointOffset without a null check, so it depends on an offset having
            // been assigned, as Construct and SetOffset do.
            bRet |= m_pointOffset.SetSubNodeOwners(this);
            return (bRet);
        }
    }
}
