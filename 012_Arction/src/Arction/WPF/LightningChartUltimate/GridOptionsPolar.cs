using Arction.Wpf.Charting.TypeConverters;
using System;
using System.ComponentModel;
using System.Windows;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Angular axis tick line options.
    /// </summary>
    [Serializable]
    [Description("Angular grid options.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class GridOptionsPolar : GridOptions
    {
        #region Fields

        // Line width.
        internal float m_fLineWidth = 1f;

        // The label colour and the theme colours as shown to the user (the chart's theme code sets them together).
        internal System.Drawing.Color m_colLabelColor = System.Drawing.Color.White;
        internal System.Windows.Media.Color m_colLabelColorUI;
        internal System.Windows.Media.Color m_colorUI;

        internal ref System.Drawing.Color m_colorLabel
        {
            get { return ref m_colLabelColor; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsPolar() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner of this object.</param>
        public GridOptionsPolar(IChartNode owner)
            : base(owner)
        {
        }

        #endregion

        #region Public Properties.

        /// <summary>
        /// The identifier for the LineWidth dependency property.
        /// </summary>
        public static readonly DependencyProperty LineWidthProperty = DependencyProperty.Register("LineWidth",
            typeof(float), typeof(GridOptionsPolar), new PropertyMetadata(1f, new PropertyChangedCallback(LineWidthChanged),
                new CoerceValueCallback(LineWidthCoerce)));

        /// <summary>
        /// Skips the redraw request when the width is unchanged, so setting the same value twice
        /// does no work.
        /// </summary>
        internal static void LineWidthChanged(DependencyObject d,
                         DependencyPropertyChangedEventArgs e)
        {
            GridOptionsPolar gridOptionsPolar = (GridOptionsPolar)d;
            float fNewValue = (float)e.NewValue;
            if (gridOptionsPolar.m_fLineWidth == fNewValue)
                return;
            gridOptionsPolar.m_fLineWidth = fNewValue;

            // Reports the change so the chart can update.
            gridOptionsPolar.FQB(0u);
        }

        internal delegate object CoerceValueHandler(DependencyObject d, object e);

        internal static object LineWidthCoerce(DependencyObject d, object e)
        {
            float fValue = (float)e;
            // Widths below float.Epsilon, including zero and negatives, are raised to the smallest
            // positive float, so the width stays positive.
            if (fValue < float.Epsilon) fValue = float.Epsilon;
            return fValue;
        }

        /// <summary>
        /// Gets or sets line width. This is a dependency property.
        /// </summary>
        [Description("Gets or sets line width. This is a dependency property."),
        DefaultValue(1f)]
        public float LineWidth
        {
            get
            {
                return (float)GetValue(LineWidthProperty);
            }
            set
            {
                SetValue(LineWidthProperty, value);
            }
        }

        #endregion
    }
}
