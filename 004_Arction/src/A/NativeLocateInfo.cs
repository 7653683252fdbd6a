/*
 * Describes a native lookup with a size, flags, kind, handle, VersionInfo and four generic
 * parameters.
 */
using System;


namespace A
{
    internal struct NativeLocateInfo
    {

        public UInt32 StructSize;
        public UInt32 Flags;
        public UInt32 Kind;
        public IntPtr Handle;
        public VersionInfo Version;
        public UInt32 Param1;
        public UInt32 Param2;
        public UInt64 Param3;
        public UInt32 Param4;
    }
}
