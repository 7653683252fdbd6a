// Written from its callers (012's surface series): the index size of 012's Direct3D 9 device (JJ sets it from its index limit).
namespace A
{
    internal enum WI
    {
        /// <summary>16-bit indices (index limit below 66,000).</summary>
        A,
        /// <summary>32-bit indices.</summary>
        B
    }
}
