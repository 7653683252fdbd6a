/*
 * Groups four single-precision floats in declaration order into one mutable value type of 16
 * bytes.
 */
using System;

using Buffer = SharpDX.Direct3D11.Buffer;

using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;


namespace Arction.RenderingEngine11
{

	internal struct FloatParameters
	{
		public float Value0;
		public float Value1;
		public float Value2;
		public float Value3;
	}
}
