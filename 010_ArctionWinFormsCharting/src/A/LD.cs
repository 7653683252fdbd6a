namespace A
{
    /// <summary>
    /// An item of the point-line series' cached draw-data lists (written for this build from its uses: the
    /// series keeps lists of them and clears them; nothing reads them).
    /// </summary>
    internal class LD
    {
    }
}
