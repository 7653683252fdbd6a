namespace BRANELOR.Cyrarex.AuxiliaryDataConverter
{
    /// <summary>
    /// How the addon is moved before it is written as a profile: auto puts its first point at the
    /// origin, none leaves it, custom shifts it by the given X, Y, Z. The member names are the Tags
    /// of the window's Translate combo box.
    /// </summary>
    public enum ProfileTranslate
    {
        auto,
        none,
        custom
    }
}
