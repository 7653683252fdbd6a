using System;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    /// <summary>
    /// 3D axis title.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("3D axis title.")]
    public class AxisTitle3D : BorderedFilledTitle
    {
        #region Fields (4) 

        /// <summary>
        /// Note the default of 8, which DefaultValue also declares.
        /// </summary>
        internal AxisTitleAlignment3D m_alignment = AxisTitleAlignment3D.OutsideCenter;
        internal double m_dDistanceToAxis = 8.0f;
        internal bool m_bAllowUpsideDown = false;
        [NonSerialized]
        internal double m_dAngle_deg_mouse = 0;

        // The chart's 3D frame keeps the title's drawing: whether it must be built again, the measured text size, the
        // drawn rectangle and angle (025's YSB); the axis empties them when its drawing is cleared.
        [NonSerialized]
        internal bool m_dataCacheInvalidated = true;
        /// <summary>025's axis drawing's name for m_dataCacheInvalidated (not the mouse state the mouse items call K).</summary>
        internal new bool K
        {
            get { return m_dataCacheInvalidated; }
            set { m_dataCacheInvalidated = value; }
        }
        [NonSerialized]
        internal RectangleRD m_dataCacheSize = RectangleRD.Empty;
        [NonSerialized]
        internal RectangleRD m_dataCacheDrawnRect;
        [NonSerialized]
        internal double m_dataCacheAngle;

        internal double YSB
        {
            get { return m_dataCacheAngle; }
            set { m_dataCacheAngle = value; }
        }

        /// <summary>Theme colour as shown to the user; the theme code sets it together with m_color.</summary>
        internal System.Windows.Media.Color m_colorUI;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public AxisTitle3D()
        {
            // 3D axis titles cannot be dragged. MoveByMouse is read-only to keep it that way.
            this.m_bMoveByMouse = false;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public AxisTitle3D(IChartNode owner)
            : base(owner)
        {
            this.m_bMoveByMouse = false;
            // Only the owner constructor sets the blue default color.
            m_color = DefaultColors.BlueDk;
        }

        #endregion Constructors 

        #region Methods (3) 

        // Public Methods (2) 

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_font != null)
                {
                    this.m_font.Dispose();
                }
            }
            this.m_font = null;
            base.Dispose(disposing);
        }

        /// <summary>The title keeps the mouse (it is pressed or dragged), so the view does not release it.</summary>
        internal bool FB
        {
            get
            {
                return m_mouseState != MouseItemBase.ObjectMouseState.Idle && m_mouseState != MouseItemBase.ObjectMouseState.IdleMouseOver;
            }
        }

        /// <summary>
        /// Returns true, if "mouse" coordinates (x,y) are over this object (the mouse handling's test).
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            bool bOver = false;
            if (!this.m_bMouseInteraction)
            {
                return bOver;
            }

            // The point is rotated about the center of the rectangle, so the test can then use the
            // unrotated rectangle.
            if (this.m_dAngle_deg_mouse != 0)
            {
                float pivotX = (this.m_rectDraw.Left + this.m_rectDraw.Right) / 2f;
                float pivotY = (this.m_rectDraw.Top + this.m_rectDraw.Bottom) / 2f;
                Arction.RenderingDefinitions.PointFloat ptLocal = new Arction.RenderingDefinitions.PointFloat(x - pivotX, y - pivotY);
                Arction.RenderingDefinitions.PointFloat ptLocalRotated = MathRoutines.RotatePoint(ptLocal, MathRoutines.DegreesAsRadians(this.m_dAngle_deg_mouse));
                x = (int)(ptLocalRotated.X + pivotX);
                y = (int)(ptLocalRotated.Y + pivotY);
            }
            // An empty rectangle means the title has not been drawn, so it can never be hovered.
            // The edges count as inside.
            if (this.m_rectDraw != RectangleF.Empty
                && this.m_rectDraw.Left <= x
                && x <= m_rectDraw.Right
                && this.m_rectDraw.Top <= y
                && y <= this.m_rectDraw.Bottom
            )
            {
                bOver = true;
            }
            return bOver;
        }

        /// <summary>The same test, with useDIP converting the point as the first commit's test did.</summary>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            if (useDIP)
            {
                //Convert x and y to DIP space
                MouseItemBase.ConvertFromPixelSpace(ref x, ref y);
            }
            return IsMouseOver(x, y);
        }

        /// <summary>
        /// Conversion of class to string representation
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion Methods 

        #region Properties (4) 

    [Browsable(false)]
        public bool MoveByMouse
        {
            get
            {
                return this.m_bMoveByMouse;
            }
        }

        /// <summary>
        /// Sets/gets axis title vertical alignment.
        /// </summary>
    [DefaultValue(AxisTitleAlignment3D.OutsideCenter)]
    [Description("Vertical alignment.")]
        public AxisTitleAlignment3D Alignment
        {
            get
            {
                return this.m_alignment;
            }
            set
            {
                this.m_alignment = value;
                this.SetChanged(this, this);
            }
        }
        /// <summary>
        /// Sets/gets distance of axis title from axis line.
        /// </summary>
    [DefaultValue(typeof(double), "8")]
    [Description("Title distance to axis line.")]
        public double DistanceToAxis
        {
            get
            {
                return this.m_dDistanceToAxis;
            }
            set
            {
                this.m_dDistanceToAxis = value;
                this.SetChanged(this, this);
            }
        }
        /// <summary>
        /// Sets/gets whether axis title is allowed to be upside down i.e. rotation angle > 90 deg.
        /// </summary>
    [DefaultValue(false)]
    [Description("Allow title to be upside down.")]
        public bool AllowUpsideDown
        {
            get
            {
                return this.m_bAllowUpsideDown;
            }
            set
            {
                this.m_bAllowUpsideDown = value;
                this.SetChanged(this, this);
            }
        }
        #endregion Properties 
    }
}
