/*
 * Holds fixed company, product and version constants for the build, plus build-type flags exposed
 * as properties that return fixed values. This build is marked as a release, not a development,
 * untested or demo build, and the installer reads IsDemoVersion to choose platforms and
 * components.
 */
using System;

static class VersionClass
{
	// Company and product information
	public const string Company = "Example Engineering Limited";
	public const string ShortCompany = "Example";
	public const string AddressLine1 = "1 Sample Business Park";
	public const string AddressLine2 = "Sample District";
	public const string AddressLine3 = "Sample City, Sample Country";
	public const string Address = "1 Sample Business Park, Sample District, Sample City, Sample Country";
	public const string URL = "https://www.company.example";
	public const string ProductURL = "http://www.company.example/cyrarex";
	public const string Email = "support@company.example";
	public const string SupportEmail = "support@company.example";
	public const string Phone = "+000 00 000000";
	public const string Fax = "+000 00 000001";
	public const string Product = "Cyrarex";
	public const string Copyright = "Copyright © 2019, Example Engineering Limited";
	public const string Trademark = "Cyrarex ™";
	// Version number
	public const string Major = "8";
	public const string Minor = "10";
	public const string Build = "4";
	public const string Revision = "19211";
	public const string Configuration = "Release";
	/// <summary>
	/// Version repeats FullVersion, and any use of it raises a compiler obsolete warning.
	/// </summary>
	[Obsolete("Use FullVersion instead")]
	public const string Version = "8.10.4.19211";
	public const string FullVersion = "8.10.4.19211";
	public const string ShortVersion = "8.10.4";
	/// <summary>
	/// These flags are fixed at compile time, so any code that branches on them, such as the
	/// installer's demo checks, always takes the same path.
	/// </summary>
	public static bool IsReleaseBuild { get { return true; }}
	public static bool IsDevelopmentBuild { get { return false; }}
	public static bool IsUntestedBuild { get { return false; }}
	public static bool IsDemoVersion { get { return false; }}
	/// <summary>
	/// AsInt parses the literal "8104", which is Major, Minor and Build joined ("8"+"10"+"4")
	/// without Revision. It does not read those constants, so the two must be kept in step by hand.
	/// If parsing failed, the result would be 0.
	/// </summary>
	public static int AsInt
	{
		get
		{
			int i = 0;
			Int32.TryParse("8104", out i);
			return i;
		}
	}
}
