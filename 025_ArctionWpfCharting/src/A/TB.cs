// Written from its callers (UB.C makes the chart's preset fonts): the font presets - the tile messages' (I, J), the
// annotation text (YB) and the 3D legend box's category titles (DC).
namespace A
{
    internal enum TB
    {
        I,
        J,
        YB,
        DC
    }
}
