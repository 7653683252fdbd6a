// Written from its callers (tile messages, annotation text and the 3D legend box take their default fonts from it).
using Arction.Wpf.Charting;

namespace A
{
    internal static class UB
    {
        /// <summary>A new font of the preset: sans serif, 10 points; the 3D legend's category titles bold.</summary>
        internal static WpfFont C(TB preset)
        {
            switch (preset)
            {
                case TB.DC:
                    return new WpfFont("Segoe UI", 10, "10", true, false);
                case TB.I:
                case TB.J:
                    return new WpfFont("Segoe UI", 12, "12", false, false);
                default:
                    return new WpfFont("Segoe UI", 10, "10", false, false);
            }
        }
    }
}
