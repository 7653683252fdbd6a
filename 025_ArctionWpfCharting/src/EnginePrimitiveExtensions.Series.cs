// Written from its callers (025's error bar shift on scroll, LightningChartUltimate.PointLineAndStockDrawData and LightningChartUltimate.LayerEffectsErrorBarsAndStock, which keep the Y bars as
// objects): the engine's shift and combining of draw data along X for such a list.
using System.Collections.Generic;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    internal static partial class EnginePrimitiveExtensions
    {
        internal static DrawData ShiftDataX(this IRenderingEngine engine, List<object> drawData, float shiftX)
        {
            return engine.ShiftDataX(DrawDatas(drawData), shiftX);
        }

        internal static DrawData CombineDrawData(this IRenderingEngine engine, List<object> drawData, float shiftX, bool isMiteredThickPolyLine)
        {
            return engine.CombineDrawData(DrawDatas(drawData), shiftX, isMiteredThickPolyLine);
        }

        internal static DrawData CombineDrawData(this IRenderingEngine engine, List<object> drawData, bool isMiteredThickPolyLine, bool disposeOld)
        {
            return engine.CombineDrawData(DrawDatas(drawData), isMiteredThickPolyLine, disposeOld);
        }

        private static List<DrawData> DrawDatas(List<object> drawData)
        {
            List<DrawData> list = new List<DrawData>();
            foreach (object item in drawData)
            {
                DrawData data = item as DrawData;
                if (data != null)
                {
                    list.Add(data);
                }
            }
            return list;
        }
    }
}
