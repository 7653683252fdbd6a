/*
 * Holds an X/Y pair of doubles as a chart node, with each coordinate kept both in an internal
 * field and in a dependency property. UpdateValues pushes the fields into the properties. The
 * change callbacks push property changes back into the fields and notify the chart through
 * NotifyChanged, which raises ChildPropertyChanged and invalidates the chart once no nested
 * notification is pending. SetValues updates both coordinates together and raises a single
 * ChildPropertyChanged. After deserialization the node reruns SetSubNodeOwners on itself.
 */
using System;
using System.Windows;
using System.ComponentModel;

using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// XY point 
    /// </summary>
    [Serializable]
    [DescriptionAttribute("XY point")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public class PointDoubleXY : ChartNode
    {
        internal double m_dX;
        internal double m_dY;

        #region Constructors

        /// <summary>
        /// Simple constructor containing parameters for double values.
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        public PointDoubleXY(IChartNode owner, double x, double y) : base(owner)
        {
            m_dX = x;
            m_dY = y;

            // The fields are set first, so when SetCurrentValue fires XChanged and YChanged, they
            // find equal fields and return without notifying. For example, PointDoubleXY(3, 4)
            // stores 3 and 4, then each callback sees an equal field and sends nothing. For (0, 0)
            // the values equal the defaults, so no callback runs at all.
            UpdateValues();
        }

        /// <summary>
        /// Simple constructor containing parameters for double values.
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        public PointDoubleXY(double x, double y)
        {
            m_dX = x;
            m_dY = y;

            UpdateValues();
        }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public PointDoubleXY()
        {
            // No UpdateValues call is needed here, because both fields and both property defaults
            // are 0.
            m_dX = 0;
            m_dY = 0;
        }

        #endregion

        #region XProperty

        public static readonly DependencyProperty XProperty = DependencyProperty.Register
            (
                global::A.DK.B(1376),
                typeof(double),
                typeof(PointDoubleXY),
                new PropertyMetadata(0.0, XChanged, null)
            );

        internal static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointDoubleXY obj = (PointDoubleXY)d;

            double newValue = (double)e.NewValue;

            // Uses exact double comparison, so values that differ only in the last bit, such as
            // 0.1 + 0.2 and 0.3, still count as a change and notify.
            if (newValue == obj.m_dX)
            {
                return;
            }

            obj.m_dX = newValue;

            obj.NotifyChanged(0);
        }

        /// <summary>
        /// Gets or sets X value. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets X value. This is a dependency property.")]
        [DefaultValue(0)]
        public double X
        {
            // Returns the dependency property value. m_dX follows it only through XChanged and
            // UpdateValues.
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        #endregion

        #region YProperty

        public static readonly DependencyProperty YProperty = DependencyProperty.Register
            (
                global::A.DK.B(1379),
                typeof(double),
                typeof(PointDoubleXY),
                new PropertyMetadata(0.0, YChanged, null)
            );

        internal static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointDoubleXY obj = (PointDoubleXY)d;

            double newValue = (double)e.NewValue;

            if (newValue == obj.m_dY)
            {
                return;
            }

            obj.m_dY = newValue;

            obj.NotifyChanged(0);
        }

        /// <summary>
        /// Gets or sets Y value. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets Y value. This is a dependency property.")]
        [DefaultValue(0)]
        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        #endregion

        #region Public

        /// <summary>
        /// Uses the same counter scheme as MapLayer: nothing happens when EQB returns null.
        /// Otherwise ACB, locked on CBB, brackets ChildPropertyChanged, and InvalidateVisual runs
        /// only when the counter reads zero again, so nested notifications produce one redraw.
        /// </summary>
        internal void NotifyChanged(UInt32 dirtyFlag)
        {
            LightningChartUltimate c = EQB(this);
            if (c != null)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(c.CBB, ref lockTaken);
                    c.ACB++;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(c.CBB);
                    }
                }
                this.ChildPropertyChanged(this, this, dirtyFlag, "");

                lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(c.CBB, ref lockTaken);
                    c.ACB--;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(c.CBB);
                    }
                }

                if (c.ACB == 0)
                {
                    c.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// SetCurrentValue changes the effective value of X and Y without replacing a binding or
        /// other value source on them, unlike SetValue.
        /// </summary>
        internal void UpdateValues()
        {
            SetCurrentValue(XProperty, m_dX);
            SetCurrentValue(YProperty, m_dY);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new PointDoubleXY();
        }

        /// <summary>
        /// The fields come first so that the callbacks fired by UpdateValues find equal fields and
        /// stay silent. The single ChildPropertyChanged call then reports both coordinates at once.
        /// That call bypasses NotifyChanged, so the ACB counter is untouched and InvalidateVisual
        /// is not called from here. It also runs even when x and y equal the old values.
        /// </summary>
        public void SetValues(
            double x,
            double y)
        {
            m_dX = x;
            m_dY = y;

            UpdateValues();

            this.ChildPropertyChanged(this, this, 0, "");
        }

        #endregion

        #region OnDeserialized

        /// <summary>
        /// Runs after binary deserialization and passes the point itself as the owner node.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            SetSubNodeOwners(this);
        }

        #endregion

        #region ToString

        /// <summary>
        /// Returns an empty string rather than the default type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #endregion
    }
}
