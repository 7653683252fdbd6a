// Enumerations of the axes (group 1, axes), written from their uses in this assembly: only the members used.
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Side an X axis takes with XAxisAutoPlacement.Explicit.
    /// </summary>
    public enum XAxisExplicitAutoPlacementSide
    {
        Bottom = 0,
        Top = 1,
    }

    /// <summary>
    /// Side a Y axis takes with YAxisAutoPlacement.Explicit.
    /// </summary>
    public enum YAxisExplicitAutoPlacementSide
    {
        Left = 0,
        Right = 1,
    }

    /// <summary>
    /// An axis scaling that goes on while the mouse rests at the edge of the screen: which end moves, and which way.
    /// </summary>
    public enum AxisScalingContinuation
    {
        None = 0,
        MinimumDecrease = 1,
        MinimumIncrease = 2,
        MaximumDecrease = 3,
        MaximumIncrease = 4,
    }
}

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Effect on a constant line when the mouse is over it.
    /// </summary>
    public enum MouseOverEffectLinesNormal
    {
        None = 0,
        Line = 1,
    }
}
