namespace A
{
    /// <summary>
    /// A cached draw-data list item of the point-line series (written for this build from its uses: the series
    /// keeps lists of MD&lt;LD&gt; and clears them; nothing reads them).
    /// </summary>
    internal class MD<T>
    {
    }
}
