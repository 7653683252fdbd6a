// Written for this build from its callers: a diagnostic trace line of the Smith view's zoom (the view's natural
// diameter, the radius found and the zoom factor).
using System.Diagnostics;
using System.Globalization;

namespace A
{
    internal static class SE
    {
        /// <summary>Writes the label and the three values to the debug trace.</summary>
        [Conditional("DEBUG")]
        internal static void K(string label, float diameter, double radius, double zoomFactor)
        {
            Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", label, diameter, radius, zoomFactor));
        }
    }
}
