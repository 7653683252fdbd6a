// Written from its callers: the names 011's and 025's map drawing, 012's Map and the stencil areas give a region's
// data and its draw state. The same state is named differently by the two drawings (025's CEB, EEB, BEB are 011's
// drawdataF, drawdataCombined, drawdataF1); such names answer with one field.
using System.Collections.Generic;
using System.IO;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.Maps
{
    public partial class Region
    {
        internal void DHD(BinaryReader reader)
        {
            ReadFromDataStream(reader);
        }

        /// <summary>The node that owns the region's fill and border style.</summary>
        internal IChartNode m_parentChart
        {
            get { return this; }
        }

        #region Data under the drawings' names

        /// <summary>Border lines (longitude, latitude).</summary>
        internal PointFloat[][] AEB
        {
            get { return m_pPoints; }
        }

        internal PointFloat[][] ZDB
        {
            get { return m_pPoints; }
        }

        internal PointFloat[][] m_aPoints
        {
            get { return m_pPoints; }
        }

        internal PointFloat[][] m_aPointsCurves
        {
            get { return m_pPoints; }
        }

        internal PointFloat HEB
        {
            get { return m_ptCenter; }
        }

        internal PointFloat m_pfPointMid
        {
            get { return m_ptCenter; }
        }

        /// <summary>Outlines in screen coordinates as last drawn.</summary>
        internal List<PointFloat[]> FEB
        {
            get { return m_vOutlinePnts; }
        }

        internal List<PointFloat[]> m_curvecoordsScreen
        {
            get { return m_vOutlinePnts; }
        }

        internal List<PointFloat[]> cjlqh
        {
            get { return m_vOutlinePnts; }
        }

        /// <summary>Which of the drawn polygons are holes.</summary>
        internal bool[] m_abHoles;

        internal bool[] DEB
        {
            get { return m_abHoles; }
            set { m_abHoles = value; }
        }

        internal bool[] drawdataF2
        {
            get { return m_abHoles; }
            set { m_abHoles = value; }
        }

        internal bool[] cjlqf
        {
            get { return m_abHoles; }
            set { m_abHoles = value; }
        }

        internal bool[] ILB
        {
            get { return m_abHoles; }
            set { m_abHoles = value; }
        }

        #endregion

        #region Draw state

        /// <summary>Fill draw data of the parts (011: drawdataF), combined fill (drawdataCombined), outlines (drawdataF1).</summary>
        internal DrawData[] CEB;
        internal DrawData EEB;
        internal DrawData[] BEB;

        internal DrawData[] drawdataF
        {
            get { return CEB; }
            set { CEB = value; }
        }

        internal DrawData drawdataCombined
        {
            get { return EEB; }
            set { EEB = value; }
        }

        internal DrawData[] drawdataF1
        {
            get { return BEB; }
            set { BEB = value; }
        }

        /// <summary>Screen rectangles of the drawn parts (025's drawing; 011's keeps them as MapRegionLatestRectanglesWithArea).</summary>
        internal System.Drawing.RectangleF[] GEB;
        internal RectangleRD[] MapRegionLatestRectanglesWithArea;

        internal DrawData m_fillMapDrawing;
        internal DrawData[] m_aLineGfxData;
        internal bool[] m_aStencilsExcluded;
        internal DrawData[] m_aStencilDataExcluded;

        /// <summary>Label bounds: measured again when UBB is set (025's TBB, 011's m_rectLabelBounds).</summary>
        internal bool UBB = true;
        internal System.Drawing.RectangleF TBB;
        internal RectangleRD m_rectLabelBounds;

        internal bool m_bResizing;

        /// <summary>Stencil and texture data of the stencil areas and of 012's map drawing.</summary>
        internal global::A.XI[] HLB;
        internal object A;
        internal object ELB;
        internal object FLB;
        internal object GLB;
        internal object JLB;
        internal List<object> KLB = new List<object>();

        #endregion
    }
}
