/*
 * Holds product, contact and version details as compile-time constants, with fixed build-type
 * flags and a numeric form of the version.
 */
using System;
using System.Runtime.CompilerServices;

static class VersionClass
{
  public const string Company   = "Sample Dynamics Corp";
  public const string ShortCompany = "Sample Dynamics";

  public const string AddressLine1 = @"Unit 1 Sample Estate";
  public const string AddressLine2 = @"Harbour Road";
  public const string AddressLine3 = @"Sampletown, Exampleland";
  public const string Address      = AddressLine1 + ", " + AddressLine2 + ", " + AddressLine3;
  public const string URL          = @"https://www.sampledynamics.example";
  public const string ProductURL   = @"http://www.sampledynamics.example/cyrarex";
  public const string Email        = @"support@sampledynamics.example";
  public const string SupportEmail = @"support@sampledynamics.example";
  public const string Phone        = @"+1 555 0100";
  public const string Fax          = @"+1 555 0101";

  public const string Product      = @"Cyrarex";
  public const string Copyright    = @"Copyright © 2018, " + Company;
  public const string Trademark    = Product + " ™";

  public const string Major         = "8";
  public const string Minor         = "6";
  public const string Build         = "4";
  public const string Revision      = "4686";
  public const string Configuration = "";

  /// <summary>
  /// Has the same value as FullVersion, and the Obsolete attribute makes any use produce a compiler
  /// warning.
  /// </summary>
  [Obsolete("Use FullVersion instead")]
  public const string Version       = Major + "." + Minor + "." + Build + "." + Revision; /* Compatibility * Obsolete */
  /// <summary>
  /// The constants are concatenated at compile time, so FullVersion is "8.6.4.4686" and
  /// ShortVersion, which appears in the debug window title, is "8.6.4".
  /// </summary>
  public const string FullVersion   = Major + "." + Minor + "." + Build + "." + Revision;
  public const string ShortVersion  = Major + "." + Minor + "." + Build;

  /// <summary>
  /// The four build flags are fixed and not computed: release is true and the others are false.
  /// </summary>
  public static bool IsReleaseBuild
  {
    get { return true; }
  }

  public static bool IsDevelopmentBuild
  {
    get { return false; }
  }

  public static bool IsUntestedBuild
  {
    get { return false; }
  }

  public static bool IsDemoVersion
  {
    get { return false; }
  }

  public static int AsInt
  {
    // Joins Major, Minor and Build with no separators, so "8"+"6"+"4" gives "864" and AsInt
    // returns 864. If parsing fails, TryParse leaves ret at 0, and that is returned.
    get { int ret = 0; int.TryParse(Major + Minor + Build, out ret); return ret; }
  }
}
