namespace EvtaTix.Ascent.Common.Enums
{
    /// <summary>
    /// The image a dialog shows beside its message.
    /// </summary>
    public enum DialogImage
    {
        None,
        Warning,
        Error
    }
}
