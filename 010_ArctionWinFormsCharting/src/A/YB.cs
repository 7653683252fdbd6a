namespace A
{
    /// <summary>
    /// A node that holds resources of the chart's rendering engine (written for this build from its uses):
    /// ChartNode's Dispose and the chart's clean-up call QEC to release them.
    /// </summary>
    internal interface YB
    {
        void QEC();
    }
}
