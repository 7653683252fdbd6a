using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Linq;
using System.Globalization;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Base class for X- and Y-axes.
    /// </summary>
    [Serializable]
    [Description("Base class for X- and Y-axes.")]
    public partial class AxisBase : HighlightingItemBase, IUpdatableObject, IPropertyMapParent
    {
        #region Constants
        /// <summary>
        /// Minimum value range (maximum - minimum).
        /// </summary>
        [Description("Minimum value range (maximum - minimum).")]
        protected const double cdMinRange = 1e-300;
        /// <summary>
        /// Double variable inaccuracy tolerance.
        /// </summary>
        [Description("Double variable inaccuracy tolerance.")]
        protected const double m_cdDIT = 1e-301;
        #endregion
        #region Variables
        #region Cached
        /// <summary>
        /// Cached zoomed in/out engine rectangle
        /// </summary>
        [NonSerialized]
        internal Rectangle zoomedComponentsRect;
        /// <summary>
        /// Cached bounds (with no zooms what so ever)
        /// </summary>
        [NonSerialized]
        internal Rectangle ItemBounds;
        /// <summary>
        /// Auto division labels.
        /// </summary>
        [NonSerialized]
        internal double[] AutoLabelLines;
        /// <summary>
        /// Intermediate major axis division calculation for up-and-down changing values.
        /// </summary>
        [NonSerialized]
        internal double[] IntermediateAxisDivs;
        /// <summary>
        /// Time rendering format.
        /// </summary>
        [NonSerialized]
        internal string CachedTimeFormat;
        /// <summary>
        /// Number format for actually inserted axis labels
        /// </summary>
        [NonSerialized]
        internal string CachedValueFormat;
        /// <summary>
        /// Count of custom ticks when their parent was last set.
        /// </summary>
        [NonSerialized]
        private int m_iCachedSetupColorsTicksCount;
        #endregion
        #region Properties
        /// <summary>
        /// enable custom ticks
        /// </summary>
        internal bool m_bCustomTicksEnabled;
        /// <summary>
        /// Do axis division reduction.
        /// </summary>
        internal bool m_bDivisionReduction = true;
        /// <summary>
        /// Minimum value of this axis.
        /// </summary>
        internal double m_dMinimum;
        /// <summary>
        /// Maximum value of this axis.
        /// </summary>
        internal double m_dMaximum = 10d;
        /// <summary>
        /// Scale type.
        /// </summary>
        internal ScaleType m_scaleType;
        /// <summary>
        /// Values below this limit will get this limit value when logarithmic presentation is used. This is needed to handle 0 and values below that.
        /// </summary>
        internal double m_dZeroLogClamp = 1e-50;
        internal const float cfRenderTextAreaHeight = 5f;
        /// <summary>
        /// Major tick style.
        /// </summary>
        internal AxisTickStyle m_majorTickStyle;
        /// <summary>
        /// Minor tick style.
        /// </summary>
        internal AxisTickStyle m_minorTickStyle;
        /// <summary>
        /// Major grid options.
        /// </summary>
        internal GridOptions m_majorGrid;
        /// <summary>
        /// Minor grid options.
        /// </summary>
        internal GridOptions m_minorGrid;
        /// <summary>
        /// Logarithmic base.
        /// </summary>
        internal double m_dLogBase = 10d;
        /// <summary>
        /// Automatic division spacing.
        /// </summary>
        internal bool m_bAutoDivSpacing = true;
        /// <summary>
        /// Labels spacing in percents.
        /// </summary>
        internal double m_dAutoDivSpacePercent = 50d;
        /// <summary>
        /// Auto format lables on or off.
        /// </summary>
        internal bool m_bAutoFormatLabels = true;
        /// <summary>
        /// Axis color.
        /// </summary>
        internal Color m_axisColor = Color.Black;
        /// <summary>
        /// Axis thickness.
        /// </summary>
        internal double m_dAxisThickness = 3d;
        /// <summary>
        /// Labels angle.
        /// </summary>
        internal double m_dLabelsAngle = 0;
        /// <summary>
        /// Space between ticks and labels in pixels.
        /// </summary>
        internal float m_fLabelTickGap = 5f;
        /// <summary>
        /// Labels are visible or not.
        /// </summary>
        internal bool m_bLabelsVisible = true;
        /// <summary>
        /// Axis labels font.
        /// </summary>
        internal Font m_labelsFont;
        /// <summary>
        /// Axis labels font color.
        /// </summary>
        internal Color m_labelsFontColor = DefaultColors.AxisLabels;
        /// <summary>
        /// Time log type.
        /// </summary>
        internal LogLabelsType m_logLabelsType = LogLabelsType.Regular;
        /// <summary>
        /// Major div magnitude (size of one div).
        /// </summary>
        internal double m_dMajorDivMagnitude = 1d;
        /// <summary>
        /// Grid div count.
        /// </summary>
        internal int m_iGridDivCount = 5;
        /// <summary>
        /// Minor div count.
        /// </summary>
        internal int m_iMinorDivCount = 5;
        /// <summary>
        /// Value type.
        /// </summary>
        internal AxisValueType m_valueType = AxisValueType.Number;
        /// <summary>
        /// Labels numeric format.
        /// </summary>
        internal string m_strLabelsNumberFormat = "0.0";
        /// <summary>
        /// LAbels time format.
        /// </summary>
        internal string m_strLabelsTimeFormat = "HH:mm:ss";
        /// <summary>
        /// Date origin day.
        /// </summary>
        internal int m_iDateOriginDay = 1;
        /// <summary>
        /// Date origin month.
        /// </summary>
        internal int m_iDateOriginMonths = 1;
        /// <summary>
        /// Date origin year.
        /// </summary>
        internal int m_iDateOriginYears = 2010;
        /// <summary>
        /// Keep division spacing on range change.
        /// </summary>
        internal bool m_bKeepDivCount = true;
        /// <summary>
        /// Date origin in ticks.
        /// </summary>
        [NonSerialized]
        internal long CachedTicksAxis;
        /// <summary>
        /// Cached value that is reset to force recalculation.
        /// </summary>
        [NonSerialized]
        internal float CachedScaleCoefficient;
        /// <summary>
        /// Cached minimum.
        /// </summary>
        [NonSerialized]
        internal double m_dCachedMinimum;
        /// <summary>
        /// Cached maximum.
        /// </summary>
        [NonSerialized]
        internal double m_dCachedMaximum;
        /// <summary>
        /// Cached minimum to draw.
        /// </summary>
        [NonSerialized]
        internal double m_dCachedMinimumToDraw;
        /// <summary>
        /// Cached maximum to draw.
        /// </summary>
        [NonSerialized]
        internal double m_dCachedMaximumToDraw;
        /// <summary>
        /// Labels format string last used.
        /// </summary>
        [NonSerialized]
        internal string CachedLabelsFormatString;
        /// <summary>
        /// Ticks in one second.
        /// </summary>
        [NonSerialized]
        private const double cdTicksPerSecond = 1e7;
        [NonSerialized]
        internal bool m_bAxisRevisited;
        /// <summary>
        /// Range has changed event was triggered or not.
        /// </summary>
        [NonSerialized]
        internal bool m_bRangeChangedEventTriggered = true;
        /// <summary>
        /// Clamp values below the log zero clamp.
        /// </summary>
        [NonSerialized]
        internal bool m_bUseLogZeroClamp = true;

        /// <summary>
        /// Custom axis ticks.
        /// </summary>
        internal List<CustomAxisTick> m_listCustomAxisTicks;
        /// <summary>
        /// Cache for custom axis ticks (sorted)
        /// </summary>
        [NonSerialized]
        internal List<CustomAxisTick> CachedCustomTicks = new List<CustomAxisTick>();
        /// <summary>
        /// Logarithm of the maximum.
        /// </summary>
        [NonSerialized]
        internal double CachedLogMaximum = 10d;
        /// <summary>
        /// Logarithm of the minimum.
        /// </summary>
        [NonSerialized]
        internal double CachedLogMinimum = 1d;
        #endregion
        #region Events
        /// <summary>
        /// Default maximum div count.
        /// </summary>
        [NonSerialized]
        internal int m_iDefaultMaxDivCount = 10;
        /// <summary>
        /// Range has changed event handler.
        /// </summary>
        [NonSerialized]
        private RangeChangedEventHandler m_eventOnRangeHasChanged;
        /// <summary>
        /// Format value labels event handler.
        /// </summary>
        [NonSerialized]
        private FormatValueLabelEventHandler m_eventOnFormatValueLabel;
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Neither constructor runs Construct. Until it runs, the labels font, tick styles, grids
        /// and custom tick list are null, and CachedTicksAxis is zero, so DateTimeToAxisValue
        /// counts seconds from tick zero rather than from the date origin.
        /// </summary>
        internal AxisBase()
        {

        }

        /// <summary>
        /// Creates new axis.
        /// </summary>
        protected AxisBase(IChartNode owner)
            : base(owner)
        {

        }
        #endregion

        #region Methods

        #region Internal Methods
        /// <summary>
        /// Lowest default axis value.
        /// </summary>
        internal static double cdMinValue = -1e300;

        /// <summary>
        /// Fields marked NonSerialized come back from deserialization with their type defaults, not
        /// with their field initializers. This handler puts back the initializer values the rest of
        /// the class relies on.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            //Reset cached
            m_bRangeChangedEventTriggered = true;
            // Without this reset the flag would be false, calculateAxisLogarithmicValue would stop
            // clamping, and a value of 0 on a log axis would give negative infinity.
            m_bUseLogZeroClamp = true;
            // recalculateDivSpace divides the axis pixel length by this count, so it must not stay
            // at zero after deserialization.
            m_iDefaultMaxDivCount = 10;
            zoomedComponentsRect = default(Rectangle);
            ItemBounds = default(Rectangle);
            CachedLogMaximum = 10;
            CachedLogMinimum = 1;
            // A fresh list is needed because RecalculateCustomAxisTicks and SetParentPropertyMap
            // skip their work while the cache list is null, so custom ticks would never be
            // rebuilt.
            CachedCustomTicks = new List<CustomAxisTick>();
        }

        /// <summary>
        /// The base version only makes sure the sorted custom tick cache exists. Overrides can add
        /// their own restoration steps.
        /// </summary>
        protected virtual void HandleDeserialization()
        {
            if (CachedCustomTicks == null)
                CachedCustomTicks = new List<CustomAxisTick>();
        }
        /// <summary>
        /// Disposes the axis.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Owned objects are disposed only on the managed path (disposing true). The font, the
            // custom ticks, both tick styles and both grids all belong to the axis.
            if (disposing)
            {
                if (m_labelsFont != null)
                    m_labelsFont.Dispose();

                // The cache list holds references to the same tick objects as
                // m_listCustomAxisTicks, because RecalculateCustomAxisTicks copies references. For
                // that reason the cache is only cleared here, not disposed.
                if (this.m_listCustomAxisTicks != null)
                    this.m_listCustomAxisTicks.DisposeAndClearList();
                if (this.CachedCustomTicks != null)
                    this.CachedCustomTicks.Clear();

                if (m_majorGrid != null)
                    m_majorGrid.Dispose();

                if (m_majorTickStyle != null)
                    m_majorTickStyle.Dispose();

                if (m_minorGrid != null)
                    m_minorGrid.Dispose();

                if (m_minorTickStyle != null)
                    m_minorTickStyle.Dispose();
            }

            // References are dropped on both paths. Later null checks, as in SetParentPropertyMap
            // and RecalculateCustomAxisTicks, then skip these parts of a disposed axis.
            AutoLabelLines = null;
            IntermediateAxisDivs = null;
            m_listCustomAxisTicks = null;
            CachedCustomTicks = null;
            m_majorGrid = null;
            m_majorTickStyle = null;
            m_minorGrid = null;
            m_minorTickStyle = null;
            m_labelsFont = null;

            // The base class is disposed last, after the axis has released its own objects.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Extends axis values until doubles aren't equal.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="bExtendMaximum">Extend only maximum.</param>
        internal static void ExtendAxisValues(ref double min, ref double max, bool bExtendMaximum)
        {
            // The first step is twelve decades below the magnitude of min. For min = max = 5 with
            // bExtendMaximum true, the step is 5e-12, so max becomes 5 + 5e-12, the two doubles
            // differ at once and the loop never runs. The exponent always comes from min, even
            // when min is the bound that moves.
            double exponent = Math.Log10(Math.Abs(min));
            double valueToAdd = Math.Pow(10d, exponent - 12);
            // The loop allows seventeen tries, with iTry counting from 16 down to -1, and each
            // failed try raises the step tenfold.
            int iTry = 16;

            if (bExtendMaximum)
            {
                max = min + valueToAdd;
                // The loop ends as soon as adding the step changes the double, or when the tries
                // run out.
                while (min == max && 0 <= iTry)
                {
                    valueToAdd *= 10d;
                    max = min + valueToAdd;
                    iTry--;
                }
            }
            else
            {
                min = max - valueToAdd;
                while (min == max && 0 <= iTry)
                {
                    valueToAdd *= 10d;
                    min = max - valueToAdd;
                    iTry--;
                }
            }

            // When the tries are spent, the moving bound jumps to the double extreme. For min =
            // max = 0, Math.Log10(0) is negative infinity, so the step is 0 and stays 0. Every try
            // fails, and max becomes double.MaxValue (or min becomes double.MinValue).
            if (iTry <= 0)
            {
                if (bExtendMaximum)
                {
                    max = double.MaxValue;
                }
                else
                {
                    min = double.MinValue;
                }
            }
        }

        /// <summary>
        /// Creates a font for labels.
        /// </summary>
        protected virtual void CreateLabelsFont()
        {
            // Any previous font is disposed before it is replaced. The LabelsFont setter also
            // calls this method when it is given null.
            if (m_labelsFont != null)
                m_labelsFont.Dispose();

            m_labelsFont = FontRoutines.DefaultFont(FontStyle.Regular);
        } // createLabelsFont

        /// <summary>
        /// Creates a major grid style.
        /// </summary>
        protected virtual void CreateMajorGridStyle()
        {
            // Major ticks are 8 pixels long. Their color is the base for the minor tick color and
            // both grid colors, so this method must run before CreateMinorTickStyle and
            // CreateMajorGrid, the order Construct keeps.
            m_majorTickStyle = new AxisTickStyle(this);
            m_majorTickStyle.m_iLineLength = 8;
            m_majorTickStyle.m_color = DefaultColors.AxisMajorDivTick;
            m_majorTickStyle.m_enumAlignment = Alignment.Near;
        } // createMajorGridStyle

        /// <summary>
        /// Creates a minor tick style.
        /// </summary>
        protected virtual void CreateMinorTickStyle()
        {
            m_minorTickStyle = new AxisTickStyle(this);
            m_minorTickStyle.m_iLineLength = 6;
            // The minor tick color is the major tick color at half alpha, using integer division:
            // an alpha of 255 gives 127.
            m_minorTickStyle.m_color = Color.FromArgb(
                m_majorTickStyle.m_color.A / 2,
                m_majorTickStyle.m_color.R,
                m_majorTickStyle.m_color.G,
                m_majorTickStyle.m_color.B);
            m_minorTickStyle.m_enumAlignment = Alignment.Near;
        } // createMinorTickStyle

        /// <summary>
        /// Creates a major grid.
        /// </summary>
        protected virtual void CreateMajorGrid()
        {
            m_majorGrid = new GridOptions(this);
            // The major grid is the major tick color at a quarter of its alpha (255 gives 63),
            // drawn dotted with pattern scale 2 and shown by default.
            m_majorGrid.m_color = Color.FromArgb(
            m_majorTickStyle.m_color.A / 4,
                m_majorTickStyle.m_color.R,
                m_majorTickStyle.m_color.G,
                m_majorTickStyle.m_color.B);
            m_majorGrid.m_enumPattern = LinePattern.Dot;
            m_majorGrid.m_iPatternScale = 2;
            m_majorGrid.m_bVisible = true;
        } // createMajorGrid

        /// <summary>
        /// Creates a minor grid.
        /// </summary>
        protected virtual void CreateMinorGrid()
        {
            m_minorGrid = new GridOptions(this);
            // The minor grid takes its color from the minor tick color, so the alpha is quartered
            // twice over: 127 / 4 gives 31. It is hidden by default.
            m_minorGrid.m_color = Color.FromArgb(
            m_minorTickStyle.m_color.A / 4,
                m_minorTickStyle.m_color.R,
                m_minorTickStyle.m_color.G,
                m_minorTickStyle.m_color.B);
            m_minorGrid.m_enumPattern = LinePattern.Dot;
            m_minorGrid.m_iPatternScale = 1;
            m_minorGrid.m_bVisible = false;
        } // createMinorGrid

        /// <summary>
        /// Sets major tick style.
        /// </summary>
        /// <param name="value"></param>
        private void setMajorTickStyle(AxisTickStyle value)
        {
            // The new style gets this axis as its parent property map. A null style is stored
            // without that call.
            m_majorTickStyle = value;
            if (m_majorTickStyle != null)
                m_majorTickStyle.SetParentPropertyMap(this);
        } // setMajorTickStyle

        /// <summary>
        /// Sets minor tick style.
        /// </summary>
        /// <param name="value"></param>
        private void setMinorTickStyle(AxisTickStyle value)
        {
            m_minorTickStyle = value;
            if (m_minorTickStyle != null)
                m_minorTickStyle.SetParentPropertyMap(this);
        } // setMinorTickStyle

        /// <summary>
        /// Sets the major grid.
        /// </summary>
        /// <param name="value"></param>
        private void setMajorGrid(GridOptions value)
        {
            // Unlike the tick style setters, both grid setters also reset CachedScaleCoefficient
            // to zero.
            m_majorGrid = value;
            CachedScaleCoefficient = 0f;
            if (m_majorGrid != null)
                m_majorGrid.SetParentPropertyMap(this);
        } // setMajorGrid

        /// <summary>
        /// Sets the minor grid.
        /// </summary>
        /// <param name="value"></param>
        private void setMinorGrid(GridOptions value)
        {
            m_minorGrid = value;
            CachedScaleCoefficient = 0f;
            if (m_minorGrid != null)
                m_minorGrid.SetParentPropertyMap(this);
        } // setMinorGrid

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets axis minimum and maximum.
        /// </summary>
        /// <param name="minimum">Minimum value.</param>
        /// <param name="maximum">Maximum value.</param>
        public void SetRange(double minimum, double maximum)
        {
            //Force recalculation
            CachedScaleCoefficient = 0f;

            double dCheckedMinimum = minimum;
            double dCheckedMaximum = maximum;

            //Exchange the values
            if (minimum > maximum)
            {
                // Arguments given in reverse order are swapped, so SetRange(10, 0) stores the
                // range 0..10.
                dCheckedMinimum = maximum;
                dCheckedMaximum = minimum;
            } // if

            //Avoid the autoscaler get into trouble
            if (dCheckedMinimum == dCheckedMaximum)
                dCheckedMaximum = dCheckedMinimum + AxisBase.cdMinRange;

            // Adding cdMinRange only separates the bounds when the value is tiny. Equal bounds of
            // 0 become 0..1e-300, but for 5 the sum 5 + 1e-300 rounds back to 5, so
            // ExtendAxisValues pulls the minimum down to 5 - 5e-12 instead.
            if (dCheckedMinimum == dCheckedMaximum)
                AxisBase.ExtendAxisValues(ref dCheckedMinimum, ref dCheckedMaximum, false);

            // Infinite bounds are replaced by the finite double extremes, so the subtraction and
            // logarithms that follow work on finite numbers.
            if (double.IsNegativeInfinity(dCheckedMinimum))
            {
                dCheckedMinimum = double.MinValue;
            }
            else if (double.IsPositiveInfinity(dCheckedMinimum))
            {
                dCheckedMinimum = double.MaxValue;
            }

            if (double.IsPositiveInfinity(dCheckedMaximum))
            {
                dCheckedMaximum = double.MaxValue;
            }
            else if (double.IsNegativeInfinity(dCheckedMaximum))
            {
                dCheckedMaximum = double.MinValue;
            }

            // For the range double.MinValue..double.MaxValue the width overflows to infinity.
            // Halving both bounds gives -MaxValue/2..MaxValue/2, whose width, double.MaxValue, is
            // still finite.
            if (double.IsInfinity(dCheckedMaximum - dCheckedMinimum))
            {
                dCheckedMaximum /= 2;
                dCheckedMinimum /= 2;
                if (dCheckedMaximum < dCheckedMinimum)
                {
                    double exchage = dCheckedMinimum;
                    dCheckedMinimum = dCheckedMaximum;
                    dCheckedMaximum = exchage;
                }
            }

            // A request that matches the stored range ends here, with no event and no
            // invalidation. CachedScaleCoefficient has already been reset to zero at the top of
            // the method.
            if (dCheckedMinimum == m_dMinimum &&
                dCheckedMaximum == m_dMaximum)
                return;

            // The width is taken before any scrolling adjustment and is used below as the window
            // width when the window has to move.
            double dRange = dCheckedMaximum - dCheckedMinimum;

            // The minimum is written straight to the field, so the Minimum setter and its event
            // are bypassed. Because this happens before SetMaximum, the Maximum setter's clamp
            // against m_dMinimum + cdMinRange already sees the new minimum.
            bool bMinChanged = m_dMinimum != dCheckedMinimum;
            m_dMinimum = dCheckedMinimum;

            // On a log axis the minimum is raised to the zero clamp. SetRange(0, 100) with base 10
            // stores a minimum of 1e-50 and sets CachedLogMinimum to -50.
            if (m_scaleType == ScaleType.Logarithmic)
            {
                if (m_dMinimum <= m_dZeroLogClamp)
                    m_dMinimum = m_dZeroLogClamp;

                //Calculate new limit values.
                CachedLogMinimum = calculateAxisLogarithmicValue(m_dMinimum);
            }

            bool bMaxChanged = m_dMaximum != dCheckedMaximum;
            // RaiseRangeHasChangedEvent does nothing while this flag is false. It stays false
            // through the scrolling adjustment and is set back to true before SetMaximum, whose
            // setter raises the event.
            m_bRangeChangedEventTriggered = false;

            //XAxisScrolling does not change the size of the axis
            if (this is AxisX)
            {
                // In scrolling mode, a requested maximum behind the scroll position moves the
                // whole window so that the maximum sits one gap past that position while keeping
                // its width. With a width of 100, a 10 percent gap, scroll position 500 and a
                // requested maximum of 450, the result is 410..510.
                var xAxis = this as AxisX;
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    double dMinMaxRangeWithGap = xAxis.m_dScrollingGapPercents / 100.0 * dRange;

                    if (dCheckedMaximum < xAxis.m_dScrollPos)
                    {
                        dCheckedMaximum = xAxis.m_dScrollPos + dMinMaxRangeWithGap;
                        dCheckedMinimum = dCheckedMaximum - dRange;
                        m_dMinimum = dCheckedMinimum;

                        //Invalidate attached series
                        var arrySeries = O.m_viewXY.GetSeriesOfAxisX(xAxis);
                        // Series returned by GetSeriesOfAxisX for this axis have their cached
                        // references invalidated, because the minimum has just moved under them.
                        foreach (SeriesBaseXY serie in arrySeries)
                        {
                            serie.InvalidateCachedReferences(false);
                        }
                    }
                }
            }

            // The cached minimum follows the minimum after any scrolling shift, before the maximum
            // is applied.
            m_dCachedMinimum = dCheckedMinimum;
            m_bRangeChangedEventTriggered = true;

            // Going through the Maximum property means the maximum is clamped against the new
            // minimum, the division magnitude or count is rebalanced, CachedLogMaximum is updated,
            // RangeChanged is raised and, when the value changed, the axis is invalidated.
            SetMaximum(dCheckedMaximum);

            // Together with the next lines, this lets the block below run only when the minimum
            // changed and the maximum did not. A changed maximum has already gone through the
            // Maximum setter's event and invalidation.
            if (bMaxChanged)
                bMinChanged = false;

            bMaxChanged = false;
            if (!bMinChanged && !bMaxChanged)
                return;

            // The caches are synced to the stored values before the event, so handlers and later
            // drawing see the same range.
            m_dCachedMinimum = m_dMinimum;
            m_dCachedMaximum = m_dMaximum;
            m_bRangeChangedEventTriggered = true;
            if (bMinChanged || bMaxChanged)
            {
                bool bCancel = false;
                // A handler that sets CancelRendering stops the invalidation below. The stored
                // range still keeps its new values.
                RaiseRangeHasChangedEvent(ref bCancel);
                if (!bCancel)
                    this.InvalidateComponentBoundsDown(this, this, 131200, "SetMinMax");
            }
        } // setRange

        /// <summary>
        /// Sets axis maximum value.
        /// </summary>
        /// <param name="dMax">Maximum value.</param>
        protected void SetMaximum(double dMax)
        {
            this.Maximum = dMax;
        } // setMaximum

        /// <summary>
        /// Sets axis minimum value.
        /// </summary>
        /// <param name="dMin"></param>
        protected void SetMinimum(double dMin)
        {
            this.Minimum = dMin;
        } // setMinimum

        /// <summary>
        /// Sets the date origin from the given date.
        /// </summary>
        /// <param name="date">Date.</param>
        public void SetDateOrigin(DateTime date)
        {
            // Only the date part is used, and any time of day is dropped. Existing axis values are
            // not shifted, so the same numeric range now stands for different calendar dates.
            m_iDateOriginDay = date.Day;
            m_iDateOriginMonths = date.Month;
            m_iDateOriginYears = date.Year;
            cacheDateOrigin();
            this.InvalidateComponentBoundsDown(this, this, 0, "SetDateOrigin");
        } // setDateOrigin

        /// <summary>
        /// Cache date origin
        /// </summary>
        void cacheDateOrigin()
        {
            //Force recalculation
            CachedScaleCoefficient = 0f;

            // CachedTicksAxis is the origin date at midnight, in ticks. The day must exist in the
            // given month and year, or the DateTime constructor throws
            // ArgumentOutOfRangeException.
            CachedTicksAxis = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks;
        } // cacheDateOrigin

        /// <summary>
        /// Converts DateTime to axis value.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public double DateTimeToAxisValue(DateTime dateTime)
        {
            // DateTime ticks are 100 ns, so dividing the tick difference by 1e7 gives seconds
            // since the origin. A moment 90 seconds after the origin maps to 90, and one day
            // before it maps to -86400.
            return (dateTime.Ticks - CachedTicksAxis) / cdTicksPerSecond;
        } // dateTimeToAxisValue

        /// <summary>
        /// Converts axis value to DateTime.
        /// </summary>
        /// <param name="axisValue"></param>
        /// <returns></returns>
        public DateTime AxisValueToDateTime(double axisValue)
        {
            try
            {
                // The multiplication is done in decimal, so seconds times 1e7 stays exact before
                // the comparison with long.MaxValue. Values outside the decimal range throw
                // OverflowException, and ticks outside the DateTime range make the constructor
                // throw; both are caught.
                if (((decimal)axisValue * 10000000m + CachedTicksAxis) <= long.MaxValue)
                    return new DateTime((long)((decimal)axisValue * 10000000m) + CachedTicksAxis);
            }
            catch { }

            // The fallback depends only on sign, because DateTime.MinValue.Ticks is zero: negative
            // axis values give DateTime.MinValue and all others give DateTime.MaxValue.
            return axisValue < DateTime.MinValue.Ticks ? DateTime.MinValue : DateTime.MaxValue;
        } // axisValueToDateTime

        /// <summary>
        /// Formats a time label.
        /// </summary>
        /// <param name="valueAtAxis"></param>
        /// <param name="formatStringTime"></param>
        /// <returns></returns>
        public string TimeString(double valueAtAxis, string formatStringTime)
        {
            //decode custom string format
            string result = "";

            // A dot in the format chooses the hand-built path. Whole seconds are formatted with
            // the part before the dot, and the fraction is appended separately. Without a dot, the
            // whole format string is applied to the full value.
            int decimalPoint = formatStringTime.IndexOf(".");

            // DateTime cannot hold negative spans, so the magnitude is formatted and a "-" is
            // added back at the end.
            bool bWasNegative = valueAtAxis < 0.0;
            if (bWasNegative)
                valueAtAxis = -valueAtAxis;

            //rendering times - is a special case
            if (decimalPoint > 0)
            {
                // countfs is the length from the dot through the last 'f': ".ff" gives 3 and
                // ".fff" gives 4. The dot must be followed by at least one 'f' for the Substring
                // call below to get a valid length.
                int countfs = formatStringTime.LastIndexOf('f') - decimalPoint + 1;
                string cs = formatStringTime.Substring(0, decimalPoint);

                double timesinsec = 0;

                // Half a unit of the last shown digit is added before truncating, so the whole
                // seconds agree with the rounded fraction. With ".ff", 59.9996 becomes 60 whole
                // seconds and the fraction prints as ".00", giving "00:01:00.00" for
                // "HH:mm:ss.ff".
                if (1 < countfs)
                    timesinsec = (int)(valueAtAxis + 5d / Math.Pow(10d, countfs + 1));
                else
                    timesinsec = (int)valueAtAxis;

                TimeSpan ts = TimeSpan.FromSeconds(timesinsec);

                // The span becomes a time on the first day of year one. For DateTime axes the
                // origin ticks are added, so the date part of the format shows a real calendar
                // date.
                DateTime d = new DateTime(ts.Ticks);
                if (m_valueType == AxisValueType.DateTime)
                    d = d + TimeSpan.FromTicks(new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks);

                result = d.ToString(cs);

                // The fraction comes from the unrounded value. Its rounding up to 1.00 is what
                // pairs with the carried whole second shown above.
                double decimalPart = valueAtAxis % 1d;
                // The fraction is formatted as "0." and one digit per 'f', and its leading "0" is
                // cut off: 0.3456 with ".ff" gives "0.35" and appends ".35".
                string decimalFormat = "0.";
                for (int i = 1; i < countfs; i++)
                    decimalFormat += "0";

                result += decimalPart.ToString(decimalFormat).Substring(1, countfs);

            }
            else
            {
                // TimeSpan.FromSeconds throws beyond the TimeSpan limits, so values outside them,
                // or spans larger than DateTime can hold, are printed as a plain number with three
                // decimals.
                if (TimeSpan.MinValue.TotalSeconds <= valueAtAxis
                    && valueAtAxis <= TimeSpan.MaxValue.TotalSeconds)
                {
                    TimeSpan ts = TimeSpan.FromSeconds(valueAtAxis);
                    long longInt = ts.Ticks;
                    if (longInt <= DateTime.MaxValue.Ticks)
                    {
                        DateTime d = new DateTime(ts.Ticks);
                        if (m_valueType == AxisValueType.DateTime)
                        {
                            // For DateTime axes the origin ticks are added to the span. If the sum
                            // passes DateTime.MaxValue, the label falls back to the numeric text.
                            longInt = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay).Ticks + d.Ticks;

                            if (longInt <= DateTime.MaxValue.Ticks)
                            {
                                d = new DateTime(longInt);
                                result = d.ToString(formatStringTime);
                            }
                            else
                                result = valueAtAxis.ToString("0.000");
                        }
                        else
                            result = d.ToString(formatStringTime);
                    }
                    else
                        result = valueAtAxis.ToString("0.000");
                }
                else
                {

                    result = valueAtAxis.ToString("0.000");
                }
            }

            // The sign removed at the start is put back in front of the formatted magnitude.
            if (bWasNegative)
                return "-" + result;
            else
                return result;
        } // TimeString

        /// <summary>
        /// Invalidates cached references.
        /// </summary>
        void IUpdatableObject.InvalidateCachedReferences()
        {
            InvalidateCachedReferences();
        }

        /// <summary>
        /// Invalidates axis.
        /// </summary>
        internal virtual void InvalidateCachedReferences()
        {
            // In the base class, only the sorted custom tick cache is rebuilt, and only while
            // custom ticks are enabled. Overrides can invalidate more.
            if (m_bCustomTicksEnabled)
                RecalculateCustomAxisTicks();
        }

        /// <summary>
        /// Value has changed handler.
        /// </summary>
        protected void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            // List change notifications pass through with zero flags, and the list itself is given
            // as the changed item.
            this.InvalidateComponentBoundsDown(this, sender, 0, "ListChanged");
        }
        /// <summary>A part's change report (its ChartNode.WEC) goes through InvalidateComponentBoundsDown, which passes it on as
        /// coming from the axis.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            // Flags and name pass through unchanged, so a part's report is handled by the same
            // type checks as a direct call.
            InvalidateComponentBoundsDown(sender, item, flags, name);
        }

        /// <summary>
        /// Handles property setters.
        /// </summary>
        /// <param name="source">Source that triggered the change.</param>
        /// <param name="propMap">Actual source making the change.</param>
        /// <param name="code">Invalidation flags.</param>
        /// <param name="xmlPropName">Name of the property.</param>
        internal override void InvalidateComponentBoundsDown(object source, object propMap, uint code, string xmlPropName)
        {
            // A tick style change ORs 2 into the flags, the same value the Visible, AxisThickness,
            // MajorDivTickStyle and LabelsFont setters pass, and then refreshes the cached
            // references.
            if (source is AxisTickStyle)
            {
                code |= 2;
                //Cache
                InvalidateCachedReferences();
            }
            // A custom tick change rebuilds the sorted cache whether or not custom ticks are
            // enabled. InvalidateCachedReferences then rebuilds it again when they are enabled.
            if (source is CustomAxisTick)
            {
                RecalculateCustomAxisTicks();
                InvalidateCachedReferences();
            }
            if (source is GridOptions)
            {
                InvalidateCachedReferences();
            }
            // The base receives this axis as source, so handlers above see the axis rather than
            // the tick, grid or style that changed. propMap still names the original item.
            base.InvalidateComponentBoundsDown(this, propMap, code, xmlPropName);
        }

        /// <summary>
        /// Sets the parent of this axis and of its sub-items.
        /// </summary>
        /// <param name="parent">Parent.</param>
        internal override bool SetParentPropertyMap(IPropertyMapParent parent)
        {
            // The base result is ORed with the result from each sub-item. A true from any of them
            // triggers the custom tick rebuild below.
            bool bInvalidateReal = base.SetParentPropertyMap(parent);

            if (m_majorTickStyle != null)
                bInvalidateReal |= m_majorTickStyle.SetParentPropertyMap(this);
            if (m_minorTickStyle != null)
                bInvalidateReal |= m_minorTickStyle.SetParentPropertyMap(this);

            if (m_majorGrid != null)
                bInvalidateReal |= m_majorGrid.SetParentPropertyMap(this);
            if (m_minorGrid != null)
                bInvalidateReal |= m_minorGrid.SetParentPropertyMap(this);

            if (m_listCustomAxisTicks != null && CachedCustomTicks != null)
            {
                // Ticks are re-parented only when the list count differs from the count seen on
                // the last walk. The cached count starts at zero, so the first non-empty list is
                // always walked.
                if (m_listCustomAxisTicks.Count != m_iCachedSetupColorsTicksCount)
                {
                    //update parent of all custom ticks
                    foreach (CustomAxisTick cat in m_listCustomAxisTicks)
                    {
                        if (cat != null)
                            bInvalidateReal |= cat.SetParentPropertyMap(this);
                    }
                    m_iCachedSetupColorsTicksCount = m_listCustomAxisTicks.Count;
                }

                //recalculate custom ticks on demand
                if (bInvalidateReal || (m_listCustomAxisTicks.Count != CachedCustomTicks.Count))
                {
                    RecalculateCustomAxisTicks();
                    InvalidateCachedReferences();
                }
            }

            return bInvalidateReal;
        }

        /// <summary>
        /// Public entry that rebuilds the custom tick cache through InvalidateCachedReferences. It
        /// only has an effect while custom ticks are enabled.
        /// </summary>
        public void InvalidateCustomTicks()
        {
            InvalidateCachedReferences();
        }
        string getDateTimeRange()
        {
            // The minimum and maximum are written as invariant-culture text and parsed back, and
            // the parsed numbers are what get converted to dates below.
            string deciamlSeparator = this.m_dMinimum.ToString(CultureInfo.InvariantCulture);
            deciamlSeparator = deciamlSeparator.Replace(',', '.');

            string deciamlSeparator2 = this.m_dMaximum.ToString(CultureInfo.InvariantCulture);
            deciamlSeparator2 = deciamlSeparator2.Replace(',', '.');

            double min = double.Parse(deciamlSeparator, CultureInfo.InvariantCulture);
            double max = double.Parse(deciamlSeparator2, CultureInfo.InvariantCulture);
            try
            {
                DateTime minDt = this.AxisValueToDateTime(min);
                DateTime maxDt = this.AxisValueToDateTime(max);

                // The round-trip "o" format with a ';' between the two dates is the shape
                // setDateTimeRange splits and parses.
                return minDt.ToString("o") + ";" + maxDt.ToString("o");
            }
            catch (Exception)
            {
                // If anything in the conversion or formatting throws, the pair is written as plain
                // invariant numbers with the same separator.
                return min.ToString(CultureInfo.InvariantCulture) + ";" + max.ToString(CultureInfo.InvariantCulture);
            }
        }

        void setDateTimeRange(string range)
        {
            //invalid range?
            if (range.IndexOf(';') < 0)
                return;

            // Text without a ';' is ignored above. A parse failure here is swallowed, and the
            // range keeps its old values.
            try
            {
                //split the range into min max
                string[] split = range.Split(new char[] {';'});
                //parse data time from min and max

                DateTime dtMin = DateTime.Parse(split[0]);
                // DateTime.Parse uses the current culture, and it reads back the round-trip
                // strings produced by getDateTimeRange.
                DateTime dtMax = DateTime.Parse(split[1]);

                //clamp min at date origin
                DateTime dtOrigin = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay);
                // A minimum earlier than the origin moves the origin to the minimum's date, so the
                // new minimum does not become a negative axis value. Only the date part moves: a
                // minimum at 06:00 on that day becomes 21600.
                if (dtMin < dtOrigin)
                {
                    m_iDateOriginYears = dtMin.Year;
                    m_iDateOriginMonths = dtMin.Month;
                    m_iDateOriginDay = dtMin.Day;

                    cacheDateOrigin();
                }

                // Both ends are converted after any origin change, so they share the same origin.
                double min = DateTimeToAxisValue(dtMin);
                double max = DateTimeToAxisValue(dtMax);

                // SetRange applies the usual swap, minimum width, infinity handling, event and
                // invalidation.
                this.SetRange(min, max);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the range as DateTime values
        /// </summary>
        /// <param name="minimum">Range minimum</param>
        /// <param name="maximum">Range maximum</param>
        public void SetDateTimeRange(DateTime minimum, DateTime maximum)
        {
            //clamp min at date origin
            DateTime dtOrigin = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay);
            // Same origin rule as the string form: an earlier minimum pulls the origin back to its
            // date before either end is converted.
            if (minimum < dtOrigin)
            {
                m_iDateOriginYears = minimum.Year;
                m_iDateOriginMonths = minimum.Month;
                m_iDateOriginDay = minimum.Day;

                cacheDateOrigin();
            }

            double min = DateTimeToAxisValue(minimum);
            double max = DateTimeToAxisValue(maximum);

            // Reversed arguments are swapped by SetRange, so a minimum later than the maximum
            // still gives an ordered range.
            this.SetRange(min, max);
        }
        /// <summary>
        /// Raises range change event.
        /// </summary>
        /// <param name="bCancelRendering"></param>
        internal void RaiseRangeHasChangedEvent(ref bool bCancelRendering)
        {
            // Nothing is raised unless O.CheckLicense(false) returns true, the triggered flag is
            // set (SetRange clears it during scrolling adjustment) and a handler is attached. The
            // event carries the values already stored, so handlers see the new range.
            if (O.CheckLicense(false) && m_bRangeChangedEventTriggered && m_eventOnRangeHasChanged != null)
            {
                // The stored range is captured so the code can tell afterwards whether a handler
                // changed it.
                double oldMin = m_dMinimum;
                double oldMax = m_dMaximum;

                var e = new RangeChangedEventArgs();
                e.Axis = this;
                e.CancelRendering = bCancelRendering;
                e.NewMax = m_dMaximum;
                e.NewMin = m_dMinimum;
                m_eventOnRangeHasChanged(this, e);
                // The handler's cancel choice is copied back to the caller. SetRange then skips
                // invalidation, and the property setters OR 32768 into their invalidation flags.
                bCancelRendering = e.CancelRendering;

                //Did user change values in event handler?
                if (oldMin != m_dMinimum ||
                    oldMax != m_dMaximum)
                {
                    // When a handler changed the range, the cached range and the cached range to
                    // draw are synced to the values it left behind.
                    m_dCachedMinimumToDraw = m_dCachedMinimum = m_dMinimum;
                    m_dCachedMaximumToDraw = m_dCachedMaximum = m_dMaximum;
                }

            }
        } // raiseRangeHasChanged

        /// <summary>
        /// Builds axis divisions for linear axis.
        /// </summary>
        internal double[] createAxisDiv(double minLimit, double maxLimit, float tickSpace)
        {
            // The magnitude and a base count come from recalculateDivSpace. For 0..10 over 200 px,
            // with 10 px per label slot and a major div of 2, the magnitude is 2 and the count is
            // 6. Adding 2 gives 8 slots: 0 to 14, which the trimming below cuts to 0, 2, 4, 6, 8,
            // 10.
            int maxDivCount = 1;
            double divisionMagnitude = recalculateDivSpace(minLimit, maxLimit, tickSpace, out maxDivCount);
            // The two extra slots leave room for the shifted start and for a division that lands
            // exactly on the maximum. Any slots past the maximum are trimmed below.
            maxDivCount += 2;

            if (maxDivCount < 1)
                return null;

            double startValue = 0;
            // The first division is placed on a multiple of the magnitude above minLimit. With
            // magnitude 2, minLimit 3 gives 4 and minLimit -3 gives -2.
            if (minLimit >= 0)
                startValue = minLimit + divisionMagnitude - (minLimit + divisionMagnitude) % divisionMagnitude;
            else
                startValue = minLimit + divisionMagnitude - (minLimit - divisionMagnitude) % divisionMagnitude - divisionMagnitude;
            // A minimum of exactly zero starts the divisions at zero.
            if (minLimit == 0)
                startValue = minLimit;

            double[] axisDivs = null;

            try
            {
                //calculate divisions
                axisDivs = new double[maxDivCount];

                //Copy values
                int visibleDivs = 0;
                // Each slot gets start + i * magnitude. Only values at or below maxLimit are
                // counted as visible.
                for (int i = 0; i < maxDivCount; i++)
                {
                    axisDivs[i] = startValue + i * divisionMagnitude;
                    if (axisDivs[i] <= maxLimit)
                        visibleDivs++;
                }

                //make sure there's at least one visible div
                if (visibleDivs < 2)
                {
                    // With fewer than two visible values, the result is two divisions from the
                    // start, and the second may lie beyond maxLimit. Callers therefore get at
                    // least two values unless the allocation failed.
                    axisDivs = new double[2];
                    axisDivs[0] = startValue;
                    axisDivs[1] = startValue + divisionMagnitude;
                }
                else if (maxDivCount != visibleDivs)
                {
                    // The array is cut down to the visible values, which always come first because
                    // the values grow with i.
                    Array.Resize<double>(ref axisDivs, visibleDivs);
                }
            }
            catch { }

            // If the allocation throws, the exception is swallowed and null is returned, the same
            // as for a count below one.
            return axisDivs;
        }

        /// <summary>
        /// Builds axis divisions for logarithmic axis.
        /// </summary>
        /// <returns></returns>
        internal double[] createLogAxisDiv()
        {
            // One slot is made per rounded decade of the log range, plus two. For 3..2000 with
            // base 10, the rounded logs are 0 and 3, giving 5 slots. A negative count, or one
            // above 1000, is capped at 1000.
            int iActualDivCount = (int)(Math.Round(CachedLogMaximum) - Math.Round(CachedLogMinimum)) + 2;

            if (iActualDivCount < 0 || iActualDivCount > 1000)
                iActualDivCount = 1000;

            double[] axisDivs = new double[iActualDivCount];

            //first division should exist on minimum
            double dDivStart = 1d;
            // Above 1, the start is the first power of the base at or above the minimum, counted
            // upward from the base itself: minimum 3 and minimum 10 both start at 10.
            if (m_dMinimum > 1.0)
            {
                dDivStart = m_dLogBase;
                double lastDivisionPos = dDivStart;
                while (dDivStart < m_dMinimum)
                {
                    dDivStart *= m_dLogBase;

                    //We're reached the double limit, it won't increment above.
                    if (dDivStart == lastDivisionPos)
                    {
                        dDivStart = lastDivisionPos;
                        break;
                    }
                    lastDivisionPos = dDivStart;
                }
            }
            else if (m_dMinimum < 1.0)
            {
                // Below 1, the start is the first power at or below the minimum: 0.05 starts at
                // 0.01. A minimum of exactly 1 starts at 1.
                dDivStart = m_dLogBase;
                double lastDivisionPos = dDivStart;
                while (dDivStart > m_dMinimum)
                {
                    dDivStart /= m_dLogBase;

                    //We're reached the double limit, it won't increment below.
                    if (dDivStart == lastDivisionPos)
                        break;
                    lastDivisionPos = dDivStart;
                }
            }

            //must fit in axis
            int trueCount = 0;
            double singleTick = dDivStart;
            // The powers are walked upward and those inside the range are kept. For 3..2000 the
            // powers 10, 100, 1000, 10000 and 100000 leave 10, 100 and 1000.
            for (int i = 0; i < iActualDivCount; i++)
            {
                if (dDivStart >= m_dMinimum && dDivStart <= m_dMaximum)
                {
                    axisDivs[trueCount++] = dDivStart;
                }
                dDivStart = dDivStart * m_dLogBase;
            }

            // When no power falls in the range, two neighbouring powers are returned instead:
            // 20..50 gives 100 and 1000, and 0.2..0.5 gives 0.01 and 0.1.
            if (trueCount == 0)
            {
                axisDivs = new double[2];
                if (m_dMinimum > 1)
                {
                    axisDivs[0] = singleTick;
                    axisDivs[1] = singleTick * m_dLogBase;
                }
                else if (m_dMinimum < 1)
                {
                    axisDivs[0] = singleTick / m_dLogBase;
                    axisDivs[1] = singleTick;
                }
            }
            else if (iActualDivCount != trueCount)
            {
                // The array is trimmed to the powers actually inside the range.
                Array.Resize<double>(ref axisDivs, trueCount);
            }

            return axisDivs;
        }

        /// <summary>
        /// Recalculates space between dividing lines automatically.
        /// </summary>
        /// <param name="minLimit">Axis minimum value.</param>
        /// <param name="maxLimit">Axis maximum value.</param>
        /// <param name="fAxisLength">Axis length in pixels.</param>
        /// <param name="iCacheMaxDivCount">Cached value of maximum available division count.</param>
        /// <returns></returns>
        internal double recalculateDivSpace(double minLimit, double maxLimit, float fAxisLength, out int iCacheMaxDivCount)
        {
            // The pixel length is divided by m_iDefaultMaxDivCount, which the LabelsFont setter
            // takes from a measured text height (AxisY uses its own routine). The result is how
            // many label slots fit: 200 px at the default 10 gives 20.
            int maximumOutput = (int)((double)fAxisLength / m_iDefaultMaxDivCount);

            int refMaxDivCount;
            // The number of divisions at the configured magnitude is capped at int.MaxValue before
            // the cast, so a huge range cannot overflow it.
            if ((maxLimit - minLimit) / m_dMajorDivMagnitude > int.MaxValue)
                refMaxDivCount = int.MaxValue;
            else
                refMaxDivCount = (int)((maxLimit - minLimit) / m_dMajorDivMagnitude);

            double recalculatedDivMagnitude;

            // With fewer than two label slots, one division spans the whole range.
            if (maximumOutput < 2)
            {
                recalculatedDivMagnitude = maxLimit - minLimit;
            }
            else if (maximumOutput >= refMaxDivCount)
            {
                // The configured magnitude is kept when all of its divisions fit into the
                // available slots.
                recalculatedDivMagnitude = m_dMajorDivMagnitude;
            }
            else
            {
                if (m_bDivisionReduction)
                {
                    // Division reduction grows the magnitude to the next multiple of the
                    // configured one. For 0..250 over 200 px with major div 5, there are 20 slots
                    // for 50 divisions; maybeDiv is 12.5, which becomes 12.5 - 2.5 + 5 = 15.
                    double maybeDiv = (maxLimit - minLimit) / maximumOutput;
                    //get nice division
                    recalculatedDivMagnitude = maybeDiv - maybeDiv % m_dMajorDivMagnitude + m_dMajorDivMagnitude;
                }
                else
                {
                    // Without reduction the configured magnitude stays unless there are more
                    // divisions than pixels. Then there is one division per pixel: 0..1000 with
                    // major div 1 over 400 px gives 2.5, and a warning is reported unless custom
                    // ticks are on.
                    recalculatedDivMagnitude = m_dMajorDivMagnitude;
                    maximumOutput = refMaxDivCount;
                    if (fAxisLength < maximumOutput)
                    {
                        maximumOutput = (int)fAxisLength;
                        recalculatedDivMagnitude = (maxLimit - minLimit) / (double)fAxisLength;
                        if (O != null && !m_bCustomTicksEnabled)
                            O.ReportMessage(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, "Called by createDivisions because labels do not fit for ", null, false, null);
                    }
                }
            }

            // The magnitude is made positive and at least m_cdDIT, so the modulo and division that
            // use it never see zero.
            recalculatedDivMagnitude = Math.Max(Math.Abs(recalculatedDivMagnitude), m_cdDIT);

            // The count is the smaller of the divisions at the configured magnitude and the label
            // slots.
            iCacheMaxDivCount = Math.Min(refMaxDivCount, maximumOutput);

            // A maximum that falls on a division, within the tolerance, gets one more slot for
            // itself: 0..10 with magnitude 2 goes from 5 to 6.
            if (maxLimit % recalculatedDivMagnitude < m_cdDIT)
            {
                iCacheMaxDivCount++;
            }
            return recalculatedDivMagnitude;
        }

        /// <summary>
        /// Calculates the logarithm of the value in the axis logarithmic base.
        /// </summary>
        /// <param name="dValue"></param>
        /// <returns></returns>
        internal double calculateAxisLogarithmicValue(double dValue)
        {
            // While the clamp flag is on, values below m_dZeroLogClamp are raised to it first. 0
            // with the default clamp and base 10 gives -50 instead of negative infinity.
            if ((dValue < m_dZeroLogClamp) && m_bUseLogZeroClamp)
            {
                dValue = m_dZeroLogClamp;
            }//if

            return Math.Log(dValue, m_dLogBase);
        } // calculateAxisLogarithmicValue

        /// <summary>
        /// Calculates label positions for auto-axis.
        /// </summary>
        /// <param name="dLength">Length used for the interval calculation.</param>
        /// <param name="dMinimum">Minimum value.</param>
        /// <param name="dMaximum">Maximum value.</param>
        /// <param name="valType">Labels format.</param>
        /// <returns></returns>
        internal double[] createAxisLabels(double dLength, double dMinimum, double dMaximum, out string valType)
        {
            // These defaults hold only if cacheLabelsFormatString leaves the ref values untouched,
            // which happens for value types it does not handle.
            double magnitudeInterval = 1d;
            valType = "g11";

            cacheLabelsFormatString(dLength, ref valType, ref magnitudeInterval);

            // A non-finite interval is replaced by double.MaxValue, so the count below stays
            // finite, usually at 2 for ordinary ranges.
            if (double.IsNaN(magnitudeInterval) || double.IsInfinity(magnitudeInterval))
                magnitudeInterval = double.MaxValue;

            // Full intervals in the range plus two spares. For 0..9.7 with interval 2 this is 4 +
            // 2 = 6.
            int countOfDivs = (int)((dMaximum - dMinimum) / magnitudeInterval) + 2;

            // A count below one comes from a NaN or oversized quotient in the int cast. The result
            // is then a single label at the minimum, with NaN mapped to 0 and infinities to the
            // double extremes.
            if (countOfDivs < 1)
            {
                valType = "g11";
                if (double.IsNaN(dMinimum))
                {
                    return new double[] { 0 };
                }
                else if (double.IsNegativeInfinity(dMinimum))
                {
                    return new double[] { double.MinValue };

                }
                else if (double.IsPositiveInfinity(dMinimum))
                {
                    return new double[] { double.MaxValue };

                }
                else
                {
                    return new double[] { dMinimum };
                }
            }

            double startValue = 0;

            // A zero minimum starts the labels exactly at zero.
            if (dMinimum == 0.0)
                startValue = 0;
            else
            {
                if (dMinimum > 0)
                {
                    // A positive minimum that is already a multiple of the interval is used as-is.
                    // Otherwise the start is the next multiple: interval 5 and minimum 3 give 5.
                    if (dMinimum % magnitudeInterval == 0)
                        startValue = dMinimum;
                    else
                        startValue = dMinimum + magnitudeInterval - (dMinimum + magnitudeInterval) % magnitudeInterval;
                }
                else
                {
                    // For a negative minimum, an interval wider than |minimum| starts the labels
                    // at 0. Otherwise the start is minimum - (minimum + interval) % interval:
                    // interval 2 gives -6 for -7 and -8 for -8.
                    if (magnitudeInterval > -dMinimum)
                        startValue = 0;
                    else
                        startValue = dMinimum - (dMinimum + magnitudeInterval) % magnitudeInterval;

                    if (startValue < dMinimum)
                        countOfDivs++;
                }
            }

            // An infinite minimum makes the modulo NaN. That case gets the same single-label
            // fallback as a bad count.
            if (double.IsNaN(startValue))
            {
                valType = "g11";
                if (double.IsNaN(dMinimum))
                {
                    return new double[] { 0 };
                }
                else if (double.IsNegativeInfinity(dMinimum))
                {
                    return new double[] { double.MinValue };

                }
                else if (double.IsPositiveInfinity(dMinimum))
                {
                    return new double[] { double.MaxValue };

                }
                else
                {
                    return new double[] { dMinimum };
                }
            }

            // Labels past the maximum plus tolerance are dropped from the end. For 0..9.7 with
            // interval 2, the six labels 0 to 10 lose 10 and leave 0, 2, 4, 6, 8.
            while (
                (0 <= countOfDivs)
                && (
                    dMaximum + m_cdDIT < startValue + ((countOfDivs - 1) * magnitudeInterval)
                ))
                countOfDivs--;

            // At least two labels are produced, even if the second one lies past the maximum.
            if (countOfDivs < 2)
                countOfDivs = 2;

            var labelPositions = new double[countOfDivs];
            for (int i = 0; i < countOfDivs; i++)
            {
                labelPositions[i] = startValue + i * magnitudeInterval;
            }

            return labelPositions;
        } // createAxisLabels

        /// <summary>
        /// Calculates labels format string and division interval by used values.
        /// </summary>
        /// <param name="dLength">Length of used values.</param>
        /// <param name="labelsFormat">Labels format string.</param>
        /// <param name="divInterval">Division interval.</param>
        internal void cacheLabelsFormatString(double dLength, ref string labelsFormat, ref double divInterval)
        {
            // Numbers and all map coordinate types share the decimal path, and Time and DateTime
            // use the second path. Any other value type leaves both ref values as the caller
            // passed them.
            if (m_valueType == AxisValueType.Number ||
                m_valueType == AxisValueType.MapCoordsDegrees ||
                m_valueType == AxisValueType.MapCoordsDegNESW ||
                m_valueType == AxisValueType.MapCoordsDegMinSecNESW ||
                m_valueType == AxisValueType.MapCoordsDegPadMinSecNESW
                )
            {
                // For a non-finite length, the stored minimum and maximum are made finite in place
                // (NaN becomes double.Epsilon), with no event. The method then returns format "0"
                // and interval double.Epsilon.
                if (double.IsNegativeInfinity(dLength) ||
                    double.IsPositiveInfinity(dLength) ||
                    double.IsNaN(dLength))
                {
                    if (double.IsNegativeInfinity(m_dMinimum))
                    {
                        m_dMinimum = double.MinValue;
                    }
                    else if (double.IsPositiveInfinity(m_dMinimum))
                    {
                        m_dMinimum = double.MaxValue;
                    }
                    else if (double.IsNaN(m_dMinimum))
                    {
                        m_dMinimum = double.Epsilon;
                    }

                    if (double.IsNegativeInfinity(m_dMaximum))
                    {
                        m_dMaximum = double.MinValue;
                    }
                    else if (double.IsPositiveInfinity(m_dMaximum))
                    {
                        m_dMaximum = double.MaxValue;
                    }
                    else if (double.IsNaN(m_dMaximum))
                    {
                        m_dMaximum = double.Epsilon;
                    }

                    labelsFormat = "0";
                    divInterval = double.Epsilon;

                    CachedLabelsFormatString = labelsFormat;
                    return;
                }

                // The search starts one decade below the rounded decade of the length: a length of
                // 3 rounds to decade 0 and starts at 0.1.
                int iPow = (int)Math.Round(Math.Log10(dLength));

                double divLength = Math.Pow(10, iPow - 1);
                double oraDivision = divLength;

                labelsFormat = "0";
                int j = 0;
                divInterval = dLength;
                // This loop picks the smallest 0.1, 0.2, 0.5 or 1 step of a power of ten that is
                // at least the length: 3 gives 5 and 0.03 gives 0.05. With AutoDivSpacing off the
                // loop is skipped and the interval equals the length.
                while (m_bAutoDivSpacing)
                {
                    divLength = Math.Pow(10, j) * oraDivision;
                    if (dLength <= divLength)
                    {
                        if (dLength <= divLength * 0.1)
                        {
                            divInterval = divLength * 0.1;
                            break;
                        }
                        else if (dLength <= divLength * 0.2)
                        {
                            divInterval = divLength * 0.2;
                            break;
                        }
                        else if (dLength <= divLength * 0.5)
                        {
                            divInterval = divLength * 0.5;
                            break;
                        }
                        else
                        {
                            divInterval = divLength * 1;
                            break;
                        }
                    }
                    j++;
                }

                // The decimal count is taken from |log10(interval)|. An exact power keeps its
                // exponent (0.01 gives 2), and any other value rounds up (0.05 gives 1.301, then
                // round(1.801) = 2).
                double tempPow = Math.Abs(Math.Log10(divInterval));
                if (Math.Round(tempPow) == tempPow)
                    iPow = (int)tempPow;
                else
                    iPow = (int)Math.Round(tempPow + 0.5);

                //Cap  complex symbols range labels
                double minvalus = Math.Log10(Math.Abs(m_dMinimum));
                double maxvalus = Math.Log10(Math.Abs(m_dMaximum));
                // For an interval exponent of 6 or more, or bounds of magnitude 1e6 or more, the
                // format switches to "g11". The first and last pairs of neighbouring labels are
                // then checked for identical text.
                if (iPow >= 6 || minvalus >= 6 || maxvalus >= 6)
                {
                    //Long distances are hard to fint to small areas
                    labelsFormat = "g11";
                    // minRound is the next multiple of the interval above the minimum, and
                    // maxRound lies a whole number of intervals beyond it. These are the label
                    // positions whose neighbours are compared.
                    double minRound = m_dMinimum + divInterval - (m_dMinimum + divInterval) % divInterval;
                    int iDivCount = (int)((m_dMaximum - m_dMinimum) / divInterval);
                    double maxRound = minRound + iDivCount * divInterval;

                    string sMin = minRound.ToString(labelsFormat);
                    string sMin2 = (minRound + divInterval).ToString(labelsFormat);
                    string sMax = maxRound.ToString(labelsFormat);
                    string sMax2 = (maxRound - divInterval).ToString(labelsFormat);

                    //Check for conflicts
                    if ((sMin == sMin2) || (sMax == sMax2))
                    {
                        // When "g11" prints neighbours alike, fixed-point formats built from "F"
                        // and "12" are tried until the first and last pairs print differently, and
                        // the loop returns from inside.
                        labelsFormat = "F";
                        for (int i = 0; i < 12; i++)
                        {
                            String sMinLater = minRound.ToString(labelsFormat + "12");
                            sMin2 = (minRound + divInterval).ToString(labelsFormat + "12");
                            sMax = maxRound.ToString(labelsFormat + "12");
                            sMax2 = (maxRound - divInterval).ToString(labelsFormat + "12");
                            if ((sMinLater != sMin2) && (sMax != sMax2))
                            {
                                if (minvalus < 0)
                                    labelsFormat += "0";
                                labelsFormat = labelsFormat + "12";
                                return;
                            }
                            labelsFormat = labelsFormat + "0";
                        }//for
                        labelsFormat = labelsFormat + "12";
                    }//if
                    CachedLabelsFormatString = labelsFormat;
                    return;
                }

                // Small lengths get a decimal format with iPow zeros: an interval of 0.05 gives
                // "0.00". Lengths above 1 keep "0".
                if (dLength <= 1 && 0 < iPow)
                {
                    //Overcome c# rounding problem
                    labelsFormat = labelsFormat + ".";
                    for (int i = 0; i < iPow; i++)
                    {
                        labelsFormat = labelsFormat + ("0");
                    }
                }
                CachedLabelsFormatString = labelsFormat;
                return;
            }
            else if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
            {
                // Time intervals step through fixed units, taking the first one above the length:
                // 45 seconds gives 60, and two hours gives five hours (18000). Lengths beyond a
                // year are used as-is.
                labelsFormat = "HH:mm:ss";

                if (dLength < 1e-7)
                    divInterval = 1e-7;
                else if (dLength < 1e-6)
                    divInterval = 1e-6;
                else if (dLength < 1e-5)
                    divInterval = 1e-5;
                else if (dLength < 1e-4)
                    divInterval = 1e-4;
                else if (dLength < 1e-3)
                    divInterval = 1e-3;
                else if (dLength < 1e-2)
                    divInterval = 1e-2;
                else if (dLength < 1e-1)
                    divInterval = 1e-1;
                else if (dLength < 1d)
                    divInterval = 1d;
                else if (dLength < 5d)
                {
                    divInterval = 5d;
                    labelsFormat = "HH:mm:ss";
                }
                else if (dLength < 10d)
                    divInterval = 10d;
                else if (dLength < 30d)
                    divInterval = 30d;
                else if (dLength < 1 * 60d)
                    divInterval = 1 * 60d;
                else if (dLength < 5 * 60d)
                    divInterval = 5 * 60d;
                else if (dLength < 10 * 60d)
                    divInterval = 10 * 60d;
                else if (dLength < 30 * 60d)
                    divInterval = 30 * 60d;
                else if (dLength < 60 * 60d)
                    divInterval = 60 * 60d;
                else if (dLength < 5 * 60 * 60d)
                    divInterval = 5 * 60 * 60d;
                else if (dLength < 10 * 60 * 60d)
                    divInterval = 10 * 60 * 60d;
                else if (dLength < 1 * 24 * 60 * 60d)
                    divInterval = 1 * 24 * 60 * 60d;
                else if (dLength < 2 * 24 * 60 * 60d)
                    divInterval = 2 * 24 * 60 * 60d;
                else if (dLength < 4 * 24 * 60 * 60d)
                    divInterval = 4 * 24 * 60 * 60d;
                else if (dLength < 7 * 24 * 60 * 60d)
                    divInterval = 7 * 24 * 60 * 60d;
                else if (dLength < 14 * 24 * 60 * 60d)
                    divInterval = 14 * 24 * 60 * 60d;
                else if (dLength < 30 * 24 * 60 * 60d)
                    divInterval = 30 * 24 * 60 * 60d;
                else if (dLength < 90 * 24 * 60 * 60d)
                    divInterval = 90 * 24 * 60 * 60d;
                else if (dLength < 180 * 24 * 60 * 60d)
                    divInterval = 180 * 24 * 60 * 60d;
                else if (dLength < 365 * 24 * 60 * 60d)
                    divInterval = 365 * 24 * 60 * 60d;
                else
                    divInterval = dLength;

                // The display format depends on the whole axis range, not on the interval. A 120
                // second range gives the culture's long time pattern.
                labelsFormat = GetDateTimeFormat(m_dMaximum - m_dMinimum);
                CachedLabelsFormatString = labelsFormat;
                // Sub-second intervals repeat the 1-2-5 rounding with strict comparisons and then
                // build a format from "G" and dots.
                if (divInterval < 1d)
                {
                    int iPow = (int)Math.Round(Math.Log10(Math.Abs(divInterval)));
                    double divLength = Math.Pow(10, iPow - 1);
                    bool isNegative = (iPow < 0);
                    if (isNegative)
                        iPow = -iPow;

                    double oraDivision = divLength;

                    int j = 0;
                    while (true)
                    {
                        // For a length of 0.03, the table gives 0.1, so iPow is -1 and the search
                        // starts at 0.01. The loop settles on 0.05, and iPow ends at 2 after the
                        // sign flip and the increment below.
                        divLength = Math.Pow(10, j) * oraDivision;
                        if (dLength < divLength)
                        {
                            if (dLength < divLength * 0.1)
                            {
                                divInterval = divLength * 0.1;
                                break;
                            }
                            else if (dLength < divLength * 0.2)
                            {
                                divInterval = divLength * 0.2;
                                break;
                            }
                            else if (dLength < divLength * 0.5)
                            {
                                divInterval = divLength * 0.5;
                                break;
                            }
                            else if (dLength < divLength * 1)
                            {
                                divInterval = divLength * 1;
                                break;
                            }
                            else
                                break;
                        }
                        j++;
                    }

                    labelsFormat = "G";

                    if (dLength < 1)
                        iPow += 1;

                    //Cap fraction to not allow complex symbols range labels
                    double minvalus = Math.Log10(Math.Abs(m_dMinimum));
                    double maxvalus = Math.Log10(Math.Abs(m_dMaximum));
                    // The same large-value check as on the numeric path, except that neighbouring
                    // labels are compared as formatted DateTime values.
                    if (iPow >= 6 || minvalus >= 6 || maxvalus >= 6)
                    {
                        //Long distances are hard to fint to small areas
                        labelsFormat += ".";
                        double minRound = m_dMinimum + divInterval - (m_dMinimum + divInterval) % divInterval;
                        int iDivCount = (int)((m_dMaximum - m_dMinimum) / divInterval);
                        double maxRound = minRound + iDivCount * divInterval;

                        string sMin = AxisValueToDateTime(minRound).ToString(labelsFormat);
                        string sMin2 = AxisValueToDateTime(minRound + divInterval).ToString(labelsFormat);
                        string sMax = AxisValueToDateTime(maxRound).ToString(labelsFormat);
                        string sMax2 = AxisValueToDateTime(maxRound - divInterval).ToString(labelsFormat);
                        //Check for conflicts
                        if ((sMin == sMin2) || (sMax == sMax2))
                        {
                            labelsFormat = "F";
                            // Up to six "F" based formats are tried, each with one more '.'. A
                            // conversion that throws removes the last character and returns that
                            // format.
                            for (int i = 0; i < 6; i++)
                            {
                                try
                                {
                                    String sMinLater = AxisValueToDateTime(minRound).ToString(labelsFormat);
                                    sMin2 = AxisValueToDateTime(minRound + divInterval).ToString(labelsFormat);
                                    sMax = AxisValueToDateTime(maxRound).ToString(labelsFormat);
                                    sMax2 = AxisValueToDateTime(maxRound - divInterval).ToString(labelsFormat);
                                    if ((sMinLater != sMin2) && (sMax != sMax2))
                                    {
                                        if (minvalus < 0)
                                            labelsFormat += ".";
                                        CachedLabelsFormatString = labelsFormat;
                                        return;
                                    }
                                }
                                catch
                                { //date out off range error....
                                    labelsFormat = labelsFormat.Substring(0, labelsFormat.Length - 1);
                                    CachedLabelsFormatString = labelsFormat;
                                    return;
                                }
                                labelsFormat += ".";
                            }//for
                        }//if
                        CachedLabelsFormatString = labelsFormat;
                        return;
                    }

                    // One '.' is appended per counted digit. The 0.03 example above ends with
                    // "G..".
                    if (isNegative || divInterval < 0.5)
                    {
                        for (int i = 0; i < iPow; i++)
                        {
                            labelsFormat += ".";
                        }
                    }
                    CachedLabelsFormatString = labelsFormat;
                }

            }
        }
        /// <summary>
        /// Returns the time format for the axis range when value type is time or date/time.
        /// </summary>
        /// <returns></returns>
        internal string CalculateAspectForOraDistAxis()
        {
            // Non-time axes get an empty string. Time and DateTime axes get the format that
            // GetDateTimeFormat picks for the current range.
            if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
                return GetDateTimeFormat(m_dMaximum - m_dMinimum);
            else
                return "";
        } // CalculateAspectForOraDistAxis

        /// <summary>
        /// Determines date/time format for given range.
        /// </summary>
        /// <param name="dSeconds">Range (sec).</param>
        /// <returns></returns>
        internal static string GetDateTimeFormat(double dSeconds)
        {
            // The thresholds run from largest to smallest and use the current culture's patterns.
            // Above 60 days the format is year and month; above 30 days, a short date; above one
            // day, short time and short date (the one-day and seven-day branches return the same);
            // above an hour, short time; above a minute, long time; above a second, "HH:mm:ss".
            System.Globalization.DateTimeFormatInfo dtfi = CultureInfo.CurrentCulture.DateTimeFormat;

            //Dates
            //60 days
            if (dSeconds > 60d * 24 * 60 * 60)
                return dtfi.YearMonthPattern;
            //30 days
            if (dSeconds > 2592000.0)
                return dtfi.ShortDatePattern;
            //7 days
            if (dSeconds > 604800.0)
                return string.Format("{0} {1}", dtfi.ShortTimePattern, dtfi.ShortDatePattern);
            //1 day
            if (dSeconds > 86400.0)
                return string.Format("{0} {1}", dtfi.ShortTimePattern, dtfi.ShortDatePattern);

            //Time
            if (dSeconds > 3600)
                return dtfi.ShortTimePattern;
            if (dSeconds > 60)
                return dtfi.LongTimePattern;
            if (dSeconds > 1)
                return "HH:mm:ss";

            //float secs
            if (dSeconds > 100e-3)
                return "HH:mm:ss.f";
            if (dSeconds > 10e-3)
                return "HH:mm:ss.ff";
            if (dSeconds > 1e-3)
                return "HH:mm:ss.fff";
            return "HH:mm:ss.ffff";
        } // GetDateTimeFormat

        /// <summary>
        /// Recalculates sorted custom ticks.
        /// </summary>
        internal void RecalculateCustomAxisTicks()
        {
            // The cache is rebuilt only when both lists exist. Each rebuild starts from an empty
            // cache, so the result reflects the current list contents.
            if (CachedCustomTicks != null && m_listCustomAxisTicks != null)
            {
                CachedCustomTicks.Clear();
                // Tick references are copied, not the tick objects, so the cache and the list
                // share the same instances.
                CachedCustomTicks.AddRange(m_listCustomAxisTicks ?? Enumerable.Empty<CustomAxisTick>());

                //sort
                Comparison<CustomAxisTick> comparison = (x, y) =>
                {
                    if (x.m_dValue < y.m_dValue)
                        return -1;
                    else if (x.m_dValue == y.m_dValue)
                        return 0;
                    else
                        return 1;
                };
                // Ticks are ordered by value. List.Sort is unstable, so among ticks with equal
                // values, the one that stays first is not fixed by list order.
                CachedCustomTicks.Sort(comparison);

                //scan duplictes
                for (int i = 1; i < CachedCustomTicks.Count; i++)
                {
                    // Stepping back after a removal re-checks the same index, so a run of three
                    // equal values shrinks to one. The values 3, 1, 3, 3 leave 1, 3.
                    if (CachedCustomTicks[i].m_dValue == CachedCustomTicks[i - 1].m_dValue)
                        CachedCustomTicks.RemoveAt(i--);
                }
            }
        } // recalculateLabels

        /// <summary>
        /// Formats axis value.
        /// </summary>
        /// <param name="valueAtAxis">Axis value.</param>
        /// <param name="formatStringTime">Time format string.</param>
        /// <param name="formatStringValue">Number formatting string.</param>
        /// <returns></returns>
        public string FormatAxisValue(double valueAtAxis, string formatStringTime, string formatStringValue)
        {
            //Check custom ticks
            if (m_bCustomTicksEnabled && !m_bAutoFormatLabels && m_listCustomAxisTicks != null)
            {
                // The custom text applies only when AutoFormatLabels is off. The match uses exact
                // equality against the unsorted list, so among duplicate values the first one
                // listed wins.
                foreach (var tick in m_listCustomAxisTicks ?? Enumerable.Empty<CustomAxisTick>())
                {
                    if (tick.m_dValue == valueAtAxis)
                    {
                        // An empty cached format marks a custom text label. GetLabelsFormat then
                        // returns "".
                        this.CachedLabelsFormatString = "";
                        return tick.m_strText;
                    }
                }
            }

            //recache format with log type auto format
            if (m_scaleType == ScaleType.Logarithmic)
            {
                // Base-10 exponential labels print the rounded exponent: 1000 gives "10^3". A
                // value of 0 is clamped first and gives "10^-50" with the default clamp.
                if (m_dLogBase == 10 && m_logLabelsType == LogLabelsType.Log10Exponential)
                {
                    int iValue = MathRoutines.RoundToInt(calculateAxisLogarithmicValue(valueAtAxis));
                    CachedLabelsFormatString = "10^";
                    return "10^" + iValue.ToString();
                }
                else if (m_dLogBase == Math.E && m_logLabelsType == LogLabelsType.LogE_MultiplesOfNeper)
                {
                    // Natural-log neper labels print the rounded exponent followed by N: e squared
                    // gives "2N".
                    int iValue = MathRoutines.RoundToInt(calculateAxisLogarithmicValue(valueAtAxis));
                    CachedLabelsFormatString = "N";
                    return iValue.ToString() + "N";
                }
            }

            // AxisY, AxisZ3D and AxisY3D are treated as the Y dimension, which gets N/S letters.
            // Every other axis is X and gets E/W.
            AxisDimension dimension = AxisDimension.X;
            if (this is AxisY)
                dimension = AxisDimension.Y;
            else if (this is AxisZ3D)
                dimension = AxisDimension.Y;
            else if (this is AxisY3D)
                dimension = AxisDimension.Y;

            string sValueAtAxis = "";

            //Value type
            if (m_valueType == AxisValueType.Time)
            {
                // Time and DateTime take the same path here, because TimeString itself adds the
                // origin for DateTime. Any exception from the format becomes an empty label.
                try
                {
                    CachedLabelsFormatString = formatStringTime;
                    sValueAtAxis = TimeString(valueAtAxis, formatStringTime);
                }
                catch
                {
                    sValueAtAxis = "";
                }
            }
            else if (m_valueType == AxisValueType.DateTime)
            {
                try
                {
                    CachedLabelsFormatString = formatStringTime;
                    sValueAtAxis = TimeString(valueAtAxis, formatStringTime);
                }
                catch
                {
                    sValueAtAxis = "";
                }
            }
            else if (m_valueType == AxisValueType.Number)
            {
                // Values inside ±m_cdDIT are printed as zero, so -1e-302 with "0.0" prints "0.0"
                // and not "-0.0".
                if (valueAtAxis < m_cdDIT && valueAtAxis > -m_cdDIT)
                {
                    valueAtAxis = 0.0; //< fix to avoid confusing "-0"
                }
                sValueAtAxis = valueAtAxis.ToString(formatStringValue);
                CachedLabelsFormatString = formatStringValue;
            }
            else
            {
                AxisValueType valueType = m_valueType;
                // Map coordinates are formatted by the static helper, and the cached format string
                // records the pattern for GetLabelsFormat.
                sValueAtAxis = axisValueToCoordinateString(valueAtAxis, formatStringValue, dimension, m_cdDIT, valueType);
                if (valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
                    this.CachedLabelsFormatString = "DDD°MM'SS''";
                else if (valueType == AxisValueType.MapCoordsDegMinSecNESW)
                    this.CachedLabelsFormatString = "DD°MM'SS''";
                else if (valueType == AxisValueType.MapCoordsDegrees)
                    this.CachedLabelsFormatString = formatStringValue + "°";
                else
                    this.CachedLabelsFormatString = formatStringValue;
            }
            return sValueAtAxis;
        } // formatAxisValue

        /// <summary>
        /// Converts axis value to coordinate string.
        /// </summary>
        /// <param name="valueAtAxis">Value at axis.</param>
        /// <param name="formatStringValue">Label rendering format string.</param>
        /// <param name="dimension">Axis dimension.</param>
        /// <param name="dDIT">Double inaccuracy tolerance.</param>
        /// <param name="valueType">Current value type.</param>
        internal static string axisValueToCoordinateString(double valueAtAxis, string formatStringValue, AxisDimension dimension, double dDIT, AxisValueType valueType)
        {
            //Number of degrees is valueAtAxis. Lets convert that into degree, minutes and seconds.
            double tempValueAtAxis = valueAtAxis;

            string sValueAtAxis = "";
            // Plain degrees print the value with the given format followed by "°", with tiny
            // values snapped to zero first.
            if (valueType == AxisValueType.MapCoordsDegrees)
            {
                if (tempValueAtAxis < dDIT && tempValueAtAxis > -dDIT)
                {
                    tempValueAtAxis = 0.0; //< fix to avoid confusing "-0"
                }
                sValueAtAxis = tempValueAtAxis.ToString(formatStringValue) + "°";
            }
            else if (valueType == AxisValueType.MapCoordsDegNESW)
            {
                if (tempValueAtAxis < dDIT && tempValueAtAxis > -dDIT)
                {
                    tempValueAtAxis = 0.0; //< fix to avoid confusing "-0"
                }
                // The sign moves into a letter and the magnitude is printed: -12.5 on X with "0.0"
                // gives "12.5W". Zero gets no letter at all.
                string letter = "";
                double signChange = 1;
                if (dimension == AxisDimension.Y)
                {
                    if (tempValueAtAxis > 0)
                    {
                        letter = "N";
                    }
                    else if (tempValueAtAxis < 0)
                    {
                        letter = "S";
                        signChange = -1;
                    }
                }
                else if (dimension == AxisDimension.X)
                {
                    if (tempValueAtAxis > 0)
                    {
                        letter = "E";
                    }
                    else if (tempValueAtAxis < 0)
                    {
                        letter = "W";
                        signChange = -1;
                    }
                }
                sValueAtAxis = (signChange * tempValueAtAxis).ToString(formatStringValue) + letter;
            }
            else if (valueType == AxisValueType.MapCoordsDegMinSecNESW
                || valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
            {
                // The degree-minute-second forms take the letter the same way, but this branch
                // does not snap tiny values to zero.
                string letter = "";
                double signChange = 1;
                if (dimension == AxisDimension.X)
                {
                    if (tempValueAtAxis > 0)
                    {
                        letter = "E";
                    }
                    else if (tempValueAtAxis < 0)
                    {
                        letter = "W";
                        signChange = -1;
                    }
                }
                else if (dimension == AxisDimension.Y)
                {
                    if (tempValueAtAxis > 0)
                    {
                        letter = "N";
                    }
                    else if (tempValueAtAxis < 0)
                    {
                        letter = "S";
                        signChange = -1;
                    }
                }

                // The magnitude is split with truncation, and seconds are rounded: 12.5 gives 12°,
                // 30 minutes and 0 seconds.
                double abs = tempValueAtAxis * signChange;
                int degrees = (int)abs;
                double mins = (abs - degrees) * 60;
                int minutes = (int)mins;
                int seconds = (int)(((mins - minutes) * 60) + 0.5);
                //Fix some rounding errors
                if (seconds == 60)
                {
                    // Rounding can carry upward: 10.99999 gives 59 minutes and 60 seconds, which
                    // becomes 60 minutes, and then 11°00'00''.
                    minutes += 1;
                    seconds = 0;
                }

                if (minutes == 60)
                {
                    degrees += 1;
                    minutes = 0;
                }

                if (valueType == AxisValueType.MapCoordsDegPadMinSecNESW)
                {
                    // The padded form always shows three degree digits, so 5 degrees prints as
                    // "005°".
                    sValueAtAxis = string.Format("{0:000}°{1:00}'{2:00}''" + letter, degrees, minutes, seconds);
                }
                else
                {
                    sValueAtAxis = string.Format("{0:00}°{1:00}'{2:00}''" + letter, degrees, minutes, seconds);
                }
            }
            return sValueAtAxis;
        }

        /// <summary>
        /// Sets minimum and maximum values for autoscale when only one of them moved or they are infinite.
        /// </summary>
        /// <param name="newMin"></param>
        /// <param name="newMax"></param>
        internal void adjustMinMaxForAutoScale(double newMin, double newMax)
        {
            // Both flags are computed from the stored bounds before infinite bounds are replaced.
            // bOnlyMinMoved is true when the stored minimum equals newMin and the maximum differs;
            // bOnlyMaxMoved is the mirror case. When exactly one bound differs, both fields take
            // the new values: 0..10 with new 0..20 becomes 0..20, while new 5..20 leaves finite
            // bounds as they are. Fields are written directly, with no clamp, event, invalidation
            // or log cache update.
            if (m_scaleType == ScaleType.Linear)
            {
                //Check if only Min or Max is changed, that is min or max is previous value, and the new value is other.
                bool bOnlyMinMoved = m_dMinimum == newMin && m_dMaximum != newMax;
                bool bOnlyMaxMoved = m_dMaximum == newMax && m_dMinimum != newMin;

                if (double.IsInfinity(m_dMinimum))
                {
                    m_dMinimum = newMin;
                }
                if (double.IsInfinity(m_dMaximum))
                {
                    m_dMaximum = newMax;
                }

                //Change only Min or only Max
                if (bOnlyMinMoved || bOnlyMaxMoved)
                {
                    m_dMinimum = newMin;
                    m_dMaximum = newMax;
                }
            }
            else
            {
                // Non-linear axes only replace infinite bounds.
                if (double.IsInfinity(m_dMinimum))
                {
                    m_dMinimum = newMin;
                }
                if (double.IsInfinity(m_dMaximum))
                {
                    m_dMaximum = newMax;
                }
            }
        }

        /// <summary>
        /// Raises event to format axis value label.
        /// </summary>
        /// <param name="dValue"></param>
        /// <returns></returns>
        internal string RaiseFormatValueLabelEvent(double dValue)
        {
            // For a multicast handler, the call returns the last handler's string. The cached
            // format is cleared so GetLabelsFormat reports none.
            if (m_eventOnFormatValueLabel != null)
            {
                var e = new FormatValueLabelEventArgs();
                e.Axis = this;
                e.Value = dValue;
                CachedLabelsFormatString = "";
                return m_eventOnFormatValueLabel(this, e);
            }
            // An empty string is returned when no handler is attached.
            return "";
        }

        /// <summary>
        /// Returns if event is attached.
        /// </summary>
        /// <returns></returns>
        internal bool isMethodAttached()
        {
            return m_eventOnFormatValueLabel != null;
        }

        /// <summary>
        /// Calculates any user friendly scale range.
        /// </summary>
        /// <returns></returns>
        public static double CalculateUserFriendlyScaleRange(double range, out string valueFormat, UserFriendlyScaleCalcCondition condition, ScaleMultipleFlags flags)
        {
            // A negative range is treated by its magnitude.
            if (range < 0)
                range = -range;
            if (range < 0) range = -range;
            // The decade exponent is truncated toward zero: 37 gives 1 and 0.03 gives -1.
            double dValAbs = Math.Log10(range);
            double dOraDivision = dValAbs / 10;

            int iPow = (int)dValAbs;
            // The search starts one decade below 10^iPow.
            double divLength = Math.Pow(10, iPow - 1);
            bool isNegative = (iPow < 0);
            if (isNegative)
                iPow = -iPow;
            valueFormat = "";

            int j = 0;
            double dOraScale = 0.5;
            double baseLength = divLength;
            // This picks the smallest 0.1, 0.2 or 0.5 step (the last two only when their flag is
            // set), or the 1 step, of a power of ten that exceeds the range. dOraScale keeps the
            // next smaller step as a fraction of divLength. A range of 37 with both flags gives
            // 50, with scale 0.2 of divLength 100.
            while (true)
            {
                divLength = Math.Pow(10, j) * baseLength;
                if (range < divLength)
                {
                    if (range < divLength * 0.1)
                    {
                        dOraDivision = divLength * 0.1;
                        dOraScale = 0.05;
                        break;
                    }
                    else if (range < divLength * 0.2 &&
                        ((flags & ScaleMultipleFlags.Allow2) == ScaleMultipleFlags.Allow2))
                    {
                        dOraDivision = divLength * 0.2;
                        dOraScale = 0.1;
                        break;
                    }
                    else if (range < divLength * 0.5 &&
                        ((flags & ScaleMultipleFlags.Allow5) == ScaleMultipleFlags.Allow5))
                    {
                        dOraDivision = divLength * 0.5;
                        dOraScale = 0.2;
                        break;
                    }
                    else if (range < divLength * 1)
                    {
                        dOraDivision = divLength * 1;
                        dOraScale = 0.5;
                        break;
                    }
                    else
                        break;
                }
                j++;
            }

            // Ranges below 1 get one more decimal digit. With 0.03, the iPow of 1 (after the sign
            // flip) becomes 2.
            if (range < 1)
                iPow += 1;

            // Small ranges get "." plus iPow zeros, such as ".00" for 0.03. Decade counts of 6 or
            // more fall back to "0.0".
            if (isNegative || range < 0.5)
            {
                if (iPow < 6)
                {
                    valueFormat += ".";
                    for (int i = 0; i < iPow; i++)
                    {
                        valueFormat += ("0");
                    }
                }
                else
                {
                    valueFormat = "0.0";
                }
            }
            else if (6 <= iPow)
            {
                valueFormat = "0.0";
            }

            // GreaterThan returns the rounded-up value: 50 for 37, 0.05 for 0.03.
            if (condition == UserFriendlyScaleCalcCondition.GreaterThan)
                return dOraDivision;

            //not allowed "cases" needs help decreasing aspect ratio
            if (dOraScale == 0.5 && ((flags & ScaleMultipleFlags.Allow5) != ScaleMultipleFlags.Allow5))
                dOraScale = 0.2;
            if (dOraScale == 0.2 && ((flags & ScaleMultipleFlags.Allow2) != ScaleMultipleFlags.Allow2))
                dOraScale = 0.1;
            if (dOraScale == 0.05 && ((flags & ScaleMultipleFlags.Allow5) != ScaleMultipleFlags.Allow5))
                dOraScale = 0.02;
            if (dOraScale == 0.02 && ((flags & ScaleMultipleFlags.Allow2) != ScaleMultipleFlags.Allow2))
                dOraScale = 0.01;

            // NearestSmaller returns the smaller step, 0.2 × 100 = 20 for a range of 37. A 0.5
            // step with divLength at most 1 gets one more decimal in the format.
            if (condition == UserFriendlyScaleCalcCondition.NearestSmaller)
            {
                if (dOraScale == 0.5 && divLength <= 1)
                {
                    if (valueFormat.Length == 1)
                        valueFormat += ".";
                    valueFormat += ("0");
                }
                return dOraScale * divLength;
            }
            else if (condition == UserFriendlyScaleCalcCondition.Nearest)
            {
                // Nearest compares the distances to both candidates. For 37 they are 37 - 20 = 17
                // and 50 - 37 = 13, so 50 is returned. For 23 they are 3 and 27, so 20 is
                // returned.
                double limitValue1 = range - dOraScale * divLength;
                double limitValue2 = dOraDivision - range;

                if (limitValue1 < limitValue2)
                {
                    if (dOraScale == 0.5 && divLength <= 1)
                    {
                        if (valueFormat.Length == 1)
                            valueFormat += ".";
                        valueFormat += ("0");
                    }
                    return dOraScale * divLength;
                }

                return dOraDivision;
            }
            // Any other condition value returns the rounded-up value.
            return dOraDivision;
        }

        /// <summary>
        /// Returns string that describes axis labels format string (Used in Grid).
        /// </summary>
        /// <returns></returns>
        public String GetLabelsFormat()
        {
            // This returns whatever format string the last formatting call cached. It is empty
            // after custom tick text or event-based formatting.
            return this.CachedLabelsFormatString;
        }

        internal int CalculateMaximumSizeOfCustomTick()
        {
            // Only visible ticks inside the current range count. The result is 0 when none qualify
            // or the list is null.
            int iLen = 0;
            //measure length of all custom ticks and choose the maximum
            if (m_listCustomAxisTicks != null)
            {
                foreach (var t in m_listCustomAxisTicks ?? Enumerable.Empty<CustomAxisTick>())
                {
                    if (t.m_bVisible && m_dMinimum <= t.m_dValue && t.m_dValue <= m_dMaximum && iLen < t.m_iLength)
                        iLen = t.m_iLength;
                }
            }

            return iLen;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Event to document when axis minimum or maximum changes (AxisBase.RangeChangedEventHandler).
        /// </summary>
        [Description("Range has changed (Minimum and/or Maximum value).")]
        public event RangeChangedEventHandler RangeChanged
        {
            // Lock-free add: the current delegate is read, combined and swapped in with
            // CompareExchange. The loop retries if another thread replaced the field in between,
            // so concurrent subscriptions do not overwrite each other.
            add
            {
                RangeChangedEventHandler prevHandler;
                RangeChangedEventHandler newHandler;
                do
                {
                    prevHandler = this.m_eventOnRangeHasChanged;
                    newHandler = (RangeChangedEventHandler)Delegate.Combine(prevHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.m_eventOnRangeHasChanged, newHandler, prevHandler) != prevHandler);
            }
            // Removal uses the same read, remove and compare-and-swap retry loop.
            remove
            {

                RangeChangedEventHandler prevHandler;
                RangeChangedEventHandler newHandler;
                do
                {
                    prevHandler = this.m_eventOnRangeHasChanged;
                    newHandler = (RangeChangedEventHandler)Delegate.Remove(prevHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.m_eventOnRangeHasChanged, newHandler, prevHandler) != prevHandler);
            }
        } // RangeChanged

        /// <summary>
        /// Event for labels formatting. Can be used to format ValueType.Time labels.
        /// </summary>
        [Description("Event to format axis tick value to custom string.")]
        public event FormatValueLabelEventHandler FormatValueLabel
        {
            // Same lock-free combine loop as RangeChanged, applied to the format handler.
            add
            {
                FormatValueLabelEventHandler prevHandler;
                FormatValueLabelEventHandler newHandler;
                do
                {
                    prevHandler = this.m_eventOnFormatValueLabel;
                    newHandler = (FormatValueLabelEventHandler)Delegate.Combine(prevHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.m_eventOnFormatValueLabel, newHandler, prevHandler) != prevHandler);
            }
            // Same compare-and-swap retry loop for removing a format handler.
            remove
            {

                FormatValueLabelEventHandler prevHandler;
                FormatValueLabelEventHandler newHandler;
                do
                {
                    prevHandler = this.m_eventOnFormatValueLabel;
                    newHandler = (FormatValueLabelEventHandler)Delegate.Remove(prevHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.m_eventOnFormatValueLabel, newHandler, prevHandler) != prevHandler);
            }
        }

        /// <summary>
        /// Use DivisionReduction feature or use labels bounding box as maximum division count.
        /// </summary>
        [DefaultValue(true)]
        [Description("Division reduction. Reduce divisions when Automatic division spacing is not set, and divisions get too close to each other.")]
        public bool DivisionReduction
        {
            get
            {
                return m_bDivisionReduction;
            }
            set
            {
                // This flag is read by recalculateDivSpace only when the configured divisions do
                // not fit the available label slots.
                m_bDivisionReduction = value;
                InvalidateComponentBoundsDown(this, this, 0, "bDivisionReduction");
            }
        }

        /// <summary>
        /// Custom axis ticks.
        /// </summary>
        [Description("Custom axis ticks.")]
        public List<CustomAxisTick> CustomTicks
        {
            get { return m_listCustomAxisTicks; }
            set
            {
                // The list itself is stored. Each non-null tick gets this axis as parent now, and
                // ticks added to the list later are re-parented when SetParentPropertyMap sees the
                // list count change.
                m_listCustomAxisTicks = value;
                CachedScaleCoefficient = 0f;

                if (m_listCustomAxisTicks != null)
                {
                    foreach (CustomAxisTick cat in m_listCustomAxisTicks)
                    {
                        if (cat != null)
                            cat.SetParentPropertyMap(this);
                    }
                }
                InvalidateComponentBoundsDown(this, this, 0, "listCustomTicks");
            }
        }

        /// <summary>
        /// Use custom ticks (specified in CustomTicks vector).
        /// </summary>
        [DefaultValue(false)]
        [Description("Custom ticks on/off. Uses the ticks defined in CustomTicks property.")]
        public bool CustomTicksEnabled
        {
            get { return m_bCustomTicksEnabled; }
            set
            {
                // Turning this on makes InvalidateCachedReferences rebuild the sorted cache, and
                // lets FormatAxisValue use tick text when AutoFormatLabels is off.
                m_bCustomTicksEnabled = value;
                InvalidateComponentBoundsDown(this, this, 0, "customTicksEnabled");
            }
        } // property customTicksEnabled

        /// <summary>
        /// Range in string format.
        /// </summary>
        [DefaultValue("2011-01-01T00:00:00.0000000-00:00;2011-01-01T00:00:10.0000000-00:00")]
        [Description("Range in string format.")]
        public string DateTimeRange
        {
            get
            {
                // The text is two round-trip dates separated by ';'. Setting it parses that shape
                // and applies it through SetRange.
                return getDateTimeRange();

            }
            set
            {
                setDateTimeRange(value);
            }
        }

        /// <summary>
        /// Minimum axis value which represents a date/time
        /// </summary>
        [Description("Minimum axis value.")]
        [DefaultValue(typeof(DateTime), "2011-01-01T00:00:00.0000000")]
        public DateTime MinimumDateTime
        {
            get
            {
                return this.AxisValueToDateTime(m_dMinimum);
            }
            set
            {
                // A minimum earlier than the origin moves the origin to its date first, so the
                // converted value stays at or above zero.
                DateTime dtOrigin = new DateTime(m_iDateOriginYears, m_iDateOriginMonths, m_iDateOriginDay);
                if (value < dtOrigin)
                {
                    this.m_iDateOriginYears = value.Year;
                    this.m_iDateOriginMonths = value.Month;
                    this.m_iDateOriginDay = value.Day;

                    cacheDateOrigin();
                }
                // The value goes through the Minimum setter, which clamps it below the maximum and
                // raises RangeChanged.
                SetMinimum(this.DateTimeToAxisValue(value));
            }
        }
        /// <summary>
        /// Maximum as DateTime
        /// </summary>
        [Description("Maximum axis value.")]
        [DefaultValue(typeof(DateTime), "2011-01-01T00:00:10.0000000")]
        public DateTime MaximumDateTime
        {
            get
            {
                return this.AxisValueToDateTime(m_dMaximum);
            }
            set
            {
                // The origin is not moved here. A maximum before the origin gives a negative axis
                // value, which the Maximum setter then clamps to just above the minimum.
                SetMaximum(this.DateTimeToAxisValue(value));
            }
        }

        /// <summary>
        /// Axis minimum value.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Minimum axis value.")]
        public double Minimum
        {
            get
            {
                return m_dMinimum;
            }
            set
            {
                // NaN becomes 0, and infinities become the finite double extremes, before the
                // value is compared with the maximum.
                CachedScaleCoefficient = 0f;

                //handle infinite
                if (double.IsNegativeInfinity(value))
                {
                    value = double.MinValue;
                }
                else if (double.IsPositiveInfinity(value))
                {
                    value = double.MaxValue;
                }
                else if (double.IsNaN(value))
                {
                    value = 0;
                }

                // The minimum is kept cdMinRange below the maximum. Minimum = 12 with maximum 10
                // gives 10 - 1e-300, which equals 10 as a double, so the equal-bounds extension
                // below lowers it to 10 - 1e-11.
                if (value <= m_dMaximum - cdMinRange)
                    m_dMinimum = value;
                else
                    m_dMinimum = m_dMaximum - cdMinRange;



                if (double.IsNegativeInfinity(m_dMinimum))
                {
                    m_dMinimum = double.MinValue;
                }
                if (double.IsPositiveInfinity(m_dMinimum))
                {
                    m_dMinimum = double.MaxValue;
                }
                // An overflowing width halves both bounds, the same as in SetRange.
                if (double.IsInfinity(m_dMaximum - m_dMinimum))
                {
                    m_dMinimum /= 2;
                    m_dMaximum /= 2;
                }

                // On a log axis the minimum is raised to the zero clamp before its logarithm is
                // cached.
                if (m_scaleType == ScaleType.Logarithmic)
                {
                    if (m_dMinimum <= m_dZeroLogClamp)
                        m_dMinimum = m_dZeroLogClamp;

                    if (m_dMinimum == m_dMaximum)
                        ExtendAxisValues(ref m_dMinimum, ref m_dMaximum, false);

                    //Calculate new limit values.
                    CachedLogMinimum = calculateAxisLogarithmicValue(m_dMinimum);
                }
                else
                {
                    // With equal bounds, ExtendAxisValues lowers the minimum by the smallest
                    // power-of-ten step that separates the two doubles.
                    if (m_dMinimum == m_dMaximum)
                        ExtendAxisValues(ref m_dMinimum, ref m_dMaximum, false);
                }
                //Keep division count?
                if (m_bKeepDivCount)
                    m_dMajorDivMagnitude = (m_dMaximum - m_dMinimum) / m_iGridDivCount;
                else
                    m_iGridDivCount = (int)((m_dMaximum - m_dMinimum) / m_dMajorDivMagnitude);

                // Just above, with KeepDivCountOnRangeChange on, the count stayed fixed and the
                // magnitude followed the range (width 20 with 5 divisions gives 4). With it off,
                // the count was re-derived by truncation (width 23 with magnitude 5 gives 4).
                m_dCachedMinimum = m_dMinimum;

                bool bCancel = false;
                // RangeChanged is raised even when the value equals the old minimum, but only when
                // O.CheckLicense(false) returns true.
                if (O.CheckLicense(false))
                    RaiseRangeHasChangedEvent(ref bCancel);

                uint code = 0;
                // A cancelled event ORs 32768 into the invalidation flags instead of skipping the
                // invalidation.
                if (bCancel)
                    code |= 32768;

                // The flags depend on the axis type. For AxisX, the scroll is recalculated only
                // when the requested value ended above the stored minimum, that is, when the clamp
                // or the halving lowered it.
                if (this is AxisX)
                {
                    code |= 128;
                    code |= 131072;

                    this.InvalidateComponentBoundsDown(this, this, code, "AxisXMinimumValue");
                    //Scrolling on?
                    if (value > m_dMinimum)
                    {
                        ((AxisX)this).ReCalculateScroll();
                    }
                }
                else if (this is AxisY)
                {
                    code |= 128;
                    code |= 131072;

                    this.InvalidateComponentBoundsDown(this, this, code, "AxisYMinimumValue");
                }
                else if (this is Axis3DBase)
                {
                    code |= 2048;
                    code |= 131072;

                    this.InvalidateComponentBoundsDown(this, this, code, "Axis3DBaseMinimumValue");
                }
            }
        } // minimum

        /// <summary>
        /// Axis maximum value
        /// </summary>
        [DefaultValue(typeof(double), "10")]
        [Description("Maximum axis value.")]
        public double Maximum
        {
            get
            {
                return m_dMaximum;
            }
            set
            {
                CachedScaleCoefficient = 0f;
                // changed compares the raw argument before cleanup, so assigning positive infinity
                // while double.MaxValue is stored counts as a change.
                bool changed = m_dMaximum != value;
                //handle infinite
                if (double.IsNegativeInfinity(value))
                {
                    value = double.MinValue;
                }
                else if (double.IsPositiveInfinity(value))
                {
                    value = double.MaxValue;
                }
                else if (double.IsNaN(value))
                {
                    value = 0;
                }

                // The maximum is kept cdMinRange above the minimum. Maximum = 3 with minimum 5
                // gives 5 + 1e-300, which equals 5, so the extension below raises it to 5 + 5e-12.
                if (value >= m_dMinimum + cdMinRange)
                    m_dMaximum = value;
                else
                    m_dMaximum = m_dMinimum + cdMinRange;

                if (double.IsNegativeInfinity(m_dMaximum))
                {
                    m_dMaximum = double.MinValue;
                }
                if (double.IsPositiveInfinity(m_dMaximum))
                {
                    m_dMaximum = double.MaxValue;
                }
                if (double.IsInfinity(m_dMaximum - m_dMinimum))
                {
                    m_dMinimum /= 2;
                    m_dMaximum /= 2;
                }

                if (m_scaleType == ScaleType.Logarithmic)
                {
                    // On a log axis the maximum is kept just above the zero clamp, so its
                    // logarithm stays finite and above the clamp's.
                    if (m_dMaximum < m_dZeroLogClamp + cdMinRange)
                        m_dMaximum = m_dZeroLogClamp + cdMinRange; //< avoid crash

                    if (m_dMinimum == m_dMaximum)
                        ExtendAxisValues(ref m_dMinimum, ref m_dMaximum, true);

                    //Calculate new limit values.
                    CachedLogMaximum = calculateAxisLogarithmicValue(m_dMaximum);
                }
                else
                {
                    if (m_dMinimum == m_dMaximum)
                        ExtendAxisValues(ref m_dMinimum, ref m_dMaximum, true);
                }
                //Keep division count?
                if (m_bKeepDivCount)
                    m_dMajorDivMagnitude = (m_dMaximum - m_dMinimum) / m_iGridDivCount;
                else
                    m_iGridDivCount = (int)((m_dMaximum - m_dMinimum) / m_dMajorDivMagnitude);

                // The event below is raised even for an unchanged value, but the invalidation
                // after it is skipped in that case.
                m_dCachedMaximum = m_dMaximum;

                bool bCancel = false;
                if (O.CheckLicense(false))
                    RaiseRangeHasChangedEvent(ref bCancel);

                uint code = 0;
                if (bCancel)
                    code |= 32768;

                if (!changed)
                    return;

                if (this is AxisX)
                {
                    code |= 128;
                    code |= 131072;

                    // AxisX also recalculates its scroll whenever the requested value lies above
                    // the stored minimum.
                    this.InvalidateComponentBoundsDown(this, this, code, "AxisXMaximumValue");
                    //Scrolling on?
                    if (value > m_dMinimum)
                    {
                        ((AxisX)this).ReCalculateScroll();
                    }
                }
                else if (this is AxisY)
                {
                    code |= 128;
                    code |= 131072;

                    this.InvalidateComponentBoundsDown(this, this, code, "AxisYMaximumValue");
                }
                else if (this is Axis3DBase)
                {
                    code |= 2048;
                    code |= 131072;

                    this.InvalidateComponentBoundsDown(this, this, code, "Axis3DBaseMaximumValue");
                }
            }
        } // maximum

        /// <summary>
        /// Values below this limit will get this limit value when logarithmic presentation is used. This is needed to handle 0 and values below that.
        /// </summary>
        [DefaultValue(typeof(double), "1E-50")]
        [Description("Values below this limit will get this limit value when logarithmic presentation is used. This is needed to handle 0 and values below that.")]
        public double LogZeroClamp
        {
            get
            {
                return m_dZeroLogClamp;
            }
            set
            {
                // Zero and negative clamps are rejected and the old value is kept, with a message
                // when O.CheckLicense(false) returns true. An accepted clamp does not re-clamp the
                // stored minimum or recompute CachedLogMinimum here.
                if (value <= 0)
                {
                    if (O.CheckLicense(false))
                        O.ReportMessage(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, "Parameter 'dZeroLogClamp' needs to be over 0. In ", "", false, null);
                }
                else
                    m_dZeroLogClamp = value;
            }
        }

        /// <summary>
        /// Scale type of this axis.
        /// </summary>
        [Description("Axis scale type.")]
        [DefaultValue(typeof(ScaleType), "Linear")]
        public ScaleType ScaleType
        {
            get
            {
                return m_scaleType;
            }
            set
            {
                CachedScaleCoefficient = 0f;

                // An X axis with any scroll mode, or in stacked mode, throws before the scale type
                // is changed, so the field keeps its old value.
                if (this is AxisX)
                {
                    if (((AxisX)this).m_enumScrollMode != XAxisScrollMode.None && value == ScaleType.Logarithmic)
                        throw new Exception("Not yet supported scrolling for logarithmic axis or history charts.");

                    if (value != ScaleType.Linear && ((AxisX)this).GetStackedMode())
                        throw new Exception("Not yet supported logaritmic scale for stacked column charts.");
                }
                m_scaleType = value;

                if (m_scaleType == ScaleType.Logarithmic)
                {
                    // Switching to log turns the view's aspect ratio off. Each link of the chain
                    // is checked for null first.
                    if (O != null && O.m_viewXY != null && O.m_viewXY.m_zoomPanOptions != null && O.m_viewXY.m_zoomPanOptions.m_aspectRatio != null)
                        O.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio = ViewAspectRatio.Off;

                    //check min max
                    if (m_dMinimum <= m_dZeroLogClamp)
                    {
                        // Only the minimum is raised to the clamp. Both cached log limits are then
                        // recomputed from the stored bounds.
                        m_dMinimum = m_dZeroLogClamp;
                    }

                    //Calculate new limit values
                    CachedLogMinimum = calculateAxisLogarithmicValue(m_dMinimum);
                    CachedLogMaximum = calculateAxisLogarithmicValue(m_dMaximum);
                }

                if (this is AxisX)
                    this.InvalidateComponentBoundsDown(this, this,
                        131200,
                        "AxisXScaleType");
                else if (this is AxisY)
                    this.InvalidateComponentBoundsDown(this, this,
                        131200,
                        "AxisYScaleType");
                else if (this is Axis3DBase)
                    this.InvalidateComponentBoundsDown(this, this,
                        133120,
                        "Axis3DBaseScaleType");
            }
        }

        /// <summary>
        /// Logarithmic base. Applies only when ScaleType is set to Logarithmic.
        /// </summary>
        [Description("Logarithmic base. Applies only when ScaleType is set to Logarithmic.")]
        [DefaultValue(typeof(double), "10")]
        public double LogBase
        {
            get
            {
                return m_dLogBase;
            }
            set
            {
                // A base of 1 or less is stored as 1.1, since a base of 1 has no logarithm.
                // LogBase = 0.5 therefore stores 1.1.
                if (value <= 1)
                {
                    value = 1.1;
                }

                m_dLogBase = value;
                // Cached log limits are recomputed only on a log axis. A linear axis computes them
                // when it switches to Logarithmic.
                CachedScaleCoefficient = 0f;

                //Recalculate if log.
                if (m_scaleType == ScaleType.Logarithmic)
                {
                    CachedLogMaximum = calculateAxisLogarithmicValue(m_dMaximum);
                    CachedLogMinimum = calculateAxisLogarithmicValue(m_dMinimum);
                }

                if (this is AxisX)
                    this.InvalidateComponentBoundsDown(this, this, 131200, "AxisXLogBase");
                else if (this is AxisY)
                    this.InvalidateComponentBoundsDown(this, this, 131200, "AxisYLogBase");
                else if (this is Axis3DBase)
                    this.InvalidateComponentBoundsDown(this, this, 133120, "Axis3DBaseLogBase");
            }
        }

        /// <summary>
        /// Axis visibility.
        /// </summary>
        [DefaultValue(true)]
        [Description("Defines if axis is visible or not.")]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                // The value 2 passed here is the same flag value that tick style changes add.
                InvalidateComponentBoundsDown(this, this, 2, "Visible");
            }
        }

        /// <summary>
        /// Automatic division spacing.
        /// </summary>
        [Description("Automatic division spacing.")]
        [DefaultValue(true)]
        public bool AutoDivSpacing
        {
            get
            {
                return m_bAutoDivSpacing;
            }
            set
            {
                // recalculateDivSpace does not read this flag. cacheLabelsFormatString does: with
                // it off, the interval equals the length passed in.
                m_bAutoDivSpacing = value;
                this.InvalidateComponentBoundsDown(this, this, 0, "AutoDivSpacing");

            }
        }

        /// <summary>
        /// Labels gap in percents.
        /// </summary>
        [Description("Labels gap in percents of their height when AutoDivSpacing is enabled.")]
        [DefaultValue(typeof(double), "50")]
        public double AutoDivSeparationPercent
        {
            get
            {
                return m_dAutoDivSpacePercent;
            }
            set
            {
                // The percentage is only stored here, and the scale cache is reset so that it is
                // read on the next recalculation.
                m_dAutoDivSpacePercent = value;
                this.CachedScaleCoefficient = 0f;
                this.InvalidateComponentBoundsDown(this, this, 0, "DivSpacePercent");

            }
        }

        /// <summary>
        /// Automatic labels formatting.
        /// </summary>
        [DefaultValue(true)]
        [Description("Automatically determines number of decimals or time format.")]
        public bool AutoFormatLabels
        {
            get
            {
                return m_bAutoFormatLabels;
            }
            set
            {
                // Turning this off lets FormatAxisValue return custom tick text while custom ticks
                // are enabled.
                m_bAutoFormatLabels = value;
                CachedScaleCoefficient = 0f;
                this.InvalidateComponentBoundsDown(this, this, 0, "autoFormatLabels");
            }
        }

        /// <summary>
        /// Axis color.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Description("Axis line color.")]
        public Color AxisColor
        {
            get
            {
                return m_axisColor;
            }
            set
            {
                m_axisColor = value;
                InvalidateComponentBoundsDown(this, this, 0, "axisColor");
            }
        }

        /// <summary>
        /// Axis line thickness.
        /// </summary>
        [DefaultValue(typeof(double), "3")]
        [Description("Thickness of the axis line.")]
        public double AxisThickness
        {
            get
            {
                return m_dAxisThickness;
            }
            set
            {
                // A negative thickness is stored as 0.
                if (value < 0.0)
                    value = 0.0;
                m_dAxisThickness = value;
                InvalidateComponentBoundsDown(this, this, 2, "AxisThickness");
            }
        }

        /// <summary>
        /// Labels visibility.
        /// </summary>
        [DefaultValue(true)]
        [Description("Defines if labels are visible or not.")]
        public bool LabelsVisible
        {
            get
            {
                return m_bLabelsVisible;
            }
            set
            {
                m_bLabelsVisible = value;
                InvalidateComponentBoundsDown(this, this, 0, "labelsVisible");
            }
        }

        /// <summary>
        /// Major div tick style.
        /// </summary>
        [Description("Major division ticks style.")]
        public AxisTickStyle MajorDivTickStyle
        {
            get
            {
                return m_majorTickStyle;
            }
            set
            {
                // The style is re-parented before the invalidation, so its own later changes reach
                // this axis.
                setMajorTickStyle(value);
                InvalidateComponentBoundsDown(this, this, 2, "majorTickStyle");
            }
        }

        /// <summary>
        /// Minor div tick style.
        /// </summary>
        [Description("Minor division ticks style.")]
        public AxisTickStyle MinorDivTickStyle
        {
            get
            {
                return m_minorTickStyle;
            }
            set
            {
                setMinorTickStyle(value);
                InvalidateComponentBoundsDown(this, this, 0, "minorTickStyle");
            }
        }

        /// <summary>
        /// Major div magnitude.
        /// </summary>
        [Description("Major tick interval (units / division).")]
        [DefaultValue(typeof(double), "1")]
        public double MajorDiv
        {
            get
            {
                return m_dMajorDivMagnitude;
            }
            set
            {
                // A zero or negative magnitude is stored as 0.0001.
                if (value <= 0)
                    value = 0.0001;
                double div = m_dMajorDivMagnitude;
                m_dMajorDivMagnitude = value;

                CachedScaleCoefficient = 0f;

                //Keep division count?
                if (m_bKeepDivCount)
                {
                    // With the division count kept, both bounds scale by new/old magnitude. Range
                    // 0..10 with magnitude 2 and count 5, set to 4, becomes 0..20. SetMinimum then
                    // recomputes the magnitude as 20 / 5 = 4 and raises the events.
                    m_dMaximum = m_dMajorDivMagnitude / div * m_dMaximum;
                    SetMinimum(m_dMajorDivMagnitude / div * m_dMinimum);
                }
                else
                {
                    // Otherwise the count follows the new magnitude by truncation: 0..10 with
                    // magnitude 3 gives 3.
                    m_iGridDivCount = (int)((m_dMaximum - m_dMinimum) / m_dMajorDivMagnitude);
                    this.InvalidateComponentBoundsDown(this, this, 0, "major_div");
                }



            }
        }

        /// <summary>
        /// Major div count.
        /// </summary>
        [Description("Major division count.")]
        [DefaultValue(5)]
        public int MajorDivCount
        {
            get
            {
                return m_iGridDivCount;
            }
            set
            {
                // Counts of zero or less are ignored. Otherwise the magnitude becomes the range
                // divided by the count: 0..10 with 4 divisions gives 2.5.
                if (value > 0)
                {
                    CachedScaleCoefficient = 0f;
                    m_iGridDivCount = value;
                    m_dMajorDivMagnitude = (m_dMaximum - m_dMinimum) / value;
                    this.InvalidateComponentBoundsDown(this, this, 0, "");

                }
            }
        }

        /// <summary>
        /// Minor div count.
        /// </summary>
        [Description("Minor division count.")]
        [DefaultValue(5)]
        public int MinorDivCount
        {
            get
            {
                return m_iMinorDivCount;
            }
            set
            {
                // Counts of zero or less are ignored and leave the old value.
                if (value > 0)
                {
                    m_iMinorDivCount = value;
                    this.InvalidateComponentBoundsDown(this, this, 0, "MinorDivCount");
                }
            }
        }
        /// <summary>
        /// Value (division) type.
        /// </summary>
        [Description("Value type: time, numeric or coordinates.")]
        [DefaultValue(typeof(AxisValueType), "Number")]
        public AxisValueType ValueType
        {
            get { return m_valueType; }
            set
            {
                // The value type selects both the branch in cacheLabelsFormatString and the
                // formatting path in FormatAxisValue.
                m_valueType = value;
                CachedScaleCoefficient = 0f;
                this.InvalidateComponentBoundsDown(this, this, 0, "Value_Type");
            }
        }

        /// <summary>
        /// Labels number format.
        /// </summary>
        [Description("Labels number format when ValueType is Number.")]
        [DefaultValue(typeof(string), "0.0")]
        public string LabelsNumberFormat
        {
            get
            {
                return m_strLabelsNumberFormat;
            }
            set
            {
                // The stored format is not what FormatAxisValue applies directly; it applies the
                // format string its caller passes in.
                m_strLabelsNumberFormat = value;
                CachedScaleCoefficient = 0f;
                this.InvalidateComponentBoundsDown(this, this, 0, "LabelsNumberFormat");
            }
        }

        /// <summary>
        /// Labels time format.
        /// </summary>
        [Description("Labels number format when ValueType is Time.")]
        [DefaultValue(typeof(string), "HH:mm:ss")]
        public string LabelsTimeFormat
        {
            get
            {
                return m_strLabelsTimeFormat;
            }
            set
            {
                // As with LabelsNumberFormat, the time format to apply is passed in by the caller
                // of FormatAxisValue.
                m_strLabelsTimeFormat = value;
                CachedScaleCoefficient = 0f;
                this.InvalidateComponentBoundsDown(this, this, 0, "LabelsTimeFormat");
            }
        }

        /// <summary>
        /// Origin day during time format display. Makes time formatting more presice.
        /// </summary>
        [Description("Date origin day. Keep this as close as possible to your actual first date.")]
        [DefaultValue(1)]
        public int DateOriginDay
        {
            get
            {
                return m_iDateOriginDay;
            }
            set
            {
                // Only the range 1..31 is enforced. The day must also exist in the origin month
                // and year, because cacheDateOrigin builds a DateTime from the three fields.
                if (value < 1)
                    value = 1;
                if (value > 31)
                    value = 31;
                m_iDateOriginDay = value;
                cacheDateOrigin();
                this.InvalidateComponentBoundsDown(this, this, 0, "DateOriginDay");
            }
        }

        /// <summary>
        /// Origin month during time format display. Makes time formatting more presice.
        /// </summary>
        [DefaultValue(1)]
        [Description("Date origin month. Keep this as close as possible to your actual first date.")]
        public int DateOriginMonth
        {
            get
            {

                return m_iDateOriginMonths;
            }
            set
            {

                // Months are clamped to 1..12, and the day must still be valid for the new month.
                if (value < 1)
                    value = 1;
                if (value > 12)
                    value = 12;
                m_iDateOriginMonths = value;
                cacheDateOrigin();
                this.InvalidateComponentBoundsDown(this, this, 0, "DateOriginDay");

            }
        }

        /// <summary>
        /// Origin year during time format display. Makes time formatting more presice.
        /// </summary>
        [Description("Date origin year. Keep this as close as possible to your actual first date.")]
        [DefaultValue(2010)]
        public int DateOriginYear
        {
            get
            {
                return m_iDateOriginYears;
            }
            set
            {
                // Years below 1 are stored as 1, the first year DateTime supports.
                if (value < 1)
                    value = 1;
                m_iDateOriginYears = value;
                cacheDateOrigin();
                this.InvalidateComponentBoundsDown(this, this, 0, "DateOriginDay");
            }
        }

        /// <summary>
        /// Keep count of division on axis minimum or maximum change.
        /// </summary>
        [Description("Keeps division count instead of division magnitude, when axis min or max is changed.")]
        [DefaultValue(true)]
        public bool KeepDivCountOnRangeChange
        {
            get
            {
                return m_bKeepDivCount;
            }
            set
            {
                // The scale cache is reset only on an actual change. Turning the flag on also
                // clears snap-to-division dragging on XY axes.
                if (m_bKeepDivCount != value)
                    CachedScaleCoefficient = 0f;
                m_bKeepDivCount = value;
                if (m_bKeepDivCount && this is AxisXYBase)
                    ((AxisXYBase)this).m_bMouseDragSnapToDiv = false;
                this.InvalidateComponentBoundsDown(this, this, 0, "KeepDivCountOnRangeChange");
            }
        }

        /// <summary>
        /// Major grid options.
        /// </summary>
        [Description("Grid at major divisions.")]
        public GridOptions MajorGrid
        {
            get { return m_majorGrid; }
            set
            {
                // The grid setter re-parents the grid and resets the scale cache before the
                // invalidation.
                setMajorGrid(value);
                InvalidateComponentBoundsDown(this, this, 0, "majorGrid");
            }
        }

        /// <summary>
        /// Minor grid options.
        /// </summary>
        [Description("Grid at minor divisions.")]
        public GridOptions MinorGrid
        {
            get { return m_minorGrid; }
            set
            {
                setMinorGrid(value);
                this.InvalidateComponentBoundsDown(this, this, 0, "MinorGrid");
            }
        }

        /// <summary>
        /// Labels font.
        /// </summary>
        [Description("Labels font.")]
        public Font LabelsFont
        {
            get
            {
                return this.m_labelsFont;
            }
            set
            {
                // A different font replaces the old one, which is disposed. A font assigned here
                // is then owned by the axis and disposed on its next replacement or on Dispose.
                if (m_labelsFont != null && m_labelsFont != value)
                    m_labelsFont.Dispose();
                m_labelsFont = value;
                CachedScaleCoefficient = 0f;
                if (O.CheckLicense(false) && O.MeasureString != null)
                {
                    // A null font is replaced by the default font, but only when measuring is
                    // available.
                    if (m_labelsFont == null)
                        CreateLabelsFont();

                    // The label slot size used by recalculateDivSpace comes from AxisY's own
                    // routine, or else from the measured height of "E".
                    if (this is AxisY)
                        m_iDefaultMaxDivCount = ((AxisY)this).calculateDefaultMaxDivCountForAxisY(true);
                    else
                        m_iDefaultMaxDivCount = O.MeasureString("E", m_labelsFont).Height;
                }
                this.InvalidateComponentBoundsDown(this, this, 2, "LabelsFont");

            }
        }

        /// <summary>
        /// Labels angle.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Labels rotation angle, in degrees.")]
        public double LabelsAngle
        {
            get
            {
                return m_dLabelsAngle;
            }
            set
            {

                // A new angle only resets the scale cache, so the next recalculation takes the
                // rotation into account.
                m_dLabelsAngle = value;
                CachedScaleCoefficient = 0f;
                this.InvalidateComponentBoundsDown(this, this, 0, "ora_label_smanle");
            }
        }

        /// <summary>
        /// Labels color.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        [Description("Labels color.")]
        public Color LabelsColor
        {
            get
            {
                return m_labelsFontColor;
            }
            set
            {
                m_labelsFontColor = ConversionRoutines.C(value);
                InvalidateComponentBoundsDown(this, this, 0, "labelsFontColor");
            }
        }

        /// <summary>
        /// Logarithmic labels type.
        /// </summary>
        [Description("Logarithmic axis labels special formatting type.")]
        [DefaultValue(typeof(LogLabelsType), "Regular")]
        public LogLabelsType LogLabelsType
        {
            get
            {
                return m_logLabelsType;
            }
            set
            {
                // This setting only affects labels when the base is exactly 10 (exponential) or
                // Math.E (nepers). Any other base formats labels normally.
                m_logLabelsType = value;
                CachedScaleCoefficient = 0f;
                this.InvalidateComponentBoundsDown(this, this, 0, "logLabelsType");
            }
        }
        #endregion

        /// <summary>
        /// Constructs new axis class.
        /// </summary>
        protected virtual void Construct()
        {
            // The custom tick list starts empty. The cache list already exists from its
            // initializer.
            m_listCustomAxisTicks = new List<CustomAxisTick>();

            CreateLabelsFont();
            // The order matters: the minor tick color copies the major tick color, the major grid
            // reads the major tick color, and the minor grid reads the minor tick color.
            CreateMajorGridStyle();
            CreateMinorTickStyle();
            CreateMajorGrid();
            CreateMinorGrid();

            // Caching the origin here makes CachedTicksAxis match the origin fields before any
            // date conversion runs.
            cacheDateOrigin();
        }

        #endregion

        #region Delegates
        /// <summary>
        /// The delegate to use for handlers that receive the FormatValueLabel event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the FormatValueLabel event.")]
        public delegate string FormatValueLabelEventHandler(object sender, FormatValueLabelEventArgs e);
        /// <summary>
        /// The delegate to use for handlers that receive the RangeChanged event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the RangeChanged event.")]
        public delegate void RangeChangedEventHandler(object sender, RangeChangedEventArgs e);
        #endregion
    }
}
