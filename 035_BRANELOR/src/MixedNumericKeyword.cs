/*
 * Keyword with a fixed decoded name that appends lines of three integers followed by one number.
 */
using BRANELOR.Cyrarex.PreKey;

sealed class MixedNumericKeyword : Keyword
{
    public MixedNumericKeyword()
        : base(DecodeCache.DecodeString(-1542699639)) { }

    internal void AddMixedLine(int first, int second, int third, double value)
    {
        string output = string.Format(DecodeCache.DecodeString(-1542699816),
            first, second, third, BRANELOR.Cyrarex.Util.BRANELORNumberToStringHandler.ToStringStandard(value));
        Lines.Add(output);
    }
}
