// Written for this build from its caller (PointUnitCircle): no file of the tree declares it.
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A point of the unit circle.
    /// </summary>
    public interface IPointUnitCircle : IPointRound
    {
        double X { get; set; }

        double Y { get; set; }
    }
}
