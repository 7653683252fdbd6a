/*
 * Places a box with an optional pointer in a two-axis chart view, where the box location, size and
 * target point can each be held as axis values, pixel coordinates or an offset from the target,
 * and converts between them through the assigned X axis DP and Y axis EP. For drawing, UIC gathers
 * the target pixel from KIC, the location from LIC and the size from NIC. GHC lays out a
 * bounds-sized box across the X axis segments in DP.RYB.A, including values that fall inside scale
 * breaks. Mouse handlers write dragged positions back into the axis-value objects and raise the
 * three public events. The location, bounds and target objects are owned here: they are created at
 * construction, replaced through setters and disposed in Dispose, and nearly every property setter
 * ends with a call to WEC.
 */
using A;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Fills;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
	/// <summary>
	/// Annotation in ViewXY.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Annotation for ViewXY.")]
	public partial class AnnotationXY : AnnotationBase
	{
		#region Fields (common options and API)
		/// <summary>
		/// Requested axis indexes. They are kept even when no axis object can be resolved, so YEC
		/// can retry the assignment through the AssignYAxisIndex and AssignXAxisIndex setters
		/// later.
		/// </summary>
		internal int m_iAssignYAxisIndex = 0;
		internal int m_iAssignXAxisIndex = 0;
		/// <summary>The axes the annotation is assigned to (by the indexes above).</summary>
		internal AxisX DP;
		internal AxisY EP;

		internal override AxisX AxisX
		{
			get { return DP; }
		}

		internal override AxisY AxisY
		{
			get { return EP; }
		}

		/// <summary>The whole box is shown unless a scale break cuts it.</summary>
		internal override bool JEC
		{
			get { return !m_bPartialVisible; }
		}

		/// <summary>The vector drawing of the annotation for the visible range and render area.</summary>
		internal void RZD(double axisValueX, double axisValueY, int iPack)
		{
			RenderVectorAnnotation(axisValueX, axisValueY, iPack);
		}
		/// <summary>
		/// Location, bounds and target in axis values, owned by this annotation. The Set* helpers
		/// dispose a replaced instance, and Dispose releases all three.
		/// </summary>
		internal PointDoubleXY m_locationAxisValues;
		internal BoundsDoubleXY m_boundsAxisValues;
		internal PointDoubleXY m_pnTargetAxisValues;
		/// <summary>
		/// With Automatic, NIC and OIC derive the size from the measured text plus padding.
		/// HandleMouseOverResizeNib switches this to ScreenCoordinates.
		/// </summary>
		internal AnnotationXYSizing m_sizing = AnnotationXYSizing.Automatic;
		/// <summary>
		/// Exposed as ClipInsideGraph. When false, DetectMouseOverSweepPageIndex also falls back to
		/// page 0 for a mouse outside every page.
		/// </summary>
		internal bool m_bLimitInsideGraphMargins = true;
		internal bool m_bClipWhenXAxisSweeping = true;
		internal bool m_bBehind = false;
		/// <summary>
		/// Exposed as KeepVisible. When set, LIC shifts the computed location so the rotated box
		/// stays inside the view margins.
		/// </summary>
		internal bool m_bKeepVisible = false;
		internal bool m_bClipOnScaleBreak = false;
		internal bool m_bRenderBehindAxes = true;
		#endregion

		#region Fields (internal)
		/// <summary>
		/// Location snapshot taken on resize-nib hover. It is only taken when the location uses
		/// axis values.
		/// </summary>
		[NonSerialized]
		internal PointDouble2D m_pnPrevLocationAxisValues;

		/// <summary>
		/// Target snapshot taken on target-nib hover.
		/// </summary>
		[NonSerialized]
		internal PointDouble2D m_pnPrevTargetCoordAxisValues;

		/// <summary>
		/// Written by LIC and GHC on every layout pass and read back through JEC.
		/// </summary>
		[NonSerialized]
		internal bool m_bPartialVisible = false;

		/// <summary>
		/// Pixel X of the bounds edges. LIC records one only when that edge's value lies inside the
		/// visible X range.
		/// </summary>
		[NonSerialized]
		internal float m_fPartialVisibleX1;

		[NonSerialized]
		internal float m_fPartialVisibleX2;

		[NonSerialized]
		internal global::A.FE m_mapParams1;

		[NonSerialized]
		internal global::A.FE m_mapParams2;
		#endregion

		#region Fields (private)
		/// <summary>
		/// Backing delegates for the three events. Being NonSerialized, handlers are not written
		/// out with the annotation.
		/// </summary>
		[NonSerialized]
		private ResizedByMouseEventHandler m_enResizedByMouse;
		[NonSerialized]
		private LocationAxisValuesChangedByMouseEventHandler m_enLocationAxisValuesChangedByMouse;
		[NonSerialized]
		private TargetChangedByMouseEventHandler m_enTargetChangedByMouse;
		#endregion

		#region Events
		/// <summary>
		/// The delegate to use for handlers that receive the ResizedByMouse event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the ResizedByMouse event.")]
		public delegate void ResizedByMouseEventHandler(Object sender, AnnotationResizedByMouseXYEventArgs e);

		/// <summary>
		/// Event raised by owner View when Annotation has been resized by mouse.
		/// </summary>
		[Description("Annotation has been resized by mouse.")]
		public event ResizedByMouseEventHandler ResizedByMouse
		{
			// Lock-free add: combine the handler onto a snapshot and swap it in only if the field
			// still holds that snapshot, otherwise retry with the fresher value. Concurrent add
			// and remove calls therefore cannot drop each other's handlers.
			add
			{
				ResizedByMouseEventHandler enOld = m_enResizedByMouse;
				ResizedByMouseEventHandler enCurrent;
				do
				{
					enCurrent = enOld;
					ResizedByMouseEventHandler enNew = (ResizedByMouseEventHandler)Delegate.Combine(enCurrent, value);
					enOld = System.Threading.Interlocked.CompareExchange(ref m_enResizedByMouse, enNew, enCurrent);
				} while (enOld != enCurrent);
			}
			// Same compare-and-swap retry loop, using Delegate.Remove; removing a handler that is
			// not present leaves the list as it was.
			remove
			{
				ResizedByMouseEventHandler enOld = m_enResizedByMouse;
				ResizedByMouseEventHandler enCurrent;
				do
				{
					enCurrent = enOld;
					ResizedByMouseEventHandler enNew = (ResizedByMouseEventHandler)Delegate.Remove(enCurrent, value);
					enOld = System.Threading.Interlocked.CompareExchange(ref m_enResizedByMouse, enNew, enCurrent);
				} while (enOld != enCurrent);
			}
		}

		/// <summary>
		/// The delegate to use for handlers that receive the LocationAxisValuesChangedByMouse event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the LocationAxisValuesChangedByMouse event.")]
		public delegate void LocationAxisValuesChangedByMouseEventHandler(Object sender, LocationAxisValuesChangedByMouseXYEventArgs e);

		/// <summary>
		/// Event raised by owner View when Annotation location axis values have been changed by mouse.
		/// </summary>
		[Description("Location screen coordinates have changed.")]
		public event LocationAxisValuesChangedByMouseEventHandler LocationAxisValuesChangedByMouse
		{
			// Same compare-and-swap add loop as ResizedByMouse, on the location event's delegate.
			add
			{
				LocationAxisValuesChangedByMouseEventHandler enOld = m_enLocationAxisValuesChangedByMouse;
				LocationAxisValuesChangedByMouseEventHandler enCurrent;
				do
				{
					enCurrent = enOld;
					LocationAxisValuesChangedByMouseEventHandler enNew = (LocationAxisValuesChangedByMouseEventHandler)Delegate.Combine(enCurrent, value);
					enOld = System.Threading.Interlocked.CompareExchange(ref m_enLocationAxisValuesChangedByMouse, enNew, enCurrent);
				} while (enOld != enCurrent);
			}
			// Same compare-and-swap remove loop as ResizedByMouse.
			remove
			{
				LocationAxisValuesChangedByMouseEventHandler enOld = m_enLocationAxisValuesChangedByMouse;
				LocationAxisValuesChangedByMouseEventHandler enCurrent;
				do
				{
					enCurrent = enOld;
					LocationAxisValuesChangedByMouseEventHandler enNew = (LocationAxisValuesChangedByMouseEventHandler)Delegate.Remove(enCurrent, value);
					enOld = System.Threading.Interlocked.CompareExchange(ref m_enLocationAxisValuesChangedByMouse, enNew, enCurrent);
				} while (enOld != enCurrent);
			}
		}

		/// <summary>
		/// The delegate to use for handlers that receive the TargetChangedByMouse event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the TargetChangedByMouse event.")]
		public delegate void TargetChangedByMouseEventHandler(Object sender, TargetChangedByMouseXYEventArgs e);

		/// <summary>
		/// Event raised by owner View when target which this Annotation is pointing to changed.
		/// </summary>
		[Description("Target has changed.")]
		public event TargetChangedByMouseEventHandler TargetChangedByMouse
		{
			// Same compare-and-swap add loop, on the target event's delegate.
			add
			{
				TargetChangedByMouseEventHandler enOld = m_enTargetChangedByMouse;
				TargetChangedByMouseEventHandler enCurrent;
				do
				{
					enCurrent = enOld;
					TargetChangedByMouseEventHandler enNew = (TargetChangedByMouseEventHandler)Delegate.Combine(enCurrent, value);
					enOld = System.Threading.Interlocked.CompareExchange(ref m_enTargetChangedByMouse, enNew, enCurrent);
				} while (enOld != enCurrent);
			}
			// Same compare-and-swap remove loop.
			remove
			{
				TargetChangedByMouseEventHandler enOld = m_enTargetChangedByMouse;
				TargetChangedByMouseEventHandler enCurrent;
				do
				{
					enCurrent = enOld;
					TargetChangedByMouseEventHandler enNew = (TargetChangedByMouseEventHandler)Delegate.Remove(enCurrent, value);
					enOld = System.Threading.Interlocked.CompareExchange(ref m_enTargetChangedByMouse, enNew, enCurrent);
				} while (enOld != enCurrent);
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Construct annotation to View XY on given X- and Y-axes.
		/// </summary>
		public AnnotationXY(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			// IndexOf gives -1 for an axis not in the owner's list. With a null owner the stored
			// index stays 0, although the axis objects are still kept.
			EP = axisY;
			if (owner != null)
				m_iAssignYAxisIndex = owner.m_listYAxes.IndexOf(axisY);
			DP = axisX;
			if (owner != null)
				m_iAssignXAxisIndex = owner.m_listXAxes.IndexOf(axisX);

			// Defaults are created after the axes are assigned. Each constructor must run _init,
			// because several methods dereference the three axis-value objects without null
			// checks.
			_init();
		}

		/// <summary>
		/// Construct annotation.
		/// </summary>
		public AnnotationXY()
		{
			// No axes are assigned here and both indexes stay 0; YEC later resolves them through
			// the property setters.
			_init();
		}
		#endregion Constructor

		#region Init
		private void _init()
		{
			// Defaults: location (5, 5), bounds X 0..10 by Y 0..10, and target (6, 0).
			_initLocationDefaults();
			_initBoundsDefaults();
			_initTargetDefaults();
		}
		#endregion Init

		#region Dispose
		/// <summary>
		/// Owned objects are disposed only on the disposing path, but the references are cleared on
		/// both paths before the base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_boundsAxisValues != null)
					m_boundsAxisValues.Dispose();
				if (m_locationAxisValues != null)
					m_locationAxisValues.Dispose();
				if (m_pnTargetAxisValues != null)
					m_pnTargetAxisValues.Dispose();
			}

			m_boundsAxisValues = null;
			m_locationAxisValues = null;
			m_pnTargetAxisValues = null;

			base.Dispose(disposing);
		}
		#endregion

		#region Access
		#region _initLocationDefaults
		private void _initLocationDefaults()
		{
			m_locationAxisValues = new PointDoubleXY(this, 5d, 5d);
		}
		#endregion

		#region _initBoundsDefaults
		private void _initBoundsDefaults()
		{
			m_boundsAxisValues = new BoundsDoubleXY(this, 0d, 10d, 0d, 10d);
		}
		#endregion

		#region _initTargetDefaults
		private void _initTargetDefaults()
		{
			m_pnTargetAxisValues = new PointDoubleXY(this, 6d, 0d);
		}
		#endregion

		#region QAE
		/// <summary>
		/// Resolves a Y axis index to an axis object. When ExtensionsClass.SB(O, false) holds, an
		/// index in 0..count-1 picks that axis and any other index, -1 included, gives null. The
		/// raw index is stored even when it is out of range. The method returns true only when the
		/// axis object differs from before; for example, switching from 0 to 1 with two axes
		/// returns true, and setting the same index again returns false.
		/// </summary>
		internal bool QAE(int iAxisIndex)
		{
			if (ExtensionsClass.SB(O, false))
			{
				AxisY axisOld = EP;
				int ic = O.m_viewXY.m_listYAxes != null ? O.m_viewXY.m_listYAxes.Count : 0;
				if (iAxisIndex >= 0 && iAxisIndex < ic)
					EP = O.m_viewXY.m_listYAxes[iAxisIndex];
				else
					EP = null;

				m_iAssignYAxisIndex = iAxisIndex;
				return EP != axisOld;
			}

			// In this branch EP is cleared, whereas RAE's matching branch leaves DP as it is; both
			// branches report no change.
			EP = null;
			m_iAssignYAxisIndex = iAxisIndex;
			return false;
		}
		#endregion

		#region RAE
		/// <summary>
		/// X-axis counterpart of QAE. Here -1 is tested explicitly and unassigns the axis, and the
		/// return value again reports only a change of axis object.
		/// </summary>
		internal bool RAE(int iAxisIndex)
		{
			if (ExtensionsClass.SB(O, false))
			{
				AxisX axisOld = DP;
				if (iAxisIndex == -1)
					DP = null;
				else if (iAxisIndex >= 0 && iAxisIndex < (O.m_viewXY.m_listXAxes != null ? O.m_viewXY.m_listXAxes.Count : 0))
					DP = O.m_viewXY.m_listXAxes[iAxisIndex];
				else
					DP = null;

				m_iAssignXAxisIndex = iAxisIndex;

				return DP != axisOld;
			}

			m_iAssignXAxisIndex = iAxisIndex;
			return false;
		}
		#endregion

		#region SetLocationAxisValues
		/// <summary>
		/// The old object is disposed unless it is the same instance being set again; without that
		/// check, re-assigning the current value would dispose the live object. Null restores the
		/// (5, 5) default, so the field is never left null. The new object has YEC called with this
		/// annotation.
		/// </summary>
		private void SetLocationAxisValues(PointDoubleXY value)
		{
			if (m_locationAxisValues != null && m_locationAxisValues != value)
				m_locationAxisValues.Dispose();

			m_locationAxisValues = value;
			if (m_locationAxisValues != null)
				m_locationAxisValues.YEC(this);
			else
				_initLocationDefaults();
		}
		#endregion

		#region SetBoundsAxisValues
		/// <summary>
		/// Same replace, dispose and default rules as SetLocationAxisValues, applied to the bounds.
		/// </summary>
		private void SetBoundsAxisValues(BoundsDoubleXY value)
		{
			if (m_boundsAxisValues != null && m_boundsAxisValues != value)
				m_boundsAxisValues.Dispose();

			m_boundsAxisValues = value;
			if (m_boundsAxisValues != null)
				m_boundsAxisValues.YEC(this);
			else
				_initBoundsDefaults();
		}
		#endregion

		#region SetTargetAxisValues
		/// <summary>
		/// Same replace, dispose and default rules, applied to the target; null restores (6, 0).
		/// </summary>
		private void SetTargetAxisValues(PointDoubleXY value)
		{
			if (m_pnTargetAxisValues != null && m_pnTargetAxisValues != value)
				m_pnTargetAxisValues.Dispose();

			m_pnTargetAxisValues = value;
			if (m_pnTargetAxisValues != null)
				m_pnTargetAxisValues.YEC(this);
			else
				_initTargetDefaults();
		}
		#endregion

		#region QIC
		/// <summary>
		/// Applies a mouse resize given per-edge pixel deltas. The new size is the old size plus
		/// both deltas, for example a width of 100 + 5 left + 10 right = 115; a negative result
		/// becomes 10.
		/// </summary>
		internal override void QIC(PointFloat pnRenderLocation, PointFloat[] corners, SizeFloat sizeOld, PointFloat pnRenderTarget, PointFloat pnScreenLocation, float fTop, float fRight, float fBottom, float fLeft, bool bRaiseEvent = true)
		{
			double angleValMin = 0;
			double angleValMax = 0;
			double radiusValMin = 0;
			double radiusValMax = 0;

			float w = sizeOld.Width + fLeft + fRight;
			float h = sizeOld.Height + fTop + fBottom;
			if (w < 0)
				w = 10;
			if (h < 0)
				h = 10;

			// The new pixel size is stored, then the location is moved so the anchor keeps its
			// relative place in the grown box. For an X anchor fraction a the offset is a·fRight −
			// (1−a)·fLeft; with a = 0.5, fLeft = 4 and fRight = 10 that gives 5 − 2 = 3 px. The
			// offset is then rotated by the negated annotation angle.
			if (m_sizing == AnnotationXYSizing.ScreenCoordinates)
			{
				m_sizeScreenCoords.m_fWidth = w;
				m_sizeScreenCoords.m_fHeight = h;

				SharpDX.Vector2 r;
				r.X = m_pnAnchor.m_fX * fRight - (1f - m_pnAnchor.m_fX) * fLeft;
				r.Y = m_pnAnchor.m_fY * fBottom - (1f - m_pnAnchor.m_fY) * fTop;

				SharpDX.Matrix s = SharpDX.Matrix.RotationZ(- (float)(Math.PI * m_dAngle / 180.0));
				r = SharpDX.Vector2.TransformCoordinate(r, s);

				// The moved location is written back in the location's own system. Axis values go
				// through DP.MLE on the rounded pixel and EP.CoordToValue; a relative location
				// adds the offset to CEC.
				if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
				{
					m_pnLocationScreenCoords.m_fX = pnScreenLocation.X + r.X;
					m_pnLocationScreenCoords.m_fY = pnScreenLocation.Y + r.Y;
				}
				else if (m_locationCoordSystem == CoordinateSystem.AxisValues)
				{
					float iX = pnRenderLocation.X + r.X;
					float iY = pnRenderLocation.Y + r.Y;
					DP.MLE(MathRoutines.RoundToInt(iX), out m_locationAxisValues.m_dX, true);
					EP.CoordToValue(iY, out m_locationAxisValues.m_dY);
				}
				else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
				{
					m_pnLocationRelativeOffset.m_fX = CEC.X + r.X;
					m_pnLocationRelativeOffset.m_fY = CEC.Y + r.Y;
				}
			}
			else if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
			{
				float fX1 = corners[0].X - fLeft;
				float fX2 = corners[1].X + fRight;

				float fY1 = corners[0].Y - fTop;
				float fY2 = corners[3].Y + fBottom;
				// With a reversed Y axis the two pixel rows swap, so each drag still lands on the
				// matching value bound.
				if (EP.m_bReversed)
				{
					fY1 = corners[3].Y + fBottom;
					fY2 = corners[0].Y - fTop;
				}

                double dValXMin;
                if (fLeft != 0 && DP.MLE((int)fX1, out dValXMin, false))
                    m_boundsAxisValues.m_dXMin = dValXMin;
                double dValXMax;
                if (fRight != 0 && DP.MLE((int)fX2, out dValXMax, false))
                    m_boundsAxisValues.m_dXMax = dValXMax;

                // The top edge updates m_dYMax and the bottom edge updates m_dYMin, since screen Y
                // grows downward.
                double valYMin;
                if (fTop != 0 && EP.MLE(fY1, out valYMin))
                    m_boundsAxisValues.m_dYMax = valYMin;
                double valYMax;
				if (fBottom != 0 && EP.MLE(fY2, out valYMax))
					m_boundsAxisValues.m_dYMin = valYMax;
            }

			// The angle and radius fields of the event args stay 0 for this annotation type.
			uint uiFlags = 0;
			bool bCanceled = false;

			// A handler may set CancelRendering; if it does, 0x8000 is added to the flags passed
			// to WEC.
			if (bRaiseEvent && m_enResizedByMouse != null)
			{
				AnnotationResizedByMouseXYEventArgs e = new AnnotationResizedByMouseXYEventArgs();
                e.AngleValueMax = angleValMax;
                e.AngleValueMin = angleValMin;
                e.Annotation = this;
                e.CancelRendering = bCanceled;
                e.NewSize = new SizeFloat(w, h);
                e.OldSize = sizeOld;
                e.RadiusValueMax = radiusValMax;
                e.RadiusValueMin = radiusValMin;

                m_enResizedByMouse(this, e);
                bCanceled = e.CancelRendering;
			}

            if (bCanceled)
                uiFlags |= 0x8000;

			WEC(this, this, uiFlags, "");
		}
		#endregion

		#region KIC
		/// <summary>
		/// Target point in pixels. With axis-value targets it needs DP, EP and DP.UYB, otherwise it
		/// returns (0, 0). X goes through XAxisValueToCoord so segments and scale breaks are
		/// honoured, and Y through EP.XMD. Other target systems return the stored screen point.
		/// </summary>
		internal override PointFloat KIC(double visibleRangeMinX, double visibleRangeMaxX)
		{
            PointFloat b = new PointFloat();
			if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
			{
				if (DP == null || EP == null || DP.UYB == null)
					return b;
                b.X = XAxisValueToCoord(m_pnTargetAxisValues.m_dX);
                b.Y = EP.XMD(m_pnTargetAxisValues.m_dY);
			}
			else
			{
				b.X = m_targetScreenCoord.m_fX;
				b.Y = m_targetScreenCoord.m_fY;
			}
			return b;
		}
		#endregion

		#region RIC
		/// <summary>
		/// True only for Automatic sizing.
		/// </summary>
		internal override bool RIC()
		{
            return m_sizing == AnnotationXYSizing.Automatic;
		}
		#endregion

		#region LIC
		/// <summary>
		/// Returns the location pixel and recomputes m_bPartialVisible, which starts at false on
		/// each call. Under bounds sizing the location is the anchor's point inside the box: X = x1
		/// + (x2 − x1)·anchorX, so 100..200 with anchor 0.25 gives 125.
		/// </summary>
		internal override PointFloat LIC(double visibleRangeMinX, double visibleRangeMaxX)
		{
			PointFloat b = new PointFloat();
            b.X = 0;
            b.Y = 0;
			PointFloat pnTarget = b;

			m_bPartialVisible = false;
			if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
			{
				if (DP != null && EP != null)
				{
					// The default pixel span and value range come from O and DP. They are replaced
					// by DP.VYB's J rectangle and its F and H values when global::A.FE.O(DP.VYB,
					// null) holds.
					double trackPos = DP.UYB.I;
					double viewW = O.au;
					double viewL = O.GM;
					double viewR = O.au - O.IM;
					double axisMin = DP.RVB;
					double axisMax = DP.QVB;
					if (global::A.FE.O(DP.VYB, null))
					{
						viewW = DP.VYB.J.Width;
						viewL = DP.VYB.J.Left;
						viewR = DP.VYB.J.Right;
						axisMin = DP.VYB.F;
						axisMax = DP.VYB.H;
					}

					float fX1 = (float)DP.LLE(visibleRangeMinX, axisMin, axisMax, m_boundsAxisValues.m_dXMin, trackPos, viewW, (float)viewL, (float)viewR);
					float fX2 = (float)DP.LLE(visibleRangeMinX, axisMin, axisMax, m_boundsAxisValues.m_dXMax, trackPos, viewW, (float)viewL, (float)viewR);

					float fY1 = (float)EP.XMD(m_boundsAxisValues.m_dYMax);
					float fY2 = (float)EP.XMD(m_boundsAxisValues.m_dYMin);

					// The box counts as partly visible when either X bound lies inside the visible
					// range, and that edge's pixel is recorded.
					if (visibleRangeMinX <= m_boundsAxisValues.m_dXMin && m_boundsAxisValues.m_dXMin <= visibleRangeMaxX)
					{
						m_fPartialVisibleX1 = fX1;
						m_bPartialVisible = true;
					}
					if (visibleRangeMinX <= m_boundsAxisValues.m_dXMax && m_boundsAxisValues.m_dXMax <= visibleRangeMaxX)
					{
						m_fPartialVisibleX2 = fX2;
						m_bPartialVisible = true;
					}

					// With a reversed Y axis, fY1 and fY2 are recomputed from swapped bounds.
					if (EP.m_bReversed)
					{
						fY1 = (float)EP.XMD(m_boundsAxisValues.m_dYMin);
						fY2 = (float)EP.XMD(m_boundsAxisValues.m_dYMax);
					}

                    b.X = fX1 + (fX2 - fX1) * m_pnAnchor.m_fX;
                    // For Y, the anchor is measured downward from the top. For example, with a top
                    // pixel of 50, a bottom of 150 and anchorY 0.25: 150 + (50 − 150)·0.75 = 75.
                    b.Y = fY2 + (fY1 - fY2) * (1f - m_pnAnchor.m_fY);
				}
			}
			else if (m_locationCoordSystem == CoordinateSystem.AxisValues)
			{
				if (DP != null && EP != null && DP.UYB != null)
				{
                    b.X = XAxisValueToCoord(m_locationAxisValues.m_dX);
					b.Y = EP.XMD(m_locationAxisValues.m_dY);

					m_bPartialVisible = visibleRangeMinX <= m_locationAxisValues.m_dX && m_locationAxisValues.m_dX <= visibleRangeMaxX;
				}
			}
			else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
			{
                b.X = m_pnLocationScreenCoords.m_fX;
                b.Y = m_pnLocationScreenCoords.m_fY;
				m_bPartialVisible = true;
			}
			else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
			{
				b = KIC(visibleRangeMinX, visibleRangeMaxX);
				pnTarget = b;

                b.X += m_pnLocationRelativeOffset.X;
                b.Y += m_pnLocationRelativeOffset.Y;
				m_bPartialVisible = true;
			}

			// The box's rotated corners around the location give an axis-aligned bounding
			// rectangle. That rectangle is pushed inside the view margins with a 1 px gap.
			if (m_bKeepVisible && ExtensionsClass.SB(O, false) && O.m_viewXY != null)
			{
				// Corners of the annotation box around the anchor, rotated by the annotation angle.
				SizeFloat size = NIC(visibleRangeMinX, visibleRangeMaxX);
				// Edges are measured from the anchor. With anchor 0 and width 80, the anchor
				// offset is −40, so the box spans 0..80 to the right of the anchor.
				float fAnchorOffsetX = (m_pnAnchor.m_fX - 0.5f) * size.Width;
				float fAnchorOffsetY = (m_pnAnchor.m_fY - 0.5f) * size.Height;
				float fLeft = -size.Width / 2f - fAnchorOffsetX;
				float fTop = -size.Height / 2f - fAnchorOffsetY;
				float fRight = size.Width / 2f - fAnchorOffsetX;
				float fBottom = size.Height / 2f - fAnchorOffsetY;

				double dAngleRad = MathRoutines.DegreesAsRadians(m_dAngle);
				PointFloat[] corners = new PointFloat[]
				{
					MathRoutines.Rotate(new PointFloat(fLeft, fTop), dAngleRad),
					MathRoutines.Rotate(new PointFloat(fRight, fTop), dAngleRad),
					MathRoutines.Rotate(new PointFloat(fRight, fBottom), dAngleRad),
					MathRoutines.Rotate(new PointFloat(fLeft, fBottom), dAngleRad)
				};

				float fMinX = corners[0].X + b.X;
				float fMaxX = fMinX;
				float fMinY = corners[0].Y + b.Y;
				float fMaxY = fMinY;
				for (int i = 1; i < corners.Length; i++)
				{
					fMinX = Math.Min(fMinX, corners[i].X + b.X);
					fMaxX = Math.Max(fMaxX, corners[i].X + b.X);
					fMinY = Math.Min(fMinY, corners[i].Y + b.Y);
					fMaxY = Math.Max(fMaxY, corners[i].Y + b.Y);
				}

				if (m_style == AnnotationStyle.RoundedCallout || m_style == AnnotationStyle.RoundedRectangle || m_style == AnnotationStyle.RoundedRectangleArrow || m_style == AnnotationStyle.Ellipse || m_style == AnnotationStyle.EllipseArrow)
				{
					// Rounded styles shrink the bounding rectangle by radius·(|sin|+|cos|−1). This
					// is 0 at 0° and about 4.1 px at 45° for a radius of 10.
					float fRoundInset = (float)(m_iCornerRoundRadius * (Math.Abs(Math.Sin(dAngleRad)) + Math.Abs(Math.Cos(dAngleRad)) - 1d));
					fMinX += fRoundInset;
					fMaxX -= fRoundInset;
					fMinY += fRoundInset;
					fMaxY -= fRoundInset;
				}

				float fBoxWidth = fMaxX - fMinX;
				float fBoxHeight = fMaxY - fMinY;

				// Right is tested after left and bottom after top, so for a box larger than the
				// plot area the right and bottom clamps win.
				if (fMinX < O.m_viewXY.m_iMarginLeft)
					b.X = O.m_viewXY.m_iMarginLeft + fBoxWidth / 2f + 1f + fAnchorOffsetX;
				if (O.au - O.m_viewXY.m_iMarginRight < fMaxX)
					b.X = O.au - O.m_viewXY.m_iMarginRight - fBoxWidth / 2f - 1f + fAnchorOffsetX;
				if (fMinY < O.m_viewXY.m_iMarginTop)
					b.Y = O.m_viewXY.m_iMarginTop + fBoxHeight / 2f + 1f + fAnchorOffsetY;
				if (O.at - O.m_viewXY.m_iMarginBottom < fMaxY)
					b.Y = O.at - O.m_viewXY.m_iMarginBottom - fBoxHeight / 2f - 1f + fAnchorOffsetY;

				// The clamped position is stored back as the relative offset, so the adjustment
				// persists into later passes.
				if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
				{
					m_pnLocationRelativeOffset.m_fX = b.X - pnTarget.X;
					m_pnLocationRelativeOffset.m_fY = b.Y - pnTarget.Y;
				}
			}
			return b;
		}
		#endregion

		#region XAxisValueToCoord
		/// <summary>
		/// Maps an X value to a pixel across DP.RYB.A, where each segment covers the value range
		/// A..C with pixel rectangle J. A value inside a segment, with no scale break at it, maps
		/// linearly within that segment. Otherwise mapNext or mapPrev is used; a value inside a
		/// suppressed break snaps to that segment's edge. A value in an unsuppressed break, or one
		/// with no candidate segment, gives NaN.
		/// </summary>
		private float XAxisValueToCoord(double dValue)
		{
			global::A.FE mapNext = null;
			global::A.FE mapPrev = null;

			double trackPos = DP.UYB.I;

			int axisMapIndex = DP.RYB.A.Count - 1;
			ScaleBreak scaleBreak = DP.EME(dValue);
			bool scaleBreakSuppressed = scaleBreak != null ? scaleBreak.KNE(DP.m_dMinimum, DP.m_dMaximum) : false;
			for (int i = 0; i <= axisMapIndex; i++)
			{
				global::A.FE map = DP.RYB.A[i];
				if (scaleBreak == null && map.A <= dValue && dValue <= map.C)
				{
					return (float)DP.LLE(map.A, map.F, map.H, dValue, trackPos, map.J.Width, map.J.Left, map.J.Right);
				}
				if (global::A.FE.M(mapNext, null) && dValue <= map.A)
					mapNext = map;
				if (global::A.FE.M(mapPrev, null))
				{
					// mapPrev is scanned from the last segment backward, using the same loop
					// counter.
					map = DP.RYB.A[axisMapIndex - i];
					if (map.C <= dValue)
						mapPrev = map;
				}
			}
			if (global::A.FE.O(mapNext, null))
			{
				if (scaleBreak == null)
					return (float)DP.LLE(mapNext.A, mapNext.F, mapNext.H, dValue, trackPos, mapNext.J.Width, mapNext.J.Left, mapNext.J.Right);
				else if (scaleBreakSuppressed)
				{
					if (DP.m_bReversed == false)
						return mapNext.J.Left;
					else
						return mapNext.J.Right;
				}
				return Single.NaN;
			}
			if (global::A.FE.O(mapPrev, null))
			{
				if (scaleBreak == null)
					return (float)DP.LLE(mapPrev.A, mapPrev.F, mapPrev.H, dValue, trackPos, mapPrev.J.Width, mapPrev.J.Left, mapPrev.J.Right);
				else if (scaleBreakSuppressed)
				{
					if (DP.m_bReversed == false)
						return mapPrev.J.Right;
					else
						return mapPrev.J.Left;
				}
				return Single.NaN;
			}
			return Single.NaN;
		}
		#endregion

		#region NIC
		/// <summary>
		/// Pixel size for the given visible X range. Bounds sizing takes absolute differences, so
		/// reversed axes still give a positive size. Automatic sizing measures the text lazily,
		/// then adds padding on both sides; for example, 60×14 text with padding 5 gives 70×24. A
		/// drop shadow adds its offset, and high contrast adds 2 px each way.
		/// </summary>
		internal override SizeFloat NIC(double visibleRangeMinX, double visibleRangeMaxX)
		{
			SizeFloat D = new SizeFloat();
			if (m_sizing == AnnotationXYSizing.ScreenCoordinates)
			{
				D.Width = m_sizeScreenCoords.m_fWidth;
				D.Height = m_sizeScreenCoords.m_fHeight;
			}
			else if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
			{
				D.Width = DP.XMD(m_boundsAxisValues.m_dXMax, visibleRangeMinX, visibleRangeMaxX) - DP.XMD(m_boundsAxisValues.m_dXMin, visibleRangeMinX, visibleRangeMaxX);
				if (D.Width < 0)
					D.Width = -D.Width;
				D.Height = EP.XMD(m_boundsAxisValues.m_dYMax) - EP.XMD(m_boundsAxisValues.m_dYMin);
				if (D.Height < 0)
					D.Height = -D.Height;
			}
			else if (m_sizing == AnnotationXYSizing.Automatic)
			{
				if (m_textStyle.m_bVisible)
				{
					if (m_rectTextMeasured.IsEmpty && O.m_rd != null)
						OOE(false);
				}

				if (m_style == AnnotationStyle.Triangle || m_style == AnnotationStyle.TriangleArrow)
					GPE(m_rectTextMeasured, ref D);
				else
				{
					D.Width = m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
					D.Height = m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;
				}

				if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
				{
					D.Width += m_textStyle.m_shadow.m_offset.m_iX;
					D.Height += m_textStyle.m_shadow.m_offset.m_iY;
				}
				else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
				{
					D.Width += 2;
					D.Height += 2;
				}
			}
			return D;
		}
		#endregion

		#region OIC
		/// <summary>
		/// Compute size.
		/// </summary>
		internal override SizeFloat OIC()
		{
			SizeFloat D = new SizeFloat();

			if (m_sizing == AnnotationXYSizing.ScreenCoordinates)
			{
				D.Width = m_sizeScreenCoords.m_fWidth;
				D.Height = m_sizeScreenCoords.m_fHeight;
			}
			else if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
			{
				D.Width = DP.ValueToCoord(m_boundsAxisValues.m_dXMax) - DP.ValueToCoord(m_boundsAxisValues.m_dXMin);
				if (D.Width < 0)
					D.Width = -D.Width;
				D.Height = EP.ValueToCoord(m_boundsAxisValues.m_dYMax) - EP.ValueToCoord(m_boundsAxisValues.m_dYMin);
				if (D.Height < 0)
					D.Height = -D.Height;
			}
			else if (m_sizing == AnnotationXYSizing.Automatic)
			{
				if (m_rectTextMeasured.IsEmpty && O.GN != null)
					OOE(true);

				if (m_style == AnnotationStyle.Triangle || m_style == AnnotationStyle.TriangleArrow)
					GPE(m_rectTextMeasured, ref D);
				else
				{
					D.Width = m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
					D.Height = m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;
				}

				if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
				{
					D.Width += m_textStyle.m_shadow.m_offset.m_iX;
					D.Height += m_textStyle.m_shadow.m_offset.m_iY;
				}
				else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
				{
					D.Width += 2;
					D.Height += 2;
				}
			}
			return D;
		}
		#endregion

		#region HandleMouseOverResizeNib
		/// <summary>
		/// On first hover over the resize nib, Automatic sizing is frozen to its current pixel size
		/// over DP's full range and switched to ScreenCoordinates, so QIC has an explicit size to
		/// edit.
		/// </summary>
		protected override void HandleMouseOverResizeNib()
		{
			base.HandleMouseOverResizeNib();

			// After first mouse move, convert size to screen coords instead of axis values.
			if (m_sizing == AnnotationXYSizing.Automatic) // Convert to pixel sizing
			{
				SizeFloat sizeOld = NIC(DP.m_dMinimum, DP.m_dMaximum);
				m_sizeScreenCoords.m_fWidth = sizeOld.Width;
				m_sizeScreenCoords.m_fHeight = sizeOld.Height;
				m_sizing = AnnotationXYSizing.ScreenCoordinates;
			}

			if (m_locationCoordSystem == CoordinateSystem.AxisValues)
			{
				m_pnPrevLocationAxisValues.X = m_locationAxisValues.m_dX;
				m_pnPrevLocationAxisValues.Y = m_locationAxisValues.m_dY;
			}
		}
		#endregion

		#region HandleMouseOverTargetNib
		protected override void HandleMouseOverTargetNib()
		{
			base.HandleMouseOverTargetNib();

			m_pnPrevTargetCoordAxisValues.X = m_pnTargetAxisValues.m_dX;
			m_pnPrevTargetCoordAxisValues.Y = m_pnTargetAxisValues.m_dY;
		}
		#endregion

		#region MoveValueLocationByMouse
		/// <summary>
		/// New X pixel = location pixel at mouse-down + (mouse − TCC). For example, 200 + (230 −
		/// 210) = 220. MLE's return value is ignored here, so its out value is always stored.
		/// </summary>
		protected override void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
		{
			// Move using axis values when AxisValuesPositioning
			if (m_bMoveByMouse)
			{
				if (DP != null)
				{
                    if (DP.KLE())
                    {
                        m_locationAxisValues.m_dX = DP.HME((int)(pnRenderLocationCoordOnMouseDown.X + (fMouseX - TCC.X)));
                    }
                    else
                    {
                        DP.MLE((int)(pnRenderLocationCoordOnMouseDown.X + (fMouseX - TCC.X)), out m_locationAxisValues.m_dX, false);
                    }
                }
				if (EP != null)
					EP.MLE(pnRenderLocationCoordOnMouseDown.Y + (fMouseY - TCC.Y), out m_locationAxisValues.m_dY);
			}
		}
		#endregion

		#region MoveTargetLocationByMouse
		/// <summary>
		/// For an axis-value target, each coordinate changes only when MLE succeeds. A screen
		/// target takes the raw mouse point without the mouse-down offset.
		/// </summary>
		protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
		{
			// Move using axis values when AxisValuesPositioning
			if (m_bMoveByMouse)
			{
				if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
				{
					double dValue;
					if (DP != null && DP.MLE((int)(fMouseX - vMouseDownFromTargetRenderCenter.X), out dValue, false))
						m_pnTargetAxisValues.m_dX = dValue;
					if (EP != null && EP.MLE(fMouseY - vMouseDownFromTargetRenderCenter.Y, out dValue))
						m_pnTargetAxisValues.m_dY = dValue;
				}
				else
				{
					m_targetScreenCoord.m_fX = fMouseX;
					m_targetScreenCoord.m_fY = fMouseY;
				}
			}
		}
		#endregion

		#region PositionValueByMouseMove
		/// <summary>
		/// Page index 0 or less uses PCC and 1 uses QCC; any other page leaves a zero offset added
		/// to SO and TO.
		/// </summary>
		protected override void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
		{
			double valX, valY;
			PointFloat sweepingOffsetPixels = new PointFloat();
			if (iMouseOverSweepPageIndex <= 0)
				sweepingOffsetPixels = PCC;
			else if (iMouseOverSweepPageIndex == 1)
				sweepingOffsetPixels = QCC;
			if (DP.MLE(SO + (int)sweepingOffsetPixels.X, out valX, false))
				m_locationAxisValues.m_dX = valX;
			if (EP.MLE(TO + sweepingOffsetPixels.Y, out valY))
				m_locationAxisValues.m_dY = valY;
		}
		#endregion

		#region DetectMouseOverSweepPageIndex
		/// <summary>
		/// Returns DP.HLE's page. When DP is null, or the result is -1 and clipping is off, it
		/// falls back to page 0.
		/// </summary>
		protected override int DetectMouseOverSweepPageIndex(int mouseX)
		{
			int pageIndex = -1;
			// When DP==null, it means this annotation earlier assigned x-axis has been removed.
			if (DP != null)
			{
				pageIndex = DP.HLE(mouseX);
				if (pageIndex == -1 && m_bLimitInsideGraphMargins == false)
				{
					pageIndex = 0;
				}
			}
			else
				pageIndex = 0;
			return pageIndex;
		}
		#endregion

		#region YEC
		/// <summary>
		/// After the base class and the three owned objects, axes are re-resolved. A null axis
		/// retries the stored index through the property setter, and an axis missing from the
		/// owner's list is set to -1. Only the YEC results feed the return value.
		/// </summary>
		internal override bool YEC(global::A.JE parent)
		{
			bool bChangedOne = base.YEC(parent);

			if (m_locationAxisValues != null)
			{
				bChangedOne |= m_locationAxisValues.YEC(this);
			}
			if (m_boundsAxisValues != null)
			{
                bChangedOne |= m_boundsAxisValues.YEC(this);
            }
			if (m_pnTargetAxisValues != null)
			{
				bChangedOne |= m_pnTargetAxisValues.YEC(this);
			}

			if (EP == null)
				AssignYAxisIndex = m_iAssignYAxisIndex;
			else if (ExtensionsClass.SB(O, false) && O.m_viewXY != null && O.m_viewXY.m_listYAxes != null && O.m_viewXY.m_listYAxes.IndexOf(EP) < 0)
				AssignYAxisIndex = -1;

			if (DP == null)
				AssignXAxisIndex = m_iAssignXAxisIndex;
			else if (ExtensionsClass.SB(O, false) && O.m_viewXY != null && O.m_viewXY.m_listXAxes != null && O.m_viewXY.m_listXAxes.IndexOf(DP) < 0)
				AssignXAxisIndex = -1;

			return bChangedOne;
		}
		#endregion

		#region MIC
		/// <summary>
		/// Raises the location event. The handler can change the cancel flag, which flows back by
		/// ref.
		/// </summary>
		internal override void MIC(ref bool bCancelRendering)
		{
			if (m_enLocationAxisValuesChangedByMouse != null)
			{
				LocationAxisValuesChangedByMouseXYEventArgs e = new LocationAxisValuesChangedByMouseXYEventArgs();
				e.Annotation = this;
				e.CancelRendering = bCancelRendering;
				e.XValue = m_locationAxisValues.m_dX;
				e.YValue = m_locationAxisValues.m_dY;
				m_enLocationAxisValuesChangedByMouse(this, e);
				bCancelRendering = e.CancelRendering;
			}
		}
		#endregion

		#region PIC
		/// <summary>
		/// Raises the target event the same way, with the target's axis values.
		/// </summary>
		internal override void PIC(ref bool bCancelRendering)
		{
			if (m_enTargetChangedByMouse != null)
			{
				TargetChangedByMouseXYEventArgs e = new TargetChangedByMouseXYEventArgs();
				e.Annotation = this;
				e.CancelRendering = bCancelRendering;
				e.XValue = m_pnTargetAxisValues.m_dX;
				e.YValue = m_pnTargetAxisValues.m_dY;
				m_enTargetChangedByMouse(this, e);
				bCancelRendering = e.CancelRendering;
			}
		}
		#endregion

		#region GHC
		/// <summary>
		/// Lays out a bounds-sized box across X axis segments, returning early when the chosen
		/// renderer is absent. The Y edges are sorted so fY1 ≤ fY2. mapMax is searched from the
		/// last segment backward and mapMin from the first forward, each skipped when its bound
		/// lies in a scale break. If both X edges are numbers the box is visible; otherwise the
		/// centre is (−1, −1) and the size 0. TIC's in-view flags then go to POE or WOE.
		/// </summary>
		internal void GHC(global::A.FE mapParams, int iIndex, bool bUseGraphics = false)
		{
			if (!bUseGraphics)
			{
				if (O == null || O.m_rd == null)
					return;
			}
			else if (O == null || O.GN == null)
				return;

			float fY1 = EP.XMD(m_boundsAxisValues.m_dYMin);
			float fY2 = EP.XMD(m_boundsAxisValues.m_dYMax);
			if (fY2 < fY1)
			{
				float fSwap = fY2;
				fY2 = fY1;
				fY1 = fSwap;
			}

			m_bPartialVisible = false;
			global::A.FE mapMin = null;
			global::A.FE mapMax = null;
			double dStartValue, dEndValue;
			ScaleBreak scaleBreakMin = DP.EME(m_boundsAxisValues.m_dXMin);
			ScaleBreak scaleBreakMax = DP.EME(m_boundsAxisValues.m_dXMax);
			bool scaleBreakMinSuppressed = scaleBreakMin != null ? scaleBreakMin.KNE(DP.m_dMinimum, DP.m_dMaximum) : false;
			bool scaleBreakMaxSuppressed = scaleBreakMax != null ? scaleBreakMax.KNE(DP.m_dMinimum, DP.m_dMaximum) : false;

			if (scaleBreakMin == null || scaleBreakMax == null)
			{
				int axisMapIndex = DP.RYB.A.Count - 1;
				for (int i = 0; i <= axisMapIndex; i++)
				{
					if (scaleBreakMax == null)
					{
						global::A.FE map = DP.RYB.A[axisMapIndex - i];
						if (map.A <= m_boundsAxisValues.m_dXMax && m_boundsAxisValues.m_dXMax <= map.C || global::A.FE.M(mapMax, null) && map.A < m_boundsAxisValues.m_dXMax)
							mapMax = map;
					}
					if (scaleBreakMin == null)
					{
						global::A.FE map = DP.RYB.A[i];
						if (map.A <= m_boundsAxisValues.m_dXMin && m_boundsAxisValues.m_dXMin <= map.C || global::A.FE.M(mapMin, null) && m_boundsAxisValues.m_dXMin < map.C)
							mapMin = map;
					}
				}
			}

			float fX1 = 0;
			if (global::A.FE.O(mapMin, null))
			{
				fX1 = (float)DP.LLE(mapMin.A, mapMin.F, mapMin.H, m_boundsAxisValues.m_dXMin, DP.UYB.I, mapMin.J.Width, mapMin.J.Left, mapMin.J.Right);
				dStartValue = mapMin.A;
			}
			else if (scaleBreakMin == null)
			{
				if (global::A.FE.O(mapMax, null))
				{
					fX1 = (float)DP.LLE(mapMax.A, mapMax.F, mapMax.H, m_boundsAxisValues.m_dXMin, DP.UYB.I, mapMax.J.Width, mapMax.J.Left, mapMax.J.Right);
					dStartValue = mapMax.C;
				}
				else
				{
					fX1 = (float)DP.LLE(mapParams.A, mapParams.F, mapParams.H, m_boundsAxisValues.m_dXMin, DP.UYB.I, mapParams.J.Width, mapParams.J.Left, mapParams.J.Right);
					dStartValue = mapParams.C;
				}
			}
			else
			{
				if (scaleBreakMinSuppressed)
					fX1 = NearestSegmentEdgeCoord(m_boundsAxisValues.m_dXMin);
				else
					fX1 = Single.NaN;
				dStartValue = DP.m_dMinimum;
			}

			float fX2 = 0;
			if (global::A.FE.O(mapMax, null))
			{
				fX2 = (float)DP.LLE(mapMax.A, mapMax.F, mapMax.H, m_boundsAxisValues.m_dXMax, DP.UYB.I, mapMax.J.Width, mapMax.J.Left, mapMax.J.Right);
				dEndValue = mapMax.A;
			}
			else if (scaleBreakMax == null)
			{
				if (global::A.FE.O(mapMin, null))
				{
					fX2 = (float)DP.LLE(mapMin.A, mapMin.F, mapMin.H, m_boundsAxisValues.m_dXMax, DP.UYB.I, mapMin.J.Width, mapMin.J.Left, mapMin.J.Right);
					dEndValue = mapMin.C;
				}
				else
				{
					fX2 = (float)DP.LLE(mapParams.A, mapParams.F, mapParams.H, m_boundsAxisValues.m_dXMax, DP.UYB.I, mapParams.J.Width, mapParams.J.Left, mapParams.J.Right);
					dEndValue = mapParams.C;
				}
			}
			else
			{
				if (scaleBreakMaxSuppressed)
					fX2 = NearestSegmentEdgeCoord(m_boundsAxisValues.m_dXMax);
				else
					fX2 = Single.NaN;
				dEndValue = DP.m_dMaximum;
			}

			// With a reversed X axis the two pixel edges swap, so fX1 stays the left edge.
			if (DP.m_bReversed)
			{
				float fSwap = fX2;
				fX2 = fX1;
				fX1 = fSwap;
			}

			m_bPartialVisible = !Single.IsNaN(fX1) && !Single.IsNaN(fX2);

			PointFloat pnCenter;
			SizeFloat size;
			if (m_bPartialVisible)
			{
				pnCenter = new PointFloat((fX1 + fX2) / 2f, (fY1 + fY2) / 2f);
				size = new SizeFloat(fX2 - fX1, fY2 - fY1);
			}
			else
			{
				pnCenter = new PointFloat(-1f, -1f);
				size = new SizeFloat(0f, 0f);
			}

			Arction.RenderingDefinitions.PointFloat pnTarget = KIC(mapParams.A, mapParams.C).CB();
			SizeFloat sizeInitial = size;

			bool bStartInView, bEndInView;
			TIC(out bStartInView, out bEndInView, dStartValue, dEndValue);
			if (!bUseGraphics)
			{
				POE(iIndex, bStartInView, bEndInView, pnTarget, pnCenter, size, sizeInitial);
				return;
			}
			WOE(iIndex, bStartInView, bEndInView, pnTarget, pnCenter, size, sizeInitial);
		}
		#endregion

		#region NearestSegmentEdgeCoord
		/// <summary>
		/// Scans all segments for the start or end value closest to dValue and returns that edge's
		/// pixel, mirrored for a reversed axis. Ties go to the later candidate: for segments 0..10
		/// and 20..30 and a value of 15, both distances are 5 and the second segment's left edge
		/// wins.
		/// </summary>
		private float NearestSegmentEdgeCoord(double dValue)
		{
			float fCoord = 0;
			double dMinDistance = double.MaxValue;
			for (int i = 0; i < DP.RYB.A.Count; i++)
			{
				double dPrevMinDistance = dMinDistance;
				global::A.FE map = DP.RYB.A[i];

				double dDistanceStart = map.A - dValue;
				if (dDistanceStart < 0)
					dDistanceStart = -dDistanceStart;
				if (dDistanceStart <= dMinDistance)
				{
					dMinDistance = dDistanceStart;
					if (DP.m_bReversed)
						fCoord = map.J.Right;
					else
						fCoord = map.J.Left;
				}

				double dDistanceEnd = map.C - dValue;
				if (dDistanceEnd < 0)
					dDistanceEnd = -dDistanceEnd;
				if (dDistanceEnd <= dMinDistance)
				{
					dMinDistance = dDistanceEnd;
					if (DP.m_bReversed)
						fCoord = map.J.Left;
					else
						fCoord = map.J.Right;
				}

				if (dPrevMinDistance < dMinDistance)
					break;
			}
			return fCoord;
		}
		#endregion

		#region UIC
		/// <summary>
		/// Collects target, location and size for drawing. Without restore, screen-coordinate
		/// location and target are converted to axis values in ZDC and AEC. With restore, those
		/// stored values are converted back to pixels, and a relative location's target is re-read
		/// into AEC.
		/// </summary>
		internal override void UIC(double visibleRangeMinX, double visibleRangeMaxX, out Arction.RenderingDefinitions.PointFloat pnTarget, out PointFloat pnLocation, out SizeFloat size, out SizeFloat sizeInitial, bool bRestoreFromAxisValues = false)
		{
			pnTarget = KIC(visibleRangeMinX, visibleRangeMaxX).CB();
			pnLocation = LIC(visibleRangeMinX, visibleRangeMaxX);
			size = NIC(visibleRangeMinX, visibleRangeMaxX);
			sizeInitial = size;

			if (DP != null && EP != null)
			{
				if (!bRestoreFromAxisValues)
				{
					double dX, dY;
					if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
					{
						DP.MLE((int)pnLocation.X, out dX, false);
						EP.MLE(pnLocation.Y, out dY);
						ZDC.X = dX;
						ZDC.Y = dY;
					}
					if (m_targetCoordSystem == AnnotationTargetCoordinates.ScreenCoordinates)
					{
						DP.MLE((int)pnTarget.X, out dX, false);
						AEC.X = dX;
						EP.MLE(pnTarget.Y, out dY);
						AEC.Y = dY;
					}
				}
				else
				{
					if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
					{
						pnLocation.X = DP.XMD(ZDC.X, false);
						pnLocation.Y = EP.XMD(ZDC.Y);
					}
					if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
					{
						double dX;
						DP.MLE((int)pnTarget.X, out dX, false);
						AEC.X = dX;
						double dY;
						EP.MLE(pnTarget.Y, out dY);
						AEC.Y = dY;
					}
					if (m_targetCoordSystem == AnnotationTargetCoordinates.ScreenCoordinates)
					{
						pnTarget.X = DP.XMD(AEC.X, false);
						pnTarget.Y = EP.XMD(AEC.Y);
					}
				}
			}
		}
		#endregion
		#endregion

		#region ISerializable
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			if (m_strText != null)
				return "";
			return "AnnotationXY";
		}
		#endregion

		#region Properties
		/// <summary>
		/// Index of Y-axis assigned to this series. Can be set.
		/// </summary>
		[Description("Index of Y-axis assigned to this series.")]
		[DefaultValue(0)]
		public int AssignYAxisIndex
		{
			// When an axis is resolved, its current position in the owner's list is returned,
			// which can differ from the stored index after axes are reordered.
			get
			{
				if (ExtensionsClass.SB(O, false) && EP != null)
				{
					return O.m_viewXY.m_listYAxes.IndexOf(EP);
				}
				return m_iAssignYAxisIndex;
			}
			set
			{
				// WEC runs only when QAE reports a different axis object.
				if (QAE(value))
					WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Index of X-axis assigned to this series. Can be set.
		/// </summary>
		[Description("Index of X-axis assigned to this series.")]
		[DefaultValue(0)]
		public int AssignXAxisIndex
		{
			get
			{
				if (ExtensionsClass.SB(O, false) && DP != null)
				{
					return O.m_viewXY.m_listXAxes.IndexOf(DP);
				}
				return m_iAssignXAxisIndex;
			}
			set
			{
				// WEC runs only when RAE reports a different axis object.
				if (RAE(value))
					WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Location as axis values.
		/// Used when LocationCoordinates is PointLocationAxisValues.
		/// </summary>
		[Description("Location as axis values.")]
		public PointDoubleXY LocationAxisValues
		{
			get
			{
				return m_locationAxisValues;
			}
			set
			{
				// Unlike the index setters, this setter always calls WEC, even when the same
				// instance is set again.
				SetLocationAxisValues(value);
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Main box boundaries in axis values.
		/// </summary>
		[Description("Main box boundaries in axis values.")]
		public BoundsDoubleXY AxisValuesBoundaries
		{
			get
			{
				return m_boundsAxisValues;
			}
			set
			{
				SetBoundsAxisValues(value);
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Target as axis values.
		/// </summary>
		[Description("Target as axis values.")]
		public PointDoubleXY TargetAxisValues
		{
			get
			{
				return m_pnTargetAxisValues;
			}
			set
			{
				SetTargetAxisValues(value);
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Annotation Sizing type.
		/// </summary>
		[Description("Annotation sizing type.")]
		[DefaultValue(AnnotationXYSizing.Automatic)]
		public AnnotationXYSizing Sizing
		{
			get
			{
				return m_sizing;
			}
			set
			{
				// Bounds sizing forces angle 0 and disables mouse rotation. When
				// ExtensionsClass.SB(O, false) holds, O.GJC receives a warning.
				m_sizing = value;
				if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
				{
					m_dAngle = 0;
					m_bAllowRotateByMouse = false;

					if (ExtensionsClass.SB(O, false))
						O.GJC(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, "You cannot rotate annotation when Sizing property is set to AxisValuesBoundaries.", null, false);
				}
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// If set *ClipInsideGraph=true*, will limit the annotation in graph area.
		/// </summary>
		[Description("If set, limits the annotation in graph area.")]
		[DefaultValue(true)]
		public bool ClipInsideGraph
		{
			get
			{
				return m_bLimitInsideGraphMargins;
			}
			set
			{
				m_bLimitInsideGraphMargins = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// If set *ClipWhenSweeping=true* annotation will not show up in the sweeping gap area.
		/// Applies only when X-axis ScrollMode is Sweeping.
		/// </summary>
		[Description("The annotation doesn’t show up in the sweeping gap area when enabled. Applies only when X-axis ScrollMode is Sweeping.")]
		[DefaultValue(true)]
		public bool ClipWhenSweeping
		{
			get
			{
				return m_bClipWhenXAxisSweeping;
			}
			set
			{
				m_bClipWhenXAxisSweeping = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// If set *Behind=true*, then annotation is drawn behind series or marker.
		/// </summary>
		[Description("Annotation is drawn behind series or marker if enabled.")]
		[DefaultValue(false)]
		public bool Behind
		{
			get
			{
				return m_bBehind;
			}
			set
			{
				m_bBehind = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// If set *KeepVisible=true*, then annotation is always kept in visible area.
		/// </summary>
		[Description("Keep annotation always visible.")]
		[DefaultValue(false)]
		public bool KeepVisible
		{
			get
			{
				return m_bKeepVisible;
			}
			set
			{
				m_bKeepVisible = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// If set *ClipOnScaleBreak=true*, then annotation is clipped if its' anchor point is between axis break.
		/// </summary>
		[Description("Clip if annotation is clipped at X-axis break.")]
		[DefaultValue(false)]
		public bool ClipOnScaleBreak
		{
			get
			{
				return m_bClipOnScaleBreak;
			}
			set
			{
				m_bClipOnScaleBreak = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// If set *RenderBehindAxes=true*, then annotation is rendered behind X-axes.
		/// </summary>
		[Description("Render annotation behind X-axes.")]
		[DefaultValue(true)]
		public bool RenderBehindAxes
		{
			get
			{
				return m_bRenderBehindAxes;
			}
			set
			{
				m_bRenderBehindAxes = value;
				HCC[0] = true;
				HCC[1] = true;
				WEC(this, this, 0, "");
			}
		}
		#endregion
	}
}
