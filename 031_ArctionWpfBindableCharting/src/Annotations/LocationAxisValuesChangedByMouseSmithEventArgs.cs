/*
 * Smith-chart variant with its own argument type, defining no members beyond those of the class it
 * extends.
 */
namespace Arction.Wpf.BindableCharting.Annotations
{
    public class LocationAxisValuesChangedByMouseSmithEventArgs : TargetChangedByMouseSmithEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LocationAxisValuesChangedByMouseSmithEventArgs()
        {
        }
    }
}
