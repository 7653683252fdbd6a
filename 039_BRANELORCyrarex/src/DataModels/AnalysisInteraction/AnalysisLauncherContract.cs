using System.ServiceModel;

namespace BRANELOR.Cyrarex.DataModels.AnalysisInteraction
{
    /// <summary>
    /// The analysis launcher's service (BRANELOR.Cyrarex.AnalysisLauncher.exe), as far as a user
    /// interface uses it: asking the launcher to end.
    /// </summary>
    [ServiceContract(Namespace = "http://BRANELOR.Cyrarex.AnalysisLauncher", Name = "IAnalysisLauncherService")]
    internal interface IAnalysisLauncherService
    {
        [OperationContract(IsOneWay = true, Action = "http://BRANELOR.Cyrarex.AnalysisLauncher/IAnalysisLauncherService/Stop")]
        void Stop();
    }
}
