/*
 * Keeps a ladder of square buffers whose sizes halve from the larger of the given width and height
 * down to the first size at or below 20, stored smallest first. GetBuffer picks the smallest rung
 * that covers the larger edge of a request. The first time it picks a rung, it creates that rung's
 * bitmap, then an engine texture and a Graphics built from that bitmap. Dispose releases whichever
 * of these each rung holds. GetBuffers hands out the same array, so callers and this class share
 * the entries.
 */
using System;
using System.Drawing;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// A class for generating buffers
    /// </summary>
    internal class BufferGenerator : IDisposable
    {
        #region Variables

        /// <summary>
        /// smallest buffer size; sizes are halved until they reach this limit
        /// </summary>
        private const int MinBufferSize = 20;

        /// <summary>
        /// generated buffers
        /// </summary>
        private BufferEntry[] buffers;

        /// <summary>
        /// Engine that creates each rung's texture in GetBuffer and disposes it again in Dispose.
        /// </summary>
        private Arction.RenderingEngine.IRenderingEngine renderingEngine;

        #endregion

        #region Constructor and Dispose

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="width">amount of width</param>
        /// <param name="height">amount of height</param>
        /// <param name="engine">rendering engine</param>
        internal BufferGenerator(int width, int height, Arction.RenderingEngine.IRenderingEngine engine)
        {
            renderingEngine = engine;
            int maxSize = width;
            if (height > width)
            {
                maxSize = height;
            }

            int count = 0;
            int size;

            // Counts how many halvings stay above the minimum. For 300x100, s runs 300, 150, 75,
            // 37 (count 4) and stops at 18.
            for (int s = maxSize; s > MinBufferSize; s /= 2)
            {
                count++;
            }
            // Adds the final rung that falls at or below the minimum, giving 5 rungs for the
            // 300x100 case. Input of 20 or less gives a single rung of that size.
            count++;

            buffers = new BufferEntry[count];
            size = maxSize;
            // Fills the array from the top down, so index 0 is the smallest. For 300x100 the sizes
            // are 18, 37, 75, 150, 300; integer halving truncates 75 to 37.
            for (int i = count - 1; 0 <= i; i--)
            {
                buffers[i] = new BufferEntry();
                buffers[i].size = size;
                size /= 2;
            }
        }

        /// <summary>
        /// Returns the live array rather than a copy, so any change a caller makes to an entry is
        /// seen by GetBuffer and Dispose.
        /// </summary>
        internal BufferEntry[] GetBuffers()
        {
            return buffers;
        }

        /// <summary>
        /// Disposes disposable resources.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Each released resource is nulled, or its id set to -1, so a second call finds nothing
        /// left to release.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (buffers != null)
                {
                    int count = buffers.Length;
                    for (int i = 0; i < count; i++)
                    {
                        if (buffers[i].bitmap != null)
                        {
                            buffers[i].bitmap.Dispose();
                            buffers[i].bitmap = null;
                        }
                        if (0 <= buffers[i].textureId)
                        {
                            renderingEngine.DisposeTexture(buffers[i].textureId);
                            buffers[i].textureId = -1;
                        }
                        if (buffers[i].graphics != null)
                        {
                            buffers[i].graphics.Dispose();
                            buffers[i].graphics = null;
                        }
                    }
                }
            }
        }

        #endregion Constructor and Dispose

        /// <summary>
        /// Returns a buffer
        /// </summary>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <returns>suitable buffer</returns>
        internal BufferEntry GetBuffer(int width, int height)
        {
            // Uses the larger edge because every rung is square.
            int count = buffers.Length;
            int maxSize = width;
            if (height > width)
            {//larger edge
                maxSize = height;
            }

            // The array ascends, so the first match is the smallest fitting rung. Against sizes
            // 18, 37, 75, 150, 300, a 100x60 request picks 150 at index 3.
            int index = -1;
            for (int i = 0; i < count; i++)
            {
                if (buffers[i].size >= maxSize)
                {
                    index = i;
                    break;
                }
            }
            // Nothing fits, for example a 400x50 request, so the largest rung is returned even
            // though it is smaller than asked.
            if (index < 0)
            {
                index = count - 1;
            }

            // The bitmap must exist first because both the texture and the Graphics are built from
            // it.
            if (buffers[index].bitmap == null)
            {
                buffers[index].bitmap = new Bitmap(buffers[index].size, buffers[index].size);
            }
            if (buffers[index].textureId < 0)
            {
                Arction.RenderingDefinitions.IBitmapData bitmapData = new Arction.RenderingEngine.BitmapDataWinForms(buffers[index].bitmap);
                buffers[index].textureId = renderingEngine.CreateTexture(bitmapData, 255);
            }
            if (buffers[index].graphics == null)
            {
                buffers[index].graphics = Graphics.FromImage(buffers[index].bitmap);
            }
            return buffers[index];
        }
    }
}
