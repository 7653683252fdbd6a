// Written for this build from its callers: the polar view's axes under the names the annotations and the legend
// boxes use (polarAxes is in ViewPolar.cs).
using System.Collections.Generic;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewPolar
{
    public partial class ViewPolar
    {
        internal List<AxisPolar> m_listAxisPolars
        {
            get { return TV; }
        }
    }
}
