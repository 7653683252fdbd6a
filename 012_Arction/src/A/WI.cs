// Written from its callers (012's surface series): the vertex processing of 012's Direct3D 9 device.
namespace A
{
    internal enum WI
    {
        /// <summary>Hardware vertex processing.</summary>
        A,
        /// <summary>Software vertex processing.</summary>
        B
    }
}
