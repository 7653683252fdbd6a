/*
 * Holds the data for one drawable of the Direct3D 11 engine: vertices in one of several typed
 * arrays, optional texture coordinates, vectors and indices, a texture or engine texture slot, up
 * to five GPU buffers and drawing parameters. When more than one vertex array is set, the
 * accessors use the first non-null one in a fixed order, and UpdateDataInfo derives the vertex
 * count, stride and kind from its own order. Construction adds a weak reference to the instance to
 * the engine's list, and Dispose removes it again. The copy constructor clones most arrays and
 * takes extra references on a shared texture. After replacing a vertex array, call
 * MarkVertexDataDirty so the cached array is looked up again.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Buffer = SharpDX.Direct3D11.Buffer;
using Vector2 = SharpDX.Vector2;
using Vector3 = SharpDX.Vector3;

internal partial class DrawData11 : Arction.RenderingEngine.DrawData
{
    #region Classes

    /// <summary>
    /// Set by UpdateDataInfo from whichever vertex array it finds first; that method never chooses
    /// None or Reserved, and None (0) is the value until it runs.
    /// </summary>
    internal enum VertexDataKind
    {
        None,
        Lines,
        Points,
        Planes,
        Text,
        Vector3Color,
        Vector4Color,
        Vector3Normal,
        Vector3Value,
        Vector3,
        Reserved,
    }
    #endregion

    #region Member fields

    /// <summary>
    /// Weak handle on this instance's node in the engine list; it stays null when the engine has no
    /// list and for copies, which are not registered.
    /// </summary>
    internal WeakReference m_listNode;

    /// <summary>
    /// The data type that is being used.
    /// </summary>
    [NonSerialized] 
    internal VertexDataKind m_dataKind;

    [NonSerialized] internal InputLayout m_inputLayout;

    /// <summary>
    /// If several of these arrays are set, each accessor below uses the first non-null one in its
    /// own search order.
    /// </summary>
    [NonSerialized] internal tgkxv[] m_lineVertices;
    [NonSerialized] internal tgkxw[] m_pointVertices;
    [NonSerialized] internal tgkxs[] m_planeVertices;
    [NonSerialized] internal tgkxt[] m_textVertices;
    [NonSerialized] internal Arction.RenderingEngine.Vector3ColorInt[] m_vector3ColorVertices;
    [NonSerialized] internal tgkxq[] m_vector4ColorVertices;
    [NonSerialized] internal tgkxr[] m_normalVertices;
    [NonSerialized] internal Arction.RenderingEngine.Vector3Value[] m_valueVertices;
    [NonSerialized] internal Vector3[] m_positions;
    [NonSerialized] internal Arction.RenderingDefinitions.PointFloat[] m_points2D;
    [NonSerialized] internal Vector2[] m_textureCoordinates;
    [NonSerialized] internal Vector3[] m_vectors;
    [NonSerialized] internal Vector3[] m_textureCoordinates3D;
    internal int[] m_indices;

    internal float m_parameter1;
    internal float m_parameter2;
    internal float m_parameter3;
    internal bool m_option;

    internal uint[] m_uintIndices;
    internal int m_colorArgb;

    /// <summary>
    /// Filled lazily by CachedData and cleared by MarkVertexDataDirty and Dispose.
    /// </summary>
    private dynamic m_dataCache;

    [NonSerialized] internal tgkya m_texture;
    /// <summary>
    /// -1 means no engine texture slot; 0 or more is a slot this instance holds a reference to.
    /// </summary>
    internal int m_textureSlot;

    [NonSerialized] internal tgkwq m_bufferInfo;

    [NonSerialized] internal Buffer m_buffer0;
    [NonSerialized] internal Buffer m_buffer1;
    [NonSerialized] internal Buffer m_buffer2;
    [NonSerialized] internal Buffer m_buffer3;
    [NonSerialized] internal Buffer m_buffer4;

    [NonSerialized] internal PrimitiveTopology m_topology;

    internal int m_vertexCount;
    internal int m_parameterA;
    internal int m_parameterB;
    internal int m_vertexStride;
    internal int m_parameterC;

    internal float m_lineWidth;
    [NonSerialized] internal Arction.RenderingDefinitions.LineJointMitering m_lineJointMitering;

    [NonSerialized] internal ShaderResourceView m_shaderResourceView;

    internal bool m_option2;
    [NonSerialized]
    internal RenderingEngine11 m_re;

    #endregion

    /// <summary>
    /// Copies the new name into the buffer info only if it already exists; a buffer info created
    /// later does not get the name here.
    /// </summary>
    protected override void NameChanged()
    {
        if (m_bufferInfo != null)
        {
            m_bufferInfo.iravi = m_Name;
        }
    }

    #region Methods

    /// <summary>
    /// Sets the vertex count, the stride in bytes and the data kind from the first non-null array
    /// in this order: planes, Vector3 color, Vector4 color, positions, normals, lines, points,
    /// text, values. This order differs from Data and DataType, so with two arrays set the kind
    /// chosen here can describe a different array than Data returns. If no array is set, all three
    /// fields keep their previous values.
    /// </summary>
    internal void UpdateDataInfo()
    {
        if (m_planeVertices != null)
        {
            m_vertexCount = m_planeVertices.Length;
            m_vertexStride = 12;
            m_dataKind = VertexDataKind.Planes;
        }
        else if (m_vector3ColorVertices != null)
        {
            m_vertexCount = m_vector3ColorVertices.Length;
            m_vertexStride = 16;
            m_dataKind = VertexDataKind.Vector3Color;
        }
        else if (m_vector4ColorVertices != null)
        {
            m_vertexCount = m_vector4ColorVertices.Length;
            m_vertexStride = 28;
            m_dataKind = VertexDataKind.Vector4Color;
        }
        else if (m_positions != null)
        {
            // Positions are plain Vector3 values, so the 12-byte stride is three 4-byte floats.
            m_vertexCount = m_positions.Length;
            m_vertexStride = 12;
            m_dataKind = VertexDataKind.Vector3;
        }
        else if (m_normalVertices != null)
        {
            m_vertexCount = m_normalVertices.Length;
            m_vertexStride = 28;
            m_dataKind = VertexDataKind.Vector3Normal;
        }
        else if (m_lineVertices != null)
        {
            m_vertexCount = m_lineVertices.Length;
            m_vertexStride = 20;
            m_dataKind = VertexDataKind.Lines;
        }
        else if (m_pointVertices != null)
        {
            m_vertexCount = m_pointVertices.Length;
            m_vertexStride = 36;
            m_dataKind = VertexDataKind.Points;
        }
        else if (m_textVertices != null)
        {
            m_vertexCount = m_textVertices.Length;
            m_vertexStride = 12;
            m_dataKind = VertexDataKind.Text;
        }
        else if (m_valueVertices != null)
        {
            m_vertexCount = m_valueVertices.Length;
            m_vertexStride = 16;
            m_dataKind = VertexDataKind.Vector3Value;
        }

    }

    /// <summary>
    /// Cached reference to the current vertex data.
    /// </summary>
    internal object CachedData
    {
        // Looks up the first non-null array once and returns it until MarkVertexDataDirty clears
        // it, so replacing an array without that call leaves the old array here. When every array
        // is null the cache stays null and the search runs again on each read.
        get
        {
            if (this.m_dataCache == null)
            {
                if (m_lineVertices != null)
                {
                    this.m_dataCache = m_lineVertices;
                }
                else if (m_pointVertices != null)
                {
                    this.m_dataCache = m_pointVertices;
                }
                else if (m_planeVertices != null)
                {
                    this.m_dataCache = m_planeVertices;
                }
                else if (m_textVertices != null)
                {
                    this.m_dataCache = m_textVertices;
                }
                else if (m_vector3ColorVertices != null)
                {
                    this.m_dataCache = m_vector3ColorVertices;
                }
                else if (m_vector4ColorVertices != null)
                {
                    this.m_dataCache = m_vector4ColorVertices;
                }
                else if (m_positions != null)
                {
                    this.m_dataCache = m_positions;
                }
                else if (m_normalVertices != null)
                {
                    this.m_dataCache = m_normalVertices;
                }
                else if (m_valueVertices != null)
                {
                    this.m_dataCache = m_valueVertices;
                }
                else
                {
                    this.m_dataCache = null;
                }
            }
            return this.m_dataCache;
        }
    }

    /// <summary>
    /// Type of the data.
    /// </summary>
    internal Type DataType
    {
        get
        {
            if (m_lineVertices != null) { return m_lineVertices.GetType(); }
            if (m_pointVertices != null) { return m_pointVertices.GetType(); }
            if (m_planeVertices != null) { return m_planeVertices.GetType(); }
            if (m_textVertices != null) { return m_textVertices.GetType(); }
            if (m_vector3ColorVertices != null) { return m_vector3ColorVertices.GetType(); }
            if (m_vector4ColorVertices != null) { return m_vector4ColorVertices.GetType(); }
            if (m_positions != null) { return m_positions.GetType(); }
            if (m_normalVertices != null) { return m_normalVertices.GetType(); }
            if (m_valueVertices != null) { return m_valueVertices.GetType(); }
            // Thrown when no vertex array is set; Data, DataList and DataLength return null or 0
            // in that case instead.
            throw new ArgumentException(tgkyp.hmfno(22137));
        }
    }

    /// <summary>
    /// Data vertex / color data, etc depending on the drawable.
    /// </summary>
    internal object Data
    {
        // Searches in the same order as DataType, so Data.GetType() equals DataType whenever an
        // array is set.
        get
        {
            if (m_lineVertices != null) { return m_lineVertices; }
            if (m_pointVertices != null) { return m_pointVertices; }
            if (m_planeVertices != null) { return m_planeVertices; }
            if (m_textVertices != null) { return m_textVertices; }
            if (m_vector3ColorVertices != null) { return m_vector3ColorVertices; }
            if (m_vector4ColorVertices != null) { return m_vector4ColorVertices; }
            if (m_positions != null) { return m_positions; }
            if (m_normalVertices != null) { return m_normalVertices; }
            if (m_valueVertices != null) { return m_valueVertices; }
            return null;
        }
    }

    /// <summary>
    /// Data vertex / color data, etc depending on the drawable.
    /// </summary>
    internal IList DataList
    {
        // Every vertex array is one-dimensional and so implements IList; elements read through it
        // come back boxed.
        get
        {
            if (m_lineVertices != null) { return m_lineVertices; }
            if (m_pointVertices != null) { return m_pointVertices; }
            if (m_planeVertices != null) { return m_planeVertices; }
            if (m_textVertices != null) { return m_textVertices; }
            if (m_vector3ColorVertices != null) { return m_vector3ColorVertices; }
            if (m_vector4ColorVertices != null) { return m_vector4ColorVertices; }
            if (m_positions != null) { return m_positions; }
            if (m_normalVertices != null) { return m_normalVertices; }
            if (m_valueVertices != null) { return m_valueVertices; }
            return null;
        }
    }

    /// <summary>
    /// Returns the element count of the first non-null array in the order listed here, or 0 when
    /// none of these is set.
    /// </summary>
    internal int DataLength
    {
        get
        {
            if (m_lineVertices != null) { return m_lineVertices.Length; }
            if (m_pointVertices != null) { return m_pointVertices.Length; }
            if (m_planeVertices != null) { return m_planeVertices.Length; }
            if (m_vector3ColorVertices != null) { return m_vector3ColorVertices.Length; }
            if (m_vector4ColorVertices != null) { return m_vector4ColorVertices.Length; }
            if (m_positions != null) { return m_positions.Length; }
            if (m_normalVertices != null) { return m_normalVertices.Length; }
            if (m_valueVertices != null) { return m_valueVertices.Length; }
            return 0;
        }
    }

    /// <summary>
    /// Returns true if this drawdata instance contains vertex texture coordinate data.
    /// </summary>
    internal bool HasTextureCoordinates
    {
        // Empty arrays count as having no coordinates; either the 2D set or the 3D set is enough.
        get { return (m_textureCoordinates != null && m_textureCoordinates.Length > 0) || (m_textureCoordinates3D != null && m_textureCoordinates3D.Length > 0); }
    }

    /// <summary>
    /// Returns true if this drawdata instance contains indices data.
    /// </summary>
    internal bool HasIndices
    {
        // Only m_indices is checked; m_uintIndices does not count here.
        get { return m_indices != null && m_indices.Length > 0; }
    }
    #endregion

    /// <summary>
    /// Starts with white and no texture slot. If the engine keeps a list, it appends a weak
    /// reference to this instance under the list's lock and keeps a weak reference to the new node
    /// for Dispose. The list holds only weak references, so it does not keep the instance alive. A
    /// null engine throws at the first access.
    /// </summary>
    public DrawData11(RenderingEngine11 re)
    {
        var color = ColorRD.White;
        m_colorArgb = color.ToArgb();
        m_textureSlot = -1;

        if (re.kmkbm != null)
        {
            lock (re.kmkbm)
            {
                this.m_listNode = new WeakReference(re.kmkbm.AddLast(new WeakReference(this)));
            }
        }
        this.m_re = re;
    }

    /// <summary>
    /// Copy used by CloneDrawData. Positions, uint indices, the input layout and the texture are
    /// shared by reference, and the other arrays are shallow clones. GPU buffers, the buffer info,
    /// the shader resource view and the float, bool and option parameters are not copied, and the
    /// copy is not added to the engine list.
    /// </summary>
    protected DrawData11(DrawData11 item)
    {
        // The defaults are set first and then overwritten from the source below.
        var color = ColorRD.White;
        m_colorArgb = color.ToArgb();
        m_textureSlot = -1;

        this.m_positions = item.m_positions;
        this.m_colorArgb = item.m_colorArgb;
        this.m_uintIndices = item.m_uintIndices;
        this.m_parameterA = item.m_parameterA;
        this.m_inputLayout = item.m_inputLayout;
        this.m_parameterB = item.m_parameterB;
        InstanceDataDirty = true;

        this.m_parameterC = item.m_parameterC;
        this.m_lineJointMitering = item.m_lineJointMitering;
        this.m_lineWidth = item.m_lineWidth;
        this.m_topology = item.m_topology;
        this.m_texture = item.m_texture;
        this.m_textureSlot = item.m_textureSlot;

        this.m_lineVertices = item.m_lineVertices == null ? null : (tgkxv[])item.m_lineVertices.Clone();
        this.m_pointVertices = item.m_pointVertices == null ? null : (tgkxw[])item.m_pointVertices.Clone();
        this.m_planeVertices = item.m_planeVertices == null ? null : (tgkxs[])item.m_planeVertices.Clone();
        this.m_textVertices = item.m_textVertices == null ? null : (tgkxt[])item.m_textVertices.Clone();
        this.m_vector3ColorVertices = item.m_vector3ColorVertices == null ? null : (Arction.RenderingEngine.Vector3ColorInt[])item.m_vector3ColorVertices.Clone();
        this.m_vector4ColorVertices = item.m_vector4ColorVertices == null ? null : (tgkxq[])item.m_vector4ColorVertices.Clone();
        this.m_normalVertices = item.m_normalVertices == null ? null : (tgkxr[])item.m_normalVertices.Clone();
        this.m_valueVertices = item.m_valueVertices == null ? null : (Arction.RenderingEngine.Vector3Value[])item.m_valueVertices.Clone();
        this.m_points2D = item.m_points2D == null ? null : (Arction.RenderingDefinitions.PointFloat[])item.m_points2D.Clone();
        this.m_textureCoordinates = item.m_textureCoordinates == null ? null : (Vector2[])item.m_textureCoordinates.Clone();
        this.m_vectors = item.m_vectors == null ? null : (Vector3[])item.m_vectors.Clone();
        this.m_textureCoordinates3D = item.m_textureCoordinates3D == null ? null : (Vector3[])item.m_textureCoordinates3D.Clone();
        this.m_indices = item.m_indices == null ? null : (int[])item.m_indices.Clone();

        this.m_vertexCount = item.m_vertexCount;
        this.m_vertexStride = item.m_vertexStride;
        this.m_dataKind = item.m_dataKind;
        this.m_re = item.m_re;

        // Marks the cloned vertex data dirty and clears the cached array.
        MarkVertexDataDirty();
        if (m_textureSlot >= 0)
        {
            // Increment reference counter
            m_re.AddReferenceToTexture(m_textureSlot, 1);
        }

        // The copy shares m_texture, and each instance calls m_texture.Dispose in DisposeTextures,
        // so an extra native reference is added here to balance the second release.
        if (m_texture != null && m_texture.glcxe)
        {
            Marshal.AddRef(this.m_texture.wfavo.NativePointer);
        }
    }

    /// <summary>
    /// Overridden by IndexedDrawData11 so that a clone keeps the derived type.
    /// </summary>
    internal virtual DrawData11 CloneDrawData()
    {
        return new DrawData11(this);
    }

    /// <summary>
    /// Marks vertex data dirty and clears the cached data reference.
    /// </summary>
    public override void MarkVertexDataDirty()
    {
        base.MarkVertexDataDirty();
        m_dataCache = null;
    }

    #region Overrides

    /// <summary>
    /// With disposing true, it removes the list node under the list's lock and releases the buffer
    /// info, the five buffers, the shader resource view and the textures. In every case it then
    /// clears the references. DisposeTextures must run before m_re is cleared, because it needs the
    /// engine to release the texture slot.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The node is reached through a weak reference, so removal is skipped if the node has
            // already been collected.
            if (m_listNode != null && m_listNode.IsAlive && m_listNode.Target != null)
            {
                var node = this.m_listNode.Target as LinkedListNode<WeakReference>;
                lock (node.List)
                {
                    node.List.Remove(node);
                }
                this.m_listNode.Target = null;
            }

            if (m_bufferInfo != null)
            {
                RenderingEngineBase.DisposeItem(ref m_bufferInfo);
            }
            if (m_buffer0 != null)
            {
                RenderingEngineBase.DisposeItem(ref m_buffer0);
            }
            if (m_buffer1 != null)
            {
                RenderingEngineBase.DisposeItem(ref m_buffer1);
            }
            if (m_buffer2 != null)
            {
                RenderingEngineBase.DisposeItem(ref m_buffer2);
            }
            if (m_buffer3 != null)
            {
                RenderingEngineBase.DisposeItem(ref m_buffer3);
            }
            if (m_buffer4 != null)
            {
                RenderingEngineBase.DisposeItem(ref m_buffer4);
            }
            if (m_shaderResourceView != null)
            {
                this.m_shaderResourceView.Dispose();
                this.m_shaderResourceView = null;
            }

            DisposeTextures();
        }

        m_dataCache = null;
        m_listNode = null;
        m_bufferInfo = null;
        m_shaderResourceView = null;
        m_texture = null;

        m_buffer0 = null;
        m_buffer1 = null;
        m_buffer2 = null;
        m_buffer3 = null;
        m_buffer4 = null;
        m_inputLayout = null;
        m_re = null;

        base.Dispose(disposing);
    }

    /// <summary>
    /// Releases the engine texture slot and drops the engine reference, so later calls skip the
    /// slot; it then disposes the texture object and clears it.
    /// </summary>
    public override void DisposeTextures()
    {
        base.DisposeTextures();

        if (m_re != null)
        {
            if (m_textureSlot >= 0)
            {
                var textureSlot = m_textureSlot;
                m_textureSlot = -1;  // must be assigned here before the dispose call. -1 == no tex    
                m_re.DisposeTexture(textureSlot);
            }
            m_re = null;
        }

        if (m_texture != null)
        {
            m_texture.Dispose();
            this.m_texture = null;
        }
    }
    #endregion
}
