/*
 * Pairs a text string with a float rectangle and a marked flag; when no flag is passed, marked is
 * false.
 */
using System.Drawing;

namespace Arction.Wpf.BindableCharting.Internal
{
  internal class TextRectangleItem
  {
    internal string Text;
    internal RectangleF Rectangle;
    internal bool Marked;

    internal TextRectangleItem(string text, RectangleF rectangle, bool marked = false)
    {
      this.Text = text;
      this.Rectangle = rectangle;
      this.Marked = marked;
    }
  }
}
