using System;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.BindableCharting.Titles;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from their callers (these members of the control are in no part of the tree): how
    /// the chart measures, places and frames its titles. Part of the chart's code calls them by other names (SBD,
    /// BND, YMD, OHD); those call the same members.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// The chart's main title.
        /// </summary>
        internal ChartTitle m_title;

        /// <summary>
        /// Where the main title is drawn and how it is aligned there (made from the view when first drawn).
        /// </summary>
        internal global::A.KH PT;

        /// <summary>
        /// Measures a text in a font (its rectangle at 0, 0).
        /// </summary>
        internal Func<string, Font, RectangleF> TV = MeasureText;

        /// <summary>
        /// Whether the last bitmap fill of an event marker was drawn.
        /// </summary>
        internal bool JU;

        private static RectangleF MeasureText(string text, Font font)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                SizeF size = graphics.MeasureString(text ?? "", font);
                return new RectangleF(0, 0, size.Width, size.Height);
            }
        }

        /// <summary>
        /// The centre of a text item: its position moved by half its size against its alignments (Near: the text
        /// lies on the negative side of the position, Far: on the positive side), turned by its angle.
        /// </summary>
        internal PointFloat GetTitleCenter(BatchTextDrawItem item, Func<string, Font, RectangleF> measure)
        {
            RectangleF measured = item.m_rectFTextMeasured;
            float dx = item.m_enumHorizontalAlign == Alignment.Near ? -measured.Width / 2f : item.m_enumHorizontalAlign == Alignment.Far ? measured.Width / 2f : 0f;
            float dy = item.m_enumVerticalAlign == Alignment.Near ? -measured.Height / 2f : item.m_enumVerticalAlign == Alignment.Far ? measured.Height / 2f : 0f;
            double angle = -item.m_dAngle * Math.PI / 180.0;
            float x = (float)(dx * Math.Cos(angle) - dy * Math.Sin(angle));
            float y = (float)(dx * Math.Sin(angle) + dy * Math.Cos(angle));
            return new PointFloat(item.m_pnLocation.X + x, item.m_pnLocation.Y + y);
        }

        internal PointFloat SBD(BatchTextDrawItem item, Func<string, Font, RectangleF> measure)
        {
            return GetTitleCenter(item, measure);
        }

        /// <summary>
        /// Fills rect with fill and draws its border, turned by angle around its centre; with restrictToArea the
        /// drawing is clipped to clip.
        /// </summary>
        internal void DrawFillAndBorder(RectangleF rect, PointFloat anchor, Fill fill, bool restrictToArea, RectangleF clip, double angle,
            BorderType borderStyle, float borderWidth, Color borderColor1, Color borderColor2, bool drawDirectly)
        {
            if (m_rd == null)
                return;
            RectangleF previousClip = RectangleF.Empty;
            if (restrictToArea)
            {
                previousClip = m_rd.GetClipRect();
                m_rd.SetClipRect(clip);
            }
            Color color1 = fill != null && fill.m_enumStyle != RectFillStyle.None ? fill.m_color : Color.Transparent;
            Color color2 = fill != null && fill.m_enumGradientFillType != GradientFill.Solid ? fill.m_colorGradient : color1;
            Direction direction = color1 == color2 ? Direction.None : Direction.Down;
            Arction.RenderingDefinitions.PointFloat center = new Arction.RenderingDefinitions.PointFloat(rect.X + rect.Width * anchor.X, rect.Y + rect.Height * anchor.Y);
            m_rd.DrawRotatedRectBordered(new Arction.RenderingDefinitions.PointFloat(rect.X, rect.Y), center, new Arction.RenderingDefinitions.SizeFloat(rect.Width, rect.Height), color1, color2, direction, angle,
                borderStyle, borderWidth, borderColor1, borderColor2);
            if (restrictToArea)
                m_rd.SetClipRect(previousClip);
        }

        internal void BND(RectangleF rect, PointFloat anchor, Fill fill, bool restrictToArea, RectangleF clip, double angle,
            BorderType borderStyle, float borderWidth, Color borderColor1, Color borderColor2)
        {
            DrawFillAndBorder(rect, anchor, fill, restrictToArea, clip, angle, borderStyle, borderWidth, borderColor1, borderColor2, true);
        }

        /// <summary>
        /// Where a title placed by hand is drawn: at its location, centred there.
        /// </summary>
        internal PointFloat GetVertex2DOfTitleString(BorderedFilledTitle title, ref Alignment verticalAlign, ref Alignment horizontalAlign)
        {
            verticalAlign = Alignment.Center;
            horizontalAlign = Alignment.Center;
            return title.m_location;
        }

        internal PointFloat YMD(BorderedFilledTitle title, ref Alignment verticalAlign, ref Alignment horizontalAlign)
        {
            return GetVertex2DOfTitleString(title, ref verticalAlign, ref horizontalAlign);
        }

        /// <summary>
        /// The colour of a title's text while the mouse is over it: halfway to white.
        /// </summary>
        internal Color GetMouseHighlightColor(BorderedFilledTitle title)
        {
            return ExtensionsClass.CalculateGradient(title.m_color, DefaultColors.K, 50);
        }

        internal Color OHD(BorderedFilledTitle title)
        {
            return GetMouseHighlightColor(title);
        }

        /// <summary>
        /// Where the main title is drawn over view: at the middle of the chart's top, the text hanging down.
        /// </summary>
        internal global::A.KH HOD(Views.ViewBase view)
        {
            global::A.KH position = new global::A.KH();
            position.F = new Arction.RenderingDefinitions.PointFloat(KS / 2f, 2f);
            position.C = Alignment.Center;
            position.A = Alignment.Far;
            return position;
        }
    }
}
