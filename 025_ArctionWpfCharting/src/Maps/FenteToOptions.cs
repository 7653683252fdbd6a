/*
 * Holds a tile layer's FenteTo settings: license key, auto-update switch, refresh interval,
 * request counters and limits, two drawing switches, and a legend box that this node owns. Most
 * setters store the value and call NotifyChanged. The two drawing switches first ask the owning
 * tile layer to invalidate its tiles. The link to that layer is not serialized; TDC recovers it
 * from the parent node, and OnDeserialized calls RelinkOwner. The request counters are read-only
 * here, and the only reset offered is ResetTotalRequestCount.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using Ch = Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views.ViewXY;

using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.Maps
{
    /// <summary>
    /// FenteTo configuration class.
    /// </summary>
    [Serializable]
    [Description("FenteTo configuration class.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public class FenteToOptions : ChartNode
    {
        #region Constructors (2)

        /// <summary>
        /// FenteTo configuration class constructor.
        /// </summary>
        public FenteToOptions()
        {
            // Without an owner, m_tileLayer stays null until TDC reads it from the parent node, so
            // the drawing setters skip tile invalidation until then.
            Construct();
        }

        /// <summary>
        /// FenteTo configuration class constructor.
        /// </summary>
        /// <param name="owner">Owner/parent tile layer reference.</param>
        public FenteToOptions(TileLayer owner)
            : base(owner)
        {
            m_tileLayer = owner;
            Construct();
        }

        /// <summary>
        /// Stores the given box and relinks it to this node without disposing the previous box.
        /// Null builds a fresh default instead.
        /// </summary>
        private void SetLegendBox(FenteToLegendBox legendBox)
        {
            m_fenteToLegendBox = legendBox;

            if (m_fenteToLegendBox != null)
            {
                m_fenteToLegendBox.RelinkOwner(this);
            }
            else
            {
                CreateLegendBox();
            }
        }

        /// <summary>
        /// Disposing of resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The legend box is disposed only on a disposing call. The references are cleared
            // either way.
            if (disposing && m_fenteToLegendBox != null)
                m_fenteToLegendBox.Dispose();

            m_fenteToLegendBox = null;
            m_tileLayer = null;

            base.Dispose(disposing);
        }

        protected virtual void Construct()
        {
            CreateLegendBox();
        }

        /// <summary>
        /// Disposes any existing box before creating the default one owned by this node.
        /// </summary>
        private void CreateLegendBox()
        {
            if (m_fenteToLegendBox != null)
                m_fenteToLegendBox.Dispose();

            m_fenteToLegendBox = new FenteToLegendBox(this);
        }

        #endregion Constructors

        #region Fields (12)

        internal string m_strLicenseKey;

        internal bool m_bRealTime = false;

        /// <summary>
        /// Not serialized, so this count starts again at 0 for a deserialized instance, while the
        /// total request count is serialized.
        /// </summary>
        [NonSerialized]
        internal int m_iServerCallCount = 0;

        internal int m_iTotalRequestCount = 0;

        /// <summary>
        /// Refresh interval in seconds (300 is five minutes). The setter stores any value
        /// unchecked.
        /// </summary>
        internal int m_iRefreshInterval = 300;

        /// <summary>
        /// Not serialized. Deserialization skips field initializers, so a deserialized instance
        /// holds false here rather than true.
        /// </summary>
        [NonSerialized]
        internal bool m_bRefreshPending = true;

        internal bool m_bDrawOverMajorWater = false;

        internal float m_fAutoUpdateThreshold = 1.0f;

        internal bool m_bInterpolateImages = true;

        /// <summary>
        /// Per-second request limit, default 20, stored as given by RequestLimitPerSecond.
        /// </summary>
        internal int m_iRequestCountPerSecond = 20;

        internal FenteToLegendBox m_fenteToLegendBox = null;

        /// <summary>
        /// The owning layer. The cast in TDC yields null when the parent is not a TileLayer.
        /// </summary>
        [NonSerialized]
        internal TileLayer m_tileLayer;

        // The FenteTo legend's name of the layer.
        internal TileLayer m_fenteToLayer
        {
            get { return m_tileLayer; }
        }

        #endregion Fields

        #region Methods (4)

        /// <summary>
        /// Resets total request count to zero.
        /// </summary>
        public void ResetTotalRequestCount()
        {
            // Clears only the total. The server call count is left as it is.
            m_iTotalRequestCount = 0;
        }

        /// <summary>
        /// On deserialization method
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized()]
        public void OnDeserialized(StreamingContext context)
        {
            // Restores the owner links after deserialization, including the layer reference that
            // is not serialized.
            RelinkOwner(this);
        }

        public override string ToString()
        {
            // Returns an empty string instead of the type name.
            return "";
        }

        internal override bool TDC(INodeOwner owner)
        {
            var bRet = base.TDC(owner);

            // Recomputed on every relink, so the layer reference follows the current parent node.
            m_tileLayer = ParentNode as TileLayer;

            // Relinks the legend box only if one exists. A missing box is not recreated here.
            if (m_fenteToLegendBox != null)
                bRet |= m_fenteToLegendBox.RelinkOwner(this);

            return bRet;
        }

        #endregion Methods

        #region Properties (10)

        [Description("FenteTo license key.")]
        public string LicenseKey
        {
            get
            {
                return m_strLicenseKey;
            }

            set
            {
                m_strLicenseKey = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Enable weather data refreshing on specified interval.")]
        [DefaultValue(false)]
        public bool AutoUpdate
        {
            get
            {
                return m_bRealTime;
            }

            set
            {
                m_bRealTime = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Refresh interval in seconds.")]
        [DefaultValue(300)]
        public int RefreshIntervalSeconds
        {
            get
            {
                return m_iRefreshInterval;
            }

            set
            {
                m_iRefreshInterval = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("FenteTo server call count.")]
        public int FenteToServerCallCount
        {
            get
            {
                return m_iServerCallCount;
            }
        }

        [Description("Total request count (per application run). License allows certain count of requests per hour. Use this value to determine whether update interval and/or automatic updates should be enabled.")]
        public int TotalRequestCount
        {
            get
            {
                return m_iTotalRequestCount;
            }
        }

        [DefaultValueAttribute(1.0f)]
        [Description("Autoupdate cache tile refresh threshold.")]
        public float AutoUpdateThreshold
        {
            get
            {
                return m_fAutoUpdateThreshold;
            }
            set
            {
                m_fAutoUpdateThreshold = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [DefaultValue(false), Description("Draw over major water (seas).")]
        public bool RenderOverMajorWaters
        {
            get
            {
                return m_bDrawOverMajorWater;
            }

            set
            {
                // The stored value is in place before the owning layer invalidates its tiles, so
                // they can be rebuilt with the new setting. Without a layer, only the notification
                // happens.
                m_bDrawOverMajorWater = value;
                {
                    if (m_tileLayer != null)
                        m_tileLayer.InvalidateTiles(false);
                }
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Interpolate images.")]
        [DefaultValue(true)]
        public bool InterpolateImages
        {
            get
            {
                return m_bInterpolateImages;
            }

            set
            {
                // Same pattern as RenderOverMajorWaters: store, invalidate the layer's tiles if
                // there is a layer, then notify.
                m_bInterpolateImages = value;
                {
                    if (m_tileLayer != null)
                        m_tileLayer.InvalidateTiles(false);
                }
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Request count per second. License allows certain count of requests per second. It may also limit count by hour basis.")]
        [DefaultValue(20)]
        public int RequestLimitPerSecond
        {
            get
            {
                return m_iRequestCountPerSecond;
            }

            set
            {
                m_iRequestCountPerSecond = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("FenteTo LegendBox.")]
        public FenteToLegendBox LegendBox
        {
            get
            {
                return m_fenteToLegendBox;
            }

            set
            {
                // Passes through SetLegendBox, so null recreates a default box and a replaced box
                // is not disposed.
                SetLegendBox(value);
                NotifyChanged(this, this, 0, "");
            }
        }

        #endregion Properties
    }
}
