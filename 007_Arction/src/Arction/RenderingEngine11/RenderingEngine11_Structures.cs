/*
 * Defines the packed vertex and instance records written into GPU buffers. Each record's STRIDE
 * constant is its byte size, the sum of its field sizes as noted beside the fields. Records
 * implementing ISysData expose their X coordinate as SortOrder, so sorting by that value and
 * writing it move the same field. The 3D records also give their position and GL depth through
 * explicit ISysBufferData and IGLDepthData members, and constructors that take no depth values
 * zero _glDepth.
 */
using SharpDX;
using SharpDX.Mathematics.Interop;
using Direct2D1 = SharpDX.Direct2D1;
using DirectWrite = SharpDX.DirectWrite;
using DXGI = SharpDX.DXGI;
using D3D11 = SharpDX.Direct3D11;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.RenderingEngine11
{
	internal struct RDStructure5 : ISysData, ISysBufferData, IGLDepthData
	{
		public Vector3 pos;		// 12
		public Vector3 _glDepth; // 12
		public int layer;		//  4

		/// <summary>
		/// 12 + 12 + 4 bytes. This must change if a field is added, removed or resized, because
		/// buffer layouts use it as the record size.
		/// </summary>
		public const int STRIDE = 28;

		/// <summary>
		/// Alias of pos.X, so setting SortOrder moves the point's X coordinate.
		/// </summary>
		public float SortOrder { get { return pos.X; } set { pos.X = value; } }

		Vector3 ISysBufferData.Pos { get { return pos; } set { pos = value; } }
		Vector3 IGLDepthData.GLDepth { get { return _glDepth; } set { _glDepth = value; } }

		public RDStructure5(float x, float y, float z, float depthX, float depthY, float depthZ, int layerIndex)
		{
			pos.X = x;
			pos.Y = y;
			pos.Z = z;
			_glDepth.X = depthX;
			_glDepth.Y = depthY;
			_glDepth.Z = depthZ;
			layer = layerIndex;
		}

		/// <summary>
		/// The ref parameter is only read. GL depth is zeroed.
		/// </summary>
		public RDStructure5(float x, float y, float z, ref int layerIndex)
		{
			pos.X = x;
			pos.Y = y;
			pos.Z = z;
			_glDepth.X = 0f;
			_glDepth.Y = 0f;
			_glDepth.Z = 0f;
			layer = layerIndex;
		}
	}

	/// <summary>
	/// Same 28-byte layout as RDStructure5, but the layer slot holds a float value instead of an
	/// int index.
	/// </summary>
	internal struct RDStructure5P : ISysData, ISysBufferData, IGLDepthData
	{
		public Vector3 pos;		// 12
		public Vector3 _glDepth; // 12
		public float layer;		//  4

		public const int STRIDE = 28;

		public float SortOrder { get { return pos.X; } set { pos.X = value; } }

		Vector3 ISysBufferData.Pos { get { return pos; } set { pos = value; } }
		Vector3 IGLDepthData.GLDepth { get { return _glDepth; } set { _glDepth = value; } }

		public RDStructure5P(float x, float y, float z, float depthX, float depthY, float depthZ, float layerValue)
		{
			pos.X = x;
			pos.Y = y;
			pos.Z = z;
			_glDepth.X = depthX;
			_glDepth.Y = depthY;
			_glDepth.Z = depthZ;
			layer = layerValue;
		}

		public RDStructure5P(float x, float y, float z, ref float layerValue)
		{
			pos.X = x;
			pos.Y = y;
			pos.Z = z;
			_glDepth.X = 0f;
			_glDepth.Y = 0f;
			_glDepth.Z = 0f;
			layer = layerValue;
		}
	}

	struct RDStructure10 : RenderingEngineBase.IXYColorContainer
	{
		public float X;			
		public float Y;
		public int Color;

		/// <summary>
		/// 3 * 4 bytes, X, Y and a packed int color.
		/// </summary>
		public const int STRIDE = 12; // 3 * 4 bytes

		float RenderingEngineBase.IXYColorContainer.X
		{
			get { return X; }
			set { X = value; }
		}
		float RenderingEngineBase.IXYColorContainer.Y
		{
			get { return Y; }
			set { Y = value; }
		}
		int RenderingEngineBase.IXYColorContainer.Color
		{
			get { return Color; }
			set { Color = value; }
		}


		public RDStructure10(float mathX, float mathY, int color)
		{
			X = mathX;
			Y = mathY;
			Color = color;
		}

		public override string ToString()
		{
			return X.ToString() + " - " + Y.ToString();
		}
	}

	struct RDStructure17 : ISysData
	{
		public RawVector2 pos;
		public float value;

		/// <summary>
		/// An 8-byte RawVector2 plus a 4-byte value.
		/// </summary>
		public const int STRIDE = 12;

		public float SortOrder
		{
			get { return pos.X; }
			set { pos.X = value; }
		}

		public RDStructure17(float x, float y, float v)
		{
			pos.X = x;
			pos.Y = y;
			value = v;
		}

		public override string ToString()
		{
			return pos.X.ToString() + " - " + pos.Y.ToString() + " - V = " + value.ToString();
		}
	}

	internal struct RDStructure16 : ISysData
	{
		public float X;		// 4
		public float Y;		// 4
		public int Color;    // 4
		public RawVector2 Offset; // 8

		/// <summary>
		/// 4 + 4 + 4 + 8 bytes. The record has no Z field; constructors write only X, Y, Color and
		/// Offset.
		/// </summary>
		public const int STRIDE = 20;

		public float SortOrder { get { return X; } set { X = value; } }

		public RDStructure16(float x, float y, int color, float z = 0f, float offsetX = 0f, float offsetY = 0f)
		{
			X = x;
			Y = y;
			Offset.X = offsetX;
			Offset.Y = offsetY;
			Color = color;
		}

		public RDStructure16(float x, float y, float z, float w, int color, float offsetX, float offsetY)
		{
			X = x;
			Y = y;
			Offset.X = offsetX;
			Offset.Y = offsetY;
			Color = color;
		}

		/// <summary>
		/// Exact float equality on every field, so any NaN component makes the records unequal.
		/// </summary>
		public bool Compare(ref RDStructure16 s)
		{
			return (X == s.X && Y == s.Y && Color == s.Color && Offset.X == s.Offset.X && Offset.Y == s.Offset.Y);
		}
	}

	internal struct RDStructure18 : ISysData, ISysBufferData, IGLDepthData
	{
		public Vector3 pos;			// 12
		public Vector3 _glDepth;	// 12
		public int layer;			// 4
		public Vector2 offset;		// 8

		/// <summary>
		/// 12 + 12 + 4 + 8 bytes.
		/// </summary>
		public const int STRIDE = 36;

		public float SortOrder { get { return pos.X; } set { pos.X = value; } }

		Vector3 ISysBufferData.Pos
		{
			get { return pos; }
			// Copies the components into pos one by one, leaving the rest of the struct untouched.
			set
			{
				pos.X = value.X;
				pos.Y = value.Y;
				pos.Z = value.Z;
			}
		}
		Vector3 IGLDepthData.GLDepth { get { return _glDepth; } set { _glDepth = value; } }

		public RDStructure18(float x, float y, float z, int layerIndex, float offsetX, float offsetY)
		{
			pos.X = x;
			pos.Y = y;
			pos.Z = z;
			_glDepth = new Vector3();
			offset.X = offsetX;
			offset.Y = offsetY;
			layer = layerIndex;
		}

		public bool Compare(ref RDStructure18 s)
		{
			// GL depth is not part of the comparison, so records that differ only in _glDepth
			// compare equal.
			return (pos.X == s.pos.X && pos.Y == s.pos.Y && pos.Z == s.pos.Z && layer == s.layer && offset == s.offset);
		}
		public override string ToString()
		{
			return pos.X.ToString() + " - " + pos.Y.ToString() + " - " + pos.Z.ToString();
		}
	}

	internal struct RDStructure11 : ISysData
	{
		public Vector3 pos;             // 12
		public Vector3 _glDepth;        // 12

		/// <summary>
		/// 12 + 12 bytes. There is no layer field, unlike RDStructure5.
		/// </summary>
		public const int STRIDE = 24;

		public float SortOrder { get { return pos.X; } set { pos.X = value; } }

		public RDStructure11(float x, float y, float z, float depthX, float depthY, float depthZ)
		{
			pos.X = x;
			pos.Y = y;
			pos.Z = z;
			_glDepth.X = depthX;
			_glDepth.Y = depthY;
			_glDepth.Z = depthZ;
		}

		public RDStructure11(float x, float y, float z, ref int layerIndex)
		{
			pos.X = x;
			pos.Y = y;
			pos.Z = z;
			_glDepth.X = 0f;
			_glDepth.Y = 0f;
			_glDepth.Z = 0f;
		}

		/// <summary>
		/// Copies both vectors as given.
		/// </summary>
		public RDStructure11(Vector3 position, Vector3 glDepth)
		{
			pos = position;
			_glDepth = glDepth;
		}
	}
}
