// Written from its callers: the polar axis keeps its vertex pools in fields that it only clears.
namespace A
{
    internal class VertexPool
    {
    }
}
