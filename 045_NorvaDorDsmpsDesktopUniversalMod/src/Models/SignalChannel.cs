using System.Windows;
using Prism.Mvvm;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Models
{
    /// <summary>
    /// One input signal of the device; CoordinatePosition is where its value stands on the schematic (none when it
    /// is not placed there).
    /// </summary>
    public class SignalChannel : BindableBase
    {
        private string _name;
        private Point? _coordinatePosition;
        private bool _plot;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Whether the channel's line is shown in the monitoring chart.
        /// </summary>
        public bool Plot
        {
            get { return _plot; }
            set { SetProperty(ref _plot, value); }
        }

        public Point? CoordinatePosition
        {
            get { return _coordinatePosition; }
            private set { SetProperty(ref _coordinatePosition, value); }
        }

        public void SetCoordinatePosition(Point position)
        {
            CoordinatePosition = position;
        }
    }
}
