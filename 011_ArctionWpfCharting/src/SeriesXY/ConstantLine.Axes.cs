// Written from its callers (012's constant line mouse handling, the main control's constant line drawing): the press
// position, the mouse state before the last mouse event and the mouse-over effect.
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

        /// <summary>011's name of J: the mouse state before the last mouse event.</summary>
        internal ObjectMouseState cjkky { get { return J; } }

        /// <summary>Effect on the line when the mouse is over it.</summary>
        internal MouseOverEffectLinesNormal m_mouseOverNormal = MouseOverEffectLinesNormal.None;
    }
}
