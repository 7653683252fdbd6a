/*
 * Holds PointLineSeries3D children through ChildObjectCollection and adds nothing beyond an empty
 * constructor.
 */
namespace Arction.Wpf.BindableCharting.Series3D
{
    public class PointLineSeries3DCollection: ChildObjectCollection<PointLineSeries3D>
    {
        public PointLineSeries3DCollection()
        {

        }


    }
}
