using System.Drawing;
using Arction.RenderingDefinitions;

namespace A
{
    /// <summary>
    /// One text line of a legend box, written for this build from its uses: the text (A), the box the text was
    /// measured in when drawn (C, filled by the text batch) and whether the line is a category header (F).
    /// </summary>
    internal class JD
    {
        internal string A;
        internal RectangleRD C;
        internal bool F;

        internal JD(string text, RectangleF measured, bool header)
        {
            A = text;
            C = new RectangleRD(measured.X, measured.Y, measured.Width, measured.Height);
            F = header;
        }
    }
}
