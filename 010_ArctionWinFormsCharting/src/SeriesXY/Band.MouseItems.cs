// Written for this build from its callers (the moving items): the band's binding under another build's name; a band
// bound to the X axis (its values on its own X axis) is the one whose X axis is "specified".
namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class Band
    {
        internal static class BindingOverrideMode
        {
            internal const AxisBinding Specified = AxisBinding.XAxis;
        }
    }
}
