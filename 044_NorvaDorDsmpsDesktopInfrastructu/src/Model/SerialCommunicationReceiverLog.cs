using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Mvvm;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Model
{
    /// <summary>
    /// The contents of the received messages, oldest first, and the same as text (one message per line, bytes in
    /// hex) for the log view; the text follows the log while FlattenLogRefreshEnabled is set.
    /// </summary>
    public class SerialCommunicationReceiverLog : BindableBase
    {
        private string _receivingLogFlatten = string.Empty;
        private bool _flattenLogRefreshEnabled = true;

        public SerialCommunicationReceiverLog()
        {
            ReceivingLog = new ObservableCollection<List<byte>>();
            ReceivingLog.CollectionChanged += (s, e) =>
            {
                if (FlattenLogRefreshEnabled)
                {
                    RefreshFlatten();
                }
            };
        }

        public ObservableCollection<List<byte>> ReceivingLog { get; private set; }

        public string ReceivingLogFlatten
        {
            get { return _receivingLogFlatten; }
            private set { SetProperty(ref _receivingLogFlatten, value); }
        }

        public bool FlattenLogRefreshEnabled
        {
            get { return _flattenLogRefreshEnabled; }
            set
            {
                SetProperty(ref _flattenLogRefreshEnabled, value);
                if (value)
                {
                    RefreshFlatten();
                }
            }
        }

        /// <summary>
        /// Removes the oldest entries so that at most <paramref name="count"/> remain.
        /// </summary>
        public void ClearAllButLast(int count)
        {
            while (ReceivingLog.Count > count)
            {
                ReceivingLog.RemoveAt(0);
            }
        }

        private void RefreshFlatten()
        {
            ReceivingLogFlatten = string.Join("\n", ReceivingLog.ToList().Select(m => string.Join(" ", m.Select(b => b.ToString("X2")))));
        }
    }
}
