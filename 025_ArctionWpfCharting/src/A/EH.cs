global using ZIndexer = A.EH;

// Written from its callers (025's XY drawing: axis segment and bar ordering lists; 011 names it ZIndexer): an item
// sorted by its index.
namespace A
{
    internal class EH
    {
        /// <summary>The sort key.</summary>
        internal int A;

        internal int m_iZIndex
        {
            get { return A; }
            set { A = value; }
        }
    }
}
