// Written from its callers: the line collection keeps the lines ZG builds as a LineList.
namespace A
{
    internal partial class XI : Arction.Wpf.Charting.LineList
    {
    }
}
