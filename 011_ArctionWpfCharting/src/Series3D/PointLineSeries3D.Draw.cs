// Written from its callers (the chart's point-line drawing, 011's LightningChart.Series3DRendering.cs and 025's LightningChartUltimate.PointLineAndBarSeries3D.cs,
// draws a 3D point-line series' points, line and line joints under these names): the series' engine draw data, built
// from the world positions, colours and point transforms the series keeps (ManageResources).
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.Wpf.Charting.Series3D
{
    public partial class PointLineSeries3D
    {
        /// <summary>The line (011's cjlcq, 025's m_positions_standardDrawData) and the points (cjlmr,
        /// m_positions_pointsDrawData).</summary>
        [NonSerialized] internal DrawData cjlcq;
        [NonSerialized] internal DrawData cjlmr;

        /// <summary>The mesh drawn at each line joint and its transforms (011's cjlmo, cjlmq; 025's
        /// m_positions_linePointMesh, m_aWorldTransformMatricesForLineIntersectionPoints). The line is drawn as one
        /// line strip, so no joint meshes are made and these stay null.</summary>
        [NonSerialized] internal object cjlmo;
        [NonSerialized] internal Matrix[] cjlmq;

        internal DrawData m_positions_standardDrawData { get { return cjlcq; } }
        internal DrawData m_positions_pointsDrawData { get { return cjlmr; } }
        internal object m_positions_linePointMesh { get { return cjlmo; } }
        internal Matrix[] m_aWorldTransformMatricesForLineIntersectionPoints { get { return cjlmq; } }

        /// <summary>The legend box's icons of the series: its point shape and its line (011's cjlii, cjlch; 025's VIB,
        /// UIB; the legend drawing makes and replaces them).</summary>
        [NonSerialized] internal DrawData cjlii;
        [NonSerialized] internal DrawData cjlch;
        [NonSerialized] internal DrawData VIB;
        [NonSerialized] internal DrawData UIB;

        /// <summary>The frame drew the series highlighted by the mouse.</summary>
        [NonSerialized] internal bool MouseHighlighted;

        /// <summary>The point style's size as a world vector, and the same size for the second (line joint) shapes; both
        /// set before the frame draws the series.</summary>
        [NonSerialized] internal Vector3? m_v3Size;
        [NonSerialized] internal Vector3? m_v3SecondSize;

        internal void PrepareSeries3DContent(Arction.Wpf.Charting.Views.View3D.View3D view)
        {
            Vector3 size = m_pointStyle != null && m_pointStyle.m_size != null
                ? new Vector3(m_pointStyle.m_size.m_fWidth, m_pointStyle.m_size.m_fHeight, m_pointStyle.m_size.m_fDepth)
                : Vector3.Zero;
            m_v3Size = size;
            m_v3SecondSize = size;
        }

        /// <summary>The points' places on the screen for the mouse test of flat (2D) point shapes: the points in
        /// drawing order with their projections (pixels).</summary>
        internal void CalculateBoundsForMouse(Arction.Wpf.Charting.Views.View3D.View3D view)
        {
            m_listPointsSorted.Clear();
            if (view == null || m_pointsFast == null)
                return;
            for (int i = 0; i < m_pointsFast.Positions.Length && i < m_iPointsInArray; i++)
            {
                Vector2 screen = view.ToScreen(m_pointsFast.Positions[i], false);
                Point3DWithIndex point = new Point3DWithIndex(m_aPoints[i], i);
                point.ProjectedPoint = new PointInt((int)screen.X, (int)screen.Y);
                m_listPointsSorted.Add(point);
            }
        }

        /// <summary>The mouse test of one projected point: a hit when the mouse is inside the point's flat shape
        /// (centred on the point); the hit point's index is kept.</summary>
        internal void FindMouseHitPoint(Point3DWithIndex point, Arction.Wpf.Charting.Views.View3D.View3D view, bool useShapeSize)
        {
            LightningChart chart = view != null ? view.m_graphics : null;
            if (chart == null)
                return;
            float halfWidth = 2f, halfHeight = 2f;
            if (useShapeSize && m_pointStyle != null && m_pointStyle.m_shape2D != null)
            {
                halfWidth = Math.Max(halfWidth, m_pointStyle.m_shape2D.m_fWidth / 2f);
                halfHeight = Math.Max(halfHeight, m_pointStyle.m_shape2D.m_fHeight / 2f);
            }
            if (Math.Abs(chart.MouseX - point.ProjectedPoint.X) <= halfWidth && Math.Abs(chart.MouseY - point.ProjectedPoint.Y) <= halfHeight)
            {
                m_bPointMouseHit = true;
                m_iIndexOfLastMouseHitTest = point.Index;
            }
        }

        /// <summary>A multi-colour line drawn highlighted gets its own colours back: its draw data is built again on the
        /// next frame (011's drawing frees it at the same place).</summary>
        internal void SoftMouseOverHighlight()
        {
            FreeDrawData();
        }

        /// <summary>The series' owner node under 025's drawing name (tested with m_placement before the series is
        /// built).</summary>
        internal IChartNode m_valueLabelStyle
        {
            get { return F; }
        }

        /// <summary>The draw data is to be built again (025's names of SD and xales).</summary>
        internal bool NeedToBuild
        {
            get { return SD; }
        }

        internal void DoOperation()
        {
            xales();
        }

        /// <summary>The points in drawing order with their indices (011's cjlmt, 025's m_nearestPoints).</summary>
        internal List<Point3DWithIndex> cjlmt { get { return m_listPointsSorted; } }
        internal List<Point3DWithIndex> m_nearestPoints { get { return m_listPointsSorted; } }

        /// <summary>The series keeps full 3D points (SeriesPoint3D): no compact point arrays.</summary>
        internal PointsType3D m_pointsType
        {
            get { return PointsType3D.Points3D; }
        }

        internal SeriesPoint3D[] m_points
        {
            get { return m_aPoints; }
        }

        internal SeriesPointCompactColored3D[] m_pointsCompactColored
        {
            get { return new SeriesPointCompactColored3D[0]; }
        }

        /// <summary>The points are drawn blended (their material is transparent; 025's MouseWithoutLighting).</summary>
        internal bool cjlmh
        {
            get { return m_material != null && m_material.DiffuseColor.A < 255; }
        }

        internal bool MouseWithoutLighting
        {
            get { return cjlmh; }
        }

        /// <summary>
        /// Builds the series' engine draw data: the line through the points' world positions in the line's (or the
        /// points') colours, and the points as 3D shapes of the point style at their transforms (fast points as
        /// engine points).
        /// </summary>
        internal void xales()
        {
            DrawData.DisposeAndNull(ref cjlcq);
            DrawData.DisposeAndNull(ref cjlmr);
            ManageResources();
            LightningChart chart = B;
            if (chart == null || chart.m_rd == null)
            {
                return;
            }
            IRenderingEngine engine = chart.m_rd;
            if (m_line != null && m_line.Positions.Length > 1 && m_lineStyle != null)
            {
                ColorRD[] colors = new ColorRD[m_line.Colors.Length];
                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i] = ColorRD.FromArgb(m_line.Colors[i]);
                }
                cjlcq = engine.MakeLineDrawData3D(m_line.Positions, false, m_line.LineWidth, m_lineStyle.m_enumLineOptimization, m_lineStyle.m_enumPattern,
                    m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, colors, LineJointMitering.None);
            }
            if (m_pointsFast != null && m_pointsFast.Positions.Length > 0)
            {
                if (m_pointOptimization != PointsRenderOptimization3D.None || m_aPointTransformations == null)
                {
                    PointFloat3DWithIndex[] points = new PointFloat3DWithIndex[m_pointsFast.Positions.Length];
                    ColorRD[] colors = new ColorRD[points.Length];
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i] = new PointFloat3DWithIndex { X = m_pointsFast.Positions[i].X, Y = m_pointsFast.Positions[i].Y, Z = m_pointsFast.Positions[i].Z, Index = i };
                        colors[i] = ColorRD.FromArgb(m_pointsFast.Colors[i]);
                    }
                    cjlmr = engine.MakePointDrawData3D(points, colors, points.Length);
                }
                else
                {
                    List<DrawData> shapes = new List<DrawData>(m_iPointsInArray);
                    ColorRD color = ColorRD.FromArgb(ConversionRoutines.C(m_material.DiffuseColor).ToArgb());
                    for (int i = 0; i < m_iPointsInArray && i < m_aPointTransformations.Length; i++)
                    {
                        DrawData shape = MakePointShape(engine, m_aPointTransformations[i], color);
                        if (shape != null)
                            shapes.Add(shape);
                    }
                    cjlmr = shapes.Count > 0 ? engine.CombineDrawData(shapes) : null;
                }
            }
            SD = false;
            cjlmx = true;
        }

        /// <summary>The point style's shape at one point's transform (its scale, rotation and place).</summary>
        private DrawData MakePointShape(IRenderingEngine engine, Matrix transform, ColorRD color)
        {
            float width = m_pointStyle.m_size.m_fWidth;
            float height = m_pointStyle.m_size.m_fHeight;
            float depth = m_pointStyle.m_size.m_fDepth;
            switch (m_pointStyle.m_shape)
            {
                case PointShape3D.Cone:
                    return engine.MakeConeDrawData3D(width / 2f, height, 16, transform, color);
                case PointShape3D.Sphere:
                case PointShape3D.Ellipsoid:
                case PointShape3D.Cylinder:
                    return engine.MakeRoundedCylinderDrawData3D(width / 2f, height, m_pointStyle.m_shape == PointShape3D.Cylinder ? 0f : Math.Min(width, height) / 2f, 16, 8, transform.TranslationVector, color);
                default:
                    return engine.MakeBoxDrawData3D(width, height, depth, transform.TranslationVector, color);
            }
        }
    }
}
