/*
 * Extends grid options with a line width and a label color. Both setters notify through
 * OnPropertyTreeChange. LineWidth notifies on every set, while LabelsColor notifies only when the
 * converted color differs from the stored one.
 */
using System;
using System.ComponentModel;

using A;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
    #region class GridOptionsRound : GridOptions

    /// <summary>
    /// Grid options of round views.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Grid options of round views.")]
    public class GridOptionsRound : GridOptions
    {
        private const string DefaultLabelsColorName = "White";
        /// <summary>
        /// The initial label color is created by name from the string returned by HM.C.
        /// </summary>
        internal System.Drawing.Color m_colLabelColor = System.Drawing.Color.FromName(HM.C(6663));
        internal float m_fLineWidth = 1f;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsRound()
            : base()
        { }
        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsRound(IChartNode owner)
            : base(owner)
        { }
        /// <summary>
        /// Line width.
        /// </summary>
        [DefaultValue(1f)]
        [Description("Line width.")]
        public float LineWidth
        {
            get { return m_fLineWidth; }
            set
            {
                m_fLineWidth = value;
                // Zero or negative widths such as 0 or -2 are replaced by float.Epsilon, the
                // smallest positive float.
                if (m_fLineWidth <= 0)
                {
                    m_fLineWidth = float.Epsilon;
                }
                OnPropertyTreeChange(this, this, 0u, "");
            }
        }

        private bool SetLabelsColor(System.Drawing.Color color)
        {
            bool ret = false;
            // The incoming color is converted with ToWinFormsColor before the comparison, and the
            // getter converts the stored value back with ToCurrentPlat.
            System.Drawing.Color col = color.ToWinFormsColor();
            if (m_colLabelColor != col)
            {
                m_colLabelColor = col; ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Color of the labels.
        /// </summary>
        [Description("Color of the labels.")]
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        public System.Drawing.Color LabelsColor
        {
            get { return m_colLabelColor.ToCurrentPlat(); }
            set
            {
                if (SetLabelsColor(value))
                {
                    // Passes a null path, unlike the empty string that LineWidth passes.
                    OnPropertyTreeChange(this, this, 0u, null);
                }
            }
        }
    }
    #endregion
}
