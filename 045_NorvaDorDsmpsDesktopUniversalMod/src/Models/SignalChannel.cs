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

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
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
