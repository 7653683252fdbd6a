/*
 * Bundles what is needed to draw one title: its text, position, font, color, both alignments,
 * angle, bounding rectangle, owner object, title object and rotation origin. The single
 * constructor copies each argument into its field.
 */
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate;

namespace Arction.WPF.LightningChartUltimate.Internal
{
    internal class TitleRenderInfo
    {
        internal string Text;

        internal PointFloat Position;

        internal global::System.Drawing.Font Font;

        internal global::System.Drawing.Color Color;

        internal Alignment HorizontalAlignment;

        internal Alignment VerticalAlignment;

        internal double Angle;

        internal global::System.Drawing.RectangleF Rectangle;

        internal object Owner;

        internal TitleBase Title;

        internal PointFloat RotationOrigin;

        internal TitleRenderInfo(object owner, TitleBase title, string text, PointFloat position, global::System.Drawing.Font font, global::System.Drawing.Color color, Alignment horizontalAlignment, Alignment verticalAlignment, double angle, ref global::System.Drawing.RectangleF rectangle)
        {
            this.Owner = owner;
            this.Title = title;
            this.Text = text;
            this.Position = position;
            this.Font = font;
            this.Color = color;
            this.HorizontalAlignment = horizontalAlignment;
            this.VerticalAlignment = verticalAlignment;
            this.Angle = angle;
            // The rectangle comes in by ref but is only read here; the struct is copied, so later
            // changes to the caller's variable don't reach this field.
            this.Rectangle = rectangle;
            // Every instance starts with this rotation origin, since no constructor argument sets
            // it.
            this.RotationOrigin = new PointFloat(0.5f, 0.5f);
        }
    }
}
