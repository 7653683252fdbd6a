using A;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: a node that its sub-nodes take as parent through SetParentPropertyMap
    /// (AxisBase passes itself to its tick styles, grids and custom ticks).
    /// </summary>
    internal interface IPropertyMapParent : JE
    {
    }
}
