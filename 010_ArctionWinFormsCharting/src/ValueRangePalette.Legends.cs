// Written for this build from its callers: the palette's step operations under the names the legend layouts and the
// main control's legend drawing use (the step lists NQ, OQ and RFD are in ValueRangePalette.SecondNames.cs).

namespace Arction.WinForms.Charting
{
    public partial class ValueRangePalette
    {
        /// <summary>Removes (and disposes) every step.</summary>
        internal void QFD()
        {
            DisposeSteps();
        }

        /// <summary>The step value's text from the palette's FormatStepValueText handler, or null without one.</summary>
        internal string OFD(double value)
        {
            return InvokeFormatStepValueText(value);
        }
    }
}
