using System;
using System.Collections.Generic;
using A;
using Arction.WinForms.Charting.Maps;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The helpers above under the names the maps, tile layers and the chart's other builds call them by (written for
    /// this build from those callers), and the two table helpers of the map layers. Called as ExtensionsClass.X(...)
    /// where the chart has a field of the same name.
    /// </summary>
    public static partial class ExtensionsClass
    {
        internal static bool SB(LightningChartUltimate chart, bool ignored = false)
        {
            return IsValid(chart, ignored);
        }

        /// <summary>Whether the chart takes the item's actions (raises its events): it exists.</summary>
        internal static bool ItemHasActiveAction(LightningChartUltimate chart, bool ignored = false)
        {
            return IsValid(chart, ignored);
        }

        /// <summary>A point in device independent pixels as a point on the drawing surface (device pixels).</summary>
        internal static Arction.RenderingDefinitions.PointInt DIPToSurface(System.Drawing.Point point, DipConversionMode mode)
        {
            return new Arction.RenderingDefinitions.PointInt((int)DpiHelper.DipToPx(point.X, true), (int)DpiHelper.DipToPx(point.Y, false));
        }

        internal static bool IsInVisualTree(LightningChartUltimate chart, bool ignored = false)
        {
            return IsValid(chart, ignored);
        }

        internal static void BC(LightningChartUltimate chart, ref int textureId)
        {
            DisposeTexture(chart, ref textureId);
        }

        internal static void KC<T>(IList<T> items) where T : YB
        {
            ApplyAll(items);
        }

        internal static void DisposeDrawData(Arction.RenderingEngine.DrawData drawData)
        {
            if (drawData != null)
                drawData.Dispose();
        }

        /// <summary>The point as the engine takes it (the chart and the engine share one point type).</summary>
        internal static Arction.RenderingDefinitions.PointFloat ConvertPoint(Arction.RenderingDefinitions.PointFloat point)
        {
            return point;
        }

        /// <summary>The shape data for the engine from a point shape's look, with the given shape and texture.</summary>
        internal static Arction.RenderingDefinitions.PointShapeData XC(this IE info, Arction.RenderingDefinitions.Shape shape, int textureId)
        {
            return info.ToPointShapeData(shape, textureId);
        }

        internal static Arction.RenderingDefinitions.PointFloat CB(this Arction.RenderingDefinitions.PointFloat point)
        {
            return point;
        }

        internal static Arction.RenderingDefinitions.PointFloat ToRenderPoint(Arction.RenderingDefinitions.PointFloat point)
        {
            return point;
        }

        /// <summary>Disposes every map item of the table; null entries are skipped.</summary>
        internal static void DisposeTable(this MapItem[] items)
        {
            DisposeItems(items);
        }

        /// <summary>Frees the draw data of every map item of the table; null entries are skipped.</summary>
        internal static void FreeTable(this MapItem[] items)
        {
            if (items == null)
                return;
            foreach (MapItem item in items)
            {
                if (item != null)
                    ((IExType2)item).FreeDrawData();
            }
        }

        /// <summary>The rectangle in whole pixels (rounded).</summary>
        internal static System.Drawing.Rectangle RC(this System.Drawing.RectangleF rect)
        {
            return System.Drawing.Rectangle.Round(rect);
        }

        /// <summary>Disposes of the array's disposable items (a map line's cached items).</summary>
        internal static void CleanArr(object[] items)
        {
            items.DisposeItems();
        }

        /// <summary>The point as the engine's point (one PointFloat in this build: the same point).</summary>
        internal static Arction.RenderingDefinitions.PointFloat CastToRF(Arction.RenderingDefinitions.PointFloat point)
        {
            return point;
        }

        internal static Arction.RenderingDefinitions.PointFloat CastRF(Arction.RenderingDefinitions.PointFloat point)
        {
            return point;
        }

        internal static Arction.RenderingDefinitions.PointFloat EB(this Arction.RenderingDefinitions.PointFloat point)
        {
            return point;
        }

        internal static Arction.RenderingDefinitions.PointFloat BB(this Arction.RenderingDefinitions.PointFloat point)
        {
            return point;
        }

        internal static Arction.RenderingDefinitions.PointFloat ToRenderingPoint(Arction.RenderingDefinitions.PointFloat point)
        {
            return point;
        }

        /// <summary>Where the circle of the radius about the center crosses the rectangle's edges.</summary>
        internal static List<Arction.RenderingDefinitions.PointFloat> CircleIntersections(System.Drawing.RectangleF rect, Arction.RenderingDefinitions.PointFloat center, double radius)
        {
            return rect.GetBoundaryPoints(center, radius);
        }

        /// <summary>Where the ray from the origin through the point (up to the point) crosses the rectangle's edges.</summary>
        internal static List<Arction.RenderingDefinitions.PointFloat> IntersectRayWithRect(System.Drawing.RectangleF rect, Arction.RenderingDefinitions.PointFloat origin, Arction.RenderingDefinitions.PointFloat point)
        {
            return rect.GetBoundaryPointsBetween(origin, point);
        }

        /// <summary>The point of the list nearest to the target (the target itself for an empty list).</summary>
        internal static Arction.RenderingDefinitions.PointFloat NearestPoint(List<Arction.RenderingDefinitions.PointFloat> points, Arction.RenderingDefinitions.PointFloat target)
        {
            return points.Nearest(target);
        }

        /// <summary>Zooms a polar or Smith view back to its whole circle: scale 1 about the circle's center.</summary>
        internal static void ZoomToFit(this Arction.WinForms.Charting.Views.ViewRound.ViewRoundBase view, ZoomAreaRound area)
        {
            view.SetZoomScale(1f);
            view.SetZoomCenter(new PointUnitCircle(0, 0, null));
        }

        /// <summary>FillShapeInfo under the name the round event markers call it by.</summary>
        internal static void SC(this PointShapeStyle style, ref IE info)
        {
            style.FillShapeInfo(ref info);
        }

        /// <summary>The X, Y and Z of the vector (a matrix column as a direction).</summary>
        internal static SharpDX.Vector3 ToVector3(this SharpDX.Vector4 vector)
        {
            return new SharpDX.Vector3(vector.X, vector.Y, vector.Z);
        }

        /// <summary>The X, Y and Z of the vector (a matrix column as a direction) scaled to length 1; a zero vector
        /// stays zero (the camera's up vectors).</summary>
        internal static SharpDX.Vector3 NormalizedSafe(this SharpDX.Vector4 vector)
        {
            return vector.ToVector3().ConvertToNormalized();
        }

        /// <summary>The angle between the two vectors in degrees (0 to 180; 0 when one is zero).</summary>
        internal static double AngleBetween(this SharpDX.Vector3 vector, SharpDX.Vector3 other)
        {
            double lengths = (double)vector.Length() * other.Length();
            if (lengths == 0)
                return 0;
            double cosine = Math.Max(-1.0, Math.Min(1.0, SharpDX.Vector3.Dot(vector, other) / lengths));
            return Math.Acos(cosine) * 180.0 / Math.PI;
        }

        /// <summary>Disposes of the disposable items of a list kept as objects (draw data lists).</summary>
        internal static void DisposeAll(this IEnumerable<object> items)
        {
            if (items == null)
                return;
            foreach (object item in items)
            {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        /// <summary>The vector scaled to length 1 (a zero vector stays zero).</summary>
        internal static SharpDX.Vector3 ConvertToNormalized(this SharpDX.Vector3 vector)
        {
            SharpDX.Vector3 result = vector;
            result.Normalize();
            return result;
        }

        /// <summary>A texture of the image on the engine at the alpha level (-1 without an image; the flag the callers
        /// pass, true for map tiles, is not used by the engine); the image is read as a bitmap.</summary>
        internal static int CreateTexture(this Arction.RenderingEngine.IRenderingEngine engine, System.Drawing.Image image, int alphaLevel, bool flag)
        {
            if (image == null)
                return -1;
            System.Drawing.Bitmap bitmap = image as System.Drawing.Bitmap ?? new System.Drawing.Bitmap(image);
            return engine.CreateTexture(new Arction.RenderingEngine.BitmapDataWinForms(bitmap), alphaLevel);
        }

        /// <summary>The engine's shape list drawing into draw data kept as an object (the annotations' nibs).</summary>
        internal static void MakeShapeListDrawData(this Arction.RenderingEngine.IRenderingEngine engine, ref object drawData, Arction.RenderingDefinitions.PointFloat[] centerPoints,
            Arction.RenderingDefinitions.PointShapeData pointShape, bool allowDotData, bool forceDotData, int[] colors = null,
            Arction.RenderingDefinitions.PointColoringTarget colorsSelector = Arction.RenderingDefinitions.PointColoringTarget.None)
        {
            Arction.RenderingEngine.DrawData data = drawData as Arction.RenderingEngine.DrawData;
            engine.MakeShapeListDrawData(ref data, centerPoints, pointShape, allowDotData, forceDotData, colors, colorsSelector);
            drawData = data;
        }
    }
}
