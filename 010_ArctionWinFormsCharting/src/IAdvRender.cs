namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: an item that keeps draw data and releases it on request (event markers and their
    /// symbols).
    /// </summary>
    internal interface IAdvRender
    {
        void DisposeDrawData();
    }
}
