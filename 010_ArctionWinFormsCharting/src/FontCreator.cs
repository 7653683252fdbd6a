// Written for this build from its caller (the polar axis makes its labels' font from a default font).
using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>Makes fonts for the chart's objects.</summary>
    internal static class FontCreator
    {
        /// <summary>A font of its own for the object, like the given one (the object disposes of it; the given one stays).</summary>
        internal static Font Create(Font font)
        {
            return (Font)font.Clone();
        }
    }
}
