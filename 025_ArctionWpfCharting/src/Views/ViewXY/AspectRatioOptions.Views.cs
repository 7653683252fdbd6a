// Written from its caller (the XY view's resize): the aspect ratio keeps no animation between sizes in this version,
// so there is nothing to reset.
namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class AspectRatioOptions
    {
        internal void ResetAnimation()
        {
        }
    }
}
