/*
 * Holds the settings of a miniature scale shown on a ViewXY. These cover visibility, color, line
 * thickness, preferred size, Y direction and which dimensions to show. Placement is given by a
 * vertical and horizontal alignment plus an offset, and each dimension has its own label style.
 * Every property setter stores the value and then calls ChildPropertyChanged so the owner learns
 * of the change. The two labels and the offset are child nodes created with this scale as owner.
 * SetSubNodeOwners re-links them, also after deserialization, and Dispose releases the labels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    [Serializable()]
    [Description("Miniscale represents a miniature axes equivalent.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class MiniScale : ChartNode
    {
        #region Private properties

        internal VerticalDirection m_enumDirection;
        internal bool m_bVisible = true;
        internal PointIntXY m_offset;
        /// <summary>
        /// Green at alpha 160 of 255, so the scale is partly see-through by default.
        /// </summary>
        internal Color m_color = Color.FromArgb(160, Color.Green);
        internal Titles.MiniScaleTitle m_labelX;
        internal Titles.MiniScaleTitle m_labelY;
        internal bool m_bShowX = true;
        internal bool m_bShowY = true;
        /// <summary>
        /// 60 by 60 unless set.
        /// </summary>
        internal Size m_preferredSize = new Size(60, 60);
        /// <summary>
        /// Kept within 1 to 20 by the Thickness setter.
        /// </summary>
        internal int m_iThickness = 4;
        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
        internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Right;

        #endregion Private properties

        #region Constructor

        public MiniScale()
        {
            Init();
        }

        public MiniScale(IChartNode owner)
            : base(owner)
        {
            Init();
        }

        /// <summary>
        /// Creates both label styles and a (0, 0) offset so the child nodes exist before any
        /// property is read.
        /// </summary>
        private void Init()
        {

            InitLabelX();
            InitLabelY();
            InitOffset();
        }

        #endregion Constructor

        #region Destructor

        ~MiniScale()
        {
            // The finalizer runs the same Dispose; nulling the labels there keeps a second call
            // from disposing them again.
            Dispose();
        }

        public void Dispose()
        {
            if (m_labelX != null)
            {
                m_labelX.Dispose();
                m_labelX = null;
            }
            if (m_labelY != null)
            {
                m_labelY.Dispose();
                m_labelY = null;
            }
        }

        #endregion Destructor

        #region Init stuff

        private void InitLabelX()
        {
            m_labelX = new Titles.MiniScaleTitle(this);
            // The X label defaults to far alignment and the Y label to center; both sit at
            // distance 5 and use a 10 point sans serif font.
            m_labelX.m_color = Color.DarkCyan;        
            m_labelX.m_enumAlign = Alignment.Far;
            m_labelX.m_iDistance = 5;
            m_labelX.m_font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
        }

        private void InitLabelY()
        {
            m_labelY = new Titles.MiniScaleTitle(this);
            m_labelY.m_color = Color.DarkCyan;
            m_labelY.m_enumAlign = Alignment.Center;
            m_labelY.m_iDistance = 5;
            m_labelY.m_font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
        }

        private void InitOffset()
        {
            m_offset = new PointIntXY(this, 0, 0);
        }

        #endregion

        #region Set/Get

        [OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Re-links the labels and offset to this scale once deserialization has finished.
            this.SetSubNodeOwners(this);
        }




        [DefaultValue(true)]
        [Description("Is miniscale visible or not.")]
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; ChildPropertyChanged(this, this, 0, ""); }
        }

        [Description("Color.")]
        public Color Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        [Description("Y line direction.")]
        [DefaultValue(VerticalDirection.Up)]
        public VerticalDirection Direction
        {
            get { return m_enumDirection; }
            set
            {
                m_enumDirection = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("Show X dimension.")]
        [DefaultValue(true)]
        public bool ShowX
        {
            get { return m_bShowX; }
            set
            {
                m_bShowX = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("Show Y dimension.")]
        [DefaultValue(true)]
        public bool ShowY
        {
            get { return m_bShowY; }
            set
            {
                m_bShowY = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("Preferred size.")]
        public Size PreferredSize
        {
            get { return m_preferredSize; }
            set { m_preferredSize = value; ChildPropertyChanged(this, this, 0, ""); }
        }

        [Description("Dimension lines thickness.")]
        [DefaultValue(4)]
        public int Thickness
        {
            get { return m_iThickness; }
            set
            {
                // Out-of-range values are clamped rather than rejected: 0 becomes 1 and 25 becomes
                // 20.
                if (value < 1)
                    value = 1;
                if (value > 20)
                    value = 20;
                m_iThickness = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        [DefaultValue(AlignmentVertical.Center)]
        [Description("Vertical alignment.")]
        public AlignmentVertical VerticalAlign
        {
            get { return m_enumVertAlign; }
            set
            {
                m_enumVertAlign = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        [Description("Horizontal alignment.")]
        [DefaultValue(AlignmentHorizontal.Right)]
        public AlignmentHorizontal HorizontalAlign
        {
            get { return m_enumHorizAlign; }
            set
            {
                m_enumHorizAlign = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("Offset from position set by HorizontalAlign and VerticalAlign.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;

            }
            set
            {
                // A null offset is replaced by a new (0, 0) offset, which SetSubNodeOwners relies
                // on when it calls the offset without a null check.
                m_offset = value;
                if (m_offset != null)
                    m_offset.SetSubNodeOwners(this);
                else
                    InitOffset();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("X dimension label style.")]
        public Titles.MiniScaleTitle LabelX
        {
            get { return m_labelX; }
            set
            {
                // Unlike Offset, a null label is stored as given; SetSubNodeOwners skips null
                // labels.
                m_labelX = value;
                if (m_labelX != null)
                    m_labelX.SetSubNodeOwners(this);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("Y dimension label style.")]
        public Titles.MiniScaleTitle LabelY
        {
            get { return m_labelY; }
            set
            {
                m_labelY = value;
                if (m_labelY != null)
                    m_labelY.SetSubNodeOwners(this);
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        #endregion Set/Get

        #region Overrides

        [Description("Set subnode owners.")]
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool result = base.SetSubNodeOwners(ownerNode);
            // The && short-circuit skips null labels, and ORing makes the result true if the base
            // or any child returned true.
            result |= m_labelX != null && m_labelX.SetSubNodeOwners(this);
            result |= m_labelY != null && m_labelY.SetSubNodeOwners(this);
            // No null guard here; this relies on Init and the Offset setter both leaving an offset
            // in place.
            result |= m_offset.SetSubNodeOwners(this);
            return result;
        }

        public override string ToString()
        {
            return "";
        }

        #endregion Overrides
    }
}
