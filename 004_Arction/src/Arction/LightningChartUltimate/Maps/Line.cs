/*
 * Models one map polyline: a replaceable LineStyle plus path geometry and name/value pairs that
 * ReadBinary loads from a binary stream. Setting LineStyle goes through SetNewByReference, which
 * adopts and re-parents a given style or creates a default for null, and then raises a change
 * notification. ReadBinary checks every count with CheckCount against the bytes left in the stream
 * before allocating. It then fills three arrays indexed in parallel by path: the points, a center
 * point per path and a value per path.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;


namespace Arction.LightningChartUltimate.Maps
{
    /// <summary>
    /// Represents a polyline item that is part of a <see cref="MapLayer"/> in a <see cref="Map"/>.
    /// </summary>    
    [Serializable()]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Line.")]
    public class Line : MapItem
    {
        #region Public properties ******************************************
        /// <summary>
        /// Describes how the line is drawn.
        /// </summary>
        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get { return m_lineStyle; }
            set
            {
                // Assigning null does not leave the line without a style, because
                // SetNewByReference substitutes a fresh LineStyle.
                SetNewByReference(value);
                ChildPropertyChanged(this, this, 16384u, ""); 
            }
        }
        #endregion Public properties ***************************************

        #region Constructors ***********************************************            
        public Line() : base(null, MapLayer.LayerType.Other) { }

        public Line(MapLayer owner, MapLayer.LayerType lType) : base(owner, lType) { }

        public Line(MapLayer owner, MapLayer.LayerType lType, int id) : base(owner, lType, id) { } 
        #endregion Constructors ********************************************
       
        #region Implementation of ChartNode's abstract methods **************
        /// <summary>
        /// See <see cref="ChildPropertyChanged(object,object,uint,String)"/>.
        /// </summary>
        public override void ChildPropertyChanged(
            object relayer, object source, uint flags, String param)
        {            
            // This is a reference comparison, so only notifications raised by the line's current
            // style object get bit 1024 added before they are forwarded with this line as relayer.
            if (source == this.m_lineStyle) { flags |= 1024u; }
            base.ChildPropertyChanged(this, source, flags, param);
        }

        private void SetNewByReference(LineStyle lineStyle)
        {
            m_lineStyle = lineStyle;
            if (m_lineStyle != null)
            {
                m_lineStyle.SetSubNodeOwners(this);
            }
            else
            {
                CreateLineStyle();
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            CreateLineStyle();
        }

        private void CreateLineStyle()
        {
            m_lineStyle = new LineStyle(this);  
        }

        /// <summary>
        /// See <see cref="ChartNode.SetSubNodeOwners(IChartNode)"/>.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // A missing style is created first, so the re-parenting call below cannot hit null;
            // the result is true if either the base call or the style call reports a change.
            bool changed = base.SetSubNodeOwners(ownerNode);
            if (this.m_lineStyle == null)
            {
                this.m_lineStyle = new LineStyle(this);
            }
            changed |= this.m_lineStyle.SetSubNodeOwners(this);
            return changed;
        }
        #endregion Implementation of ChartNode's abstract methods ***********

        #region Internal methods *******************************************
        /// <summary>
        /// The stream must be at the start of a record laid out as: name string, four singles,
        /// width single, path count, value count, then per path an Int32 point count followed by
        /// count X/Y float pairs, then value-count name/value string pairs.
        /// </summary>
        internal unsafe void ReadBinary(BinaryReader reader) 
        {
            int i;

            this.m_strName = reader.ReadString();

            this.MR = reader.ReadSingle();
            this.OR = reader.ReadSingle();
            this.NR = reader.ReadSingle();
            this.PR = reader.ReadSingle();

            float width = reader.ReadSingle();
            // A stored width of 0 becomes 1.0; any other value, including a negative one, is kept
            // as read.
            if (width == 0.0f)
            {
                width = 1.0f;
            }            
            // This writes into the existing style object, so m_lineStyle must already be non-null
            // when ReadBinary runs.
            this.m_lineStyle.m_fWidth = width;

            int pathCnt = reader.ReadInt32();
            int valueCnt = reader.ReadInt32();
            // Minimum sizes: each path needs at least its 4-byte count, and each name/value pair
            // needs at least one length-prefix byte per BinaryReader string, hence 2.
            CheckCount(reader, pathCnt, 4);
            CheckCount(reader, valueCnt, 2);

            // A path whose point count is 0 keeps a null entry here, a (0,0) center and an area of
            // 0.
            this.m_aPaths = new PointFloat[pathCnt][];
            this.m_aPathCenters = new PointFloat[pathCnt];
            this.m_aPathAreas = new Double[pathCnt];

            float x = 0.0f;
            float y = 0.0f;

            Byte[] b;
            int k = 0;
            int size = 4;
            float sngX = 0.0f;
            float sngY = 0.0f;

            for (i = 0; i < pathCnt; i++)
            {
                int cnt = reader.ReadInt32();

                // Each point takes two 4-byte floats, so cnt = 1000 needs 8000 bytes.
                CheckCount(reader, cnt, size * 2);

                if (cnt != 0)
                {
                    int n;
                    this.m_aPaths[i] = new PointFloat[cnt];
                    int len = cnt * size * 2;
                    // ReadBytes keeps reading until len bytes arrive or the stream ends.
                    b = reader.ReadBytes(len);
                    if (b.Length < len) { throw new EndOfStreamException(); }
                    k = 0;

                    for (n = 0; n < cnt; n++)
                    {
                        int jj;
                        for (jj = 0; jj < size; jj++)
                        {
                            ((byte*)&sngX)[jj] = b[k + jj];
                        }
                        x = sngX;
                        k += size;

                        for (jj = 0; jj < size; jj++)
                        {
                            ((byte*)&sngY)[jj] = b[k + jj];
                        }
                        y = sngY;
                        k += size;

                        this.m_aPaths[i][n].X = x;
                        this.m_aPaths[i][n].Y = y;
                    }

                    // For an odd count the center is the middle point (cnt = 5 gives point 2). For
                    // an even count it is the average of points mid-1 and mid (cnt = 4 averages
                    // points 1 and 2).
                    int mid = cnt / 2;

                    if ((cnt % 2) == 0)
                    {
                        x = this.m_aPaths[i][mid].X;
                        y = this.m_aPaths[i][mid].Y;
                        if (0 < mid)
                        {
                            mid--;
                            x += this.m_aPaths[i][mid].X;
                            x /= 2.0f;
                            y += this.m_aPaths[i][mid].Y;
                            y /= 2.0f;
                        }
                    }
                    else
                    {
                        x = this.m_aPaths[i][mid].X;
                        y = this.m_aPaths[i][mid].Y;
                    }

                    this.m_aPathCenters[i] = new PointFloat(x, y);
                    this.m_aPathAreas[i] = ChartTools.FB(this.m_aPaths[i], false);
                }
            }

            // Clearing first makes a repeated ReadBinary call replace the earlier values instead
            // of adding to them.
            this.m_dictValues.Clear();
            for (int q = 0; q < valueCnt; q++)
            {
                string name = reader.ReadString();
                string val = reader.ReadString();
                this.m_dictValues.Add(name, val);
            }
        }

        /// <summary>
        /// The product is computed as a long because itemSize is long, so a large count cannot
        /// overflow int before the int.MaxValue check. Negative counts always fail. The
        /// remaining-length check applies only to seekable streams: with 5000 bytes left, count
        /// 1000 at size 8 throws InvalidDataException.
        /// </summary>
        private static void CheckCount(BinaryReader reader, int count, long itemSize)
        {
            Stream stream = reader.BaseStream;
            long bytes = count * itemSize;
            if (count < 0 || bytes > int.MaxValue
                || (stream.CanSeek && bytes > stream.Length - stream.Position))
            {
                throw new InvalidDataException();
            }
        }
        #endregion Internal methods ****************************************

        #region Internal member variables***********************************  
        internal LineStyle m_lineStyle;
        #endregion Internal member variables ********************************           

        #region Non-serialized member variables *****************************        
        /// <summary>
        /// These fields are excluded from serialization, so after deserialization they hold default
        /// values until ReadBinary fills them again.
        /// </summary>
        [NonSerialized()]
        internal PointFloat[][] m_aPaths;
        [NonSerialized()]
        internal PointFloat[] m_aPathCenters;
        [NonSerialized()]
        internal Double[] m_aPathAreas;
        [NonSerialized()]
        internal RectangleF m_boundingRect;
        [NonSerialized()]
        internal bool m_bUpdateNeeded = true;        
        [NonSerialized()] 
        internal global::A.U[] m_aLinePairs;
        #endregion Non-serialized member variables **************************
    }
}
