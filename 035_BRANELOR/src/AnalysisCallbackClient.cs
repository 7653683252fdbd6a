using System.ServiceModel;
using System.ServiceModel.Channels;

using BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisCallback;

/// <summary>
/// Client of the front end's analysis callback service: the analysis reporter pushes state,
/// status, progress and messages through it.
/// </summary>
internal class AnalysisCallbackClient : ClientBase<IAnalysisCallback>, IAnalysisCallback
{
    public AnalysisCallbackClient(Binding binding, EndpointAddress remoteAddress)
        : base(binding, remoteAddress)
    {
    }

    public void AnalysisFinished()
    {
        Channel.AnalysisFinished();
    }

    public void SetState(PKAnalysisStates state)
    {
        Channel.SetState(state);
    }

    public void SetProgress(int progress)
    {
        Channel.SetProgress(progress);
    }

    public void SetStatus(string status)
    {
        Channel.SetStatus(status);
    }

    public void AddMessage(PKAnalysisMessageTypes type, string message, string source, int line)
    {
        Channel.AddMessage(type, message, source, line);
    }

    public void ClearMessages()
    {
        Channel.ClearMessages();
    }
}
