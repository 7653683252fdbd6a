using System;
using System.Collections.Generic;
using System.Drawing;
using SharpDX.Direct3D9;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9
    {
        /// <summary>
        /// Bitmaps the GDI+ text path draws its strings into before they are copied to a texture: square bitmaps,
        /// each with a texture of the same size in the engine's texture container, sized to the next power of two
        /// that holds the string (at least 16, at most the back buffer's larger side rounded up). There are two of
        /// each size, handed out in turn, so a string does not overwrite the texture the previous one is drawn
        /// from.
        /// </summary>
        private sealed class SpareBitmapContainer : IDisposable
        {
            internal sealed class BitmapContainer
            {
                internal Bitmap m_bitmap;
                internal Graphics m_graphics;
                internal int m_iMaxDimension;
                internal int m_iTextureUVHashId = -1;
            }

            private readonly RenderingEngine9 m_engine;
            private readonly int m_iLargest;
            private readonly Dictionary<int, BitmapContainer[]> m_containers = new Dictionary<int, BitmapContainer[]>();
            private readonly Dictionary<int, int> m_next = new Dictionary<int, int>();

            internal SpareBitmapContainer(int width, int height, RenderingEngine9 engine)
            {
                m_engine = engine;
                m_iLargest = PowerOfTwo(Math.Max(width, height));
            }

            private static int PowerOfTwo(int size)
            {
                int dimension = 16;
                while (dimension < size)
                    dimension *= 2;
                return dimension;
            }

            internal BitmapContainer OffSwapAndGetNextBitmapContainer(int width, int height)
            {
                int dimension = Math.Min(PowerOfTwo(Math.Max(width, height)), Math.Max(16, m_iLargest));
                BitmapContainer[] pair;
                if (!m_containers.TryGetValue(dimension, out pair))
                {
                    pair = new[] { Create(dimension), Create(dimension) };
                    m_containers[dimension] = pair;
                    m_next[dimension] = 0;
                }
                int next = m_next[dimension];
                m_next[dimension] = 1 - next;
                return pair[next];
            }

            private BitmapContainer Create(int dimension)
            {
                var container = new BitmapContainer();
                container.m_iMaxDimension = dimension;
                container.m_bitmap = new Bitmap(dimension, dimension, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                container.m_graphics = Graphics.FromImage(container.m_bitmap);
                var texture = new DxTexture(new Texture(m_engine.swukp, dimension, dimension, 1, Usage.Dynamic, Format.A8R8G8B8, Pool.Default));
                texture.m_renderDevice = m_engine;
                container.m_iTextureUVHashId = m_engine.m_TextureUVContainer.AddItem(texture, true);
                return container;
            }

            public void Dispose()
            {
                foreach (var pair in m_containers.Values)
                {
                    foreach (var container in pair)
                    {
                        container.m_graphics.Dispose();
                        container.m_bitmap.Dispose();
                        if (m_engine.m_TextureUVContainer != null)
                            m_engine.m_TextureUVContainer.DisposeItem(container.m_iTextureUVHashId);
                    }
                }
                m_containers.Clear();
            }
        }
    }
}
