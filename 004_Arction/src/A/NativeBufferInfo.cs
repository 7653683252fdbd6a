/*
 * Describes a native buffer: a data pointer, its size, dimensions, row pitch, format and extra
 * pointer and parameters.
 */
using System;

namespace A
{
    internal struct NativeBufferInfo
    {
        public Int32 Size;
        public Int32 Flags;

        public IntPtr DataPointer;

        public Int32 Width;
        public Int32 Height;
        public Int32 Pitch;
        public Int32 Format;
        public IntPtr ExtraPointer;
        public Int32 Param1;
        public Int32 Param2;
    }
}
