/*
 * Bundles one title text with what laying it out and drawing it needs: owner, title, location,
 * font, color, both alignments, angle and rectangle. The constructor stores each argument as given
 * and sets RelativeOrigin to (0.5, 0.5).
 */
using global::System.Drawing;
using Arction.LightningChartUltimate.Titles;

namespace Arction.LightningChartUltimate.Internal
{
    /// <summary>
    /// Title text with its layout settings.
    /// </summary>
    internal class TitleTextItem
    {
        internal string Text;
        internal PointFloat Location;
        internal Font Font;
        internal Color Color;
        internal Alignment HorizontalAlignment;
        internal Alignment VerticalAlignment;
        internal double Angle;
        internal RectangleF Rect;
        internal object Owner;
        internal TitleBase Title;
        internal PointFloat RelativeOrigin;

        internal TitleTextItem(object owner, TitleBase title, string text, PointFloat location, Font font, Color color, Alignment horizontalAlignment, Alignment verticalAlignment, double angle, ref RectangleF rect)
        {
            Owner = owner;
            Title = title;
            Text = text;
            Location = location;
            Font = font;
            Color = color;
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            Angle = angle;
            // rect arrives by ref but is only read into the field here, so the caller's rectangle
            // is not changed.
            Rect = rect;
            RelativeOrigin = new PointFloat(0.5F, 0.5F);
        }
    }
}
