using System.Net;

/// <summary>
/// Facts about the machine the service runs on.
/// </summary>
static class SystemInfo
{
	/// <summary>
	/// The host name of this machine, as the network knows it.
	/// </summary>
	public static string GetLocalHostName()
	{
		return Dns.GetHostName();
	}
}
