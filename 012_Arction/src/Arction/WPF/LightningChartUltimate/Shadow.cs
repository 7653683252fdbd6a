/*
 * Holds the colour, visibility and offset of the shadow drawn behind the node that owns it. Each
 * dependency property has a change callback that copies the new value into a field (m_color,
 * m_bVisible, m_offset) and then calls Redraw. If the value did not change, the callback returns
 * early. The offset is a PointIntXY child node whose owner is set to the shadow. The constructors
 * build a default offset of (1, 1), and so does a null offset.
 */
namespace Arction.Wpf.Charting
{
    using System;
    using System.Linq;

    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Media;
    using System.Drawing;

    [Serializable]
    [Description("Shadow class shows a shadow behind it's master object.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    public partial class Shadow : ChartNode
    {
        internal PointIntXY m_offset;
        /// <summary>
        /// Stored in the System.Drawing form. Same 160-alpha black as ColorProperty's default.
        /// </summary>
        internal System.Drawing.Color m_color = System.Drawing.Color.FromArgb(160, System.Drawing.Color.Black);
        internal bool m_bVisible = true;


        public Shadow()
        {
            ConstructPrivate();
        }// Shadow()

        public Shadow(IChartNode owner)
            : base(owner)
        {
            ConstructPrivate();
        }// Shadow()

        #region Dependency properties
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(System.Windows.Media.Color), typeof(Shadow),
            new PropertyMetadata(System.Windows.Media.Color.FromArgb(160, Colors.Black.R, Colors.Black.G, Colors.Black.B), new PropertyChangedCallback(ColorChanged)));
        [Description("Gets or sets color. This is a dependency property.")]
        public System.Windows.Media.Color Color
        {
            get
            {
                return (System.Windows.Media.Color)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }

        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(Shadow),
            new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));
        [DefaultValue(true)]
        [Description("Gets or sets if shadow is visible or not. This is a dependency property.")]
        public bool Visible
        {
            get
            {
                return (bool)GetValue(VisibleProperty);
            }
            set
            {
                SetValue(VisibleProperty, value);
            }
        }

        /// <summary>
        /// The registered default is null, so ConstructPrivate gives each instance its own offset
        /// object instead of a shared default.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty =
            DependencyProperty.Register("Offset", typeof(PointIntXY), typeof(Shadow),
            new PropertyMetadata(null, new PropertyChangedCallback(OffsetChanged)));
        [Description("Gets or sets shadow offset from the object. This is a dependency property.")]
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
        #endregion


#region Construction
        private void ConstructPrivate()
        {
            // m_offset is assigned before SetCurrentValue. OffsetChanged then sees the same
            // reference and returns without a redraw.
            m_offset = new PointIntXY(this, 1, 1);
            SetCurrentValue(OffsetProperty, m_offset);
        }// void ConstructPrivate()
#endregion Construction
        #region Properties public
        #region Offset
        /// <summary>
        /// A null offset is replaced by a new (1, 1) offset. ConstructPrivate sets the property
        /// again, and that nested OffsetChanged returns at its reference check.
        /// </summary>
        private void SetOffset(PointIntXY _offset)
        {
            m_offset = _offset;
            if (m_offset != null)
                m_offset.SetSubNodeOwners(this);
            else
                ConstructPrivate();
        }
        #endregion Offset
        #endregion Properties public
        #region Serialization
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bRes = base.SetSubNodeOwners(ownerNode);
            // No null check here. This relies on m_offset always being set by the constructors or
            // by SetOffset.
            bRes |= m_offset.SetSubNodeOwners(this);
            return bRes;
        }
        #endregion Serialization
      
        #region Methods public
        public override string ToString()
        {
            return "";
        }// public override string ToString()
        #endregion Methods public


        #region Dependency propertychange callbacks
        internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Shadow _this = (Shadow)d;
            // The Media colour is converted before the comparison. Setting a colour that converts
            // to the stored value triggers no redraw.
            System.Drawing.Color value = ConversionRoutines.ColorFromWPFMediaColor((System.Windows.Media.Color)e.NewValue);
            if (_this.m_color == value) return; // Value did not change.
            _this.m_color = value;
            _this.Redraw(0);
        }// public static void ColorChanged

        internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Shadow _this = (Shadow)d;
            bool value = (bool)e.NewValue;
            if (_this.m_bVisible == value) return; // Value did not change.
            _this.m_bVisible = value;
            _this.Redraw(0);
        }// public static void VisibleChanged

        internal static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Shadow _this = (Shadow)d;
            PointIntXY value = (PointIntXY)e.NewValue;
            // Offsets are compared by reference. A different PointIntXY with equal coordinates is
            // still taken as a change.
            if (ReferenceEquals(_this.m_offset, value)) return;
            _this.SetOffset(value);
            _this.Redraw(0);
        }// public static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        #endregion Dependency propertychange callbacks

        internal void Redraw(uint flags)
        {
            // When the shadow is not yet attached to a chart, nothing is relayed or invalidated.
            LightningChart _owner = _GetOwner(this);
            if (_owner != null)
            {
                // The chart's redraw counter is raised around the relay. Redraws started from
                // inside ChildPropertyChanged then skip InvalidateVisual, and only the outermost
                // call, which brings the count back to zero, invalidates the chart once.
                lock (_owner.m_syncRoot) { _owner.m_iLockRedraw++; }
                ChildPropertyChanged(this, this, flags, "");
                lock (_owner.m_syncRoot) { _owner.m_iLockRedraw--; }
                if (_owner.m_iLockRedraw == 0)
                    _owner.InvalidateVisual();
            }// if(_owner != null)
        }// void Redraw()

#region Serialization
        /// <summary>
        /// Freezable creates copies through this method. new Shadow() runs ConstructPrivate, so
        /// each copy starts with its own offset node.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new Shadow();
        }// protected override Freezable CreateInstanceCore()
#endregion Serialization

    }// public class Shadow : ChartNode
}// namespace Arction.Wpf.Charting
