// Written from its callers (the main control's title placement, which 011, 025 and the XY auto label locator each
// spell in their own names): a title's location, offset, position in axis values and place in a margin, kept once
// (011's fields) with the other halves' names over them.
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.Titles
{
    public partial class BorderedFilledTitle
    {
        /// <summary>Location X and Y of the title and its offset X and Y (pixels); the title is drawn at location + offset.</summary>
        internal float cjkle;
        internal float cjklf;
        internal float cjklg;
        internal float cjklh;

        /// <summary>The title's place in axis values; X NaN: the title is not placed by value.</summary>
        internal PointDouble2D cjklp = new PointDouble2D(double.NaN, double.NaN);

        internal float Q { get { return cjkle; } set { cjkle = value; } }
        internal float T { get { return cjklf; } set { cjklf = value; } }
        internal float U { get { return cjklg; } set { cjklg = value; } }
        internal float V { get { return cjklh; } set { cjklh = value; } }
        internal float m_dLocationX { get { return cjkle; } set { cjkle = value; } }
        internal float m_dLocationY { get { return cjklf; } set { cjklf = value; } }
        internal float m_dOffsetX { get { return cjklg; } set { cjklg = value; } }
        internal float m_dOffsetY { get { return cjklh; } set { cjklh = value; } }
        internal float m_dAlignedPosOffsetX { get { return cjklg; } set { cjklg = value; } }
        internal float m_dAlignedPosOffsetY { get { return cjklh; } set { cjklh = value; } }
        internal PointFloat m_rectDestination { get { return new PointFloat(cjkle, cjklf); } }

        internal PointDouble2D KB { get { return cjklp; } set { cjklp = value; } }
        internal PointDouble2D m_rectForCustomDrawPosition { get { return cjklp; } set { cjklp = value; } }
        internal PointDouble2D m_customPosition { get { return cjklp; } set { cjklp = value; } }
        internal PointDouble2D m_alternativeAutoPlacementPoint { get { return cjklp; } set { cjklp = value; } }
        internal PointDouble2D m_expLoadCoordRelativeToAutoPlace { get { return cjklp; } set { cjklp = value; } }
        internal PointDouble2D LocationCoord { get { return cjklp; } set { cjklp = value; } }

        /// <summary>Set when the title is placed by its value position (cjklp) in place of its alignment.</summary>
        internal bool cjklq;
        internal bool LB { get { return cjklq; } set { cjklq = value; } }

        /// <summary>In the left (BB) or right (CB) margin, at the fraction m_rectDistanceFromRectLeft of it; EB: Y as a fraction of the graph height.</summary>
        internal bool BB { get { return cjklj; } set { cjklj = value; } }
        internal bool CB { get { return cjklk; } set { cjklk = value; } }
        internal float EB { get { return cjklm; } set { cjklm = value; } }
        internal float m_rectDistanceFromRectLeft { get { return cjkli; } set { cjkli = value; } }

        /// <summary>The axes the title is placed against.</summary>
        internal AxisX MB { get { return cjklr; } set { cjklr = value; } }
        internal AxisY NB { get { return cjkls; } set { cjkls = value; } }

        /// <summary>The title's font as the engine takes it (null until made for a frame).</summary>
        internal SharedFont m_fontDX { get { return TitleFont; } set { TitleFont = value; } }

        /// <summary>The measured title height (negative: not measured yet).</summary>
        internal float m_iHeight { get { return cjkzr; } set { cjkzr = value; } }

        /// <summary>The title's mouse state.</summary>
        internal ObjectMouseState m_interactionState { get { return m_mouseState; } set { m_mouseState = value; } }

        /// <summary>The title's colour as the engine takes it.</summary>
        internal ColorRD m_titleColor { get { return m_color; } }
        internal ColorRD m_gpuTitleColor { get { return m_color; } }
        internal ColorRD m_fillStyleDefault { get { return m_color; } }
    }
}
