/*
 * Keeps a ladder of square bitmaps whose sizes halve from the larger requested dimension down to a
 * size at or below 20 pixels, stored smallest first. GetEntry picks the smallest size that fits a
 * request and creates that entry's bitmap, engine texture and GDI+ drawing surface on first use,
 * so later calls reuse them. Dispose releases whatever was created, handing textures back to the
 * engine that made them.
 */
using System;
using Arction.RenderingDefinitions;
using System.Drawing;
using System.Drawing.Imaging;

namespace Arction.RenderingEngine
{
	/// <summary>
    /// Caches square bitmaps and their textures in halving sizes.
    /// </summary>
    internal class TextureBitmapCache : IDisposable
    {
        #region Fieds

        /// <summary>
        /// Halving stops once a size is no longer above this, so the smallest entry is at most 20
        /// pixels.
        /// </summary>
        private const int c_MinTextureSize = 20;
        private TextureBitmapEntry[] sizes;
        private IRenderingEngine engine;

        #endregion

        #region Constructor

        internal TextureBitmapCache(int texWidth, int texHeight, IRenderingEngine engineObject)
        {
            // Initialize collection
            engine = engineObject;
            int size = texWidth;
            if (texHeight > texWidth) size = texHeight;
            // For size 100 the loop counts 100, 50 and 25 and stops at 12; the extra increment
            // adds that 12, giving n = 4.
            int n = 0;
            for (int v = size; v > c_MinTextureSize; v /= 2)
                n++;
            n++;
            sizes = new TextureBitmapEntry[n];
            int s = size;
            // Filled from the end so sizes ascend with index (12, 25, 50, 100 for size 100), which
            // GetEntry's forward search relies on.
            for (int i = n - 1; i >= 0; i--)
            {
                sizes[i] = new TextureBitmapEntry();
                sizes[i].Size = s;
                s /= 2;
            }
        }

        #endregion

        #region Methods

        internal TextureBitmapEntry[] GetEntries()
        {
            return sizes;
        }

        #region IDisposable implementation

        /// <summary>
        /// Disposes object
        /// </summary>
        public void Dispose()
        {
            // Take yourself off the Finalization queue
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Dispose this object
        /// </summary>
        /// <param name="disposing">Dispose all managed objects if is TRUE</param>
        private void Dispose(bool disposing)
        {
            if (!disposing) return;
            if ((sizes != null))
            {
                int sizesLen = sizes.Length;
                for (int index = 0; index < sizesLen; index++)
                {
                    if (sizes[index].Bitmap != null)
                    {
                        sizes[index].Bitmap.Dispose();
                        sizes[index].Bitmap = null;
                    }
                    // A texture id of -1 means no texture exists, so a repeated Dispose skips
                    // entries already released.
                    if (sizes[index].BitmapTextureId >= 0)
                    {
                        engine.DisposeTexture(sizes[index].BitmapTextureId);
                        sizes[index].BitmapTextureId = -1;
                    }
                    if (sizes[index].Graphics != null)
                    {
                        sizes[index].Graphics.Dispose();
                        sizes[index].Graphics = null;
                    }
                }
            }
        }

        #endregion

        internal TextureBitmapEntry GetEntry(int textureWidth, int textureHeight)
        {
            // Returns bitmap
            int n = sizes.Length;
            int size = textureWidth;
            if (textureHeight > textureWidth) size = textureHeight;
            int index = -1;

            // Takes the first, smallest entry at least as large as the larger requested side:
            // 30x40 against 12, 25, 50, 100 picks 50.
            for (int i = 0; i < n; i++)
            {
                if (sizes[i].Size >= size)
                {
                    index = i;
                    break;
                }
            }

            // A request larger than every entry falls back to the largest one, so the bitmap can
            // be smaller than asked.
            if (index < 0)
            {
                index = n - 1;
            }

            if (sizes[index].Bitmap == null)
            {
                sizes[index].Bitmap = new Bitmap(sizes[index].Size, sizes[index].Size);
            }

            if (sizes[index].BitmapTextureId < 0)
            {
                IBitmapData textureData = new BitmapDataWinForms(sizes[index].Bitmap);
                sizes[index].BitmapTextureId = engine.CreateTexture(textureData, 255);
            }

            if (sizes[index].Graphics == null)
            {
                sizes[index].Graphics = Graphics.FromImage(sizes[index].Bitmap);
            }

            return sizes[index];
        }

        #endregion
    }
}
