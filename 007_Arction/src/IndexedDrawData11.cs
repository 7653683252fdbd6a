/*
 * Adds an index array and an index buffer to the Direct3D 11 draw data. The index array starts
 * empty, and a dirty flag is raised whenever the array is replaced or resized, so a consumer can
 * test IndicesDirty and reset it with ClearIndicesDirty. Clones share the source's index array and
 * start dirty with no index buffer.
 */
using Arction.RenderingEngine11;
using System;
using Buffer = SharpDX.Direct3D11.Buffer;

internal class IndexedDrawData11 : DrawData11
{
    #region Assumptions

    /// <summary>
    /// Index Buffer
    /// </summary>
    internal Buffer m_indexBuffer;
    private bool m_indicesDirty;
    private int[] m_indexData = new int[0];

    #endregion

    #region Constructor
    public IndexedDrawData11(RenderingEngine11 re)
        : base(re)
    {
        this.m_indexBuffer = null;
    }

    private IndexedDrawData11(IndexedDrawData11 item)
        : base(item)
    {
        // The index array is shared, not copied, and the clone's index buffer stays null.
        this.m_indexData = item.m_indexData;
        this.m_indicesDirty = true;
    }
    #endregion

    #region Overrides / IndexBuffer

    protected override void Dispose(bool disposing)
    {
        if (disposing && m_indexBuffer != null)
        {
            this.m_indexBuffer.Dispose();
        }
        m_indexBuffer = null;

        base.Dispose(disposing);
    }

    #endregion

    #region Methods

    internal override DrawData11 CloneDrawData()
    {
        return new IndexedDrawData11(this);
    }

    /// <summary>
    /// Writing into the returned array does not raise the dirty flag; only assigning the property
    /// or resizing does.
    /// </summary>
    internal int[] IndexData
    {
        get
        {
            return m_indexData;
        }
        set
        {
            m_indexData = value;
            m_indicesDirty = true;
        }
    }

    internal bool IndicesDirty
    {
        get
        {
            return m_indicesDirty;
        }
    }
    internal void ClearIndicesDirty()
    {
        m_indicesDirty = false;
    }

    /// <summary>
    /// Array.Resize keeps the existing values up to the new size and fills new slots with 0; a
    /// negative size throws.
    /// </summary>
    internal void ResizeIndexData(int iNewSize)
    {
        Array.Resize(ref m_indexData, iNewSize);
        m_indicesDirty = true;
    }
    #endregion
}
