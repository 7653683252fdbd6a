namespace EvtaTix.Communication;
using System.Runtime.InteropServices;

/// <summary>
///  Contains error information.
///  When clients send this message, the FlagOrValue
///  is the actual error value.  When the service app
///  send this message, the high bit of the flag
///  indicates whether it is sending.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct DataStruct
{
    /// <summary>
    /// Sequential layout keeps the two ints in declaration order when the struct is marshalled.
    /// </summary>
    public int FlagOrValue;
    public int DatabaseLocation;
}
