namespace BRANELOR.Cyrarex.AuxiliaryDataConverter
{
    /// <summary>
    /// File dialog filters of the window.
    /// </summary>
    public static class Strings
    {
        public const string KEYWORD_ALLSUPPORTED_FILTER = "Keyword files (*.kword)|*.kword|All files (*.*)|*.*";
        public const string PROFILE_GENERIC_EXPORT_FILTER = "Profile files (*.profile)|*.profile";
        public const string PROFILE_SACS_EXPORT_FILTER = "SACS profile files (*.sacs)|*.sacs";
        public const string PROFILE_ALLSUPPORTED_FILTER = "All supported profile files (*.profile;*.sacs)|*.profile;*.sacs";
    }
}
