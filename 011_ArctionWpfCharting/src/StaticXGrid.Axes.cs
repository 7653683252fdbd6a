// Written from its callers (012's StaticXGrid property callbacks): a changed grid setting is passed up to the chart.
namespace Arction.Wpf.Charting
{
    public partial class StaticXGrid
    {
        internal void RaiseChildPropertyChanged(uint flags)
        {
            FQB(flags);
        }
    }
}
