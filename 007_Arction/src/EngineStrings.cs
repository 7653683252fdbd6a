/*
 * Holds one engine string, taken once from tgkyp.hmfno at type initialisation.
 */
#region Constant Declarations

internal static class EngineStrings
{
    internal static string Value = tgkyp.hmfno(22091);
}
#endregion
