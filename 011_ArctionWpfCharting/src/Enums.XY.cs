// Enumerations of the XY path (group 1), written from their uses in this assembly: only the members used.
using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Series event marker symbol shape (the shapes of <see cref="Arction.RenderingDefinitions.Shape"/> a series
    /// marker draws, and the Y-axis markers drawn with the basic hollow figures).
    /// </summary>
    public enum SeriesMarkerPointShape
    {
        Rectangle = 0,
        Circle = 1,
        Triangle = 2,
        Cross = 3,
        CrossAim = 4,
        Bitmap = 5,
        Flag = 6,
        FlagLightning = 7,
        HollowBasic = 8,
        HollowBasicActive = 9,
        HollowTailed = 10,
        HollowTailedActive = 11,
        HollowSideband = 12,
        HollowActiveSideband = 13,
        HollowHarmonic = 14,
        HollowYAxis = 15,
        HollowYAxisActive = 16,
    }

    /// <summary>
    /// The chart's mouse event a marker's mouse state is evaluated for.
    /// </summary>
    public enum ChartMouseEvens
    {
        None = 0,
    }

    /// <summary>
    /// Key event kind the views and scroll bars get: a key went down (InsertKeyValues) or up (RemoveKeyValues).
    /// </summary>
    public enum ConditionModifier
    {
        InsertKeyValues = 0,
        RemoveKeyValues = 1,
    }

    /// <summary>
    /// Shape of the scroll bar buttons and thumb.
    /// </summary>
    public enum ScrollButtonStyle
    {
        Rectangle = 0,
        Oval = 1,
    }

    /// <summary>
    /// How an XY legend box groups its entries (Axes is the layout code's other name of YAxes).
    /// </summary>
    public enum LegendBoxCategorization
    {
        None = 0,
        SeriesType = 1,
        YAxes = 2,
        Axes = YAxes,
    }

    /// <summary>
    /// What changed in an intensity series' or stencil's appearance (passed with the change notice).
    /// </summary>
    internal enum AppearanceChangeKind
    {
        None = 0,
        BoundsChanged = 1,
    }
}
