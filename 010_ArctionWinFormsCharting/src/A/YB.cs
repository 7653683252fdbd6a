namespace A
{
    /// <summary>
    /// A node that releases its resources on request (written for this build from its callers: ChartNode and
    /// ExtensionsClass.ApplyAll call QEC on nodes that implement it).
    /// </summary>
    public interface YB
    {
        void QEC();
    }
}
