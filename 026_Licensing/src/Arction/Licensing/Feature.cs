/*
 * Numbers features from 1, so a default zero matches no member.
 */
namespace Arction.Licensing
{
    public enum Feature
    {
        ViewXY = 1,
        View3D,
        ViewPie3D,
        ViewPolar,
        ViewSmith,
        Maps,
        SignalTools,
        VolumeRendering,
        MatlabToolbox
    }
}
