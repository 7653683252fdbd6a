/*
 * Adds generic enumeration over the same stored lists by handing a snapshot of them and the
 * reverse flag to MultiListEnumerator<T>.
 */
namespace Arction.Wpf.SemibindableCharting
{
    using System.Collections;
    using System.Collections.Generic;

    internal class MultiList<T> : MultiList, IEnumerable<T>
    {
        public MultiList()
        {
        }

        public MultiList(IList list) : base(list)
        { 
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new MultiListEnumerator<T>(this.m_List.ToArray(), this.m_bReverseOrder);
        }
    }
}
