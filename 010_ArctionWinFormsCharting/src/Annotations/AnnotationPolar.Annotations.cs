// Written for this build from its callers (the chart's polar drawing, the polar view): the annotation's polar axis
// under the name they read it by.
namespace Arction.WinForms.Charting.Annotations
{
    public partial class AnnotationPolar
    {
        internal Axes.AxisPolar FP
        {
            get { return axisPolar; }
        }
    }
}
