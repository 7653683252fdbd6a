// Written from its callers (012's pie slice keeps one as its cached render data).
namespace A
{
    internal partial class XI
    {
    }
}
