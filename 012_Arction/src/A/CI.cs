// Written from its callers (012's walls): which grid of a wall a set of ticks belongs to.
namespace A
{
    internal enum CI
    {
        /// <summary>The first grid dimension of the wall.</summary>
        B = 1,
        /// <summary>The second grid dimension of the wall.</summary>
        C = 2
    }
}
