using System.Diagnostics;

namespace Arction.DirectXFiles
{
    /// <summary>
    /// <para>Internal class which is used by library.</para>
    /// </summary>
    public class AssemblyID
    {
        /// <summary>
        /// Private and never called; it exists only to reference System.Diagnostics.
        /// </summary>
        void EnsureSystemReference()
        {
            // The process is never started; the using block just disposes it.
            using (new Process()) { }
        }
    }
}
