/*
 * Keyword with a fixed decoded name that appends lines built from four integers.
 */
using BRANELOR.Cyrarex.PreKey;

sealed class IntQuadKeyword : Keyword
{
    public IntQuadKeyword()
        : base(DecodeCache.DecodeString(-1542699900)) { }

    internal void AddFourIntLine(int first, int second, int third, int fourth)
    {
        // The four integers fill the decoded format string in argument order.
        string output = string.Format(DecodeCache.DecodeString(-1542699816),
            first, second, third, fourth);
        Lines.Add(output);
    }

}
