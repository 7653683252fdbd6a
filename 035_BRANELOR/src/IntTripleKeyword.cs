/*
 * Keyword with a fixed decoded name that appends one formatted line per call from three integers.
 */
using BRANELOR.Cyrarex.PreKey;

sealed class IntTripleKeyword : Keyword
{
    public IntTripleKeyword()
        : base(DecodeCache.DecodeString(-1542700027)) { }

    internal void AddIntTriple(int first, int second, int third)
    {
        string output = string.Format(DecodeCache.DecodeString(-1542700004), first, second, third);
        Lines.Add(output);
    }

    internal void AddIntTripleNullable(int first, int second, int? third)
    {
        // A null third value is written as 1, so (4, 5, null) formats as 4, 5, 1.
        string output = string.Format(DecodeCache.DecodeString(-1542699785), first, second, third ?? 1);
        Lines.Add(output);
    }
}
