// Written for this build from its callers: what the main control's notice annotation (LightningChartUltimate.ExportMapsTitleAndIntensity.cs)
// sets and reads on an XY annotation: attaching it to the view, its changed-parameter flags, its X axis.
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Annotations
{
    public partial class AnnotationXY
    {
        [System.NonSerialized]
        internal bool[] m_bParameterChanged = new bool[2];

        internal AxisX m_AxisX
        {
            get { return DP; }
        }

        internal void PrivateAttachToChart(ViewXY view)
        {
            YEC(view);
        }
    }
}
