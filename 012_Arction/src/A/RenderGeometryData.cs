/*
 * Groups a source object, three vertex arrays of different element types, 16-bit and 32-bit index
 * arrays, a line style and SharpDX positions. It has no methods, so other code fills and reads its
 * internal fields directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Arction;

using Arction.WPF;
using Arction.WPF.LightningChartUltimate;
using System.Xml.Serialization;
using Arction.WPF.LightningChartUltimate.Charts;
using Arction.WPF.LightningChartUltimate.Series;
using Arction.WPF.LightningChartUltimate.Util;
using Arction.WPF.LightningChartUltimate.Util.Direct3D;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Annotations;


namespace A
{
    class RenderGeometryData
    {
        internal EI Source;
        internal EE[] PrimaryVertices;
        internal BE[] SecondaryVertices;
        internal FE[] TertiaryVertices;
        /// <summary>
        /// UInt16 entries can only hold index values from 0 to 65535, while Indices32 can hold
        /// larger ones.
        /// </summary>
        internal System.UInt16[] Indices16;
        internal System.UInt32[] Indices32;
        internal Arction.WPF.LightningChartUltimate.LineStyle LineStyle;
        internal SharpDX.Vector3[] Positions;
    }
}
