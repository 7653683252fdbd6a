namespace EvtaTix.Communication;

/// <summary>
///  The message from above will not be just stored in
///  a text string.  Instead it will come through the
///  .NET remoting layer as a number.  This is a list
///  of those numbers to minimize the complexity of
///  the messages interpretation.
/// </summary>
public enum MessageType : ushort
{
    None = 0,

    /// <summary>
    /// Codes start at 700 and skip 707, 715 and 716. Keep every existing number fixed, because both
    /// processes must agree on them.
    /// </summary>
    Exit = 700,
    CreateEcg = 701,
    StartEcg = 702,
    SendHeartRate = 703,
    StopEcg = 704,
    SaveEcg = 705,
    StartReview = 706,
    IsRunning = 708,
    IsRunningResponse = 709,
    IsEcgValidResponse = 710,
    IsEcgValid = 711,
    ExerciseStart = 712,
    RecoveryStart = 713,
    TestEnd = 714,
    PdfReady = 717,
}
