// Written from their callers (025's 3D view): the 3D legend box's mouse state and category header texts.
using Arction.Wpf.Charting.Series3D;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class LegendBox3DBase
    {
        /// <summary>Whether the legend box has been placed since it was last moved by hand.</summary>
        internal bool m_bPositionInitiated;
    }

    public partial class LegendBox3D
    {
        /// <summary>The series whose check box the entry tests found pressed and released (PTB, their m_mouseSeriesOwner) and
        /// the one whose title they found (QTB, their m_clickedSeriesOwner); the view clears both before it tests.</summary>
        internal object PTB { get { return m_mouseSeriesOwner; } set { m_mouseSeriesOwner = value; } }
        internal object QTB { get { return m_clickedSeriesOwner; } set { m_clickedSeriesOwner = value; } }

        /// <summary>Whether the mouse was over the legend when it was pressed, and whether the state goes back to idle.</summary>
        [System.NonSerialized] internal bool m_mouseOverSavedForMousePress;
        [System.NonSerialized] internal bool m_restoreIdle;

        /// <summary>Keys that were down when a series was highlighted through the legend.</summary>
        [System.NonSerialized] internal object m_highlightKeyPressed;
        [System.NonSerialized] internal object m_highlightKeyPressed2nd;

        [System.NonSerialized] internal ObjectMouseState m_mouseStatePrevious;

        /// <summary>Category header texts (none by default: headers are shown only when the user sets a text).</summary>
        internal string PointLineCategoryTitle = "";
        internal string BarCategoryTitle = "";
        internal string WaterfallCategoryTitle = "";
        internal string SurfaceGridCategoryTitle = "";
        internal string SurfaceMeshCategoryTitle = "";

        /// <summary>The category headers' font, handed to the header drawing.</summary>
        internal WpfFont cjkpn
        {
            get { return m_fontCategory; }
        }

        /// <summary>An entry's icon colour when the series' title colours are not used.</summary>
        internal Arction.RenderingDefinitions.ColorRD cjknk
        {
            get { return Arction.RenderingDefinitions.ColorRD.FromArgb(m_colorSeriesTitle.ToArgb()); }
        }

        /// <summary>A series' highlight changed: the legend is redrawn.</summary>
        internal void VAE(bool highlightPrevious, SeriesBase3D series)
        {
            if (series != null && series.m_bMouseHighlighted != highlightPrevious)
            {
                GEC();
            }
        }
    }
}
