// Written from their callers (012's map line and region options, 012's legend box events): the chart's change-notice
// lock and depth counter (m_lockObjInvalidateCounter, m_iPauseInvalidateCounter) under those callers' names, and the
// event raising (YXC) with the arguments listed.
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        internal object m_objectInvalidate { get { return m_lockObjInvalidateCounter; } }
        internal object m_toolsLock { get { return m_lockObjInvalidateCounter; } }
        internal int m_toolsRefCount { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }

        internal bool YXC(System.Delegate handler, object arg0)
        {
            return YXC(handler, new object[] { arg0 });
        }

        internal bool YXC(System.Delegate handler, object arg0, object arg1)
        {
            return YXC(handler, new object[] { arg0, arg1 });
        }
    }
}
