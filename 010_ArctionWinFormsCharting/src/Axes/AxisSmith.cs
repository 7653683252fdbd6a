/*
 * Defines the Smith chart axis's setup, its serialization hooks and how its default grid values
 * are computed. Construct and OnDeserialized both create the non-serialized GridData helper and
 * fill its per-axis draw sets from the custom lines of the real and imaginary grid options.
 * Dispose releases that helper. NormalDrawSet turns the grid division count into a list of rounded
 * values, which the drawing code turns into arcs. The internal members at the end give the drawing
 * code the Smith view, the dirty flags, the label and line draw-data lists, and the mapping from a
 * point to the unit circle.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;
using Arction.RenderingDefinitions;

using Arction.WinForms.Charting.Views.ViewSmith;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Smith axis class.
    /// </summary>
    [Serializable, TypeConverter(typeof(global::Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Smith axis class.")]
    public partial class AxisSmith : AxisSmithBase
    {
        /// <summary>
        /// Marked non-serialized, so it must be recreated after deserialization; OnDeserialized
        /// does this.
        /// </summary>
        [NonSerialized]
        GridData m_gd;
        #region smith additions
        //Additional dynamic settings
        static double m_gridSkip;
        static double m_diamterToPxRatio;
        static double m_divCount;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        public AxisSmith(ViewSmithBase owner) : base(owner)
        {
            
        }
        public AxisSmith()
        {
           
        }
        /// <summary>
        /// Constructor
        /// </summary>
        protected override void Construct()
        {
            // GridData is created before base.Construct(), and its draw sets are filled only after
            // base construction has run.
            m_gd = new GridData(this, double.NaN);
            m_gridSkip = 2;
            GridDivSpacing = 80;
            m_divCount = 2;
            m_diamterToPxRatio = -1;
            base.Construct();
             
            // Each axis type's slot in the draw set gets the matching options' custom grid lines:
            // the imaginary slot gets Img, the resistance slot gets Real.
            m_gd.m_gridDrawSet[ExtensionsClass.ToIndex(axis_type.imp_smith_axis)] = m_GridOptionsImg.CustomGridLines;
            m_gd.m_gridDrawSet[ExtensionsClass.ToIndex(axis_type.res_smith_axis)] = m_GridOptionsReal.CustomGridLines;
            
        }
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Deserialization skips m_gd, so it is rebuilt here with the same wiring Construct
            // performs.
            m_gd = new GridData(this, double.NaN);
            m_gd.m_gridDrawSet[ExtensionsClass.ToIndex(axis_type.imp_smith_axis)] = m_GridOptionsImg.CustomGridLines;
            m_gd.m_gridDrawSet[ExtensionsClass.ToIndex(axis_type.res_smith_axis)] = m_GridOptionsReal.CustomGridLines;
        }
        /// <summary>
        /// Disposes the axis
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The grid helper is dropped before the base class releases its own resources.
            m_gd = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Selects which grid family to build. Real is resistance circles, Image is reactance arcs
        /// with mirrored values, and Normal makes GenerateGridLines return empty results.
        /// </summary>
        enum GridLinesType : int
        {
            Real = 0,
            Image,
            Normal
        };
        /// <summary>
        /// Returns the default grid values for one family, or an empty array when that family's
        /// source lacks the Normal flag. Each value after the first is derived from the previous
        /// one and then rounded up to a round step. For Image, every value is stored as a +v, -v
        /// pair.
        /// </summary>
        double[] NormalDrawSet(double circleSize, GridLinesType gridLinesType)
        {
            if ((gridLinesType == GridLinesType.Image && !m_GridOptionsImg.m_GridSource.HasFlag(GridLineSource.Normal))
                || (gridLinesType == GridLinesType.Real && !m_GridOptionsReal.m_GridSource.HasFlag(GridLineSource.Normal)))
            {
                return new double[0];
            }
            double defRadius, drawValue = 0;
            // Example: m_iGridDivCount 4 gives midMarker 2. That makes iCount 5 for Real and 6 for
            // Image, and the Image array is twice as long (12) to hold the pairs. A midMarker of 0
            // yields an empty array.
            int midMarker = m_iGridDivCount / 2;
            defRadius = 1.0 / (midMarker * 2 + 1);
            double prevDrawValue = 0;
            int tickWidth = gridLinesType == GridLinesType.Image ? 2 : 1;
            int iCount = midMarker == 0 ? 0 : midMarker * 2 + tickWidth;
            double[] result = new double[iCount * (gridLinesType == GridLinesType.Image ? 2 : 1)];

            for (int i = 0; i < iCount; ++i)
            {
                // The first entry is fixed at 1.0, and at -1.0 as well for Image. It does not
                // update prevDrawValue, so step 1 starts from TransformValue(0, 1).
                if (i == 0)
                {
                    result[0] = 1.0;
                    if (gridLinesType == GridLinesType.Image)
                    {
                        result[1] = -1.0;
                    }
                    continue;
                }
                double curr_diff, coeff;
                bool isLower = i <= midMarker;
                // The previous value is mapped to the transformed space, stepped down by a share
                // of that span, and mapped back.
                double acumRad = AxisSmithBase.TransformValue(prevDrawValue, 1);
                double prevAcumRad = acumRad;
                // For the first midMarker steps the span is reduced by 0.5 and divided over fewer
                // intervals. Example with midMarker 2: at i=1, intervalCount goes from 5 to 3.
                double intervalCount = midMarker * 2 + 1 - i + 1;
                if (isLower)
                {
                    prevAcumRad = prevAcumRad - 0.5;
                    intervalCount = intervalCount - midMarker;
                }
                double prevBorderColor = prevAcumRad / intervalCount;
                double currBorderColor = AxisSmithBase.InvTransformValue(acumRad - prevBorderColor, 1);
                curr_diff = currBorderColor;
                coeff = 0;
                // The divisor grows for small differences, so small values are rounded to finer
                // steps.
                if (curr_diff <= 1)
                {
                    coeff = 10;
                }
                else if (curr_diff <= 2)
                {
                    coeff = 5;
                }
                else if (curr_diff <= 5)
                {
                    coeff = 2.0;
                }
                else
                {
                    coeff = 2.0;
                }

                // Rounds up to a multiple of a power of ten divided by coeff. Examples: 1.3 gives
                // step 0.2 and result 1.4; 3.7 gives step 0.5 and result 4.0; 0.37 gives step 0.01
                // and stays 0.37.
                double grid_num = Math.Pow(10, Math.Floor(Math.Log10(curr_diff))) / (coeff);
                drawValue = Math.Ceiling(curr_diff / grid_num) * grid_num;
                prevDrawValue = drawValue;
                if (gridLinesType == GridLinesType.Image)
                {
                    result[i * 2] = drawValue;
                    result[i * 2 + 1] = -drawValue;
                }
                else
                {
                    result[i] = drawValue;
                }
            }

            return result;
        }

        #endregion

        #region Fields the Smith axis's drawing uses, written for this build from their uses
        /// <summary>The view that maps the unit circle to the screen (the Smith grid's name for it).</summary>
        internal ViewSmithBase CoordinateMapper
        {
            // This property and m_ViewSmith both return the same m_viewSmith field.
            get { return m_viewSmith; }
        }

        /// <summary>The Smith view the axis belongs to.</summary>
        internal ViewSmithBase m_ViewSmith
        {
            get { return m_viewSmith; }
        }

        /// <summary>
        /// Both flags start as true, so the first draw call builds all grid and axis draw data.
        /// </summary>
        [NonSerialized]
        internal bool m_bGridPropertyDirty = true;
        [NonSerialized]
        internal bool m_bAxisPropertyDirty = true;
        /// <summary>The grid step's real and imaginary labels are the axis' label lists (TXB, UXB).</summary>
        internal ref System.Collections.Generic.List<BatchTextDrawItem> m_gridLabelsHardKey_DrawData { get { return ref m_labelItemsReal; } }
        /// <summary>
        /// These two properties return the label-list fields by reference. Assigning through them,
        /// or passing them as out arguments, replaces m_labelItemsReal and m_labelItemsImg
        /// themselves.
        /// </summary>
        internal ref System.Collections.Generic.List<BatchTextDrawItem> m_gridLabelsHardKey_DrawData2 { get { return ref m_labelItemsImg; } }
        [NonSerialized]
        internal System.Collections.Generic.List<object> m_gridLinesHardKey_DrawData;
        [NonSerialized]
        internal System.Collections.Generic.List<object> m_gridLinesHardKey_DrawData2;
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData m_edAxisLineGraphic;
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData m_edAxisArcGraphic;
        /// <summary>
        /// Length used by DrawModelAxis for the horizontal axis line; nothing is drawn when it is
        /// below 1.
        /// </summary>
        [NonSerialized]
        internal double m_ModelImpArchRadius;

        /// <summary>The unit-circle point of a Smith point (normalized with the reference value).</summary>
        internal Arction.RenderingDefinitions.PointFloat ToUnitCirclePoint(PointSmith point)
        {
            // Normalizes the Smith point into unit-circle coordinates through ValueToUCValue.
            return ValueToUCValue(point);
        }
        #endregion
    }
}
