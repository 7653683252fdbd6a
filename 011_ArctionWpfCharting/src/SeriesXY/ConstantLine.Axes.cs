// Written from its callers (012's constant line mouse handling, the main control's constant line drawing): the press
// position, the mouse state of the last drawing and the mouse-over effect.
namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class ConstantLine
    {
        /// <summary>Where the mouse button was pressed.</summary>
        internal int iCurrX
        {
            get { return m_mouseDownX; }
        }

        internal int iCurrY
        {
            get { return m_mouseDownY; }
        }

        /// <summary>Mouse state when the line's draw data was made.</summary>
        internal ObjectMouseState cjkky;

        /// <summary>Effect on the line when the mouse is over it.</summary>
        internal MouseOverEffectLinesNormal m_mouseOverNormal = MouseOverEffectLinesNormal.None;
    }
}
