// Written from its callers (012's intensity series): what a device buffer holds, kept in the buffer's Tag.
namespace A
{
    internal class CJ
    {
        /// <summary>Size of the buffer in bytes.</summary>
        internal int A;

        /// <summary>Number of vertices (or indices) in the buffer.</summary>
        internal int B;
    }
}
