namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A map layer or map item whose draw data can be freed (written for this build from MapLayer and MapItem, which
    /// implement it).
    /// </summary>
    internal interface IExType2
    {
        void FreeDrawData();
    }
}
