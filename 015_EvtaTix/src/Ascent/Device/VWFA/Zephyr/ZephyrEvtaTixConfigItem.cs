namespace EvtaTix.Ascent.Device.VWFA.Zephyr;

/// <summary>
/// Describes settings of the EvtaTix device that are used when using the
/// SetBiohHarnessUserConfigPacket messages.  This file has been modified
/// slightly from the stock files provided by Zephyr.
/// </summary>
public enum ZephyrEvtaTixConfigItem
{
    /// <summary>
    /// Members are numbered from zero in declaration order, so reordering changes the number of
    /// every item.
    /// </summary>
    EnableLog,
    EnableBluetooth,
    ButtonEnableWhenWorn,
    ECGPolarity,
    LoggingFormat,
    EnableTeamSystem,
    Enable8021514,
    LedEnable,
    AudioEnable,
}
