// Enumerations of the views and the frame, written from their uses in this assembly: only the members used.
using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// What the XY view's layout restores in the next frame.
    /// </summary>
    [Flags]
    internal enum RestoreOptions
    {
        None = 0,
        Series = 1,
    }

    /// <summary>
    /// The XY view's mouse interaction in progress.
    /// </summary>
    internal enum MouseInteractionState
    {
        None = 0,
        Zooming = 1,
    }

    /// <summary>
    /// How the graph is laid out (the mosaic and bull layouts recalculate the graphics on resize).
    /// </summary>
    internal enum ViewStyle
    {
        Normal = 0,
        Mosaic = 1,
        Bull = 2,
    }

    /// <summary>
    /// How the palette line shader shows the palette steps.
    /// </summary>
    internal enum Visualization
    {
        Discrete = 0,
        Gradient = 1,
    }

    /// <summary>
    /// Modifier keys held (011's letters; cispl: Alt).
    /// </summary>
    [Flags]
    internal enum fxpke
    {
        None = 0,
        cispl = 1,
    }

    /// <summary>
    /// Interaction notices the views send to the chart's client event (uint flags).
    /// </summary>
    internal static class InteractionEvent
    {
        internal const uint View2DArcZoomStart = 1;
    }

    /// <summary>
    /// Which graphics processor the chart's device prefers.
    /// </summary>
    public enum GPUPreference
    {
        PreferHighPerformanceGraphics = 0,
    }

    /// <summary>
    /// Where the chart draws a frame: its device, or GDI into a printer's graphics (vector print).
    /// </summary>
    internal enum RenderOutput
    {
        Device = 0,
        Gdi = 1,
    }
}
