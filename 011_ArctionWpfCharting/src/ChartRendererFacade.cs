// Written from its callers (the legend box icons of 025's XY drawing and 011's series title drawing, through the chart's
// m_renderer): immediate drawing on the chart's engine — viewport and scissors, texts, filled rectangles and triangles,
// lines and points of a legend icon built as a shape (_Shape) and then drawn.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using DColor = System.Drawing.Color;
using DRectF = System.Drawing.RectangleF;
using RDPointFloat = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting
{
    /// <summary>A legend icon built by the chart's renderer: lines, filled triangles or points, drawn later.</summary>
    internal sealed class _Shape
    {
        internal enum Kind
        {
            Polyline,
            Triangles,
            Points,
        }

        internal Kind ShapeKind;
        internal RDPointFloat[] Points;
        internal ColorRD Color;
        internal float Width = 1f;
        internal bool Closed;
        internal LinePattern Pattern = LinePattern.Solid;
        /// <summary>The point style of a points shape.</summary>
        internal PointShapeStyle PointStyle;

        /// <summary>Releases the shape once the renderer has drawn it (it holds no engine resources: its points and
        /// style are dropped).</summary>
        internal void Dispose()
        {
            // No engine resources: the points and style are let go.
            Points = null;
            PointStyle = null;
        }
    }

    /// <summary>The chart's immediate drawing on its engine (m_rd) under its callers' names.</summary>
    internal sealed class ChartRendererFacade
    {
        readonly LightningChart m_chart;

        internal ChartRendererFacade(LightningChart chart)
        {
            m_chart = chart;
        }

        Arction.RenderingEngine.IRenderingEngine Engine
        {
            get { return m_chart.m_rd; }
        }

        static RDPointFloat[] ToRD(PointFloat[] points)
        {
            if (points == null)
            {
                return new RDPointFloat[0];
            }
            RDPointFloat[] result = new RDPointFloat[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                result[i] = new RDPointFloat(points[i].X, points[i].Y);
            }
            return result;
        }

        #region Viewport and scissors

        /// <summary>The current drawing area (the engine's clip rectangle).</summary>
        internal DRectF GetViewport()
        {
            return Engine != null ? (DRectF)Engine.GetClipRect() : DRectF.Empty;
        }

        internal void SetViewport(DRectF rect)
        {
            if (Engine != null)
            {
                Engine.SetClipRect(rect);
            }
        }

        internal RectangleRD ScissorsZone_Get()
        {
            return Engine != null ? Engine.GetClipRect() : RectangleRD.Empty;
        }

        internal void ScissorsZone_Set(RectangleRD rect)
        {
            if (Engine != null)
            {
                Engine.SetClipRect(rect);
            }
        }

        #endregion

        #region Texts

        internal void RenderTextBatch(List<BatchTextDrawItem> items)
        {
            if (Engine != null && items != null && items.Count > 0)
            {
                Engine.DrawRotatedStringBatch(items, false);
            }
        }

        internal void DrawText(string text, RDPointFloat location, RDPointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD measured)
        {
            if (Engine != null && !string.IsNullOrEmpty(text) && font != null)
            {
                Engine.DrawRotatedString(text, location, anchor, font, color, angle, ref measured);
            }
        }

        #endregion

        #region Filled areas

        internal void FillRect(DRectF rect, DColor color)
        {
            if (Engine != null && rect.Width > 0 && rect.Height > 0)
            {
                Engine.DrawRect(rect, color);
            }
        }

        /// <summary>Filled triangles (three points each) as a shape, drawn by Shape3D_to_Shapes3D.</summary>
        internal _Shape FillTriangles(PointFloat[] points, DColor color, bool closed)
        {
            return new _Shape { ShapeKind = _Shape.Kind.Triangles, Points = ToRD(points), Color = color, Closed = closed };
        }

        /// <summary>The legend check box.</summary>
        internal void Shape_checkbox(int x, int y, int size, object backStyle, bool isChecked, DColor colorCheckBox, DColor colorCheckMark)
        {
            if (Engine != null)
            {
                Engine.DrawCheckBox(x, y, size, 1, isChecked, colorCheckBox, colorCheckMark);
            }
        }

        #endregion

        #region Legend icon shapes

        internal _Shape SeriesPolyline(PointFloat[] points, bool closed, LineStyle lineStyle, bool antialias)
        {
            return LineShape(points, lineStyle, closed);
        }

        internal _Shape SeriesLineSerieswithpoinst(int width, PointFloat[] points, LineStyle lineStyle)
        {
            return LineShape(points, lineStyle, false);
        }

        static _Shape LineShape(PointFloat[] points, LineStyle lineStyle, bool closed)
        {
            _Shape shape = new _Shape { ShapeKind = _Shape.Kind.Polyline, Points = ToRD(points), Closed = closed };
            if (lineStyle != null)
            {
                shape.Color = lineStyle.m_color;
                shape.Width = lineStyle.m_fWidth;
                shape.Pattern = lineStyle.m_enumPattern;
            }
            return shape;
        }

        internal _Shape SeriesPoint(PointFloat[] points, System.Windows.Freezable pointStyle, PointColoringTarget target, object data)
        {
            PointShapeStyle style = pointStyle as PointShapeStyle;
            return new _Shape
            {
                ShapeKind = _Shape.Kind.Points,
                Points = ToRD(points),
                PointStyle = style,
                Color = style != null ? (ColorRD)style.m_color1 : ColorRD.Black,
            };
        }

        /// <summary>Draws a built shape: lines as a polyline, triangles and points as small filled areas.</summary>
        internal void Shape3D_to_Shapes3D(_Shape shape, bool antialias)
        {
            if (Engine == null || shape == null || shape.Points == null || shape.Points.Length == 0)
            {
                return;
            }
            switch (shape.ShapeKind)
            {
                case _Shape.Kind.Polyline:
                    {
                        RDPointFloat[] points = shape.Points;
                        if (shape.Closed && points.Length > 2)
                        {
                            RDPointFloat[] closedPoints = new RDPointFloat[points.Length + 1];
                            points.CopyTo(closedPoints, 0);
                            closedPoints[points.Length] = points[0];
                            points = closedPoints;
                        }
                        if (points.Length > 1)
                        {
                            Engine.DrawPolyLine(points, shape.Width, shape.Pattern, 1, antialias ? LineAntialias.Normal : LineAntialias.None, shape.Color.ToArgb(), LineJointMitering.None);
                        }
                    }
                    break;
                case _Shape.Kind.Triangles:
                case _Shape.Kind.Points:
                    {
                        float w = 6f, h = 6f;
                        if (shape.PointStyle != null)
                        {
                            w = shape.PointStyle.m_fWidth;
                            h = shape.PointStyle.m_fHeight;
                        }
                        if (shape.ShapeKind == _Shape.Kind.Triangles)
                        {
                            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                            foreach (RDPointFloat p in shape.Points)
                            {
                                minX = System.Math.Min(minX, p.X); minY = System.Math.Min(minY, p.Y);
                                maxX = System.Math.Max(maxX, p.X); maxY = System.Math.Max(maxY, p.Y);
                            }
                            Engine.DrawRect(new RectangleRD(minX, minY, maxX - minX, maxY - minY), shape.Color);
                        }
                        else
                        {
                            foreach (RDPointFloat p in shape.Points)
                            {
                                Engine.DrawRect(new RectangleRD(p.X - w / 2f, p.Y - h / 2f, w, h), shape.Color);
                            }
                        }
                    }
                    break;
            }
        }

        #endregion
    }

    public sealed partial class LightningChart
    {
        ChartRendererFacade m_rendererFacade;

        /// <summary>The chart's immediate drawing (legend icons, series titles).</summary>
        internal ChartRendererFacade m_renderer
        {
            get { return m_rendererFacade ?? (m_rendererFacade = new ChartRendererFacade(this)); }
        }
    }
}
