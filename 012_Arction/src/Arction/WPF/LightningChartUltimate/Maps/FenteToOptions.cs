/*
 * Holds the settings of a FenteTo tile overlay as WPF dependency properties, each paired with an
 * internal field that its change callback keeps in step. A set goes through SetValue, then the
 * static callback for that property compares the new value with the field, returns if nothing
 * changed, stores it, and calls NotifyOwnerChartChanged so the owning chart can repaint. The two
 * image settings also ask the owning TileLayer to save its images before that notice. The legend
 * box is a child node: it is created at construction, replaced by a fresh one when set to null,
 * and re-attached through SetSubNodeOwners, which also runs after deserialization.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System.Runtime.Serialization;

namespace Arction.WPF.LightningChartUltimate.Maps
{
    #region FenteToOptions

    /// <summary>
    /// FenteTo configuration class.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("FenteTo configuration class.")]
    public class FenteToOptions : ChartNode
    {
        #region Private members
        /// <summary>
        /// Field copy of LicenseKey, written only by LicenseKeyChanged; its null default matches
        /// the property's null default.
        /// </summary>
        internal string m_strLicenseKey;
        /// <summary>
        /// Field copy of AutoUpdate, written only by AutoUpdateChanged.
        /// </summary>
        internal bool m_bRealTime;
        /// <summary>
        /// Marked NonSerialized, so this count is not restored from a serialized stream.
        /// </summary>
        [NonSerialized]
        internal int m_iServerCallCount;
        /// <summary>
        /// Set to 0 by ResetTotalRequestCount, which also pushes the value into
        /// TotalRequestCountProperty; the TotalRequestCount getter reads the property, so a change
        /// to this field alone is not visible there.
        /// </summary>
        internal int m_iTotalRequestCount;
        /// <summary>
        /// Field copy of RenderOverMajorWaters, written only by RenderOverMajorWatersChanged.
        /// </summary>
        internal bool m_bDrawOverMajorWater;
        /// <summary>
        /// Current legend box. Construct creates one, and assigning null makes LegendBox_privateSet
        /// create a new default box, so those paths do not leave it null.
        /// </summary>
        internal FenteToLegendBox m_fenteToLegendBox;
        /// <summary>
        /// Owning tile layer, not serialized. SetSubNodeOwners recomputes it from Owner, and
        /// OnDeserialized runs SetSubNodeOwners. It is null when the owner is not a TileLayer, and
        /// then the image-setting callbacks skip their SaveImages_MainThread call.
        /// </summary>
        [NonSerialized]
        internal TileLayer m_owner_tileLayer;
        /// <summary>
        /// These initial values (300, 1, true, 20) match the registered metadata defaults. The
        /// callbacks compare against the fields, so if one default is changed without the other,
        /// the field and the property disagree until the first real change.
        /// </summary>
        internal int m_iRefreshInterval = 300;
        internal float m_fAutoUpdateThreshold = 1f;
        /// <summary>
        /// NonSerialized, so deserialization does not restore it.
        /// </summary>
        [NonSerialized]
        internal bool m_bFirstUpdate = true;
        internal bool m_bInterpolateImages = true;
        internal int m_iRequestCountPerSecond = 20;
        #endregion

        #region Construction
        /// <summary>
        /// Parameterless form, also used by CreateInstanceCore. The tile layer owner stays null
        /// until SetSubNodeOwners runs.
        /// </summary>
        public FenteToOptions()
        {
            Construct();
        }

        /// <summary>
        /// Stores the owner before Construct, so the tile layer is known as soon as the legend box
        /// is created.
        /// </summary>
        public FenteToOptions(TileLayer owner)
            : base(owner)
        {
            m_owner_tileLayer = owner;
            Construct();
        }
        #endregion

        #region Static property members
        /// <summary>
        /// FenteTo license key.
        /// </summary>
        public static readonly DependencyProperty LicenseKeyProperty = DependencyProperty.Register("LicenseKey",
            typeof(string), typeof(FenteToOptions), new PropertyMetadata(null, new PropertyChangedCallback(LicenseKeyChanged)));

        /// <summary>
        /// The false default matches m_bRealTime's initial false, so the field and the property
        /// start equal.
        /// </summary>
        public static readonly DependencyProperty AutoUpdateProperty = DependencyProperty.Register("AutoUpdate",
            typeof(bool), typeof(FenteToOptions), new PropertyMetadata(false, new PropertyChangedCallback(AutoUpdateChanged)));

        public static readonly DependencyProperty RefreshIntervalSecondsProperty = DependencyProperty.Register("RefreshIntervalSeconds",
            typeof(int), typeof(FenteToOptions), new PropertyMetadata(300, new PropertyChangedCallback(RefreshIntervalSecondsChanged)));

        /// <summary>
        /// This property and TotalRequestCount are registered as ordinary properties but exposed
        /// with getters only. Their callback, ReadOnlyPropertyChanged, is empty, so a change to
        /// them updates no field and sends no chart notice.
        /// </summary>
        public static readonly DependencyProperty FenteToServerCallCountProperty = DependencyProperty.Register("FenteToServerCallCount",
            typeof(int), typeof(FenteToOptions), new PropertyMetadata(0, new PropertyChangedCallback(ReadOnlyPropertyChanged)));

        public static readonly DependencyProperty TotalRequestCountProperty = DependencyProperty.Register("TotalRequestCount",
            typeof(int), typeof(FenteToOptions), new PropertyMetadata(0, new PropertyChangedCallback(ReadOnlyPropertyChanged)));

        public static readonly DependencyProperty AutoUpdateThresholdProperty = DependencyProperty.Register("AutoUpdateThreshold",
            typeof(float), typeof(FenteToOptions), new PropertyMetadata(1.0f, new PropertyChangedCallback(AutoUpdateThresholdChanged)));

        public static readonly DependencyProperty RenderOverMajorWatersProperty = DependencyProperty.Register("RenderOverMajorWaters",
            typeof(bool), typeof(FenteToOptions), new PropertyMetadata(false, new PropertyChangedCallback(RenderOverMajorWatersChanged)));
        
        public static readonly DependencyProperty InterpolateImagesProperty = DependencyProperty.Register("InterpolateImages",
            typeof(bool), typeof(FenteToOptions), new PropertyMetadata(true, new PropertyChangedCallback(InterpolateImagesChanged)));

        public static readonly DependencyProperty RequestLimitPerSecondProperty = DependencyProperty.Register("RequestLimitPerSecond",
            typeof(int), typeof(FenteToOptions), new PropertyMetadata(20, new PropertyChangedCallback(RequestLimitPerSecondChanged)));

        /// <summary>
        /// The null default is replaced immediately: Construct puts a real box in place through
        /// SetCurrentValue.
        /// </summary>
        public static readonly DependencyProperty LegendBoxProperty = DependencyProperty.Register("LegendBox",
            typeof(FenteToLegendBox), typeof(FenteToOptions), new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxChanged)));
        #endregion

        #region Properties

        #region Dependency

        /// <summary>
        /// Gets or sets FenteTo license key. This is a dependency property.
        /// </summary>
        [Description("Gets or sets FenteTo license key. This is a dependency property.")]
        public string LicenseKey 
        {
            get
            {
                return (string)GetValue(LicenseKeyProperty);
            }
            set
            {
                SetValue(LicenseKeyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if enable weather data refreshing on specified interval. This is a dependency property.
        /// </summary>
        [DefaultValue(false)]
        [Description("Gets or sets if enable weather data refreshing on specified interval. This is a dependency property.")]
        public bool AutoUpdate
        {
            get
            {
                return (bool)GetValue(AutoUpdateProperty);
            }
            set
            {
                SetValue(AutoUpdateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets refresh interval in seconds. This is a dependency property.
        /// </summary>
        [DefaultValue(300)]
        [Description("Gets or sets refresh interval in seconds. This is a dependency property.")]
        public int RefreshIntervalSeconds
        {
            get
            {
                return (int)GetValue(RefreshIntervalSecondsProperty);
            }
            set
            {
                SetValue(RefreshIntervalSecondsProperty, value);
            }
        }

        /// <summary>
        /// Gets FenteTo server call count. This is a dependency property.
        /// </summary>
        [Description("Gets FenteTo server call count. This is a dependency property.")]
        public int FenteToServerCallCount
        {
            get
            {
                return (int)GetValue(FenteToServerCallCountProperty);
            }
        }

        /// <summary>
        /// Gets total request count (per application run). License allows certain count of requests per hour. Use this value to determine whether update interval and/or automatic updates should be enabled. This is a dependency property.
        /// </summary>
        [Description("Gets total request count (per application run). License allows certain count of requests per hour. Use this value to determine whether update interval and/or automatic updates should be enabled. This is a dependency property.")]
        public int TotalRequestCount
        {
            get
            {
                return (int)GetValue(TotalRequestCountProperty);
            }
        }

        /// <summary>
        /// Gets or sets autoupdate cache tile refresh threshold. This is a dependency property.
        /// </summary>
        [DefaultValue(1.0f)]
        [Description("Gets or sets autoupdate cache tile refresh threshold. This is a dependency property.")]
        public float AutoUpdateThreshold
        {
            get
            {
                return (float)GetValue(AutoUpdateThresholdProperty);
            }
            set
            {
                SetValue(AutoUpdateThresholdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if draw over major water (seas). This is a dependency property.
        /// </summary>
        [DefaultValue(false)]
        [Description("Gets or sets if draw over major water (seas). This is a dependency property.")]
        public bool RenderOverMajorWaters
        {
            get
            {
                return (bool)GetValue(RenderOverMajorWatersProperty);
            }
            set
            {
                SetValue(RenderOverMajorWatersProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if interpolate images. This is a dependency property.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets if interpolate images. This is a dependency property.")]
        public bool InterpolateImages
        {
            get
            {
                return (bool)GetValue(InterpolateImagesProperty);
            }
            set
            {
                SetValue(InterpolateImagesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets request count per second. License allows certain count of requests per second. It may also limit count by hour basis. This is a dependency property.
        /// </summary>
        [DefaultValue(20)]
        [Description("Gets or sets request count per second. License allows certain count of requests per second. It may also limit count by hour basis. This is a dependency property.")]
        public int RequestLimitPerSecond
        {
            get
            {
                return (int)GetValue(RequestLimitPerSecondProperty);
            }
            set
            {
                SetValue(RequestLimitPerSecondProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets FenteTo LegendBox. This is a dependency property.
        /// </summary>
        [Description("Gets or sets FenteTo LegendBox. This is a dependency property.")]
        public FenteToLegendBox LegendBox
        {
            get
            {
                return (FenteToLegendBox)GetValue(LegendBoxProperty);
            }
            set
            {
                SetValue(LegendBoxProperty, value);
            }
        }
        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Called from LegendBoxChanged after it has ruled out an unchanged value. A null
        /// assignment ends with a freshly created default box instead of no box.
        /// </summary>
        private void LegendBox_privateSet(FenteToLegendBox value)
        {
            m_fenteToLegendBox = value;
            if (m_fenteToLegendBox == null)
            {
                DefaultInit_FenteToLegendBox();
                return;
            }

            // Links the newly assigned box to this options node as its owner.
            m_fenteToLegendBox.SetSubNodeOwners(this);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Releases only the legend box. The field keeps its reference afterwards.
        /// </summary>
        public void Dispose()
        {
            if (m_fenteToLegendBox != null)
            {
                m_fenteToLegendBox.Dispose();
            }
        }

        /// <summary>
        /// Virtual and called from both constructors, so an override runs before the derived
        /// constructor body.
        /// </summary>
        protected virtual void Construct()
        {
            DefaultInit_FenteToLegendBox();
        }

        /// <summary>
        /// The field is written before SetCurrentValue. The resulting LegendBoxChanged call
        /// therefore finds the same box already stored and returns early, without re-entering
        /// LegendBox_privateSet or notifying the chart. SetCurrentValue changes the value without
        /// replacing any binding on the property.
        /// </summary>
        void DefaultInit_FenteToLegendBox()
        {
            m_fenteToLegendBox = new FenteToLegendBox(this);

            SetCurrentValue(LegendBoxProperty, m_fenteToLegendBox);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Clears the field and the exposed property together. Because ReadOnlyPropertyChanged is
        /// empty, no chart notice follows.
        /// </summary>
        public void ResetTotalRequestCount()
        {
            m_iTotalRequestCount = 0;
            SetCurrentValue(FenteToOptions.TotalRequestCountProperty, m_iTotalRequestCount);
        }
        #endregion

        /// <summary>
        /// Called after the node has been deserialized.
        /// </summary>
        /// <param name="context">The streaming context.</param>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            // Runs after deserialization so the owner links of this node and its legend box are
            // rebuilt, including m_owner_tileLayer.
            SetSubNodeOwners(this);
        }

        /// <summary>
        /// Returns object string representation.
        /// </summary>
        /// <returns>Object string representation.</returns>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Sets initial references to owner nodes.
        /// 1. Sets reference chart.
        /// 2. Sets initial viewport index of class object.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool returnVal = base.SetSubNodeOwners(ownerNode);

            // Reads Owner after the base call has set the owners, and stores null when the owner
            // is not a TileLayer.
            m_owner_tileLayer = this.Owner as TileLayer;

            // ORs in the legend box's result, so the method returns true if either the base or the
            // box returns true.
            if (m_fenteToLegendBox != null)
                returnVal |= m_fenteToLegendBox.SetSubNodeOwners(this);

            return returnVal;
        }
        /// <summary>
        /// Strings are compared by content, so setting the same text again returns before any
        /// notice.
        /// </summary>
        internal static void LicenseKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FenteToOptions castObject = (FenteToOptions)d;
            string newValue = (string)e.NewValue;
            if (castObject.m_strLicenseKey == newValue)
                return;

            #region Update property value
            castObject.m_strLicenseKey = newValue;
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }

        internal static void AutoUpdateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FenteToOptions castObject = (FenteToOptions)d;
            bool newValue = (bool)e.NewValue;
            if (castObject.m_bRealTime == newValue)
                return;

            #region Update property value
            castObject.m_bRealTime = newValue;
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }
        /// <summary>
        /// Stores any int as given, including 0 and negative values; no range is enforced here.
        /// </summary>
        internal static void RefreshIntervalSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FenteToOptions castObject = (FenteToOptions)d;
            int newValue = (int)e.NewValue;
            if (castObject.m_iRefreshInterval == newValue)
                return;

            #region Update property value
            castObject.m_iRefreshInterval = newValue;
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }
        /// <summary>
        /// Intentionally has no effect, so FenteToServerCallCount and TotalRequestCount can change
        /// without touching a field or the chart.
        /// </summary>
        internal static void ReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Uses exact float equality. For example, going from 1.0 to 1.0000001 counts as a change
        /// and notifies the chart.
        /// </summary>
        internal static void AutoUpdateThresholdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FenteToOptions castObject = (FenteToOptions)d;
            float newValue = (float)e.NewValue;
            if (castObject.m_fAutoUpdateThreshold == newValue)
                return;

            #region Update property value
            castObject.m_fAutoUpdateThreshold = newValue;
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }
        internal static void RenderOverMajorWatersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FenteToOptions castObject = (FenteToOptions)d;
            bool newValue = (bool)e.NewValue;
            if (castObject.m_bDrawOverMajorWater == newValue)
                return;

            #region Update property value
            castObject.m_bDrawOverMajorWater = newValue;
            #endregion

            #region Update tiles
            // Runs after the field is updated and before the chart notice, so the tile layer
            // already sees the new setting when it saves its images.
            if (castObject.m_owner_tileLayer != null)
                castObject.m_owner_tileLayer.SaveImages_MainThread(false);
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }
        internal static void InterpolateImagesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FenteToOptions castObject = (FenteToOptions)d;
            bool newValue = (bool)e.NewValue;
            if (castObject.m_bInterpolateImages == newValue)
                return;

            #region Update property value
            castObject.m_bInterpolateImages = newValue;
            #endregion

            #region Update tiles
            // Same order as in RenderOverMajorWatersChanged: update the field, save the tile
            // layer's images, then notify the chart.
            if (castObject.m_owner_tileLayer != null)
                castObject.m_owner_tileLayer.SaveImages_MainThread(false);
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }
        internal static void RequestLimitPerSecondChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FenteToOptions castObject = (FenteToOptions)d;
            int newValue = (int)e.NewValue;
            if (castObject.m_iRequestCountPerSecond == newValue)
                return;

            #region Update property value
            castObject.m_iRequestCountPerSecond = newValue;
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }

        #region LegendBox
        /// <summary>
        /// Compares box references; a different box object counts as a change even if its contents
        /// are equal. A null value ends up as a new default box through LegendBox_privateSet.
        /// </summary>
        internal static void LegendBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FenteToOptions castObject = (FenteToOptions)d;
            FenteToLegendBox newValue = (FenteToLegendBox)e.NewValue;
            if (castObject.m_fenteToLegendBox == newValue)
                return;

            #region Update property value
            castObject.LegendBox_privateSet(newValue);
            #endregion

            castObject.NotifyOwnerChartChanged(0);
        }
        #endregion

        /// <summary>
        /// Does nothing when no owner chart is found. Otherwise the uncommitted-change counter
        /// brackets ChildPropertyChanged. For example, the counter goes from 0 to 1 during the call
        /// and back to 0, which triggers InvalidateVisual. If another change is still in progress,
        /// the counter only returns to 1 and no repaint is requested yet.
        /// </summary>
        internal void NotifyOwnerChartChanged(uint updateMode)
        {
            LightningChartUltimate ownerChart = ChartNode.GetOwnerChart(this);
            if (ownerChart != null)
            {
                lock (ownerChart.m_syncObj)
                {
                    ownerChart.m_iChartContainsUncommittedChanges++;
                }

                ChildPropertyChanged(this, this, updateMode, "");

                lock (ownerChart.m_syncObj)
                {
                    ownerChart.m_iChartContainsUncommittedChanges--;
                }

                #region Repaint required
                // Reads the counter outside the lock, so only the call that finds it at zero
                // requests the repaint.
                if (ownerChart.m_iChartContainsUncommittedChanges == 0)
                    ownerChart.InvalidateVisual();
                #endregion
            }
        }
        /// <summary>
        /// Freezable cloning creates the blank instance here before property values are copied onto
        /// it. The copy has no tile layer owner until SetSubNodeOwners runs.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new FenteToOptions();
        }
    }

    #endregion
}
