// Written for this build from its one use (LegendBoxXY's field xyzEvt_SeriesTitleMouseMovedOn, which nothing
// raises): a handler without arguments.
namespace Arction.WinForms.Charting.Views.ViewXY
{
    internal delegate void xyz_emptysub();
}
