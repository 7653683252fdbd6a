// Written from its callers (025's rendering loop): where a frame of the chart goes.
namespace Arction.Wpf.Charting
{
    internal enum RenderingSource
    {
        /// <summary>The rendering engine, on screen.</summary>
        Screen = 0,
        /// <summary>The GDI painter (vector or file export).</summary>
        GDI = 1,
        /// <summary>The rendering engine, off screen (to a stream or file).</summary>
        Offline = 2,
    }
}
