namespace EvtaTix.Ascent.Common.Enums
{
    /// <summary>
    /// The button a dialog was closed with; None until one is chosen.
    /// </summary>
    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
