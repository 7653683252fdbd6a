/*
 * Holds a rectangle of X and Y limits as four doubles kept in two places: the m_d fields and four
 * WPF dependency properties. Each property's changed callback copies the new value into its field.
 * Only when the value differs does it call FQB, which forwards a child-property change and asks
 * the owning chart to redraw once no other change is in progress. The constructors and SetValues
 * write the fields first and then push them into the properties through WRB. Because the fields
 * already match, the callbacks raise nothing of their own.
 */
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.AnimationCore;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Generator;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// XY boundaries. X min...X max and Y min... Y max.
    /// </summary>
    [Description("XY boundaries. X min...X max and Y min... Y max.")]
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class BoundsDoubleXY : ChartNode
    {
        // Local storage for 2 sets of double values: XMin, XMax and YMin, YMax respectively
        internal double m_dXMin;
        internal double m_dXMax;
        internal double m_dYMin;
        internal double m_dYMax;

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BoundsDoubleXY()
        {
        }

        /// <summary>
        /// Fields are assigned before WRB, so when WRB fires the property callbacks, each finds its
        /// field already equal and returns without calling FQB. For example, xMin = 5 stores 5,
        /// then XMinChanged sees 5 == 5 and stops. On a fresh instance a value of 0 matches the
        /// property default and raises no callback at all.
        /// </summary>
        public BoundsDoubleXY(IChartNode owner, double xMin, double xMax, double yMin, double yMax):
            base(owner)
        {
            this.m_dXMin = xMin;
            this.m_dXMax = xMax;
            this.m_dYMin = yMin;
            this.m_dYMax = yMax;
            this.WRB();
        }

        /// <summary>
        /// Same sequence as the owner overload, but the base default constructor runs instead of
        /// receiving an owner.
        /// </summary>
        public BoundsDoubleXY(double xMin, double xMax, double yMin, double yMax)
        {
            this.m_dXMin = xMin;
            this.m_dXMax = xMax;
            this.m_dYMin = yMin;
            this.m_dYMax = yMax;
            this.WRB();
        }
        #endregion

        #region Dependency Properties

        /// <summary>This is just a wrapper class around the double Values
        ///  X min...X max and Y min...Y max
        ///  Changing this property does not directly change the axes!
        /// Gets or sets X minimum value. This is a dependency property.
        /// </summary>
        [Description("Gets or sets X minimum value. This is a dependency property.")]
        [DefaultValue(typeof(double), "0")]
        public double XMin
        {
            // The getter reads the dependency property, while FQB's callers and WRB work with
            // m_dXMin; XMinChanged is what keeps the two equal after a normal property set.
            get { return (double)this.GetValue(XMinProperty); }
            set { this.SetValue(XMinProperty, value); }
        }
        public static readonly DependencyProperty XMinProperty =
            DependencyProperty.Register(
                global::A.DK.B(24941), 
            typeof(double), 
            typeof(BoundsDoubleXY),
            new PropertyMetadata(0.0d, XMinChanged));
        /// <summary>
        /// Runs after WPF has stored a new XMin. The comparison against the field, not the old
        /// property value, is what lets directly written fields pass through WRB without a second
        /// notification.
        /// </summary>
        internal static void XMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BoundsDoubleXY txt = (BoundsDoubleXY)d;
            double double_i = (double)e.NewValue;
            if (txt.m_dXMin == double_i)
            {
                return;
            }

            txt.m_dXMin = double_i;
            // Every callback in this class passes 0 as the child-node property-changed id, so
            // listeners cannot tell which of the four limits changed.
            txt.FQB(0);
        }

        
        /// <summary>
        /// Gets or sets X maximum value. This is a dependency property.
        /// </summary>
        [Description("Gets or sets X maximum value. This is a dependency property.")]
        [DefaultValue(typeof(double), "0")]
        public double XMax
        {
            get { return (double)this.GetValue(XMaxProperty); }
            set { this.SetValue(XMaxProperty, value); }
        }
        public static readonly DependencyProperty XMaxProperty =
            DependencyProperty.Register(
                global::A.DK.B(30160), 
            typeof(double), 
            typeof(BoundsDoubleXY),
            new PropertyMetadata(0.0d, XMaxChanged));
        /// <summary>
        /// Same pattern as XMinChanged, applied to the X maximum and m_dXMax.
        /// </summary>
        internal static void XMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BoundsDoubleXY txt = (BoundsDoubleXY)d;
            double double_i = (double)e.NewValue;
            if (txt.m_dXMax == double_i)
            {
                return;
            }

            txt.m_dXMax = double_i;
            txt.FQB(0);
        }

        
        /// <summary>
        /// Gets or sets Y minimum value. This is a dependency property.
        /// </summary>
        [Description("Gets or sets Y minimum value. This is a dependency property.")]
        [DefaultValue(typeof(double), "0")]
        public double YMin
        {
            get { return (double)this.GetValue(YMinProperty); }
            set { this.SetValue(YMinProperty, value); }
        }
        public static readonly DependencyProperty YMinProperty =
            DependencyProperty.Register(
                global::A.DK.B(18950), 
            typeof(double), 
            typeof(BoundsDoubleXY),
            new PropertyMetadata(0.0d, YMinChanged));
        internal static void YMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BoundsDoubleXY txt = (BoundsDoubleXY)d;
            double double_i = (double)e.NewValue;
            if (txt.m_dYMin == double_i)
            {
                return;
            }

            txt.m_dYMin = double_i;
            txt.FQB(0);
        }

        
        /// <summary>
        /// Gets or sets Y maximum value. This is a dependency property.
        /// </summary>
        [Description("Gets or sets Y maximum value. This is a dependency property.")]
        [DefaultValue(typeof(double), "0")]
        public double YMax
        {
            get { return (double)this.GetValue(YMaxProperty); }
            set { this.SetValue(YMaxProperty, value); }
        }
        public static readonly DependencyProperty YMaxProperty =
            DependencyProperty.Register(
                global::A.DK.B(18959), 
            typeof(double), 
            typeof(BoundsDoubleXY),
            new PropertyMetadata(0.0d, YMaxChanged));
        internal static void YMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BoundsDoubleXY txt = (BoundsDoubleXY)d;
            double double_i = (double)e.NewValue;
            if (txt.m_dYMax == double_i)
            {
                return;
            }

            txt.m_dYMax = double_i;
            txt.FQB(0);
        }

        /// <summary>
        /// WPF's Freezable machinery calls this when it needs a new empty instance, for example
        /// while cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BoundsDoubleXY();
        }

        /// <summary> Call InvalidateVisual() in root chart </summary>
        internal void FQB(uint m_childNodePropertyChangedId)
        {
            // When EQB yields no chart, FQB does nothing at all: no ChildPropertyChanged call and
            // no redraw.
            LightningChartUltimate chart_i = ChartNode.EQB(this);

            if (chart_i != null)
            {
                // ACB counts FQB calls in progress and is changed only under the CBB lock. If
                // ChildPropertyChanged leads to another FQB, the count goes 1, 2, back to 1. Only
                // the outer call, bringing it to 0, calls InvalidateVisual, so a chain of changes
                // ends in one redraw.
                lock (chart_i.CBB)
                {
                    chart_i.ACB++;
                }

                this.ChildPropertyChanged(
                    this,
                    this,
                    m_childNodePropertyChangedId,
                    "");

                lock (chart_i.CBB)
                {
                    chart_i.ACB--;
                }

                if (chart_i.ACB == 0)
                {
                    chart_i.InvalidateVisual();
                }
            }
        }

        // Set values to properties
        internal void WRB()
        {
            // SetCurrentValue updates the value without replacing any binding or style already set
            // on the property, in the order X min, X max, Y min, Y max.
            this.SetCurrentValue(XMinProperty, this.m_dXMin);
            this.SetCurrentValue(XMaxProperty, this.m_dXMax);
            this.SetCurrentValue(YMinProperty, this.m_dYMin);
            this.SetCurrentValue(YMaxProperty, this.m_dYMax);
        }

        #endregion Dependency Properties

        #region Methodss

        /// <summary> Set values without events</summary>
        public void SetValues(double xMin, double xMax, double yMin, double yMax)
        {
            // All four fields change before WRB, so the per-property callbacks return early and
            // FQB is never reached. One ChildPropertyChanged with id 0 follows instead, and it
            // neither touches the chart's ACB counter nor calls InvalidateVisual.
            this.m_dXMin = xMin;
            this.m_dXMax = xMax;
            this.m_dYMin = yMin;
            this.m_dYMax = yMax;

            this.WRB();

            this.ChildPropertyChanged(
                    this, 
                    this, 
                    0, 
                    "");
        }

        /// <summary>
        /// Called by the serializer once the object graph is rebuilt; it hands this instance to
        /// SetSubNodeOwners.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            this.SetSubNodeOwners(this);
        }

        /// <summary>
        /// Always returns an empty string, so the node has no text form.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #endregion
    }
}
