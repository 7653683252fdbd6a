namespace EvtaTix.Communication;
using System.Runtime.InteropServices;

/// <summary>
///  When patient data is sent across the wire, this
///  structure is used to contain it.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct PatientDataStruct
{
    /// <summary>
    ///  Signals that the patient guid is to be read
    ///  rather than the patient ID.  This is in preparation
    ///  for a transition to guids and away from
    ///  patient IDs; it is difficult to transition from
    ///  strings (which can hold anything) to ints.
    /// </summary>
    public int PatientGuidLength;

    /// <summary>
    /// With ByValTStr and SizeConst 100, PatientGuid marshals as a fixed 100-character buffer that
    /// includes the terminator. At most 99 characters survive, and longer strings are truncated.
    /// </summary>
    public int DatabaseLocation;

    /// <summary>
    ///  The unique patient identifier -- can indicate
    ///  temporary or permanent save.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
    public string PatientGuid;
}
