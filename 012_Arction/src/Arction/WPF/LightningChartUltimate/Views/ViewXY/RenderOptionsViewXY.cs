/*
 * Holds rendering options for an XY view as WPF dependency properties. Their change callbacks copy
 * the new value into plain internal fields and then ask the owning chart to refresh. Each callback
 * exits early when the field already holds the value, so an unchanged value causes no redraw. The
 * refresh helper increments a counter on the owning chart under that chart's lock, propagates the
 * change, decrements the counter, and invalidates the chart only when the counter is back at zero.
 * As a Freezable it supplies CreateInstanceCore for cloning, and it re-links sub-node owners after
 * deserialization.
 */
using System;

using System.ComponentModel;
using Arction.WPF.LightningChartUltimate;
using System.Runtime.Serialization;
using System.Windows;
using System.Threading;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    /// <summary>View rendering options.</summary>
    [Description("View rendering options.")]
    [Serializable]
    [TypeConverterAttribute(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    public class RenderOptionsViewXY : ChartNode, IDisposable
    {

        public RenderOptionsViewXY()
        {
            m_bDisposed = false;
        }
        public RenderOptionsViewXY(IChartNode owner)
            : base(owner)
        {
            m_bDisposed = false;
        }
        
        #region Dependency Properties


        /// <summary>
        /// The default true must match the initializer of m_bGDILineSeriesCompression, because the
        /// field is filled only by the change callback and WPF does not call the callback for the
        /// default value.
        /// </summary>
        public static readonly DependencyProperty GDILineSeriesCompressionProperty =
            DependencyProperty.Register("GDILineSeriesCompression", typeof(bool), typeof(RenderOptionsViewXY)
                , new PropertyMetadata(true, GDILineSeriesCompressionChanged));

        /// <summary>
        /// As with the compression flag, this default Off must match the initializer of
        /// m_enhancedAA, or the field and the property would disagree until the first change.
        /// </summary>
        public static readonly DependencyProperty LineSeriesEnhancedAntiAliasingProperty =
            DependencyProperty.Register("LineSeriesEnhancedAntiAliasing", typeof(EnhancedAntiAliasing), typeof(RenderOptionsViewXY)
                , new PropertyMetadata(EnhancedAntiAliasing.Off, LineSeriesEnhancedAntiAliasingChanged));

        internal static void GDILineSeriesCompressionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RenderOptionsViewXY GDILineSeriesCompressionControl = (RenderOptionsViewXY)d;
            bool value = (bool)e.NewValue;            
            // Returning early when the field already matches avoids a needless chart refresh.
            if (GDILineSeriesCompressionControl.m_bGDILineSeriesCompression == value) return;

            GDILineSeriesCompressionControl.m_bGDILineSeriesCompression = value;
            
            // The new value reaches the chart through update code 0U, the same code the
            // anti-aliasing callback passes.
            GDILineSeriesCompressionControl.ChildPropertyChangedEmptySourceWithUpdateAllLightningChartInstance(0U);
        }
        
        internal static void LineSeriesEnhancedAntiAliasingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RenderOptionsViewXY LineSeriesEnhancedAntiAliasingControl = (RenderOptionsViewXY)d;
            EnhancedAntiAliasing value = (EnhancedAntiAliasing)e.NewValue;            
            if (LineSeriesEnhancedAntiAliasingControl.m_enhancedAA == value) return;

            LineSeriesEnhancedAntiAliasingControl.m_enhancedAA = value;
            
            LineSeriesEnhancedAntiAliasingControl.ChildPropertyChangedEmptySourceWithUpdateAllLightningChartInstance(0U);
        }


        #endregion Dependency Properties


        #region Properties

        /// <summary>Gets or sets if compress GDI line series data. This is a dependency property.</summary>
        [Description("Gets or sets if compress GDI line series data. This is a dependency property.")]
        [DefaultValue(true)]
        public bool GDILineSeriesCompression
        {
            get
            {
                return (bool)GetValue(GDILineSeriesCompressionProperty);
            }
            set
            {
                SetValue(GDILineSeriesCompressionProperty, value);
            }
        }

        /// <summary>Gets or sets line series enhanced anti-aliasing. This is a dependency property.</summary>
        [Description("Gets or sets line series enhanced anti-aliasing. This is a dependency property.")]
        [DefaultValue(EnhancedAntiAliasing.Off)]
        public EnhancedAntiAliasing LineSeriesEnhancedAntiAliasing
        {
            get
            {
                return (EnhancedAntiAliasing)GetValue(LineSeriesEnhancedAntiAliasingProperty);
            }
            set
            {
                SetValue(LineSeriesEnhancedAntiAliasingProperty, value);
            }
        }


        #endregion Properties

        internal bool m_bGDIRendering = false;
        /// <summary>
        /// These internal mirrors let rendering code read the options without going through
        /// GetValue.
        /// </summary>
        internal bool m_bGDILineSeriesCompression = true;
        internal EnhancedAntiAliasing m_enhancedAA = EnhancedAntiAliasing.Off;



        #region Construction, Destruction and Clean-up

        internal void ChildPropertyChangedEmptySourceWithUpdateAllLightningChartInstance(uint updateType)
        {
            // When ChartNode.EQB finds no chart, the change is not propagated at all and no redraw
            // is requested.
            LightningChartUltimate lightningChart = ChartNode.EQB(this);

            if (lightningChart != null)
            {
                // Stop rendering
                bool gotLockCBB = false;
                try
                {
                    // Monitor.Enter with the ref flag records whether the lock was taken, so the
                    // finally block releases it only when it is actually held, even if Enter
                    // throws.
                    System.Threading.Monitor.Enter(lightningChart.CBB, ref gotLockCBB);
                    ++lightningChart.ACB;
                }
                finally
                {
                    if (gotLockCBB)
                    {
                        System.Threading.Monitor.Exit(lightningChart.CBB);
                    }
                }

                // The notification runs outside the lock, between the increment and the decrement
                // of ACB.
                ChildPropertyChanged(this, this, updateType, "");

                // Resume rendering
                bool gotLockCBB2 = false;
                try
                {
                    System.Threading.Monitor.Enter(lightningChart.CBB, ref gotLockCBB2);
                    --lightningChart.ACB;
                }
                finally
                {
                    if (gotLockCBB2)
                    {
                        System.Threading.Monitor.Exit(lightningChart.CBB);
                    }
                }

                // Render now
                if (lightningChart.ACB == 0)
                {
                    // ACB is read here without the lock. A redraw is requested only when the count
                    // is back at zero, so while another update still holds it raised, this call
                    // does not invalidate the chart.
                    lightningChart.InvalidateVisual();
                }
            }
        }
        #endregion
        /// <summary>Creates a new instance of RenderOptionsViewXY class.</summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning calls this to obtain a new blank instance, which is built with the
            // parameterless constructor.
            return new RenderOptionsViewXY();
        }
        /// <summary>Class destructor.</summary>
        ~RenderOptionsViewXY()
        {
            // The finalizer takes the same path as Dispose but with disposing set to false.
            Dispose(false);
        }
        #region IDisposable Members
        /// <summary>Dispose instance.</summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion
        private bool m_bDisposed;
        void Dispose(bool disposing)
        {
            // A is cleared only on the first call; m_bDisposed makes later calls no-ops. The
            // disposing flag is not consulted, so the finalizer and Dispose do the same work.
            if (!this.m_bDisposed)
            {
                this.A = null;
            }
            this.m_bDisposed = true;
        }

        /// <summary>Prepare deserialized tree.</summary>
        [OnDeserializedAttribute()]
        protected void OnDeserialized(StreamingContext context)
        {
            // After deserialization, the sub-nodes' owner links are set again with this instance
            // as the root.
            SetSubNodeOwners(this);
        }

        /// <summary>String describing this object.</summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }
    }
}
