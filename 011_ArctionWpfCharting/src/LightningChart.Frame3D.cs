/*
 * Renders one frame of the 3D chart view. Draw3D returns early when the rendering device or any
 * required part of the view is missing. Otherwise it sets depth, blend and clip state around the
 * axes rectangle, loads a surface effect whose parameters come from palette sizes and light
 * counts, and draws annotations, axes, series, models, texts, the zoom box, the orientation arrow
 * and overlays in a fixed order. The text batches and rectangles it produces are stored in the
 * wtelr through wtelv fields at the end. DrawXYZOrientationArrow temporarily swaps in the camera's
 * arrow matrices, and DrawZoomBox3D draws the zoom-box meshes with lighting and then restores
 * default render states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.Drawing.Text;
using System.Windows.Interop;
using System.Windows.Media;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using static System.FormattableString;
using static Arction.Wpf.Charting.LightningChart;
using static Arction.RenderingEngine.RenderingEngineBase;
using Color = System.Windows.Media.Color;
using DashStyle = System.Drawing.Drawing2D.DashStyle;
using Point = System.Windows.Point;
using Colors = System.Windows.Media.Colors;
using SizeB = SharpDX.Size2;
using Image = System.Windows.Controls.Image;
using RectangleB = SharpDX.Rectangle;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// WPF UserControl for charting with extreme performance.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		#region internal methods

		/// <summary>
		/// Runs the whole 3D frame in one pass and clears the view's need-render state only when
		/// every step has run; each early return leaves that state set.
		/// </summary>
		void Draw3D()
		{
			// The lists kept from the previous frame are cleared before any early return, so a
			// skipped frame leaves no stale text batches in wtelt and wtelu.
			wtelt?.Clear();
			wtelu?.Clear();
			if(
				m_rd == null || // rendering engine not ready
				m_view3D == null || // No chart
				m_view3D.m_dimensions == null || 
				m_view3D.m_camera == null || 
				m_view3D.m_zoomPanOptions == null ||
				m_view3D.m_orientationArrowsOptions == null ||
				m_view3D.XAxisPrimary3D == null ||
				m_view3D.YAxisPrimary3D == null ||
				m_view3D.ZAxisPrimary3D == null ||
				_featureNumbers == null
				)
						return;

			m_rd.InitializeXYDraw();

			// WpfPrepare3DRendering can leave m_rd, the view or its camera null, so these are
			// checked again before anything uses them.
			WpfPrepare3DRendering();
			if ( m_rd == null ||
				 m_view3D == null ||
				 m_view3D.m_camera == null )
				return;

			m_view3D.PrepareSeries3DContent(this);

			// Tick positions are recomputed only when flagged, and the flag is then cleared, so
			// later frames skip this work until something sets the flag again.
			if (m_view3D.bits.HasFlag(View3DState.NeedRecalcAxisTicks))
			{
				m_view3D.RecalcAxisTickPositions();
				m_view3D.bits &= ~View3DState.NeedRecalcAxisTicks;
			}

			{ // Set some default render states
				// Depth testing is off and the clip rect is empty while the render dimensions are
				// updated; z-buffering is switched on only after the margins are applied.
				m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
				m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud.ToRenderingShadeMode()); // Gouraud

				RectangleRD prevSVp = RectangleRD.Empty;
				m_rd.SetClipRect(prevSVp);
			}

			UpdateRenderDimensions();

			// The result is held in tempVar and published to wtelv only at the end of the frame.
			var tempVar = m_view3D.PrepareIntensityInterpolation(wteik, wtejf);

			m_rd.SetMargins(m_view3D.m_iMarginLeft, m_view3D.m_iMarginTop, m_view3D.m_iMarginRight, (float)m_view3D.m_iMarginBottom);
			m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);

			RectangleRD axesRectangle = m_view3D.m_axesRect3DScreenRelative;
			// The previous viewport is kept so it can be restored before the orientation arrow is
			// drawn and again at the end.
			RectangleRD prevScVp = m_rd.SetViewPort(axesRectangle);
			m_rd.SetClipRect(axesRectangle);

			m_view3D.ResetViewMatrix();

			m_rd.PrepareFor3D(m_view3D.m_bUseFlatShading);

			m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.viewProjectionMatrix);
			m_rd.EnableAntiAlias(true);
			// Count surface grid series types
			int n3DSurfaceGridSeriesCount = m_view3D.m_listSurfaceGridSeries3D != null ? m_view3D.m_listSurfaceGridSeries3D.Count : 0;
			int n3DSurfaceMeshSeriesCount = m_view3D.m_listSurfaceMeshSeries3D != null ? m_view3D.m_listSurfaceMeshSeries3D.Count : 0;
			int n3DWaterfallSeriesCount = m_view3D.m_listWaterfallSeries3D != null ? m_view3D.m_listWaterfallSeries3D.Count : 0;
			bool bSurfaceGrids = n3DSurfaceGridSeriesCount > 0 || n3DSurfaceMeshSeriesCount > 0 || n3DWaterfallSeriesCount > 0;

			if(m_view3D.m_listPointLineSeries3D != null)
			{
				if (0 < m_view3D.m_listPointLineSeries3D.Count)
				{
					foreach (PointLineSeries3D ser in m_view3D.m_listPointLineSeries3D)
					{
						// Series whose size vectors are still null are prepared here so that size
						// data exists before drawing. The loop stops at the first
						// CompactPointsColor series, so series after it are not prepared here.
						if (ser.m_v3Size == null || ser.m_v3SecondSize == null)
							ser.PrepareSeries3DContent(m_view3D);

						if(ser.m_pointsType == PointsType3D.CompactPointsColor)
						{
							bSurfaceGrids = true;
							break;
						}
					}
				}
			}

			var surfaceSeries = m_view3D.GetAll3DSurfaceSeries();
			// The lookup width is the largest palette step count plus one across all surface
			// series. For example, palettes with 3 and 7 steps give 8, a series without a step
			// list contributes 1, and with no surface series the width stays 0.
			int nGridColorLookUpPixelWidth = 0;
			foreach (var ser in surfaceSeries)
			{
				int iWidth = ser.m_palette.m_listSteps != null ? ser.m_palette.m_listSteps.Count + 1 : 1;
				if (iWidth > nGridColorLookUpPixelWidth)
					nGridColorLookUpPixelWidth = iWidth;
			}

			// Only enabled lights are prepared and counted. Directional and PointOfLight lights go
			// into separate counters, other types are prepared but not counted, and
			// nExtraAmbiendLights is passed as 0.
			int nExtraAmbiendLights = 0, nDirectionalLights = 0, nSpotLights = 0;
			if (m_view3D.m_listLights != null)
			{
				foreach (Views.View3D.Light3D light in m_view3D.m_listLights ?? Enumerable.Empty<Views.View3D.Light3D>())
				{
					if (light.m_bEnabled)
					{
						light?.PrepareSeries3DContent(m_view3D);
						if (light.m_type == LightType.Directional)
							nDirectionalLights++;
						else if (light.m_type == LightType.PointOfLight)
							nSpotLights++;
					}
				}
			}
			// wtelq carries the clip-on-axes-range setting through the rest of the frame: it
			// drives the AnimatingOntoAxis effect value and the setting and resetting of the six
			// clip planes.
			wtelq = m_view3D.m_bClipDrawingOnAxesRange;

			#region effect

			// Prepare universal 3D effect
			if (m_view3D.m_zoomPanOptions.m_bAutoFit)
			{
				// Auto-fit sets all three primary axis ranges before the effect and the axes are
				// drawn, so this frame already uses the fitted ranges. When GetAutoFitRange
				// returns false, the ranges stay as they were.
				if (m_view3D.m_zoomPanOptions.GetAutoFitRange(out PointDouble3D min, out PointDouble3D max))
				{
					m_view3D.XAxisPrimary3D.SetRange(min.X, max.X);
					m_view3D.YAxisPrimary3D.SetRange(min.Y, max.Y);
					m_view3D.ZAxisPrimary3D.SetRange(min.Z, max.Z);
				}
			}
			if (bSurfaceGrids)
			{
				// The effect is loaded with the lookup width and the light counts as parameters,
				// so a change in palette steps or in the number of lights asks for a different
				// effect.
				m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.Surface3D, new int[] { nGridColorLookUpPixelWidth, nDirectionalLights, nSpotLights, nExtraAmbiendLights }));

				if (m_rd.CurrentEffectLoaded())
				{
					m_rd.CurrentEffectSetTechnique("Render");
					m_rd.CurrentEffectSetValue("View_Projection_Matrix", m_view3D.m_camera.viewProjectionMatrix); // Setting Effect variables
					m_rd.CurrentEffectSetValue("Eye_Position", m_view3D.m_camera.m_viewV);
					m_rd.CurrentEffectSetValue("WorldYOffset", 0);
					// Each world min offset is minus half of a box dimension, so the box is
					// centred on the origin; a width of 200, for example, gives WorldXMinOffset
					// -100.
					m_rd.CurrentEffectSetValue("WorldXMinOffset", (float)(-m_view3D.m_dimensions.m_dWidth / 2.0));
					m_rd.CurrentEffectSetValue("WorldYMinOffset", (float)(-m_view3D.m_dimensions.m_dHeight / 2.0));
					m_rd.CurrentEffectSetValue("WorldZMinOffset", (float)(-m_view3D.m_dimensions.m_dDepth / 2.0));
					m_rd.CurrentEffectSetValue("AnimatingOntoAxis", wtelq ? 1 : 0);
					m_rd.CurrentEffectCommitChanges();

					// Draw drawables
					DrawColorLookupStrips(m_view3D);
				}
			}

			#endregion

			{ // Set opaque blend state
				// With One/Zero blending, annotations and axes are drawn opaque; alpha blending is
				// restored right after them.
				m_rd.SetRenderState(RenderState.SourceBlend, BlendOption.One);
				m_rd.SetRenderState(RenderState.DestinationBlend, BlendOption.Zero);
			}
			DrawAnnotations3D();

			List<BatchTextDrawItem> axisArea3D;
			DrawAxes3D(out axisArea3D);

			{ // Setting blending back to default
				m_rd.SetRenderState(RenderState.SourceBlend, BlendOption.SourceAlpha);
				m_rd.SetRenderState(RenderState.DestinationBlend, BlendOption.InverseSourceAlpha);
			}

			// The closest-distance search runs only on request and clears the request at the end,
			// so it is done once per request rather than on every frame.
			if (m_view3D.m_bHandleSeriesBoundingBoxClosestMousePosition)
			{
				// Finds the smallest squared distance from the camera position m_viewV to any
				// vertex from GetSeriesBoundingBoxMouseMoveVertices; if there are no vertices it
				// stays float.MaxValue.
				m_view3D.m_fSeriesBoundingBoxClosestDistanceSq = float.MaxValue;
				float fNewDistance = float.MaxValue;

				SharpDX.Vector3[] v3s = GetSeriesBoundingBoxMouseMoveVertices();

				int count = v3s.Length;
				for (int i = 0; i < count; i++)
				{
					fNewDistance = (float)SharpDX.Vector3.DistanceSquared(v3s[i], m_view3D.m_camera.m_viewV);
					if (fNewDistance < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
						m_view3D.m_fSeriesBoundingBoxClosestDistanceSq = fNewDistance;
				}

				// Each visible wall is prepared, has its vertex order reversed when flagged, and
				// is appended in the fixed order back, front, bottom, top, left, right.
				List<WallBase> visibleWallsSortedByDistance = new List<WallBase>();
				if (m_view3D.m_wallBack != null && m_view3D.m_wallBack.m_bVisible)
				{
					m_view3D.m_wallBack.PrepareSeries3DContent(m_view3D); // Calculate world coordinates to m_listBoxVertices3D
					visibleWallsSortedByDistance.Add(m_view3D.m_wallBack);
					if (m_view3D.m_wallBack.m_bReversedVertexOrder)
						m_view3D.m_wallBack.ReverseShapeVertexOrder();
				}
				if (m_view3D.m_wallFront != null && m_view3D.m_wallFront.m_bVisible)
				{
					m_view3D.m_wallFront.PrepareSeries3DContent(m_view3D); // Calculate world coordinates to m_listBoxVertices3D
					visibleWallsSortedByDistance.Add(m_view3D.m_wallFront);
					if (m_view3D.m_wallFront.m_bReversedVertexOrder)
						m_view3D.m_wallFront.ReverseShapeVertexOrder();
				}
				if (m_view3D.m_wallBottom != null && m_view3D.m_wallBottom.m_bVisible)
				{
					m_view3D.m_wallBottom.PrepareSeries3DContent(m_view3D); // Calculate world coordinates to m_listBoxVertices3D
					visibleWallsSortedByDistance.Add(m_view3D.m_wallBottom);
					if (m_view3D.m_wallBottom.m_bReversedVertexOrder)
						m_view3D.m_wallBottom.ReverseShapeVertexOrder();
				}
				if (m_view3D.m_wallTop != null && m_view3D.m_wallTop.m_bVisible)
				{
					m_view3D.m_wallTop.PrepareSeries3DContent(m_view3D); // Calculate world coordinates to m_listBoxVertices3D
					visibleWallsSortedByDistance.Add(m_view3D.m_wallTop);
					if (m_view3D.m_wallTop.m_bReversedVertexOrder)
						m_view3D.m_wallTop.ReverseShapeVertexOrder();
				}
				if (m_view3D.m_wallLeft != null && m_view3D.m_wallLeft.m_bVisible)
				{
					m_view3D.m_wallLeft.PrepareSeries3DContent(m_view3D); // Calculate world coordinates to m_listBoxVertices3D
					visibleWallsSortedByDistance.Add(m_view3D.m_wallLeft);
					if (m_view3D.m_wallLeft.m_bReversedVertexOrder)
						m_view3D.m_wallLeft.ReverseShapeVertexOrder();
				}
				if (m_view3D.m_wallRight != null && m_view3D.m_wallRight.m_bVisible)
				{
					m_view3D.m_wallRight.PrepareSeries3DContent(m_view3D); // Calculate world coordinates to m_listBoxVertices3D
					visibleWallsSortedByDistance.Add(m_view3D.m_wallRight);
					if (m_view3D.m_wallRight.m_bReversedVertexOrder)
						m_view3D.m_wallRight.ReverseShapeVertexOrder();
				}

				// The wall list and the closest distance found above together decide the wall
				// centres stored for the view.
				m_view3D.m_listWallCenter3DsClosestFirst = GetNonFullCoveringWallCenter3Ds(visibleWallsSortedByDistance, m_view3D.m_fSeriesBoundingBoxClosestDistanceSq);
				m_view3D.m_bHandleSeriesBoundingBoxClosestMousePosition = false;
			}

			// Do 3D drawings
			m_rd.SetRenderState(RenderState.Lighting, true);

			// This series pass, called with false, runs before the clip planes are configured; the
			// pass called with true comes after clipping is switched off again.
			Draw3DSeries(false);

			#region clipping

			// Clip series within the 3d box if user so wishes
			if (wtelq)
			{
				// Each pair of planes bounds one axis at plus or minus half the box size. Under
				// the usual a·x+b·y+c·z+d ≥ 0 test, a width of 200 gives planes (-1,0,0,100) and
				// (1,0,0,100), which keep x between -100 and 100.
				m_rd.SetClipPlane(0, new SharpDX.Mathematics.Interop.RawVector4(-1f, 0f, 0f, (float)(m_view3D.m_dimensions.m_dWidth / 2.0)));
				m_rd.SetClipPlane(1, new SharpDX.Mathematics.Interop.RawVector4(1f, 0f, 0f, (float)(m_view3D.m_dimensions.m_dWidth / 2.0)));
				m_rd.SetClipPlane(2, new SharpDX.Mathematics.Interop.RawVector4(0f, 0f, -1f, (float)(m_view3D.m_dimensions.m_dDepth / 2.0)));
				m_rd.SetClipPlane(3, new SharpDX.Mathematics.Interop.RawVector4(0f, 0f, 1f, (float)(m_view3D.m_dimensions.m_dDepth / 2.0)));
				m_rd.SetClipPlane(4, new SharpDX.Mathematics.Interop.RawVector4(0f, -1f, 0f, (float)(m_view3D.m_dimensions.m_dHeight / 2.0)));
				m_rd.SetClipPlane(5, new SharpDX.Mathematics.Interop.RawVector4(0f, 1f, 0f, (float)(m_view3D.m_dimensions.m_dHeight / 2.0)));

				// Bits 0 to 5 enable planes 0 to 5, which gives the mask 63.
				const int renderStateBits = (1 << 0) | (1 << 1) | (1 << 2) | (1 << 3) | (1 << 4) | (1 << 5);
				m_rd.SetRenderState(RenderState.ClipPlaneEnable, renderStateBits);
			}
			else
				m_rd.SetRenderState(RenderState.ClipPlaneEnable, 0);

			#endregion

			List<BatchTextDrawItem> dataCursor3DList = null;
			m_rd.SetRenderState(RenderState.Lighting, true);
			// Models, data-cursor text batches and the zoom box are drawn only when
			// _featureNumbers[10] is positive; otherwise dataCursor3DList stays null and is
			// published as null.
			if (_featureNumbers[10] > 0)
			{
				// Models ordered BeforeSeries and AfterSeries are drawn on either side of the text
				// batch preparation.
				Draw3DModels(MeshModelRenderingOrder.BeforeSeries);

				dataCursor3DList = new List<BatchTextDrawItem>();
				Prepare3DTextRenderingBatches(out dataCursor3DList, nGridColorLookUpPixelWidth, nDirectionalLights, nSpotLights);

				Draw3DModels(MeshModelRenderingOrder.AfterSeries);

				m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
			}

			// Reset effect colors
			if (m_rd.CurrentEffectLoaded())
			{
				// Ambient and emissive are reset to white and specular to black, so values left
				// over from series drawing do not tint the text drawing that follows.
				m_rd.CurrentEffectSetValue("Ambient", new SharpDX.Mathematics.Interop.RawColor4(1f, 1f, 1f, 1.0f));
				m_rd.CurrentEffectSetValue("Specular", new SharpDX.Mathematics.Interop.RawColor4(0, 0, 0, 1.0f));
				m_rd.CurrentEffectSetValue("Emissive", new SharpDX.Mathematics.Interop.RawColor4(1f, 1f, 1f, 1.0f));
				m_rd.CurrentEffectCommitChanges();
			}
			// Text drawings and annotations
			m_rd.SetViewPort(axesRectangle);
			// Viewport, clip rect and matrices are set again because the drawing passes above may
			// have changed them.
			m_rd.SetClipRect(axesRectangle);
			m_view3D.ResetViewMatrix();
			m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.viewProjectionMatrix);
			if (_featureNumbers[10] > 0)
			{
				m_rd.SetRenderState(RenderState.Lighting, true);
				Draw3DSeriesTexts();
				Draw3DModelTexts();
			}
			// Reset normal states
			if (wtelq)
				m_rd.SetRenderState(RenderState.ClipPlaneEnable, 0);

			// The clip planes are already off at this point, so the second series pass and the
			// zoom box are not clipped to the box.
			m_rd.SetRenderState(RenderState.Lighting, true);
			Draw3DSeries(true);
			if (_featureNumbers[10] > 0)
			{
				DrawZoomBox3D();
			}
			// The orientation arrow is drawn with the previous viewport and no clip rect, which
			// lets it sit outside the axes rectangle.
			m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
			m_rd.SetViewPort(prevScVp);
			m_rd.SetClipRect(RectangleRD.Empty);

			if(m_view3D.m_orientationArrowsOptions.m_bArrowVisible)
				DrawXYZOrientationArrow();

			// The axes viewport and counter-clockwise culling are restored before the overlays,
			// which are drawn only when _featureNumbers[17] is positive.
			m_rd.SetViewPort(axesRectangle);
			m_rd.SetClipRect(axesRectangle);
			m_view3D.ResetViewMatrix();

			m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.CCW);

			if (_featureNumbers[17] > 0)
			{
				Draw3DOverlays();
			}

			m_rd.SetViewPort(prevScVp);

			// These fields are written last, so they hold this frame's values only when the whole
			// method has run.
			wtelr = axesRectangle;
			wtels = prevScVp;
			wtelt = dataCursor3DList;
			wtelu = axisArea3D;
			wtelv = tempVar;

			m_rd.InitializeXYDraw();
			// Registration runs only while wtefp is false.
			if (!wtefp)
				WpfRegister3DView(); //need for mouse interaction

			// Data cursors outside the container are drawn only on a valid device and when
			// m_bHaveMousePosition is set.
			if (m_rd != null &&  m_rd.IsValidDevice() && m_view3D != null && m_bHaveMousePosition)
			{
				// The stored mouse position is narrowed to floats for the data-cursor drawing.
				PointFloat temp = new PointFloat((float)m_mousePosition.X, (float)m_mousePosition.Y);
				m_view3D.m_dataCursor.PrepareLists(0, nDirectionalLights, nSpotLights);
				WpfDraw3DDataCursorsOutsideContainer(m_view3D.m_dataCursor, temp, false);
			}

			// ClearNeedRender is the final step, reached only after every drawing pass has
			// completed.
			m_view3D.ResetViewMatrix();
			m_view3D.ClearNeedRender();
		}

		/// <summary>
		/// Draws three axis-coloured lines with cone tips at a fixed screen spot near the
		/// bottom-left margin, sized in world units so that they keep a constant on-screen length.
		/// </summary>
		void DrawXYZOrientationArrow()
		{
			m_rd.SetTransform(TransformState.View, m_view3D.m_camera.viewMatrix);
			// The camera projection and view-projection matrices are saved and replaced by the
			// arrow matrices while drawing, then put back at the end.
			SharpDX.Matrix mProjection = m_view3D.m_camera.projectionMatrix;
			m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.arrowProjectionMatrix);
			SharpDX.Matrix mViewProjection = m_view3D.m_camera.viewProjectionMatrix;
			m_view3D.m_camera.viewProjectionMatrix = m_view3D.m_camera.arrowViewProjectionMatrix;


			float fLen = (float)m_view3D.m_orientationArrowsOptions.m_dArrowLength;
			float fMargin = 10;
			// The anchor sits margin plus arrow length in from the left and up from the bottom;
			// for example, a length of 30 and a left margin of 40 give X = 80.
			var v2Left = new SharpDX.Vector2(fLen + fMargin + m_view3D.m_iMarginLeft, wtefq - fLen - fMargin - m_view3D.m_iMarginBottom);

			SharpDX.Vector3 unprojectStart = new SharpDX.Vector3(v2Left.X, v2Left.Y, 0);
			SharpDX.Vector3 unprojectEnd = new SharpDX.Vector3(v2Left.X, v2Left.Y, 1);
			// Unprojecting the same screen point at depth 0 and at depth 1 gives a ray, with wtefr
			// and wtefq as viewport width and height; the arrow origin lies 100 world units along
			// that ray from the near point.
			var v3UnprojectedStart = SharpDX.Vector3.Unproject(unprojectStart, 0, 0, wtefr, wtefq, 0, 1, m_view3D.m_camera.viewProjectionMatrix);
			var v3UnprojectedDir = SharpDX.Vector3.Unproject(unprojectEnd, 0, 0, wtefr, wtefq, 0, 1, m_view3D.m_camera.viewProjectionMatrix) - v3UnprojectedStart;
			v3UnprojectedDir.Normalize();
			var v3Coord = v3UnprojectedStart + v3UnprojectedDir * 100; //will be one arrow tip coordinate

			var listLights = WpfGetLights(wteem);
			m_rd.SetLighting(listLights, wteem.m_camera.m_viewV);

			WpfSetDrawingParameters3D(false);
			m_rd.SetRenderState(RenderState.ZEnable, true);

			// Six points offset by fMargin/2 = 5 along each axis are projected to the screen; the
			// longest projected 10-unit segment gives the number of pixels per 10 world units.
			SharpDX.Vector2 v2XMin = wteem.ProjectAndScaleTo2DClipped(new SharpDX.Vector3(v3Coord.X - fMargin / 2f, v3Coord.Y, v3Coord.Z), false);
			SharpDX.Vector2 v2XMax = wteem.ProjectAndScaleTo2DClipped(new SharpDX.Vector3(v3Coord.X + fMargin / 2f, v3Coord.Y, v3Coord.Z), false);
			SharpDX.Vector2 v2YMin = wteem.ProjectAndScaleTo2DClipped(new SharpDX.Vector3(v3Coord.X, v3Coord.Y - fMargin / 2f, v3Coord.Z), false);
			SharpDX.Vector2 v2YMax = wteem.ProjectAndScaleTo2DClipped(new SharpDX.Vector3(v3Coord.X, v3Coord.Y + fMargin / 2f, v3Coord.Z), false);
			SharpDX.Vector2 v2ZMin = wteem.ProjectAndScaleTo2DClipped(new SharpDX.Vector3(v3Coord.X, v3Coord.Y, v3Coord.Z - fMargin / 2f), false);
			SharpDX.Vector2 v2ZMax = wteem.ProjectAndScaleTo2DClipped(new SharpDX.Vector3(v3Coord.X, v3Coord.Y, v3Coord.Z + fMargin / 2f), false);
			double fXDist = (v2XMax.X - v2XMin.X) * (v2XMax.X - v2XMin.X) + (v2XMax.Y - v2XMin.Y) * (v2XMax.Y - v2XMin.Y);
			double fYDist = (v2YMax.X - v2YMin.X) * (v2YMax.X - v2YMin.X) + (v2YMax.Y - v2YMin.Y) * (v2YMax.Y - v2YMin.Y);
			double fZDist = (v2ZMax.X - v2ZMin.X) * (v2ZMax.X - v2ZMin.X) + (v2ZMax.Y - v2ZMin.Y) * (v2ZMax.Y - v2ZMin.Y);
			double fPixelDist;
			if (fXDist > fYDist)
			{
				if (fXDist > fZDist)
					fPixelDist = Math.Sqrt(fXDist);
				else
					fPixelDist = Math.Sqrt(fZDist);
			}
			else if (fYDist > fZDist)
				fPixelDist = Math.Sqrt(fYDist);
			else
				fPixelDist = Math.Sqrt(fZDist);

			// Scaling by fMargin/fPixelDist turns pixel sizes into world units: if 10 world units
			// span 20 pixels, a length of 30 pixels becomes 15 world units.
			float fLenFixed = fLen * fMargin / (float)fPixelDist;
			float fWidthFixed = (float)m_view3D.m_orientationArrowsOptions.m_dArrowWidth * fMargin / (float)fPixelDist;

			var vLines0 = new SharpDX.Vector3[2];
			vLines0[0] = v3Coord;
			vLines0[1] = v3Coord + new SharpDX.Vector3(fLenFixed, 0f, 0f);
			var vLines1 = new SharpDX.Vector3[2];
			vLines1[0] = v3Coord;
			vLines1[1] = v3Coord + new SharpDX.Vector3(0f, fLenFixed, 0f);
			var vLines2 = new SharpDX.Vector3[2];
			vLines2[0] = v3Coord;
			vLines2[1] = v3Coord + new SharpDX.Vector3(0f, 0f, fLenFixed);
			var linesData = m_rd.MakeLineDrawData3D(vLines0, true, fWidthFixed, LineOptimization.MD_LINE_NONE, unchecked((LinePattern)(-1)), 1, LineAntialias.MD_ANTIALIAS_NONE, m_view3D.m_orientationArrowsOptions.m_arrowXColor, LineJointMitering.MD_LINE_MITER);
			var linesData1 = m_rd.MakeLineDrawData3D(vLines1, true, fWidthFixed, LineOptimization.MD_LINE_NONE, unchecked((LinePattern)(-1)), 1, LineAntialias.MD_ANTIALIAS_NONE, m_view3D.m_orientationArrowsOptions.m_arrowYColor, LineJointMitering.MD_LINE_MITER);
			var linesData2 = m_rd.MakeLineDrawData3D(vLines2, true, fWidthFixed, LineOptimization.MD_LINE_NONE, unchecked((LinePattern)(-1)), 1, LineAntialias.MD_ANTIALIAS_NONE, m_view3D.m_orientationArrowsOptions.m_arrowZColor, LineJointMitering.MD_LINE_MITER);
			// The Y cone uses only a translation, while the X cone is rotated -90° about Z and the
			// Z cone +90° about X, which turns a cone along +Y onto +X and +Z.
			var matPos = SharpDX.Matrix.RotationZ(-(float)Math.PI / 2f) * SharpDX.Matrix.Translation(vLines0[1]);
			var dataArrowCone = m_rd.MakeConeDrawData3D(fWidthFixed * 3.0f, fLenFixed / 5.0f, 20, matPos, m_view3D.m_orientationArrowsOptions.m_arrowXColor);
			matPos = SharpDX.Matrix.Translation(vLines1[1]);
			var dataArrowCone1 = m_rd.MakeConeDrawData3D(fWidthFixed * 3.0f, fLenFixed / 5.0f, 20, matPos, m_view3D.m_orientationArrowsOptions.m_arrowYColor);
			matPos = SharpDX.Matrix.RotationX((float)Math.PI / 2f) * SharpDX.Matrix.Translation(vLines2[1]);
			var dataArrowCone2 = m_rd.MakeConeDrawData3D(fWidthFixed * 3.0f, fLenFixed / 5.0f, 20, matPos, m_view3D.m_orientationArrowsOptions.m_arrowZColor);

			m_rd.DrawWith3DDrawData(linesData);
			m_rd.DrawWith3DDrawData(linesData1);
			m_rd.DrawWith3DDrawData(linesData2);
			m_rd.DrawWith3DDrawData(dataArrowCone);
			m_rd.DrawWith3DDrawData(dataArrowCone1);
			m_rd.DrawWith3DDrawData(dataArrowCone2);
			// The draw data is built anew on every call and disposed right after drawing.
			DrawData.DisposeAndNull(ref linesData);
			DrawData.DisposeAndNull(ref linesData1);
			DrawData.DisposeAndNull(ref linesData2);
			DrawData.DisposeAndNull(ref dataArrowCone);
			DrawData.DisposeAndNull(ref dataArrowCone1);
			DrawData.DisposeAndNull(ref dataArrowCone2);

			m_rd.DisableLights();

			// The saved projection and view-projection are restored so that later passes see the
			// main camera again.
			m_rd.SetTransform(TransformState.Projection, mProjection);
			m_view3D.m_camera.viewProjectionMatrix = mViewProjection;
			m_rd.SetRenderState(RenderState.ZEnable, false);
		}

		/// <summary>
		/// Does nothing when the style is NONE or there is no styling data. The filled box is drawn
		/// only when the frustum colour has a positive alpha, while the wireframe is always drawn.
		/// Culling is off during drawing, then specular off, black ambient, the default wireframe
		/// material, disabled lights and CCW culling are restored.
		/// </summary>
		void DrawZoomBox3D()
		{
			if(m_view3D == null || m_view3D.m_zoomBoxStyle == ZoomBoxStyle.NONE)
				return;

			if(m_view3D.m_zoomBoxStylingData != null)
			{
				var listLights = WpfGetLights(m_view3D);
				m_rd.SetLighting(listLights, m_view3D.m_camera.m_viewV);

				m_rd.SetTransform(TransformState.View, m_view3D.m_camera.viewMatrix);
				m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.projectionMatrix);
				m_rd.SetTransform(TransformState.World, SharpDX.Matrix.Identity);
				m_rd.SetRenderState(RenderState.SpecularEnable, true);
				m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.None);

				var mat = new Arction.RenderingEngine.RenderingEngineBase.Material();
				mat.m_diffuseColor = m_view3D.m_zoomPanOptions.m_frustimTransparent;
				m_rd.SetMaterial(mat);

				if (0 < m_view3D.m_zoomPanOptions.m_frustimTransparent.A)
					m_rd.DrawWith3DDrawData(m_view3D.m_zoomBoxStylingData);
				m_rd.DrawWith3DDrawData(m_view3D.m_zoomBoxWireframeStylingData);

				m_rd.SetRenderState(RenderState.SpecularEnable, false);
				m_rd.SetRenderState(RenderState.Ambient, ColorRD.Black.ToArgb());
				m_rd.SetMaterial(m_view3D.m_wireframeDefaultMaterial);
				m_rd.DisableLights();
				m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.CCW);
			}
		}

		/// <summary>
		/// Builds a line list from the origin along dir, scaled by half the box width; a width of
		/// 200 with dir (0,1,0), for example, ends at (0,100,0). The draw data is disposed right
		/// after the draw.
		/// </summary>
		void DrawXYZLines(ColorRD color, SharpDX.Vector3 dir)
		{
			var halfSpan = (float)(m_view3D.m_dimensions.m_dWidth / 2);
			var vecs = new SharpDX.Vector3[6];
			vecs[0] = new SharpDX.Vector3(0, 0, 0);
			vecs[1] = dir * halfSpan;
			vecs[2] = new SharpDX.Vector3(0, 0, 0);
			vecs[3] = dir * halfSpan;
			vecs[4] = new SharpDX.Vector3(0, 0, 0);
			vecs[5] = dir * halfSpan;
			var dataLine = m_rd.MakeLineDrawData3D(vecs, true, 1f, LineOptimization.MD_LINE_LIST, unchecked((LinePattern)(-1)), 1, LineAntialias.MD_ANTIALIAS_NONE, color, LineJointMitering.MD_LINE_MITER);
			m_rd.DrawWithDrawData(dataLine);
			DrawData.Dispose(dataLine);
		}
		#endregion
	}
}
