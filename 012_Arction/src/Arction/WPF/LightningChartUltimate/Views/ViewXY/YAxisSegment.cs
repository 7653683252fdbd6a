/*
 * Keeps a Y-axis segment's relative height as a WPF dependency property that is mirrored into the
 * field m_dHeight. Each change goes through HeightChanged into ApplyChanges, which notifies the
 * owning chart and asks it to redraw.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// Y-axis segment
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Y-axis segment")]
    public class YAxisSegment : ChartNode
    {
        [NonSerialized()]
        internal int m_chartHeight = 0;
        [NonSerialized()]
        internal int m_chartWidth = 0;
        [NonSerialized()]
        internal float m_fTemplateScaleX = 0;
        [NonSerialized()]
        internal float m_fTemplateScaleY = 0;
        [NonSerialized()]
        internal float m_fTemplateTrans_X = 0;
        [NonSerialized()]
        internal float m_fTemplateTrans_Y = 0;
        /// <summary>
        /// Mirrors the Height property so reads need no GetValue call; it starts at 1.0 to match
        /// the property's default.
        /// </summary>
        internal double m_dHeight = 1.0;

    
    #region Constructors

        public YAxisSegment()
        {
            // Writes m_dHeight (1.0) as the property's current value; because this equals the
            // metadata default, WPF sees no change and HeightChanged does not run.
            SetCurrentValueForOnes();
        }

        public YAxisSegment(IChartNode owner) : base(owner)
        {
            SetCurrentValueForOnes();
        }
    
    #endregion

    #region Dependency Properties

        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(YAxisSegment), new PropertyMetadata(1.0, new PropertyChangedCallback(HeightChanged)));

        internal static void HeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            YAxisSegment obj = (YAxisSegment)d;
            double newValue = (double)e.NewValue;
            // Skips redundant work: a new value equal to the mirrored one, such as 1.0 over 1.0,
            // causes no notification or redraw.
            if (obj.m_dHeight != newValue)
            {
                obj.m_dHeight = newValue;
                obj.ApplyChanges(0);
            }
        }
        
        /// <summary>
        /// Relative space for Y segment. 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets Segment relative space.")]
        [DefaultValue(1.0)]
        public double Height
        {
            get
            {
                return ((double)GetValue(HeightProperty));
            }
            set
            {
                SetValue(HeightProperty, (double)value);
            }
        }
    
    #endregion

    #region Helpers

        internal void ApplyChanges(uint veto)
        {
            LightningChartUltimate chart = GetChart(this);
            if (chart != null)
            {
                // The counter is shared with other change notifications on the chart, so it is
                // updated under the chart's lock.
                lock (chart.m_chartThreadLocker)
                {
                    chart.m_inChildPropertyChanged++;
                }

                this.ChildPropertyChanged(this, this, veto, "");

                lock (chart.m_chartThreadLocker)
                {
                    chart.m_inChildPropertyChanged--;
                }

                // Redraws only at the outermost change: if an outer call raised the counter to 1
                // and this one to 2, this call returns to 1 and skips the redraw, and the outer
                // call then reaches 0 and invalidates.
                if (chart.m_inChildPropertyChanged == 0)
                {
                    chart.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Create new freezable object
        /// </summary>
        /// <returns>Freezable</returns>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning builds the copy through the parameterless constructor, so the new
            // segment starts without an owner.
            return new YAxisSegment();
        }
  
    #region SetDefault

        /// <summary>
        /// Set the CurrentValue for the Properties that have One as a default value
        /// </summary>
        private void SetCurrentValueForOnes()
        {
            this.SetCurrentValue(HeightProperty, m_dHeight);
        }
        #endregion
    #endregion
    }
}
