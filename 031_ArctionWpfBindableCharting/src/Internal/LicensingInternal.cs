namespace Arction.Wpf.BindableCharting.Internal
{
  /// <summary>
  /// Eight corners of a box, such as a 3D bounding volume; how the indices map to positions is not
  /// defined here.
  /// </summary>
  internal struct BoxCorners
  {
    internal SharpDX.Vector3 Corner0;
    internal SharpDX.Vector3 Corner1;
    internal SharpDX.Vector3 Corner2;
    internal SharpDX.Vector3 Corner3;
    internal SharpDX.Vector3 Corner4;
    internal SharpDX.Vector3 Corner5;
    internal SharpDX.Vector3 Corner6;
    internal SharpDX.Vector3 Corner7;
  };

  /// <summary>
  /// Must be identical to 'LicenseResult' in native code, which are bit codes
  /// </summary>
  [System.Flags]
  internal enum LicenseResult
  {
    /// <summary>
    /// The values are single bits so that several failures can be combined, for example 0x0003
    /// means an invalid license and an expired date. Ok means no bits are set, so test for it with
    /// equality and not with HasFlag.
    /// </summary>
    Ok = 0x0000,               // license OK
    InvalidLicense = 0x0001,   // invalid license
    DateExpired = 0x0002,      // date expired
    TrialDateExpired = 0x0004, // trial date expired
    WriteFailed = 0x0008,      // failed to write
  };

  /// <summary>
  /// Must be identical to 'ChartLinesInfo' in native code.
  /// Transfers native link lines info to .NET
  /// </summary>
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
  internal struct ChartLinesInfo
  {
    /// <summary>
    /// Pack = 1 and the field order must match the native layout byte for byte, giving 28 bytes
    /// here. Reordering or adding fields corrupts the data passed in from native code.
    /// </summary>
    internal float Width;
    internal int Pattern;
    internal float X1;
    internal float Y1;
    internal float X2;
    internal float Y2;
    /// <summary>
    /// Holds a packed ARGB value in an int.
    /// </summary>
    internal int Color;  // ARGB
  };

  /// <summary>
  /// Must be identical to 'ShareInsertMode' in native code.
  /// </summary>
  internal enum ShareInsertMode
  {
    /// <summary>
    /// Nothing as parent
    /// </summary>
    None = 0,
    /// <summary>
    /// Append the shared graph to the end of the C# control (that is a list).
    /// </summary>
    Append = 1,
    /// <summary>
    /// Create new native C++ tree container, if currently null.
    /// Put the shared graph to the new tree container created.
    /// </summary>
    NewTreeContainer = 2,
    /// <summary>
    /// Create new native C++ tree container, if currently null.
    /// Wrap the wrapped C++ object with the new C++ tree container created.
    /// </summary>
    WrapWithTreeContainer = 3,
    /// <summary>
    /// Just pass through to native code without any additional logic about moving the chart/replacing parent node.
    /// This is for internal chart replacement funtionality.
    /// </summary>
    PassThrough = 4,
  }

  /// <summary>
  /// Must be identical to 'LinesInfo' in native code.
  /// Communicates "extra logical bounds", which represents coordinates range of "data to viewport mapping".
  /// </summary>
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
  internal struct LinesInfo
  {
    /// <summary>
    /// The sequence of fields and their sizes must match the native struct exactly because Pack = 1
    /// adds no padding, so the size is 48 bytes.
    /// </summary>
    internal int Type;
    internal int Count;
    internal float MinX;
    internal float MaxX;
    internal float MinY;
    internal float MaxY;
    internal float MinZ;
    internal float MaxZ;
    internal float Offset;
    internal float ValueMarkerPosition;
    internal int ValueMarkerIndex;
    internal int Flags;
  }
}
