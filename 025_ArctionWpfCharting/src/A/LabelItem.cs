// Written from its callers: the polar axis keeps its label items in lists that it only creates and clears.
namespace A
{
    internal class LabelItem
    {
    }
}
