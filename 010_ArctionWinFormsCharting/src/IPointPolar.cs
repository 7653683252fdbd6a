// Written for this build from its callers (PointPolar and the polar axis's ValueToCoord): no file of the tree declares it.
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A polar point: angle in degrees and amplitude.
    /// </summary>
    public interface IPointPolar : IPointRound
    {
        double Angle { get; set; }

        double Amplitude { get; set; }
    }
}
