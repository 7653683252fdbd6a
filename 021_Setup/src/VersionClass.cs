/// <summary>
/// Holds the product's identity strings, version parts and fixed build flags as compile-time
/// values. The installer custom actions build their service name and global config path from Major,
/// Minor and Build. They also check IsDemoVersion before each registration step.
/// </summary>
internal static class VersionClass
{
    public const string Company =                "Example Engineering Limited";
    public const string ShortCompany =           "ExampleEng";
    public const string AddressLine1 =           "1 Example Business Park";
    public const string AddressLine2 =           "Sampleton";
    public const string AddressLine3 =           "Sample County, Exampleland";
    public const string Address =                AddressLine1 + ", " + AddressLine2 + ", " + AddressLine3;
    public const string URL =                    "https://www.engineering.example";
    public const string ProductURL =             URL + "/cyrarex";
    public const string Email =                  "support@engineering.example";
    public const string SupportEmail =           "support@engineering.example";
    public const string Phone =                  "+000 00 0000000";  
    public const string Fax =                    "+000 00 0000001";   
    public const string Product =                "Cyrarex";
    public const string Copyright =              "Copyright © 2025, Example Engineering Limited";
    public const string Trademark =              Product + " ™";
    public const string Major =                  "2025";
    public const string Minor =                  "1";
    public const string Build =                  "3";
    public const string Revision =               "25323";
    public const string Configuration =          "";
    [System.Obsolete("Use FullVersion instead")]
    public const string Version =                Major + "." + Minor + "." + Build + "." + Revision;
    /// <summary>
    /// Four-part form, 2025.1.3.25323, printed in every installer phase's log banner.
    /// </summary>
    public const string FullVersion =            Major + "." + Minor + "." + Build + "." + Revision;
    /// <summary>
    /// Gives 2025.1.3. Both registering and removing the launcher autorun build the value name
    /// "CyrarexLauncher 2025.1.3" from it.
    /// </summary>
    public const string ShortVersion =           Major + "." + Minor + "." + Build;

    public static bool IsReleaseBuild
    {
        get
        {
            return true;
        }
    }

    public static bool IsDevelopmentBuild
    {
        get
        {
            return false;
        }
    }
	
	public static bool IsUntestedBuild
    {
        get
        {
			return false;
        }
    }
	
    /// <summary>
    /// Returns true, so the installer skips COM, service, autorun, firewall, URL and config steps.
    /// Uninstall still kills Bin processes, and Commit can still show release notes.
    /// </summary>
    public static bool IsDemoVersion
    {
        get
        {
            return true;
        }
    }

    public static int AsInt
    {
        get
        {
            int version = 0;
            // Joins the parts without dots: "2025"+"1"+"3" parses to 202513. On a parse failure
            // the result is 0.
            int.TryParse(Major + Minor + Build, out version);
            return version;
        }
    }
}
