// Written from its callers (012's polar axis and annotations): a text to draw, with its owner, position,
// font, color, alignment and angle, and the measured rectangle.
using System.Drawing;
using Alignment = Arction.RenderingDefinitions.Alignment;

namespace A
{
    internal class HH
    {
        internal object A;
        internal object B;
        internal string C;
        internal Arction.Wpf.Charting.PointFloat D;
        internal Font E;
        internal Color F;
        internal Alignment G;
        internal Alignment H;
        internal double I;
        internal RectangleF J;
        /// <summary>The object a map label cache entry was made for (the map clears it with the cache).</summary>
        internal object K;

        internal HH(object owner, object item, string text, Arction.Wpf.Charting.PointFloat point, Font font, Color color, Alignment horizontal, Alignment vertical, double angle, ref RectangleF rectMeasured)
        {
            A = owner;
            B = item;
            C = text;
            D = point;
            E = font;
            F = color;
            G = horizontal;
            H = vertical;
            I = angle;
            J = rectMeasured;
        }
    }
}
