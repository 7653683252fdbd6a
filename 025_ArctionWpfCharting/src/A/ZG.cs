// Written from its callers (025's legend box drawing): one text of a legend box and the rectangle it was measured to
// (011's fxplb).
using System.Drawing;

namespace A
{
    internal partial class ZG
    {
        internal ZG(string text, RectangleF bounds, bool isCategory = false)
        {
            A = text;
            C = bounds;
            F = isCategory;
        }

        internal string A;

        /// <summary>The measured rectangle (the text item writes it when it is created).</summary>
        internal RectangleF C;

        /// <summary>True for a category title (not a series entry).</summary>
        internal bool F;
    }
}
