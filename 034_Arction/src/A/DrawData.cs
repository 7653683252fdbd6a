/*
 * Collects what one drawing item needs: a type tag, a list of points with matching colors, a pen,
 * a brush, an image and size values. Callers either append whole batches through the SetPoints
 * overloads, or call PrepareSetPoints and then SetPointAt for each index. The pen and brush belong
 * to this object. SetPen and SetBrush dispose the ones they replace, and Dispose releases the rest
 * after handing the object to NativeCalls.PB.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine.OutputGL;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting;

namespace A
{
	class DrawData : Arction.RenderingEngine.DrawData
	{
        #region TypeForDrawData.

        /// <summary>
        /// Tags which kind of chart element the data draws. Series2D is 0 and each following value
        /// counts up by one.
        /// </summary>
        internal enum TypeForDrawData
        {
            Series2D = 0,
            RectAxis,
            Slider,
            SeriesLegend,
            SeriesCursors,
            AxisCursors,
            DrawTextAbsolute,
            ValueHighlighter,
            CanvasOnGraph,
            SelectionLine,
        };

        #endregion



        #region Variables.

        /// <summary>
        /// Points are only appended or overwritten here, never removed one by one. Only
        /// PrepareSetPoints clears them.
        /// </summary>
        internal List<PointF> m_pPoints;
        /// <summary>
        /// Per-point colors. The overloads without colors append points only, so this list can end
        /// up shorter than m_pPoints.
        /// </summary>
        internal List<Color> m_pColors;
        internal List<Color> m_pColorsPoints;
        internal TypeForDrawData m_enmType;

        /// <summary> This pen is main pen for lines but the colors are set for each point manually at the moment. </summary>
        internal Pen m_pen;

        /// <summary> This brush is main brush but colors are set manually at the moment. </summary>
        internal Brush m_brush;

        internal Image m_image;

        /// <summary>
        /// Default to 1 instead of 0.
        /// </summary>
        internal float m_fPointsWidth = 1.0F;
        internal float m_fPointsHeight = 1.0F;

        /// <summary> Size of the point. ( for the cross or point markers). </summary>
        internal float m_fPointSize;

        /// <summary> Callibration factor for GL and non-GL rendering. (non-GL has coordinates in 1:1 size (eg. 375 pixels) that is why they needs scaling for GL.) </summary>
        internal int m_nScalingCoefficient;

        #endregion


        #region Constructors and Dispose.

        /// <summary>
        /// Starts both lists with room for 100 entries. It also creates a black pen and brush that
        /// this object owns until they are replaced or disposed.
        /// </summary>
        public DrawData(TypeForDrawData type)
		{
            m_enmType = type;
            m_pPoints = new List<PointF>(100);
            m_pColors = new List<Color>(100);
            m_pen = new Pen(Color.Black);
            m_brush = new SolidBrush(Color.Black);
		}


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Called before the pen and brush are released, while the object's state is still
                // intact.
                NativeCalls.PB(this);


                // Setting the field to null after disposing means a second Dispose call skips the
                // brush, and the same holds for the pen.
                if (m_brush != null)
                {
                    m_brush.Dispose();
                    m_brush = null;
                }

                if (m_pen != null)
                {
                    m_pen.Dispose();
                    m_pen = null;
                }

            }

            base.Dispose(disposing);
        }


        #endregion



        #region Setting points.

        /// <summary>
        /// Every SetPoints overload appends to the existing lists and never replaces them.
        /// </summary>
        public void SetPoints(List<PointF> pointList)
        {
            m_pPoints.AddRange(pointList);
        }

        public void SetPoints(List<PointF> pointList, List<Color> colList)
        {
            m_pPoints.AddRange(pointList);
            m_pColors.AddRange(colList);
        }

        /// <summary>
        /// Converts each point to PointF into a list sized to the input, then appends the whole
        /// batch in one call.
        /// </summary>
        public void SetPoints(Arction.Wpf.SemibindableCharting.PointFloat[] pointList)
        {
            int count = pointList.Length;
            List<PointF> tmpList = new List<PointF>(count);
            for (int i = 0; i < count; ++i)
            {
                tmpList.Add(new PointF(pointList[i].X, pointList[i].Y));
            }
            m_pPoints.AddRange(tmpList);
        }

        internal void SetPoints(Arction.RenderingDefinitions.PointFloat[] pointList)
        {
            int count = pointList.Length;
            List<PointF> tmpList = new List<PointF>(count);
            for (int i = 0; i < count; ++i)
            {
                tmpList.Add(new PointF(pointList[i].X, pointList[i].Y));
            }
            m_pPoints.AddRange(tmpList);
        }

        internal void SetPoints(Arction.RenderingDefinitions.PointFloat[] pointList, System.Drawing.Color[] colList)
        {
            int count = pointList.Length;
            List<PointF> tmpList = new List<PointF>(count);

            for (int i = 0; i < count; ++i)
            {
                tmpList.Add(new PointF(pointList[i].X, pointList[i].Y));
            }

            m_pPoints.AddRange(tmpList);
            m_pColors.AddRange(colList);
        }

        /// <summary>
        /// Copies colors only for indexes that have a point. colList therefore needs at least as
        /// many entries as pointList, and any extra entries are ignored.
        /// </summary>
        public void SetPoints(Arction.Wpf.SemibindableCharting.PointFloat[] pointList, Color[] colList)
        {
            int count = pointList.Length;
            List<PointF> tmpList = new List<PointF>(count);
            List<Color> tmpColorList = new List<Color>(count);

            for (int i = 0; i < count; ++i)
            {
                tmpList.Add(new PointF(pointList[i].X, pointList[i].Y));
                tmpColorList.Add(colList[i]);
            }

            m_pPoints.AddRange(tmpList);
            m_pColors.AddRange(tmpColorList);
        }

        public void SetPoints(PointF[] pointList)
        {
            m_pPoints.AddRange(pointList);
        }

        public void SetPoints(PointF[] pointList, Color[] colList)
        {
            m_pPoints.AddRange(pointList);
            m_pColors.AddRange(colList);
        }

        /// <summary> Sets pen instance to GDI class. Disposes old pen object. </summary>
        public void SetPen(Pen pen)
        {
            if (m_pen != null && m_pen != pen)
                m_pen.Dispose();

            m_pen = pen;

        }

        /// <summary> Sets brush instance to GDI class. Disposes old brush object. </summary>
        public void SetBrush(Brush brush)
        {
            if (m_brush != null && m_brush != brush)
                m_brush.Dispose();

            m_brush = brush;
        }



        /// <summary>
        /// A list is cleared only when it holds more than count entries. Setting Capacity below
        /// Count would throw, so clearing first keeps that from happening. Shorter lists keep their
        /// contents for SetPointAt to overwrite. For example, with 10 points and count 4, the
        /// points are cleared and capacity becomes 4. With 3 points, they stay and capacity grows
        /// to 4.
        /// </summary>
        public void PrepareSetPoints(int count)
        {

            if(m_pPoints.Count > count)
                m_pPoints.Clear();

            if (m_pColors.Count > count)
                m_pColors.Clear();

            m_pPoints.Capacity = count;
            m_pColors.Capacity = count;

        }


        /// <summary>
        /// The color defaults to an empty Color when none is passed.
        /// </summary>
        public void SetPointAt(int index, PointF point, Color color = new Color())
        {
            // Pads both lists up to index with default points and empty colors, so that index
            // always exists. For example, with Count 2 and index 5, entries 2, 3 and 4 are added
            // first, and the new point lands at 5.
            while (m_pPoints.Count < index)
                m_pPoints.Add(new PointF());

            while (m_pColors.Count < index)
                m_pColors.Add(new Color());


            // When Count equals index, the point is appended. Otherwise the existing entry is
            // overwritten.
            if (m_pPoints.Count == index)
                m_pPoints.Add(point);
            else
                m_pPoints[index] = point;


            if (m_pColors.Count == index)
                m_pColors.Add(color);
            else
                m_pColors[index] = color;

        }


        #endregion
    }
}
