// Written from its callers: the GDI shapes of an annotation; the annotations keep them in fields and pass
// them out, and assign only null.
namespace A
{
    internal class XG
    {
    }
}
