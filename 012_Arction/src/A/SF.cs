// Written from its callers (012's pie slice calls it PrimitivesModel): the geometry of one pie slice.
namespace A
{
    internal class SF
    {
        internal object m_owner;
        /// <summary>The whole slice, and its top, side and bottom parts.</summary>
        internal DJ m_mainColumnPieContainer;
        internal DJ m_topContainer;
        internal DJ m_sideContainer;
        internal DJ m_bottomContainer;

        internal SF(object owner)
        {
            m_owner = owner;
        }
    }
}
