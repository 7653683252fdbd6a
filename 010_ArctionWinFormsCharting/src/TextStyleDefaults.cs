namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The default style each kind of text style starts from, as the annotations of another build name it (written
    /// for this build from that caller).
    /// </summary>
    internal static class TextStyleDefaults
    {
        internal const AxisStyle Annotation = AxisStyle.Default;
    }
}
