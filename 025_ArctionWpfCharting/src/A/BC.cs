// Written from its callers (025's XY drawing passes): which pass of an axis segment is drawn (011's fxpkc).
namespace A
{
    internal enum BC
    {
        /// <summary>Items drawn behind the series.</summary>
        A = 0,
        /// <summary>Items drawn over the series.</summary>
        C = 1,
    }
}
