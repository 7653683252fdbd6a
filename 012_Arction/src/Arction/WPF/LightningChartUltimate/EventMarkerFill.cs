/*
 * Describes how an event marker's rectangle is filled: a solid color, a gradient with a second
 * color, direction and type, or a nested BitmapFill, chosen by Style. Each dependency property has
 * a change callback that ignores equal values, copies the new value into an internal field and
 * calls InternalInvalidate, which notifies the chart and then redraws it once. The nested
 * BitmapFill is created during construction and is replaced with a fresh default when null is
 * assigned, so m_bitmapFill stays non-null after construction and after property changes.
 * BitmapFillsAsCopy copies the fields, including the bitmap fill. Dispose and the finalizer
 * release that fill.
 */
using A;
using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Fill class that can be applied to a rectangle.
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Fill class that can be applied to a rectangle.")]
    [Serializable()]
    public class EventMarkerFill : ChartNode, IDisposable
    {


        /// <summary>
        /// Color.
        /// </summary>
        internal System.Drawing.Color m_color = System.Drawing.Color.White;

        /// <summary>
        /// Color for gradient area.
        /// </summary>
        internal System.Drawing.Color m_colorGradient = System.Drawing.Color.FromArgb(255, 140, 140, 140);

        /// <summary>
        /// Fill style for rectangle.
        /// </summary>
        internal RectFillStyle m_enumStyle = RectFillStyle.ColorOnly;

        /// <summary>
        /// Gradient direction.
        /// </summary>
        internal Direction m_enumGradientDirection;

        /// <summary>
        /// Type of gradient.
        /// </summary>
        internal GradientFill m_enumGradientFillType = GradientFill.Linear;

        /// <summary>
        /// Bitmap fill.
        /// </summary>
        internal BitmapFill m_bitmapFill;


        /// <summary>
        /// Both constructors run Construct, so every instance starts with its own default
        /// BitmapFill.
        /// </summary>
        public EventMarkerFill()
        {
            Construct();
        }

        public EventMarkerFill(IChartNode owner) :
            base(owner)
        {
            Construct();
        }



        #region  DependencyProperty

        /// <summary>
        /// Gets or sets fill style. This is a dependency property.
        /// </summary>
        [DefaultValue(RectFillStyle.ColorOnly)]
        [Description("Gets or sets fill style. This is a dependency property.")]
        public RectFillStyle Style
        {
            get { return (RectFillStyle)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register(DK.B(1344), typeof(RectFillStyle), typeof(EventMarkerFill), new PropertyMetadata(RectFillStyle.ColorOnly, new PropertyChangedCallback(StyleChanged)));



        /// <summary>
        /// All the property callbacks pass 0 as the invalidate flags to InternalInvalidate.
        /// </summary>
        internal static void StyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventMarkerFill shape = (EventMarkerFill)d;
            RectFillStyle enumStyle = (RectFillStyle)e.NewValue;
            if (shape.m_enumStyle == enumStyle)
                return;

            shape.m_enumStyle = enumStyle;
            shape.InternalInvalidate(0);
        }





        /// <summary>
        /// Gets or sets fill color. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        [Description("Gets or sets fill color. This is a dependency property.")]
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(DK.B(1062), typeof(Color), typeof(EventMarkerFill), new PropertyMetadata(Colors.White, new PropertyChangedCallback(ColorChanged)));



        /// <summary>
        /// Colors are compared after conversion to System.Drawing colors, because the fields hold
        /// that type.
        /// </summary>
        internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventMarkerFill obj = (EventMarkerFill)d;
            System.Drawing.Color val = ConversionRoutines.MediaColorToDrawingColor((Color)e.NewValue);
            if (obj.m_color == val)
                return;

            obj.m_color = val;
            obj.InternalInvalidate(0);
        }






        /// <summary>
        /// Gets or sets gradient color. This is a dependency property.
        /// </summary>
        [Description("Gets or sets gradient color. This is a dependency property.")]
        public Color GradientColor
        {
            get { return (Color)GetValue(GradientColorProperty); }
            set { SetValue(GradientColorProperty, value); }
        }
        /// <summary>
        /// The default here, 255/140/140/140, equals the initial value of m_colorGradient, so
        /// assigning that color first causes no redraw.
        /// </summary>
        public static readonly DependencyProperty GradientColorProperty = DependencyProperty.Register(DK.B(34496), typeof(Color), typeof(EventMarkerFill), new PropertyMetadata(Color.FromArgb(255, 140, 140, 140), new PropertyChangedCallback(GradientColorChanged)));


        internal static void GradientColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventMarkerFill obj = (EventMarkerFill)d;
            System.Drawing.Color val = ConversionRoutines.MediaColorToDrawingColor((Color)e.NewValue);
            if (obj.m_colorGradient == val)
                return;

            obj.m_colorGradient = val;
            obj.InternalInvalidate(0);
        }






        /// <summary>
        /// Gets or sets gradient direction. This is a dependency property.
        /// </summary>
        [DefaultValue(Direction.None)]
        [Description("Gets or sets gradient direction. This is a dependency property.")]
        public Direction GradientDirection
        {
            get { return (Direction)GetValue(GradientDirectionProperty); }
            set { SetValue(GradientDirectionProperty, value); }
        }
        public static readonly DependencyProperty GradientDirectionProperty = DependencyProperty.Register(DK.B(34523), typeof(Direction), typeof(EventMarkerFill), new PropertyMetadata(Direction.None, new PropertyChangedCallback(GradientDirectionChanged)));


        internal static void GradientDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventMarkerFill shape = (EventMarkerFill)d;
            Direction enumVal = (Direction)e.NewValue;
            if (shape.m_enumGradientDirection == enumVal)
                return;

            shape.m_enumGradientDirection = enumVal;
            shape.InternalInvalidate(0);
        }






        /// <summary>
        /// Gets or sets gradient type. This is a dependency property.
        /// </summary>
        [DefaultValue(GradientFill.Linear)]
        [Description("Gets or sets gradient type. This is a dependency property.")]
        public GradientFill GradientFill
        {
            get { return (GradientFill)GetValue(GradientFillProperty); }
            set { SetValue(GradientFillProperty, value); }
        }
        public static readonly DependencyProperty GradientFillProperty = DependencyProperty.Register(DK.B(17488), typeof(GradientFill), typeof(EventMarkerFill), new PropertyMetadata(GradientFill.Linear, new PropertyChangedCallback(GradientFillChanged)));



        internal static void GradientFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventMarkerFill shape = (EventMarkerFill)d;
            GradientFill enumVal = (GradientFill)e.NewValue;
            if (shape.m_enumGradientFillType == enumVal)
                return;

            shape.m_enumGradientFillType = enumVal;
            shape.InternalInvalidate(0);
        }





        /// <summary>
        /// Gets or sets bitmap fill options. This is a dependency property.
        /// </summary>
        [Description("Gets or sets bitmap fill options. This is a dependency property.")]
        public BitmapFill Bitmap
        {
            get { return (BitmapFill)GetValue(BitmapProperty); }
            set { SetValue(BitmapProperty, value); }
        }
        public static readonly DependencyProperty BitmapProperty = DependencyProperty.Register(DK.B(32316), typeof(BitmapFill), typeof(EventMarkerFill), new PropertyMetadata(null, new PropertyChangedCallback(BitmapChanged)));



        /// <summary>
        /// The comparison also breaks the loop between SetBitmap, CreateBitmapFill and
        /// SetCurrentValue. The field already holds the new fill when the property is set again, so
        /// that call returns here.
        /// </summary>
        internal static void BitmapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventMarkerFill obj = (EventMarkerFill)d;
            BitmapFill newValue = (BitmapFill)e.NewValue;
            if (obj.m_bitmapFill == newValue)
                return;

            obj.SetBitmap(newValue);
            obj.InternalInvalidate(0);
        }




        /// <summary>
        /// Returns at once when the fill is not attached to a chart.
        /// </summary>
        internal void InternalInvalidate(uint invalidateProperties)
        {
            LightningChartUltimate lcInstance = ChartNode.GetChartInstanceFromNode(this);
            if (lcInstance == null)
                return;


            // The counter is raised under the chart's render lock while ChildPropertyChanged runs.
            // The visual is invalidated only here, after the counter is lowered again, and only
            // when it has reached zero.
            lock (lcInstance.m_objRender)
            {
                lcInstance.m_nIgnoreInvalidateCounter++;
            }



            // Passes the flags on with this node as both sender and changed node, and with an
            // empty property name.
            ChildPropertyChanged(this, this, invalidateProperties, "");



            lock (lcInstance.m_objRender)
            {
                lcInstance.m_nIgnoreInvalidateCounter--;
            }
            // While an outer caller still holds the counter above zero, the redraw is left to that
            // caller.
            if (lcInstance.m_nIgnoreInvalidateCounter == 0)
            {
                lcInstance.InvalidateVisual();
            }
        }


        #endregion




        /// <summary>
        /// Constructor.
        /// </summary>
        protected virtual void Construct()
        {
            // Create default bitmap fill class object.
            CreateBitmapFill();

            // CreateBitmapFill has already set the property to the same object, so this second
            // call finds no change and the callback returns early.
            SetCurrentValue(BitmapProperty, m_bitmapFill);
        }





        /// <summary>
        /// Freezable cloning starts from a fresh EventMarkerFill, which also creates a new default
        /// bitmap fill.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new EventMarkerFill();
        }

        /// <summary>
        /// Virtual, so derived fills can supply their own default bitmap fill.
        /// </summary>
        protected virtual void CreateBitmapFill()
        {
            // The field is assigned before SetCurrentValue, so BitmapChanged sees an equal value
            // and neither calls SetBitmap again nor invalidates.
            m_bitmapFill = new BitmapFill(this);
            this.SetCurrentValue(EventMarkerFill.BitmapProperty, m_bitmapFill);
        }

        /// <summary>
        /// Builds a new fill with the same owner. bShared is passed on to
        /// BitmapFill.BitmapFillsAsCopy and decides whether the image is shared or cloned.
        /// </summary>
        static internal EventMarkerFill BitmapFillsAsCopy(EventMarkerFill fillSource, bool bShared)
        {
            if (fillSource == null)
                return null;


            // The constructor creates a default bitmap fill. When the source has one, only the
            // field is replaced below; the copy's Bitmap property is not updated.
            EventMarkerFill refFill = new EventMarkerFill(fillSource.m_owner);


            if (fillSource.m_bitmapFill != null)
            {
                refFill.m_bitmapFill = BitmapFill.BitmapFillsAsCopy(fillSource.m_bitmapFill, bShared);
            }

            // Only fields are copied, so the copy's dependency properties still report their
            // defaults.
            refFill.m_color = fillSource.m_color;
            refFill.m_colorGradient = fillSource.m_colorGradient;
            refFill.m_enumGradientFillType = fillSource.m_enumGradientFillType;
            refFill.m_enumStyle = fillSource.m_enumStyle;

            return refFill;
        }






        /// <summary>
        /// The finalizer runs the same cleanup as an explicit Dispose call.
        /// </summary>
        ~EventMarkerFill()
        {
            Dispose();
        }


        public void Dispose()
        {
            // Disposes the nested bitmap fill, with its image and brush, and then clears the
            // reference.
            if (m_bitmapFill != null)
            {
                m_bitmapFill.Dispose();
                m_bitmapFill = null;
            }
        }
















        #region BitmapFeatures

        /// <summary>
        /// A non-null fill is moved under this node as its owner. Null is never kept: a new default
        /// fill is created, and that fill also becomes the Bitmap property value.
        /// </summary>
        private void SetBitmap(BitmapFill aKuvaFilli)
        {
            m_bitmapFill = aKuvaFilli;

            if (m_bitmapFill != null)
            {
                m_bitmapFill.SetSubNodeOwners(this);
            }
            else
            {
                CreateBitmapFill();
            }
        }

        /// <summary>
        /// Combines the base result with the nested fill's result, so true means that this node or
        /// its bitmap fill changed owner. It relies on m_bitmapFill being non-null.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bOwnerChanged = base.SetSubNodeOwners(ownerNode);
            bOwnerChanged |= m_bitmapFill.SetSubNodeOwners(this);

            return bOwnerChanged;
        }

        #endregion

        #region Serialize

        /// <summary>
        /// Owner links of the nested bitmap fill are set up again after deserialization.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }

        #endregion

    }
}
