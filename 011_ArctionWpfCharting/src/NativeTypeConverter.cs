// Written from its callers (012's freeform point line series converts its line style to plain values).
namespace Arction.Wpf.Charting
{
    internal static class NativeTypeConverter
    {
        internal static NativeLineStyle ConvertLineStyle(LineStyle style)
        {
            NativeLineStyle native = default(NativeLineStyle);
            if (style != null)
            {
                native.Width = style.m_fWidth;
                native.Pattern = style.m_enumPattern;
                native.PatternScale = style.m_iPatternScale;
                native.AntiAliasing = style.m_enumAntiAliasing;
                native.Color = style.m_color.ToArgb();
            }
            return native;
        }
    }
}
