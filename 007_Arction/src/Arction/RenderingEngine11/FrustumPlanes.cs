/*
 * Holds six Vector4 values in sequence, 96 bytes in all, one field per plane, copied together as a
 * single value.
 */
using System;

using Buffer = SharpDX.Direct3D11.Buffer;

using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;


namespace Arction.RenderingEngine11
{
	internal struct FrustumPlanes
	{
		public Vector4 Plane0;
		public Vector4 Plane1;
		public Vector4 Plane2;
		public Vector4 Plane3;
		public Vector4 Plane4;
		public Vector4 Plane5;
	}

}
