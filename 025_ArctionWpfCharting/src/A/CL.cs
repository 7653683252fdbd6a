// Written from its callers (the Smith grid lines of GL/EL): the part of the impedance a grid line keeps
// constant. The grid builds its first line as F (resistance) and the others as A (reactance); only C lines
// (reactance) are mirrored below the real axis.
namespace A
{
    internal enum CL
    {
        F = 0,
        A = 1,
        C = A
    }
}
