internal partial class Texture11 : Arction.RenderingEngine.TextureUVBase {
    internal SharpDX.Direct3D11.Texture2D texture;
    internal SharpDX.DXGI.Format format;
    /// <summary>
    /// True when this wrapper took its own COM reference on the texture, through the constructor,
    /// GetRenderTargetSurface or UpdateFromStream; ReleaseTexture then drops that reference.
    /// </summary>
    private bool ownsReference;
    internal bool isShared;
    /// <summary>
    /// The width and height passed here overwrite the ones the chained constructor read from the
    /// texture description.
    /// </summary>
    public Texture11(Arction.RenderingEngine11.RenderingEngine11 renderEngine, SharpDX.Direct3D11.Texture2D sourceTexture, int width, int height, bool addReference = false) : this(sourceTexture, addReference) {
        m_iHeight = height;
        m_iWidth = width;
        m_renderDevice = renderEngine;
    }
    internal float scaleFactor = 1f;
    public Texture11(SharpDX.Direct3D11.Texture2D sourceTexture, bool addReference = false) : base(null) {
        ownsReference = addReference;
        if (sourceTexture != null) {
            texture = sourceTexture;
            // The extra COM reference lets this wrapper and any other holder of the same native
            // texture release it independently.
            if (addReference && texture.NativePointer != System.IntPtr.Zero) {
                System.Runtime.InteropServices.Marshal.AddRef(texture.NativePointer);
            }
            m_iHeight = sourceTexture.Description.Height;
            m_iWidth = sourceTexture.Description.Width;
        }
    }
    public Texture11(Arction.RenderingEngine11.RenderingEngine11 renderEngine, SharpDX.Direct3D11.Texture2D sourceTexture, bool addReference = false) : this(sourceTexture, addReference) {
        m_renderDevice = renderEngine;
    }
    protected override void Dispose(bool disposing) {
        // The native texture is released only on explicit disposal; a finalizer run just drops the
        // managed field.
        if (disposing && texture != null && !texture.IsDisposed && texture.NativePointer != System.IntPtr.Zero) {
            texture.DebugName = null;
            ReleaseTexture(true);
        }
        texture = null;
        base.Dispose(disposing);
    }
    internal void ReleaseTexture(bool disposing = false) {
        if (texture == null) {
            return;
        }
        // Adding and then releasing a reference reads the current COM count without changing it,
        // because Release returns the new count.
        int referenceCount = System.Runtime.InteropServices.Marshal.AddRef(texture.NativePointer);
        referenceCount = System.Runtime.InteropServices.Marshal.Release(texture.NativePointer);
        // A count of 1 means only one reference remains, so the texture is disposed. When
        // disposing, finalization is also suppressed and the engine and object links are cleared.
        if (referenceCount == 1) {
            texture.DebugName = null;
            texture.Dispose();
            texture = null;
            if (disposing) {
                System.GC.SuppressFinalize(this);
                m_renderDevice = null;
                m_object = null;
                return;
            }
        } else if (1 < referenceCount && ownsReference) {
            System.Runtime.InteropServices.Marshal.Release(texture.NativePointer);
        }
    }
    public override Arction.RenderingEngine.TextureUVBase ShallowCopy() {
        // The copy shares the same native texture, and it takes its own reference only when this
        // wrapper owns one.
        return new Texture11(texture, ownsReference);
    }
    public override object GetRenderTargetSurface() {
        // Marks the added reference as owned so that ReleaseTexture will drop it later.
        ownsReference = true;
        System.Runtime.InteropServices.Marshal.AddRef(texture.NativePointer);
        return texture;
    }
    public override unsafe void UpdateFromStream(System.IO.Stream stream) {
        // The stream holds an image file: its decoded BGRA pixels fill a new texture of the old one's device, format
        // and use, at the image's size.
        Arction.RenderingEngine.BitmapDataWinForms image = new Arction.RenderingEngine.BitmapDataWinForms(stream);
        SharpDX.Direct3D11.Texture2DDescription description = texture.Description;
        description.Width = (int)image.GetSize().Width;
        description.Height = (int)image.GetSize().Height;
        // The device is read before the old texture is released because the new texture is created
        // on it. The using block disposes this device wrapper once the new texture exists.
        using (SharpDX.Direct3D11.Device device = texture.Device) {
            ReleaseTexture(false);
            fixed (byte* dataPointer = image.GetData(true)) {
                texture = new SharpDX.Direct3D11.Texture2D(device, description, new SharpDX.DataRectangle(new System.IntPtr(dataPointer), image.GetStride()));
            }
        }
        // The new texture was created here, so its reference counts as owned.
        ownsReference = true;
        UpdateSize();
    }
    public override void UpdateFromObject() {
        throw new System.Exception(StringResources.Get(22015));
    }
    /// <summary>
    /// A size of zero marks a missing or disposed texture.
    /// </summary>
    public override void UpdateSize() {
        if (texture != null && !texture.IsDisposed) {
            m_iWidth = texture.Description.Width;
            m_iHeight = texture.Description.Height;
            return;
        }
        m_iWidth = 0;
        m_iHeight = 0;
    }
    public override bool Equals(object obj) {
        if (obj is Texture11) {
            Texture11 other = obj as Texture11;
            // Two wrappers compare equal when both their m_object and texture fields match.
            return other.m_object == m_object && other.texture == texture;
        }
        return false;
    }
    public override void SaveToFile(string fileName, int format) {
        _ = texture;
    }
    internal bool HasTexture {
        get {
            return texture != null;
        }
    }
}
