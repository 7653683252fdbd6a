/*
 * Process entry point that runs the crash monitor as the only hosted service.
 */
using System.ServiceProcess;
using System.Security.Principal;

static class Bootstrap
{
	internal static bool IsStopped;

	static void Main()
	{
		IsStopped = false;
		ServiceBase.Run(new ServiceBase[] { new CrashMonitorService() });
	}
}
