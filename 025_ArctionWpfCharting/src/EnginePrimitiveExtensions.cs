// Written from its callers: 012's annotations, polar axis, polar series and map stencils build their 2D
// primitives through the chart's rendering engine under the names of 012's own device (ZG, AI, HI, DI, CL,
// EI). Here they build the primitive's screen points (A.XI), which the mouse hit tests (A.LF.P) use; the
// bitmap calls of that device (JH, QH, UH, KH: the map tiles' textures) go to the engine's textures, and its
// anti-aliasing and clip calls (DG, SG) to the engine's.
using System;
using System.Collections.Generic;
using Arction.RenderingEngine;
using A;

namespace Arction.Wpf.Charting
{
    internal static partial class EnginePrimitiveExtensions
    {
        private static XI Primitive(PointFloat[] points, DI kind, float width)
        {
            XI primitive = new XI();
            primitive.A = kind;
            primitive.D = width;
            primitive.C = new YI[points != null ? points.Length : 0];
            for (int i = 0; i < primitive.C.Length; i++)
            {
                primitive.C[i].B = points[i].X;
                primitive.C[i].C = points[i].Y;
            }
            return primitive;
        }

        /// <summary>Lines through the points in the style: pairs of points when bLineList is set, else one polyline.</summary>
        internal static XI ZG(this IRenderingEngine engine, PointFloat[] points, bool bLineList, LineStyle style, bool bOption1, bool bOption2)
        {
            XI primitive = Primitive(points, bLineList ? A.DI.LineList : A.DI.LineStrip, style != null ? style.m_fWidth : 1f);
            primitive.G = style;
            return primitive;
        }

        /// <summary>Point shapes at the points.</summary>
        internal static XI AI(this IRenderingEngine engine, PointFloat[] points, PointShapeStyle style, bool bOption1, bool bOption2)
        {
            return Primitive(points, A.DI.PointList, style != null ? style.m_fWidth : 1f);
        }

        /// <summary>
        /// Circle arc from beginAngle to endAngle (radians) about the center: its outline points and bounds are
        /// returned, the primitive is the outline.
        /// </summary>
        internal static XI HI(this IRenderingEngine engine, PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, System.Drawing.Color colorInner, System.Drawing.Color colorOuter, double thickness, ref PointFloat[] outline, ref System.Drawing.RectangleF bounds)
        {
            int segments = Math.Max(8, (int)Math.Ceiling(Math.Abs(endAngle - beginAngle) / (Math.PI / 90.0)));
            outline = new PointFloat[segments + 1];
            for (int i = 0; i <= segments; i++)
            {
                double angle = beginAngle + (endAngle - beginAngle) * i / segments;
                outline[i] = new PointFloat((float)(center.X + radius * Math.Cos(angle)), (float)(center.Y - radius * Math.Sin(angle)));
            }
            bounds = new System.Drawing.RectangleF((float)(center.X - radius), (float)(center.Y - radius), (float)(radius * 2), (float)(radius * 2));
            return Primitive(outline, A.DI.LineStrip, (float)thickness);
        }

        /// <summary>Area between the center and the polyline through the vertices, as triangles.</summary>
        internal static XI DI(this IRenderingEngine engine, PointFloat center, PointFloat[] vertices, System.Drawing.Color fill, bool bReversed)
        {
            List<PointFloat> triangles = new List<PointFloat>();
            for (int i = 0; vertices != null && i + 1 < vertices.Length; i++)
            {
                triangles.Add(center);
                triangles.Add(vertices[i]);
                triangles.Add(vertices[i + 1]);
            }
            return Primitive(triangles.ToArray(), A.DI.G, 1f);
        }

        /// <summary>Closed or open polygon outline.</summary>
        internal static XI EI(this IRenderingEngine engine, PointFloat[] points, System.Drawing.Color color, bool bClosed)
        {
            if (bClosed && points != null && points.Length > 0)
            {
                PointFloat[] closed = new PointFloat[points.Length + 1];
                Array.Copy(points, closed, points.Length);
                closed[points.Length] = points[0];
                points = closed;
            }
            return Primitive(points, A.DI.LineStrip, 1f);
        }

        /// <summary>
        /// Arrow from the first to the second point: the line, and the begin and end caps (a cap is null when its
        /// style is None).
        /// </summary>
        internal static void CL(this IRenderingEngine engine, PointFloat[] points, LineStyle style, ArrowStyle begin, ArrowStyle end, float endSize, out XI rdBegin, out XI rdEnd, out XI rdLine)
        {
            float width = style != null ? style.m_fWidth : 1f;
            rdLine = Primitive(points, A.DI.LineStrip, width);
            rdBegin = begin == ArrowStyle.None || points.Length < 1 ? null : Primitive(new[] { points[0] }, A.DI.PointList, width * Math.Max(1f, endSize) * 2f);
            rdEnd = end == ArrowStyle.None || points.Length < 2 ? null : Primitive(new[] { points[points.Length - 1] }, A.DI.PointList, width * Math.Max(1f, endSize) * 2f);
        }

        /// <summary>
        /// Ring sector between the angles (radians) about the center, with the outer radius and the ring width:
        /// its outline (outer arc, then inner arc back) and bounds are returned, the geometry is the outline.
        /// </summary>
        internal static RenderGeometry PolyFillFromArc2(this IRenderingEngine engine, PointFloat center, double beginAngle, double endAngle, double borderDelta1, double borderDelta2, double radius, System.Drawing.Color colorInner, System.Drawing.Color colorOuter, double width, ref PointFloat[] outline, ref System.Drawing.RectangleF bounds)
        {
            PointFloat[] outer = null;
            engine.HI(center, beginAngle + borderDelta2, endAngle - borderDelta2, 0, 0, radius, colorInner, colorOuter, 1, ref outer, ref bounds);
            double innerRadius = Math.Max(0, radius - width);
            PointFloat[] inner = null;
            System.Drawing.RectangleF innerBounds = new System.Drawing.RectangleF();
            engine.HI(center, beginAngle + borderDelta1, endAngle - borderDelta1, 0, 0, innerRadius, colorInner, colorOuter, 1, ref inner, ref innerBounds);
            outline = new PointFloat[outer.Length + inner.Length + 1];
            Array.Copy(outer, outline, outer.Length);
            for (int i = 0; i < inner.Length; i++)
                outline[outer.Length + i] = inner[inner.Length - 1 - i];
            outline[outline.Length - 1] = outer[0];
            return new RenderGeometry(Primitive(outline, A.DI.LineStrip, 1f));
        }

        /// <summary>Polyline geometry through the points (pairs of points when bLineList is set).</summary>
        internal static RenderGeometry PolyLine(this IRenderingEngine engine, PointFloat[] points, bool bLineList, LineStyle style, bool bOption1, bool bOption2)
        {
            return new RenderGeometry(engine.ZG(points, bLineList, style, bOption1, bOption2));
        }

        /// <summary>Texture of a bitmap (012's engine name; the callers keep it as A.BB).</summary>
        internal static global::A.BB JH(this IRenderingEngine engine, object bitmap, int alpha, bool bOption)
        {
            System.Drawing.Image image = bitmap as System.Drawing.Image;
            if (image == null)
            {
                return null;
            }
            global::A.BB texture = new global::A.BB();
            texture.Texture = engine.CreateTexture(image, alpha);
            return texture;
        }

        /// <summary>True when the texture has to be made again.</summary>
        internal static bool QH(this IRenderingEngine engine, object texture)
        {
            return texture == null;
        }

        internal static void UH(this IRenderingEngine engine, object texture, float x, float y, float width, float height, bool bReversedX = false, bool bReversedY = false)
        {
            // The texture (a map tile) drawn into the rectangle, mirrored along the reversed axes.
            global::A.BB bitmapTexture = texture as global::A.BB;
            if (bitmapTexture == null || bitmapTexture.I || bitmapTexture.Texture < 0 || engine.IsTextureDisposed(bitmapTexture.Texture))
            {
                return;
            }
            engine.DrawTexture(bitmapTexture.Texture, (int)Math.Round(x), (int)Math.Round(y), (int)Math.Round(width), (int)Math.Round(height), bReversedX, bReversedY);
        }

        internal static void KH(this IRenderingEngine engine, object texture)
        {
            // The texture is released on the engine, and the object disposed.
            global::A.BB bitmapTexture = texture as global::A.BB;
            if (bitmapTexture != null && 0 <= bitmapTexture.Texture)
            {
                if (!engine.IsTextureDisposed(bitmapTexture.Texture))
                {
                    engine.DisposeTexture(bitmapTexture.Texture);
                }
                bitmapTexture.Texture = -1;
            }
            IDisposable disposable = texture as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        internal static void DG(this IRenderingEngine engine, bool bEnable)
        {
            // 012's device's anti-aliasing switch.
            engine.EnableAntiAlias(bEnable);
        }

        internal static void SG(this IRenderingEngine engine, System.Drawing.Rectangle clip)
        {
            // 012's device's clip rectangle.
            engine.SetClipRect(clip);
        }
    }
}
