using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The draw data a fill keeps between frames, under the names the chart's drawing code uses (written for this
    /// build from those callers): the filled shape (T) and its mask (U), made by the engine into these fields;
    /// QEC releases them (the next frame makes them again); FJC copies a fill.
    /// </summary>
    public partial class Fill
    {
    }
}
