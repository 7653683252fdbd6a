namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A point style's bitmap texture under the names the series' and the chart's drawing code use (written for
    /// this build from those callers): the texture's index (J, m_iTextureID, m_textureHandle, m_imageId, MP), whether
    /// the style releases its textures (LP: a highlight copy that shares the original's texture does not), and
    /// their release (XDD).
    /// </summary>
    public partial class PointShapeStyleBase<SHAPE>
    {
        internal int J
        {
            get { return m_iTextureIndex; }
            set { m_iTextureIndex = value; }
        }

        /// <summary>By reference: the 3D point line series hands it to the texture release, which resets it.</summary>
        internal ref int m_iTextureID
        {
            get { return ref m_iTextureIndex; }
        }

        internal int m_textureHandle
        {
            get { return m_iTextureIndex; }
            set { m_iTextureIndex = value; }
        }

        internal int m_imageId
        {
            get { return m_iTextureIndex; }
            set { m_iTextureIndex = value; }
        }

        internal int MP
        {
            get { return m_iTextureIndex; }
            set { m_iTextureIndex = value; }
        }

        internal bool LP
        {
            get { return m_bReleaseTextures; }
            set { m_bReleaseTextures = value; }
        }

        internal void XDD()
        {
            ReleaseTextures();
        }
    }
}
