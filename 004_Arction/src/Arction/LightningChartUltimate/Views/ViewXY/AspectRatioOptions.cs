/*
 * Stores the aspect-ratio settings of an XY view: the mode, a manual width/height ratio, and the
 * indexes of the x and y axes the ratio is measured on. Each property setter calls a private
 * helper or clamps its value, then passes a change flag to ChildPropertyChanged. The mode helper
 * turns the mode back to Off when the owning view lays out its y axes as stacked or segmented.
 * While the mode is Off and no manual ratio has come through the property, UpdateManualAspectRatio
 * recomputes the manual ratio from the selected axes' current ranges.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Configuration;
using Arction.LightningChartUltimate.MarginFills;
using Arction.LightningChartUltimate.Views.ViewPolar;
using Arction.LightningChartUltimate.Drawing;
using System.Drawing.Design;
using Arction.LightningChartUltimate.DatasetBands;
using System.Xml.Serialization;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate.Views.ViewXY
{  
    /// <summary>
    /// Aspect ratio options
    /// </summary>
    [Description("Aspect ratio options for ViewXY.")]
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class AspectRatioOptions : ChartNode
    { 
        /// <summary>
        /// Internal properties
        /// </summary>
        internal ViewAspectRatio m_aspectRatio;
        /// <summary>
        /// Axis indexes used by UpdateManualAspectRatio, which returns without change if either is
        /// out of range for the view's axis lists.
        /// </summary>
        internal int m_iXAxisIndex;
        internal int m_iYAxisIndex;
        /// <summary>
        /// Starts at 1.2, matching the DefaultValue attribute on ManualAspectRatioWH.
        /// </summary>
        internal double m_dManualAspectRatioWH = 1.2;
        /// <summary>
        /// True once ManualAspectRatioWH has been assigned, which stops UpdateManualAspectRatio
        /// from overwriting that value; cleared again whenever the mode is set to Off.
        /// </summary>
        internal bool m_bUpdatedAspectRatioByPropertySetter;

        /// <summary>
        /// Noncopied, owner view ChartNode
        /// </summary>
        [NonSerialized()]internal ZoomPanOptions m_ownerZoomPanOptions = null;


        /// <summary>
        /// Default constructor
        /// </summary>
        public AspectRatioOptions() : base()
        {

        }

		/// <summary>
		/// Regular constructor
		/// </summary>
		/// <param name="owner"></param>
		public AspectRatioOptions(ZoomPanOptions owner) : base(owner)
		{ 
            // Keeps a typed reference to the owner so the helpers can reach the owning ViewXY
            // through it.
            this.m_ownerZoomPanOptions = owner; 
		}


        /// <summary>
        /// Returns 1 when the mode differs from the stored one and 0 otherwise, except that setting
        /// Off always returns 0.
        /// </summary>
        private UInt32 SetAspectRatioValue(ViewAspectRatio r)
        {
            UInt32 u32Modified = (m_aspectRatio == r) ? (UInt32)0 : (UInt32)1;
            m_aspectRatio = r;
            ViewXY view = null;
            if (this.m_ownerZoomPanOptions != null) view = this.m_ownerZoomPanOptions.A as ViewXY;
            if (m_aspectRatio == ViewAspectRatio.Off)
            {
                // Clearing the flag lets UpdateManualAspectRatio derive the manual ratio again
                // from the axis ranges.
                this.m_bUpdatedAspectRatioByPropertySetter = false; //Force update manual aspect ratio
                u32Modified = 0;
            }
            else if (view != null && view.m_axisLayout != null && view.B != null && (view.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || view.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented))
            {
                // The mode is still stored as Off after this call, but the returned flag keeps the
                // value computed before, so a change from Off to Manual under a stacked layout
                // still returns 1.
                view.B.XBC(ErrorType.Warning, this, "Aspect ratio " + r.ToString() + " = Off for stacked or segmented y axes layout.", "", false);
                m_aspectRatio = ViewAspectRatio.Off;
            }
            return u32Modified;
        }
        /// <summary>
        /// Returns 1024 only when the stored ratio changes while the mode is Manual, and 0
        /// otherwise.
        /// </summary>
        private UInt32 SetManualAspectRatioValue(double value)
        {
            this.m_bUpdatedAspectRatioByPropertySetter = true;
            double dValPrev = this.m_dManualAspectRatioWH;
            this.m_dManualAspectRatioWH = value;
            // Zero and negative inputs become double.Epsilon, so the stored ratio stays positive:
            // setting 0 in Manual mode after 1.2 stores Epsilon and returns 1024.
            if (value < double.Epsilon) this.m_dManualAspectRatioWH = double.Epsilon;
            UInt32 u32Modified = 0;
            if (dValPrev != m_dManualAspectRatioWH && this.m_aspectRatio == ViewAspectRatio.Manual) u32Modified = (UInt32)1024;
            return u32Modified;
        }
        /// <summary>
        /// Runs only while the mode is Off and no value was assigned through ManualAspectRatioWH,
        /// so a value the user set is never replaced here.
        /// </summary>
        internal void UpdateManualAspectRatio()
        {
            ViewXY view = null;
            if (this.m_ownerZoomPanOptions != null) view = this.m_ownerZoomPanOptions.A as ViewXY;
            //! Update internal value for reproducible results
            if (this.m_bUpdatedAspectRatioByPropertySetter == false && this.m_aspectRatio == ViewAspectRatio.Off)
            {
                // Both QM and PM must be positive so the division below neither fails nor flips
                // sign.
                if (view != null && base.B != null && base.B.PM > 0 && base.B.QM > 0)
                {                    
                    double dView = (double)base.B.QM / (double)base.B.PM ;
                    int xa = view.m_listXAxes.Count; int ya = view.m_listYAxes.Count;
                    // Leaves the stored ratio unchanged when an axis list is empty or a selected
                    // index falls outside it.
                    if (xa < 1 || ya < 1 || xa <= m_iXAxisIndex || ya <= m_iYAxisIndex || m_iXAxisIndex < 0 || m_iYAxisIndex < 0) return;
                    AxisX axisX = view.m_listXAxes[m_iXAxisIndex];
                    AxisY axisY = view.m_listYAxes[m_iYAxisIndex];                    
                    double dX = axisX.m_dMaximum - axisX.m_dMinimum;
                    double dY = axisY.m_dMaximum - axisY.m_dMinimum;
                    // A zero y span would divide by zero, so the previous ratio is kept in that
                    // case.
                    if (dY != 0)
                    {
                        // Width/height ratio that keeps the current axis ranges undistorted: X span
                        // over Y span, divided by view width/height. E.g. 10 / 2 / (800/400) = 2.5.
                        m_dManualAspectRatioWH = ((dX / dY) / dView);
                    }                    
                }
            }
        }

        //
        // Serialization
        //
        #region --- Serialize/Deserialize Methods (Do not modify) ----------------------------

        /// <summary>
        /// Set subnode owners
        /// </summary> 
        [Description("Set subnode owners.")]
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Passes this node to the base call rather than ownerNode. If ownerNode is not a
            // ZoomPanOptions, the stored owner becomes null.
            bool bModified = base.SetSubNodeOwners(this);
            m_ownerZoomPanOptions = ownerNode as ZoomPanOptions;
            return bModified;
        }
                     
        /// <summary>
        /// To string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }

        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            this.SetSubNodeOwners(this);
        }


        #endregion


        #region --- Main properties ---------------------------------------------------------------------------
        

        /// <summary>
        /// Aspect ratio option.
        /// </summary>
        [Description("Aspect ratio.")]
        [DefaultValue(ViewAspectRatio.Off)]
        public ViewAspectRatio AspectRatio 
        {
            get { return m_aspectRatio; }
            set
            {
                UInt32 u32Modified = this.SetAspectRatioValue(value);
                // Forwards the flag from SetAspectRatioValue, which is 0 when the value did not
                // change or the mode was set to Off.
                this.ChildPropertyChanged(this, this, u32Modified, "");
            }
        }

        /// <summary>
        /// Manual aspect ratio value in width to height units
        /// </summary>
        [Description("Manual aspect ratio, width / height.")]
        [DefaultValue(typeof(System.Double), "1.2")]
        public double ManualAspectRatioWH
        {
            get { return m_dManualAspectRatioWH; }
            set
            {
                // Also marks the ratio as set through the property, even when the flag returned is
                // 0.
                UInt32 u32Modified = SetManualAspectRatioValue(value);
                this.ChildPropertyChanged(this, this, u32Modified, "");
            }
        }


        /// <summary>
        /// Zero based axis index.
        /// </summary>
        [DefaultValue(0)]
        [Description("Aspect ratio x-axis index.")]
        public int XAxisIndex
        {
            get { return m_iXAxisIndex; }
            set
            {
                //Check index
                m_iXAxisIndex = value;
                // Negative indexes are clamped to 0 before the upper-bound check.
                if (m_iXAxisIndex < 0) m_iXAxisIndex = 0;
                
                int nCount = 0;
                if (base.B != null && base.B.m_viewXY != null)
                {
                    // Upper bound is the last valid x-axis index. With no chart or view, the bound
                    // stays 0, so any index becomes 0; with an empty axis list it is -1, and the
                    // stored index becomes -1.
                    nCount = base.B.m_viewXY.m_listXAxes.Count - 1;
                }
                if (nCount < m_iXAxisIndex) m_iXAxisIndex = nCount;

               // Always passes flag 0, even when the index changed.
               this.ChildPropertyChanged(this, this, (UInt32)0, "");
            }
        }

        /// <summary>
        /// Zero based axis index.
        /// </summary>
        [DefaultValue(0)]
        [Description("Aspect ratio y-axis index.")]
        public int YAxisIndex
        {
            get { return m_iYAxisIndex; }
            set
            {
                //Check index
                m_iYAxisIndex = value;
                if (m_iYAxisIndex < 0) m_iYAxisIndex = 0;

                int nCount = 0;
                if (base.B != null && base.B.m_viewXY != null)
                {
                    // Same clamping as XAxisIndex, applied to the y-axis list: for example, a
                    // value of 5 with three y axes is stored as 2.
                    nCount = base.B.m_viewXY.m_listYAxes.Count - 1;
                }
                if (nCount < m_iYAxisIndex) m_iYAxisIndex = nCount;

                this.ChildPropertyChanged(this, this, (UInt32)0, "");
            }
        }

        #endregion
	}
}
