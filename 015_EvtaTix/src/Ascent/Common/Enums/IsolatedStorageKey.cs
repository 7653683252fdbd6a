namespace EvtaTix.Ascent.Common.Enums
{
    /// <summary>
    /// Keys of the settings kept in isolated storage; the name is the key written to the file.
    /// </summary>
    public enum IsolatedStorageKey
    {
        TestWindowLocation,
        ReviewWindowLocation
    }
}
