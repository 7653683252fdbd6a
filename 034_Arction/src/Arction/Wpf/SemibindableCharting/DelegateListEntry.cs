namespace Arction.Wpf.SemibindableCharting
{
    using System;
    /// <summary>
    /// Represents entry in the delegate list.
    /// </summary>
    internal class DelegateListEntry
    {
        internal Delegate m_deleg;
        internal object[] m_aParams;

        internal DelegateListEntry(Delegate entryDelegate, object[] paramsArray)
        {
            m_deleg = entryDelegate;
            m_aParams = paramsArray;
        }
    }
}
