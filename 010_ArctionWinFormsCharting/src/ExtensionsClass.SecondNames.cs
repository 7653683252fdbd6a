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
    }
}
