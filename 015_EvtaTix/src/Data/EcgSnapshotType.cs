namespace EvtaTix.Data;

/// <summary>
///  The kind of ECG snapshot taken during a test.
/// </summary>
public enum EcgSnapshotType : byte
{
    /// <summary>
    /// None must stay zero so that a default value means no snapshot.
    /// </summary>
    None = 0x00,

    // Non-GXT 1200
    StartGX = 0x01,
    StartExercise = 0x02,
    Peak = 0x03,
    EndOfTest = 0x04,
    Recovery = 0x05,

    // For Promatic 523
    Rest = 0x06,
    Exercise = 0x07
}
