// Written from its caller (the XY view's mouse test reads its owner's DPI factors through IChartNode): a list's
// factors are its owner's, the system's without one.
namespace Arction.Wpf.Charting
{
    public partial class GenericList<T>
    {
        float IChartNode.DpiFactorX
        {
            get { return owner != null ? owner.DpiFactorX : DpiHelper.DpiXFactor; }
        }

        float IChartNode.DpiFactorY
        {
            get { return owner != null ? owner.DpiFactorY : DpiHelper.DpiYFactor; }
        }
    }
}
