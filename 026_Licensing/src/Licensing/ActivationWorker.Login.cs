using System.Threading;

namespace Licensing
{
	internal static partial class ActivationWorker
	{
		/// <summary>
		/// Written for this build from its callers (the member is not in the source): signs in to
		/// the licence server at the address the licence names. With runAsync the sign-in is queued
		/// for the worker thread and 0 is returned at once. Otherwise returns 0 when the server
		/// answered and 1 when it could not be reached (or no address is given); the meaning of
		/// the answer's content is in the hidden string table, so it is not read.
		/// </summary>
		internal static int LoginToPersonalLicenseKey(string serverAddress, bool runAsync)
		{
			if (string.IsNullOrEmpty(serverAddress))
			{
				return 1;
			}
			if (runAsync)
			{
				lock (ActivationWorker.pendingActions)
				{
					ActivationWorker.pendingActions.Enqueue(new WaitCallback(delegate(object state) { LoginToPersonalLicenseKey(serverAddress, false); }));
				}
				ActivationWorker.EnsureWorkerThread();
				return 0;
			}
			try
			{
				using (TimeoutWebClient client = new TimeoutWebClient())
				{
					client.Timeout = 30000;
					client.DownloadString(serverAddress);
				}
				return 0;
			}
			catch
			{
				return 1;
			}
		}
	}
}
