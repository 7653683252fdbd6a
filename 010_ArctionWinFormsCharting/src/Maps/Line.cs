using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Line object.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It is placed in the Map as part of MapLayer.
    /// It has some style properties and it can link different data values to the Line.
    /// </para>
    /// </remarks>
    [Serializable()]
    [Description("Line.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class Line : MapItem
    {
        #region private fields

        /// <summary>
        /// Line style.
        /// </summary>
        internal LineStyle m_lineStyle;

        /// <summary>
        /// Line points.
        /// </summary>
        [NonSerialized()]
        internal PointFloat[][] Points = null;

        /// <summary>
        /// Line label point.
        /// </summary>
        [NonSerialized()]
        internal PointFloat[] LabelPoint = null;

        /// <summary>
        /// Line part areas.
        /// </summary>
        [NonSerialized()]
        internal double[] Area = null;

        /// <summary>
        /// Not serialized, like the geometry arrays above. It is empty after deserialization until
        /// it is set again.
        /// </summary>
        [NonSerialized()]
        internal RectangleF Bounds;

        /// <summary>
        /// Cache.
        /// </summary>
        [NonSerialized()]
        internal object[] lgItemsCache;

        /// <summary>
        /// Notify on property change.
        /// </summary>
        [NonSerialized()]
        internal bool m_bNotifyOnPropChange = true;
        
        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public Line()
            : base(null, MapLayer.LayerType.Other)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Line(MapLayer owner, MapLayer.LayerType lType)
            : base(owner, lType)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Line(MapLayer owner, MapLayer.LayerType lType, int id)
            : base(owner, lType, id)
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Line style.
        /// </summary>
        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get
            {
                return m_lineStyle;
            }
            set
            {
                setLineStyle(value);
                // The style is stored before notifying, so listeners read the new value.
                notifyEvent(this, this, 16384u, "");
            }
        }
        
        #endregion

        #region methods

        /// <summary>
        /// Set line style.
        /// </summary>
        private void setLineStyle(LineStyle lncs)
        {
            // A null style is replaced by a new default one, so this setter never leaves the line
            // without a style.
            m_lineStyle = lncs;
            if (m_lineStyle != null)
            {
                m_lineStyle.setParent(this);
            }
            else
            {
                CreateLineStyle();
            }
        }

        /// <summary>
        /// Construct.
        /// </summary>
        protected override void Construct()
        {
            // Construct parent.
            base.Construct();

            // Construct myself.
            CreateLineStyle();
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Sub-objects are disposed only on an explicit dispose. The references are dropped on
            // both paths.
            if (disposing)
            {
                // clear ground view items
                ExtensionsClass.CleanArr(lgItemsCache);

                // Dispose sub-objects.
                if (m_lineStyle != null)
                {
                    m_lineStyle.Dispose();
                }
            }
            lgItemsCache = null;

            m_lineStyle = null;
            base.Dispose(disposing);
        }

        internal override void CleanCache()
        {
            ExtensionsClass.CleanArr(lgItemsCache);
            lgItemsCache = null;
        }



        /// <summary>
        /// Dispatched after the system has deserialized the instance.
        /// </summary>
        /// <param name="context">Object that describes the source and destination  of the serialized stream.</param>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Non-serialized fields come back as false after deserialization, because field
            // initializers do not run then. This turns notifications back on.
            m_bNotifyOnPropChange = true;
        }

        /// <summary>
        /// Create line style.
        /// </summary>
        private void CreateLineStyle()
        {
            m_lineStyle = new LineStyle(this);
        }

        #endregion

        #region binary reading

        /// <summary>
        /// Read data from binary file.
        /// </summary>
        internal unsafe void ReadBinary(BinaryReader br)
        {
            // read name
            m_strName = br.ReadString();

            // read bounding rectangle
            MinX = br.ReadSingle();
            MinY = br.ReadSingle();
            MaxX = br.ReadSingle();
            MaxY = br.ReadSingle();

            // read line width
            float fRTmp = br.ReadSingle();
            // A stored width of zero is read as 1, so such lines are still drawn.
            if (fRTmp == 0.0f)
            {
                fRTmp = 1.0f;
            }
            m_lineStyle.m_fWidth = fRTmp;

            // read number of points in it
            int iPts = br.ReadInt32();

            // read number of values
            int vCnt = br.ReadInt32();

            // each part holds at least its point count, each value at least two string lengths
            CheckCount(br, iPts, 4);
            CheckCount(br, vCnt, 2);


            // initialize everything
            Points = new PointFloat[iPts][];
            LabelPoint = new PointFloat[iPts];

            Area = new double[iPts];
            float x_cheat = 0.0f;
            float y_cheat = 0.0f;
            byte[] b;
            int j = 0;
            int ilen = 4;
            // read points
            for (int i = 0; i < iPts; i++)
            {
                // Read number of points
                int ptsCnt = br.ReadInt32();
                if (ptsCnt != 0)
                {
                    // Guards ptsCnt * 8 against int overflow. The largest count accepted is
                    // int.MaxValue / 8 = 268435455.
                    if (ptsCnt > int.MaxValue / (ilen * 2))
                    {
                        throw new InvalidDataException("Invalid point count in map data.");
                    }
                    CheckCount(br, ptsCnt, ilen * 2);
                    float tmp_x = 0.0f, tmp_y = 0.0f;
                    Points[i] = new PointFloat[ptsCnt];
                    int big_size = ptsCnt * ilen * 2;
                    b = br.ReadBytes(big_size);
                    // On a stream that cannot seek, CheckCount skips the length test. A short read
                    // is then caught here.
                    if (b.Length < big_size)
                    {
                        throw new EndOfStreamException();
                    }
                    j = 0;
                    for (int ii = 0; ii < ptsCnt; ii++)
                    {
                        // The bytes are copied straight into the float in machine byte order.
                        for (int iii = 0; iii < ilen; iii++)
                        {
                            ((byte*)(&tmp_x))[iii] = b[j + iii];
                        }
                        x_cheat = (float)tmp_x;
                        j += ilen;
                        for (int iii = 0; iii < ilen; iii++)
                        {
                            ((byte*)(&tmp_y))[iii] = b[j + iii];
                        }
                        y_cheat = (float)tmp_y;
                        j += ilen;    
                        Points[i][ii].X = x_cheat;
                        Points[i][ii].Y = y_cheat;
                    }
                    // Calculate one point-label coordinates.
                    int ptCnt = ptsCnt / 2;
                    if ((ptsCnt % 2) == 0)
                    {
                        x_cheat = Points[i][ptCnt].X;
                        y_cheat = Points[i][ptCnt].Y;

                        if (ptCnt > 0)
                        {
                            ptCnt--;
                            x_cheat = x_cheat + Points[i][ptCnt].X;
                            x_cheat = x_cheat / 2.0f;

                            y_cheat = y_cheat + Points[i][ptCnt].Y;
                            y_cheat = y_cheat / 2.0f;
                        }
                    }
                    else
                    {
                        x_cheat = Points[i][ptCnt].X;
                        y_cheat = Points[i][ptCnt].Y;
                    }

                    // Save label point coordinates
                    LabelPoint[i] = new PointFloat(x_cheat, y_cheat);

                    // One area is stored per part, next to its label point.
                    Area[i] = MathRoutines.CalcAreaPFArray(Points[i], false);                  
                }
            }


            // read values
            m_dictValues.Clear();
            for (int i = 0; i < vCnt; i++)
            {
                string key = br.ReadString();
                string value = br.ReadString();
                m_dictValues.Add(key, value);
            }
        }

        /// <summary>
        /// Check that a count read from binary data is not negative and fits in the remaining data.
        /// </summary>
        private static void CheckCount(BinaryReader br, int count, long bytesPerItem)
        {
            // A negative count always fails, whatever kind of stream is used.
            if (count < 0)
            {
                throw new InvalidDataException("Invalid count in map data.");
            }
            Stream s = br.BaseStream;
            // bytesPerItem is a long, so the product cannot overflow. The size test only applies
            // to streams that can seek.
            if (s.CanSeek && count * bytesPerItem > s.Length - s.Position)
            {
                throw new EndOfStreamException();
            }
        }

        #endregion
        #region notifyEvents

        /// <summary>
        /// Called to send notify events.
        /// </summary>
        /// <param name="source">source which sends notify message.</param>
        /// <param name="tag">Subject which has changed.</param>
        /// <param name="flags">Flags describing the notify message.</param>
        /// <param name="param">Description of notify message.</param>
        internal override void notifyEvent(object source, object tag, uint flags, string param)
        {
            // A change that comes from this line's own style gets the extra 1024 flag. The source
            // is always reported as this line.
            if (tag == m_lineStyle)
            {
                flags = flags | 1024u;
            }

            base.notifyEvent(this, tag, flags, param);
        }

        /// <summary>
        /// Creates the style if it is missing, for example after Dispose nulled it. The style is
        /// then reattached to this line.
        /// </summary>
        internal override bool setParent(A.JE parent)
        {
            bool bRval = base.setParent(parent);
            if (m_lineStyle == null)
            {
                m_lineStyle = new LineStyle(this);
            }
            // The non-short-circuit | always runs the style's setParent. It returns true if either
            // call returned true.
            return bRval | m_lineStyle.setParent(this);
        }
        #endregion
    }
}
