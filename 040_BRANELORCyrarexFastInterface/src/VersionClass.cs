/// <summary>
/// Exposes fixed constant strings for product identity and build version, plus constant flags that
/// describe the kind of build. Nothing here is computed at run time except AsInt, which parses a
/// fixed digit literal.
/// </summary>
internal static class VersionClass
{
    public const string Company = "Example Vendor Limited";
    public const string ShortCompany = "Example Vendor";
    public const string AddressLine1 = "1 Example Street";
    public const string AddressLine2 = "Example District";
    public const string AddressLine3 = "Example City, Exampleland";
    public const string Address = "1 Example Street, Example District, Example City, Exampleland";
    public const string URL = "https://www.vendor.example";
    public const string ProductURL = "http://www.vendor.example/cyrarex";
    public const string Email = "support@vendor.example";
    public const string SupportEmail = "support@vendor.example";
    public const string Phone = "+000 00 000000";
    public const string Fax = "+000 00 000001";
    public const string Product = "Cyrarex";
    public const string Copyright = "Copyright © 2019, Example Vendor Limited";
    public const string Trademark = "Cyrarex ™";
    public const string Major = "8";
    public const string Minor = "10";
    public const string Build = "4";
    public const string Revision = "19211";
    public const string Configuration = "Release";
    /// <summary>
    /// Version is marked obsolete and holds the same string as FullVersion, so callers should move
    /// to FullVersion.
    /// </summary>
    [System.Obsolete("Use FullVersion instead")]
    public const string Version = "8.10.4.19211";
    public const string FullVersion = "8.10.4.19211";
    public const string ShortVersion = "8.10.4";
    
    /// <summary>
    /// These build-kind flags are constant getters and never change at run time.
    /// </summary>
    public static bool IsReleaseBuild
    {
        get {return true;}
    }

    public static bool IsDevelopmentBuild
    {
        get {return false;}
    }

    public static bool IsUntestedBuild
    {
        get {return false;}
    }

    public static bool IsDemoVersion
    {
        get {return false;}
    }

    public static int AsInt
    {
        get
        {
            int result = 0;

            // If parsing ever failed, TryParse would leave result at zero, and zero would be
            // returned.
            int.TryParse("8104", out result);

            return result;
        }
    }
}
