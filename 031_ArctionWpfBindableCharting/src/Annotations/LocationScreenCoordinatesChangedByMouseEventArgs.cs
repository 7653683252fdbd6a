/*
 * Screen-coordinate argument type that extends the relative-offset change arguments without adding
 * fields, methods or constructor logic of its own.
 */
using System.Windows;

namespace Arction.Wpf.BindableCharting.Annotations
{
    public class LocationScreenCoordinatesChangedByMouseEventArgs : LocationRelativeOffsetChangedByMouseEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LocationScreenCoordinatesChangedByMouseEventArgs()
        {
        }
    }
}
