/*
 * Keyword with a fixed decoded name whose methods append formatted lines of integers and a number.
 */
using BRANELOR.Cyrarex.PreKey;

sealed class NumericKeyword : Keyword
{
    public NumericKeyword()
        : base(DecodeCache.DecodeString(-1542695035)) { }

    internal void AddDoubleLine(int first, int second, double value)
    {
        string output = string.Format(DecodeCache.DecodeString(-1542700004),
            first, second, BRANELOR.Cyrarex.Util.BRANELORNumberToStringHandler.ToStringStandard(value));
        Lines.Add(output);
    }

    internal void AddIntLine(int first, int second, int third, int? optional)
    {
        string output = string.Format(DecodeCache.DecodeString(-1542696724),
            first, second, optional ?? 1, third);
        Lines.Add(output);
    }
}
