/*
 * Holds a width and height that are kept at zero or above, stored twice: in the plain fields
 * m_dWidth/m_dHeight and in WPF dependency properties. Code-side writes (constructors, SetValues)
 * clamp the values, set the fields, then copy them into the dependency properties. WPF-side writes
 * are clamped by coercion, copied into the fields by the change callbacks, and then passed to
 * PropagateChange. That method finds the owning LightningChart, brackets ChildPropertyChanged with
 * a locked increment and decrement of its ACB counter, and redraws the chart once the counter is
 * back to zero.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Runtime.Serialization;

using System.Threading;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting
{
    #region SizeDoubleXY
    /// <summary> Dependency object that holds the width and height of something
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("2D size")]
    public class SizeDoubleXY : ChartNode
    {
        #region Fields (4)

        //WPF fields:
        public static readonly DependencyProperty WidthProperty
           = DependencyProperty.Register(
             "Width", typeof(double), typeof(SizeDoubleXY),
             new PropertyMetadata(0.0, WidthChanged, delegate(DependencyObject d, object newValue)
             {
                 // Coercion clamps negatives to zero before storage, e.g. -3 becomes 0; NaN fails
                 // the comparison and passes through unchanged.
                 double temp = (double)newValue;
                 if (temp < 0) { temp = 0; }
                 return temp;
             }));
        public static readonly DependencyProperty HeightProperty
            = DependencyProperty.Register(
              "Height", typeof(double), typeof(SizeDoubleXY),
              new PropertyMetadata(0.0, HeightChanged, delegate(DependencyObject d, object newValue)
              {
                  double temp = (double)newValue;
                  if (temp < 0) { temp = 0; }
                  return temp;
              }));

        //Non-WPF fields:
        internal double m_dWidth;
        internal double m_dHeight;

        #endregion Fields (4)

        #region Constructors (3)

        /// <summary>
        /// Clamps like coercion does, sets the fields first and only then the dependency
        /// properties.
        /// </summary>
        public SizeDoubleXY(IChartNode owner, double width, double height)
            : base(owner)
        {
            if (width < 0) { width = 0; }
            if (height < 0) { height = 0; }

            m_dWidth = width;
            m_dHeight = height;

            // The change callbacks see the fields already holding the new values and return early,
            // so construction never calls PropagateChange.
            UpdateWpfValues();
        }

        /// <summary>A GDI+ size (the legend grid sizes) as a size with no owner.</summary>
        public static implicit operator SizeDoubleXY(System.Drawing.Size size)
        {
            // The integer width and height become doubles, and the owner-less constructor clamps
            // negatives to zero.
            return new SizeDoubleXY(size.Width, size.Height);
        }

        public SizeDoubleXY(double width, double height)
        {
            if (width < 0) { width = 0; }
            if (height < 0) { height = 0; }

            m_dWidth = width;
            m_dHeight = height;

            UpdateWpfValues();
        }

        /// <summary>
        /// Zero fields already match the dependency property defaults of 0.0, so no UpdateWpfValues
        /// call is needed; CreateInstanceCore relies on this constructor.
        /// </summary>
        public SizeDoubleXY()
            : base()
        {
            m_dWidth = 0.0;
            m_dHeight = 0.0;
        }

        #endregion Constructors (3)

        #region Properties (2)

        /// <summary> Gets or sets Width value. This is a dependency property.
        [DefaultValue(0x0)]
        [Description("Gets or sets Width value. This is a dependency property.")]
        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary> Gets or sets Height value. This is a dependency property.
        [DefaultValue(0x0)]
        [Description("Gets or sets Height value. This is a dependency property.")]
        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        #endregion Properties (2)

        #region Methods (6)

        // Public methods (2) 

        public void SetValues(double width, double height)
        {
            if (width < 0) { width = 0; }
            m_dWidth = width;
            if (height < 0) { height = 0; }
            m_dHeight = height;

            // The callbacks return early because the fields are already set, so the change is
            // reported once, directly through the next line, and the chart is not redrawn here.
            UpdateWpfValues();
            ChildPropertyChanged(this, this, 0, "");
        }

        public override string ToString()
        {
            return "";
        }
        // Protected methods (2) 

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Runs after deserialization and hands this node to SetSubNodeOwners.
            SetSubNodeOwners(this);
        }
        protected override Freezable CreateInstanceCore()
        {
            // Freezable needs a fresh instance for cloning and freezing, so this returns an
            // owner-less zero size.
            return new SizeDoubleXY();
        }
        // Internal methods (2) 

        #region WPF_PropertyChanges
        internal static void WidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //check changes
            SizeDoubleXY sizeDoubleXY = (SizeDoubleXY)d;
            double dWidth = (double)e.NewValue;
            // Skips propagation when the field already holds the value, as after a constructor or
            // SetValues has written it.
            if (sizeDoubleXY.m_dWidth == dWidth) { return; }
            sizeDoubleXY.m_dWidth = dWidth;

            sizeDoubleXY.PropagateChange(0);
        }
        internal static void HeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //check changes
            SizeDoubleXY sizeDoubleXY = (SizeDoubleXY)d;
            double dHeight = (double)e.NewValue;
            if (sizeDoubleXY.m_dHeight == dHeight) { return; }
            sizeDoubleXY.m_dHeight = dHeight;

            sizeDoubleXY.PropagateChange(0);
        }
        #endregion WPF_PropertyChanges

        internal void PropagateChange(uint timeout)
        {
            //this is called by event handler so client should be the owner, however we are double-checking that now

            LightningChart l = ChartNode.FindOwnerControl(this);
            // Without an owning chart nothing is reported, not even ChildPropertyChanged.
            if (l != null)
            {
                bool acquiredLock = false;
                object tt = l.CBB;//sampleLock;

                try
                {
                    // ACB is only changed while holding the lock on CBB, and the finally block
                    // releases the lock only if it was taken.
                    Monitor.Enter(tt, ref acquiredLock);
                    ++l.ACB;
                }
                finally
                {
                    if (acquiredLock) { Monitor.Exit(tt); }
                }


                // Called between the increment and the decrement, so any nested PropagateChange it
                // triggers sees a counter above zero.
                ChildPropertyChanged(this, this, timeout, "");

                acquiredLock = false;
                tt = l.CBB;
                try
                {
                    Monitor.Enter(tt, ref acquiredLock);
                    --l.ACB;
                }
                finally
                {
                    if (acquiredLock) { Monitor.Exit(tt); }
                }
                // Only a call that brings the counter back to zero invalidates the chart. If a
                // nested call raised it to 2, that call leaves it at 1, so the outermost call does
                // the single redraw.
                if (l.ACB == 0)
                {
                    l.InvalidateVisual();
                }
            }

        }
        internal void UpdateWpfValues()
        {
            //wpf update
            SetCurrentValue(WidthProperty, m_dWidth);
            // SetCurrentValue updates the effective values and fires the change callbacks when the
            // values differ.
            SetCurrentValue(HeightProperty, m_dHeight);
        }

        #endregion Methods (6)
    }
    #endregion SizeDoubleXY
}
