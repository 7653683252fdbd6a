// Written for this build from its callers (PointSmith, the Smith series points and the Smith axis's ValueToCoord):
// no file of the tree declares it.
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A Smith chart point: the real and imaginary parts of an impedance.
    /// </summary>
    public interface IPointSmith : IPointRound
    {
        double RealValue { get; set; }

        double ImgValue { get; set; }
    }
}
