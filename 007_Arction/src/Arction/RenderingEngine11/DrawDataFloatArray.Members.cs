// Members of DrawDataFloatArray under the names the engine's buffer upload (UpdateCpuWritableBuffer) uses: the
// blocks, the window of blocks and the refresh flags are the ones the class holds; the write positions and the
// vertex buffer are added here.
namespace Arction.RenderingEngine11
{
    public partial class DrawDataFloatArray
    {
        internal ref float[][] m_pdaDataAsFloatArrayArray => ref m_aaData;
        internal ref int m_iRenderWindowSize => ref m_iHorDataTypeDistance;
        internal ref int m_iWriteOffsetIndex => ref m_iPtrStrStart;
        internal ref bool m_isDataChanged => ref m_bRefreshAll;
        internal ref bool m_isNewBufferContentData => ref m_bRefreshOnlyData;

        /// <summary>Vertex buffer of the blocks (one float per vertex) and the float count it holds.</summary>
        internal GpuBuffer m_vertexBuffer;
        internal int m_iVertexCountMax;
        /// <summary>Float written next, from the buffer start.</summary>
        internal int m_iWriteVertexDataIndex;
        /// <summary>Block read next, and the block count at which reading wraps to block 0.</summary>
        internal int m_iCircularIndexPos;
        internal int m_iMaxCircularWriteIndex;

        /// <summary>Floats of the blocks from the start block through the window.</summary>
        internal int m_iSizeOfVertex
        {
            get
            {
                int count = 0;
                for (int i = 0, block = m_iPtrStrStart; i < m_iHorDataTypeDistance && m_aaData != null; i++, block = (block + 1) % m_aaData.Length)
                    count += m_aaData[block] == null ? 0 : m_aaData[block].Length;
                return count;
            }
        }

        internal void SetMaxCircularWriteIndexFromVertexCount()
        {
            m_iMaxCircularWriteIndex = m_aaData == null ? 0 : m_aaData.Length;
        }
    }
}
