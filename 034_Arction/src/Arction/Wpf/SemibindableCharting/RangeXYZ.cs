/*
 * Models a 3D range of PointFloatXYZ values whose Min and Max are WPF dependency properties.
 * Setters go through SetValue, which triggers the base MinChanged or MaxChanged callback, while
 * getters read the base fields m_min and m_max.
 */
using System;
using Arction.Wpf.SemibindableCharting.TypeConverters;
using System.Windows;
using System.ComponentModel;
using Arction.Wpf.SemibindableCharting.Axes;

namespace Arction.Wpf.SemibindableCharting
{
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))] 
    public class RangeXYZ : Range<PointFloatXYZ>
    {
        public RangeXYZ()
            : base()
        {

        }

        public RangeXYZ(IChartNode owner, PointFloatXYZ min, PointFloatXYZ max)
            : base(owner, min, max)
        {
        }

        /// <summary>
        /// Same as the owner constructor but passes a null owner, for a range not attached to a
        /// chart node.
        /// </summary>
        public RangeXYZ(PointFloatXYZ min, PointFloatXYZ max)
            : base(null, min, max)
        {
        }

        /// <summary>
        /// The metadata default (1, 1, 1) must match the DefaultValue string on Max.
        /// </summary>
        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(PointFloatXYZ), typeof(RangeXYZ), new PropertyMetadata(new PointFloatXYZ(1, 1, 1), new PropertyChangedCallback(Range<PointFloatXYZ>.MaxChanged)));

        [DefaultValue(typeof(PointFloatXYZ), "1, 1, 1")]
        [Description("Max value")]
        public PointFloatXYZ Max
        {
            get
            {
                // Reads the base field rather than GetValue, so a new value shows here only once
                // the base callback has stored it.
                return this.m_max;
            }
            set
            {
                this.SetValue(MaxProperty, value);
            }
        }
        
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(PointFloatXYZ), typeof(RangeXYZ), new PropertyMetadata(new PointFloatXYZ(0, 0, 0), new PropertyChangedCallback(Range<PointFloatXYZ>.MinChanged)));
        
        [Description("Min value")]
        [DefaultValue(typeof(PointFloatXYZ), "0, 0, 0")]
        public PointFloatXYZ Min
        {
            get
            {
                return this.m_min;
            }
            set
            {
                this.SetValue(MinProperty, value);
            }
        }
    }
}
