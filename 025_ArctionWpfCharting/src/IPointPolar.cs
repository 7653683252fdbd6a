// Written from its callers: the round-view point classes implement it; nothing calls a member of it.
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Marks a point of the round views.
    /// </summary>
    public interface IPointPolar
    {
    }
}
