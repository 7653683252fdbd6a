using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>
    /// A snapshot of a Y axis's alignments (written for this build from AxisY's CreateAlignmentSnapshot and
    /// ApplyAlignmentSnapshot): title (A) and units (C) horizontal alignment, axis alignment (F), major (H) and
    /// minor (I) tick alignment and the position in percents (J).
    /// </summary>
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
