// Written from its callers: the names the chart's map drawing (025's and 011's) gives a map background's image, its
// flipped copies (for reversed axes), the reversal they were made for and its texture.
namespace Arction.Wpf.Charting.Maps
{
    public partial class MapBackground
    {
        /// <summary>Texture of the image in the rendering engine (negative: none).</summary>
        internal ref int OM
        {
            get { return ref m_iResourceIndex; }
        }

        internal ref int m_iImageLicensedHandle
        {
            get { return ref m_iResourceIndex; }
        }

        /// <summary>The copies of the image for a reversed Y axis (PDB), X axis (QDB) and both (RDB).</summary>
        internal System.Drawing.Image PDB
        {
            get { return m_imageVerticalFlip; }
        }

        internal System.Drawing.Image QDB
        {
            get { return m_imageHorizontalFlip; }
        }

        internal System.Drawing.Image RDB
        {
            get { return m_imageBothFlips; }
        }

        /// <summary>The background's data changed (a new image): the owner is told.</summary>
        internal void YDC(uint flags, string param)
        {
            SendDataChangingMessage(this, this, flags, param ?? "");
        }

        internal void GOD()
        {
            PrepareVerticalFlip();
        }

        internal void HOD()
        {
            PrepareHorizontalFlip();
        }

        internal void IOD()
        {
            PrepareBothFlips();
        }

        /// <summary>Reversal of the Y (SDB) and X (TDB) axis the texture was made for.</summary>
        internal bool SDB
        {
            get { return m_bVerticalFlipState; }
            set { m_bVerticalFlipState = value; }
        }

        internal bool TDB
        {
            get { return m_bHorizontalFlipState; }
            set { m_bHorizontalFlipState = value; }
        }

        /// <summary>The image and its alpha level (011's names).</summary>
        internal System.Drawing.Image m_bitmap
        {
            get { return m_image; }
        }

        /// <summary>The image as the engine's bitmap data (011's map background drawing reads it so).</summary>
        internal Arction.RenderingDefinitions.IBitmapData cjlpu
        {
            get { return m_image != null ? new Arction.RenderingEngine.BitmapDataWinForms(m_image) : null; }
        }

        internal byte m_iImageAlpha
        {
            get { return m_btImageAlpha; }
        }
    }
}
