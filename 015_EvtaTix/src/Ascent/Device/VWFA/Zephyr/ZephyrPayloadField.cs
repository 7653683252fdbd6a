namespace EvtaTix.Ascent.Device.VWFA.Zephyr;

/// <summary>
/// Indexes within the payload of a Zephyr protocol packet -- some of these items directly
/// correspond to built-in specifications for fields within the payload.
/// </summary>
public enum ZephyrPayloadField
{
    State = 0,

    /// <summary>
    /// The item number comes first and its value sits at the next index.
    /// </summary>
    ConfigurationItemNumber = 1,
    ConfigurationItemValue = 2,

    // BT controller library parameters
    LinkTimeout = 3, // link supervision timeout in steps of 400 ms, e.g. 80 => 80 * 400 ms = 32 seconds
    LifesignPeriod = 4, // period between life signs in seconds
}
