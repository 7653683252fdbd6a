/*
 * Picks one of two options, where First is 0 and Second is 1.
 */
namespace A
{
    internal enum TwoStateChoice
    {
        First,
        Second
    };
}
