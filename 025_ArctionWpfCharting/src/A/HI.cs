// Written from its callers: the hit information passed to the mouse handler (LOB) of 012's axes, series and
// annotations.
namespace A
{
    internal enum HI
    {
        C
    }
}
