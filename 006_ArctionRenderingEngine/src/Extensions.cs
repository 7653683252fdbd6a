/*
 * Helpers built on IRenderingEngine drawing calls. They convert a point to a size, draw a flat
 * icon for a 3D point shape, and draw outline lines through per-column low and high values. They
 * also rasterize points into an on/off mask for a rectangle and keep only the first of several
 * draw data. The column lines method feeds each column through AddColumnPoints, which emits points
 * in the order first, min, max, last.
 */
using System;
using System.Collections.Generic;
using SharpDX;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine
{
    public static class Extensions
    {
        /// <summary>
        /// X becomes the width and Y the height.
        /// </summary>
        public static Size2F ToSize2F(this PointFloat source)
        {
            return new Size2F(source.X, source.Y);
        }

        /// <summary>
        /// A 3D point shape drawn flat by the engine (a legend icon): spheres and ellipsoids as an ellipsoid bar, cylinders
        /// and cones as theirs, a torus as a ring a fifth of the width thick, the others as a box.
        /// </summary>
        public static DrawData MakeShapeIconDrawData(this IRenderingEngine engine, PointFloat centerPoint, float width, float height, PointShape3D shape, ColorRD color)
        {
            // The bar shapes use the whole size; the torus case uses only width, so height has no
            // effect there.
            SizeFloat size = new SizeFloat(width, height);
            switch (shape)
            {
                case PointShape3D.Sphere:
                case PointShape3D.Ellipsoid:
                    return engine.Make3DBarShape2DDrawData(centerPoint, size, BarShape3D.Ellipsoid, color);

                case PointShape3D.Cylinder:
                    return engine.Make3DBarShape2DDrawData(centerPoint, size, BarShape3D.Cylinder, color);

                case PointShape3D.Cone:
                    return engine.Make3DBarShape2DDrawData(centerPoint, size, BarShape3D.Cone, color);

                case PointShape3D.Torus:
                    {
                        // Only drawData is returned; the border points and the draw area that the
                        // call fills through ref are discarded.
                        PointFloat[] borderLinePoints = null;
                        RectangleRD drawArea = default(RectangleRD);
                        DrawData drawData = null;
                        // A torus point is drawn as a full-circle sector ring whose border width
                        // is one fifth of the width.
                        engine.MakeCircleSectorDrawData(centerPoint, 0d, Math.PI * 2, 0d, 0d, width / 2f, color, color, width / 5f, ref borderLinePoints, ref drawArea, ref drawData);
                        return drawData;
                    }

                // Any shape not listed here is drawn as a box.
                default:
                    return engine.Make3DBarShape2DDrawData(centerPoint, size, BarShape3D.Simple, color);
            }
        }

        /// <summary>
        /// The engine's lines through the lows and the highs of the columns (each column adds its first value, its range
        /// when it spans two pixels or more, and its last value), from the skipped count on; null when neither is drawn.
        /// </summary>
        public static List<DrawData> MakeColumnLinesDrawData(this IRenderingEngine engine, DrawColumnForArea[] aCoords, bool drawMin, bool drawMax,
            float widthLow, LinePattern linePatternLow, int patternScaleLow, LineAntialias aaLow, LineJointMitering joinMiteringLow, int colorLow,
            float widthHigh, LinePattern linePatternHigh, int patternScaleHigh, LineAntialias aaHigh, LineJointMitering joinMiteringHigh, int colorHigh,
            int coordsSkipCountFromBeginning)
        {
            if (aCoords == null || (!drawMin && !drawMax))
                return null;
            List<PointFloat> lows = new List<PointFloat>(), highs = new List<PointFloat>();
            // A negative skip count starts at the first column, and a skip count at or past the
            // end leaves both lists empty.
            for (int i = Math.Max(0, coordsSkipCountFromBeginning); i < aCoords.Length; i++)
            {
                DrawColumnForArea column = aCoords[i];
                AddColumnPoints(lows, column.iX, column.fFirstLowY, column.fLowMinY, column.fLowMaxY, column.fLastLowY);
                AddColumnPoints(highs, column.iX, column.fFirstHighY, column.fHighMinY, column.fHighMaxY, column.fLastHighY);
            }
            // The list always holds two entries, low line first, and either is null when it was
            // not requested or has fewer than two points.
            return new List<DrawData>
            {
                drawMin && lows.Count > 1 ? engine.MakeLineDrawData(lows.ToArray(), false, widthLow, linePatternLow, patternScaleLow, aaLow, colorLow, joinMiteringLow, false, false) : null,
                drawMax && highs.Count > 1 ? engine.MakeLineDrawData(highs.ToArray(), false, widthHigh, linePatternHigh, patternScaleHigh, aaHigh, colorHigh, joinMiteringHigh, false, false) : null
            };
        }

        /// <summary>
        /// Example: first 10, min 8, max 15, last 12 adds (x,10), (x,8), (x,15), (x,12). With max 9
        /// only (x,10) and (x,12) are added, and with last 10 just (x,10).
        /// </summary>
        private static void AddColumnPoints(List<PointFloat> points, int x, float first, float min, float max, float last)
        {
            points.Add(new PointFloat(x, first));
            // A range under two pixels adds no vertical stroke.
            if (max - min >= 2)
            {
                points.Add(new PointFloat(x, min));
                points.Add(new PointFloat(x, max));
            }
            // An unchanged last value is skipped to avoid a duplicate point.
            if (last != first)
                points.Add(new PointFloat(x, last));
        }

        /// <summary>
        /// The result is a row-major mask of Width * Height cells. Its origin is the rectangle's
        /// top-left corner, and the rectangle values are truncated to int.
        /// </summary>
        public static bool[] CoordsToOnOffPixels(PointFloat[] points, RectangleRD targetRectangle)
        {
            if (points == null) return null;
            // Truncation makes Left 10.9 act as 10 and Width 3.9 as 3; a zero width or height
            // gives an empty mask.
            int dWidth = (int)targetRectangle.Width;
            int dHeight = (int)targetRectangle.Height;
            int targX = (int)targetRectangle.Left;
            int targY = (int)targetRectangle.Top;
            int targXWidth = targX + dWidth;
            int targYHeight = targY + dHeight;
            int index;
            bool[] result = new bool[dWidth * dHeight];
            int numPoints = points.Length;
            for (int i = 0; i < numPoints; i++)
            {
                // Casting to int truncates toward zero. So a coordinate between -1 and 0 lands on
                // column or row 0, and coordinates between whole numbers fall on the lower pixel.
                int x = (int)points[i].X;
                int y = (int)points[i].Y;
                if (x >= targX && x < targXWidth &&
                    y >= targY && y < targYHeight)
                {
                    // Example: Left 10, Top 20, Width 100, with a point at (15.7, 22.2). Then x =
                    // 15 and y = 22, so the index is 100 * 2 + 5 = 205. Points outside the
                    // rectangle are skipped, and several points may set the same cell.
                    index = dWidth * (y - targY) + (x - targX);
                    result[index] = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The list's first draw data for a shift (ShiftDataX): the others are disposed and the list emptied, so the
        /// caller holds the result alone (the Direct3D 9 engine's rule, which the scrolling combine relies on).
        /// </summary>
        public static DrawData TakeFirstDrawData(List<DrawData> listDD)
        {
            // A null or empty list gives null and is left untouched.
            if (listDD == null || listDD.Count == 0)
                return null;
            DrawData first = listDD[0];
            // Starting at 1 keeps only the returned entry, and clearing afterwards leaves no
            // disposed draw data in the list.
            for (int i = 1; i < listDD.Count; i++)
                DrawData.Dispose(listDD[i]);
            listDD.Clear();
            return first;
        }
}
}
