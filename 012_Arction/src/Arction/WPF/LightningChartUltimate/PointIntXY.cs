using System;
using System.Windows;
using System.Runtime.Serialization;
using Arction.Wpf.Charting.TypeConverters;
using System.ComponentModel;

using A;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// XY point
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [DescriptionAttribute("XY point")]
    public class PointIntXY : ChartNode
    {
        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <param name="owner">Chart node instance.</param>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        public PointIntXY(IChartNode owner, int x, int y) : base(owner)
        {
            m_iX = x;
            m_iY = y;
            // Fields are set before the dependency properties, as in SetValues, so construction
            // raises no change notification.
            UpdateDependencyProperties();
        }
        /// <summary>
        /// Creates new instance.
        /// </summary>
        public PointIntXY()
        {
            // No UpdateDependencyProperties call is needed, because both properties already
            // default to 0. CreateInstanceCore relies on this constructor.
            m_iX = 0;
            m_iY = 0;
        }
        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        public PointIntXY(int x, int y)
        {
            m_iX = x;
            m_iY = y;
            UpdateDependencyProperties();
        }

        /// <summary>
        /// Sets values.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        public void SetValues(int x, int y)
        {
            // The fields are written first, so the X and Y callbacks triggered by SetCurrentValue
            // find no change and stay silent. The single ChildPropertyChanged below then reports
            // both coordinates, whereas setting X and then Y raises two notifications.
            m_iX = x;
            m_iY = y;
            UpdateDependencyProperties();

            // Unlike NotifyChanged, this call does not check for an owning chart, leaves ACB alone
            // and never calls InvalidateVisual.
            ChildPropertyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Sets the owners of sub nodes after deserialization.
        /// </summary>
        /// <param name="context">Streaming context.</param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        /// <returns>Empty string.</returns>
        public override string ToString()
        {
            return "";
        }

        internal void NotifyChanged(uint updateType)
        {
            // This uses the same counter as PointShapeStyle: only the outermost of nested
            // notifications on one chart calls InvalidateVisual.
            LightningChart chart = ChartNode.EQB(this);
            if (chart == null) { return; }
            lock (chart.CBB)
            {
                chart.ACB++;
            }
            ChildPropertyChanged(this, this, updateType, "");
            lock (chart.CBB)
            {
                chart.ACB--;
            }
            if (chart.ACB == 0)
            {
                chart.InvalidateVisual();
            }
        }

        internal void UpdateDependencyProperties()
        {
            // SetCurrentValue changes the effective value without removing a binding or style
            // setter on X or Y.
            SetCurrentValue(XProperty, m_iX);
            SetCurrentValue(YProperty, m_iY);
        }

        /// <summary>
        /// The same, under the name the polar axis' title construction calls (written from that caller).
        /// </summary>
        internal void m_constructApply()
        {
            UpdateDependencyProperties();
        }

        /// <summary>
        /// Gets or sets X value. This is a dependency property.
        /// </summary>
        [Description("Gets or sets X value. This is a dependency property.")]
        [DefaultValue(0)]
        public int X
        {
            get { return (int)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }
        internal int m_iX;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(DK.B(1376), typeof(int), typeof(PointIntXY), new PropertyMetadata(0, new PropertyChangedCallback(XChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointIntXY instance = (PointIntXY)d;
            int newValue = (int)e.NewValue;
            int oldValue = instance.m_iX;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_iX = newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }


        /// <summary>
        /// Gets or sets Y value. This is a dependency property.
        /// </summary>
        [Description("Gets or sets Y value. This is a dependency property.")]
        [DefaultValue(0)]
        public int Y
        {
            get { return (int)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }
        internal int m_iY;
        /// <summary>
        /// The dependency property instance, which can be used to retrieve or assign property's value through MVVM and XAML data bindings
        /// and Style setters.
        /// </summary>
        public static readonly DependencyProperty YProperty = DependencyProperty.Register(DK.B(1379), typeof(int), typeof(PointIntXY), new PropertyMetadata(0, new PropertyChangedCallback(YChanged)));
        /// <summary>
        /// Responds to WPF property value changes.
        /// </summary>
        /// <param name="d">A reference to the DependencyObject container.</param>
        /// <param name="e">An object containing new and old property values.</param>
        internal static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF property change callback.
            PointIntXY instance = (PointIntXY)d;
            int newValue = (int)e.NewValue;
            int oldValue = instance.m_iY;
            //Return if property's value has not changed.
            if (oldValue == newValue) { return; }
            instance.m_iY = newValue;//Update the private member variable of the wrapepd property.
            instance.NotifyChanged(0);
        }		
		
        protected override Freezable CreateInstanceCore()
        {
            return new PointIntXY();
        }

    }
}
