namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the severity of a chart
    /// message, from the least to the most severe (ChartOptions.ChartMessageMinimumLevel holds back the messages
    /// below it). The rendering engine's messages have a severity of their own
    /// (Arction.RenderingDefinitions.MessageSeverity).
    /// </summary>
    public enum MessageSeverity
    {
        Debug = 1,
        Information = 2,
        Warning = 3,
        RecoverableError = 4,
    }
}
