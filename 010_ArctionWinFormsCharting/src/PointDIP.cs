// Written for this build from its callers (the mesh model's mouse pass takes the mouse position in device
// independent pixels and hands it on; none reads its parts): no file of the tree declares it.
namespace Arction.WinForms.Charting
{
    /// <summary>A mouse position in device independent pixels.</summary>
    public struct PointDIP
    {
    }
}
