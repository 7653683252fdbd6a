using System;
using System.ComponentModel;
using System.Drawing;

namespace Arction.LightningChartUltimate.Titles
{
    /// <summary>
    /// Polar axis title.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Polar axis title.")]
    [Serializable]
    public class PolarAxisTitle : BorderedFilledTitle
    {
        

        #region Custom properties that needs to be serialized

        /// <summary>
        /// The rotation angle, in degrees, that the last layout applied to the title; it is used by
        /// IsMouseOver.
        /// </summary>
        internal double m_dDrawAngle = 0;
        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
        /// <summary>
        /// The default is a 30 pixel distance from the axis, placed halfway along it (50 percent).
        /// </summary>
        internal int m_iDistanceFromAxis = 30;
        /// <summary>
        /// Radial offset of title given in percent, where 0 = start of axis and 100 = end of axis.
        /// </summary>
        internal int m_iRadialOffsetPercentage = 50;

        #endregion

        #region Initialization and construction

        /// <summary>
        /// Polar axis title constructor.
        /// </summary>
        public PolarAxisTitle()
            : base()
        {
        }
        /// <summary>
        /// Polar axis title constructor
        /// </summary>
        /// <param name="owner"></param>
        public PolarAxisTitle(IChartNode owner)
            : base(owner)
        {
        }


        /// <summary>
        /// Finds if pixel is inside object or not, returns true or false.
        /// </summary>
        /// <returns></returns>
        public override bool IsMouseOver(int x, int y)
        {
            // A rotated title is hit-tested by rotating the mouse point about the centre of the
            // draw rectangle, then testing it against the unrotated rectangle.
            if (m_dDrawAngle != 0)
            {
                //Rotate point according align angle.
                float cx = (m_rectDraw.Left + m_rectDraw.Right) / 2f;
                float cy = (m_rectDraw.Top + m_rectDraw.Bottom) / 2f;

                // The point is translated so the rectangle centre becomes the origin before
                // rotating; for example, a centre of (100,50) and a mouse at (110,50) gives
                // (10,0).
                PointFloat pPointDoubleTransformed = new PointFloat((float)(x - cx), (float)(y - cy));

                //Rotate point in origo coordinate system.
                PointFloat rotated = Arction.LightningChartUltimate.ChartTools.Rotate(pPointDoubleTransformed, Arction.LightningChartUltimate.MathRoutines.DegreesAsRadians(m_dDrawAngle));

                // The rotated point is moved back to screen coordinates; truncating to int can
                // move it by up to one pixel.
                x = (int)(rotated.X + cx);
                y = (int)(rotated.Y + cy);
            }

            // An empty draw rectangle means the title has not been laid out yet, so it never
            // counts as a hit.
            if ((RectangleF)m_rectDraw != RectangleF.Empty)
            {
                // The bounds are inclusive on all four edges.
                if (m_rectDraw.Left <= x && x <= m_rectDraw.Right && m_rectDraw.Top <= y && y <= m_rectDraw.Bottom)
                {
                    return true;
                }
            }
            return false;
        }


        #endregion

        #region Properties exposed to user.

        /// <summary>
        /// Vertical alignment.
        /// </summary>
        [Description("Vertical alignment.")]
        [DefaultValue(AlignmentVertical.Center)]
        public AlignmentVertical VerticalAlign
        {
            get
            {
                return m_enumVertAlign;
            }
            set
            {
                m_enumVertAlign = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Title distance from axis line.
        /// </summary>
        [Description("Title distance from axis line.")]
        [DefaultValue(30)]
        public int DistanceToAxis
        {
            get
            {
                return m_iDistanceFromAxis;
            }
            set
            {
                m_iDistanceFromAxis = value;
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Radial offset of title in percent, where 0 = start of axis and 100 = end of axis.
        /// </summary>
        [Description("Radial offset of title as percentage. 0 = axis begin, 100 = axis end.")]
        [DefaultValue(50)]
        public int RadialOffsetPercentage
        {
            get
            {
                return m_iRadialOffsetPercentage;
            }
            set
            {
                m_iRadialOffsetPercentage = value;
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        #endregion

    }
}
