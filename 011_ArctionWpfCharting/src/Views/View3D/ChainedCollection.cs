// Written from its callers (View3D enumerates its 3D series lists as one collection, in the order they are appended).
using System.Collections;
using System.Collections.Generic;

namespace Arction.Wpf.Charting.Views.View3D
{
    internal class ChainedCollection<T> : IEnumerable<T>
    {
        private readonly List<IList> m_parts = new List<IList>();

        /// <summary>Appends a list; a null list adds nothing.</summary>
        internal void Append(IList part)
        {
            if (part != null)
            {
                m_parts.Add(part);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (IList part in m_parts)
            {
                foreach (object item in part)
                {
                    yield return (T)item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
