// Written from its callers (the main control's Y axis auto placement): an alignment as a position factor and as the
// side of the axis title.
using Alignment = Arction.RenderingDefinitions.Alignment;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        /// <summary>Near 0, Center 0.5, Far 1.</summary>
        internal static double qiqvk(this Alignment alignment)
        {
            if (alignment == Alignment.Near)
                return 0.0;
            if (alignment == Alignment.Far)
                return 1.0;
            return 0.5;
        }

        /// <summary>The side of the Y axis title that goes with the ticks' alignment (Near: left, Far: right).</summary>
        internal static YAxisTitleAlignmentHorizontal qiqvq(this Alignment alignment)
        {
            if (alignment == Alignment.Near)
                return YAxisTitleAlignmentHorizontal.Left;
            if (alignment == Alignment.Far)
                return YAxisTitleAlignmentHorizontal.Right;
            return YAxisTitleAlignmentHorizontal.Center;
        }
    }
}
