// Written from its callers (the main control's scale break drawing): the style of a scale break under the name that
// code gives it. A scale break's style is an AxisRangeGapStyle (ScaleBreak.m_style); this value converts to it and
// compares with it. The default is AxisRangeGapStyle.None (no break marks); FreeSpace is the gap left unfilled.
namespace Arction.Wpf.Charting.Axes
{
    internal struct ScaleBreakStyle
    {
        private readonly AxisRangeGapStyle m_style;

        private ScaleBreakStyle(AxisRangeGapStyle style)
        {
            m_style = style;
        }

        internal static readonly ScaleBreakStyle FreeSpace = new ScaleBreakStyle(AxisRangeGapStyle.NoFill);

        public static implicit operator AxisRangeGapStyle(ScaleBreakStyle style)
        {
            return style.m_style;
        }

        public static bool operator ==(AxisRangeGapStyle style1, ScaleBreakStyle style2)
        {
            return style1 == style2.m_style;
        }

        public static bool operator !=(AxisRangeGapStyle style1, ScaleBreakStyle style2)
        {
            return style1 != style2.m_style;
        }

        public override bool Equals(object obj)
        {
            return obj is ScaleBreakStyle && ((ScaleBreakStyle)obj).m_style == m_style;
        }

        public override int GetHashCode()
        {
            return m_style.GetHashCode();
        }
    }
}
