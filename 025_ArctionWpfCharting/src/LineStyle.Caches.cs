// Written from its callers (011's graph border drawing sets how the line pattern is made).
namespace Arction.Wpf.Charting
{
    public partial class LineStyle
    {
        /// <summary>How the line's pattern is made (by the Direct3D engine).</summary>
        internal LinePatternType m_enumPatternType = LinePatternType.Directx;
    }
}
