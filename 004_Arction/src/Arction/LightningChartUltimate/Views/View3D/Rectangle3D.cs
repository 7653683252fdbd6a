/*
 * Describes a flat rectangle placed in a 3D view by a center in axis values, a rotation in degrees
 * and a width and height, together with a RectangleFill that paints it with one color or an image.
 * SetupGraphicsObject builds the rectangle's triangles in local space, lying in the XZ plane at Y
 * = 0, as either colored or textured vertices. BuildTransformedVertexArrays then makes the world
 * matrix from the rotation and the axis-mapped center and copies the transformed vertices that
 * CheckMouseHit tests against a pick ray. Any change to the size or to the fill raises
 * m_bLoadObject to ask for a rebuild; RectangleFill passes its own flag up to its owner, and only
 * SetupGraphicsObject clears it. Every property setter reports the change up the node hierarchy
 * through ChildPropertyChanged.
 */
using System;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Converters;
using System.ComponentModel;
using System.Security;
using System.Windows.Forms;
using Arction.LightningChartUltimate.TypeConverters;

// Direct3D
using Direct3D = Arction.Direct3D9;
using SharpDX;

namespace Arction.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Rectangle in 3D.
	/// </summary>
	[Description("Rectangle in 3D.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	public class Rectangle3D : MouseItemBase
	{
		#region Variables

		/// <summary>
		/// The center is given in axis value units and becomes a chart-space position only in
		/// BuildTransformedVertexArrays. The rotation holds degrees around X, Y and Z.
		/// </summary>
		internal PointDoubleXYZ m_center;
		internal PointDoubleXYZ m_rotation;
		internal RectangleFill m_rectangleFill;
		/// <summary>
		/// Width spans the local X direction and height spans the local Z direction.
		/// SetupGraphicsObject bakes both into the vertex positions.
		/// </summary>
		internal SizeDoubleXY m_size;
		/// <summary>
		/// The bindings are serialized, but the axis references below are not. After loading or
		/// re-parenting, SetupAxes resolves those references again from the bindings.
		/// </summary>
		internal Axis3DBinding m_xAxisBinding;
		internal Axis3DBinding m_yAxisBinding;
		internal Axis3DBinding m_zAxisBinding;

		/// <summary>
		/// Filled from the owning View3D as its primary or secondary axis, following the matching
		/// binding.
		/// </summary>
		[NonSerialized]
		internal Axis3DBase m_xAxis;
		[NonSerialized]
		internal Axis3DBase m_yAxis;
		[NonSerialized]
		internal Axis3DBase m_zAxis;

		/// <summary>
		/// Stays null until an owning View3D with a chart and a renderer exists. While it is null,
		/// UpdateTransformedVertices and CheckMouseHit return at once.
		/// </summary>
		[NonSerialized]
		internal LightningChartUltimate.Graphics.Rectangle3DGraphics m_graphics;

		/// <summary>
		/// True means the local geometry is stale. It starts true, so the first call to
		/// SetupGraphicsObject builds the vertices.
		/// </summary>
		internal bool m_bVisible = true;
		[NonSerialized]
		internal Matrix m_matrixInitial = Matrix.Identity;
		[NonSerialized]
		internal bool m_bLoadObject = true;


		// Fields updated when transform matrix applied
		[NonSerialized]
		private Vector3[] m_arrTransformedVertices = new Vector3[6]; // Vertices used in mouse hit testing, are transformed with user defined rotation, for example
		/// <summary>
		/// Used by the colored path. Colored geometry is always one rectangle, so this array keeps
		/// its six elements.
		/// </summary>
		[NonSerialized]
		private Vector3[] m_arrTransformedVerticesColorMaterial = new Vector3[6];

		// Temporary variables
		[NonSerialized]
		private SharpDX.Vector4 vector4Temp;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		public Rectangle3D()
		{
			// All three axes default to primary. The axis objects themselves are looked up later,
			// when an owner is assigned.
			m_xAxisBinding = Axis3DBinding.Primary;
			m_yAxisBinding = Axis3DBinding.Primary;
			m_zAxisBinding = Axis3DBinding.Primary;

			this.Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public Rectangle3D(View3D owner)
			: base(owner)
		{
			m_xAxisBinding = Axis3DBinding.Primary;
			m_yAxisBinding = Axis3DBinding.Primary;
			m_zAxisBinding = Axis3DBinding.Primary;

			this.Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public Rectangle3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
			: base(owner)
		{
			m_xAxisBinding = xAxis;
			m_yAxisBinding = yAxis;
			m_zAxisBinding = zAxis;

			this.Construct();
		}

		/// <summary>
		/// Construct.
		/// </summary>
		protected virtual void Construct()
		{
			// Creates each sub-object with this rectangle as owner, so all four references are
			// non-null right after construction. The method is virtual and is called from the
			// constructors.
			this.CreateCenterObject();
			this.CreateRotationObject();
			this.CreateFill();
			this.CreateSize();
		}


		private void CreateCenterObject()
		{
			m_center = new PointDoubleXYZ(this, 0, 0, 0);
		}

		private void CreateRotationObject()
		{
			m_rotation = new PointDoubleXYZ(this, 0, 0, 0);
		}

		private void CreateFill()
		{
			m_rectangleFill = new RectangleFill(this);
		}

		private void CreateSize()
		{
			// The default size is 10 by 10, giving a square from -5 to 5 along local X and local
			// Z.
			m_size = new SizeDoubleXY(this, 10, 10);
		}


		/// <summary>
		/// A null value is replaced by a fresh center at the origin, so m_center never stays null.
		/// A non-null value is re-parented to this rectangle.
		/// </summary>
		private void SetCenterObject(PointDoubleXYZ value)
		{
			m_center = value;

			if (m_center != null)
				m_center.SetSubNodeOwners(this);
			else
				this.CreateCenterObject();
		}

		private void SetRotation(PointDoubleXYZ value)
		{
			m_rotation = value;

			if (m_rotation != null)
				m_rotation.SetSubNodeOwners(this);
			else
				this.CreateRotationObject();
		}

		private void SetFill(RectangleFill value)
		{
			m_rectangleFill = value;

			if (m_rectangleFill != null)
				m_rectangleFill.SetSubNodeOwners(this);
			else
				this.CreateFill();
		}

		/// <summary>
		/// Unlike center and rotation, the size is baked into the vertex positions. Replacing it
		/// therefore also marks the geometry stale.
		/// </summary>
		private void SetSize(SizeDoubleXY value)
		{
			m_size = value;

			if (m_size != null)
			{
				m_size.SetSubNodeOwners(this);
			}
			else
				this.CreateSize();

			this.m_bLoadObject = true;
		}


		/// <summary>
		/// When the owner is a View3D, the axis object is picked at once. Otherwise only the
		/// binding is stored.
		/// </summary>
		private void SetXAxisBinding(Axis3DBinding value)
		{
			m_xAxisBinding = value;

			// This assumes the owner is a View3D; without one the axis is looked up later when
			// the owner is set.
			View3D view3D = m_owner as View3D;

			if (view3D == null)
				return;

			if (m_xAxisBinding == Axis3DBinding.Primary)
				m_xAxis = view3D.m_XAxisPrimary3D;
			else
				m_xAxis = view3D.m_XAxisSecondary3D;
		}

		private void SetYAxisBinding(Axis3DBinding value)
		{
			m_yAxisBinding = value;

			View3D view3D = m_owner as View3D;

			if (view3D == null)
				return;

			if (m_yAxisBinding == Axis3DBinding.Primary)
				m_yAxis = view3D.m_YAxisPrimary3D;
			else
				m_yAxis = view3D.m_YAxisSecondary3D;
		}

		private void SetZAxisBinding(Axis3DBinding value)
		{
			m_zAxisBinding = value;

			View3D view3D = m_owner as View3D;

			if (view3D == null)
				return;

			if (m_zAxisBinding == Axis3DBinding.Primary)
				m_zAxis = view3D.m_ZAxisPrimary3D;
			else
				m_zAxis = view3D.m_ZAxisSecondary3D;
		}


		/// <summary>
		/// Rebuilds the local-space vertices from the size and the fill. m_graphics is cleared
		/// first, so when there is no View3D owner, chart or renderer, the rectangle is left with
		/// no geometry. Textured vertices are built when UseImage is set; colored vertices are
		/// built otherwise.
		/// </summary>
		internal void SetupGraphicsObject()
		{
			View3D view3D = m_owner as View3D;

			m_graphics = null;

			if (view3D == null)
				return;

			if (view3D.m_chart == null)
				return;

			if (view3D.m_chart.m_rd == null)
				return;

			// Get axes in case those were not setup. This is the program flow, but double check just in case.
			if (m_xAxis == null || m_yAxis == null || m_zAxis == null)
				this.SetupAxes();

			m_graphics = new Graphics.Rectangle3DGraphics();
			m_graphics.m_style = Direct3D.CustomVertexFormat.PositionColored;

			// Create
			float fHalfSizeHeight = (float)(m_size.m_dHeight / 2.0);
			float fHalfSizeWidth = (float)(m_size.m_dWidth / 2.0);

			float fLeftX = -fHalfSizeWidth;
			float fTopZ = fHalfSizeHeight;
			float fRightX = fHalfSizeWidth;
			float fBottomZ = -fHalfSizeHeight;

			// The two triangles are (top-left, top-right, bottom-right) and (top-left,
			// bottom-right, bottom-left), sharing the diagonal from top-left to bottom-right. The
			// UV arrays below follow the same vertex order.
			SharpDX.Vector3[] baseVertices = new SharpDX.Vector3[6]
            {
                new SharpDX.Vector3(fLeftX, 0, fTopZ),
                new SharpDX.Vector3(fRightX, 0, fTopZ),
                new SharpDX.Vector3(fRightX, 0, fBottomZ),
                new SharpDX.Vector3(fLeftX, 0, fTopZ),
                new SharpDX.Vector3(fRightX, 0, fBottomZ),
                new SharpDX.Vector3(fLeftX, 0, fBottomZ)
            };

			if (m_rectangleFill.m_bUseImage)
			{
				float fU = 1;
				float fV = 1;
				// The renderer reports tiling support. fU and fV are then taken from
				// GetTileTextureCoordinates for the image's pixel size and replace the default of
				// 1.
				if (this.m_chart.m_rd.IsTiling)
				{
					// This reads the image's size, so an image must be set whenever UseImage is
					// true.
					int iWidth = this.m_rectangleFill.m_image.Width;
					int iHeight = this.m_rectangleFill.m_image.Height;
					Graphics.TextureTools.GetTileTextureCoordinates(iWidth, iHeight, out fU, out fV);

					PointFloat[] arrBaseUV = new PointFloat[6]
					{
						new PointFloat(0, 0),
						new PointFloat(fU, 0),
						new PointFloat(fU, fV),
						new PointFloat(0, 0),
						new PointFloat(fU, fV),
						new PointFloat(0, fV)
					};

					// With tiling support, Tile layout builds a grid of TileCountWidth by
					// TileCountHeight separate quads. Each quad gets the full UV range, so the
					// image repeats once per tile. For example, 10 by 10 tiles give 100 quads and
					// 600 vertices.
					if (this.m_rectangleFill.m_enumLayout == FillLayout.Tile)
					{
						// Tile to have individual 3D vertices
						int iRectangleCount = this.m_rectangleFill.m_iTileCountWidth * this.m_rectangleFill.m_iTileCountHeight;
						int iVertexCount = iRectangleCount * 2 * 3; // 3 for triangle, two triangles per rectangle
						m_graphics.m_arrTexturedVertices = new Graphics.VertexPositionNormalTextured[iVertexCount];

						int iListIndex = 0;

						// Example: a 10 by 4 rectangle with 2 by 2 tiles has tiles 5 wide and 2
						// high. At iX = 1 the tile spans X from 0 to 5; at iZ = 1 it spans Z from
						// 0 to -2.
						float fBaseTileWidth = (float)m_size.m_dWidth / (float)m_rectangleFill.m_iTileCountWidth;
						float fBaseTileHeight = (float)m_size.m_dHeight / (float)m_rectangleFill.m_iTileCountHeight;

						// Columns form the outer loop and rows the inner loop. Each tile writes
						// six vertices in the same triangle order as baseVertices. CheckMouseHit
						// relies on this grouping of six.
						for (int iX = 0; iX < m_rectangleFill.m_iTileCountWidth; iX++)
						{
							float fTileLeft = fLeftX + iX * fBaseTileWidth;
							float fTileRight = fTileLeft + fBaseTileWidth;

							for (int iZ = 0; iZ < m_rectangleFill.m_iTileCountHeight; iZ++)
							{
								float fTileTop = fTopZ - iZ * fBaseTileHeight;
								float fTileBottom = fTileTop - fBaseTileHeight;

								// Triangle 1
								m_graphics.m_arrTexturedVertices[iListIndex].Position.X = fTileLeft;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Y = 0;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Z = fTileTop;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.X = arrBaseUV[0].X;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.Y = arrBaseUV[0].Y;
								iListIndex++;

								m_graphics.m_arrTexturedVertices[iListIndex].Position.X = fTileRight;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Y = 0;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Z = fTileTop;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.X = arrBaseUV[1].X;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.Y = arrBaseUV[1].Y;
								iListIndex++;

								m_graphics.m_arrTexturedVertices[iListIndex].Position.X = fTileRight;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Y = 0;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Z = fTileBottom;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.X = arrBaseUV[2].X;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.Y = arrBaseUV[2].Y;
								iListIndex++;

								// Triangle 2
								m_graphics.m_arrTexturedVertices[iListIndex].Position.X = fTileLeft;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Y = 0;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Z = fTileTop;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.X = arrBaseUV[3].X;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.Y = arrBaseUV[3].Y;
								iListIndex++;

								m_graphics.m_arrTexturedVertices[iListIndex].Position.X = fTileRight;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Y = 0;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Z = fTileBottom;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.X = arrBaseUV[4].X;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.Y = arrBaseUV[4].Y;
								iListIndex++;

								m_graphics.m_arrTexturedVertices[iListIndex].Position.X = fTileLeft;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Y = 0;
								m_graphics.m_arrTexturedVertices[iListIndex].Position.Z = fTileBottom;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.X = arrBaseUV[5].X;
								m_graphics.m_arrTexturedVertices[iListIndex].TexCoord.Y = arrBaseUV[5].Y;
								iListIndex++;
							}
						}
					}
					else
					{
						// One rectangle
						m_graphics.m_arrTexturedVertices = new Graphics.VertexPositionNormalTextured[6];
						for (int iIndex = 0; iIndex < 6; iIndex++)
						{
							m_graphics.m_arrTexturedVertices[iIndex].Position.X = baseVertices[iIndex].X;
							m_graphics.m_arrTexturedVertices[iIndex].Position.Y = baseVertices[iIndex].Y;
							m_graphics.m_arrTexturedVertices[iIndex].Position.Z = baseVertices[iIndex].Z;
							m_graphics.m_arrTexturedVertices[iIndex].TexCoord.X = arrBaseUV[iIndex].X;
							m_graphics.m_arrTexturedVertices[iIndex].TexCoord.Y = arrBaseUV[iIndex].Y;
						}
					}
				}
				else
				{
					// Cannot use tiling with this machine, create one rectangle.
					if (this.m_rectangleFill.m_enumLayout == FillLayout.Tile)
					{
						fU = this.m_rectangleFill.m_iTileCountWidth;
						fV = this.m_rectangleFill.m_iTileCountHeight;
					}

					PointFloat[] arrBaseUV = new PointFloat[6]
					{
						new PointFloat(0, 0),
						new PointFloat(fU, 0),
						new PointFloat(fU, fV),
						new PointFloat(0, 0),
						new PointFloat(fU, fV),
						new PointFloat(0, fV)
					};

					// One rectangle
					m_graphics.m_arrTexturedVertices = new Graphics.VertexPositionNormalTextured[6];
					for (int iIndex = 0; iIndex < 6; iIndex++)
					{
						m_graphics.m_arrTexturedVertices[iIndex].Position.X = baseVertices[iIndex].X;
						m_graphics.m_arrTexturedVertices[iIndex].Position.Y = baseVertices[iIndex].Y;
						m_graphics.m_arrTexturedVertices[iIndex].Position.Z = baseVertices[iIndex].Z;
						m_graphics.m_arrTexturedVertices[iIndex].TexCoord.X = arrBaseUV[iIndex].X;
						m_graphics.m_arrTexturedVertices[iIndex].TexCoord.Y = arrBaseUV[iIndex].Y;
					}
				}

				// Normals are calculated after the vertices are filled, because the facing test
				// below reads the first vertex's normal.
				m_graphics.m_style = Direct3D.CustomVertexFormat.PositionTextured;
				Graphics.GeometryTools.CalculateNormals(m_graphics.m_arrTexturedVertices, true);

				// Turn the triangles to face the camera
				if (Graphics.GeometryTools.AngleBetween(m_graphics.m_arrTexturedVertices[0].Normal, m_graphics.m_arrTexturedVertices[0].Position - view3D.m_camera.m_position) < Math.PI / 2.0)
					Graphics.GeometryTools.ReverseTriangleOrder(m_graphics.m_arrTexturedVertices);
			}
			else
			{
				// One rectangle
				m_graphics.m_style = Direct3D.CustomVertexFormat.PositionColored;
				m_graphics.m_arrColoredVertices = new Graphics.VertexPositionNormalColored[6];
				int iColor = m_rectangleFill.m_color.ToArgb();
				for (int iIndex = 0; iIndex < 6; iIndex++)
				{
					m_graphics.m_arrColoredVertices[iIndex].Position.X = baseVertices[iIndex].X;
					m_graphics.m_arrColoredVertices[iIndex].Position.Y = baseVertices[iIndex].Y;
					m_graphics.m_arrColoredVertices[iIndex].Position.Z = baseVertices[iIndex].Z;
					m_graphics.m_arrColoredVertices[iIndex].Color = iColor;
				}

				Graphics.GeometryTools.CalculateNormals(m_graphics.m_arrColoredVertices, true);

				// Turn the triangles to face the camera
				if (Graphics.GeometryTools.AngleBetween(m_graphics.m_arrColoredVertices[0].Normal, m_graphics.m_arrColoredVertices[0].Position - view3D.m_camera.m_position) < Math.PI / 2.0)
					Graphics.GeometryTools.ReverseTriangleOrder(m_graphics.m_arrColoredVertices);
			}

			// Reached only after a successful build, so the early returns above leave the stale
			// flag set.
			m_bLoadObject = false;
		}

		// Build vertex arrays for mouse hit testing.
		// The position of the (fill) object changes with transform matrixes,
		// these need to be taken into account for mouse hit testing.
		// The vertex arrays are not updated at the same time as the transform matrixes,
		// the update is done when actually needed, for example, before mouse hit test.
		internal void BuildTransformedVertexArrays(View3D view3D)
		{
			// RotationYawPitchRoll takes yaw around Y, pitch around X and roll around Z, in
			// radians. Rotation.Y is therefore the yaw, and degrees are converted on the way; for
			// example, 90 becomes π/2.
			Matrix matrixUserRotation = SharpDX.Matrix.RotationYawPitchRoll((float)(Math.PI * m_rotation.m_dY / 180.0), (float)(Math.PI * m_rotation.m_dX / 180.0), (float)(Math.PI * m_rotation.m_dZ / 180.0));

			// Each axis maps its center value into chart space, using the view's extent along that
			// dimension.
			float fPositionX = m_xAxis.TransformValueToChartPoint(m_center.m_dX, view3D.m_dimensions.m_fX);
			float fPositionY = m_yAxis.TransformValueToChartPoint(m_center.m_dY, view3D.m_dimensions.m_fY);
			float fPositionZ = m_zAxis.TransformValueToChartPoint(m_center.m_dZ, view3D.m_dimensions.m_fZ);

			// A scale of (1, 1, 1) is the identity, so the product below is in effect the rotation
			// followed by the translation.
			Matrix matrixRectangleScale = SharpDX.Matrix.Scaling(1, 1, 1);

			// SharpDX multiplies row vectors, so vertices are scaled first, then rotated about the
			// local origin (the rectangle center), then moved to the center position.
			this.m_matrixInitial = matrixRectangleScale * matrixUserRotation * SharpDX.Matrix.Translation(fPositionX, fPositionY, fPositionZ);

			// Apply transform to vertex copy for mouse hit tests
			this.UpdateTransformedVertices();
		}

		/// <summary>
		/// Picks each axis object from the owning view according to its binding. It is called from
		/// SetSubNodeOwners and, as a fallback, from SetupGraphicsObject.
		/// </summary>
		private void SetupAxes()
		{
			if (m_owner == null)
				return;

			View3D owner3D = m_owner as View3D;

			if (m_xAxisBinding == Axis3DBinding.Primary)
				m_xAxis = owner3D.m_XAxisPrimary3D;
			else
				m_xAxis = owner3D.m_XAxisSecondary3D;

			if (m_yAxisBinding == Axis3DBinding.Primary)
				m_yAxis = owner3D.m_YAxisPrimary3D;
			else
				m_yAxis = owner3D.m_YAxisSecondary3D;

			if (m_zAxisBinding == Axis3DBinding.Primary)
				m_zAxis = owner3D.m_ZAxisPrimary3D;
			else
				m_zAxis = owner3D.m_ZAxisSecondary3D;

		}

		/// <summary>
		/// Deserialization does not run field initializers, so the non-serialized vertex arrays
		/// would be null. They are recreated here with their default length of six.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// Must also take into account this new element that cannot be deserialized.
			m_arrTransformedVertices = new SharpDX.Vector3[6];
			m_arrTransformedVerticesColorMaterial = new SharpDX.Vector3[6];
		}

		// Must be called after building the base transformation matrix
		internal void UpdateTransformedVertices()
		{			
			if (m_graphics == null)
				return;

			if (m_graphics.m_arrTexturedVertices != null)
			{			
				var arrVerticesTextured = m_graphics.m_arrTexturedVertices;

				if (m_arrTransformedVertices.Length != arrVerticesTextured.Length)
					m_arrTransformedVertices = new SharpDX.Vector3[arrVerticesTextured.Length];

				int iCount = arrVerticesTextured.Length;
				for (int iIndex = 0; iIndex < iCount; iIndex++)
				{
					// Only X, Y and Z are kept, with no division by W. The world matrix is built
					// from scaling, rotation and translation, so W is 1.
					vector4Temp = SharpDX.Vector3.Transform(arrVerticesTextured[iIndex].Position, m_matrixInitial);
					m_arrTransformedVertices[iIndex].X = vector4Temp.X;
					m_arrTransformedVertices[iIndex].Y = vector4Temp.Y;
					m_arrTransformedVertices[iIndex].Z = vector4Temp.Z;
				}
				return;
			}

			if (m_graphics.m_arrColoredVertices != null)
			{
				var arrVertices = m_graphics.m_arrColoredVertices;
				int iCount = arrVertices.Length;
				for (int iIndex = 0; iIndex < iCount; iIndex++)
				{
					vector4Temp = SharpDX.Vector3.Transform(arrVertices[iIndex].Position, m_matrixInitial);
					m_arrTransformedVerticesColorMaterial[iIndex].X = vector4Temp.X;
					m_arrTransformedVerticesColorMaterial[iIndex].Y = vector4Temp.Y;
					m_arrTransformedVerticesColorMaterial[iIndex].Z = vector4Temp.Z;
				}
			}
		}
		
		/// <summary>
		/// A notice coming from the size object marks the geometry stale. Every notice is then
		/// forwarded to the owner, so the chart learns of nested changes.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if (source == m_size)
				m_bLoadObject = true;

			// Must pass this changed information up in hierarchy.
			if (this.m_owner != null)
				this.m_owner.ChildPropertyChanged(relayer, source, flags, param);
		}

		/// <summary>
		/// Whenever the base call reports a change of owner, the geometry is marked stale.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bChanges = base.SetSubNodeOwners(ownerNode);

			if (bChanges)
				m_bLoadObject = true;

			// Must take Center, Rotation, Fill and Size into account. Use also logical OR (|) that does not shortcut, compare with || operator (shortcut.)
			bChanges |= m_center.SetSubNodeOwners(this);
			bChanges |= m_rotation.SetSubNodeOwners(this);
			bChanges |= m_rectangleFill.SetSubNodeOwners(this);
			bChanges |= m_size.SetSubNodeOwners(this);

			SetupAxes();

			return bChanges;
		}

		// Mouse hit test. Note. Triangles, provided that view is from perspective where triangle surface normal vector points at view, are clock wise.
		internal bool CheckMouseHit(int iMouseX, int iMouseY, Ray ray, out float fRelativeMouseClickPointZ)
		{
			fRelativeMouseClickPointZ = float.MaxValue;

			if (m_graphics == null)
				return false;

			if (m_bMouseInteraction == false)
				return false;

			// Check the hit!
			float fHitZ = 0;

			if (this.m_graphics.m_arrTexturedVertices != null)
			{			
                // For a 10 by 10 tiled fill, 600 transformed vertices give 100 rectangles, each
                // tested as two triangles.
                int iRectangles = m_arrTransformedVertices.Length / 6;
                for (int i = 0; i < iRectangles; i++)
                {
                    if (Graphics.GeometryTools.RayIntersectsTriangle(ref ray, ref m_arrTransformedVertices[i * 6], ref m_arrTransformedVertices[i * 6 + 1], ref m_arrTransformedVertices[i * 6 + 2], out fHitZ))
                    {
                        fRelativeMouseClickPointZ = fHitZ;
                        return true;
                    }

                    if (Graphics.GeometryTools.RayIntersectsTriangle(ref ray, ref m_arrTransformedVertices[i * 6 + 3], ref m_arrTransformedVertices[i * 6 + 4], ref m_arrTransformedVertices[i * 6 + 5], out fHitZ))
                    {
                        fRelativeMouseClickPointZ = fHitZ;
                        return true;
                    }
                }
			}
			else if (this.m_graphics.m_arrColoredVertices != null)
			{
				if (Graphics.GeometryTools.RayIntersectsTriangle(ref ray, ref m_arrTransformedVerticesColorMaterial[0], ref m_arrTransformedVerticesColorMaterial[1], ref m_arrTransformedVerticesColorMaterial[2], out fHitZ))
				{
					fRelativeMouseClickPointZ = fHitZ;
					return true;
				}

				if (Graphics.GeometryTools.RayIntersectsTriangle(ref ray, ref m_arrTransformedVerticesColorMaterial[3], ref m_arrTransformedVerticesColorMaterial[4], ref m_arrTransformedVerticesColorMaterial[5], out fHitZ))
				{
					fRelativeMouseClickPointZ = fHitZ;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Main Mouse Handler routine
		/// </summary>
		internal virtual bool CheckMouseEvent(MouseEventArgs e, MouseEventType mouseEventType, Ray ray, CheckMouseHitLevel checkMouseHitLevel)
		{
			if (m_bMouseInteraction == false)
			{
				m_mouseObjectState = ObjectMouseState.Idle;
				return false;
			}

			if (m_owner == null)
				return false;

			if (m_chart == null)
				return false;

			if (m_chart.m_rd == null)
				return false;

			// Store members for quick access
			m_mouseEventArguments = e;
			m_mouseEventType = mouseEventType;
			int iX = m_chart.MouseX;
			int iY = m_chart.MouseY;
			m_bMouseStateChanged = false;
			// Store mouse positions
			if (mouseEventType == MouseEventType.MouseDown)
			{
				m_iLastMouseX = iX;
				m_iLastMouseY = iY;
			}
			else
			{
				m_iLastMouseX = m_iMouseX;
				m_iLastMouseY = m_iMouseY;
			}
			m_iMouseX = iX;
			m_iMouseY = iY;

			// Store current state of the object
			m_mouseObjectStateOld = m_mouseObjectState;

			// Force and ForceNegative set the hover state without a hit test. HitTestOnly computes
			// it with CheckMouseHit. Any other level keeps the hover state from the previous
			// event.
			if (checkMouseHitLevel == CheckMouseHitLevel.Force)
			{
				this.m_bMouseOver = true;
			}

			if (checkMouseHitLevel == CheckMouseHitLevel.ForceNegative)
			{
				this.m_bMouseOver = false;
			}

			if (checkMouseHitLevel == CheckMouseHitLevel.HitTestOnly)
			{
				float fRelativeMouseClickPointZ = 0;
				this.m_bMouseOver = this.CheckMouseHit(this.m_iMouseX, this.m_iMouseY, ray, out fRelativeMouseClickPointZ);
			}

			if (m_bMouseOver == true)
			{
				this.HandleMouseOver();    // Handles mouse event
			}
			else
			{
				this.HandleMouseNotOver();    // Releases resources and sets variables to initial state
			}

			// Check if changes occurred
			m_bMouseStateChanged |= (m_mouseObjectStateOld != m_mouseObjectState);

			return (m_mouseObjectStateOld != m_mouseObjectState);
		}

		public override string ToString()
		{
			return "";
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Center of rectangle.
		/// </summary>
		[Description("Center of rectangle.")]
		public PointDoubleXYZ Center
		{
			get
			{
				return m_center;
			}
			set
			{
				// Setters pass this rectangle as the source, so the check in ChildPropertyChanged
				// does not mark the geometry stale here. Only SetSize does that.
				SetCenterObject(value);
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Rotation of rectangle.
		/// </summary>
		[Description("Rotation of rectangle.")]
		public PointDoubleXYZ Rotation
		{
			get
			{
				return m_rotation;
			}
			set
			{
				SetRotation(value);
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Rectangle fill.
		/// </summary>
		[Description("Rectangle fill.")]
		public RectangleFill Fill
		{
			get
			{
				return m_rectangleFill;
			}
			set
			{
				SetFill(value);
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Rectangle size.
		/// </summary>
		[Description("Rectangle size.")]
		public SizeDoubleXY Size
		{
			get
			{
				return m_size;
			}
			set
			{
				// SetSize has already set m_bLoadObject. The notice that follows only reports the
				// change upward.
				SetSize(value);
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// X axis binding.
		/// </summary>
		[Description("X axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding XAxisBinding
		{
			get
			{
				return m_xAxisBinding;
			}
			set
			{
				// Each binding setter resolves the axis before notifying, passing a nonzero flags
				// value that the receivers interpret.
				SetXAxisBinding(value);
				ChildPropertyChanged(this, this, 96u, "");
			}
		}

		/// <summary>
		/// Y axis binding.
		/// </summary>
		[Description("Y axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding YAxisBinding
		{
			get
			{
				return m_yAxisBinding;
			}
			set
			{
				SetYAxisBinding(value);
				ChildPropertyChanged(this, this, 4192u, "");
			}
		}

		/// <summary>
		/// Z axis binding.
		/// </summary>
		[Description("Z axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding ZAxisBinding
		{
			get
			{
				return m_zAxisBinding;
			}
			set
			{
				SetZAxisBinding(value);
				ChildPropertyChanged(this, this, 96u, "");
			}
		}

		/// <summary>
		/// Visible.
		/// </summary>
		[Description("Visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				// Visibility only stores the flag and notifies. It does not mark the geometry
				// stale.
				m_bVisible = value;
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}
		#endregion
	}

	/// <summary>
	/// Rectangle visual properties.
	/// </summary>
	[Description("Rectangle visual properties.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	public class RectangleFill : ChartNode
	{

		#region Variables

		/// <summary>
		/// Created in Construct and replaced through SetMaterial, so it is never left null.
		/// </summary>
		internal Material3D m_material;
		internal System.Drawing.Image m_image;

		/// <summary>
		/// Holds the texture created from the image. The image and alpha setters dispose it and set
		/// it to null, so it is created again later. The width and height follow the current image.
		/// </summary>
		[NonSerialized]
		internal Arction.LightningChartUltimate.Graphics.ITexture m_iTexture;
		[NonSerialized]
		internal int m_iTextureWidth;
		[NonSerialized]
		internal int m_iTextureHeight;
		/// <summary>
		/// True only when m_image is a converted copy made by the Image setter. Images supplied by
		/// the caller are not disposed by this class.
		/// </summary>
		[NonSerialized]
		private bool m_bDisposeImage;

		[NonSerialized]
		internal bool m_bLoadObject = true;

		internal byte m_btImageAlpha = 255;

		internal FillLayout m_enumLayout;
		internal int m_iTileCountHeight = 10;
		internal int m_iTileCountWidth = 10;
		internal System.Drawing.Color m_color = System.Drawing.Color.Green;

		internal bool m_bUseImage = false;

		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public RectangleFill()
		{
			Construct();
		}

		/// <summary>
		/// Constructor. Used to associate this object to owner object.
		/// </summary>
		/// <param name="owner"></param>
		public RectangleFill(Rectangle3D owner)
			: base(owner)
		{
			Construct();
		}

		/// <summary>
		/// The finalizer disposes the image only when it is a converted copy.
		/// </summary>
		~RectangleFill()
		{
			if (m_image != null && m_bDisposeImage == true)
				m_image.Dispose();
			m_image = null;
		}

		/// <summary>
		/// Construct.
		/// </summary>
		protected virtual void Construct()
		{
			CreateMaterial();
		}

		/// <summary>
		/// Create material.
		/// </summary>
		protected virtual void CreateMaterial()
		{
			m_material = new Material3D(this);
		}

		private void SetMaterial(Material3D value)
		{
			m_material = value;

			if (m_material != null)
				m_material.SetSubNodeOwners(this);
			else
				CreateMaterial();
		}

		#region Public properties

		/// <summary>
		/// Series material.
		/// </summary>
		[Description("Series material.")]
		public Material3D Material
		{
			get
			{
				return m_material;
			}
			set
			{
				SetMaterial(value);
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Image object.
		/// </summary>
		[Description("Image object.")]
		[DefaultValue(null)]
		public System.Drawing.Image Image
		{
			get
			{
				return m_image;
			}
			// The previously converted copy is disposed before it is replaced. An image that is
			// not 32bpp ARGB is converted and the copy is owned here. For example, a 24bpp image
			// is converted, while a 32bpp ARGB image is kept as given.
			set
			{
				if (m_image != null && m_bDisposeImage == true)
				{
					m_bDisposeImage = false;
					m_image.Dispose();
				}

				m_image = value;

				if (m_image != null)
				{
					if (m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
					{
						m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
						m_bDisposeImage = true;
					}
					else
						m_bDisposeImage = false;

					// Image updated, update texture anyway
					if (m_iTexture != null)
					{
						m_iTexture.Dispose();
						m_iTexture = null;
					}

					m_iTextureWidth = m_image.Width;
					m_iTextureHeight = m_image.Height;
				}

				this.m_bLoadObject = true;
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Image alpha. 0 is transparent, 255 fully visible (opaque).
		/// </summary>
		[Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
		[DefaultValue(typeof(byte), "255")]
		public byte ImageAlpha
		{
			get
			{
				return m_btImageAlpha;
			}
			set
			{
				// Acts only when the value actually changes. An unchanged alpha keeps the texture
				// and sends no notice.
				if (value != m_btImageAlpha)
				{
					m_btImageAlpha = value;
					// force recreation of texture
					if (m_iTexture != null)
					{
						m_iTexture.Dispose();
						m_iTexture = null;
					}
					this.m_bLoadObject = true;
					this.ChildPropertyChanged(this, this, 0u, "");
				}

			}
		}

		/// <summary>
		/// Fill layout.
		/// </summary>
		[Description("Fill layout.")]
		[DefaultValue(FillLayout.Stretch)]
		public FillLayout Layout
		{
			get
			{
				return m_enumLayout;
			}
			set
			{
				m_enumLayout = value;
				this.m_bLoadObject = true;
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Tile count on height dimension.
		/// </summary>
		[Description("Tile count on height dimension.")]
		[DefaultValue(10)]
		public int TileCountHeight
		{
			get
			{
				return m_iTileCountHeight;
			}
			set
			{
				// The tile counts are not range-checked. SetupGraphicsObject divides the size by
				// them and multiplies them together to get the vertex count.
				m_iTileCountHeight = value;
				this.m_bLoadObject = true;
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Tile count on width dimension.
		/// </summary>
		[Description("Tile count on width dimension.")]
		[DefaultValue(10)]
		public int TileCountWidth
		{
			get
			{
				return m_iTileCountWidth;
			}
			set
			{
				m_iTileCountWidth = value;
				this.m_bLoadObject = true;
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Color of rectangle.
		/// </summary>
		[Description("Color of rectangle.")]
		[DefaultValue(typeof(System.Drawing.Color), "Green")]
		public System.Drawing.Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
				this.m_bLoadObject = true;
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Use Image when drawing.
		/// </summary>
		[Description("Use Image when drawing.")]
		[DefaultValue(false)]
		public bool UseImage
		{
			get
			{
				return m_bUseImage;
			}
			set
			{
				m_bUseImage = value;
				this.m_bLoadObject = true;
				ChildPropertyChanged(this, this, 0u, "");
			}
		}
		#endregion

		public override string ToString()
		{
			return "";
		}
	
		/// <summary>
		/// Does nothing without an owner, and m_bLoadObject then stays set. With an owner, the
		/// stale flag is ORed into the owning Rectangle3D, the notice is forwarded with this fill
		/// as the relayer, and the local flag is cleared. A later rebuild therefore depends on the
		/// owner's flag, not on this one.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Must pass this changed information up in hierarchy.
			if (this.m_owner != null)
			{
				(this.m_owner as Rectangle3D).m_bLoadObject |= m_bLoadObject;

				base.ChildPropertyChanged(this, source, flags, param);

				m_bLoadObject = false;
			}
		}
	}
}
