// Written from its callers (025's error bar shift on scroll, LightningChartUltimate.6, which keeps the Y bars as
// objects): the engine's shift of draw data along X for such a list.
using System.Collections.Generic;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    internal static partial class EnginePrimitiveExtensions
    {
        internal static DrawData ShiftDataX(this IRenderingEngine engine, List<object> drawData, float shiftX)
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
            return engine.ShiftDataX(list, shiftX);
        }
    }
}
