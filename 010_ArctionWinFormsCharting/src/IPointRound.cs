// Written for this build from its callers (PointRound and the round axes' ValueToCoord): no file of the tree declares it.
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A point of a round (polar, Smith, unit-circle) chart.
    /// </summary>
    public interface IPointRound
    {
    }
}
