// Written from its callers (012's Map reads the lines of the line layers; the chart's map drawing draws them; the
// map converter writes them): a map item that is a set of polylines (rivers, roads) in longitude and latitude.
// Stream form (as Map.ReadLayer reads it with DHD and MapConverter writes it): name, smallest longitude, largest
// latitude, largest longitude, smallest latitude (floats, in the order of a region's header), line width (float),
// polyline count (int), then each polyline: point count (int) and its longitude, latitude pairs (floats).
using System;
using System.ComponentModel;
using System.IO;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using PointFloat = Arction.Wpf.Charting.PointFloat;

namespace Arction.Wpf.Charting.Maps
{
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Map line item.")]
    public partial class Line : MapItem
    {
        /// <summary>The polylines (longitude, latitude).</summary>
        internal PointFloat[][] m_aLines = new PointFloat[0][];

        /// <summary>Line style; the map scales the widths of a layer by its narrowest line.</summary>
        internal LineStyle m_lineStyle;

        public Line()
            : base(null, MapLayer.LayerType.Other)
        {
            m_lineStyle = new LineStyle(this);
        }

        public Line(MapLayer owner, MapLayer.LayerType type, int id)
            : base(owner, type, id)
        {
            m_lineStyle = new LineStyle(this);
        }

        [Description("Polylines of the item (longitude, latitude).")]
        public PointFloat[][] Points
        {
            get { return m_aLines; }
        }

        /// <summary>Reads the line from a map stream.</summary>
        internal void DHD(BinaryReader reader)
        {
            m_strName = reader.ReadString();
            LBB = reader.ReadSingle();
            OBB = reader.ReadSingle();
            MBB = reader.ReadSingle();
            NBB = reader.ReadSingle();
            m_lineStyle.m_fWidth = reader.ReadSingle();
            int lineCount = reader.ReadInt32();
            if (lineCount < 0 || reader.BaseStream.Length - reader.BaseStream.Position < lineCount * 4L)
                throw new InvalidDataException();
            m_aLines = new PointFloat[lineCount][];
            for (int i = 0; i < lineCount; i++)
            {
                int pointCount = reader.ReadInt32();
                if (pointCount < 0 || reader.BaseStream.Length - reader.BaseStream.Position < pointCount * 8L)
                    throw new InvalidDataException();
                PointFloat[] points = new PointFloat[pointCount];
                for (int j = 0; j < pointCount; j++)
                {
                    points[j].X = reader.ReadSingle();
                    points[j].Y = reader.ReadSingle();
                }
                m_aLines[i] = points;
            }
        }

        /// <summary>Writes the line in the form DHD reads.</summary>
        internal void Write(BinaryWriter writer)
        {
            writer.Write(m_strName ?? "");
            writer.Write((float)LBB);
            writer.Write((float)OBB);
            writer.Write((float)MBB);
            writer.Write((float)NBB);
            writer.Write(m_lineStyle.m_fWidth);
            writer.Write(m_aLines.Length);
            foreach (PointFloat[] points in m_aLines)
            {
                writer.Write(points.Length);
                foreach (PointFloat point in points)
                {
                    writer.Write(point.X);
                    writer.Write(point.Y);
                }
            }
        }

        #region The polylines under the drawings' names

        internal PointFloat[][] VBB
        {
            get { return m_aLines; }
        }

        internal PointFloat[][] cjloe
        {
            get { return m_aLines; }
        }

        internal PointFloat[][] m_listSegmentVertexesActual
        {
            get { return m_aLines; }
        }

        #endregion

        #region Draw state

        /// <summary>Draw data of the polylines (025's YBB; 011's drawings name it drawdatagraphics, m_aDrawData, m_listDrawDatas).</summary>
        internal DrawData[] YBB;

        internal DrawData[] drawdatagraphics
        {
            get { return YBB; }
            set { YBB = value; }
        }

        internal DrawData[] m_aDrawData
        {
            get { return YBB; }
            set { YBB = value; }
        }

        internal DrawData[] m_listDrawDatas
        {
            get { return YBB; }
            set { YBB = value; }
        }

        /// <summary>Where the name is written on each polyline (screen points) and at which angle.</summary>
        internal PointFloat[] WBB;
        internal double[] XBB;

        internal PointFloat[] m_arrayNamePoints
        {
            get { return WBB; }
            set { WBB = value; }
        }

        internal double[] m_arrayTitleAngles
        {
            get { return XBB; }
            set { XBB = value; }
        }

        /// <summary>The name is to be measured again (UBB); its measured bounds (025: TBB, 011: measureIt).</summary>
        internal bool UBB = true;
        internal System.Drawing.RectangleF TBB;
        internal RectangleRD measureIt;

        internal bool m_bNeedsMeasure
        {
            get { return UBB; }
            set { UBB = value; }
        }

        /// <summary>The line reached out of the view at the last drawing (011's name).</summary>
        internal bool m_bOffScreenClipped
        {
            get { return RBB; }
            set { RBB = value; }
        }

        /// <summary>Cached drawing objects of 012's map drawing, released with the map's items.</summary>
        internal object A;
        internal object RKB;
        internal object SKB;
        internal object TKB;
        internal object UKB;

        #endregion
    }
}
