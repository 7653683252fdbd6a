// Written for this build from its callers (the Smith axis's grid sets): no file of the tree declares it.
namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// The Smith axis's two grids: the imaginary (reactance) and the real (resistance) circles.
    /// </summary>
    internal enum axis_type
    {
        imp_smith_axis = 0,
        res_smith_axis = 1,
    }
}
