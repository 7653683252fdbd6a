// Written from their callers (012's map line and region options): the chart's change-notice lock and depth counter
// (m_lockObjInvalidateCounter, m_iPauseInvalidateCounter) under those callers' names.
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        internal object m_objectInvalidate { get { return m_lockObjInvalidateCounter; } }
        internal object m_toolsLock { get { return m_lockObjInvalidateCounter; } }
        internal int m_toolsRefCount { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }
    }
}
