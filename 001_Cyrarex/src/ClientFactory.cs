using System;
using System.ServiceModel;

using BRANELOR.Cyrarex.Util;

static class ClientFactory
{
    public static AnalysisLauncherServiceClient CreateClient(
        string userEmail,
        string caseID)
    {
        // With communications disabled this returns null instead of a client, so every caller must
        // check for null.
        if (!CyrarexGlobalConfig.Default.IsEnabledCommunications)
        {
            CyrarexWindowsService.AppendReport("Communicatios are disableded", new object[0]);
            return null;
        }

        // Email and case ID are lowercased into the URI path; both must be non-null or ToLower
        // throws.
        string clientId = userEmail.ToLower();
        string sessionId = caseID.ToLower();
        var uri = new Uri(
            $"http://CodeValet.{CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress()}/CodeValet/CodeValetContractAnalysisLauncherService.svc/{clientId}/{sessionId}");
        var endpoint = new EndpointAddress(uri);
        return new AnalysisLauncherServiceClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), endpoint);
    }
}
