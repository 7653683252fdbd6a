// Written from its callers (012's surface series, X axis and freeform series run their parallel loops on the thread
// pool when this is set).
namespace Arction.Wpf.Charting.Views
{
    public partial class RenderOptionsCommon
    {
        /// <summary>Parallel loops use the thread pool.</summary>
        internal bool m_bUseThreadPool = true;
    }
}
