namespace EvtaTix.Ascent.Device.VWFA.Zephyr;

/// <summary>
/// Looks up the message ID that corresponds to the message. 
/// See the EvtaTix user manual for details on the EvtaTix protocol.
/// This file has been modified slightly from the stock files provided by Zephyr.
/// </summary>
public enum ZephyrMessageID : byte
{
    /// <summary>
    /// Values are message IDs sent over the wire and are not declared in numeric order. Give each
    /// new member an explicit value and never rely on its position.
    /// </summary>
    HxmBtData = 0x26,

    ///<summary>
    /// Sets the transmit state of general data
    ///</summary>
    SetGeneralDataTransmitState = 0x14,

    ///<summary>
    /// Sets the update rate of summary
    ///</summary>
    SetSummaryDataUpdateRate = 0xBD,

    ///<summary>
    /// Sets the transmit state of ECG waveform data
    ///</summary>
    SetEcgWaveformTransmitState = 0x16,

    ///<summary>
    /// Sets EvtaTix configuration.
    ///</summary>
    SetEvtaTixUserConfig = 0xA6,

    ///<summary>
    /// Sets one item of EvtaTix configuration.
    ///</summary>
    SetEvtaTixUserConfigItem = 0xB9,

    ///<summary>
    /// Sets Bluetooth link configuration.
    ///</summary>
    SetBtLinkConfig = 0xA4,

    ///<summary>
    /// Get Bluetooth link configuration.
    ///</summary>
    GetBtLinkConfig = 0xA5,


    ///<summary>
    /// Deletes a log file
    ///</summary>
    DeleteLogFile = 0x02,

    ///<summary>
    /// Resets the configuration settings to their factory defaults
    ///</summary>
    ResetConfiguration = 0xB3,


    ///<summary>
    /// Provides general information such as heart rate and breathing rate
    ///</summary>
    GeneralData = 0x20,

    ///<summary>
    /// Contains a summary of data such as HRV, posture, and battery charge.
    ///</summary>
    SummaryData = 0x2B,

    ///<summary>
    /// Includes ECG data
    ///</summary>
    EcgWaveformData = 0x22,

    ///<summary>
    /// Contains information sent by the EvtaTix 3.0 in case the communication link is idle.
    /// Lifesign packets are sent out every 3 seconds by default.
    /// The time between lifesign packets becomes 5 seconds if you start exchanging data.
    /// A lifesing is only sent after the specified number of seconds has elapsed
    /// since the last packet of data or lifesign.
    ///</summary>
    Lifesign = 0x23,

    /// <summary>
    /// C# accepts duplicate enum values without warning, so check a new ID against every existing
    /// one before adding it. Two members with the same byte cannot be told apart.
    /// </summary>
    Event = 0x2C,
}
