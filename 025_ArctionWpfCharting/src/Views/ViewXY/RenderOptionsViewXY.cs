/*
 * Holds XY view rendering options: GDI line series compression, on by default, and enhanced
 * anti-aliasing for line series, off by default. Each setter reports its change through SDC with
 * flag 0. After deserialization, TDC runs with the node itself.
 */
using A;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// View rendering options.
    /// </summary>
    [Serializable]
    [Description("View rendering options.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public class RenderOptionsViewXY : ChartNode
    {
        /* Fields */

        internal bool m_bGDIRendering = false;
        internal bool m_bGDILineSeriesCompression = true;
        internal EnhancedAntiAliasing m_enhancedAA = EnhancedAntiAliasing.Off;

        /* Constructors */

        public RenderOptionsViewXY()
        {

        }

        public RenderOptionsViewXY(IChartNode owner)
            : base(owner)
        {
        }

        /* Methods */

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Calls TDC once deserialization is complete, passing this node as owner.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            TDC(this);
        }

        /// <summary>
        /// Returns an empty string rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /* Properties */

        [DefaultValue(true)]
        [Description("Compress GDI line series data.")]
        public bool GDILineSeriesCompression
        {
            get { return m_bGDILineSeriesCompression;  }
            set 
            {
                // The value is stored and SDC called even when it did not change.
                m_bGDILineSeriesCompression = value;
                SDC(this, this, 0, "");
            }
        }

        [DefaultValue(EnhancedAntiAliasing.Off)]
        [Description("Line series enhanced anti-aliasing.")]
        public EnhancedAntiAliasing LineSeriesEnhancedAntiAliasing
        {
            get { return m_enhancedAA; }
            set
            {
                m_enhancedAA = value;
                SDC(this, this, 0, "");
            }
        }
    }
}
