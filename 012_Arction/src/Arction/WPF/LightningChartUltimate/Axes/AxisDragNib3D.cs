/*
 * Holds the size, reversal flag and color of a draggable area at the axis ends as WPF dependency
 * properties, and mirrors each one into an internal field (m_size, m_bReversed, m_color) that
 * other chart code reads directly. Each change callback compares the new value with its field and
 * returns early when they match; otherwise it stores the value and calls NotifyChanged.
 * NotifyChanged passes the change up the node tree and asks the owning chart to redraw. Size
 * values are clamped to zero or above, and a null size is replaced by a fresh 2×1 default owned by
 * this nib.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Xaml;
using System.ComponentModel;
using color = System.Drawing.Color;
using System.Windows.Media;
using draw = System.Drawing;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Views.View3D;
using media = System.Windows.Media.Media3D;

namespace Arction.WPF.LightningChartUltimate.Axes
{
    /// <summary>
    /// Axis drag nib represents a dragging area on the both ends of axis.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Axis drag nib represents a dragging area on the both ends of axis.")]
    public class AxisDragNib3D : ChartNode
    {
        #region Private fields

        /// <summary>
        /// Mirror of the Size property, kept in step by SizeChanged and SetSize; SetSize swaps a
        /// null value for a default, so it stays non-null once a size has been applied.
        /// </summary>
        internal SizeFloatXY m_size = null;
        internal bool m_bReversed = false;
        /// <summary>
        /// Stored as a System.Drawing color; ColorChanged converts the WPF Color before storing it.
        /// </summary>
        internal color m_color = DefaultColors.O;

        #endregion

        #region Constrctors

        public AxisDragNib3D()
        {
            // Gives every instance its initial 2×1 size owned by this nib.
            Construct();
        }

        public AxisDragNib3D(Axis3DBase owner)
            : base(owner)
        {
            Construct();
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// CoerceSize runs before SizeChanged, so negative dimensions are already clamped when the
        /// field is updated.
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register(A.DK.B(3360), typeof(SizeFloatXY), typeof(AxisDragNib3D),
            new PropertyMetadata(null, SizeChanged, CoerceSize));

        public static readonly DependencyProperty ReversedProperty =
            DependencyProperty.Register(A.DK.B(3176), typeof(bool), typeof(AxisDragNib3D),
            new PropertyMetadata(false, ReversedChanged));

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(A.DK.B(1062), typeof(System.Windows.Media.Color), typeof(AxisDragNib3D),
            new PropertyMetadata(Colors.DarkOrange, ColorChanged));

        #endregion

        #region Property changed handlers

        internal static void SizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisDragNib3D owner = (AxisDragNib3D)d;
            SizeFloatXY newValue = (SizeFloatXY)e.NewValue;

            // Same reference happens when Construct assigns m_size and then sets the property with
            // that object, so the nib only re-links ownership and skips notification.
            if (owner.m_size == newValue)
            {
                if (owner.m_size != null)
                {
                    // Do not fire property changed here
                    owner.m_size.SetSubNodeOwners(owner);
                }
                return;
            }

            // The size is stored before notifying, so listeners reached through NotifyChanged see
            // the new value.
            owner.SetSize(newValue);
            owner.NotifyChanged(0);
        }

        internal static void ReversedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisDragNib3D owner = (AxisDragNib3D)d;
            bool newValue = (bool)e.NewValue;

            if (owner.m_bReversed == newValue)
                return;

            owner.m_bReversed = newValue;
            owner.NotifyChanged(0);
        }

        internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisDragNib3D owner = (AxisDragNib3D)d;
            // Converting once here lets the comparison and storage both use System.Drawing color
            // semantics.
            color newValue = ConversionRoutines.ToDrawingColor((System.Windows.Media.Color)e.NewValue);

            if (owner.m_color == newValue)
                return;

            owner.m_color = newValue;
            owner.NotifyChanged(0);
        }

        #endregion

        #region Coerce callback handlers

        internal static object CoerceSize(DependencyObject o, object value)
        {
            AxisDragNib3D owner = (AxisDragNib3D)o;
            SizeFloatXY size = (SizeFloatXY)value;

            // Null is passed through unchanged; SizeChanged then hands it to SetSize, which
            // substitutes the default size.
            if (size == null)
                return size;

            // Do not allow negative size values - size is used to create area where axis ends can be dragged!
            if (size.m_fHeight < 0)
                size.m_fHeight = 0;

            // The passed object is changed in place, e.g. width -3 and height 1 become width 0 and
            // height 1.
            if (size.m_fWidth < 0)
                size.m_fWidth = 0;

            return size;
        }

        #endregion

        #region Property change notification

        /// <summary>
        /// The counter nests: an outer call raises it 0→1, and inner notifications raised during
        /// ChildPropertyChanged go 1→2→1. Only the outermost call brings it back to 0 and triggers
        /// InvalidateVisual, so one redraw covers the whole cascade. If the nib has no chart owner,
        /// nothing happens.
        /// </summary>
        internal void NotifyChanged(uint ID)
        {
            LightningChartUltimate owner = ChartNode.GetChartOwner(this);
            if (owner != null)
            {
                lock (owner.__lockChartIndex)
                    owner.m_updateCounter++;

                ChildPropertyChanged(this, this, ID, "");

                lock (owner.__lockChartIndex)
                    owner.m_updateCounter--;

                if (owner.m_updateCounter == 0)
                    owner.InvalidateVisual();
            }
        }

        #endregion

        #region Property accessors

        [Description("Gets or sets nib size. This is a dependency property.")]
        public SizeFloatXY Size
        {
            get
            {
                return (SizeFloatXY)GetValue(SizeProperty);
            }
            set
            {
                SetValue(SizeProperty, value);
            }
        }

        [Description("Gets or sets if Nib move is reversed. This is a dependency property.")]
        [DefaultValue(false)]
        public bool Reversed
        {
            get
            {
                return (bool)GetValue(ReversedProperty);
            }
            set
            {
                SetValue(ReversedProperty, value);
            }
        }

        [Description("Gets or sets nib color. This is a dependency property.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "DarkOrange")]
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

        #endregion

        #region Protected methods

        protected void Construct()
        {
            // The field is assigned before SetValue, so SizeChanged finds the same reference and
            // does not notify during construction.
            m_size = new SizeFloatXY(this, 2, 1);
            SetValue(SizeProperty, m_size);
        }

        /// <summary>
        /// Freezable cloning needs a new blank instance, so this returns a nib built with the
        /// parameterless constructor, which has no owner.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new AxisDragNib3D();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The clamping here keeps the field non-negative even for values that reached SetSize
        /// without going through coercion.
        /// </summary>
        private void SetSize(SizeFloatXY newSize)
        {
            m_size = newSize;

            if (m_size != null)
            {
                // Do not allow negative size values - size is used to create area where axis ends can be dragged!
                if (m_size.m_fHeight < 0f)
                    m_size.m_fHeight = 0f;

                if (m_size.m_fWidth < 0f)
                    m_size.m_fWidth = 0f;

                // Links the size object to this nib as its owner, so the size can report its own
                // changes through this nib.
                m_size.SetSubNodeOwners(this);
            }
            else
            {
                SetDefaultSize();
            }
        }

        private void SetDefaultSize()
        {
            m_size = new SizeFloatXY(this, 2f, 1f);
            // SetCurrentValue replaces the value without changing its value source, so existing
            // bindings stay in place. It re-enters SizeChanged with the same reference, which only
            // re-links ownership.
            SetCurrentValue(SizeProperty, m_size);
        }

        #endregion

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Restores owner links after deserialization, which creates objects without running
            // the constructors.
            this.SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }
    }
}
