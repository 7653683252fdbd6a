// Written for this build from its callers: the Y axis keeps its alignments in this record while another layout
// overrides them (AxisY.GNE stores, HNE restores).
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>A Y axis's alignments: title (A), units (C), axis (F), major ticks (H), minor ticks (I), position (J).</summary>
    internal struct WL
    {
        internal YAxisTitleAlignmentHorizontal A;
        internal YAxisTitleAlignmentHorizontal C;
        internal AlignmentHorizontal F;
        internal Alignment H;
        internal Alignment I;
        internal double J;
    }
}
