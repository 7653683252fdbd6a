// Written from their callers: 011's graph border sets a line style's LinePatternType; 012's line collection passes
// SeriesInvalidateFlags to its change notice FQB, which takes uint flags; 012's and 025's fills name GradientFill and
// BitmapSmoothing in the chart's namespace, GradientFill with the engine's values. The main control hands a fill's
// smoothing to the engine as its TextureFilter: the fill keeps it so (Fill.StyleAndConstruction.cs), BitmapSmoothing's values match, and
// 025's annotation drawing spells TextureFilter.None as BitmapSmoothingFilter.NoFiltering; 025's rectangle fill spells
// BitmapFillLayout.PositionSize as ImageLayout.Origin_Stretched_Repeated.
namespace Arction.Wpf.Charting
{
    internal static class SeriesInvalidateFlags
    {
        /// <summary>A change of looks: the series is drawn again.</summary>
        internal const uint Cosmetic = 0;

        /// <summary>A change of the data: the series' draw data is built again.</summary>
        internal const uint Data = (uint)InvalidateFlags.UpdateData;
    }

    public enum GradientFill
    {
        Solid = 0,
        Linear = 1,
        Cylindrical = 2,
        Radial = 3,
        RadialStretched = 4
    }

    public enum BitmapSmoothing
    {
        None = 0,
        Linear = 2
    }

    internal static class BitmapSmoothingFilter
    {
        internal const Arction.RenderingDefinitions.TextureFilter NoFiltering = Arction.RenderingDefinitions.TextureFilter.None;
        internal const Arction.RenderingDefinitions.TextureFilter None = Arction.RenderingDefinitions.TextureFilter.None;
    }

    /// <summary>How a line pattern is made: by the Direct3D engine.</summary>
    internal enum LinePatternType
    {
        Directx = 0
    }

    /// <summary>025's name of a bitmap fill placed by its own position and size (012: BitmapFillLayout.PositionSize).</summary>
    internal static class ImageLayout
    {
        internal const Arction.RenderingDefinitions.BitmapFillLayout Origin_Stretched_Repeated = Arction.RenderingDefinitions.BitmapFillLayout.PositionSize;
    }

    /// <summary>
    /// 011's line drawing reads a line style's thickness mode (m_enumThickness) where it hands the engine the line's joint
    /// mitering; a thin line is one drawn without mitered joints.
    /// </summary>
    internal static class LineThicknessMode
    {
        internal const Arction.RenderingDefinitions.LineJointMitering Thin = Arction.RenderingDefinitions.LineJointMitering.None;
    }
}
