/*
 * Pairs a text with the float rectangle it occupies; the constructor stores both as given, with no
 * checks.
 */
using global::System.Drawing;

namespace Arction.LightningChartUltimate.Internal
{
    /// <summary>
    /// Text with its rectangle.
    /// </summary>
    internal class TextRectangle
    {
        internal string Text;
        internal RectangleF Rect;

        internal TextRectangle(string text, RectangleF rect)
        {
            Text = text;
            Rect = rect;
        }
    }
}
