/*
 * Holds the aspect-ratio settings of an XY view: a mode, a manual width/height ratio, and the
 * indexes of the x and y axes used to derive that ratio. Each dependency property change is
 * mirrored into an m_ field, and a change flag is forwarded through OnInternalPropertyChanged,
 * which redraws the chart once nested updates finish. The axis-index coercers clamp values to the
 * axes that exist in the owning view. UpdateAspectRatioProperty can derive the manual ratio from
 * the chart size and axis ranges, until a caller sets ManualAspectRatioWH directly.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Runtime.Serialization;

using Arction.WPF.LightningChartUltimate.Instruments;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Series3D;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// Aspect ratio options for ViewXY.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Aspect ratio options for ViewXY.")]
    public class AspectRatioOptions : ChartNode
    {
        #region members, constructors

        /// <summary>
        /// Manual aspect ratio, width / height.
        /// </summary>
        internal double m_dManualAspectRatioWH = 1.2;
        /// <summary>
        /// Mirror of AspectRatio. OnAspectRatioChanged may force it back to Off without changing
        /// the dependency property.
        /// </summary>
        internal ViewAspectRatio m_aspectRatio;
        internal int m_iXAxisIndex;
        internal int m_iYAxisIndex;
        /// <summary>
        /// Set by any ManualAspectRatioWH change and cleared when the mode becomes Off. While set,
        /// UpdateAspectRatioProperty leaves the manual ratio alone.
        /// </summary>
        internal bool m_bUpdatedAspectRatioByPropertySetter;

        /// <summary>
        /// Not serialized, so it is null after deserialization until SetSubNodeOwners supplies it.
        /// The X-index coercer, OnAspectRatioChanged and UpdateAspectRatioProperty all treat a null
        /// here as "no view".
        /// </summary>
        [NonSerialized]
        internal ZoomPanOptions m_zoomPanOptions;

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public AspectRatioOptions()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">ZoomPanOptions class that owns this class.</param>
        public AspectRatioOptions(ZoomPanOptions owner)
            : base(owner)
        {
            this.m_zoomPanOptions = owner;
        }

        #endregion


        /// <summary>
        /// Dependency property for related property.
        /// </summary>
        public static readonly DependencyProperty AspectRatioProperty = DependencyProperty.Register(
            "AspectRatio", typeof(ViewAspectRatio), typeof(AspectRatioOptions),
            new PropertyMetadata(ViewAspectRatio.Off, new PropertyChangedCallback(AspectRatioChanged)));

        /// <summary>
        /// Dependency property for related property.
        /// </summary>
        public static readonly DependencyProperty ManualAspectRatioWHProperty = DependencyProperty.Register(
            "ManualAspectRatioWH", typeof(double), typeof(AspectRatioOptions),
            new PropertyMetadata(1.2, new PropertyChangedCallback(ManualAspectRatioWHChanged)));

        /// <summary>
        /// Dependency property for related property.
        /// </summary>
        public static readonly DependencyProperty XAxisIndexProperty = DependencyProperty.Register(
            "XAxisIndex", typeof(int), typeof(AspectRatioOptions),
            new PropertyMetadata(0, new PropertyChangedCallback(XAxisIndexChanged), new CoerceValueCallback(OnCoerceXAxisIndex)));

        /// <summary>
        /// Dependency property for related property.
        /// </summary>
        public static readonly DependencyProperty YAxisIndexProperty = DependencyProperty.Register(
            "YAxisIndex", typeof(int), typeof(AspectRatioOptions),
            new PropertyMetadata(0, new PropertyChangedCallback(YAxisIndexChanged), new CoerceValueCallback(OnCoerceYAxisIndex)));



        static internal void AspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AspectRatioOptions aro = (AspectRatioOptions)d;
            ViewAspectRatio newValue = (ViewAspectRatio)e.NewValue;
            if (aro.m_aspectRatio == newValue)
                return;

            // The helper updates the field and chooses the mask. It returns 0 when the mode
            // becomes Off.
            uint flag = aro.OnAspectRatioChanged(newValue);
            aro.OnInternalPropertyChanged(flag);
        }

        static internal void ManualAspectRatioWHChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AspectRatioOptions aro = (AspectRatioOptions)d;
            double newValue = (double)e.NewValue;
            // The raw value is compared, so setting 0 twice passes this check both times: the
            // field then holds double.Epsilon, not 0.
            if (aro.m_dManualAspectRatioWH == newValue)
                return;

            uint flag = aro.OnManualAspectRatioWHChanged(newValue);
            aro.OnInternalPropertyChanged(flag);
        }

        static internal void XAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AspectRatioOptions aro = (AspectRatioOptions)d;
            int newValue = (int)e.NewValue;
            if (aro.m_iXAxisIndex == newValue)
                return;

            aro.m_iXAxisIndex = newValue;
            aro.OnInternalPropertyChanged(0);
        }

        static internal void YAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AspectRatioOptions aro = (AspectRatioOptions)d;
            int newValue = (int)e.NewValue;
            if (aro.m_iYAxisIndex == newValue)
                return;
            aro.m_iYAxisIndex = newValue;
            aro.OnInternalPropertyChanged(0);
        }

        /// <summary>
        /// Clamps to [0, number of x-axes − 1]. With three x-axes, 5 becomes 2 and -1 becomes 0.
        /// With no view or axis list reachable, the maximum is 0, so every value becomes 0.
        /// </summary>
        static internal object OnCoerceXAxisIndex(DependencyObject d, object baseValue)
        {
            AspectRatioOptions aro = (AspectRatioOptions)d;
            int val = (int)baseValue;
            if (val < 0)
                val = 0;

            int iMaxXAxisIndex = 0;
            ViewXY vxy = null;
            if (aro.m_zoomPanOptions != null)
                vxy = aro.m_zoomPanOptions.m_ownerView as ViewXY;

            // An empty axis list gives a maximum of -1, so even 0 is coerced to -1.
            if (vxy != null && vxy.m_listXAxes != null)
                iMaxXAxisIndex = vxy.m_listXAxes.Count - 1;

            if (iMaxXAxisIndex < val)
                val = iMaxXAxisIndex;
            return val;
        }

        static internal object OnCoerceYAxisIndex(DependencyObject d, object baseValue)
        {
            AspectRatioOptions aro = (AspectRatioOptions)d;
            int val = (int)baseValue;
            if (val < 0)
                val = 0;

            int iMaxYAxisIndex = 0;
            // Unlike the x-axis coercer, this reaches the view through m_owner.m_viewXY, not
            // through the zoom-pan options.
            if (aro.m_owner != null && aro.m_owner.m_viewXY != null && aro.m_owner.m_viewXY.m_listYAxes != null)
                iMaxYAxisIndex = aro.m_owner.m_viewXY.m_listYAxes.Count - 1;

            if (iMaxYAxisIndex < val)
                val = iMaxYAxisIndex;
            return val;
        }


        /// <summary>
        /// Brackets the change notification with an increment and decrement of the chart's
        /// UNDOREDO_ENABLED counter. Only the outermost call, when the counter returns to 0,
        /// invalidates the chart, so nested changes produce one redraw.
        /// </summary>
        internal void OnInternalPropertyChanged(uint mask)
        {
            LightningChartUltimate lcu = ChartNode.GetChart(this);
            if (lcu != null)
            {
                lock (lcu.LOCK)
                {
                    lcu.UNDOREDO_ENABLED++;
                }

                // Notifications pass this node as both sender and source, with an empty property
                // name; the mask alone tells the receiver what changed.
                ChildPropertyChanged(this, this, mask, "");
                
                lock (lcu.LOCK)
                {
                    lcu.UNDOREDO_ENABLED--;
                }

                if (lcu.UNDOREDO_ENABLED == 0)
                    lcu.InvalidateVisual();
            }
        }

        #region Properties

        #region Dependency properties



        /// <summary>
        /// Aspect ratio.
        /// </summary>
        [DefaultValue(ViewAspectRatio.Off)]
        [Description("Aspect ratio.")]
        public ViewAspectRatio AspectRatio
        {
            get
            {
                return (ViewAspectRatio)GetValue(AspectRatioProperty);
            }
            set
            {
                SetValue(AspectRatioProperty, value);
            }
        }


        /// <summary>
        /// Manual aspect ratio, width / height. This is a dependency property.
        /// </summary>
        [Description("Gets or sets manual aspect ratio, width / height. This is a dependency property.")]
        [DefaultValue(typeof(double), "1.2")]
        public double ManualAspectRatioWH
        {
            get
            {
                return (double)GetValue(ManualAspectRatioWHProperty);
            }
            set
            {
                SetValue(ManualAspectRatioWHProperty, value);
            }
        }



        /// <summary>
        /// Aspect ratio x-axis index. This is a dependency property.
        /// </summary>
        [Description("Gets or sets aspect ratio x-axis index. This is a dependency property.")]
        [DefaultValue(0)]
        public int XAxisIndex
        {
            get
            {
                return (int)GetValue(XAxisIndexProperty);
            }
            set
            {
                SetValue(XAxisIndexProperty, value);
            }
        }



        /// <summary>
        /// Aspect ratio y-axis index. This is a dependency property.
        /// </summary>
        [Description("Gets or sets aspect ratio y-axis index. This is a dependency property.")]
        [DefaultValue(0)]
        public int YAxisIndex
        {
            get
            {
                return (int)GetValue(YAxisIndexProperty);
            }
            set
            {
                SetValue(YAxisIndexProperty, value);
            }
        }

        /// <summary>
        /// When implemented in a derived class, creates a new instance of the 
        /// System.Windows.Freezable derived class.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return new AspectRatioOptions();
        }

        #endregion
        #endregion

        uint OnAspectRatioChanged(ViewAspectRatio aspectRatioNew)
        {
            ViewAspectRatio valueOld = m_aspectRatio;
            // Flag 1 means the mode really changed. It is overwritten with 0 below if the new mode
            // is Off.
            uint flag = (valueOld != aspectRatioNew) ? (uint)1 : (uint)0;

            m_aspectRatio = aspectRatioNew;


            ViewXY vxy = null;
            if (m_zoomPanOptions != null)
                vxy = m_zoomPanOptions.m_ownerView as ViewXY;

            if (m_aspectRatio == ViewAspectRatio.Off)
            {
                // Turning the mode Off re-enables deriving the manual ratio in
                // UpdateAspectRatioProperty.
                m_bUpdatedAspectRatioByPropertySetter = false;
                flag = 0;
            }
            else if (vxy != null && vxy.m_axisLayout != null && vxy.m_owner != null)
            {
                // In a stacked or segmented y-axis layout, the mode is refused: a warning is
                // reported and the field is reset to Off. The returned flag still reports a
                // change, and the dependency property keeps the requested value.
                if (vxy.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked
                    || vxy.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                {
                    vxy.m_owner.OnReceiveError(ErrorType.Warning, this, "Aspect ratio cannot be applied because of " + m_aspectRatio.ToString()
                        + " yaxes layout has been applied!", "Chart has been disposed.", false);
                    m_aspectRatio = ViewAspectRatio.Off;
                }
            }
            return flag;
        }


        /// <summary>
        /// Example: with the mode Manual, going from 1.2 to 2.0 returns 1 &lt;&lt; 10. Setting 0 or
        /// any negative value stores double.Epsilon. Setting it while the mode is Off returns 0 but
        /// still marks the ratio as user-set.
        /// </summary>
        uint OnManualAspectRatioWHChanged(double valueNew)
        {
            m_bUpdatedAspectRatioByPropertySetter = true;
            double valueOld = m_dManualAspectRatioWH;
            m_dManualAspectRatioWH = valueNew;
            if (valueNew < double.Epsilon)
                m_dManualAspectRatioWH = double.Epsilon;
            uint flag = 0;

            // The stored, already clamped value is compared with the old one. Repeating a value
            // that clamps to the same Epsilon therefore raises no flag.
            if (valueOld != m_dManualAspectRatioWH && m_aspectRatio == ViewAspectRatio.Manual)
                flag = 1 << 10;

            return flag;
        }

        /// <summary>
        /// While the mode is Off and the ratio was never set by hand, derives the manual ratio from
        /// the chart size and the chosen axes' ranges. Example: an 800x400 chart, an x range of 10
        /// and a y range of 5 give 10 / 5 / 2 = 1.
        /// </summary>
        internal void UpdateAspectRatioProperty()
        {
            ViewXY vxy = null;
            if (m_zoomPanOptions != null)
                vxy = m_zoomPanOptions.m_ownerView as ViewXY;

            if (!m_bUpdatedAspectRatioByPropertySetter && m_aspectRatio == ViewAspectRatio.Off
                && vxy != null && m_owner != null && 0 < m_owner.m_iChartWidth && 0 < m_owner.m_iChartHeight)
            {
                double chartWH = (double)m_owner.m_iChartWidth / (double)m_owner.m_iChartHeight;
                int iNumberOfXAxes = vxy.m_listXAxes.Count;
                int iNumberOfYAxes = vxy.m_listYAxes.Count;
                // Returns without change if either axis list is empty or an index is out of range;
                // the coercers alone do not guarantee this.
                if (iNumberOfXAxes < 1 || iNumberOfYAxes < 1
                    || iNumberOfXAxes <= m_iXAxisIndex || iNumberOfYAxes <= m_iYAxisIndex
                    || m_iXAxisIndex < 0 || m_iYAxisIndex < 0)
                    return;

                Axes.AxisX xAxis = vxy.m_listXAxes[m_iXAxisIndex];
                Axes.AxisY yAxis = vxy.m_listYAxes[m_iYAxisIndex];

                double dXDiff = xAxis.m_dMaximum - xAxis.m_dMinimum;
                double dYDiff = yAxis.m_dMaximum - yAxis.m_dMinimum;
                // A zero-height y range leaves the previous ratio in place. Only the field is
                // written; the ManualAspectRatioWH dependency property keeps its own value.
                if (dYDiff != 0.0)
                    this.m_dManualAspectRatioWH = (dXDiff / dYDiff) / chartWH;
            }
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Passes this object as the owner. m_zoomPanOptions ends up set only if this object is
            // itself a ZoomPanOptions; otherwise it stays null until an owner calls
            // SetSubNodeOwners again.
            SetSubNodeOwners(this);
        }

        /// <summary>
        /// Sets other child objects as properties.
        /// </summary>
        /// <param name="ownerNode">IChartNode implemented class which works as a owner.</param>
        /// <returns>If parent object and/or its existence has been changed then returns true otherwise false.</returns>
        [Description("Set subnode owners.")]
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The base is given this node, not ownerNode.
            bool bRet = base.SetSubNodeOwners(this);

            // Any owner that is not a ZoomPanOptions clears the link, which disables the view
            // lookups that depend on it.
            this.m_zoomPanOptions = ownerNode as ZoomPanOptions;
            return (bRet);
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation, empty string.
        /// </summary>
        /// <returns>string.Empty.</returns>
        public override string ToString()
        {
            return (string.Empty);
        }
    }
}
