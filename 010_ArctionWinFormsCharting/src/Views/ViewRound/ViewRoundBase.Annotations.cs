// Written for this build from ViewBase's abstract steps, which the polar and Smith views (through this base) must
// have: no zoom padding, a layout change redraws the view, margins are pixels from the control's edges (none is
// negative), as the XY view does them.
using System;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.Views.ViewRound
{
    public abstract partial class ViewRoundBase
    {
        protected override Padding GetZoomPadding()
        {
            return new Padding(0);
        }

        internal override void DoPropertySavingLayoutCalcCalls()
        {
            HandleViewChanged();
        }

        internal override void VerifyMargins(bool bUpdate = false)
        {
            m_iMarginLeft = Math.Max(0, m_iMarginLeft);
            m_iMarginTop = Math.Max(0, m_iMarginTop);
            m_iMarginRight = Math.Max(0, m_iMarginRight);
            m_iMarginBottom = Math.Max(0, m_iMarginBottom);
            if (bUpdate)
                HandleViewChanged();
        }
    }
}
