using System;

/// <summary>
/// Versioning class for the CYRAREX 2014 application
/// </summary>
///
// Using old version scheme ( <major>.<Minor>.<Build> )
// for newly created projects that the semantic version
// scheme ( <major>.<Minor>.<Patch>-<tag> )
//We are close to the old scheme, but there is a problem
//when we sort numbers as a strings below( like nine-digit version 7.7.7536 can be less the 7.7.953), 
//and no semvar library for .NET 4 ( only .NET 4.5 )
//(Note standard .NET version class doesn't serves us
//because it support only <major>.<Minor>.<Build>.<Revision> version format)

internal static class VersionClass {
    public const string Company = "Contoso Engineering Co.";
    public const string ShortCompany = "Contoso";
    public const string AddressLine1 = "1 Example Street";
    public const string AddressLine2 = "Sample Park";
    public const string AddressLine3 = "Exampletown";
    public const string Address = "1 Example Street, Sample Park, Exampletown";
    public const string URL = "https://www.contoso.example";
    public const string ProductURL = "http://www.contoso.example/cyrarex";
    public const string Email = "support@contoso.example";
    public const string SupportEmail = "support@contoso.example";
    public const string Phone = "+1 555 0100";
    public const string Fax = "+1 555 0101";
    public const string Product = "Cyrarex";
    public const string Copyright = "Copyright © 2019, Contoso Engineering Co.";
    public const string Trademark = "Cyrarex ™";
    public const string Major = "8";
    public const string Minor = "10";
    public const string Build = "4";
    public const string Revision = "19211";
    public const string Configuration = "Release";
    [Obsolete("Use FullVersion instead")]
    public const string Version = Major + "." + Minor + "." + Build + "." + Revision;
    public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
    public const string ShortVersion = Major + "." + Minor + "." + Build;

    public static bool IsReleaseBuild {
        get {
#if RELEASE
            return true;
#else
            return false;
#endif
        }
    }

    public static bool IsDevelopmentBuild {
        get {
#if DEVELOPMENT
            return true;
#else
            return false;
#endif
        }
    }
    public static bool IsUntestedBuild {
        get {
#if UNTESTED
            return true;
#else
            return false;
#endif
        }
    }

    public static bool IsDemoVersion {
        get {
#if DEMO
            return true;
#else
            return false;
#endif
        }
    }

    //Keep for backwards campatibility
    public static int AsInt {
        get {
            int result = 0;
            Int32.TryParse(Major + Minor + Build, out result);
            return result;
        }
    }
}
