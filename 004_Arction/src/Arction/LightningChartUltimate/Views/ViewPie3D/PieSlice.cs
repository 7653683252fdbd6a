/*
 * A single slice of the 3D pie view: it holds the slice's value, colour, title and explode flag,
 * builds its geometry, and hit-tests pick rays against it. CalculatePie takes the value at which
 * the slice starts and turns values into start and end angles using the view's total and start
 * angle. It then calls the angle overload, which places the explode offset, middle point and title
 * anchor and builds the hit-test segment buffer and, when present, the engine's draw data.
 * m_updateMesh records stale geometry: value and owner changes set it, and CalculatePie clears it.
 * DoMouse stores the mouse ray that IsMouseOver later tests through DoTouch, which walks the
 * buffer's triangles and keeps the nearest hit.
 */
namespace Arction.WinForms.Charting.Views.ViewPie3D
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.Serialization;

	using Arction.WinForms.Charting.TypeConverters;
	using Arction.WinForms.Charting.Titles;
	using SharpDX;
	using Color = System.Drawing.Color;
	using Arction.WinForms.Charting.Resources.Buffers_ViewPie;

	/// <summary>
	/// Pie slice.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Pie slice.")]
	public partial class PieSlice : MouseItemBase
	{
		#region Construction

		/// <summary>
		/// PieSlice constructor.
		/// </summary>
		public PieSlice()
			: base()
		{
			Construct();
		}
		/// <summary>
		/// PieSlice constructor with value.
		/// </summary>
		public PieSlice(string title, Color color, double value, ViewPie3D owner, bool addToOwner)
			: base(owner)
		{
			// Construct runs first so that m_title exists before its text is set below.
			Construct();

			m_title.m_strTitleText = title;
			m_dValue = value;
			m_pieView = owner;

			// With addToOwner the slice appends itself to the view's Values; a null owner skips
			// this.
			if (addToOwner)
			{
				if (m_pieView != null)
					m_pieView.Values.Add(this);
			}

			m_colorPie = color;
		}

		/// <summary>
		/// Internal function common for constructors.
		/// </summary>
		private void Construct()
		{
			// Make sure m_title is assigned.
			SetTitleInternal(null);

			// Both are non-serialized, so they are also rebuilt after deserialization: the draw
			// data in SetSubNodeOwners and the legend element in OnDeserialized.
			m_drawData = new ClassDrawData(this);
			m_legendBoxElement = new LegendBoxMouseObject(this);
		}
		#endregion

		#region Objects
		/// <summary>
		/// A title for this pie slice.
		/// </summary>
		internal SeriesTitle3D m_title;
		internal AlignmentPie3DTitle m_titleAlign;
		internal double m_dValue;
		internal Color m_colorPie = Color.Green;
		internal bool m_bExplode;
		internal bool m_bShowInLegendBox = true;
		internal bool m_bBlinkOnMouseOver;
		/// <summary>
		/// -1 means no hit; DoTouch resets it to -1 and overwrites it with an eye distance only
		/// when a triangle is hit.
		/// </summary>
		internal float m_fMouseCollisionDistance = -1f;

		/// <summary>
		/// Runtime-only mouse and highlight state; not saved with the chart.
		/// </summary>
		[NonSerialized]
		internal bool m_bMouseOver, m_bHighlight;

		[NonSerialized]
		private ViewPie3D m_pieView;

		/// <summary>
		/// Title anchor point computed by CalculatePie: 1.2 times the radius out along the slice's
		/// middle angle, plus the explode distance when exploded.
		/// </summary>
		[NonSerialized]
		internal Vector3 m_intersectLoc = new Vector3(0, 0, 0);

		/// <summary>
		/// m_vectorExpl is the explode offset, m_vectorNorm the point midway across the slice's
		/// ring or radius, and m_collisionPoint the last plane hit stored by the hit test.
		/// </summary>
		[NonSerialized]
		internal Vector3 m_vectorExpl = new Vector3(0, 0, 0), 
			m_collisionPoint, m_vectorNorm = new Vector3(0, 0, 0);

		[NonSerialized]
		internal LegendBoxMouseObject m_legendBoxElement;
		[NonSerialized]
		internal bool m_disableUpdateMesh;
		[NonSerialized]
		internal Arction.WinForms.Charting.Resources.Buffers_ViewPie.PieArrayCollection m_arrayPies;
		[NonSerialized]
		internal ClassDrawData m_drawData;
		[NonSerialized]
		internal bool m_bAuxFlag;
		/// <summary>
		/// Pick ray kept from the last DoMouse for IsMouseOver to test.
		/// </summary>
		[NonSerialized]
		private Ray m_touchVector;
		/// <summary>
		/// True when the geometry no longer matches the value, owner or angles; it starts true so
		/// the first layout builds it.
		/// </summary>
		[NonSerialized]
		internal bool m_updateMesh = true;

		/// <summary>
		/// Start and end angle of the slice in radians, as the last CalculatePie set them (NaN before it ran); the
		/// 3D pie view fits its scene to them. Written for this build from the view's uses, as are the other
		/// names below.
		/// </summary>
		[NonSerialized]
		internal double CW = double.NaN;
		[NonSerialized]
		internal double DW = double.NaN;

		/// <summary>The slice is highlighted.</summary>
		internal bool AP
		{
			// AP and m_bIsHighlighted both read and write m_bHighlight, the flag that SetHighlight
			// and RemoveHighlight toggle.
			get { return m_bHighlight; }
			set { m_bHighlight = value; }
		}

		internal bool m_bIsHighlighted
		{
			get { return m_bHighlight; }
			set { m_bHighlight = value; }
		}

		/// <summary>The mouse is over the slice.</summary>
		internal bool m_bIsMouseOver
		{
			get { return m_bMouseOver; }
			set { m_bMouseOver = value; }
		}

		/// <summary>The slice's mesh must be built again.</summary>
		internal bool FW
		{
			// FW and InvalidateSurface are two names for m_updateMesh.
			get { return m_updateMesh; }
			set { m_updateMesh = value; }
		}

		internal bool InvalidateSurface
		{
			get { return m_updateMesh; }
			set { m_updateMesh = value; }
		}

		/// <summary>Whether the ray under the pixel hits the slice, and how far.</summary>
		internal bool NGC(int nPixelX, int nPixelY, Ray touchRay, out float distance)
		{
			// Forwards to DoTouch with the same arguments.
			return DoTouch(nPixelX, nPixelY, touchRay, out distance);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Pie slice title.
		/// </summary>
		[Description("Pie slice title.")]
		public SeriesTitle3D Title
		{
			get
			{
				return m_title;
			}
			set
			{
				// A null value installs a fresh default title instead of leaving the slice without
				// one.
				SetTitleInternal(value);
				ChildPropertyChanged(this, this, 1024u, "");
			}
		}

		/// <summary>
		/// Name alignment.
		/// </summary>
		[Description("Name alignment.")]
		[DefaultValue(AlignmentPie3DTitle.Center)]
		public AlignmentPie3DTitle TitleAlignment
		{
			get
			{
				return m_titleAlign;
			}
			set
			{
				m_titleAlign = value;
				ChildPropertyChanged(this, this, 1024u, "");
			}
		}

		/// <summary>
		/// Pie slice color.
		/// </summary>
		[Description("Pie slice color.")]
		[DefaultValue(typeof(Color), "Green")]
		public Color Color
		{
			get
			{
				return m_colorPie;
			}
			set
			{
				m_colorPie = value;
				ChildPropertyChanged(this, this, 1024u, "");
			}
		}
		/// <summary>
		/// Pie slice value.
		/// </summary>
		[Description("Pie slice value.")]
		[DefaultValue(typeof(double), "0")]
		public double Value
		{
			set	
			{
				// SetValue also marks the mesh stale and asks the view to update all segments,
				// since one value shifts every slice's angles.
				this.SetValue(value);
				ChildPropertyChanged(this, this, 1024u, "");
			}
			get	
			{
				return m_dValue;
			}
		}

		/// <summary>
		/// Expand slice a bit further from center.
		/// </summary>
		[Description("Expand slice a bit further from center.")]
		[DefaultValue(false)]
		public bool Explode
		{
			set
			{
				m_bExplode = value;
				ChildPropertyChanged(this, this, 1024u, "");
			}
			get
			{
				return m_bExplode;
			}
		}

		/// <summary>
		/// Blinks the series color when mouse is over it.
		/// </summary>
		[Description("Blinks the series color when mouse is over it.")]
		[DefaultValue(false)]
		public bool BlinkOnMouseOver
		{
			set
			{
				m_bBlinkOnMouseOver = value;
				ChildPropertyChanged(this, this, 32u, "");
			}
			get
			{
				return m_bBlinkOnMouseOver;
			}
		}

		/// <summary>
		/// Enlists the series title text in Legend box of the chart.
		/// </summary>
		[Description("Enlists the series title text in Legend box of the chart.")]
		[DefaultValue(true)]
		public bool ShowInLegendBox
		{
			set
			{
				m_bShowInLegendBox = value;
				ChildPropertyChanged(this, this, 16u, "");
			}
			get
			{
				return m_bShowInLegendBox;
			}
		}
		#endregion

		#region Functions

		/// <summary>
		/// Returns the legend box element of a pie slice.
		/// </summary>
		public static implicit operator LegendBoxMouseObject(PieSlice s)
		{
			// Lets a slice be passed where its legend box entry is expected; a null slice throws
			// NullReferenceException.
			return s.m_legendBoxElement;
		}

		/// <summary>
		/// Returns true if and only if this object is highlighted.
		/// </summary>
		/// <returns>true if and only if this object is highlighted.</returns>
		public virtual bool IsHighlighted()
		{
			return m_bMouseOver;
		}

		/// <summary>
		/// Sets highlight to this object.
		/// </summary>
		public void SetHighlight()
		{
			// The notification goes out only when the flag actually flips, so repeated calls cause
			// no extra updates.
			bool bStatusOld = m_bHighlight;
			m_bHighlight = true;
			if(bStatusOld != m_bHighlight)
				ChildPropertyChanged(this, this, 32u, "");
		}

		/// <summary>
		/// Removes highlight from this object.
		/// </summary>
		public void RemoveHighlight()
		{
			bool bStatusOld = m_bHighlight;
			m_bHighlight = false;
			if(bStatusOld != m_bHighlight)
				ChildPropertyChanged(this, this, 32u, "");
		}	

		#region Util

		/// <summary>
		/// Sets the title. A default title is created when null is given.
		/// </summary>
		private void SetTitleInternal(SeriesTitle3D title)
		{
			m_title = title;

			// Null gives a default title with white 12-point sans-serif text taken from Name; a
			// supplied title keeps its settings and is only re-owned to this slice.
			if(m_title == null)
			{
				m_title = new SeriesTitle3D(this);
				m_title.m_strTitleText = Name; // This is a default value for name. So it can be changed later.
				m_title.m_color = Color.White;
				m_title.m_bVisible = true;
				m_title.m_font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);
			}
			else
			{
				m_title.SetSubNodeOwners(this);
			}
		}

		#region SetValue
		private void SetValue(double value)
		{
			m_dValue = value;
			m_updateMesh = true;
			// Without a view, only the stored value and the stale flag change, and no geometry is
			// rebuilt here.
			if (m_pieView != null)
				m_pieView.UpdateAllSegments();
		}
		#endregion

		internal void CalculatePie(double currentValue)
		{ 
			// Cleared at the start, so the slice counts as up to date once this call lays it out.
			m_updateMesh = false;

			// Clear the vertex arrays.
			m_arrayPies = null;

			double totalValue = m_pieView.TotalValues;
			double fStartAngleDiv = MathRoutines.DegreesAsRadians(m_pieView.m_dStartAngle);

			// Example: total 100, currentValue 25, this slice 50, start angle 0 give radianFrom =
			// 2π·25/100 = π/2 ≈ 1.571 and radianTo = π/2 + 2π·50/100 = 3π/2 ≈ 4.712. A total of
			// zero makes these infinite or NaN.
			double radianFrom = (Math.PI * 2 * currentValue / totalValue) + fStartAngleDiv;
			double radianTo = (Math.PI * 2 * m_dValue / totalValue) + radianFrom;
			CW = radianFrom;
			DW = radianTo;
			CalculatePie(radianFrom, radianTo);
		}

		/// <summary>
		/// The slice's explode vector, middle and title anchor (m_vectorExpl, m_vectorNorm, m_intersectLoc) and its
		/// meshes (for the mouse hit test, and the engine's for drawing) for its angles (radians).
		/// </summary>
		internal void CalculatePie(double radianFrom, double radianTo)
		{
			// The radius is half the smaller of the X and Z dimensions, so the pie fits both; for
			// example, X 100 and Z 80 give 40.
			float width = m_pieView.m_dimensions.m_fX / 2f;
			width = Math.Min(width, m_pieView.m_dimensions.m_fZ / 2f);

			float height = m_pieView.m_dimensions.m_fY;
			// One spoke per whole degree of sweep, at least one: the half-turn above gives (π /
			// 2π)·360 = 180 spokes, and a sweep under one degree gives 1.
			int spokeCount = (int)(((radianTo - radianFrom) / (2 * Math.PI)) * 360);
			if (spokeCount < 1)
				spokeCount = 1;
			// The rounding radius is the rounding percentage of half the height: height 20 at 50
			// percent gives 5.
			float fRoundRadius = (float)(height * m_pieView.m_dRoundingPercentage / 200.0);

			// set rotation
			float fAngleCenterPie = (float)(radianFrom + radianTo) / 2;
			// Rotation by the middle angle about Y; the points below are built on the +X axis and
			// turned into the slice's direction with it.
			SharpDX.Matrix rotYSegment = SharpDX.Matrix.RotationY(fAngleCenterPie);

			// Donut ring: a radius of 40 at 50 percent gives an inner radius of 20 and a half ring
			// width of (40 − 20)/2 = 10.
			float fDonutInnerRadius = (float)(width * m_pieView.m_dDonutInnerPercent / 100.0);
			float fDonutHoleWidthHalf = (width - fDonutInnerRadius) / 2.0f;

			// Explode the segment.
			if (m_bExplode)
			{
				// The explode distance is that percentage of the radius, e.g. 10 percent of 40
				// gives 4, pushed outward along the middle angle.
				float fExplodeWidth = (float)(width * m_pieView.m_dExplodePercent / 100.0);

				m_vectorExpl = new Vector3(fExplodeWidth, 0, 0);
				m_vectorExpl = Vector3.TransformCoordinate(m_vectorExpl, rotYSegment);
				m_intersectLoc = new Vector3(fExplodeWidth + width * 1.2f, 0, 0);
				m_intersectLoc = Vector3.TransformCoordinate(m_intersectLoc, rotYSegment);

				if (m_pieView.m_enumPieStyle == PieStyle3D.Donut)
				{
					// Middle of the ring: explode distance + inner radius + half ring width, 4 +
					// 20 + 10 = 34 in the example.
					m_vectorNorm = new Vector3(fExplodeWidth + fDonutInnerRadius + fDonutHoleWidthHalf, 0, 0);
					m_vectorNorm = Vector3.TransformCoordinate(m_vectorNorm, rotYSegment);
				}
				else
				{
					// Pie
					m_vectorNorm = new Vector3(fExplodeWidth + width / 2, 0, 0);
					m_vectorNorm = Vector3.TransformCoordinate(m_vectorNorm, rotYSegment);
				}
			}
			else
			{
				// Not exploded
				m_intersectLoc = new Vector3(width * 1.2f , 0, 0);
				// When not exploded, m_vectorExpl keeps its previous value; DoTouch reads it only
				// when m_bExplode is set.
				m_intersectLoc = Vector3.TransformCoordinate(m_intersectLoc, rotYSegment);

				if (m_pieView.m_enumPieStyle == PieStyle3D.Donut)
				{
					m_vectorNorm = new Vector3(fDonutInnerRadius + fDonutHoleWidthHalf, 0, 0);
					m_vectorNorm = Vector3.TransformCoordinate(m_vectorNorm, rotYSegment);
				}
				else
				{
					// Pie
					m_vectorNorm = new Vector3(width / 2, 0, 0);
					m_vectorNorm = Vector3.TransformCoordinate(m_vectorNorm, rotYSegment);
				}
			}

			// Any other style leaves m_drawData.buffer as it was. The chart's engine makes the slice's
			// drawn mesh of the same sizes (the frame's draw item, when the slice has one).
			Vector3 center, cornerA, cornerB;
			switch (m_pieView.m_enumPieStyle)
			{
				case PieStyle3D.Donut:
					// The rounding can be no larger than half the ring width: 5 stays 5 with a
					// half width of 10, but 12 would drop to 10.
					fRoundRadius = (float)Math.Min(fRoundRadius, fDonutHoleWidthHalf);
					// The step count grows with the rounding radius: 5 gives (int)(5·4) + 2 = 22.
					int nVerticalRoundingStepCount = (int)(fRoundRadius * 4) + 2;

					// The hit-test buffer and its center and corners come from this call. The mesh
					// is built unexploded at the origin, which is why DoTouch shifts the ray
					// rather than the triangles.
					m_drawData.buffer = Resources.Buffers_ViewPie.YieldableClass_PieSegments.CreateDonutSegment(width, fDonutInnerRadius, height, fRoundRadius, spokeCount, nVerticalRoundingStepCount, radianFrom, radianTo, new Vector3(0, 0, 0), m_colorPie, out m_drawData.center, out m_drawData.cornerA, out m_drawData.cornerB);
					// The engine's draw data is made only when a draw item, a chart and an engine
					// all exist; its center and corners go to locals and are not kept.
					if (m_sliceDrawItem != null && m_chart != null && m_chart.m_rd != null)
						m_sliceDrawItem.m_3dDrawData = m_chart.m_rd.MakePieSliceDrawData3DTorus(width, fDonutInnerRadius, height, fRoundRadius, spokeCount, nVerticalRoundingStepCount, radianFrom, radianTo, new Vector3(0, 0, 0), m_colorPie, out center, out cornerA, out cornerB);
					break;
				case PieStyle3D.Pie:
					int nVerticalRoundingStepCountPie = (int)(fRoundRadius * 4) + 2;

					m_drawData.buffer = Resources.Buffers_ViewPie.YieldableClass_PieSegments.CreatePieSegment(width, height, fRoundRadius, spokeCount, nVerticalRoundingStepCountPie, radianFrom, radianTo, new Vector3(0, 0, 0), m_colorPie, out m_drawData.center, out m_drawData.cornerA, out m_drawData.cornerB);
					if (m_sliceDrawItem != null && m_chart != null && m_chart.m_rd != null)
						m_sliceDrawItem.m_3dDrawData = m_chart.m_rd.MakePieSliceDrawData3D(width, height, fRoundRadius, spokeCount, nVerticalRoundingStepCountPie, radianFrom, radianTo, new Vector3(0, 0, 0), m_colorPie, out center, out cornerA, out cornerB);
					break;
			} 
		}
		#endregion

		#region ISerializable

		/// <summary>
		/// Deserialization handler.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// The legend element is not serialized, so it is rebuilt here before owners are
			// restored.
			m_legendBoxElement = new LegendBoxMouseObject(this);

			// Called with itself as owner, so m_pieView is not set here; it is assigned when
			// another node later passes itself in.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Set subnode owners.
		/// </summary>
		[Description("Set subnode owners.")]
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool change = base.SetSubNodeOwners(ownerNode);

			// m_drawData is not serialized, so a deserialized slice recreates it here before any
			// geometry is built.
			if (m_drawData == null)
				m_drawData = new ClassDrawData(this);

			// The first call with another node as owner adopts it as the view and returns true at
			// once, skipping the title re-owning and the stale flag below. An owner that is not a
			// ViewPie3D throws InvalidCastException.
			if (m_pieView == null && ownerNode != this)
			{
				m_pieView = (ViewPie3D)ownerNode;
				return true;
			}

			change |= m_title.SetSubNodeOwners(this);

			// Any owner change marks the geometry stale.
			m_updateMesh |= change;
			return change;
		}
		#endregion

		#region Mouse interface

		internal virtual bool DoMouse(MouseEventArgs e, MouseEventType type, SharpDX.Ray mouseRay, MouseHitType hitType)
		{
			// Stored for IsMouseOver, which has only pixel coordinates and tests this ray instead.
			m_touchVector = mouseRay;
			return base.DoMouse(e, type, hitType, true, false);
		}

		/// <summary>
		/// Returns true if chart point (x,y) is over this object.
		/// </summary>
		/// <param name="x">Point premeter x.</param>
		/// <param name="y">Point premeter y.</param>
		/// <param name="useDIP">Coordinates in DIPs (the hit test uses the view's pick ray).</param>
		/// <returns></returns>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			float distance = 0f;

			// x and y play no part in the test itself; the result depends on the ray stored by the
			// last DoMouse, or a default ray before any.
			return DoTouch(x, y, m_touchVector, out distance);
		}

		internal virtual bool DoTouch(int nPixelX, int nPixelY, SharpDX.Ray touchRay, out float distance)
		{
			// A miss reports -1 both through distance and through m_fMouseCollisionDistance.
			distance = -1;
			m_fMouseCollisionDistance = distance;

			// Touch disabled?
			if (!m_bMouseInteraction)
				return false;

			
			// MaxValue marks no hit yet, so any intersection is nearer and replaces it.
			float fNearestDistance = float.MaxValue;

			Vector3 hitPoint; // (collision point of ray and triangle)
			float collDist = 0;

			// Check the pie, if it is collided.
			PieSegmentBuffer segmBuff = m_drawData.buffer;
			// Without a buffer, either because CalculatePie has not run or because the style
			// builds none, nothing can be hit.
			if (segmBuff != null)
			{
				int indexCount = 0;
				SharpDX.Vector3 vectorView = m_pieView.m_camera.m_posEye;
				SharpDX.Vector3 vectorSegm;
				// Only the first index layout present is used: triangle indices, then plain
				// indices, then raw vertices taken three at a time.
				if (segmBuff.drawIndicesTri != null)
				{
					indexCount = segmBuff.drawIndicesTri.Length;
					for (int nDrawPass = 0; nDrawPass < indexCount; nDrawPass += 3)
					{
						// If the face is not visible, it is discarded.
						vectorSegm = segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass]].normal;
						// Triangles whose first vertex normal gives a negative dot product with
						// the camera eye position are skipped.
						if (vectorView.X * vectorSegm.X + vectorView.Y * vectorSegm.Y + vectorView.Z * vectorSegm.Z < 0)
							continue;

						// Respect explode & set the mouse ray back by so that collissions are in correctly.
						if (m_bExplode)
						{
							// The mesh sits unexploded at the origin while it is drawn shifted by
							// m_vectorExpl, so the ray origin is moved back by that vector to meet
							// the stored triangles.
							Vector3 vector = new Vector3(-m_vectorExpl.X, -m_vectorExpl.Y, -m_vectorExpl.Z);
							SharpDX.Matrix translation = SharpDX.Matrix.Translation(vector);
							Vector3 touchModifiedToExploded = Vector3.TransformCoordinate(touchRay.Position, translation);
							SharpDX.Ray modifiedMouseRay = new Ray(touchModifiedToExploded, touchRay.Direction);

							if (modifiedMouseRay.Intersects(ref segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass]].position, ref segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass + 1]].position, ref segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass + 2]].position, out hitPoint))
							{
								// The distance is measured from the unshifted ray origin; only a
								// hit nearer than the best so far updates the collision point and
								// the stored distance.
								collDist = Vector3.Distance(touchRay.Position, hitPoint);
								if (collDist < fNearestDistance)
								{
									Vector3 vector0 = segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass]].position;
									Vector3 vector1 = segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass + 1]].position;
									Vector3 vector2 = segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass + 2]].position;
									CalculateCollisionPointAverageDistanceFromCamera(ref modifiedMouseRay, ref vector0, ref vector1, ref vector2);

									fNearestDistance = collDist;
								}
							}
						}
						else
						{
							if (touchRay.Intersects(ref segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass]].position, ref segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass + 1]].position, ref segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass + 2]].position, out hitPoint))
							{
								collDist = Vector3.Distance(touchRay.Position, hitPoint);
								if (collDist < fNearestDistance)
								{
									Vector3 vector0 = segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass]].position;
									Vector3 vector1 = segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass + 1]].position;
									Vector3 vector2 = segmBuff.vertex[segmBuff.drawIndicesTri[nDrawPass + 2]].position;
									CalculateCollisionPointAverageDistanceFromCamera(ref touchRay, ref vector0, ref vector1, ref vector2);
									fNearestDistance = collDist;
								}
							}
						}
					}
				}
				else if (segmBuff.drawIndices != null)
				{
					indexCount = segmBuff.drawIndices.Length;
					for (int nDrawPass = 0; nDrawPass < indexCount; nDrawPass += 3)
					{
						// If the face is not visible, it is discarded.
						vectorSegm = segmBuff.vertex[segmBuff.drawIndices[nDrawPass]].normal;
						if (vectorView.X * vectorSegm.X + vectorView.Y * vectorSegm.Y + vectorView.Z * vectorSegm.Z < 0)
							continue;

						// Same explode shift and nearest-hit rule as the triangle-index branch.
						if (m_bExplode)
						{
							Vector3 vector = new Vector3(-m_vectorExpl.X, -m_vectorExpl.Y, -m_vectorExpl.Z);
							SharpDX.Matrix translation = SharpDX.Matrix.Translation(vector);
							Vector3 touchModifiedToExploded = Vector3.TransformCoordinate(touchRay.Position, translation);
							SharpDX.Ray modifiedMouseRay = new Ray(touchModifiedToExploded, touchRay.Direction);

							if (modifiedMouseRay.Intersects(ref segmBuff.vertex[segmBuff.drawIndices[nDrawPass]].position, ref segmBuff.vertex[segmBuff.drawIndices[nDrawPass + 1]].position, ref segmBuff.vertex[segmBuff.drawIndices[nDrawPass + 2]].position, out hitPoint))
							{
								collDist = Vector3.Distance(touchRay.Position, hitPoint);
								if (collDist < fNearestDistance)
								{
									Vector3 vector0 = segmBuff.vertex[segmBuff.drawIndices[nDrawPass]].position;
									Vector3 vector1 = segmBuff.vertex[segmBuff.drawIndices[nDrawPass + 1]].position;
									Vector3 vector2 = segmBuff.vertex[segmBuff.drawIndices[nDrawPass + 2]].position;
									CalculateCollisionPointAverageDistanceFromCamera(ref modifiedMouseRay, ref vector0, ref vector1, ref vector2);
									fNearestDistance = collDist;
								}
							}
						}
						else if (touchRay.Intersects(ref segmBuff.vertex[segmBuff.drawIndices[nDrawPass]].position, ref segmBuff.vertex[segmBuff.drawIndices[nDrawPass + 1]].position, ref segmBuff.vertex[segmBuff.drawIndices[nDrawPass + 2]].position, out hitPoint))
						{
							collDist = Vector3.Distance(touchRay.Position, hitPoint);
							if (collDist < fNearestDistance)
							{
								Vector3 vector0 = segmBuff.vertex[segmBuff.drawIndices[nDrawPass]].position;
								Vector3 vector1 = segmBuff.vertex[segmBuff.drawIndices[nDrawPass + 1]].position;
								Vector3 vector2 = segmBuff.vertex[segmBuff.drawIndices[nDrawPass + 2]].position;
								CalculateCollisionPointAverageDistanceFromCamera(ref touchRay, ref vector0, ref vector1, ref vector2);
								fNearestDistance = collDist;
							}
						}
					}
				}
				else if (segmBuff.vertex != null && segmBuff.drawMode == GraphicsType.Triangles)
				{
					// With no index arrays, each three consecutive vertices form a triangle; this
					// branch runs only when the draw mode is Triangles.
					for (int nDrawPass = 0, len = segmBuff.vertex.Length; nDrawPass < len; nDrawPass += 3)
					{
						vectorSegm = segmBuff.vertex[nDrawPass].normal;
						if (vectorView.X * vectorSegm.X + vectorView.Y * vectorSegm.Y + vectorView.Z * vectorSegm.Z < 0)
							continue;

						if (m_bExplode)
						{
							Vector3 vector = new Vector3(-m_vectorExpl.X, -m_vectorExpl.Y, -m_vectorExpl.Z);
							SharpDX.Matrix translation = SharpDX.Matrix.Translation(vector);
							Vector3 touchModifiedToExploded = Vector3.TransformCoordinate(touchRay.Position, translation);
							SharpDX.Ray modifiedMouseRay = new Ray(touchModifiedToExploded, touchRay.Direction);

							if (modifiedMouseRay.Intersects(ref segmBuff.vertex[nDrawPass].position, ref segmBuff.vertex[nDrawPass + 1].position, ref segmBuff.vertex[nDrawPass + 2].position, out hitPoint))
							{
								collDist = Vector3.Distance(touchRay.Position, hitPoint);
								if (collDist < fNearestDistance)
								{
									Vector3 vector0 = segmBuff.vertex[nDrawPass].position;
									Vector3 vector1 = segmBuff.vertex[nDrawPass + 1].position;
									Vector3 vector2 = segmBuff.vertex[nDrawPass + 2].position;
									CalculateCollisionPointAverageDistanceFromCamera(ref modifiedMouseRay, ref vector0, ref vector1, ref vector2);
									fNearestDistance = collDist;
								}
							}
						}
						else if (touchRay.Intersects(ref segmBuff.vertex[nDrawPass].position, ref segmBuff.vertex[nDrawPass + 1].position, ref segmBuff.vertex[nDrawPass + 2].position, out hitPoint))
						{
							collDist = Vector3.Distance(touchRay.Position, hitPoint);
							if (collDist < fNearestDistance)
							{
								Vector3 vector0 = segmBuff.vertex[nDrawPass].position;
								Vector3 vector1 = segmBuff.vertex[nDrawPass + 1].position;
								Vector3 vector2 = segmBuff.vertex[nDrawPass + 2].position;
								CalculateCollisionPointAverageDistanceFromCamera(ref touchRay, ref vector0, ref vector1, ref vector2);
								fNearestDistance = collDist;
							}
						}
					}
				}
			}

			// Any hit reports the nearest distance and true.
			if (fNearestDistance < float.MaxValue)
			{
				//Distance to closest intersection point.
				distance = fNearestDistance;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Puts the ray's hit on the triangle's plane into m_collisionPoint and stores its distance
		/// from the camera eye in m_fMouseCollisionDistance; the three terms are each that same
		/// distance, so their average equals it.
		/// </summary>
		private void CalculateCollisionPointAverageDistanceFromCamera(ref Ray mouseRay, ref Vector3 vector0, ref Vector3 vector1, ref Vector3 vector2)
		{
			Vector3 vectorView = m_pieView.m_camera.m_posEye;
			// The plane is built from the three vertices, so the hit point lies on the triangle's
			// plane, not necessarily inside the triangle.
			Plane plane = new Plane(vector0, vector1, vector2);
			mouseRay.Intersects(ref plane, out m_collisionPoint);

			float s1 = Vector3.Distance(vectorView, m_collisionPoint);

			float s2 = Vector3.Distance(vectorView, m_collisionPoint);

			float s3 = Vector3.Distance(vectorView, m_collisionPoint);

			m_fMouseCollisionDistance = (s1 + s2 + s3) / 3;
			return;
		}

		#endregion

		/// <summary>
		/// Returns the name of this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}
		#endregion
	}
}
