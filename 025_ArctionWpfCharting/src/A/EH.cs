global using ZIndexer = A.EH;
global using fxplg = A.EH;
// Written from its callers (025's XY drawing: axis segment and bar ordering lists and bar groups; 011 names it ZIndexer and fxplg): an item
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
