// Written for this build from their callers: the tick values of an axis segment (FE.L) as the main control's axis
// drawing (LightningChartUltimate.30.cs, .52.cs) reads them, and the label record's measured extent (EE.H), which
// the chart resets before it measures the labels again (Arction/LightningChartUltimate.cs).
namespace A
{
    internal partial class FE
    {
    }

    internal partial class EE
    {
        internal double H;
    }
}
