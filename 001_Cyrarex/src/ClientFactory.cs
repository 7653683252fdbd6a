/*
 * Builds a client for the analysis launcher service from the global configuration's communications
 * base address and binding, or returns null when communications are disabled there.
 */
using System;
using System.ServiceModel;

using BRANELOR.Cyrarex.Util;

static class ClientFactory
{
    public static AnalysisLauncherServiceClient CreateClient(
        string userEmail,
        string caseID)
    {
        if (!CyrarexGlobalConfig.Default.IsEnabledCommunications)
        {
            CyrarexWindowsService.AppendReport("Communicatios are disableded", new object[0]);
            // Callers must expect null here, because no client is built.
            return null;
        }

        // The launcher of the logged-on user listens at the well-known base address.
        var uri = new Uri(CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress() + "AnalysisLauncherService");
        var endpoint = new EndpointAddress(uri);
        return new AnalysisLauncherServiceClient(CyrarexGlobalConfig.Default.GetCommunicationBinding(), endpoint);
    }
}
