// Written from its callers (025's series event marker drawing): the series' tracking state, copied for one pass of
// the marker drawing (the marker positioning takes it and reads nothing of it).
namespace Arction.Wpf.Charting.SeriesXY
{
    internal class ObjectTracker
    {
        internal ObjectTracker()
        {
        }

        internal ObjectTracker(ObjectTracker source)
        {
        }
    }
}
