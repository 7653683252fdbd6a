/*
 * A separate 3D argument type that derives from its base and adds no members or behaviour.
 */
namespace Arction.Wpf.BindableCharting.Annotations
{
    public class LocationAxisValuesChangedByMouse3DEventArgs : TargetChangedByMouse3DEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LocationAxisValuesChangedByMouse3DEventArgs()
        {
        }
    }
}
