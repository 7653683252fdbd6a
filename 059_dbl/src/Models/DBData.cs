namespace dbl.Models
{
    /// <summary>
    /// State of one database connection. The state-changed events fire only on a change.
    /// </summary>
    public class DBData
    {
        private bool _freeSpaceWarning;
        private bool _freeSpaceError;

        public delegate void StateChangedEvent();
        public event StateChangedEvent FreeSpaceWarningStateChanged;
        public event StateChangedEvent FreeSpaceErrorStateChanged;

        public bool IsInstalled { get; internal set; }

        public bool FreeSpaceWarning
        {
            get => _freeSpaceWarning;
            internal set
            {
                if (_freeSpaceWarning == value) return;
                _freeSpaceWarning = value;
                FreeSpaceWarningStateChanged?.Invoke();
            }
        }

        public bool FreeSpaceError
        {
            get => _freeSpaceError;
            internal set
            {
                if (_freeSpaceError == value) return;
                _freeSpaceError = value;
                FreeSpaceErrorStateChanged?.Invoke();
            }
        }
    }
}
