/*
 * Declares small shared shapes for rendering data. Three interfaces each expose one settable
 * property: a float, a position or a direction. Sequential value types hold a transform with six
 * colors, twelve floats, six integers and trailing padding, and a set of six plane vectors. A
 * flags enum holds one bit, and three structs wrap arrays of vectors, colors or points.
 */
using System;
using System.Runtime.CompilerServices;

using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using SharpDX.D3DCompiler;


using BlendState = SharpDX.Direct3D11.BlendState;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;
using Texture2D = SharpDX.Direct3D11.Texture2D;

using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine11
{
	internal interface IScalarValue
	{
		float Value { get; set; }
	}

	internal interface IPositionValue
	{
		Vector3 Position { get; set; }
	}

	internal interface IDirectionValue
	{
		Vector3 Direction { get; set; }
	}

	internal struct ShaderConstants
	{
		public Matrix Transform;
		public RawColor4 Color0;
		public RawColor4 Color1;
		public RawColor4 Color2;
		public RawColor4 Color3;
		public RawColor4 Color4;
		public RawColor4 Color5;
		public float Param0;
		public float Param1;
		public float Param2;
		public float Param3;
		public float Param4;
		public float Param5;
		public float Param6;
		public float Param7;
		public float Param8;
		public float Param9;
		public float Param10;
		public float Param11;
		public int Index0;
		public int Index1;
		public int Index2;
		public int Index3;
		public int Index4;
		public int Index5;
		/// <summary>
		/// Private, so code outside the struct cannot set it; it adds 12 bytes after Index5 in the
		/// layout.
		/// </summary>
		private Vector3 padding;
	}

	internal struct ClipPlanes
	{
		public Vector4 Plane0;
		public Vector4 Plane1;
		public Vector4 Plane2;
		public Vector4 Plane3;
		public Vector4 Plane4;
		public Vector4 Plane5;
	}

	[Flags]
	internal enum ShaderFlags
	{
		None = 0,

		/// <summary>
		/// Takes the implicit value 1, one bit, so it can be combined with or tested against other
		/// flags.
		/// </summary>
		Enabled
	}

	internal struct Vector4Array
	{
		/// <summary>
		/// Copying the struct copies only this array reference, so all copies share and change the
		/// same elements.
		/// </summary>
		public Vector4[] Values;
	}

	internal struct GeometryData
	{
		/// <summary>
		/// The struct does not tie Count to Points.Length.
		/// </summary>
		public int Count;
		public Vector3 Origin;
		public Vector2[] Points;
	}

	internal struct ColorArray
	{
		public RawColor4[] Colors;
	}
}
