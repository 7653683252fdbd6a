// Written for this build from its callers: the main control restores the floating point unit's precision through
// this name when the rendering engine has not kept it (A.WB.C(A.WB.VB.C)).
using System;

namespace A
{
    /// <summary>The floating point unit's precision control under the main control's names.</summary>
    internal class WB : FPUControl
    {
        /// <summary>Precisions: 64 bits (A), 53 bits, the double precision (C), 24 bits (F).</summary>
        internal enum VB
        {
            A = Precision.Bits64,
            C = Precision.Bits53,
            F = Precision.Bits24,
        }

        /// <summary>Sets the precision; where the C runtime's control function is missing nothing changes.</summary>
        internal static void C(VB precision)
        {
            try
            {
                SetPrecision((Precision)precision);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }
    }
}
