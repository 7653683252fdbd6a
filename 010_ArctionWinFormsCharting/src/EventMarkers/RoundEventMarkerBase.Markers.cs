// Written for this build from its use in SymbolData: the symbol's drawing settings, made once and refilled.
namespace Arction.WinForms.Charting.EventMarkers
{
    public abstract partial class RoundEventMarkerBase
    {
        internal A.IE VTB;
    }
}
