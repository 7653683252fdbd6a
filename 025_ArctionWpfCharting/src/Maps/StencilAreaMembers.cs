// Written from its callers: 012's stencil area names its owner A (the intensity series stencil); the chart's
// stencil drawing (011's and 025's) reads its built geometry (PGB, the chart's 2D primitives) as the engine's draw data
// and its closed flags (QGB) under other names, and the intensity series stencil relinks and releases it.
using System.Collections.Generic;
using A;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Maps
{
    public partial class StencilArea
    {
        internal IChartNode A
        {
            get { return owner; }
        }

        // The draw data made from PGB, and the PGB entries it was made from.
        private List<DrawData[]> m_ringDrawData;
        private List<XI[]> m_ringDrawDataSource;

        /// <summary>The built geometry (PGB) as the engine's draw data, made again when PGB changed.</summary>
        internal List<DrawData[]> m_listRingDrawData
        {
            get { return RingDrawData(); }
        }

        internal List<DrawData[]> m_listDrawData
        {
            get { return RingDrawData(); }
        }

        internal List<bool[]> m_listRingSigns
        {
            get { return QGB; }
        }

        internal List<bool[]> m_listDrawIgnore
        {
            get { return QGB; }
        }

        /// <summary>Links the area to its stencil again (after reading back); true when the owner changed.</summary>
        internal bool SetBackReferencesAfterDeserialization(IntensitySeriesStencil stencil)
        {
            return SetSubNodeOwners(stencil);
        }

        /// <summary>Drops the built geometry; it is built again on the next frame.</summary>
        internal void UnallocateDrawYasBufferData()
        {
            JFD();
            FreeRingDrawData();
        }

        /// <summary>
        /// Each primitive of PGB as a filled area for the stencil: a triangle fan of the engine about the centre of the
        /// primitive's points. Without the chart's engine there is no draw data.
        /// </summary>
        private List<DrawData[]> RingDrawData()
        {
            if (PGB == null)
            {
                return null;
            }
            if (m_ringDrawData != null && m_ringDrawDataSource.Count == PGB.Count)
            {
                bool same = true;
                for (int i = 0; i < PGB.Count && same; i++)
                {
                    same = ReferenceEquals(m_ringDrawDataSource[i], PGB[i]);
                }
                if (same)
                {
                    return m_ringDrawData;
                }
            }
            FreeRingDrawData();
            LightningChart chart = ChartNode.GetOwnerChart(this);
            IRenderingEngine engine = chart != null ? chart.m_rd : null;
            m_ringDrawData = new List<DrawData[]>(PGB.Count);
            m_ringDrawDataSource = new List<XI[]>(PGB);
            foreach (XI[] ring in PGB)
            {
                DrawData[] drawDatas = new DrawData[ring != null ? ring.Length : 0];
                for (int i = 0; i < drawDatas.Length; i++)
                {
                    drawDatas[i] = engine != null ? MakeFilledArea(engine, ring[i]) : null;
                }
                m_ringDrawData.Add(drawDatas);
            }
            return m_ringDrawData;
        }

        private static DrawData MakeFilledArea(IRenderingEngine engine, XI primitive)
        {
            if (primitive == null)
            {
                return null;
            }
            PointFloat[] points = null;
            if (primitive.F != null)
            {
                points = LF.G(primitive.F);
            }
            else if (primitive.C != null)
            {
                points = new PointFloat[primitive.C.Length];
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new PointFloat(primitive.C[i].B, primitive.C[i].C);
                }
            }
            if (points == null || points.Length < 3)
            {
                return null;
            }
            float x = 0f;
            float y = 0f;
            foreach (PointFloat point in points)
            {
                x += point.X;
                y += point.Y;
            }
            PointFloat center = new PointFloat(x / points.Length, y / points.Length);
            return engine.MakeCenteredTriangleDrawData(center.FB(), points.ToRenderingEng(), Arction.RenderingDefinitions.ColorRD.White, true);
        }

        private void FreeRingDrawData()
        {
            if (m_ringDrawData != null)
            {
                foreach (DrawData[] drawDatas in m_ringDrawData)
                {
                    foreach (DrawData drawData in drawDatas)
                    {
                        DrawData.Dispose(drawData);
                    }
                }
            }
            m_ringDrawData = null;
            m_ringDrawDataSource = null;
        }
    }
}
