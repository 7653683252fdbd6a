using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Collections.Concurrent;


using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Security.Cryptography;
using System.Windows.Automation.Peers;

namespace Arction.Wpf.Charting.Views.ViewRound
{
    #region Event Args
    /// <summary>
    /// Arguments reporting that a series title was dragged on screen. It has no cancel flag, so
    /// handlers are notified but cannot stop the move.
    /// </summary>
    public class SeriesTitleDeviceMovedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Typed as DraggableObject rather than as a series class. It is a public field with no
        /// constructor argument, so it must be assigned after the instance is created.
        /// </summary>
        public DraggableObject Series;
    }
    /// <summary>
    /// Property change event arguments.
    /// </summary>
    public class BeforePropChangeEventArgs<T> : ChartEventArgs
    {
        /// <summary>
        /// True if property change should be cancelled.
        /// </summary>
        public bool Cancel;

        /// <summary>
        /// Old value.
        /// </summary>
        public T OldValue;

        /// <summary>
        /// New value.
        /// </summary>
        public T NewValue;

        /// <summary>
        /// Internal constructor to prevent external instance creation.
        /// </summary>
        internal BeforePropChangeEventArgs()
        {
        }
    }
    /// <summary>
    /// Arguments for before panning event.
    /// </summary>
    public class BeforePanningRoundEventArgs : BeforePropChangeEventArgs<PointUnitCircle>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BeforePanningRoundEventArgs() { }
    }

    /// <summary>
    /// Arguments for before zooming event.
    /// </summary>
    public class BeforeZoomingRoundEventArgs : BeforePropChangeEventArgs<float>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BeforeZoomingRoundEventArgs() { }
    }

    /// <summary>
    /// Property change event arguments.
    /// </summary>
    public class AfterPropChangeEventArgs<T> : ChartEventArgs
    {
        /// <summary>
        /// Cancel rendering after change in property done.
        /// </summary>
        public bool CancelRendering;

        /// <summary>
        /// Old value.
        /// </summary>
        public T OldValue;

        /// <summary>
        /// New value.
        /// </summary>
        public T NewValue;

        /// <summary>
        /// Internal constructor to prevent external instance creation.
        /// </summary>
        internal AfterPropChangeEventArgs()
        {
        }
    }

    /// <summary>
    /// Event arguments for zoom event.
    /// </summary>
    public class ZoomedRoundEventArgs : AfterPropChangeEventArgs<float>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ZoomedRoundEventArgs() { }
    }

    /// <summary>
    /// Arguments raised after a pan of the round view, carrying the old and new PointUnitCircle
    /// values. The pan has already been applied when this is raised, so setting CancelRendering
    /// only skips the redraw and does not undo the change. The generic base keeps its constructor
    /// internal, but this class has a public one, so it can be created outside the assembly.
    /// </summary>
    public class PannedRoundEventArgs : AfterPropChangeEventArgs<PointUnitCircle>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PannedRoundEventArgs() { }
    }
    #endregion
}
