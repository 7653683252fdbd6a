/*
 * Keeps a window's position, size, maximized state, two group selections and two indexes. Only the
 * group selections raise change notifications.
 */
using System.ComponentModel;

namespace PumpControl.Models
{
    public class WindowSettings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        public bool WindowMaximized { get; set; }
        public double WindowTop { get; set; }
        public double WindowLeft { get; set; }
        public double WindowHeight { get; set; }
        public double WindowWidth { get; set; }
        private string _selectedGoup1 = "A";
        public string SelectedGroup1
        {
            get { return _selectedGoup1; }
            // Raises the event on every assignment, even when the value is unchanged. The geometry
            // and index properties raise nothing, so bindings to them do not refresh when code
            // changes them.
            set 
            { 
                _selectedGoup1 = value; 
                OnPropertyChanged("SelectedGroup1");
            }
        }
        private string _selectedGoup2 = "-";
        public string SelectedGroup2
        {
            get { return _selectedGoup2; }
            set 
            { 
                _selectedGoup2 = value; 
                OnPropertyChanged("SelectedGroup2");
            }
        }
        public int WindowIndex { get; set; }
        public int DeviceIndex { get; set; }

        /// <summary>
        /// Copies the handler first so the null check and the call use the same delegate.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler? handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
