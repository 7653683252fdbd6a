namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The grid options' interface (written for this build from GridOptions, which implements it; nothing calls the
    /// grid options through it, so it has no members here).
    /// </summary>
    internal interface IGridOptions
    {
    }
}
