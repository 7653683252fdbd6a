/*
 * Stores the layout settings for 3D bar series in a view: how series are grouped, the total used
 * for stacking, the spacing between bars in a group, and the gap and side margin used when groups
 * are fitted. Every public setter stores its value and then calls OnPropertyChanged with flags 0
 * and an empty path, even when the new value equals the old one. StackSum clamps negative input to
 * zero. The other numbers are stored exactly as given. The internal drawing totals at the end
 * start at zero, and no member shown here writes them or raises a notification for them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingEngine;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;



namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// 3D Bar view options.
    /// </summary>
    [Serializable]
    [Description("3D Bar view options.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class BarViewOptions3D : ChartNode
    {
        #region Constructor, destructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarViewOptions3D()
        {
        }



        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        public BarViewOptions3D(IChartNode owner)
            : base(owner)
        {
        }



        /// <summary>
        /// Destructor.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion





        #region Variables and properties.

        /// <summary>
        /// Defaults to Manhattan, matching the DefaultValue attribute on ViewGrouping.
        /// </summary>
        internal BarViewGrouping3D m_enumViewGrouping = BarViewGrouping3D.Manhattan;
        /// <summary>
        /// Grouping series to view.
        /// </summary>
        [DefaultValue(BarViewGrouping3D.Manhattan)]
        [Description("Grouping series to view.")]
        public BarViewGrouping3D ViewGrouping
        {
            get
            {
                return m_enumViewGrouping;
            }
            set
            {
                m_enumViewGrouping = value;
                // There is no equality check, so assigning the current grouping still raises a
                // change notification.
                OnPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// The default of 100 matches the DefaultValue string "100" on StackSum.
        /// </summary>
        internal Double m_dStackSum = 100.0;
        /// <summary>
        /// Stack sum.
        /// </summary>
        [DefaultValue(typeof(Double), "100")]
        [Description("Stack sum.")]
        public Double StackSum
        {
            get
            {
                return m_dStackSum;
            }
            set
            {
                // Negative values are clamped, so setting -5 stores 0. There is no upper limit.
                if (value < 0)
                    value = 0;

                m_dStackSum = value;
                OnPropertyChanged(this, this, 0, "");
            }
        }

        internal Double m_dBarSpacing = 0.0;
        /// <summary>
        /// Space between bars in same group as world values.
        /// </summary>
        [DefaultValue(typeof(Double), "0")]
        [Description("Space between bars in same group as world values.")]
        public Double BarSpacing
        {
            get
            {
                return m_dBarSpacing;
            }
            set
            {
                // BarSpacing is not range-checked, so a negative spacing is stored and passed on
                // as given.
                m_dBarSpacing = value;
                OnPropertyChanged(this, this, 0, "");
            }
        }

        internal Double m_dIndexGroupingFitGroupDistance = 5.0;
        /// <summary>
        /// Space between bar groups as world values, when grouping is fitted.
        /// </summary>
        [DefaultValue(typeof(Double), "5")]
        [Description("Space between bar groups as world values, when grouping is fitted.")]
        public Double IndexGroupingFitGroupDistance
        {
            get
            {
                return m_dIndexGroupingFitGroupDistance;
            }
            set
            {
                // Like BarSpacing, the fitted group distance is stored without clamping.
                m_dIndexGroupingFitGroupDistance = value;
                OnPropertyChanged(this, this, 0, "");
            }
        }

        internal Double m_dIndexGroupingFitGroupSideMargins = 10.0;
        /// <summary>
        /// Space between edge and nearest groups as world values, when grouping is fitted.
        /// </summary>
        [DefaultValue(typeof(Double), "10")]
        [Description("Space between edge and nearest groups as world values, when grouping is fitted.")]
        public Double IndexGroupingFitGroupSideMargins
        {
            get
            {
                return m_dIndexGroupingFitGroupSideMargins;
            }
            set
            {
                // The side margin is stored without clamping, and the change is notified in the
                // same way as the other settings.
                m_dIndexGroupingFitGroupSideMargins = value;
                OnPropertyChanged(this, this, 0, "");
            }
        }

        #region Private drawing variables.

        /// <summary>
        /// These drawing totals start at zero. No property of this class exposes them, and changing
        /// them raises no notification.
        /// </summary>
        internal Double m_dBarSeriesTotalWidth = 0;
        internal Double m_dBarSeriesTotalBarCount = 0;
        internal Double m_dBarSeriesTotalBarGapCount = 0;
        internal Int32 m_iBarSeriesVisibleCount = 0;
        internal Int32 m_iBarSeriesMaxValueCount = 0;

        #endregion

        #endregion





        #region Base methods.

        /// <summary>
        /// ToString method.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Returns an empty string whatever the settings hold, so the object gives no text
            // summary of itself.
            return "";
        }

        #endregion
    }
}
