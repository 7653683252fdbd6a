/*
 * Wraps Direct3D 9 vertex and index buffers so that disposing one first reports it to its owner
 * object, and declares the fixed-layout vertex structs and plain data holders that fill them. Each
 * buffer keeps a reference to a KB owner. Dispose calls into that owner (QG for vertex buffers, OG
 * for index buffers) before the native resource is released, while DisposeWithoutNotify releases
 * it with no callback. Each vertex struct pairs an explicit byte layout with a matching
 * VertexElement array and VertexFormat value, so offsets in the struct and in its declaration must
 * change together. MeshData3D and LineData2D only group arrays and references.
 */
namespace A
{

	using Arction.LightningChartUltimate;
	using SharpDX.Direct3D9;
	using SharpDX;
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Vertex buffer bound to a KB owner that receives a QG callback when the buffer is disposed
	/// through Dispose.
	/// </summary>
	internal class ManagedVertexBuffer : VertexBuffer
	{
		/// <summary>
		/// Kept out of serialization; when it is null, Dispose skips the callback and only releases
		/// the native buffer.
		/// </summary>
		[NonSerialized]
		internal KB Owner;

		/// <summary>
		/// All arguments except the owner go to the SharpDX base constructor, which creates the
		/// buffer on the given device; the owner is stored only after that succeeds.
		/// </summary>
		public ManagedVertexBuffer(KB owner, SharpDX.Direct3D9.Device device, int sizeInBytes, SharpDX.Direct3D9.Usage usage, SharpDX.Direct3D9.VertexFormat format, Pool pool) : base(device, sizeInBytes, usage, format, pool)
		{
			this.Owner = owner;
		}

		public override void Dispose()
		{
			if (this.Owner != null)
			{
				// The owner is told before base.Dispose runs, so it is handed the buffer while the
				// native resource still exists.
				this.Owner.QG(this);
			}
			base.Dispose();
		}

		/// <summary>
		/// Releases the native buffer exactly as Dispose does but never calls the owner, even when
		/// Owner is set.
		/// </summary>
		internal void DisposeWithoutNotify()
		{
			base.Dispose();
		}
	}

	/// <summary>
	/// Index buffer counterpart of ManagedVertexBuffer, reporting its disposal to the owner through
	/// OG instead of QG.
	/// </summary>
	internal class ManagedIndexBuffer : IndexBuffer
	{
		[NonSerialized]
		internal KB Owner;

		/// <summary>
		/// sixteenBit is passed through to SharpDX and picks 16-bit or 32-bit indices for the whole
		/// buffer.
		/// </summary>
		public ManagedIndexBuffer(KB owner, SharpDX.Direct3D9.Device device, int sizeInBytes, SharpDX.Direct3D9.Usage usage, Pool pool, bool sixteenBit) : base(device, sizeInBytes, usage, pool, sixteenBit)
		{
			this.Owner = owner;
		}

		public override void Dispose()
		{
			if (this.Owner != null)
			{
				// Same order as the vertex buffer: owner first, native release second.
				this.Owner.OG(this);
			}
			base.Dispose();
		}

		/// <summary>
		/// Skips the OG callback; the only difference from Dispose.
		/// </summary>
		internal void DisposeWithoutNotify()
		{
			base.Dispose();
		}
	}

	/// <summary>
	/// 12 bytes: X at 0, Y at 4, a packed int color at 8. Format is None, so no fixed-function
	/// format describes this layout; Elements is its only description.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 1, Size = (1 * 12))]
	[Description("2D fast, compact vertex structure.")]
	internal struct ColoredVertex2D
	{
		[Description("Vertex size in bytes.")]
		public const int SizeInBytes = 12;

		[FieldOffset(0)]
		[Description("X coord.")]
		public float X;

		[FieldOffset(4)]
		[Description("Y coord.")]
		public float Y;

		[FieldOffset(8)]
		[Description("Color of the vertex.")]
		public int Color;

		[Description("Constructor.")]
		public ColoredVertex2D(float x, float y, int color)
		{
			this.X = x;
			this.Y = y;
			this.Color = color;
		}

		[Description("Vertex format.")]
		public static SharpDX.Direct3D9.VertexFormat Format = SharpDX.Direct3D9.VertexFormat.None;

		/// <summary>
		/// Offsets 0 and 8 match the FieldOffset values, and Float2 plus Color spans 8 + 4 = 12
		/// bytes, equal to SizeInBytes.
		/// </summary>
		[Description("Vertex elements.")]
		public static VertexElement[] Elements = new VertexElement[] {
			new VertexElement(0, 0, SharpDX.Direct3D9.DeclarationType.Float2, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.PositionTransformed, 0),
			new VertexElement(0, 8, SharpDX.Direct3D9.DeclarationType.Color, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.Color, 0),
			VertexElement.VertexDeclarationEnd
		};
	}

	/// <summary>
	/// Two floats, 8 bytes, no color. Unlike ColoredVertex2D, its position is declared as Position,
	/// not PositionTransformed.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 1, Size = (1 * 8))]
	[Description("2D fast, compact vertex structure, without coloring")]
	internal struct Vertex2D
	{
		[Description("Vertex size in bytes.")]
		public const int SizeInBytes = 8;

		[FieldOffset(0)]
		[Description("X coord.")]
		public float X;

		[FieldOffset(4)]
		[Description("Y coord.")]
		public float Y;

		[Description("Constructor.")]
		public Vertex2D(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}

		[Description("Vertex format.")]
		public static SharpDX.Direct3D9.VertexFormat Format = SharpDX.Direct3D9.VertexFormat.None;

		[Description("Vertex elements.")]
		public static VertexElement[] Elements = new VertexElement[] {
			new VertexElement(0, 0, SharpDX.Direct3D9.DeclarationType.Float2, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.Position, 0),
			VertexElement.VertexDeclarationEnd
		};
	}

	/// <summary>
	/// 20 bytes: X, Y, Z and Rhw floats at 0, 4, 8 and 12, then the color at 16. Format and
	/// Elements describe the same layout, so it can be bound either way.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 1, Size = (1 * 20))]
	internal struct TransformedColoredVertex
	{
		[Description("Vertex size in bytes.")]
		public const int SizeInBytes = 20;

		[FieldOffset(0)]
		[Description("X coord.")]
		public float X;

		[Description("Y coord.")]
		[FieldOffset(4)]
		public float Y;

		[FieldOffset(8)]
		[Description("Z coord.")]
		public float Z;

		[FieldOffset(12)]
		[Description("RHW value.")]
		public float Rhw;

		[Description("Color.")]
		[FieldOffset(16)]
		public int Color;

		[Description("Constructor, set z value to 0.")]
		public TransformedColoredVertex(float x, float y, int color)
		{
			this.X = x;
			this.Y = y;
			this.Z = 0;
			// Every vertex built here gets Z 0 and Rhw 1, so new TransformedColoredVertex(10, 20,
			// c) yields (10, 20, 0, 1, c).
			this.Rhw = 1.0f;
			this.Color = color;
		}

		[Description("Vertex format.")]
		public static SharpDX.Direct3D9.VertexFormat Format = SharpDX.Direct3D9.VertexFormat.Diffuse | SharpDX.Direct3D9.VertexFormat.PositionRhw;

		/// <summary>
		/// A single Float4 at offset 0 covers X, Y, Z and Rhw together, and the color follows at
		/// byte 16.
		/// </summary>
		[Description("Vertex elements.")]
		public static VertexElement[] Elements = new VertexElement[] {
			new VertexElement(0, 0, SharpDX.Direct3D9.DeclarationType.Float4, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.PositionTransformed, 0),
			new VertexElement(0, 16, SharpDX.Direct3D9.DeclarationType.Color, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.Color, 0),
			VertexElement.VertexDeclarationEnd
		};
	}

	/// <summary>
	/// TransformedColoredVertex without the color: 16 bytes, with PositionRhw alone as its format.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 1, Size = (1 * 16))]
	internal struct TransformedVertex
	{
		[Description("Vertex size in bytes.")]
		public const int SizeInBytes = 16;

		[FieldOffset(0)]
		[Description("X coord.")]
		public float X;

		[Description("Y coord.")]
		[FieldOffset(4)]
		public float Y;

		[Description("Z coord.")]
		[FieldOffset(8)]
		public float Z;

		[Description("RHW value.")]
		[FieldOffset(12)]
		public float Rhw;

		[Description("Constructor, set z value to 0.")]
		public TransformedVertex(float x, float y)
		{
			this.X = x;
			this.Y = y;
			this.Z = 0;
			this.Rhw = 1.0f;
		}

		[Description("Vertex format.")]
		public static SharpDX.Direct3D9.VertexFormat Format = SharpDX.Direct3D9.VertexFormat.PositionRhw;

		[Description("Vertex elements.")]
		public static VertexElement[] Elements = new VertexElement[] {
			new VertexElement(0, 0, SharpDX.Direct3D9.DeclarationType.Float4, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.PositionTransformed, 0),
			VertexElement.VertexDeclarationEnd
		};
	}

	internal class IntPair
	{
		internal int First;

		internal int Second;
	}

	internal class MeshData3D
	{
		internal CC Source;
		internal RB[] Parts;
		internal OB[] Segments;
		internal SB[] Groups;
		/// <summary>
		/// Index arrays of both widths sit side by side, matching the two widths an index buffer
		/// can take.
		/// </summary>
		internal ushort[] Indices16;
		internal uint[] Indices32;
		internal LineStyle LineStyle;
		internal SharpDX.Vector3[] Points;
	}

	/// <summary>
	/// Holds line vertices in two layouts: TransformedVertices uses 20-byte vertices with Z and
	/// Rhw, Vertices uses 12-byte 2D ones.
	/// </summary>
	internal class LineData2D
	{
		internal BC Source;
		internal TransformedColoredVertex[] TransformedVertices;
		internal ColoredVertex2D[] Vertices;
		internal SharpDX.Vector2[] Points;
		internal LineStyle LineStyle;
		internal YB[] Items;
		internal SharpDX.Direct3D9.Texture Texture;
		internal ushort[] Indices16;
		internal uint[] Indices32;
	}

}
