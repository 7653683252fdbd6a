// Written from its callers (the chart's 3D bar drawing, 011's LightningChart.Series3DRendering.cs and 025's LightningChartUltimate.PointLineAndBarSeries3D.cs, LightningChartUltimate.Bar3DLayoutAndPie3D.cs,
// sorts and draws the bars of all bar series under these names): a bar series' draw items (fxpmv, 025's PieceOfBar)
// made from the bars, value labels and titles the series builds (EPB), the bars as engine draw data.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.Series3D
{
    public partial class BarSeries3D
    {
        /// <summary>The series' draw items (011's cjllv, 025's m_listShapes).</summary>
        [NonSerialized] internal List<fxpmv> cjllv = new List<fxpmv>();

        internal List<fxpmv> m_listShapes
        {
            get { return cjllv; }
        }

        /// <summary>The number of bars (the values in use).</summary>
        internal int m_iActualPointCount
        {
            get { return m_iPointsInArray; }
        }

        /// <summary>The series' place among the visible bar series (025's PIB).</summary>
        internal int PIB
        {
            get { return PNB; }
            set { PNB = value; }
        }

        /// <summary>The frame drew the series highlighted by the mouse.</summary>
        [NonSerialized] internal bool MouseHighlighted;

        /// <summary>The draw items are to be built again (025's names of SD and hpexd).</summary>
        internal bool NeedToBuild
        {
            get { return SD; }
        }

        internal void DoOperation()
        {
            hpexd();
        }

        /// <summary>
        /// Builds the series' bars, value labels and titles (EPB) and makes a draw item of each: a bar with its mesh
        /// as engine draw data and its world matrix, a value label with its text, a title with the series' title; each
        /// with its world bounds (the labels go to their top corner).
        /// </summary>
        internal void hpexd()
        {
            foreach (fxpmv item in cjllv)
            {
                DrawData.DisposeAndNull(ref item.anurl);
            }
            cjllv.Clear();
            EPB();
            LightningChart chart = B;
            if (chart == null || chart.m_rd == null)
            {
                return;
            }
            foreach (global::A.IC source in MNB)
            {
                fxpmv item = new fxpmv();
                item.anurp = this;
                item.anurm = source.I;
                if (source.O == BarDrawItemType3D.Bar)
                {
                    item.anurl = MakeBarDrawData(chart.m_rd, source.G ?? source.H);
                    item.anurj = source.C;
                }
                else if (source.O == BarDrawItemType3D.Value)
                {
                    item.anurh = source.A;
                }
                else
                {
                    item.anuri = source.B;
                }
                cjllv.Add(item);
            }
        }

        /// <summary>A bar's triangles (around its centre) as engine draw data in the bar's colour and the series'
        /// material.</summary>
        private DrawData MakeBarDrawData(IRenderingEngine engine, global::A.DJ geometry)
        {
            if (geometry == null || geometry.B == null || geometry.B.Length < 3)
            {
                return null;
            }
            int count = geometry.H != null ? geometry.H.Length : geometry.G != null ? geometry.G.Length : geometry.B.Length;
            PointDouble3D[] points = new PointDouble3D[count];
            for (int i = 0; i < count; i++)
            {
                int index = geometry.H != null ? (int)geometry.H[i] : geometry.G != null ? geometry.G[i] : i;
                SharpDX.Vector3 position = geometry.B[index].C;
                points[i] = new PointDouble3D(position.X, position.Y, position.Z);
            }
            RenderingEngineBase.Material material = m_material.m_renderMaterial;
            DrawData back;
            DrawData bar = engine.MakePolygon3DDrawData(points, geometry.B[0].G, material, out back);
            DrawData.DisposeAndNull(ref back);
            return bar;
        }
    }
}
