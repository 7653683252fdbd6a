// Written from its callers: 012's stock series builds its sticks and candle bodies through the chart's rendering
// engine under the names of 012's device (NewLineSeries, NewOptimizedCandleStickFill, CombineItems,
// CombineItemsOffset) and hit-tests them (RenderItemTools.HitTest). Here an item holds its primitives' screen
// points (A.XI), which the hit test (A.LF.P) reads.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using A;
using ChartPointFloat = Arction.Wpf.Charting.PointFloat;

namespace Arction.Wpf.Charting
{
    internal static class RenderItemTools
    {
        /// <summary>Whether the point is on one of the item's primitives.</summary>
        internal static bool HitTest(RenderItem item, double x, double y)
        {
            if (item == null)
                return false;
            foreach (XI primitive in item.Primitives)
            {
                if (LF.P(primitive, x, y))
                    return true;
            }
            return false;
        }

        /// <summary>Lines through the points (pairs of points when lineList is set).</summary>
        internal static RenderItem NewLineSeries(this IRenderingEngine engine, ChartPointFloat[] points, bool lineList, LineStyle style, bool option1, bool option2)
        {
            RenderItem item = new RenderItem();
            item.Primitives.Add(engine.ZG(points, lineList, style, option1, option2));
            return item;
        }

        /// <summary>The candle bodies (two triangles each), coloured up or down by their close against their open.</summary>
        internal static RenderItem NewOptimizedCandleStickFill(this IRenderingEngine engine, StockSeriesPointCoordinates[] coords,
            System.Drawing.Color colorUp, System.Drawing.Color colorUp2, System.Drawing.Color colorDown, System.Drawing.Color colorDown2,
            GradientFill fillUp, GradientFill fillDown)
        {
            RenderItem item = new RenderItem();
            XI primitive = new XI();
            primitive.A = DI.G;
            int count = coords != null ? coords.Length : 0;
            primitive.C = new YI[count * 6];
            for (int i = 0; i < count; i++)
            {
                RectangleRD r = coords[i].Range;
                int color = (coords[i].CloseAboveOpen ? colorUp : colorDown).ToArgb();
                float[] xs = { r.Left, r.Right, r.Right, r.Left, r.Right, r.Left };
                float[] ys = { r.Top, r.Top, r.Bottom, r.Top, r.Bottom, r.Bottom };
                for (int k = 0; k < 6; k++)
                {
                    primitive.C[i * 6 + k].B = xs[k];
                    primitive.C[i * 6 + k].C = ys[k];
                    primitive.C[i * 6 + k].F = color;
                }
            }
            item.Primitives.Add(primitive);
            return item;
        }

        /// <summary>One item holding the primitives of all the items.</summary>
        internal static RenderItem CombineItems(this IRenderingEngine engine, List<RenderItem> items)
        {
            return engine.CombineItemsOffset(items, 0f);
        }

        /// <summary>One item holding the primitives of all the items, moved right by offsetX pixels.</summary>
        internal static RenderItem CombineItemsOffset(this IRenderingEngine engine, List<RenderItem> items, float offsetX)
        {
            RenderItem combined = new RenderItem();
            foreach (RenderItem item in items)
            {
                foreach (XI primitive in item.Primitives)
                {
                    if (offsetX != 0f && primitive.C != null)
                    {
                        for (int i = 0; i < primitive.C.Length; i++)
                            primitive.C[i].B += offsetX;
                    }
                    combined.Primitives.Add(primitive);
                }
            }
            return combined;
        }
    }
}
