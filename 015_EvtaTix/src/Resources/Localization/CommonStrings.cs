namespace EvtaTix.Resources.Localization
{
    /// <summary>
    /// Texts of the common dialog buttons, from CommonStrings.resx.
    /// </summary>
    internal static class CommonStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("EvtaTix.Resources.Localization.CommonStrings", typeof(CommonStrings).Assembly));

        internal static string OK => ResourceManager.GetString("OK");

        internal static string Cancel => ResourceManager.GetString("Cancel");

        internal static string Yes => ResourceManager.GetString("Yes");

        internal static string No => ResourceManager.GetString("No");
    }
}
