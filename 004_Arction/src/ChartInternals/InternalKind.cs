/*
 * Declares an internal enum whose eight members, Zero through Seven, default to int values 0 to 7.
 */
namespace ChartInternals
{
    internal enum InternalKind
    {
        Zero,
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven
    }
}
