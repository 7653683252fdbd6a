/*
 * Declares an internal [Flags] enumeration with one member per single bit, from 1 up to 1073741824
 * (2^30), so values combine with bitwise OR and are tested with AND.
 */
using System;

namespace Licensing
{
	[Flags]
	internal enum BitFlags
	{
		None = 0,
		Value1 = 1,
		Value2 = 2,
		Value4 = 4,
		Value8 = 8,
		Value16 = 16,
		Value32 = 32,
		Value64 = 64,
		Value128 = 128,
		Value256 = 256,
		Value512 = 512,
		Value1024 = 1024,
		Value2048 = 2048,
		Value4096 = 4096,
		Value8192 = 8192,
		Value16384 = 16384,
		Value32768 = 32768,
		Value65536 = 65536,
		Value131072 = 131072,
		Value262144 = 262144,
		Value524288 = 524288,
		Value1048576 = 1048576,
		Value2097152 = 2097152,
		Value4194304 = 4194304,
		Value8388608 = 8388608,
		Value16777216 = 16777216,
		Value33554432 = 33554432,
		Value67108864 = 67108864,
		Value134217728 = 134217728,
		Value268435456 = 268435456,
		Value536870912 = 536870912,
		/// <summary>
		/// Bit 31 is not declared, since it is the sign bit of the underlying int.
		/// </summary>
		Value1073741824 = 1073741824
	}
}
