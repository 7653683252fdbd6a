namespace EvtaTix.Ascent.Common.Enums
{
    /// <summary>
    /// The buttons a DialogViewModel shows.
    /// </summary>
    public enum DialogType
    {
        OK,
        OkCancel,
        YesNo,
        YesNoCancel,
        Input
    }
}
