/*
 * Holds an XY view's aspect ratio settings: the mode, a manual width/height ratio, and the indices
 * of the x- and y-axis the ratio refers to. Property setters pass the new value to Set methods
 * that validate it and return dirty flags, which then go to SDC. Switching the mode on is undone,
 * by resetting it to Off, when the view is reachable, v.H.TB(false) holds, and either the y-axes
 * are stacked or segmented or any visible axis is logarithmic. HCE seeds the manual ratio from the
 * current axis ranges and render size while the mode is Off and ManualAspectRatioWH has never been
 * set. The owning options object is held in m_zoomPanOptions, set by the constructor and by TDC.
 */
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Aspect ratio options for ViewXY.")]

    public partial class AspectRatioOptions : ChartNode
    {

        #region Constructors

        public AspectRatioOptions() { }
        public AspectRatioOptions(ZoomPanOptionsBase owner)
            : base(owner)
        {
            // Kept so the Set methods and HCE can reach the owning view through its F.
            m_zoomPanOptions = owner;
        }

        [Description("Set subnode owners.")]
        internal override bool TDC(INodeOwner p)
        {
            var nodeAssigned = base.TDC(p);
            // The owner is re-read on every call, so a parent that is not a ZoomPanOptions leaves
            // this field null and the view lookups are skipped.
            m_zoomPanOptions = p as ZoomPanOptions;
            return nodeAssigned;
        }

        #endregion

        #region Public properties

        #region AspectRatio

        /// <summary>
        /// Starts Off, which is also the state in which HCE may overwrite the manual ratio.
        /// </summary>
        internal ViewAspectRatio m_aspectRatio = ViewAspectRatio.Off;
        [DefaultValue(ViewAspectRatio.Off)]
        [Description("Aspect ratio.")]

        public ViewAspectRatio AspectRatio
        {
            get
            {
                return m_aspectRatio;
            }
            set
            {
                uint dirtyFlags = SetAspectRatio(value);
                SDC(this, this, dirtyFlags, "");
            }
        }

        uint SetAspectRatio(ViewAspectRatio _aspectRatio)
        {
            ViewAspectRatio aspectRatioPrev = m_aspectRatio;
            // Assigns first, then compares the old and new values, so bChanged is true only for a
            // real change.
            bool bChanged = m_aspectRatio != (m_aspectRatio = _aspectRatio);

            ViewXY v = null;
            if (m_zoomPanOptions != null)
            {
                v = m_zoomPanOptions.F as ViewXY;
            }

            // Only a switch into Manual with a reachable view copies the view's current manual
            // ratio into this object.
            if (v != null && aspectRatioPrev != m_aspectRatio && m_aspectRatio == ViewAspectRatio.Manual)
            {
                m_dManualAspectRatioWH = v.ZoomPanOptions.AspectRatioOptions.ManualAspectRatioWH;
            }

            if (m_aspectRatio == ViewAspectRatio.Off)
            {
                m_bUpdatedAspectRatioByPropertySetter = false;
                // Switching to Off never reports a change, so the property setter passes 0 to SDC,
                // and HCE may again overwrite the manual ratio.
                bChanged = false;
            }
            else
            {
                //Check restriction - forcibly turn aspect ratio off with logarithmic scale
                if (v != null && v.m_axisLayout != null && v.H.TB(false))
                {
                    //Stacked and segmented y-axis layouts not supported
                    if (v.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || v.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                    {
                        // The warning is reported before the mode is forced back; bChanged stays
                        // as computed, so a refused switch still returns 1.
                        v.H.CIC(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, global::A.DM.C(72320) + _aspectRatio.ToString() + global::A.DM.C(72456), "", false, null);
                        m_aspectRatio = ViewAspectRatio.Off;
                    }
                    else
                    {
                        bool bLogarithmic = false;
                        // A null axis list becomes an empty one, so the loop simply runs zero
                        // times.
                        var listXAxes = v.m_listXAxes ?? (new AxisX[] { }).ToList();
                        foreach (AxisX axisX in listXAxes)
                        {
                            // An axis whose F or H is still null is passed to TDC with the view
                            // before its visibility and scale are read.
                            if (axisX.F == null || axisX.H == null)
                            {
                                axisX.TDC(v);
                            }
                            if (axisX.m_bVisible)
                            {
                                // Only visible axes count; one visible logarithmic axis, x or y,
                                // is enough to force Off.
                                bLogarithmic |= axisX.m_scaleType == ScaleType.Logarithmic;
                            }
                        }
                        var listYAxes = v.m_listYAxes ?? (new AxisY[] { }).ToList();
                        foreach (AxisY axisY in listYAxes)
                        {
                            if (axisY.F == null || axisY.H == null)
                            {
                                axisY.TDC(v);
                            }
                            if (axisY.m_bVisible)
                            {
                                bLogarithmic |= axisY.m_scaleType == ScaleType.Logarithmic;
                            }
                        }
                        if (bLogarithmic)
                        {
                            m_aspectRatio = ViewAspectRatio.Off; //Force aspect ratio off
                        }
                    }
                }

            }

            // Example: Off to Manual with a visible logarithmic y-axis leaves the mode Off but
            // still returns 1.
            return bChanged ? 1u : 0u;
        }

        #endregion

        #region ManualAspectRatioWH

        /// <summary>
        /// Width divided by height; only takes effect in Manual mode.
        /// </summary>
        internal double m_dManualAspectRatioWH = 1.2;
        [DefaultValue(typeof(double), "1.2")]
        [Description("Manual aspect ratio, width / height.")]

        public double ManualAspectRatioWH
        {
            get
            {
                return m_dManualAspectRatioWH;
            }
            set
            {
                uint dirtyFlags = SetManualAspectRatioWH(value);
                SDC(this, this, dirtyFlags, "");
            }
        }

        uint SetManualAspectRatioWH(double _manualAspectRatioWH)
        {
            // Marks the ratio as chosen by the user, which stops HCE from recomputing it.
            m_bUpdatedAspectRatioByPropertySetter = true;
            double valuePrev = m_dManualAspectRatioWH;
            m_dManualAspectRatioWH = _manualAspectRatioWH;
            // Zero, negative or tiny values are raised to double.Epsilon, so the ratio stays
            // positive and can be divided by.
            if (_manualAspectRatioWH < double.Epsilon)
            {
                m_dManualAspectRatioWH = double.Epsilon;
            }

            //Make dirty?
            bool bIsDirty = m_dManualAspectRatioWH != valuePrev && m_aspectRatio == ViewAspectRatio.Manual;
            // Returns bit 10 (1024) only when the stored value changed while the mode is Manual;
            // otherwise 0.
            return bIsDirty ? (1 << 10) : 0u;
        }


        #endregion

        #region Aspect ratio axis indices

        #region XAxisIndex

        /// <summary>
        /// Clamped by the setter, but HCE still checks it against the axis count before use.
        /// </summary>
        internal int m_iXAxisIndex = 0;
        [DefaultValue(0)]
        [Description("Aspect ratio x-axis index.")]

        public int XAxisIndex
        {
            get
            {
                return m_iXAxisIndex;
            }
            set
            {
                m_iXAxisIndex = value;
                if (m_iXAxisIndex < 0)
                {
                    m_iXAxisIndex = 0;
                }
                int iMaxIndex = 0;
                // When H.TB(false) fails or there is no view, the upper bound stays 0 and any
                // value becomes 0.
                if (H.TB(false) && H.m_viewXY != null)
                {
                    iMaxIndex = H.m_viewXY.m_listXAxes.Count - 1;
                }
                // Example: 5 with three x-axes becomes 2; with an empty axis list the bound is -1,
                // so the index ends at -1, which HCE rejects.
                if (iMaxIndex < m_iXAxisIndex)
                {
                    m_iXAxisIndex = iMaxIndex;
                }

                SDC(this, this, 0u, "");
            }
        }

        #endregion

        #region YAxisIndex

        /// <summary>
        /// Same clamping rules as XAxisIndex, applied to the y-axis list.
        /// </summary>
        internal int m_iYAxisIndex = 0;
        [DefaultValue(0)]
        [Description("Aspect ratio y-axis index.")]

        public int YAxisIndex
        {
            get
            {
                return m_iYAxisIndex;
            }
            set
            {
                m_iYAxisIndex = value;
                if (m_iYAxisIndex < 0)
                {
                    m_iYAxisIndex = 0;
                }
                int iMaxIndex = 0;
                if (H.TB(false) && H.m_viewXY != null)
                {
                    iMaxIndex = H.m_viewXY.m_listYAxes.Count - 1;
                }
                if (iMaxIndex < m_iYAxisIndex)
                {
                    m_iYAxisIndex = iMaxIndex;
                }

                SDC(this, this, 0u, "");
            }
        }

        #endregion

        #endregion

        #endregion

        #region Data

        /// <summary>
        /// Set by the ManualAspectRatioWH setter and cleared when the mode is set to Off; while
        /// true, HCE leaves the manual ratio alone.
        /// </summary>
        internal bool m_bUpdatedAspectRatioByPropertySetter;

        /// <summary>
        /// Not serialized; it is restored through the constructor or TDC.
        /// </summary>
        [NonSerialized]
        internal ZoomPanOptionsBase m_zoomPanOptions;

        #endregion

        #region Internal methods

        protected override void Dispose(bool disposing)
        {
            // Drops the owner reference before the base cleanup runs.
            m_zoomPanOptions = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Recomputes the manual ratio only while the mode is Off and the ratio was never set
        /// through its property, so a later switch to Manual starts from the current view.
        /// </summary>
        internal void HCE()
        {
            ViewXY v = null;
            if (m_zoomPanOptions != null)
            {
                v = m_zoomPanOptions.F as ViewXY;
            }

            //Aspect ratio set to default / Off?
            if (!m_bUpdatedAspectRatioByPropertySetter && m_aspectRatio == ViewAspectRatio.Off)
            {
                // Needs a view, H.TB(false), and positive H.KS and H.JS, which also keeps the
                // division below from dividing by zero.
                bool bAutomatic = (v != null && H.TB(false) && 0 < H.KS && 0 < H.JS);
                if (bAutomatic)
                {
                    //Init manualAspectRatio with render size ratio
                    double aspectRatio = H.KS / (double)H.JS;
                    int xAxisCount = v.m_listXAxes != null ? v.m_listXAxes.Count : 0;
                    int yAxisCount = v.m_listYAxes != null ? v.m_listYAxes.Count : 0;
                    // Missing axes or an index outside either list exits without touching the
                    // stored ratio.
                    if (xAxisCount < 1 || yAxisCount < 1 || xAxisCount <= m_iXAxisIndex || yAxisCount <= m_iYAxisIndex ||
                            m_iXAxisIndex < 0 || m_iYAxisIndex < 0)
                    {
                        return;
                    }
                    var axisX = v.m_listXAxes[m_iXAxisIndex];
                    var axisY = v.m_listYAxes[m_iYAxisIndex];
                    double xAxisLen = axisX.m_dMaximum - axisX.m_dMinimum;
                    double yAxisLen = axisY.m_dMaximum - axisY.m_dMinimum;
                    if (yAxisLen != 0)
                    {
                        // Axis range ratio over the render size ratio, so Manual keeps the current
                        // layout: KS 800, JS 400, x range 0..10, y range 0..5 gives 10 / 5 / 2 = 1.
                        // A zero y range leaves the old value.
                        m_dManualAspectRatioWH = xAxisLen / yAxisLen / aspectRatio;
                    }
                }
            }
        }

        /// <summary>
        /// The formatter calls this after the fields are restored, because m_zoomPanOptions is not
        /// serialized.
        /// </summary>
        [OnDeserialized()]

        protected void OnDeserialized(StreamingContext context)
        {
            TDC(this); //Set this node as owner for sub nodes
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns an empty string regardless of the settings.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #endregion

    }
}
