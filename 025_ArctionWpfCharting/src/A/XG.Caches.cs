// Written from its callers: the line collection keeps the lines QAB.IB builds as a LineListDx11.
namespace A
{
    internal partial class XG : Arction.Wpf.Charting.LineListDx11
    {
    }
}
