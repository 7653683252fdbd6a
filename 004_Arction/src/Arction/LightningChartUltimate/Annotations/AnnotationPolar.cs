using System;
using System.Drawing;
using System.ComponentModel;


namespace Arction.LightningChartUltimate.Annotations
{
	#region AnnotationPolar

	/// <summary>
	/// Annotation in ViewPolar.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Annotation for ViewPolar.")]
	public class AnnotationPolar : AnnotationBase
	{

		/// <summary>
		/// Delegate for event LocationAxisValuesChangedByMouse.
		/// </summary>
		[Description("Delegate for event LocationAxisValuesChangedByMouse.")]
		public delegate void LocationAxisValuesChangedByMouseHandler(AnnotationPolar sender, double angle, double radius, ref bool cancelRendering);
		/// <summary>
		/// Delegate for event ResizedByMouse.
		/// </summary>
		[Description("Delegate for event ResizedByMouse.")]
		public delegate void ResizedByMouseHandler(AnnotationPolar sender, SizeFloat oldSize, SizeFloat newSize, double angleValueMin, double angleValueMax, double radiusValueMin, double radiusValueMax, ref bool cancelRendering);
		/// <summary>
		/// Delegate for event TargetChangedByMouse.
		/// </summary>
		[Description("Delegate for event TargetChangedByMouse.")]
		public delegate void TargetChangedByMouseHandler(AnnotationPolar sender, double angle, double radius, ref bool cancelRendering);



		internal PointDoublePolar m_locationAxisValues;
		internal PointDoublePolar m_pnTargetAxisValues;
		internal AnnotationPolarSizing m_sizing;
		internal Int32 m_iAssignPolarAxisIndex;



		#region Polar constructors

		/// <summary>
		/// Constructor that accepts <see cref="Arction.LightningChartUltimate.Views.ViewPolar.ViewPolar">Owner</see> View and <see cref="Arction.LightningChartUltimate.Axes.AxisPolar">AxisPolar</see>.
		/// </summary>
		/// <param name="owner"><see cref="Arction.LightningChartUltimate.Views.ViewPolar.ViewPolar">ViewPolar Owner</see> of this Annotation</param>
		/// <param name="axis">Target of this Annotation, starting angle specified to an <see cref="Arction.LightningChartUltimate.Axes.AxisPolar">AxisPolar</see></param>
		public AnnotationPolar(Arction.LightningChartUltimate.Views.ViewPolar.ViewPolar owner, Arction.LightningChartUltimate.Axes.AxisPolar axis)
			: base((Arction.LightningChartUltimate.Views.ViewBase) owner)
		{
			m_axisPolar = axis;
			if (owner != null)
			{
				// The index is -1 when the axis is not in the owner's axis list.
				m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axis);
			}
		}

		/// <summary>
		/// Constructor that accepts no parameters.
		/// </summary>
		public AnnotationPolar()
			: base()
		{
		}

		/// <summary>
		/// Implementation of initializing objects.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			// Flag 0 is raised only when the base constructor created the flag array.
			if (m_chartNodeLocalIndexFlags != null)
				m_chartNodeLocalIndexFlags[0] = true;

			_Construct_locationAxisValues();
			_Construct_pnTargetAxisValues();
		}

		private void _Construct_locationAxisValues()
		{
			m_locationAxisValues = new PointDoublePolar(this, 0, 10);
		}

		private void _Construct_pnTargetAxisValues()
		{
			m_pnTargetAxisValues = new PointDoublePolar(this, 0, 10);
		}

		#endregion

		#region Events

		/// <summary>
		/// Annotation has been resized by dragging in charting window.
		/// </summary>
		[field: NonSerialized]
		[Description("Annotation has been resized by mouse.")]
		public event ResizedByMouseHandler ResizedByMouse = null;

		/// <summary>
		/// Location screen coordinates has been changed by dragging in charting window.
		/// </summary>
		[field: NonSerialized]
		[Description("Location screen coordinates have changed.")]
		public event LocationAxisValuesChangedByMouseHandler LocationAxisValuesChangedByMouse = null;

		/// <summary>
		/// Target has been changed by dragging in charting window.
		/// </summary>
		[field: NonSerialized]
		[Description("Target has changed.")]
		public event TargetChangedByMouseHandler TargetChangedByMouse = null;

		#endregion

		#region Sub-objects

		private void SetLocationAxisValues(PointDoublePolar pn)
		{
			m_locationAxisValues = pn;
			// A null value is replaced by a new default point (angle 0, amplitude 10), so the
			// field never stays null.
			if (m_locationAxisValues != null)
				m_locationAxisValues.SetSubNodeOwners(this);
			else
				_Construct_locationAxisValues();
		}

		private void SetTargetAxisValues(PointDoublePolar pn)
		{
			m_pnTargetAxisValues = pn;
			if (m_pnTargetAxisValues != null)
				m_pnTargetAxisValues.SetSubNodeOwners(this);
			else
				_Construct_pnTargetAxisValues();
		}

		#endregion
		#region Render

		private bool SetAxisPolar(int iPolarAxisIndex)
		{
			bool bRet = false;
			if (m_viewPolar != null)
			{
				Arction.LightningChartUltimate.Axes.AxisPolar axisOld = m_axisPolar;
				if (iPolarAxisIndex == -1)
					m_axisPolar = null;
				else if (0 <= iPolarAxisIndex && iPolarAxisIndex < m_viewPolar.m_viewPolar.m_listAxesPolar.Count)
					m_axisPolar = m_viewPolar.m_viewPolar.m_listAxesPolar[iPolarAxisIndex];
				else
					throw new Exception("AnnotationPolar.SetAxisPolar(int iAssignYAxisIndex) invalid index.");

				m_iAssignPolarAxisIndex = iPolarAxisIndex;

				// True only when the assigned axis object actually changed, so callers can skip a
				// redundant change notification.
				if (m_axisPolar != axisOld)
					bRet = true;
			}
			return bRet;
		}

		internal override PointFloat GetTargetPosition(double x, double y)
		{
			PointFloat pnRet;

			if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
			{
				if (m_axisPolar == null)
				{
					// With no axis, an axis-valued target falls back to the screen origin.
					pnRet.X = 0; pnRet.Y = 0;
					return pnRet;
				}

				pnRet = m_axisPolar.PolarToScreenTrans(m_pnTargetAxisValues.m_dAngle, m_pnTargetAxisValues.m_dAmplitude);
			}
			else
			{
				pnRet.X = m_targetScreenCoord.X;
				pnRet.Y = m_targetScreenCoord.Y;
			}

			return pnRet;
		}

		internal override PointFloat GetLocationPosition(double x, double y)
		{
			PointFloat pnRet;

			pnRet.X = 0;
			pnRet.Y = 0;
			if (m_locationCoordSystem == CoordinateSystem.AxisValues && m_axisPolar != null)
			{
				pnRet = m_axisPolar.PolarToScreenTrans(m_locationAxisValues.m_dAngle, m_locationAxisValues.m_dAmplitude);
			}
			else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
			{
				pnRet.X = m_pnLocationScreenCoords.X;
				pnRet.Y = m_pnLocationScreenCoords.Y;
			}
			else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
			{
				// A relative location is the target's screen position plus the offset, so it moves
				// with the target.
				pnRet = GetTargetPosition(-1,-1);
				pnRet.X += m_pnLocationRelativeOffset.X;
				pnRet.Y += m_pnLocationRelativeOffset.Y;
			}

			return pnRet;
		}

		internal override SizeFloat GetBoundingBoxSize(double x, double y)
		{
			SizeFloat szRet;
			szRet.Width = 0; szRet.Height = 0;
			if (m_sizing == AnnotationPolarSizing.ScreenCoordinates)
			{
				szRet.Width = m_sizeScreenCoords.Width;
				szRet.Height = m_sizeScreenCoords.Height;
			}
			else if (m_sizing == AnnotationPolarSizing.Automatic)
			{
				// The measured text size is cached; it is measured again only while the cached
				// rectangle is empty and the text is visible.
				if (m_textStyle.m_bVisible && this.m_rectTextMeasured.IsEmpty)
				{
					if (this.m_viewPolar.m_d3dInfoPrimary != null)
						this.m_rectTextMeasured = this.m_viewPolar.m_d3dInfoPrimary.MeasureString(m_strText, m_textStyle.m_font);
				}

				// Autosize value is half on left, half on right.. so add twice
				szRet.Width = this.m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
				szRet.Height = this.m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;

				// increase annotation box by the size of the shadow on all sides. 
				// because the root coordinate is in 'm_anchorPointBoundingEdge2D'-position
				// do not add to the left side of the box
				if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
				{
					szRet.Width += m_textStyle.m_shadow.m_offset.X;
					szRet.Height += m_textStyle.m_shadow.m_offset.Y;
				}
				else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
				{
					szRet.Width += 2;
					szRet.Height += 2;
				}
			}

			return szRet;
		}


		internal override SizeFloat GetBoundingBoxSize()
		{
			SizeFloat szRet;
			szRet.Width = 0; szRet.Height = 0;
			if (m_sizing == AnnotationPolarSizing.ScreenCoordinates)
			{
				szRet.Width = m_sizeScreenCoords.Width;
				szRet.Height = m_sizeScreenCoords.Height;
			}
			else if (m_sizing == AnnotationPolarSizing.Automatic)
			{
				if (this.m_rectTextMeasured.IsEmpty && m_viewPolar.m_d3dInfoPrimary != null)
				{
					// This overload measures whether or not the text is visible.
					this.m_rectTextMeasured = m_viewPolar.m_d3dDefaultPrimary.MeasureString(m_strText, m_textStyle.m_font);
				}

				// Autosize value is half on left, half on right.. so add twice
				szRet.Width = this.m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
				szRet.Height = this.m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;

				// increase annotation box by the size of the shadow on all sides. 
				// because the root coordinate is in 'm_anchorPointBoundingEdge2D'-position
				// do not add to the left side of the box
				if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
				{
					szRet.Width += m_textStyle.m_shadow.m_offset.X;
					szRet.Height += m_textStyle.m_shadow.m_offset.Y;
				}
				else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
				{
					szRet.Width += 2;
					szRet.Height += 2;
				}
			}

			return szRet;
		}


		internal override void HandleEventTargetChangedByMouse(ref bool cancel)
		{
			if (TargetChangedByMouse != null)
				TargetChangedByMouse(this, m_pnTargetAxisValues.m_dAngle, m_pnTargetAxisValues.m_dAmplitude, ref cancel);
		}

		internal override void HandleEventLocationChanged(ref bool cancel)
		{
			if (LocationAxisValuesChangedByMouse != null)
				LocationAxisValuesChangedByMouse(this, m_locationAxisValues.m_dAngle, m_locationAxisValues.m_dAmplitude, ref cancel);
		}

		/// <summary>
		/// Handle mouse over Anchor point for cursor shape change.
		/// </summary>
		protected override void HandleMouseOverResizeNib()
		{
			base.HandleMouseOverResizeNib();

			if (m_sizing == AnnotationPolarSizing.Automatic)
			{
				// Resizing by mouse first freezes the current automatic size into screen
				// coordinates, so the drag starts from the size on screen and not from zero.
				SizeFloat szi = GetBoundingBoxSize(-1, -1);
				m_sizeScreenCoords.Width = szi.Width;
				m_sizeScreenCoords.Height = szi.Height;
				m_sizing = AnnotationPolarSizing.ScreenCoordinates;
			}
		}

		/// <summary>
		/// Move main value location according to mouse.
		/// </summary>
		/// <param name="fMouseX">new Mouse x (current Graphics coordinates)</param>
		/// <param name="fMouseY">new Mouse y (current Graphics coordinates)</param>
		/// <param name="pnRenderLocationCoordOnMouseDown">Render coord of top-left position when mouse pressed down.</param>
		protected override void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
		{
			if (m_axisPolar != null)
			{
				// Half the inner width of the axis is the reference amplitude for converting
				// screen pixels back to polar values.
				double dFixedAmplitude = m_axisPolar.m_rectInnerScreen.Width / 2;
				double dAngle;
				double dAmplitude;

				// The mouse delta since mouse-down is added to the location's render position at
				// mouse-down, so the box moves with the cursor without jumping to it; the sum is
				// truncated to whole pixels before conversion.
				m_axisPolar.PolarCoordsFromScreenCoords((int)(pnRenderLocationCoordOnMouseDown.X + (fMouseX - this.m_vMouseDown.X)),
					(int)(pnRenderLocationCoordOnMouseDown.Y + (fMouseY - this.m_vMouseDown.Y)),
					dFixedAmplitude,
					out dAngle,
					out dAmplitude);

				m_locationAxisValues.m_dAngle = dAngle;
				m_locationAxisValues.m_dAmplitude = dAmplitude;
				m_locationAxisValues.m_dAngleUI = MathRoutines.RadiansAsDegrees(m_locationAxisValues.m_dAngle);
			}
		}

		/// <summary>
		/// Upon new mouse-move, location in value is replaced according to mouse.
		/// </summary>
		/// <param name="iMouseOverSweepPageIndex"></param>
		protected override void AdjustLocationAxisValueByMouseMove(Int32 iMouseOverSweepPageIndex)
		{
			// Preserve 'fishall' offset.
			PointFloat pnOffset;
			pnOffset.X = 0; pnOffset.Y = 0;
			// The stored axis screen offset replaces the zero start, so the grab offset between
			// the mouse and the location is kept while dragging.
			pnOffset = m_axisScreenCoordOffset;

			if (m_axisPolar != null)
			{
				double dFixedAmplitude = m_axisPolar.m_rectInnerScreen.Width / 2;
				// The angle and amplitude are written straight into the location point through the
				// out parameters, and the angle is then mirrored into degrees for the property
				// grid.
				m_axisPolar.PolarCoordsFromScreenCoords(this.m_iOriginalMouseX + (int) pnOffset.X, this.m_iOriginalMouseY + (int) pnOffset.Y, dFixedAmplitude, out m_locationAxisValues.m_dAngle, out m_locationAxisValues.m_dAmplitude);
				m_locationAxisValues.m_dAngleUI = MathRoutines.RadiansAsDegrees(m_locationAxisValues.m_dAngle);
			}
		}

		/// <summary>
		/// Move target location according to mouse pos.
		/// </summary>
		/// <param name="fMouseX"></param>
		/// <param name="fMouseY"></param>
		/// <param name="vMouseDownFromTargetRenderCenter">Vector from render position of target, to mouse position that has been clicked.</param>
		protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
		{
			if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
			{
				if (m_axisPolar != null)
				{
					double dFixedAmplitude = m_axisPolar.m_rectInnerScreen.Width / 2;
					double dAngle;
					double dAmplitude;
					// Subtracting the vector from the target's render center to the click keeps
					// the target under the same part of the cursor that grabbed it.
					m_axisPolar.PolarCoordsFromScreenCoords((int)(fMouseX - vMouseDownFromTargetRenderCenter.X), (int)(fMouseY - vMouseDownFromTargetRenderCenter.Y),
						dFixedAmplitude, out dAngle, out dAmplitude);
					m_pnTargetAxisValues.m_dAngle = dAngle;
					m_pnTargetAxisValues.m_dAmplitude = dAmplitude;
					m_pnTargetAxisValues.m_dAngleUI = MathRoutines.RadiansAsDegrees(m_pnTargetAxisValues.m_dAngle);
				}
			}
			else
			{
				// For screen targets, the raw mouse position becomes the target with no grab
				// offset.
				m_targetScreenCoord.X = fMouseX;
				m_targetScreenCoord.Y = fMouseY;
			}
		}

		internal override void IterateAdjustLocationCenterPointOnResizeEvent(PointFloat _vUnitVectorToLocation, PointFloat[] _rotatedBoundingBoxOffsetsFromLocation, SizeFloat _oldBoundingSzInRenderPx,
			PointFloat _axisOffsetPointInRenderPx, PointFloat _axisOffsetPointRenderCoordsForScreenCoordLocations, float _fBoundingBoxMarginBottomPx, float _fBoundingBoxMarginLeftPx,
			float _fBoundingBoxMarginTopPx, float _fBoundingBoxMarginRightPx)
		{
			// These stay zero, so ResizedByMouse always receives zero angle and radius bounds from
			// here.
			double oldMinAngle = 0;
			double oldMaxAngle = 0;
			double oldMinRadius = 0;
			double oldMaxRadius = 0;

			// Create new bounding box surrounding widget. Min size of 10 pixels
			float newWidth = _oldBoundingSzInRenderPx.Width + _fBoundingBoxMarginRightPx + _fBoundingBoxMarginLeftPx;
			float newHeight = _oldBoundingSzInRenderPx.Height + _fBoundingBoxMarginBottomPx + _fBoundingBoxMarginTopPx;

			// do not allow negative size w or h
			if (newWidth < 0) newWidth = 10;
			if (newHeight < 0) newHeight = 10;

			// Only ScreenCoordinates sizing stores the new size; with Automatic sizing the size
			// comes from the measured text instead.
			switch (m_sizing)
			{
				case AnnotationPolarSizing.ScreenCoordinates:
					m_sizeScreenCoords.Width = newWidth;
					m_sizeScreenCoords.Height = newHeight;

					{
						// From the anchor point, obtain displacement (aA) in x,y screen coordinates...
						SharpDX.Vector2 vAnchorPointPx = new SharpDX.Vector2(this.m_anchorPointBoundingEdge2D.X * _fBoundingBoxMarginLeftPx - (1 - this.m_anchorPointBoundingEdge2D.X) * _fBoundingBoxMarginRightPx,
														this.m_anchorPointBoundingEdge2D.Y * _fBoundingBoxMarginTopPx - (1 - this.m_anchorPointBoundingEdge2D.Y) * _fBoundingBoxMarginBottomPx);

						// Create model transform matrix based on rotation angle...
						SharpDX.Matrix matRotateAngle = SharpDX.Matrix.RotationZ((float)(-Math.PI / 180 * (this.m_dAngle)));

						// Apply rotation              
						vAnchorPointPx = SharpDX.Vector2.TransformCoordinate(vAnchorPointPx, matRotateAngle);

						if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
						{
							// Translate to world screen coordinates...
							m_pnLocationScreenCoords.X = _axisOffsetPointRenderCoordsForScreenCoordLocations.X + vAnchorPointPx.X;
							m_pnLocationScreenCoords.Y = _axisOffsetPointRenderCoordsForScreenCoordLocations.Y + vAnchorPointPx.Y;
						}
						else if (m_locationCoordSystem == CoordinateSystem.AxisValues)
						{
							// The sums are passed to the conversion as screen X and Y, in that
							// order, and truncated to whole pixels.
							double amplitude = _axisOffsetPointInRenderPx.X + vAnchorPointPx.X;
							double angle = _axisOffsetPointInRenderPx.Y + vAnchorPointPx.Y;
							double fixedAmplitude = m_axisPolar.m_rectInnerScreen.Width / 2;
							double angResult;
							double ampResult;
							m_axisPolar.PolarCoordsFromScreenCoords((int)amplitude, (int)angle, fixedAmplitude, out angResult, out ampResult);
							m_locationAxisValues.m_dAngle = angResult;
							m_locationAxisValues.m_dAmplitude = ampResult;
						}
						else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
						{
							// Translate to world screen coordinates...
							this.m_pnLocationRelativeOffset.X = m_coordRelOffsetInPx.X + vAnchorPointPx.X;
							this.m_pnLocationRelativeOffset.Y = m_coordRelOffsetInPx.Y + vAnchorPointPx.Y;
						}
					}
					break;
			}

			uint nChange = 0;
			bool cancel = false;
			if (ResizedByMouse != null)
				ResizedByMouse(this,
					new SizeFloat(_oldBoundingSzInRenderPx.Width, _oldBoundingSzInRenderPx.Height),
					new SizeFloat(newWidth, newHeight),
					oldMinAngle, oldMaxAngle,
					oldMinRadius, oldMaxRadius,
					ref cancel);
			if (cancel)
				nChange |= 32768u;
			ChildPropertyChanged(this, this, nChange, "");
		}

		#endregion Render

		/// <summary>
		/// Implementation of ConfigClone functionality.
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns>true if configuration has been changed.</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bRet = base.SetSubNodeOwners(ownerNode);

			// After cloning or deserializing, the axis is restored from the stored index and the
			// index is then recomputed from the axis, so the two stay in agreement.
			if (m_axisPolar == null && this.m_viewPolar != null && 0 <= this.m_iAssignPolarAxisIndex)
			{
				m_axisPolar = this.m_viewPolar.m_viewPolar.m_listAxesPolar[this.m_iAssignPolarAxisIndex];
			}
			if (m_axisPolar != null && this.m_viewPolar != null)
			{
				this.m_iAssignPolarAxisIndex = this.m_viewPolar.m_viewPolar.m_listAxesPolar.IndexOf(m_axisPolar);
			}

			bRet |= m_locationAxisValues.SetSubNodeOwners(this);
			bRet |= m_pnTargetAxisValues.SetSubNodeOwners(this);

			return bRet;
		}


		/// <summary>
		/// Location or relative offset?
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 --> 
		[Description("Location as axis values.")]
		public PointDoublePolar LocationAxisValues
		{
			get
			{
				return m_locationAxisValues;
			}
			set
			{
				SetLocationAxisValues(value);
				ChildPropertyChanged(this, this);
			}
		}


		/// <summary>
		/// Where does the arrow point?
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 --> 
		[Description("Target as axis values.")]
		public PointDoublePolar TargetAxisValues
		{
			get
			{
				return m_pnTargetAxisValues;
			}
			set
			{
				SetTargetAxisValues(value);
				ChildPropertyChanged(this, this);
			}
		}

		/// <summary>
		/// How is width and height defined?
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 --> 
		[DefaultValue(AnnotationPolarSizing.Automatic)]
		public AnnotationPolarSizing Sizing
		{
			get
			{
				return m_sizing;
			}
			set
			{
				m_sizing = value;
				ChildPropertyChanged(this, this);
			}
		}

		/// <summary>
		/// Index of Polar axis assigned to this series.
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 --> 
		[DefaultValue(0), Description("Index of Polar axis assigned to this series.")]
		public Int32 AssignPolarAxisIndex
		{
			get
			{
				if (m_viewPolar != null && m_axisPolar != null)
					return m_viewPolar.m_viewPolar.m_listAxesPolar.IndexOf(m_axisPolar);
				else
					return m_iAssignPolarAxisIndex;
			}
			set
			{
				if (this.SetAxisPolar(value))
					ChildPropertyChanged(this, this);
				// The raw value is stored even when no polar view is set, so it can be used once
				// an owner attaches.
				m_iAssignPolarAxisIndex = value;
			}
		}
	}

	#endregion AnnotationPolar
}
