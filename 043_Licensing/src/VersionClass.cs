using System;


/// <summary>
/// Static structure with version info.
/// </summary>
internal static class VersionClass
{
    /// <summary>
    /// Full Company Name
    /// </summary>
    public const string Company = @"Example Engineering Limited";

    /// <summary>
    /// Short Company Name
    /// </summary>
    public const string ShortCompany = @"Example Engineering";

    /// <summary>
    /// Address Line 1
    /// </summary>
    public const string AddressLine1 = @"1 Example Business Park";

    /// <summary>
    /// Address Line 2
    /// </summary>
    public const string AddressLine2 = @"Sample Road";

    /// <summary>
    /// Address Line 3
    /// </summary>
    public const string AddressLine3 = @"Sampletown, Exampleland";

    /// <summary>
    /// Full Address
    /// </summary>
    public const string Address = AddressLine1 + ", " + AddressLine2 + ", " + AddressLine3;

    /// <summary>
    /// URL for Company
    /// </summary>
    public const string URL = @"https://www.company.example";

    /// <summary>
    /// URL for Software Product
    /// </summary>
    public const string ProductURL = @"https://www.company.example/product";

    /// <summary>
    /// General developer email
    /// </summary>
    public const string Email = @"support@company.example";

    /// <summary>
    /// Support email for customers
    /// </summary>
    public const string SupportEmail = @"support@company.example";

    /// <summary>
    /// Phone number
    /// </summary>
    public const string Phone = @"+1 555 0100";

    /// <summary>
    /// Fax number
    /// </summary>
    public const string Fax = @"+1 555 0101";

    /// <summary>
    /// Product name.
    /// </summary>
    public const string Product = "Cyrarex";

    /// <summary>
    /// Copyright notice.
    /// </summary>
    public const string Copyright = @"Copyright © 2026, Example Engineering Limited";

    /// <summary>
    /// Trademarks.
    /// </summary>
    public const string Trademark = @"Cyrarex ™";

    /// <summary>
    /// Major version.
    /// </summary>
    public const string Major = "2026";

    /// <summary>
    /// Minor version.
    /// </summary>
    public const string Minor = "1";

    /// <summary>
    /// Build version.
    /// </summary>
    public const string Build = "1";

    /// <summary>
    /// Revision version.
    /// </summary>
    public const string Revision = "26138";

    /// <summary>
    /// Configuration info.
    /// </summary>
    public const string Configuration = "";

    /// <summary>
    /// Full version string.
    /// </summary>
    [Obsolete("Use FullVersion instead")]
    public const string Version = Major + "." + Minor + "." + Build + "." + Revision;

    /// <summary>
    /// Full version string = Version.
    /// </summary>
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

    /// <summary>
    /// Short version string.
    /// </summary>
    public const string ShortVersion = Major + "." + Minor + "." + Build;

    /// <summary>
    /// Returns true if this version is a full release.
    /// </summary>
    public static bool IsReleaseBuild
    {
        get
        {
            // Fixed value rather than computed, so changing the build type means editing this
            // constant; it is independent of IsDevelopmentBuild and IsUntestedBuild.
            return true;
        }
    }

    /// <summary>
    /// Returns true if this version is a development build.
    /// </summary>
    public static bool IsDevelopmentBuild
    {
        get
        {
            // Fixed false, so any code path guarded by this flag never runs in this build.
            return false;
        }
    }

    /// <summary>
    /// Returns true if this version is an untested build.
    /// </summary>
    public static bool IsUntestedBuild
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Returns true if this version is a demo release.
    /// </summary>
    public static bool IsDemoVersion
    {
        get
        {
            // Set independently of IsReleaseBuild, so a build can report both release and demo at
            // once; callers must check each flag they care about.
            return true;
        }
    }


    /// <summary>
    /// Major and minor version combined as an integer.
    /// </summary>
    public static int AsInt
    {
        get
        {
            // Starts at 0 so a failed parse always yields 0; callers comparing versions should
            // treat 0 as unknown.
            int res = 0;
            // Major and Minor are joined as text, not added, so 2026 and 1 give "20261", parsed as
            // 20261. If the joined text is not a valid int (empty, non-digits, or over
            // int.MaxValue), TryParse fails and 0 is returned instead of an exception.
            int.TryParse(Major + Minor, out res);
            return res;
        }
    }

}
