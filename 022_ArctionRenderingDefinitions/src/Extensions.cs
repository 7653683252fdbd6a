/*
 * Extension helpers for PointFloat geometry, bulk disposal of collections, and conversion of a
 * ColorRD to a SharpDX RawColor4.
 */
using System;
using System.Collections.Generic;
using SharpDX.Mathematics.Interop;

namespace Arction.RenderingDefinitions
{
    static public class Extensions
    {
        /// <summary>
        /// Quarter-turn rotation: (x, y) becomes (y, -x), so (1, 0) gives (0, -1).
        /// </summary>
        static public PointFloat Orthogonal(this PointFloat src)
        {
            return new PointFloat(src.Y, -src.X);
        }

        /// <summary>
        /// Computes Y over X in double precision; an X of zero gives infinity or NaN rather than an
        /// exception.
        /// </summary>
        static public double Slope(this PointFloat src)
        {
            return src.Y / (double)src.X;
        }

        /// <summary>
        /// Null arrays and items that aren't IDisposable are passed over; the array keeps all its
        /// elements afterwards.
        /// </summary>
        static public void DisposeAll(this object[] list)
        {
            if (list == null)
            {
                return;
            }

            foreach (var item in list)
            {
                if (item is IDisposable)
                {
                    (item as IDisposable).Dispose();
                }
            }
        }

        /// <summary>
        /// Disposes the disposable items, then empties the list, non-disposable items included.
        /// </summary>
        static public void DisposeAllAndClear(this IList<object> list)
        {
            if (list == null)
            {
                return;
            }

            foreach (var item in list)
            {
                if (item is IDisposable)
                {
                    (item as IDisposable).Dispose();
                }
            }
            list.Clear();
        }

        static public void DisposeAllAndClear<T>(this List<T> list) where T : IDisposable
        {
            if (list == null)
            {
                return;
            }

            foreach (var item in list)
            {
                item.Dispose();
            }
            list.Clear();
        }

        static public RawColor4 ToRawColor4(this ColorRD source)
        {
            // Scales each 0–255 component to the 0..1 range by dividing by 255 (128 gives about
            // 0.502), in R, G, B, A order.
            return new RawColor4(source.R / 255f, source.G / 255f, source.B / 255f, source.A / 255f);
        }
    }
}
