/*
 * Keyword with a fixed decoded name that adds nothing to the base Keyword.
 */
using BRANELOR.Cyrarex.PreKey;

sealed class PlainKeyword : Keyword
{
    public PlainKeyword()
        : base(DecodeCache.DecodeString(-1542696873)) { }
}
