using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Maps;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class MapRegionHighlightTests
    {
        /// <summary>
        /// A region drawn with its fill (its own, transparent fill; not under the mouse) while the chart's highlight
        /// fill has a linear gradient: the draw forces the highlight to a solid fill for its own use, and after it the
        /// highlight fill has its linear gradient again. The chart, map, layer and region are made without their
        /// constructors, with the fields the draw reads; the engine does nothing.
        /// </summary>
        [Fact]
        public void DrawingAFilledRegionKeepsTheHighlightGradient()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_rd = (IRenderingEngine)new NullEngine().GetTransparentProxy();
            chart.an = Uninitialized.Make<Fill>();
            chart.an.m_enumGradientFillType = Arction.RenderingDefinitions.GradientFill.Linear;
            var map = Uninitialized.Make<Map>();
            var layer = Uninitialized.Make<RegionLayer>();
            layer.m_layerType = MapLayer.LayerType.City;
            layer.m_drawStyleRegion = Map.DrawStyle.Individual;
            var region = Uninitialized.Make<Region>();
            region.DQB = new Shape();
            region.m_fillArea = Uninitialized.Make<Fill>();
            region.m_fillArea.m_enumStyle = RectFillStyle.Transparent;

            chart.ZVC(map, layer, true, false, true, region);

            Assert.Equal(Arction.RenderingDefinitions.GradientFill.Linear, chart.an.m_enumGradientFillType);
        }

        private sealed class Shape : DrawData
        {
        }

        /// <summary>An engine whose every call does nothing and answers the default value.</summary>
        private sealed class NullEngine : RealProxy
        {
            internal NullEngine() : base(typeof(IRenderingEngine))
            {
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = type != typeof(void) && type.IsValueType ? Activator.CreateInstance(type) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
