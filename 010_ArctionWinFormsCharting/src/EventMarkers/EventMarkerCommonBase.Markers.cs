// Written for this build from its callers (the polar event marker's constructor): the label and symbol setters
// under that build's names.
using Arction.WinForms.Charting.Titles;

namespace Arction.WinForms.Charting.EventMarkers
{
    public abstract partial class EventMarkerCommonBase<SYMBOL>
    {
        internal void CHE(EventMarkerTitle label)
        {
            SetLabel(label);
        }

        internal void DHE(SYMBOL symbol)
        {
            SetSymbol(symbol);
        }
    }
}
