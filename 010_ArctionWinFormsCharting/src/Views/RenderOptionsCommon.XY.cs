namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// Written for this build from its caller (the X axis' per-series scroll work): whether that work runs on the
    /// thread pool instead of threads of its own (off: own threads).
    /// </summary>
    public partial class RenderOptionsCommon
    {
        internal bool m_bUseThreadPool;
    }
}
