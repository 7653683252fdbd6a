/*
 * Describes a flat rectangle placed in a 3D chart view by a center, a rotation in degrees and a
 * width and height, filled with a solid color or an image, and reacting to mouse hover. Public
 * values live in WPF dependency properties; their change callbacks copy each value into an
 * internal m_ field, make the new child node owned by this object, and mark the mesh dirty where
 * its shape depends on the change. RecalculateCircleChartPositions builds the local mesh of two
 * triangles, or two per tile, in the XZ plane. RecalculatePrimitiveLevels then maps the center
 * through the bound axes into a world matrix and transforms that mesh, and the hit test and
 * OnMouseInput read the transformed positions. The mesh must therefore be built before the levels
 * are transformed, and both must run before hit testing can report anything but false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Runtime.Serialization;
using System.ComponentModel;

using Arction.Wpf.Charting.Axes;
using SharpDX;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Views.View3D
{
	/// <summary>
	///	Rectangle in 3D.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Rectangle in 3D.")]
	public partial class Rectangle3D : MouseItemBase
	{
		#region dependency property definitions

		/// <summary>
		///	Current value for PropertyMemberName  :  PointDoubleXYZ
		/// </summary>
		public static readonly DependencyProperty CenterProperty = DependencyProperty.Register(
			"Center",
			typeof(PointDoubleXYZ),
			typeof(Rectangle3D),
			new PropertyMetadata(null, new PropertyChangedCallback(CenterChanged)));

		/// <summary>
		///	Current value for PropertyMemberName  :  PointDoubleXYZ
		/// </summary>
		public static readonly DependencyProperty RotationProperty = DependencyProperty.Register(
			"Rotation",
			typeof(PointDoubleXYZ),
			typeof(Rectangle3D),
			new PropertyMetadata(null, new PropertyChangedCallback(RotationChanged)));

		/// <summary>
		///	Current value for PropertyMemberName  :  RectangleFill
		/// </summary>
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
			"Fill",
			typeof(RectangleFill),
			typeof(Rectangle3D),
			new PropertyMetadata(null, new PropertyChangedCallback(FillChanged)));

		/// <summary>
		/// The size property
		/// </summary>
		public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
			"Size",
			typeof(SizeDoubleXY),
			typeof(Rectangle3D),
			new PropertyMetadata(null, new PropertyChangedCallback(SizeChanged)));

		/// <summary>
		///	Current value for PropertyMemberName  :  Axis3DBinding
		/// </summary>
		public static readonly DependencyProperty XAxisBindingProperty = DependencyProperty.Register(
			"XAxisBinding",
			typeof(Axis3DBinding),
			typeof(Rectangle3D),
			new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(XAxisBindingChanged)));

		/// <summary>
		///	Current value for PropertyMemberName  :  Axis3DBinding
		/// </summary>
		public static readonly DependencyProperty YAxisBindingProperty = DependencyProperty.Register(
			"YAxisBinding",
			typeof(Axis3DBinding),
			typeof(Rectangle3D),
			new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(YAxisBindingChanged)));

		/// <summary>
		///	Current value for PropertyMemberName  :  Axis3DBinding
		/// </summary>
		public static readonly DependencyProperty ZAxisBindingProperty = DependencyProperty.Register(
			"ZAxisBinding",
			typeof(Axis3DBinding),
			typeof(Rectangle3D),
			new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(ZAxisBindingChanged)));

		/// <summary>
		///	Current value for PropertyMemberName  :  System.bool
		/// </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
			"Visible",
			typeof(bool),
			typeof(Rectangle3D),
			new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));

		#endregion

		#region public properties

		/// <summary>
		///	Center of rectangle.
		/// </summary>
		[Description("Center of rectangle.")]
		public PointDoubleXYZ Center
		{
			get
			{
				return (PointDoubleXYZ)(GetValue(CenterProperty));
			}
			set
			{
				SetValue(CenterProperty, value);
			}
		}

		/// <summary>
		///	Rotation of rectangle.
		/// </summary>
		[Description("Rotation of rectangle.")]
		public PointDoubleXYZ Rotation
		{
			get
			{
				return (PointDoubleXYZ)(GetValue(RotationProperty));
			}
			set
			{
				SetValue(RotationProperty, value);
			}
		}

		/// <summary>
		///	Rectangle fill.
		/// </summary>
		[Description("Rectangle fill.")]
		public RectangleFill Fill
		{
			get
			{
				return (RectangleFill)(GetValue(FillProperty));
			}
			set
			{
				SetValue(FillProperty, value);
			}
		}

		/// <summary>
		///	Rectangle size.
		/// </summary>
		[Description("Rectangle size.")]
		public SizeDoubleXY Size
		{
			get
			{
				return (SizeDoubleXY)(GetValue(SizeProperty));
			}
			set
			{
				SetValue(SizeProperty, value);
			}
		}
		/// <summary>
		///	X axis binding.
		/// </summary>
		[Description("X axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding XAxisBinding
		{
			get
			{
				return (Axis3DBinding)(GetValue(XAxisBindingProperty));
			}
			set
			{
				SetValue(XAxisBindingProperty, value);
			}
		}

		/// <summary>
		///	Y axis binding.
		/// </summary>
		[Description("Y axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding YAxisBinding
		{
			get
			{
				return (Axis3DBinding)(GetValue(YAxisBindingProperty));
			}
			set
			{
				SetValue(YAxisBindingProperty, value);
			}
		}
		/// <summary>
		///	Z axis binding.
		/// </summary>
		[Description("Z axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding ZAxisBinding
		{
			get
			{
				return (Axis3DBinding)(GetValue(ZAxisBindingProperty));
			}
			set
			{
				SetValue(ZAxisBindingProperty, value);
			}
		}

		/// <summary>
		///	Visible.
		/// </summary>
		[Description("Visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return (bool)(GetValue(VisibleProperty));
			}
			set
			{
				SetValue(VisibleProperty, value);
			}
		}
		#endregion

		#region private and internal fields

		/// <summary>
		/// Copies of the dependency property values, so rendering and hit testing read plain
		/// fields. Each change callback compares the incoming value with these before acting.
		/// </summary>
		internal PointDoubleXYZ		m_center;
		internal PointDoubleXYZ		m_rotation;
		internal RectangleFill		m_rectangleFill;
		internal SizeDoubleXY		m_size;
		internal Axis3DBinding		m_xAxisBinding;
		internal Axis3DBinding		m_yAxisBinding;
		internal Axis3DBinding		m_zAxisBinding;
		/// <summary>
		/// Starts true to match the default of the Visible property.
		/// </summary>
		internal bool				m_bVisible = true;
		/// <summary>
		/// Local-to-view transform, rotation followed by translation, rebuilt by
		/// RecalculatePrimitiveLevels.
		/// </summary>
		[NonSerialized]
		internal Matrix				m_worldMatrix = Matrix.Identity;
		/// <summary>
		/// Axes resolved from the bindings against the owning View3D's primary or secondary axes.
		/// They stay null until SetSubNodeOwners, a binding change made while owned, or the mesh
		/// build resolves them.
		/// </summary>
		[NonSerialized]
		internal Axis3DBase			m_xAxis;
		[NonSerialized]
		internal Axis3DBase			m_yAxis;
		[NonSerialized]
		internal Axis3DBase			m_zAxis;
		/// <summary>
		/// True when the mesh must be rebuilt. Fill, size, owner and child size changes set it, and
		/// only the end of a completed RecalculateCircleChartPositions clears it.
		/// </summary>
		[NonSerialized]
		internal bool				m_bLevelsDirty = true;
		/// <summary>
		/// Local-space mesh holding either textured vertices (m_vertices) or colored vertices
		/// (m_vertices2). It is null when no render device was available at the last build.
		/// </summary>
		[NonSerialized]
		internal View3DRectangle	m_rectangle;
		/// <summary>
		/// Scratch result for Vector3.Transform, which returns a Vector4.
		/// </summary>
		[NonSerialized]
		private Vector4 m_v4;
		/// <summary>
		/// View-space positions of the textured vertices. TransformLevels resizes it when the tile
		/// layout yields more than six vertices.
		/// </summary>
		[NonSerialized]
		private SharpDX.Vector3[] m_processedLevelRectangles = new SharpDX.Vector3[6];
		/// <summary>
		/// View-space positions of the colored vertices. Six slots are enough because the colored
		/// mesh is always two triangles.
		/// </summary>
		[NonSerialized]
		private SharpDX.Vector3[] m_transformedPotentialRectangles = new SharpDX.Vector3[6];

		#endregion

		#region construction

		/// <summary>
		///	Constructor.
		/// </summary>
		public 
			Rectangle3D()
		{
			// Bindings default to the primary axes. The actual axis objects are looked up later,
			// once an owning View3D is known.
			m_xAxisBinding = Axis3DBinding.Primary;
			m_yAxisBinding = Axis3DBinding.Primary;
			m_zAxisBinding = Axis3DBinding.Primary;

			Construct();
		}

		/// <summary>
		///	Constructor.
		/// </summary>
		public 
			Rectangle3D(View3D owner) : base(owner)
		{
			m_xAxisBinding = Axis3DBinding.Primary;
			m_yAxisBinding = Axis3DBinding.Primary;
			m_zAxisBinding = Axis3DBinding.Primary;

			Construct();
		}

		/// <summary>
		///	Constructor.
		/// </summary>
		public 
			Rectangle3D(
				View3D owner, 
				Axis3DBinding xAxis, 
				Axis3DBinding yAxis, 
				Axis3DBinding zAxis) : 
			base(owner)
		{
			// The fields are assigned before SetCurrentValue, so the binding callbacks see equal
			// values and return early. The axis lookup is left to ValidateAxisBindings.
			m_xAxisBinding = xAxis;
			m_yAxisBinding = yAxis;
			m_zAxisBinding = zAxis;

			this.SetCurrentValue(XAxisBindingProperty,
				m_xAxisBinding);

			this.SetCurrentValue(YAxisBindingProperty,
				m_yAxisBinding);

			this.SetCurrentValue(ZAxisBindingProperty,
				m_zAxisBinding);

			Construct();
		}

		/// <summary>
		///	Relayered construct.
		/// </summary>
		protected virtual void
			Construct()
		{
			// Each Construct* assigns its field first and then pushes it into the property. The
			// resulting change callback finds the same reference and returns without recursing.
			ConstructCenter();
			ConstructRotation();
			ConstructFill();
			ConstructSize();
		}

		private void
			ConstructCenter()
		{
			m_center = new PointDoubleXYZ(this,
				0,
				0,
				0);

			this.SetCurrentValue(CenterProperty,
				m_center);
		}

		private void
			ConstructRotation()
		{
			m_rotation = new PointDoubleXYZ(this,
				0,
				0,
				0);

			this.SetCurrentValue(RotationProperty,
				m_rotation);
		}

		private void
			ConstructFill()
		{
			m_rectangleFill = new RectangleFill(this);

			this.SetCurrentValue(FillProperty, 
				m_rectangleFill);
		}

		private void
			ConstructSize()
		{
			// Default size is 10 by 10, which puts the corners at plus or minus 5 in local X and
			// Z.
			m_size = new SizeDoubleXY(this,
				10,
				10);

			this.SetCurrentValue(SizeProperty,
				m_size);

		}

		#endregion

		#region private and internal methods

		private void
			SetCenter(
				PointDoubleXYZ center)
		{
			// A null center is replaced by a new point at (0,0,0), so later code can read m_center
			// without a null check. A non-null center is given this object as owner.
			m_center = center;

			if(m_center != null)
			{
				m_center.SetSubNodeOwners(this);
			}
			else
			{
				ConstructCenter();
			}
		}

		private void
			SetRotation(
				PointDoubleXYZ rotation)
		{
			// Same rule as SetCenter: null is replaced by a zero rotation.
			m_rotation = rotation;

			if(m_rotation != null)
			{
				m_rotation.SetSubNodeOwners(this);
			}
			else
			{
				ConstructRotation();
			}
		}

		private void
			SetFill(
				RectangleFill rectangleFill)
		{
			m_rectangleFill = rectangleFill;

			if(m_rectangleFill != null)
			{
				m_rectangleFill.SetSubNodeOwners(this);
			}
			else
			{
				ConstructFill();
			}

			// Fill decides between textured and colored vertices, so the mesh is marked for
			// rebuild. Center and rotation only move the mesh, so they leave the flag alone.
			m_bLevelsDirty = true;
		}

		private void
			SetSize(
				SizeDoubleXY size)
		{
			m_size = size;

			if(m_size != null)
			{
				m_size.SetSubNodeOwners(this);
			}
			else
			{
				ConstructSize();
			}

			// Size sets the corner positions, so the mesh must be rebuilt.
			m_bLevelsDirty = true;
		}

		private void
			SetXAxisBinding(
				Axis3DBinding axisBinding)
		{
			m_xAxisBinding = axisBinding;

			// Without a View3D owner only the binding is stored; ValidateAxisBindings looks the
			// axis up later.
			View3D parentView = this.m_owner as View3D;

			if(parentView == null)
				return;

			// Any value other than Primary selects the secondary axis.
			if(m_xAxisBinding == Axis3DBinding.Primary)
			{
				m_xAxis = parentView.m_XAxisPrimary3D;
			}
			else
			{
				m_xAxis = parentView.m_XAxisSecondary3D;
			}
		}

		private void
			SetYAxisBinding(
				Axis3DBinding axisBinding)
		{
			m_yAxisBinding = axisBinding;

			View3D parentView = this.m_owner as View3D;

			if(parentView == null)
				return;

			if(m_yAxisBinding == Axis3DBinding.Primary)
			{
				m_yAxis = parentView.m_YAxisPrimary3D;
			}
			else
			{
				m_yAxis = parentView.m_YAxisSecondary3D;
			}
		}

		private void
			SetZAxisBinding(
				Axis3DBinding axisBinding)
		{
			m_zAxisBinding = axisBinding;

			View3D parentView = this.m_owner as View3D;

			if(parentView == null)
				return;

			if(m_zAxisBinding == Axis3DBinding.Primary)
			{
				m_zAxis = parentView.m_ZAxisPrimary3D;
			}
			else
			{
				m_zAxis = parentView.m_ZAxisSecondary3D;
			}
		}

		/// <summary>
		/// Rebuilds the local mesh from size and fill. It clears m_rectangle first, so without an
		/// owning View3D that has a render device there is no mesh, and TransformLevels and the hit
		/// test then do nothing.
		/// </summary>
		internal void 
			RecalculateCircleChartPositions()
		{
			View3D parentView = this.m_owner as View3D;

			m_rectangle = null;

			if(parentView == null || parentView.m_device == null ||
				parentView.m_device.m_rd == null)
			{
				return;
			}

			// Axes are resolved here if nothing resolved them earlier, because
			// RecalculatePrimitiveLevels dereferences all three.
			if(m_xAxis == null || m_yAxis == null || m_zAxis == null)
			{
				ValidateAxisBindings();
			}

			m_rectangle = new View3DRectangle();

			m_rectangle.m_vertexFormat = View3DVertexFormat.Colored;

			// The rectangle is centered on the local origin in the XZ plane, with width along X,
			// height along Z and Y = 0. With the default 10 by 10 size, halfW = halfH = 5.
			float halfH = (float)(m_size.m_dHeight / 2);
			float halfW = (float)(m_size.m_dWidth / 2);

			float left = -halfW;
			float top = halfH;
			float right = halfW;
			float bottom = -halfH;

			// Two triangles share the diagonal from (left, top) to (right, bottom): 0-1-2 is the
			// upper-right half and 3-4-5 the lower-left half. The texture coordinates and the hit
			// test rely on this six-vertex order.
			SharpDX.Vector3[] potentialRects = new SharpDX.Vector3[6];

			potentialRects[0] = 
				new SharpDX.Vector3(left,
					0,
					top);

			potentialRects[1] = 
				new SharpDX.Vector3(right,
					0,
					top);

			potentialRects[2] = 
				new SharpDX.Vector3(right,
					0,
					bottom);

			potentialRects[3] = 
				new SharpDX.Vector3(left,
					0,
					top);

			potentialRects[4] = 
				new SharpDX.Vector3(right,
					0,
					bottom);

			potentialRects[5] = 
				new SharpDX.Vector3(left,
					0,
					bottom);

			if(m_rectangleFill.m_bUseImage)
			{
				float xCoordLimit1 = 1f;
				float xCoordLimit2 = 1f;

				// When the renderer requires power-of-two textures, TextureUtils sets both texture
				// coordinate limits from the image width and height instead of leaving them at 1.
				if(m_device.m_rd.RequiresPowerOfTwoTextures())
				{
					int imageWidth = m_rectangleFill.m_image.Width;
					int imageHeight = m_rectangleFill.m_image.Height;

					TextureUtils.GetSmallestPowerOfTwoDimensionsBiggerThan(imageWidth, 
						imageHeight,
						out xCoordLimit1, 
						out xCoordLimit2);

					// Texture coordinates follow the same six-vertex order, from (0,0) at (left,
					// top) to (limit1, limit2) at (right, bottom).
					PointFloat[] imagePoints = new PointFloat[6];

					imagePoints[0] = new PointFloat(0f, 0);
					imagePoints[1] = new PointFloat(xCoordLimit1, 0);
					imagePoints[2] = new PointFloat(xCoordLimit1, xCoordLimit2);

					imagePoints[3] = new PointFloat(0f, 0);
					imagePoints[4] = new PointFloat(xCoordLimit1, xCoordLimit2);
					imagePoints[5] = new PointFloat(0f, xCoordLimit2);

					// In this branch tiling is done with geometry: every tile gets its own two
					// triangles carrying the full coordinate range.
					if(m_rectangleFill.m_enumLayout == FillLayout.Tile)
					{
						// For example, 3 by 2 tiles give 6 tiles and 36 vertices.
						int iTileCount = m_rectangleFill.m_iTileCountWidth * m_rectangleFill.m_iTileCountHeight;
						int vertexCount = iTileCount * 2 * 3;

						m_rectangle.m_vertices = new View3DVertexPositionColorTexture[vertexCount];

						int indexVert = 0;

						// With width 10 and 2 tile columns, tileWidth is 5, so column 0 spans X
						// from -5 to 0 and column 1 spans 0 to 5. Rows step downward from top
						// along Z in the same way.
						float tileWidth = (float)m_size.m_dWidth / m_rectangleFill.m_iTileCountWidth;
						float tileHeight = (float)m_size.m_dHeight / m_rectangleFill.m_iTileCountHeight;

						// Columns form the outer loop and rows the inner one, so vertices are
						// grouped six per tile, column by column. The hit test walks them in
						// blocks of six.
						for(int tileIndexWidth = 0; tileIndexWidth < m_rectangleFill.m_iTileCountWidth; tileIndexWidth++)
						{
							float currentLeft = left + (tileIndexWidth * tileWidth);
							float currentRight = currentLeft + tileWidth;

							for(int tileIndexHeight = 0; tileIndexHeight < m_rectangleFill.m_iTileCountHeight; tileIndexHeight++)
							{
								float currentTop = top - (tileIndexHeight * tileHeight);
								float currentBottom = currentTop - tileHeight;

								m_rectangle.m_vertices[indexVert].position.X = currentLeft;
								m_rectangle.m_vertices[indexVert].position.Y = 0;
								m_rectangle.m_vertices[indexVert].position.Z = currentTop;
								m_rectangle.m_vertices[indexVert].texCoord.X = imagePoints[0].X;
								m_rectangle.m_vertices[indexVert].texCoord.Y = imagePoints[0].Y;
								indexVert++;

								m_rectangle.m_vertices[indexVert].position.X = currentRight;
								m_rectangle.m_vertices[indexVert].position.Y = 0;
								m_rectangle.m_vertices[indexVert].position.Z = currentTop;
								m_rectangle.m_vertices[indexVert].texCoord.X = imagePoints[1].X;
								m_rectangle.m_vertices[indexVert].texCoord.Y = imagePoints[1].Y;
								indexVert++;

								m_rectangle.m_vertices[indexVert].position.X = currentRight;
								m_rectangle.m_vertices[indexVert].position.Y = 0;
								m_rectangle.m_vertices[indexVert].position.Z = currentBottom;
								m_rectangle.m_vertices[indexVert].texCoord.X = imagePoints[2].X;
								m_rectangle.m_vertices[indexVert].texCoord.Y = imagePoints[2].Y;
								indexVert++;

								m_rectangle.m_vertices[indexVert].position.X = currentLeft;
								m_rectangle.m_vertices[indexVert].position.Y = 0;
								m_rectangle.m_vertices[indexVert].position.Z = currentTop;
								m_rectangle.m_vertices[indexVert].texCoord.X = imagePoints[3].X;
								m_rectangle.m_vertices[indexVert].texCoord.Y = imagePoints[3].Y;
								indexVert++;

								m_rectangle.m_vertices[indexVert].position.X = currentRight;
								m_rectangle.m_vertices[indexVert].position.Y = 0;
								m_rectangle.m_vertices[indexVert].position.Z = currentBottom;
								m_rectangle.m_vertices[indexVert].texCoord.X = imagePoints[4].X;
								m_rectangle.m_vertices[indexVert].texCoord.Y = imagePoints[4].Y;
								indexVert++;

								m_rectangle.m_vertices[indexVert].position.X = currentLeft;
								m_rectangle.m_vertices[indexVert].position.Y = 0;
								m_rectangle.m_vertices[indexVert].position.Z = currentBottom;
								m_rectangle.m_vertices[indexVert].texCoord.X = imagePoints[5].X;
								m_rectangle.m_vertices[indexVert].texCoord.Y = imagePoints[5].Y;
								indexVert++;
							}
						}
					}
					else
					{
						// Any layout other than Tile draws one quad that stretches the coordinate
						// range over the whole rectangle.
						m_rectangle.m_vertices = new View3DVertexPositionColorTexture[6];

						for(int i = 0; i < 6; i ++)
						{
							m_rectangle.m_vertices[i].position.X = potentialRects[i].X;
							m_rectangle.m_vertices[i].position.Y = potentialRects[i].Y;
							m_rectangle.m_vertices[i].position.Z = potentialRects[i].Z;

							m_rectangle.m_vertices[i].texCoord.X = imagePoints[i].X;
							m_rectangle.m_vertices[i].texCoord.Y = imagePoints[i].Y;
						}
					}
				}
				else
				{
					// Without the power-of-two requirement, tiling is done through texture
					// coordinates instead. The far corner becomes (tile columns, tile rows), so 3
					// by 2 tiles give coordinates running to 3 and 2 over a single quad.
					if(m_rectangleFill.m_enumLayout == FillLayout.Tile)
					{
						xCoordLimit1 = m_rectangleFill.m_iTileCountWidth;
						xCoordLimit2 = m_rectangleFill.m_iTileCountHeight;
					}

					PointFloat[] imagePoints = new PointFloat[6];

					imagePoints[0] = new PointFloat(0f, 0);
					imagePoints[1] = new PointFloat(xCoordLimit1, 0);
					imagePoints[2] = new PointFloat(xCoordLimit1, xCoordLimit2);

					imagePoints[3] = new PointFloat(0f, 0);
					imagePoints[4] = new PointFloat(xCoordLimit1, xCoordLimit2);
					imagePoints[5] = new PointFloat(0f, xCoordLimit2);

					m_rectangle.m_vertices = new View3DVertexPositionColorTexture[6];

					for(int i = 0; i < 6; i ++)
					{
						m_rectangle.m_vertices[i].position.X = potentialRects[i].X;
						m_rectangle.m_vertices[i].position.Y = potentialRects[i].Y;
						m_rectangle.m_vertices[i].position.Z = potentialRects[i].Z;

						m_rectangle.m_vertices[i].texCoord.X = imagePoints[i].X;
						m_rectangle.m_vertices[i].texCoord.Y = imagePoints[i].Y;
					}
				}

				// Replaces the Colored format set at the start of the build.
				m_rectangle.m_vertexFormat = View3DVertexFormat.Textured;

				// Normals come from the vertex positions and must exist before the camera test
				// below reads the first vertex's normal.
				MathUtils.CalculateTexturedNormals(
					m_rectangle.m_vertices, true);

				// Flip the normals when the dot product of the normal and the vector from the camera
				// to the first vertex is below PI / 2.
				if(MathUtils.DotProduct(
					m_rectangle.m_vertices[0].normal,
					m_rectangle.m_vertices[0].position - parentView.m_camera.m_position) < Math.PI / 2)
				{
					MathUtils.FlipNormals(m_rectangle.m_vertices);
				}
			}
			else
			{
				m_rectangle.m_vertexFormat = View3DVertexFormat.Colored;

				// Solid fill puts one ARGB color on all six vertices. Only m_vertices2 is set, so
				// TransformLevels takes its second branch.
				int color = m_rectangleFill.m_color.ToArgb();

				m_rectangle.m_vertices2 = new View3DVertexPositionColor[6];

				for(int i = 0; i < 6; i ++)
				{
					m_rectangle.m_vertices2[i].position.X = potentialRects[i].X;
					m_rectangle.m_vertices2[i].position.Y = potentialRects[i].Y;
					m_rectangle.m_vertices2[i].position.Z = potentialRects[i].Z;

					m_rectangle.m_vertices2[i].color = color;
				}

				MathUtils.CalculateColoredNormals(
					m_rectangle.m_vertices2, true);

				// Flip the normals when the dot product of the normal and the vector from the camera
				// to the first vertex is below PI / 2.
				if(MathUtils.DotProduct(
					m_rectangle.m_vertices2[0].normal,
					m_rectangle.m_vertices2[0].position - parentView.m_camera.m_position) < Math.PI / 2)
				{
					MathUtils.FlipNormals(m_rectangle.m_vertices2);
				}
			}

			// Only a completed build clears the dirty flag; the early return above leaves it
			// unchanged.
			m_bLevelsDirty = false;

			return;
		}

		/// <summary>
		/// Places the mesh in the view. It needs all three axes resolved and a built mesh; without
		/// a mesh, TransformLevels returns without work.
		/// </summary>
		internal void
			RecalculatePrimitiveLevels(View3D view)
		{
			// Rotation is given in degrees. The Y angle becomes yaw, X becomes pitch and Z becomes
			// roll, so m_dY = 90 gives a yaw of PI/2.
			Matrix rotationMatrix2 = Matrix.RotationYawPitchRoll(
				(float)(Math.PI * m_rotation.m_dY / 180),
				(float)(Math.PI * m_rotation.m_dX / 180),
				(float)(Math.PI * m_rotation.m_dZ / 180));


			// The center is given in axis values. Each axis maps its value to view coordinates
			// using the matching dimension of the view.
			float newX = m_xAxis.TransformValueToView(m_center.m_dX, view.m_dimensions.m_fX);
			float newY = m_yAxis.TransformValueToView(m_center.m_dY,view.m_dimensions.m_fY);
			float newZ = m_zAxis.TransformValueToView(m_center.m_dZ, view.m_dimensions.m_fZ);

			Matrix transMatrix = Matrix.Translation(newX, newY, newZ);
			Matrix s = Matrix.Scaling(1);

			// SharpDX uses row vectors, so rotation times translation turns the rectangle about
			// its own center and then moves it. The unit scaling leaves the result unchanged.
			m_worldMatrix = Matrix.Multiply(rotationMatrix2, transMatrix);
			m_worldMatrix = Matrix.Multiply(s, m_worldMatrix);

			TransformLevels();
		}

		private void
			ValidateAxisBindings()
		{
			if(this.m_owner == null)
			{
				return;
			}

			View3D parentView = this.m_owner as View3D;

			if(m_xAxisBinding == Axis3DBinding.Primary)
			{
				m_xAxis = parentView.m_XAxisPrimary3D;
			}
			else
			{
				m_xAxis = parentView.m_XAxisSecondary3D;
			}

			if(m_yAxisBinding == Axis3DBinding.Primary)
			{
				m_yAxis = parentView.m_YAxisPrimary3D;
			}
			else
			{
				m_yAxis = parentView.m_YAxisSecondary3D;
			}

			if(m_zAxisBinding == Axis3DBinding.Primary)
			{
				m_zAxis = parentView.m_ZAxisPrimary3D;
			}
			else
			{
				m_zAxis = parentView.m_ZAxisSecondary3D;
			}
		}

		[OnDeserialized()]
		protected void
			OnDeserialized(StreamingContext context)
		{
			// These arrays are NonSerialized, so they are recreated here at the colored-mesh size.
			// TransformLevels enlarges the textured one when needed.
			m_processedLevelRectangles = new SharpDX.Vector3[6];
			m_transformedPotentialRectangles = new SharpDX.Vector3[6];
		}

		internal void
			TransformLevels()
		{
			// Does nothing until a mesh exists.
			if(m_rectangle == null)
			{
				return;
			}

			// Textured vertices are checked first. Each build sets only one of the two vertex
			// arrays.
			if(m_rectangle.m_vertices != null)
			{
				View3DVertexPositionColorTexture[] potentialRects = m_rectangle.m_vertices;

				if(m_processedLevelRectangles.Length != potentialRects.Length)
				{
					m_processedLevelRectangles = new SharpDX.Vector3[potentialRects.Length];
				}

				for(int i = 0, count = potentialRects.Length; i < count; i ++) 
				{
					// The world matrix is affine, so the W of the Vector4 result is 1 and X, Y and
					// Z are copied directly.
					m_v4 = Vector3.Transform(
						potentialRects[i].position,
						m_worldMatrix);

					m_processedLevelRectangles[i].X = m_v4.X;
					m_processedLevelRectangles[i].Y = m_v4.Y;
					m_processedLevelRectangles[i].Z = m_v4.Z;
				}
			}
			else if(m_rectangle.m_vertices2 != null)
			{
				View3DVertexPositionColor[] potentialRects = m_rectangle.m_vertices2;

				// The colored mesh always has six vertices, which matches the six slots of the
				// target array.
				for(int i = 0, count = potentialRects.Length; i < count; i++) 
				{
					m_v4 = Vector3.Transform(
						potentialRects[i].position,
						m_worldMatrix);

					m_transformedPotentialRectangles[i].X = m_v4.X;
					m_transformedPotentialRectangles[i].Y = m_v4.Y;
					m_transformedPotentialRectangles[i].Z = m_v4.Z;
				}
			}
		}

		/// <summary>
		///	Handle child property changed notification.
		/// </summary>
		public override void
			ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// A change in the size child moves the corners, so the mesh is marked for rebuild.
			// Every child change is also forwarded to the owner when that owner is a ChartNode.
			if(source == m_size)
			{
				m_bLevelsDirty = true;
			}

			ChartNode ownerNode = this.m_owner as ChartNode;
			if(ownerNode != null)
			{
				ownerNode.ChildPropertyChanged(relayer, source, flags, param);
			}
		}

		/// <summary>
		///	Set owner node for sub nodes.
		/// </summary>
		public override bool 
			SetSubNodeOwners(IChartNode ownerNode)
		{
			// A change reported by the base marks the mesh for rebuild.
			bool status = base.SetSubNodeOwners(ownerNode);

			if(status)
			{
				m_bLevelsDirty = true;
			}

			// The result is true when the base or any of the four child nodes reports a change.
			// The axes are then re-resolved against the current owner.
			status |= m_center.SetSubNodeOwners(this);
			status |= m_rotation.SetSubNodeOwners(this);
			status |= m_rectangleFill.SetSubNodeOwners(this);
			status |= m_size.SetSubNodeOwners(this);

			ValidateAxisBindings();

			return status;
		}

		/// <summary>
		///	Hit testing for rectangle points in 3D.
		/// </summary>
		internal Boolean 
			OnMouseHitTestRectanglePoints(int cx, int cy, Ray ray, out float IntersectionDistance)
		{
			// On a miss the distance stays at float.MaxValue, so a miss never appears nearer than
			// a real hit.
			IntersectionDistance = float.MaxValue;

			if(m_rectangle == null)
			{
				return false;
			}

			if(!this.m_bMouseInteraction) 
			{
				return false;
			}

			float intersectionDist = 0f;

			if(m_rectangle.m_vertices != null)
			{
				// Steps through blocks of six vertices; count = Length - 5 keeps i + 5 in range.
				// Six vertices give count 1 and one pass at i = 0, while 24 vertices (4 tiles)
				// give passes at 0, 6, 12 and 18.
				for(int i = 0, count = m_processedLevelRectangles.Length - 5; i < count; i += 6) 
				{
					// Triangle 1.
					if(MathUtils.RayIntersectsTriangle(ref ray, 
						ref this.m_processedLevelRectangles[i],
						ref this.m_processedLevelRectangles[i + 1],
						ref this.m_processedLevelRectangles[i + 2],
						out intersectionDist) == true)
					{
						// Returns on the first triangle hit in array order, which is not
						// necessarily the nearest tile.
						IntersectionDistance = intersectionDist;

						return true;
					}

					// Triangle 2.
					if(MathUtils.RayIntersectsTriangle(ref ray, 
						ref this.m_processedLevelRectangles[i + 3],
						ref this.m_processedLevelRectangles[i + 4],
						ref this.m_processedLevelRectangles[i + 5],
						out intersectionDist) == true)
					{
						IntersectionDistance = intersectionDist;

						return true;
					}
				}
			}
			else if(m_rectangle.m_vertices2 != null)
			{
				// Triangle 1.
				if(MathUtils.RayIntersectsTriangle(ref ray, 
					ref this.m_transformedPotentialRectangles[0],
					ref this.m_transformedPotentialRectangles[1],
					ref this.m_transformedPotentialRectangles[2],
					out intersectionDist) == true)
				{
					IntersectionDistance = intersectionDist;

					return true;
				}

				// Triangle 2.
				if(MathUtils.RayIntersectsTriangle(ref ray, 
					ref this.m_transformedPotentialRectangles[3],
					ref this.m_transformedPotentialRectangles[4],
					ref this.m_transformedPotentialRectangles[5],
					out intersectionDist) == true)
				{
					IntersectionDistance = intersectionDist;

					return true;
				}
			}

			return false;
		}

		internal
			virtual bool OnMouseInput(MouseEventArgs e,
			MouseEventType type,
			Ray ray,
			MouseHitTestType hitTestType)
		{
			// With interaction off, the state is reset to Idle and no change is reported.
			if(this.m_bMouseInteraction == false) 
			{
				m_mouseState = ObjectMouseState.Idle;
				return false;
			}
			else
			{
				if(this.m_owner == null || this.m_device == null || 
					this.m_device.m_rd == null)
				{
					return false;
				}

				m_mouseEventArguments = e;
				m_mouseEventType = type;

				int mx = this.m_device.MouseX;
				int my = this.m_device.MouseY;

				m_bMouseStateChanged = false;

				// On left button down, the last position is set to the current one, so a drag
				// starts with zero movement. Otherwise the last position is the one from the
				// previous event.
				if(type == MouseEventType.LeftMouseDown) 
				{
					m_iLastMouseX = mx;
					m_iLastMouseY = my;
				} 
				else 
				{
					m_iLastMouseX = m_iMouseX;
					m_iLastMouseY = m_iMouseY;
				}

				m_iMouseX = mx;
				m_iMouseY = my;

				m_previousMouseState = m_mouseState;

				// MouseDown and MouseUp hit-test types set the hover state directly. Only
				// MouseMove tests the ray against the transformed triangles.
				if(hitTestType == MouseHitTestType.MouseDown) 
				{
					m_bMouseOver = true;
				}

				if(hitTestType == MouseHitTestType.MouseUp) 
				{
					m_bMouseOver = false;
				}

				if(hitTestType == MouseHitTestType.MouseMove) 
				{
					float distance = 0;
					m_bMouseOver = OnMouseHitTestRectanglePoints(m_iMouseX, m_iMouseY, ray, out distance);
				}

				// Handle mouse reactions.
				if(m_bMouseOver == true) 
				{
					HandleMouseOver();
				}
				else
				{
					HandleMouseNotOver();
				}

				// RePaint when state changes.
				m_bMouseStateChanged |= m_previousMouseState != m_mouseState;

				// Returns true only when HandleMouseOver or HandleMouseNotOver changed the mouse
				// state.
				return m_previousMouseState != m_mouseState;
			}
		}

		/// <summary>
		/// Gets the string that represents this object.
		/// </summary>
		/// <returns>A string that represents this object.</returns>
		public override string ToString()
		{ 
			return "";
		}

		#endregion

		#region dependency property utilities

		internal static void CenterChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			Rectangle3D pObj = (Rectangle3D)d;
			// The reference comparison with the field stops the second callback that a Construct*
			// call triggers when null is replaced by a default object.
			PointDoubleXYZ newPropertyValue = (PointDoubleXYZ)e.NewValue;

			// Trying to set same value ?
			if(pObj.m_center == newPropertyValue)
			{
				return;
			}

			// Passing null installs a new default center at (0,0,0).
			pObj.SetCenter(newPropertyValue);

			pObj.OnPropertyChangedLight(0);
		}

		internal static void RotationChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			Rectangle3D pObj = (Rectangle3D)d;
			PointDoubleXYZ newPropertyValue = (PointDoubleXYZ)e.NewValue;

			// Trying to set same value ?
			if(pObj.m_rotation == newPropertyValue)
			{
				return;
			}

			pObj.SetRotation(newPropertyValue);

			pObj.OnPropertyChangedLight(0);
		}

		internal static void FillChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			Rectangle3D pObj = (Rectangle3D)d;
			// A null fill becomes a new default RectangleFill, and the mesh is marked dirty either
			// way.
			RectangleFill newPropertyValue = (RectangleFill)e.NewValue;

			// Trying to set same value ?
			if(pObj.m_rectangleFill == newPropertyValue)
			{
				return;
			}

			pObj.SetFill(newPropertyValue);

			pObj.OnPropertyChangedLight(0);
		}

		internal static void SizeChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			Rectangle3D pObj = (Rectangle3D)d;
			// A null size becomes a new 10 by 10 size, and the mesh is marked dirty either way.
			SizeDoubleXY newPropertyValue = (SizeDoubleXY)e.NewValue;

			// Trying to set same value ?
			if(pObj.m_size == newPropertyValue)
			{
				return;
			}

			pObj.SetSize(newPropertyValue);

			pObj.OnPropertyChangedLight(0);
		}

		internal static void XAxisBindingChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			Rectangle3D pObj = (Rectangle3D)d;
			// The axis is resolved at once if the owner is a View3D. The mesh is not marked dirty,
			// because the axes only affect the center mapping in RecalculatePrimitiveLevels.
			Axis3DBinding newPropertyValue = (Axis3DBinding)e.NewValue;

			// Trying to set same value ?
			if(pObj.m_xAxisBinding == newPropertyValue)
			{
				return;
			}

			pObj.SetXAxisBinding(newPropertyValue);

			pObj.OnPropertyChangedLight(0x20 | 0x40);
		}

		internal static void YAxisBindingChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			Rectangle3D pObj = (Rectangle3D)d;
			Axis3DBinding newPropertyValue = (Axis3DBinding)e.NewValue;

			// Trying to set same value ?
			if(pObj.m_yAxisBinding == newPropertyValue)
			{
				return;
			}

			pObj.SetYAxisBinding(newPropertyValue);

			// Sends one more flag bit than the X and Z binding callbacks.
			pObj.OnPropertyChangedLight(0x1000 | 0x40 | 0x20);
		}

		internal static void ZAxisBindingChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			Rectangle3D pObj = (Rectangle3D)d;
			Axis3DBinding newPropertyValue = (Axis3DBinding)e.NewValue;

			// Trying to set same value ?
			if(pObj.m_zAxisBinding == newPropertyValue)
			{
				return;
			}

			pObj.SetZAxisBinding(newPropertyValue);

			pObj.OnPropertyChangedLight(0x20 | 0x40);
		}

		internal static void VisibleChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			Rectangle3D pObj = (Rectangle3D)d;
			bool newPropertyValue = (bool)e.NewValue;

			// Trying to set same value ?
			if(pObj.m_bVisible == newPropertyValue)
			{
				return;
			}

			// Visible only updates the field; the mesh and the dirty flag are left unchanged.
			pObj.m_bVisible = newPropertyValue;

			pObj.OnPropertyChangedLight(0);
		}

		protected override Freezable
			CreateInstanceCore()
		{
			// Freezable copies start from the parameterless constructor, which has no owner.
			return new Rectangle3D();
		}
		#endregion

	}
}
