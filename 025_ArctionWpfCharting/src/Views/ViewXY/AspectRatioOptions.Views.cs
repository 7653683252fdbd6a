// Written from its caller (the XY view's resize): the aspect ratio starts again from the new size.
namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class AspectRatioOptions
    {
        internal void ResetAnimation()
        {
            // While no ratio is set, the manual ratio is taken again from the new render size.
            HCE();
        }
    }
}
