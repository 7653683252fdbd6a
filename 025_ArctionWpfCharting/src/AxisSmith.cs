/*
 * Defines the event data for a highlight-state change and the option set for round grids. The
 * round grid options keep a line width and a label colour, and track whether any option changed
 * since the last frame check. Every change goes through OnChange, which raises that flag before
 * passing the change on to the base grid options. CheckBeforeRender reads and clears the flag, so
 * each change is reported to one check.
 */
using System;
using System.Drawing;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    public class HighlightedStateEventArgs : ChartEventArgs
    {
        private IHighlightingItem m_sender;
        public bool IsHighlighted;
        public HighlightStateSource SourceType;

        /// <summary>
        /// The constructor is internal, so this event data is built only inside the charting
        /// assembly; the item, source kind and new highlight state are stored as given.
        /// </summary>
        internal HighlightedStateEventArgs(IHighlightingItem hightlightedItemLst, HighlightStateSource eSourceType, bool bIsHighlighted)
        {
            m_sender = hightlightedItemLst;
            SourceType = eSourceType;
            IsHighlighted = bIsHighlighted;
        }
    }

    [Serializable]
    [System.ComponentModel.Description("Grid options of round views.")]
    [System.ComponentModel.TypeConverterAttribute(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public class GridOptionsRound : GridOptions
    {

        #region members
        private const string radarGridDefColor = "White";
        /// <summary>
        /// The label colour is kept as a System.Drawing colour, and LabelsColor converts it to and
        /// from the WPF colour type on each access.
        /// </summary>
        internal System.Drawing.Color m_colLabelColor = System.Drawing.Color.FromName(radarGridDefColor);
        internal float m_fLineWidth = 1;

        // The theme colours as shown to the user (the chart's theme code sets them together with the colours).
        internal System.Windows.Media.Color m_colorUI;
        internal System.Windows.Media.Color m_colLabelColorUI;

        /// <summary>
        /// Hands out a reference to the label colour field, so a caller can assign it in place
        /// without going through LabelsColor and without raising OnChange.
        /// </summary>
        internal ref System.Drawing.Color m_colorLabel
        {
            get { return ref m_colLabelColor; }
        }
        #endregion

        #region construction
        /// <summary>
        /// Standard constructor
        /// </summary>
        public GridOptionsRound()
            : base()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GridOptionsRound(IChartNode owner)
            : base(owner)
        {

        }
        #endregion
        /// <summary>Set by a change of the options; cleared when the grid is checked before a frame.</summary>
        [NonSerialized]
        internal bool m_bChangedSinceRender = true;

        /// <summary>
        /// True when the options changed since the grid was last checked before a frame.
        /// </summary>
        internal virtual bool CheckBeforeRender(IChartNode parentAxis)
        {
            // Read-and-reset: after a change the first call returns true, and a second call with
            // no change in between returns false.
            bool bChanged = m_bChangedSinceRender;
            m_bChangedSinceRender = false;
            return bChanged;
        }

        internal override void OnChange(object sender, object oInitiator, uint mask, string sPathEnd)
        {
            m_bChangedSinceRender = true;
            base.OnChange(sender, oInitiator, mask, sPathEnd);
        }

        #region properties
        /// <summary>
        /// Returns true only when the converted colour differs from the stored one, so LabelsColor
        /// raises a change only for a real update.
        /// </summary>
        private bool SetLabelsColor(System.Windows.Media.Color value)
        {
            Color color = value.ToWinFormsColor();
            if (m_colLabelColor != color)
            {
                m_colLabelColor = color;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Line width.
        /// </summary>
        [System.ComponentModel.Description("Line width.")]
        [System.ComponentModel.DefaultValue(1f)]
        public float LineWidth
        {
            get { return m_fLineWidth; }
            set
            {
                m_fLineWidth = value;
                // Zero or negative widths are clamped to float.Epsilon, the smallest positive
                // float, so 0 or -2 is stored as about 1.4e-45; the change is raised even when the
                // value is the same.
                if (m_fLineWidth <= 0)
                    m_fLineWidth = float.Epsilon;
                OnChange(this, this, 0, "");
            }
        }

        /// <summary>
        /// Labels Color.
        /// </summary> 
        [System.ComponentModel.Description("Color of the labels.")]
        [System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "White")]
        public System.Windows.Media.Color LabelsColor
        {
            get { return m_colLabelColor.ToCurrentPlat(); }
            set
            {
                if (SetLabelsColor(value))
                    OnChange(this, this, 0, null);
            }
        }
        #endregion
    }
}
