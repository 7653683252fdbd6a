// Written from its callers (011's drawing of the views' titles and sectors): the item the mouse acts on under 011's name.
namespace Arction.Wpf.Charting.Views
{
    public partial class ViewBase
    {
    }
}
