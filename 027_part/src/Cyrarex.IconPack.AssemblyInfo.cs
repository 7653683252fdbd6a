using System;
using System.Resources;
using System.Runtime.CompilerServices;

#region VersionClass
internal static class VersionClass
{
	#region Common
	public const string Company          = "Northwind Engineering Limited";
	public const string ShortCompany     = "Northwind";
	public const string AddressLine1     = "Example Business Park";
	public const string AddressLine2     = "Sample Road";
	public const string AddressLine3     = "Sampletown, Exampleland";
	public const string Address          = "Example Business Park, Sample Road, Sampletown, Exampleland";
	public const string URL              = "https://www.northwind.example";
	public const string ProductURL       = "https://www.northwind.example/cyrarex";
	public const string Email            = "support@northwind.example";
	public const string SupportEmail     = "support@northwind.example";
	public const string Phone            = "+000 00 000000";
	public const string Fax              = "+000 00 000001";
	public const string Product          = "Cyrarex";
	public const string Copyright        = "Copyright © 2025, Northwind Engineering Limited";
	public const string Trademark        = "Cyrarex ™";
	public const string Major            = "2025";
	public const string Minor            = "1";
	public const string Build            = "3";
	public const string Revision         = "25318";
	public const string Configuration    = "";
	[Obsolete("Use FullVersion instead")]
	public const string Version          = "2025.1.3.25318";
	public const string FullVersion      = "2025.1.3.25318";
	public const string ShortVersion     = "2025.1.3";
	public static bool IsReleaseBuild { get { return (true); } }
	public static bool IsDevelopmentBuild { get { return (false); } }
	public static bool IsUntestedBuild { get { return (false); } }
	public static bool IsDemoVersion { get { return (true); } }
	public static int AsInt
	{
		get
		{
			int Version = 0;

			Int32.TryParse ("202513", out Version);

			return Version;
		}
	}
	#endregion
}
#endregion
