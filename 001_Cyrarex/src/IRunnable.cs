/// <summary>
/// Declares two parameterless void calls, Start and Stop2, for implementers.
/// </summary>
internal interface IRunnable {
    void Start();
    void Stop2();
}
