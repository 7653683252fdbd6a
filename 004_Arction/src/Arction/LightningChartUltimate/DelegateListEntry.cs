/*
 * Pairs a delegate with its argument array; the constructor stores both references as given,
 * without copying.
 */
using System;

namespace Arction.LightningChartUltimate
{
  internal class DelegateListEntry
  {
    internal DelegateListEntry(Delegate entryDelegate, object[] paramsArray)
    {
      this.m_deleg = entryDelegate;
      this.m_aParams = paramsArray;
    }
    internal Delegate m_deleg;
    internal object[] m_aParams;
  }
}
