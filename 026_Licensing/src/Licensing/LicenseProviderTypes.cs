/*
 * Decides which license a component type gets and turns product keys into bytes.
 * AssemblyLicenseProvider keeps two static registries: LicenseManager2 entries by type, and
 * assemblies whose resources it scans. GetLicense either hands out the cached entry and saves its
 * key into the context, or fills the entry's Content from a saved key or a resource table.
 * ProviderLicense wraps that same entry, and LicenseKeyCodec splits, validates and pairs key
 * characters into bytes returned as Base64.
 */
namespace Licensing
{
  using System;
  using System.IO;
  using System.Reflection;
  using System.Collections;
  using System.ComponentModel;
  using System.Text;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Carries only a message; no inner exception is kept.
  /// </summary>
  internal class LicenseException : Exception
  {
   internal LicenseException( string message ) : base( message )
   {}
  }

  /// <summary>
  /// Holds one LicenseState whose starting value comes from BlobReader, not from a caller.
  /// </summary>
  internal class LicenseStatus
  {
   internal enum LicenseState
   {
    Unknown = 0,
    Invalid = 1,
    Expired = 2,
    Trial = 3,
    Licensed = 4,
    Revoked = 5,
    Unset = 6,
    Suspended = 7,
    Pending = 8,
    Active = 9
   }

   private  LicenseState status;

   public  LicenseStatus()
   {
    Status = (LicenseState) BlobReader.ReadInt32( 5681 );
   }

   internal LicenseState Status
   {
    get
    {
     return status;
    }

    set
    {
     status = value;
    }
   }

   /// <summary>
   /// Unset has no case of its own, so it shares the default text with any integer cast to
   /// LicenseState that is not a named member.
   /// </summary>
   public override string ToString()
   {
    switch( Status )
    {
     case LicenseState.Unknown:
      return StringTable.GetString( 6219 );
     case LicenseState.Trial:
      return StringTable.GetString( 16561 );
     case LicenseState.Licensed:
      return StringTable.GetString( 13999 );
     case LicenseState.Revoked:
      return StringTable.GetString( 16584 );
     case LicenseState.Pending:
      return StringTable.GetString( 16611 );
     case LicenseState.Invalid:
      return StringTable.GetString( 359 );
     case LicenseState.Expired:
      return StringTable.GetString( 276 );
     case LicenseState.Suspended:
      return StringTable.GetString( 16638 );
     case LicenseState.Active:
      return StringTable.GetString( 16667 );
     default:
      return StringTable.GetString( 16682 );
    }
   }
  }

  /// <summary>
  /// Its key is read from the wrapped entry on each access, so later changes to the entry's Content
  /// show through.
  /// </summary>
  [ComVisible( false )]
  internal class ProviderLicense : License
  {
   private LicenseManager2 entry;
   public ProviderLicense( LicenseManager2 licensedImage )
   {
    this.entry = licensedImage;
   }

   public override  string LicenseKey
   {
    get
    {
     return entry.Content;
    }
   }

   /// <summary>
   /// Disposes the wrapped entry itself; it is the same object kept in EntriesByType, so later
   /// licenses for that type wrap a disposed entry.
   /// </summary>
   public override  void Dispose()
   {
    entry.Dispose();
   }

   public LicenseManager2 Entry
   {
    get
    {
     return entry;
    }
   }
  }

  [ComVisible( false )]
  internal class AssemblyLicenseProvider : LicenseProvider
  {
   /// <summary>
   /// Keyed by Type and shared by every provider instance; it is not synchronized, so concurrent
   /// CacheEntry calls need outside locking.
   /// </summary>
   internal static Hashtable EntriesByType = new Hashtable();
   internal static ArrayList Assemblies = new ArrayList();

   /// <summary>
   /// Adding the same assembly twice makes GetLicense scan its resources twice.
   /// </summary>
   public static void RegisterAssembly( Assembly assembly )
   {
    int val = Assemblies.Add( assembly );
   }

   /// <summary>
   /// Replaces any entry already cached for the type; the last call wins.
   /// </summary>
   public static void CacheEntry( Type type, LicenseManager2 entry )
   {
    EntriesByType[ type ] = entry;
   }

   public static LicenseManager2 GetEntry( Type type )
   {
    return EntriesByType[ type ] as LicenseManager2;
   }

   /// <summary>
   /// Any exception in either branch is swallowed and turns into a null license rather than
   /// reaching the caller.
   /// </summary>
   public override License GetLicense( LicenseContext context, Type type, object instance, bool allowExceptions )
   {
    try
    {
     LicenseManager2 licensedImage = null;
     licensedImage = EntriesByType[ type ] as LicenseManager2;
     string key;
     // In the usage mode matched here, only a cached entry can produce a license; no resources are
     // read.
     if( context.UsageMode == (LicenseUsageMode) BlobReader.ReadInt32( 16077 ) )
     {
      if( licensedImage == null )
       return null;
      // An empty Content triggers TryLoad; its result is discarded, so the entry's state after the
      // call decides the key.
      if( TextUtil.IsEmpty( licensedImage.Content ) )
      {
       var t2 = licensedImage.TryLoad();
      }
      // Activated entries save their decoded form, others their raw Content, so the saved key
      // depends on activation at this moment.
      key = licensedImage.IsActivated? licensedImage.Decode() :
             licensedImage.Content;
      context.SetSavedLicenseKey( type, key );
      return new ProviderLicense( licensedImage );
     }
     // In the other mode a key saved earlier in the context takes priority over any embedded
     // resource.
     string licenseKey = context.GetSavedLicenseKey( type, null );
     if( TextUtil.IsEmpty( licenseKey ) == false )
       licensedImage.Content = licenseKey;
     else
     {
      // Every matching resource of every registered assembly is read with no early exit, so the
      // last non-empty key found overwrites earlier ones.
      foreach ( Assembly assembly in Assemblies )
      {
       string[] resNames = assembly.GetManifestResourceNames();
       for( int i = BlobReader.ReadInt32( 16081 ); i < resNames.Length; i += BlobReader.ReadInt32( 16089 ) )
       {
        string resName = resNames[i];
        // The name is lowercased before the suffix test, so the suffix match ignores the resource
        // name's case.
        if( resName.ToLower().EndsWith( StringTable.GetString( 23961 ) ) )
        {
         Stream stm = assembly.GetManifestResourceStream( resName );
         if( stm != null )
         {
          var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
          // The payload must deserialize to an object array whose chosen element is a Hashtable
          // keyed by assembly-qualified type name; a different shape throws into the catch.
          object[] lics = bf.Deserialize( stm ) as object[];
          stm.Close();
          if( lics != null )
          {
           Hashtable licenseRes = (Hashtable) lics[ BlobReader.ReadInt32( 16085 ) ];
           licenseKey = licenseRes[ type.AssemblyQualifiedName ] as string;
           if( TextUtil.IsEmpty( licenseKey ) == false )
           licensedImage.Content = licenseKey;
          }
         }
        }
       }
      }
     }
     return new ProviderLicense( licensedImage );
    }
    catch
    {}
    return null;
   }
  }

  internal class LicenseKeyCodec
  {
   internal const string ProductKey = "XXXXXXXX-XXXX-XX";

   internal static readonly string DefaultValue = StringTable.GetString( 16876 );

   /// <summary>
   /// Changes the passed builders in place and returns the same array; input that is not a
   /// StringBuilder[] becomes null and fails on first use.
   /// </summary>
   internal object RearrangeSegments( object segments )
   {
    StringBuilder[] sb = segments as StringBuilder[];
    sb[ BlobReader.ReadInt32( 5685 ) ].Append( sb[ BlobReader.ReadInt32( 5689 ) ].ToString() );
    sb[ BlobReader.ReadInt32( 5693 ) ].Insert( BlobReader.ReadInt32( 5697 ), (char) BlobReader.ReadInt32( 5701 ) );
    sb[ BlobReader.ReadInt32( 5705 ) ].Insert( BlobReader.ReadInt32( 5709 ), (char) BlobReader.ReadInt32( 5713 ) );
    sb[ BlobReader.ReadInt32( 5717 ) ].Insert( BlobReader.ReadInt32( 5721 ), (char) BlobReader.ReadInt32( 5725 ) );
    return sb;
   }

   /// <summary>
   /// Writes each visited byte with the format string from StringTable and adds a separator char at
   /// regular positions, but not near the end of the array.
   /// </summary>
   internal static string FormatBytes( byte[] hash )
   {
    StringBuilder sb = new StringBuilder();
    for( int len = hash.Length, i = BlobReader.ReadInt32( 5729 ); i < len; i += BlobReader.ReadInt32( 5749 ) )
    {
     ref byte currByte = ref hash[ i ];
     string f = currByte.ToString( StringTable.GetString( 16745 ) );
     sb.Append( f );
     if( ( ( i + BlobReader.ReadInt32( 5733 ) ) % BlobReader.ReadInt32( 5737 ) ) == 0 && i < ( len - BlobReader.ReadInt32( 5741 ) ) )
     {
      sb.Append( (char) BlobReader.ReadInt32( 5745 ) );
     }
    }
    return sb.ToString();
   }

   /// <summary>
   /// The comparisons are independent ifs, so if several constants equal the same char, the last
   /// one decides the value.
   /// </summary>
   internal static bool TryParseHexDigit( char digit, out byte value )
   {
    value = (byte) BlobReader.ReadInt32( 5753 );

    if( digit == BlobReader.ReadInt32( 5757 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5761 );
    }

    if( digit == BlobReader.ReadInt32( 5765 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5769 );
    }

    if( digit == BlobReader.ReadInt32( 5773 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5777 );
    }

    if( digit == BlobReader.ReadInt32( 5781 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5785 );
    }

    if( digit == BlobReader.ReadInt32( 5789 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5793 );
    }

    if( digit == BlobReader.ReadInt32( 5797 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5801 );
    }

    if( digit == BlobReader.ReadInt32( 5805 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5809 );
    }

    if( digit == BlobReader.ReadInt32( 5813 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5817 );
    }

    if( digit == BlobReader.ReadInt32( 5821 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5825 );
    }

    if( digit == BlobReader.ReadInt32( 5829 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5833 );
    }

    if( digit == BlobReader.ReadInt32( 5837 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5841 );
    }

    if( digit == BlobReader.ReadInt32( 5845 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5849 );
    }

    if( digit == BlobReader.ReadInt32( 5853 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5857 );
    }

    if( digit == BlobReader.ReadInt32( 5861 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5865 );
    }

    if( digit == BlobReader.ReadInt32( 5869 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5873 );
    }

    if( digit == BlobReader.ReadInt32( 5877 ) )
    {
     value = (byte) BlobReader.ReadInt32( 5881 );
    }

    // Success depends only on whether value moved away from the sentinel, not on which branch set
    // it.
    if( value != BlobReader.ReadInt32( 5885 ) )
    {
     return BlobReader.ReadInt32( 5889 ) != 0;
    }

    return BlobReader.ReadInt32( 5893 ) != 0;
   }

   /// <summary>
   /// Uppercasing comes first, so the character lookups only need to recognise one case.
   /// </summary>
   internal static string DecodeProductKey( string productKey )
   {
    productKey = productKey.ToUpper();
    string oname = productKey;
    char[] separators = new char[ BlobReader.ReadInt32( 5897 ) ];
    separators[ BlobReader.ReadInt32( 5901 ) ] = (char) BlobReader.ReadInt32( 5905 );
    // The pieces between separators are joined again, so separator positions do not matter, only
    // the combined length.
    string[] str = oname.Split( separators );
    int len = str.Length;
    StringBuilder sb = new StringBuilder();
    for( int i = BlobReader.ReadInt32( 5909 ); i < len; i += BlobReader.ReadInt32( 5913 ) )
    {
     sb.Append( str[ i ] );
    }
    string aStr = sb.ToString();
    int count = aStr.Length;
    // A length mismatch returns a fixed StringTable message rather than throwing, so callers must
    // tell that text apart from a Base64 result.
    if( count != (int) BlobReader.ReadInt32( 5917 ) )
    {
     return StringTable.GetString( 16750 );
    }
    byte[] bytes = new byte[ count / BlobReader.ReadInt32( 5921 ) ];
    bool failed = (byte) BlobReader.ReadInt32( 5925 ) != 0;
    for( int i = BlobReader.ReadInt32( 5929 ); i < count; i += BlobReader.ReadInt32( 5953 ) )
    {
     byte higherBits;
     if( !TryParseHexDigit( aStr[ i ], out higherBits ))
     {
      failed = (byte) BlobReader.ReadInt32( 5933 ) != 0;
      break;
     }

     byte lowerBits;
     if( !TryParseHexDigit( aStr[ i + BlobReader.ReadInt32( 5937 ) ], out lowerBits ) )
     {
      failed = (byte) BlobReader.ReadInt32( 5941 ) != 0;
      break;
     }

     // Two looked-up values form one byte: the first is shifted left and the second ORed in, then
     // stored at i divided by the step.
     byte b = (byte) ( ( higherBits << BlobReader.ReadInt32( 5945 ) ) | lowerBits );

     bytes[ i / BlobReader.ReadInt32( 5949 ) ] = b;
    }

    // On a bad character the loop stops and a fixed message comes back instead of a partial Base64
    // string.
    if( failed )
    {
     return StringTable.GetString( 16807 );
    }
    return System.Convert.ToBase64String( bytes );
   }
  }
}
