using System.Windows;

namespace Arction.Wpf.BindableCharting.Annotations
{
    /// <summary>
    /// Base class for event arguments raised when an annotation target is changed by mouse.
    /// </summary>
    public abstract class TargetChangedByMouseEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Cancel rendering flag.
        /// </summary>
        public bool CancelRendering = false;

        /// <summary>
        /// TargetChangedByMouseEventArgs constructor.
        /// </summary>
        protected TargetChangedByMouseEventArgs()
            : base()
        {
        }
    }
}
