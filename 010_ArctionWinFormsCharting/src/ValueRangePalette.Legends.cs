// Written for this build from its callers: the palette's step lists and step operations under the names the legend
// layouts, the main control's legend drawing and the intensity series use.
using System.Collections.Generic;

namespace Arction.WinForms.Charting
{
    public partial class ValueRangePalette
    {
        /// <summary>The valid steps (without empty ones), as UpdateValidSteps (RFD) builds them.</summary>
        internal List<PaletteStep> NQ
        {
            get { return m_listValidSteps; }
        }

        /// <summary>The steps sorted by value, as UpdateValidSteps (RFD) builds them.</summary>
        internal List<PaletteStep> OQ
        {
            get { return m_listVisibleSteps; }
        }

        /// <summary>Rebuilds the sorted and valid step lists.</summary>
        internal void RFD()
        {
            UpdateValidSteps();
        }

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
