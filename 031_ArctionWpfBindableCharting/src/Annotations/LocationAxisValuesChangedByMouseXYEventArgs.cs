/*
 * XY variant that only renames its base type; all data comes from the inherited members.
 */
namespace Arction.Wpf.BindableCharting.Annotations
{
    public class LocationAxisValuesChangedByMouseXYEventArgs : TargetChangedByMouseXYEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LocationAxisValuesChangedByMouseXYEventArgs()
        {
        }
    }
}
