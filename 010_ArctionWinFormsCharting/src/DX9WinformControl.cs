namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The window contract of the Direct3D 9 control of the older chart, as the chart declares it implements it
    /// (written for this build from that declaration; the contract has no members that the chart uses).
    /// </summary>
    internal static class DX9WinformControl
    {
        internal interface IRenderWindow
        {
        }
    }
}
