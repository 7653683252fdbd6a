using Arction.LightningChartUltimate;
using System;
using System.Collections.Generic;

using System.Drawing;

namespace A
{
    /// <summary>
    /// Line command.
    /// </summary>
    internal class OC
    {
        /// <summary>
        /// List of points to draw.
        /// </summary>
        internal List<PointF> m_arrayList;

        /// <summary>
        /// List of colors. For some drawing commands, this is not needed.
        /// </summary>
        internal List<Color> m_colorsList;

        /// <summary>
        /// Parameter specifying the action. Stored for reference.
        /// </summary>
        internal NC m_params_drawAction;

        /// <summary>
        /// Pen.
        /// </summary>
        internal Pen m_params_pen;
        /// <summary>
        /// Brush.
        /// </summary>
        internal Brush m_params_brush;

        /// <summary>
        /// Bitmap drawn at every input data point.
        /// </summary>
        internal Image m_params_image;

        /// <summary>
        /// Line thickness at start, in pixels. 
        /// </summary>
        internal float m_params_nThicknessAtStart;

        /// <summary>
        /// Additional integer parameter.
        /// </summary>
        internal int m_params_nTag;

        /// <summary>
        /// Increases thickness for line ends.
        /// </summary>
        internal float m_params_nEndLineThicknessMultiplier = 1;

        /// <summary>
        /// Line thickness at end, in pixels. 
        /// </summary>
        internal float m_params_nThicknessAtEnd = 1;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ACommandType">Command type.</param>
        public OC(NC ACommandType)
        {
            m_params_drawAction = ACommandType;

            //Create lists for points and colors.
            m_arrayList = new System.Collections.Generic.List<System.Drawing.PointF>(100);
            // Both lists start with room for 100 items and are never null after construction.
            m_colorsList = new System.Collections.Generic.List<System.Drawing.Color>(100);

            //Create a pen and brush.
            m_params_pen = new System.Drawing.Pen(System.Drawing.Color.Black);
            // Pen and brush default to black until replaced with SetPen or SetBrush.
            m_params_brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
        }

        /// <summary>
        /// Adds points to command, with no color.
        /// </summary>
        /// <param name="points">The points to add.</param>
        public void Add(List<System.Drawing.PointF> points)
        {
            // Only the colored overloads append to the color list, so mixing these calls with
            // colored ones leaves the two lists with differing counts and shifted indices.
            m_arrayList.AddRange(points);
        }

        /// <summary>
        /// Adds points to command, with colors specified for each point.
        /// </summary>
        /// <param name="points">The points to add.</param>
        /// <param name="colors">The colors to add.</param>
        public void Add(List<System.Drawing.PointF> points, List<System.Drawing.Color> colors)
        {
            // Counts are not compared, so the lists stay index-aligned only if both inputs have
            // equal length. A null colors list throws after the points were already appended.
            m_arrayList.AddRange(points);
            m_colorsList.AddRange(colors);
        }

        /// <summary>
        /// Adds points to command, with no color.
        /// </summary>
        /// <param name="points">The points to add.</param>
        public void Add(PointFloat[] points)
        {
            int nValueCount = points.Length;

            //Convert array into PointF list.
            List<PointF> avecArray = new List<PointF>(nValueCount);
            // X and Y are copied into a temporary list, so the member list grows only once, in
            // AddRange.
            for (int ind = 0; ind < nValueCount; ind++)
            {
                avecArray.Add(new PointF(points[ind].X, points[ind].Y));
            }

            m_arrayList.AddRange(avecArray);
        }
        /// <summary>
        /// Adds points to command, with colors specified for each point.
        /// </summary>
        /// <param name="points">The points to add.</param>
        /// <param name="colors">The colors to add.</param>
        public void Add(PointFloat[] points, System.Drawing.Color[] colors)
        {
            // The count comes from points alone. Colors must hold at least as many entries or an
            // IndexOutOfRangeException is thrown, and extra colors are dropped, unlike the
            // PointF[] overload, which appends them all. Because conversion happens before
            // AddRange, such a failure leaves the member lists unchanged.
            int nValueCount = points.Length;

            //Convert arrays into point and color lists.
            List<System.Drawing.PointF> avecArray = new List<System.Drawing.PointF>(nValueCount);
            List<Color> colorArray = new List<Color>(nValueCount);
            for (int ind = 0; ind < nValueCount; ind++)
            {
                avecArray.Add(new System.Drawing.PointF(points[ind].X, points[ind].Y));
                colorArray.Add(colors[ind]);
            }

            m_arrayList.AddRange(avecArray);
            m_colorsList.AddRange(colorArray);
        }

        /// <summary>
        /// Adds points to command, with no color.
        /// </summary>
        /// <param name="points">The 2D points to add.</param>
        public void Add(System.Drawing.PointF[] points)
        {
            m_arrayList.AddRange(points);
        }

        /// <summary>
        /// Adds points to command, with colors specified for each point.
        /// </summary>
        /// <param name="points">The 2D points to add.</param>
        /// <param name="colors">The colors to add.</param>
        public void Add(System.Drawing.PointF[] points, System.Drawing.Color[] colors)
        {
            m_arrayList.AddRange(points);
            m_colorsList.AddRange(colors);
        }

        /// <summary>
        /// Changes current pen setting.
        /// </summary>
        /// <param name="value">New value.</param>
        public void SetPen(System.Drawing.Pen value)
        {
            // Stores the reference, so later changes to the pen object show up in this command. A
            // null value is stored as is.
            m_params_pen = value;
        }

        /// <summary>
        /// Changes current brush setting.
        /// </summary>
        /// <param name="value">New value.</param>
        public void SetBrush(System.Drawing.Brush value)
        {
            m_params_brush = value;
        }

        /// <summary>
        /// Command types in batch.
        /// </summary>
        internal enum NC : int
        {
            /// <summary>
            /// Values are explicit. NC_Nothing is 0, the default of an unassigned NC.
            /// </summary>
            NC_Nothing = 0,
            NC_PointArray2DWithDist = 1,
            NC_PointArray2DWithDistAndColor = 2,
            NC_PointArray2D = 3,
            NC_PointArray2DWithColors = 4,
            NC_PointArray2DSingleColor = 5,
            NC_PointArray3DWithDist = 6,
            NC_PointArray3D = 7,
            NC_PointArray3DWithColors = 8,
        }
    }
}
