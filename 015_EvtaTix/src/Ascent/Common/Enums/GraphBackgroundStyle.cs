namespace EvtaTix.Ascent.Common.Enums
{
    /// <summary>
    /// The background a chart theme is made for: light for printing, or dark for the screen.
    /// </summary>
    public enum GraphBackgroundStyle
    {
        Print,
        Dark
    }
}
