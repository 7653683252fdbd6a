/*
 * Holds the live state of database logging and cloud export for the UI: a state enum for each, a
 * cloud availability flag, an autostart countdown value and two cloud text fields. Start and stop
 * permissions are computed from the states, so each setter that changes a state also announces the
 * permissions that depend on it. A second database state and a second cloud export state are kept
 * separately and feed no permission.
 */
using System.ComponentModel;

namespace PumpControl.Models;

public class DbLoggerAndCloudData : INotifyPropertyChanged
{
    /// <summary>
    /// Both services start as not installed, so nothing can be started or stopped until a state is
    /// set.
    /// </summary>
    private DBStates _dbState = DBStates.NotInstalled;
    private string _cloudOJP = "";
    private string _cloudOJPLink = "";
    private CloudStates _cloudExportState = CloudStates.ServiceNotInstalled;
    private bool _cloudAvailable = false;
    private DBStates _dbState2 = DBStates.NotInstalled;
    private CloudStates _cloudExportState2 = CloudStates.ServiceNotInstalled;

    public enum CloudStates
    {
        ServiceNotInstalled,
        Idle,
        Exporting,
        Warning,
        Error
    }

    public enum DBStates
    {
        NotInstalled,
        Idle,
        WritingToDB,
        Warning,
        Error
    }

    private int _startCountdownCounter;

    public event PropertyChangedEventHandler? PropertyChanged;

    public DBStates DBState
    {
        get => _dbState;
        set
        {
            if (_dbState != value)
            {
                _dbState = value;
                OnPropertyChanged(nameof(DBState));
                OnPropertyChanged(nameof(DBAllowStart));
                OnPropertyChanged(nameof(DBAllowStop));
            }
        }
    }

    /// <summary>
    /// Starting is allowed from Idle or Error and stopping from WritingToDB or Warning;
    /// NotInstalled allows neither, and the two flags are never true at once.
    /// </summary>
    public bool DBAllowStart => DBState is DBStates.Idle or DBStates.Error;
    public bool DBAllowStop => DBState is DBStates.WritingToDB or DBStates.Warning;

    /// <summary>
    /// Holds only the value it is given; nothing in this class counts it down.
    /// </summary>
    public int StartCountdownCounter
    {
        get => _startCountdownCounter;
        set
        {
            if (value != _startCountdownCounter)
            {
                _startCountdownCounter = value;
                OnPropertyChanged(nameof(StartCountdownCounter));
            }
        }
    }

    public bool CloudAvailable
    {
        get => _cloudAvailable;
        // CloudAllowStart and CloudAllowStop depend on this flag and are re-notified when it
        // changes.
        set
        {
            if (_cloudAvailable != value)
            {
                _cloudAvailable = value;
                OnPropertyChanged(nameof(CloudAvailable));
                OnPropertyChanged(nameof(CloudAllowStart));
                OnPropertyChanged(nameof(CloudAllowStop));
            }
        }
    }

    public CloudStates CloudExportState
    {
        get => _cloudExportState;
        set
        {
            if (_cloudExportState != value)
            {
                _cloudExportState = value;
                OnPropertyChanged(nameof(CloudExportState));
                OnPropertyChanged(nameof(CloudAllowStart));
                OnPropertyChanged(nameof(CloudAllowStop));
            }
        }
    }

    /// <summary>
    /// Same rule as the database flags, but both also need CloudAvailable: Exporting with
    /// CloudAvailable false allows neither start nor stop.
    /// </summary>
    public bool CloudAllowStart => CloudAvailable && (CloudExportState == CloudStates.Idle || CloudExportState == CloudStates.Error);
    public bool CloudAllowStop => CloudAvailable && (CloudExportState == CloudStates.Exporting || CloudExportState == CloudStates.Warning);

    public string CloudOJP
    {
        get => _cloudOJP;
        // Set only from within the assembly, like CloudOJPLink below.
        internal set
        {
            if (_cloudOJP != value)
            {
                _cloudOJP = value;
                OnPropertyChanged(nameof(CloudOJP));
            }
        }
    }

    public string CloudOJPLink
    {
        get => _cloudOJPLink;
        internal set
        {
            if (_cloudOJPLink != value)
            {
                _cloudOJPLink = value;
                OnPropertyChanged(nameof(CloudOJPLink));
            }
        }
    }

    /// <summary>
    /// Changes here notify only the property itself, since no permission flag reads it.
    /// </summary>
    public DBStates DBState2
    {
        get => _dbState2;
        set
        {
            if (_dbState2 != value)
            {
                _dbState2 = value;
                OnPropertyChanged(nameof(DBState2));
            }
        }
    }

    public CloudStates CloudExportState2
    {
        get => _cloudExportState2;
        set
        {
            if (_cloudExportState2 != value)
            {
                _cloudExportState2 = value;
                OnPropertyChanged(nameof(CloudExportState2));
            }
        }
    }

    private void OnPropertyChanged(string propertyName)
    {
        var handler = PropertyChanged;
        handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
