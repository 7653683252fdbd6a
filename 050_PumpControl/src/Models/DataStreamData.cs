/*
 * Carries the latest data stream text for binding; only code in the same assembly can set it, and
 * PropertyChanged fires only when the new text differs from the stored one.
 */
using System.ComponentModel;

namespace PumpControl.Models
{
    public class DataStreamData : INotifyPropertyChanged
    {
        private string _dataStream;
        public event PropertyChangedEventHandler PropertyChanged;

        public string DataStream
        {
            get => _dataStream;
            internal set
            {
                if (_dataStream == value)
                    return;
                _dataStream = value;
                OnPropertyChanged(nameof(DataStream));
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
