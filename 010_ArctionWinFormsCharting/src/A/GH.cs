namespace A
{
    /// <summary>
    /// Written for this build from its uses: the XY view taken from 004 declares fields of this type (its graph
    /// segment lists and active axes); nothing in this build reads them.
    /// </summary>
    internal class GH
    {
    }
}
