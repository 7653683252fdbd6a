// Written for this build from their callers: what the main control's 3D pie legend drawing
// (LightningChartUltimate.Bars3DAndPie3D.cs) asks of a legend box: the length its series titles are cut to (0: not cut) and the
// checksums of its properties (a change the mouse made has the box's draw data made again).
namespace Arction.WinForms.Charting.Views
{
    public partial class LegendBoxBase
    {
        [System.NonSerialized]
        internal int m_lyricsMode;

        /// <summary>When the mouse changed what the box shows (m_bGraphicsInvalidationNeeded), its draw data is made again.</summary>
        internal void CreatePropertiesChecksums(ViewBase view)
        {
            if (m_bGraphicsInvalidationNeeded)
                QEC();
        }

        /// <summary>The box's scroll bars follow the box: once the box is idle, a scroll bar still hovered or pressed
        /// goes idle too and the box is drawn again; tells whether a scroll bar's state changed.</summary>
        internal override bool CheckLegendBoxScrollBarStateChange()
        {
            bool changed = false;
            foreach (ScrollBarBase bar in new ScrollBarBase[] { m_horizontalScrollBar, m_verticalScrollBar })
            {
                if (bar == null)
                    continue;
                if (m_mouseState == ObjectMouseState.Idle && bar.m_mouseState != ObjectMouseState.Idle)
                {
                    bar.m_mouseStatePrevious = bar.m_mouseState;
                    bar.m_mouseState = ObjectMouseState.Idle;
                    bar.NO = true;
                }
                changed |= bar.NO;
            }
            if (changed)
                m_bGraphicsInvalidationNeeded = true;
            return changed;
        }
    }
}
