/// <summary>
/// Fixed switches: one method returns true and three return false, while ParseConfiguredInt parses
/// a resolved string and gives 0 when it is not a valid integer.
/// </summary>
internal static class FeatureFlags
{
    public static bool IsAlwaysEnabled()
    {
        return true;
    }

    public static bool IsAlwaysDisabled()
    {
        return false;
    }

    public static bool IsFallbackDisabled()
    {
        return false;
    }

    public static bool IsOverrideDisabled()
    {
        return false;
    }

    /// <summary>Parses the configured integer value, 0 if it is not a number</summary>
    public static int ParseConfiguredInt()
    {
        int value = 0;
        int.TryParse(StringResolver.ResolveString(-1018564423), out value);
        return value;
    }
}
