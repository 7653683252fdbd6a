/*
 * Gives the polar case a distinct argument type; it inherits everything from its base and adds
 * nothing.
 */
namespace Arction.Wpf.BindableCharting.Annotations
{
    public class LocationAxisValuesChangedByMousePolarEventArgs : TargetChangedByMousePolarEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LocationAxisValuesChangedByMousePolarEventArgs()
        {
        }
    }
}
