/*
 * Holds fixed product, contact and version strings plus build-type flags. Every member returns a
 * constant, so nothing here varies at run time.
 */
using System;

internal static class VersionClass
{
    // Cyrarex constants
    public const string Company = "Example Engineering Limited";
    public const string ShortCompany = "Example Engineering";
    public const string AddressLine1 = "Example Business Park";
    public const string AddressLine2 = "Northside";
    public const string AddressLine3 = "Sampletown, Exampleland";
    public const string Address = "Example Business Park, Northside, Sampletown, Exampleland";
    public const string URL = "https://www.engineering.example";
    public const string ProductURL = "https://www.engineering.example/cyrarex";
    public const string Email = "support@engineering.example";
    public const string SupportEmail = "support@engineering.example";
    public const string Phone = "+000 00 000000";
    public const string Fax = "+000 00 000001";
    public const string Product = "Cyrarex";
    public const string Copyright = "Copyright © 2026, Example Engineering Limited";
    public const string Trademark = "Cyrarex ™";
    public const string Major = "2026";
    public const string Minor = "1";
    public const string Build = "1";
    public const string Revision = "26138";
    public const string Configuration = "";

    [Obsolete("Use FullVersion instead")]
    public const string Version = "2026.1.1.26138";

    public const string FullVersion = "2026.1.1.26138";
    public const string ShortVersion = "2026.1.1";

    /// <summary>
    /// The build flags are hard-coded: this build reports itself as a release and demo build, and
    /// as neither development nor untested.
    /// </summary>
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

            // The three parts are joined as text with no separators before parsing, so Major "7",
            // Minor "2" and Build "5" give 725. If the result is not a valid int, including one
            // too large for Int32, TryParse sets version to 0 and that value is returned.
            Int32.TryParse(Major + Minor + Build, out version);

            return version;
        }
    }
}
