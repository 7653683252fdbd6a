namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Names of the engine's effect parameters that the chart sets (CurrentEffectSetValue), written for this build
    /// from its callers, spelled as the engine's other effect parameters are (techniqueIndex, lineWidth, ...).
    /// </summary>
    internal static class EffectParameterNames
    {
        internal const string RenderMode = "renderMode";
        internal const string ToneColor = "toneColor";
        internal const string ContourLineColor = "contourLineColor";
        internal const string ContourZoneHalfRange = "contourZoneHalfRange";
        internal const string HighlightColor = "highlightColor";
        internal const string HighlightAmount = "highlightAmount";
        internal const string PixelRenderingBoundingBox = "pixelRenderingBoundingBox";
        internal const string PixelRenderingTexMatrix = "pixelRenderingTexMatrix";
    }
}
