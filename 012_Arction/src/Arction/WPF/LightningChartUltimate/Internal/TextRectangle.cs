/*
 * Pairs a text string with a float rectangle; the constructor stores both, copying the rectangle
 * because RectangleF is a struct.
 */
namespace Arction.WPF.LightningChartUltimate.Internal
{
    internal class TextRectangle {
        internal string Text;

        internal global::System.Drawing.RectangleF Rectangle;

        internal TextRectangle(string text, global::System.Drawing.RectangleF rectangle)
        {
            this.Text = text;
            this.Rectangle = rectangle;
        }
    }
}
