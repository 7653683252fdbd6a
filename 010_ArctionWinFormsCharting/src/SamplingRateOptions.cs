/*
 * Groups the settings for automatic sampling-rate control: an enabled flag, a manual rate, a
 * target frame rate, an allowed RangeInt and an inertness value. Both constructors share
 * InternalConstructor for the defaults. Each property setter stores its value as given, with no
 * range check, and then calls NotifyOwner with NotifyID.General so the owning node can react.
 * SetOwnerRecursive and Dispose carry ownership and disposal down to the nested range.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Sampling Rate Manager Options.
    /// </summary>
    [DescriptionAttribute("Sampling Rate Manager Options.")]
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class SamplingRateOptions : ChartNode
    {
        #region Variables

        internal bool m_enabled;
        internal int m_manualSamplingRate;
        internal int m_inerthness;
        internal int m_targetFPS;
        internal RangeInt m_samplingRateRange;

        #endregion
 
        #region Constructors

        /// <summary>
        /// The owner is set by the base constructor, but the default range made in
        /// InternalConstructor is not attached to this object until SetOwnerRecursive is called.
        /// </summary>
        public SamplingRateOptions(IChartNode owner)
            : base(owner)
        {
            InternalConstructor();
        }
        public SamplingRateOptions()
            : base(null)
        {
            InternalConstructor();
        }

        void InternalConstructor()
        {
            // The defaults are enabled, manual rate 256, target 25 FPS, range 128 to 512, and
            // inertness 200, matching the DefaultValue attributes on ManualSamplingRate,
            // TargetFPS, SamplingRateRange and Inerthness.
            m_enabled = true;
            m_manualSamplingRate = 256;
            m_targetFPS = 25;
            m_samplingRateRange = new RangeInt(128,512);
            m_inerthness = 200;
        }
        #endregion
        #region Methods


        protected override void Dispose(bool disposing)
        {
              // The range is disposed only on the disposing path, but the field is cleared on both
              // paths so the null check in SetOwnerRecursive skips it afterwards.
              if (disposing && m_samplingRateRange != null)
              {
                    m_samplingRateRange.Dispose();
              }
              m_samplingRateRange = null;
            base.Dispose(disposing);
        }



        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            
        }

        internal override bool SetOwnerRecursive(ChartNode owner)
        {
            // The owner is set first, and then the range is re-parented to this object; the null
            // check covers a range cleared by Dispose or set to null through SamplingRateRange.
            var changed = base.SetOwnerRecursive(owner);
            if (m_samplingRateRange != null)
            {
            changed |= m_samplingRateRange.SetOwnerRecursive(this);
            }
            return changed;
        }

        public override string ToString()
        {
            return "";
        }

        #endregion
        #region Properties
        /// <summary>
        /// Enable sampling rate
        /// </summary>
        [DescriptionAttribute("Enable sampling rate")]
        [DefaultValue(typeof(bool),"0")]
        public bool Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                // The value is written before notifying, so a handler that reads Enabled sees the
                // new value.
                this.m_enabled = value;
                this.NotifyOwner(this, this, NotifyID.General, "");
            }
        }
        /// <summary>
        /// Enable sampling rate
        /// </summary>
        [DefaultValue(typeof(int), "256")]
        [DescriptionAttribute("Enable sampling rate")]
        public int ManualSamplingRate
        {
            get
            {
                return m_manualSamplingRate;
            }
            set
            {
                // No comparison with SamplingRateRange is made here; for example, 1000 is stored
                // even with the default range of 128 to 512.
                this.m_manualSamplingRate = value;
                this.NotifyOwner(this, this, NotifyID.General, "");
            }
        }
        /// <summary>
        /// Target FPS the of Volume rendering visualisation.
        /// </summary>
        [DefaultValue(typeof(int), "25")]
        [DescriptionAttribute("Target FPS the of Volume rendering visualisation.")]
        public int TargetFPS
        {
            get
            {
                return m_targetFPS;
            }
            set
            {
                this.m_targetFPS = value;
                this.NotifyOwner(this, this, NotifyID.General, "");
            }
        }
        /// <summary>
        /// Settings for minimal and maximal sampling rate of the volume model
        /// </summary>
        [DefaultValue(typeof(RangeInt), "128-512")]
        [DescriptionAttribute("Settings for minimal and maximal sampling rate of the volume model")]
        public RangeInt SamplingRateRange
        {
            get
            {
                return m_samplingRateRange;
            }
            set
            {
                // Null is accepted and still triggers a notification. The replaced RangeInt is
                // neither disposed nor detached here.
                this.m_samplingRateRange = value;
                if (m_samplingRateRange != null)
                {
                    // Making this object the owner of the new range routes that range's own
                    // notifications up through this node.
                    m_samplingRateRange.SetOwnerRecursive(this);
                }
                this.NotifyOwner(this, this, NotifyID.General, "");
            }
        }
        /// <summary>
        /// Inertness rate for the sampling rate.
        /// </summary>
        [DefaultValue(typeof(int), "200")]
        [DescriptionAttribute("Inertness rate for the sampling rate.")]
        public int Inerthness
        {
            get
            {
                return m_inerthness;
            }
            set
            {
                // Any int is stored, including zero or negative values.
                this.m_inerthness = value;
                this.NotifyOwner(this, this, NotifyID.General, "");
            }
        }
        #endregion

    }
}
