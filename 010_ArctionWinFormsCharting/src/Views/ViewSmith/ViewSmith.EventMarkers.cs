// Written for this build from its callers (the Smith event markers): a point of the view as a Smith value, through
// the view's axis (none without one: 0, 0).
namespace Arction.WinForms.Charting.Views.ViewSmith
{
    public partial class ViewSmith
    {
        internal void CoordToValue(float x, float y, out double real, out double imaginary, bool useDIP)
        {
            real = 0;
            imaginary = 0;
            if (Axis != null)
                Axis.CoordToValue(x, y, out real, out imaginary, useDIP);
        }
    }
}
