namespace BRANELOR.Cyrarex.Units
{
    /// <summary>
    /// The unit systems a keyword file can be written in; SI is the one the analysis uses.
    /// </summary>
    public enum UnitSystem
    {
        SI,
        Imperial,
        Metric,
        English,
    }
}
