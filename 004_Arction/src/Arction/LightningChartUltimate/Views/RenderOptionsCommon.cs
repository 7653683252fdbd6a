/*
 * Holds chart-wide rendering settings and keeps them in step with the chart's rendering device.
 * Device-bound settings (anti-aliasing, font quality, V-Sync, effect caching, forced device
 * creation on resize) go through PrivateSet_* methods. Without a chart, ViewXY and device, these
 * only store the value and clear m_bRenderOptionsAlreadySetToDevice; otherwise they push changes
 * at once. SetSubNodeOwners, also run after deserialization, applies pending values to the device
 * and recreates rendering resources at most once. Other settings are plain stored values, and
 * ViewXY holds a child options object this one creates and disposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Markers;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Series;
using Arction.LightningChartUltimate.Styling;
using Arction.LightningChartUltimate.ValueDomain;
using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Views.ViewXY.Axis3D;
using Arction.LightningChartUltimate.Views.ViewXY.LinearGauge;
using Arction.LightningChartUltimate.Views.ViewXY.Radial;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.TypeConverters;
using System.Drawing;
using System.Drawing.Design;

namespace Arction.LightningChartUltimate.Views
{
    //
    // Rendering options styling node. Contains rendering options for all child objects. Created by the main control object, passed to ViewHandler
    //
    /// <summary>
    /// View rendering options.
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable()]
    [Description("View rendering options.")]
    public partial class RenderOptionsCommon : ChartNode, IDisposable
    {
        /// <summary>
        /// Default 4. PrivateSet_AntiAliasLevel raises 0 to 1, and the device call may leave a
        /// different value here through its ref parameter.
        /// </summary>
        internal uint m_uiAntiAliasLevel = 4;
        internal FontsRenderingQuality m_fontsQuality = FontsRenderingQuality.Mid;
        internal bool m_bThreadSafeUpdates = false;
        internal bool m_bUseThreadPool = true;
        internal MultiCoreProcessing m_multicoreProcessing = MultiCoreProcessing.AllAvailableCores;
        /// <summary>
        /// Kept at 2 or more because the MultiCoreCountLimit setter clamps smaller values.
        /// </summary>
        internal int m_iMultiCoreCountLimit = 2;
        internal bool m_bUseFXC = true;
        internal bool m_bUpdateOnResize = true;
        /// <summary>
        /// Milliseconds, per the UpdateOnResizeTimeInterval description.
        /// </summary>
        internal int m_iUpdateOnResizeTimeInterval = 1000;
        internal int m_iRemoteDesktopVendorId = 0;
        /// <summary>
        /// Created in both constructors and recreated whenever ViewXY is set to null, so it is
        /// non-null except after CleanUp.
        /// </summary>
        internal Views.ViewXY.RenderOptionsViewXY m_renderOptionsViewXY = null;
        internal RendererDeviceType m_deviceType;
        /// <summary>
        /// Compared against the device's UseDeferredDevice flag by
        /// PrivateSet_ForceDeviceCreateOnResize and SetSubNodeOwners.
        /// </summary>
        internal bool m_bForceDeviceCreateOnResize = false;




        [NonSerialized()]
        internal RendererDeviceType m_renderingDeviceTypeLastSetToDevice;
        internal bool m_bRaiseEventsAfterDraw = false;
        internal bool m_bVSync = true;

		
        /// <summary>
        /// False means a value is still waiting for the device, either because none was reachable
        /// or because effect caching or the force-create flag changed. SetSubNodeOwners pushes
        /// settings only while this is false.
        /// </summary>
        internal bool m_bRenderOptionsAlreadySetToDevice = false;


        /// <summary>
        /// Constructor.
        /// </summary>
        public RenderOptionsCommon()
        {
            // Gives a fresh instance a non-null ViewXY before any property is read.
            iCreateViewXYRenderOptions();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="chart">Owner chart.</param>
        public RenderOptionsCommon(IChartNode chart)
            : base(chart)
        {
            iCreateViewXYRenderOptions();
        }


		/// <summary>
		/// Stores the new level. When a chart with a ViewXY and a device is attached and the level
		/// changed, it passes the level to the device, refreshes text rendering and image-effect
		/// buffers, and invalidates the chart.
		/// </summary>
		private void PrivateSet_AntiAliasLevel(uint antiAliasLevelNEW)
		{
			//propagate to rendering device
			uint antiAliasLevelOLD = m_uiAntiAliasLevel;
			// A uint cannot be negative, so this only turns 0 into 1.
			if (antiAliasLevelNEW <= 0) {antiAliasLevelNEW = 1;}
			if ((m_viewChart == null) || (m_viewChart.m_viewXY == null) || (m_viewChart.m_rd == null)) 
			{
				m_uiAntiAliasLevel = antiAliasLevelNEW;
				// No device to update yet; clearing the flag lets SetSubNodeOwners apply the level
				// once a device exists.
				m_bRenderOptionsAlreadySetToDevice = false;
				return;
			}
			else 
			{
				m_uiAntiAliasLevel = antiAliasLevelNEW;
				if ((antiAliasLevelOLD != m_uiAntiAliasLevel) && 
					(m_viewChart != null) && (m_viewChart != null) && (m_viewChart.m_rd != null) )
				{
					// Passed by ref, so the stored level becomes whatever the device call leaves
					// in it.
					m_viewChart.m_rd.UpdateAntiAliasLevel(ref m_uiAntiAliasLevel);
					m_viewChart.UpdateTextRenderingAndSetBuffersToImageEffects();
					m_viewChart.InvalidateChart();
				}
			}
		}

        /// <summary>
        /// Same scheme as anti-aliasing: only an actual change reaches the device, followed by the
        /// same text-buffer refresh and invalidate.
        /// </summary>
        private void PrivateSet_WaitForVSync(bool waitForVSync)
        {
            //propagate to rendering device
            bool antiAliasLevelOLD = m_bVSync;
            m_bVSync = waitForVSync;
            if ((m_viewChart == null) || (m_viewChart.m_viewXY == null) || (m_viewChart.m_rd == null)) 
            {
                m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }
            else
            {
                if (antiAliasLevelOLD != m_bVSync)
                {
                    m_viewChart.m_rd.UpdateVSync(m_bVSync);
                    m_viewChart.UpdateTextRenderingAndSetBuffersToImageEffects();
                    m_viewChart.InvalidateChart();
                }
            }
        }


        /// <summary>
        /// After a quality change, cached title text rectangles are cleared across the object graph
        /// reachable from the chart, then the chart gets a full repaint rather than an invalidate.
        /// </summary>
        private void PrivateSet_FontsQuality(FontsRenderingQuality quality)
        {
            //propagate to rendering device
            FontsRenderingQuality qualityOld = m_fontsQuality;
            m_fontsQuality = quality;
            if ((m_viewChart == null) || (m_viewChart.m_viewXY == null) || (m_viewChart.m_rd == null)) 
            {
                m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }
            else
            {
                if (qualityOld != m_fontsQuality)
                {
                    m_viewChart.m_rd.UpdateFontsQuality(m_fontsQuality);
					// Visited list shared by the whole recursive walk; the large initial capacity
					// only avoids regrowth, and the list is cleared afterwards.
					List<object> renderedObjects = new List<object>(100000);
					iRecursiveDirtyRendering(m_viewChart, renderedObjects);
					renderedObjects.Clear();
                    m_viewChart.FullRepaint();
                }
            }
        }

        /// <summary>
        /// When the device's current FXCEnabled differs from the requested value, the device is
        /// recreated through UpdateRenderingResources. A chart invalidate follows only if the
        /// stored value itself changed.
        /// </summary>
        private void PrivateSet_UseFXC(bool bUseFXC)
        {
            //propagate to rendering device
            bool useFXCOld = m_bUseFXC;
            m_bUseFXC = bUseFXC;
            if ((m_viewChart == null) || (m_viewChart.m_viewXY == null) || (m_viewChart.m_rd == null)) 
            {
                m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }
            else
            {
                bool useFXCDevice = (bool)m_viewChart.m_rd.FXCEnabled;
                if (m_bUseFXC != useFXCDevice)
                {
                    //device needs to be re-created as the mode has been changed
                    m_viewChart.UpdateRenderingResources();
                }
                if (useFXCOld != m_bUseFXC)
                {
                    m_viewChart.InvalidateChart();
                }
                // A change leaves the flag false, so the next SetSubNodeOwners call writes
                // FXCEnabled to the device; an unchanged value marks the options as applied.
                m_bRenderOptionsAlreadySetToDevice = (useFXCOld == m_bUseFXC);
            }
        }


        /// <summary>
        /// Non-null options are re-parented to this node. Null falls back to a new default object,
        /// so ViewXY never reads as null afterwards.
        /// </summary>
        private void PrivateSet_ViewXYRenderOptions(Views.ViewXY.RenderOptionsViewXY renderOptions)
        {
            //propagate to rendering objects
            m_renderOptionsViewXY = renderOptions;
            if (m_renderOptionsViewXY != null)
            {
                m_renderOptionsViewXY.SetSubNodeOwners(this);
            }
            else
            {
                iCreateViewXYRenderOptions();
            }
        }

        /// <summary>
        /// Same scheme as PrivateSet_UseFXC, compared against the device's UseDeferredDevice flag
        /// instead of FXCEnabled.
        /// </summary>
        private void PrivateSet_ForceDeviceCreateOnResize(bool forceDeviceCreateOnResize)
        {
            bool forceDeviceCreateOnResizeOld = m_bForceDeviceCreateOnResize;
            m_bForceDeviceCreateOnResize = forceDeviceCreateOnResize;
            if ((m_viewChart == null) || (m_viewChart.m_viewXY == null) || (m_viewChart.m_rd == null))
            {
                m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }
            else
            {
                bool forceDeviceCreateOnResizeActual = (bool)m_viewChart.m_rd.UseDeferredDevice;
                if (m_bForceDeviceCreateOnResize != forceDeviceCreateOnResizeActual)
                {
                    //device needs to be re-created as the mode has been changed
                    m_viewChart.UpdateRenderingResources();
                }
                if (forceDeviceCreateOnResizeOld != m_bForceDeviceCreateOnResize)
                {
                    m_viewChart.InvalidateChart();
                }
                // As with effect caching, a change leaves the flag false so SetSubNodeOwners
                // writes UseDeferredDevice to the device later.
                m_bRenderOptionsAlreadySetToDevice = (forceDeviceCreateOnResizeOld == m_bForceDeviceCreateOnResize);
            }
        }
    }

    partial class RenderOptionsCommon       // self-clean properties
    {
        /// <summary>
        /// Walks public instance properties by reflection and clears m_computedTextRect on each
        /// TitleBase it meets. It descends only into IChartNode values and IChartNode elements of
        /// arrays and List&lt;T&gt; properties. renderedObjects prevents repeat visits, so cyclic
        /// references do not loop forever.
        /// </summary>
        private void iRecursiveDirtyRendering(object obj, List<object> renderedObjects)
        {
            if (obj == null)
            {
                return;
            }
            System.Type t = obj.GetType();

            // Strings are returned early; their properties are not read.
            if (obj is string)
            {
                return;
            }

            System.Reflection.PropertyInfo[] infos = t.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (System.Reflection.PropertyInfo info in infos)
            {

                object inf = info.GetValue(obj, null);


                if (inf != null)
                {
                    // Any exception while handling this value is swallowed and the loop moves on
                    // to the next property.
                    try
                    {
                        // Cleared before the visited check, so a title reached twice is cleared
                        // both times but walked only once.
                        if (inf is Titles.TitleBase)
                        {
                            ((Titles.TitleBase)inf).m_computedTextRect = RectangleF.Empty;
                        }

                        // List.Contains uses Equals and scans linearly, so each check costs time
                        // in proportion to the objects already seen.
                        if (renderedObjects.Contains(inf))
                        {
                            continue;
                        }

                        renderedObjects.Add(inf);

                        if (inf.GetType().IsArray == true)
                        {
                            System.Array array = inf as System.Array;
                            foreach (object o in array)
                            {
                                if (o is IChartNode)
                                {
                                    iRecursiveDirtyRendering(o, renderedObjects);
                                }
                            }
                        }
                        else if ((info.PropertyType.IsGenericType == true) && (info.PropertyType.GetGenericTypeDefinition() == typeof(List<>)))
                        {
                            // The branch is chosen by the property's declared type, so a List<T>
                            // exposed under another type reaches the last branch and is walked
                            // only if it is itself an IChartNode.
                            System.Collections.IEnumerable ienum = inf as System.Collections.IEnumerable;
                            foreach (object o in ienum)
                            {
                                if (o is IChartNode)
                                {
                                    iRecursiveDirtyRendering(o, renderedObjects);
                                }
                            }
                        }
                        else
                        {
                            if (inf is IChartNode)
                            {
                                iRecursiveDirtyRendering(inf, renderedObjects);
                            }
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Used by both constructors and by the ViewXY setter on null; the new object takes this
        /// node as its owner.
        /// </summary>
        private void iCreateViewXYRenderOptions()
        {

            m_renderOptionsViewXY = new Views.ViewXY.RenderOptionsViewXY(this);
        }
    }   // class RenderOptionsCommon

    partial class RenderOptionsCommon     // IDisposable support
    {
        /// <summary>
        /// Releases the ViewXY options when Dispose was never called.
        /// </summary>
        ~RenderOptionsCommon()
        {
            CleanUp();
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="RenderOptionsCommon" /> is reclaimed by garbage collection.
        /// </summary>
        public void CleanUp()
        {
            // Nulling the field makes repeated CleanUp calls harmless.
            if (m_renderOptionsViewXY != null)
            {
                m_renderOptionsViewXY.Dispose();
                m_renderOptionsViewXY = null;
            }
        }


        /// <summary>
        /// CleanUp
        /// </summary>
        public void Dispose()
        {
            CleanUp();
            // After an explicit cleanup the finalizer has nothing left to do, so it is skipped.
            GC.SuppressFinalize(this);
        }
    }   // partial class RenderOptionsCommon

    partial class RenderOptionsCommon   // de/serialization
    {
        // Special event that is called after this object was deserialized.
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Rebuilds owner links after deserialization. Since SetSubNodeOwners also syncs with a
            // reachable device, restored settings reach the device here too.
            SetSubNodeOwners(this);
        }
    }

    partial class RenderOptionsCommon       // public property declarations
    {

        /// <summary>
        /// Set subnode owners.
        /// </summary>
        [Description("Set subnode owners.")]
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The base result is OR-ed with the child and device results; true means some owner
            // link or device setting changed.
            bool bChanged = base.SetSubNodeOwners(ownerNode);
            // Null when the owner is not a LightningChartUltimate, in which case the device sync
            // below is skipped.
            m_viewChart = m_owner as LightningChartUltimate;
            if (m_renderOptionsViewXY != null)
            {
                bChanged = bChanged | m_renderOptionsViewXY.SetSubNodeOwners(this);
            }

            // Runs only while settings are pending. Each stored value is compared with the device,
            // differing ones are applied, and bDeviceRecreating records whether resources must be
            // rebuilt.
            if ((m_bRenderOptionsAlreadySetToDevice == false) && m_viewChart != null && (m_viewChart.m_rd != null))
            {
                bool bDeviceRecreating = false;
                bool bDirectXRenderingModeFXC = (bool)m_viewChart.m_rd.FXCEnabled;
                bool bDeferredDevice = (bool)m_viewChart.m_rd.UseDeferredDevice;

                if (m_bUseFXC != bDirectXRenderingModeFXC)
                {                                               //update new property to device, some settings can only be set once
                    // The device's effect-caching mode is set here and takes effect once resources
                    // are rebuilt below.
                    m_viewChart.m_rd.FXCEnabled = m_bUseFXC;
                    bDeviceRecreating = true;
                }

                if (m_viewChart.m_rd.AntiAliasLevel != m_uiAntiAliasLevel)
                {
                    m_viewChart.m_rd.UpdateAntiAliasLevel(ref m_uiAntiAliasLevel);
                    bDeviceRecreating = true;
                }

                if (m_viewChart.m_rd.FontsQuality != m_fontsQuality)
                {
                    m_viewChart.m_rd.UpdateFontsQuality(m_fontsQuality);
                    bDeviceRecreating = true;
                }

                // V-Sync alone needs no rebuild. When nothing before it asked for one, this update
                // marks the options as applied; a later force-create mismatch can still request a
                // rebuild.
                if (m_viewChart.m_rd.VSync != m_bVSync)
                {
                    m_viewChart.m_rd.UpdateVSync(m_bVSync);
                    if (bDeviceRecreating == false)
                    {
                        m_bRenderOptionsAlreadySetToDevice = true;
                        bChanged = true;
                    }
                }

                // The force-create setting maps onto the device's UseDeferredDevice flag, and a
                // mismatch requires a rebuild.
                if (m_bForceDeviceCreateOnResize != bDeferredDevice)
                {
                    m_viewChart.m_rd.UseDeferredDevice = m_bForceDeviceCreateOnResize;
                    bDeviceRecreating = true;
                }

                // Resources are rebuilt once however many settings differed; a change to both FXC
                // and anti-aliasing still means one UpdateRenderingResources call. If nothing
                // differed, the flag stays false and the comparison runs again on the next call.
                if (bDeviceRecreating == true)
                {
                    m_viewChart.UpdateRenderingResources();
                    m_bRenderOptionsAlreadySetToDevice = true;
                    bChanged = true;
                }
            }

            return bChanged;
        }

        /// <summary> 
        /// Get string representation. 
        /// </summary> 
        /// <returns>String representation.</returns> 
        public override string ToString()
        {
            // Always an empty string, whatever the settings hold.
            return "";
        }

        /// <summary>
        /// Anti-aliasing level
        /// </summary>
        [Description("Anti-aliasing level")]
        [DefaultValue(4)]
        public uint AntiAliasLevel
        {
            get
            {
                return m_uiAntiAliasLevel;
            }
            set
            {
                // All validation and device propagation happen in PrivateSet_AntiAliasLevel.
                PrivateSet_AntiAliasLevel(value);
            }
        }

        /// <summary>
        /// Fonts rendering quality
        /// </summary>
        [Description("Fonts rendering quality")]
        [DefaultValue(FontsRenderingQuality.Mid)]
        public FontsRenderingQuality FontsQuality
        {
            get
            {
                return m_fontsQuality;
            }
            set
            {
                PrivateSet_FontsQuality(value);
            }
        }

        /// <summary>
        /// Wait for next refresh, V-Sync
        /// </summary>
        [Description("Wait for next refresh, V-Sync")]
        [DefaultValue(true)]
        public bool WaitForVSync
        {
            get
            {
                return m_bVSync;
            }
            set
            {
                PrivateSet_WaitForVSync(value);
            }
        }

        /// <summary>
        /// Enable thread pool when multicore processing is used.
        /// </summary>
        [Description("Enable thread pool when multicore processing is used.")]
        [DefaultValue(true)]
        public bool UseThreadPool
        {
            get
            {
                return m_bUseThreadPool;
            }
            set
            {
                // Stored only, with no change notification or device update; MultiCoreProcessing,
                // InvokeRenderingInUIThread, UpdateOnResize and UpdateOnResizeTimeInterval behave
                // the same way.
                m_bUseThreadPool = value;
            }
        }

        /// <summary>
        /// Multicore processing. Divides computation in certain parts of the chart to several CPU cores to improve performance.
        /// </summary>
        [Description("Multicore processing. Divides computation in certain parts of the chart to several CPU cores to improve performance.")]
        [DefaultValue(Arction.LightningChartUltimate.MultiCoreProcessing.AllAvailableCores)]
        public MultiCoreProcessing MultiCoreProcessing
        {
            get
            {
                return m_multicoreProcessing;
            }
            set
            {
                m_multicoreProcessing = value;
            }
        }

        /// <summary>
        /// Multicore processing core count limit.
        /// </summary>
        [Description("Multicore processing core count limit.")]
        [DefaultValue(2)]
        public int MultiCoreCountLimit
        {
            get
            {
                return m_iMultiCoreCountLimit;
            }
            set
            {
                // Values below 2 are raised to 2; for example, 0 or 1 become 2.
                if (value < 2)
                {
                    value = 2;
                }
                m_iMultiCoreCountLimit = value;
            }
        }

        /// <summary>
        /// Thread-safe rendering through parent control Invoke call.
        /// </summary>
        [Category("Chart")]
        [Description("Thread-safe rendering through parent control Invoke call.")]
        [DefaultValue(false)]
        public bool InvokeRenderingInUIThread
        {
            get
            {
                return m_bThreadSafeUpdates;
            }
            set
            {
                m_bThreadSafeUpdates = value;
            }
        }

        /// <summary>
        /// Effect caching.
        /// </summary>
        [Description("Effect caching.")]
        [DefaultValue(true)]
        public bool EffectCaching
        {
            get
            {
                return m_bUseFXC;
            }
            set
            {
                PrivateSet_UseFXC(value);
            }
        }

        /// <summary>
        /// Update chart always when resizing control.
        /// </summary>
        [Description("Update chart always when resizing control.")]
        [DefaultValue(true)]
        public bool UpdateOnResize
        {
            get
            {
                return m_bUpdateOnResize;
            }
            set
            {
                m_bUpdateOnResize = value;
            }
        }

        /// <summary>
        /// Update chart after this interval (ms) after resizing ends, if UpdateAlwaysOnResize is false.
        /// </summary>
        [Description("Update chart after this interval (ms) after resizing ends, if UpdateAlwaysOnResize is false.")]
        [DefaultValue(1000)]
        public int UpdateOnResizeTimeInterval
        {
            get
            {
                return m_iUpdateOnResizeTimeInterval;
            }
            set
            {
                m_iUpdateOnResizeTimeInterval = value;
            }
        }

        /// <summary>
        /// RemoteDeskTop graphics card id.
        /// </summary>
        [Description("RemoteDeskTop graphics card id.")]
        [DefaultValue(0)]
        public int RemoteDesktopVendorId
        {
            get
            {
                return m_iRemoteDesktopVendorId;
            }
            set
            {
                m_iRemoteDesktopVendorId = value;
                // Unlike the other plain settings, this one reports the change to the node tree.
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Rendering options for ViewXY.
        /// </summary>
        [Description("Rendering options for ViewXY.")]
        public Views.ViewXY.RenderOptionsViewXY ViewXY
        {
            get
            {
                return m_renderOptionsViewXY;
            }
            set
            {
                // The new options are re-parented before the change is reported, so the
                // notification sees a fully attached ViewXY.
                PrivateSet_ViewXYRenderOptions(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Rendering device type.
        /// </summary>
        [Description("Rendering device type.")]
        [DefaultValue(RendererDeviceType.Auto)]
        public RendererDeviceType DeviceType
        {
            get
            {
                return m_deviceType;
            }
            set
            {
                // Only a different value has any effect. With a chart attached, resources are
                // rebuilt and fully repainted at once, independent of
                // m_bRenderOptionsAlreadySetToDevice.
                if (m_deviceType != value)
                {
                    m_deviceType = value;
                    if (m_viewChart != null)
                    {
                        m_viewChart.UpdateRenderingResources();
                        m_viewChart.FullRepaint();
                    }
                }
            }
        }

        /// <summary>
        /// Force device create on control resize. Some virtual machine environment require this to be set to true.
        /// </summary>
        [Description("Force device create on control resize. Some virtual machine environment require this to be set to true.")]
        [DefaultValue(false)]
        public bool ForceDeviceCreateOnResize
        {
            get
            {
                return m_bForceDeviceCreateOnResize;
            }
            set
            {
                // Device comparison and rebuild are handled in
                // PrivateSet_ForceDeviceCreateOnResize.
                PrivateSet_ForceDeviceCreateOnResize(value);
            }
        }
    }   // partial class RenderOptionsCommon
}   // namespace
