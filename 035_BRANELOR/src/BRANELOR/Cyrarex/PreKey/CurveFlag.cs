namespace BRANELOR.Cyrarex.PreKey
{
    /// <summary>
    /// Whether a clay curve is the default (static) one or the intermediate one.
    /// </summary>
    internal enum CurveFlag
    {
        Static,
        Intermediate,
    }
}
