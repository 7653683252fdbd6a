/*
 * Draws the 3D view's volume models, walls and 3D series through the renderer `m_rd`, as part of
 * the chart control class. A static comparer orders walls by their `WBB` value.
 * `MakeTransparencyPass` rebuilds volume models where needed, then draws those that have `QBB`
 * data, each under its own world matrix. The two wall methods rebuild flagged walls before
 * submitting their draw data. `RenderSeries3D` walks every 3D series, sends point-line and surface
 * series to separate routines and collects their text items, then draws bar series last; the
 * palette helpers write step thresholds and colours into the current shader effect as indexed
 * variables.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Series3D;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;

using SharpDX.Mathematics.Interop;
using SharpDX;
using Light3D = Arction.RenderingDefinitions.Light3D;


namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
		//sort wall function (send to back first)
		private static int CompareWallsByDistance(Arction.WinForms.Charting.Views.View3D.WallBase a, Arction.WinForms.Charting.Views.View3D.WallBase b)
		{
			// Sorts in descending order of `WBB`: for `WBB` 5 against 2 it returns -1, so the wall
			// with 5 comes first in a `List.Sort`.
			if (a.WBB > b.WBB)
				return -1;

			else if (a.WBB == b.WBB)
				return 0;

			return 1;
		}


		#region Lightning3DDraw

		
		// actual draw functions

		private void MakeTransparencyPass()
		{
			// The same list is iterated twice, first to rebuild and count, then to draw, and both
			// loops skip invisible models.
			List<VolumeModel> lstVolumeDataWithLowestWallVisibility = this.m_view3D.GUD();

			// Counts visible volumes that end up with `QBB`; lighting, transform changes and
			// drawing all run only when this count is above zero.
			int iCountBitmapVolumesWithContents = 0;
			
			//update volumes
			foreach (VolumeModel data in lstVolumeDataWithLowestWallVisibility)
			{
				if (data.m_bVisible == false)
					continue;

				// Mouse-over holds only when the view's `FS.Item` is this very model and its
				// highlight mode is not `None`.
				bool bIsMouseOver = ((this.m_view3D.FS.Item == data) && (data.m_mouseHighlight != MouseOverHighlight.None));

				// The original `Darkness` is kept so it can be put back; the hover darkening
				// subtracts 0.1 per channel, e.g. R 0.5 becomes 0.4.
				PointRGB tempDarkness = data.Darkness;

				//take mouse focus coloring into account
				if(bIsMouseOver)
					data.Darkness = new PointRGB(tempDarkness.R - .1f, tempDarkness.G - 0.1f, tempDarkness.B - 0.1f);

				//update volume
				if (data.IZ || data.QBB == null)
				{
					// A rebuild runs when `IZ` is set or `QBB` is missing, calling `YEC` with the
					// view and then `FWD`, so `FWD` sees the darkened value while hovered.
					data?.YEC(this.m_view3D);

					data.FWD();

					//restore volume base coloring if was changed by mouse hover effect
					if (bIsMouseOver)
					{
						// The darkened value is disposed before the saved one is restored; this
						// restore happens only inside the rebuild branch.
						data.Darkness?.Dispose();
						data.Darkness = tempDarkness;
					}
				}

				//enable draw since contains data and passed above creation rules
				if (data.QBB != null)
					iCountBitmapVolumesWithContents++;
			
			}
			
			
			if (iCountBitmapVolumesWithContents > 0)
			{
				// Tells `DrawVolume` whether the view and projection transforms were reset during
				// this pass.
				bool bViewChanged = false;

				//Update lighting settings
				this.m_rd.SetLighting(JRC(this.m_view3D), this.m_view3D.m_camera.VW);

				// View and projection are pushed only when the camera's `TW` or `XW` differ from
				// the cached `m_oldView` and `m_oldProjection`, which persist between passes.
				if (this.m_view3D.m_camera.TW != m_oldView || this.m_view3D.m_camera.XW != m_oldProjection)
				{
					m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.TW);
					m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.XW);
					m_oldView = this.m_view3D.m_camera.TW;
					m_oldProjection = this.m_view3D.m_camera.XW;
					bViewChanged = true;
				}

				//draw bitmap volumes
				foreach (VolumeModel data in lstVolumeDataWithLowestWallVisibility)
				{
					if (data.m_bVisible == false || data.QBB == null)
						continue;

					// Each volume uses its own world matrix `HZ`; after the loop the world is set
					// back to identity so later draws do not inherit the last volume's matrix.
					m_rd.SetTransform(TransformState.World, data.HZ);
					this.m_rd.DrawVolume(data.QBB, bViewChanged);
				}

				//identity world on end
				m_rd.SetTransform(TransformState.World, m_mtxIdentity);
			}

		}


		//Draw specific series wall (surface grid, transparent, might have waterfall)
		private void DrawSeriesWall(Arction.WinForms.Charting.Views.View3D.WallBase wall)
		{
			// Invisible walls are neither rebuilt nor drawn.
			if (wall.m_bVisible == false)
				return;

			// Walls flagged `IZ` are rebuilt with `YEC` and `GHC` before drawing, so `RBB`
			// reflects the current view.
			if (wall.IZ)
			{
				wall?.YEC(m_view3D);
				wall.GHC();
			}

			// The wall's material is set first so `RBB` is drawn with it.
			m_rd.SetMaterial(wall.m_material.UV);
			m_rd.DrawWith3DDrawData(wall.RBB);
		}

		//Draw color palette transition wall, use only 3D data, no matrix transformations
		private void DrawPaletteWall(Arction.WinForms.Charting.Views.View3D.WallBase wall)
		{
			if (wall.m_bVisible == false)
				return;

			// Same rebuild rule as `DrawSeriesWall`, but no material is set, and each of the parts
			// `TBB`, `VBB`, `SBB` and `UBB` is drawn in that order only when it is not null.
			if (wall.IZ)
			{
				wall.YEC(m_view3D);
				wall.GHC();
			}

			//draw wall with multimaterial, freeform
			if (wall.TBB != null)
			{
				m_rd.DrawWith3DDrawData(wall.TBB);
			}
			if (wall.VBB != null)
			{
				m_rd.DrawWith3DDrawData(wall.VBB);
			}
			if (wall.SBB != null)
			{
				m_rd.DrawWith3DDrawData(wall.SBB);
			}
			if (wall.UBB != null)
			{
				m_rd.DrawWith3DDrawData(wall.UBB);
			}

		}



		private void SetPaletteEffectValues(ValueRangePalette valueRangePalette)
		{
			// A null palette returns without touching the shader.
			if (valueRangePalette == null)
				return;
			int iColorPalletISize = 0;

			// `NQ`'s count is compared with `m_listSteps`' count, taken as 0 when the list is
			// null; on a mismatch, such as 3 steps against 2 entries, `RFD` runs before `NQ` is
			// read.
			if (valueRangePalette.NQ.Count != (valueRangePalette.m_listSteps != null ? valueRangePalette.m_listSteps.Count : 0))
				valueRangePalette.RFD();

			int iStepCount = valueRangePalette.NQ.Count;
			// For step i, `colorValueStep{i}_fMaxEnd` gets the step's max value as a float and
			// `colorStep{i}_fMaxEnd` its colour as a `Vector4`; e.g. step 1 writes
			// `colorValueStep1_fMaxEnd` and `colorStep1_fMaxEnd`.
			for (int step = 0; step < iStepCount; step++)
			{
				//Update shader variables
				m_rd.CurrentEffectSetValue("colorValueStep" + step.ToString() + "_fMaxEnd", (float)valueRangePalette.NQ[step].m_dMaxValue);
				m_rd.CurrentEffectSetValue("colorStep" + step.ToString() + "_fMaxEnd", ExtensionsClass.ToColor4(valueRangePalette.NQ[step].m_color).ToVector4());

				iColorPalletISize++;
			}

			// After the loop the counter equals `iStepCount`; the changes are committed only once
			// all values are set.
			m_rd.CurrentEffectSetValue("iStepCount", iColorPalletISize);
			m_rd.CurrentEffectCommitChanges();
		}


		//Set wireframe palette shader values of a 3D series
		private void SetWireframePaletteEffectValues(Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase series)
		{
			int iColorPalletISize = 0;
			bool bIsWireframedSeries = false;

			// Only the paletted wireframe or dot styles of these three series types write values;
			// any other series leaves the effect unchanged.
			if (series is Arction.WinForms.Charting.Series3D.WaterfallSeries3D)
			{
				WaterfallWireframeType wireframeType = ((Arction.WinForms.Charting.Series3D.WaterfallSeries3D)series).m_wireframeStyle;
				if (
					(wireframeType == WaterfallWireframeType.WireframePalettedByY) ||
					(wireframeType == WaterfallWireframeType.WireframePalettedByValue)
				)
				{
					bIsWireframedSeries = true;
				}
			}
			else if (series is Arction.WinForms.Charting.Series3D.SurfaceGridSeries3D)
			{
				SurfaceWireframeType3D wireframeType = ((Arction.WinForms.Charting.Series3D.SurfaceGridSeries3D)series).m_wireframeType;
				if (
					(wireframeType == SurfaceWireframeType3D.DotsPalettedByY) ||
					(wireframeType == SurfaceWireframeType3D.WireframePalettedByY) ||
					(wireframeType == SurfaceWireframeType3D.DotsPalettedByValue) ||
					(wireframeType == SurfaceWireframeType3D.WireframePalettedByValue)
				)
				{
					bIsWireframedSeries = true;
				}
			}
			else if (series is Arction.WinForms.Charting.Series3D.SurfaceMeshSeries3D)
			{
				SurfaceWireframeType3D wireframeType = ((Arction.WinForms.Charting.Series3D.SurfaceMeshSeries3D)series).m_wireframeType;
				if (
					(wireframeType == SurfaceWireframeType3D.DotsPalettedByY) ||
					(wireframeType == SurfaceWireframeType3D.WireframePalettedByY) ||
					(wireframeType == SurfaceWireframeType3D.DotsPalettedByValue) ||
					(wireframeType == SurfaceWireframeType3D.WireframePalettedByValue)
				)
				{
					bIsWireframedSeries = true;
				}
			}


			//set wireframe color palette steps

			if (bIsWireframedSeries)
			{
				// Uses the same variable names as `SetPaletteEffectValues`, but without the `RFD`
				// count check and without calling `CurrentEffectCommitChanges`.
				int iStepCount = series.m_palette.NQ.Count;
				for (int step = 0; step < iStepCount; step++)
				{
					//Update shader variables
					m_rd.CurrentEffectSetValue("colorValueStep" + step.ToString() + "_fMaxEnd", (float)series.m_palette.NQ[step].m_dMaxValue);
					m_rd.CurrentEffectSetValue("colorStep" + step.ToString() + "_fMaxEnd", ExtensionsClass.ToColor4(series.m_palette.NQ[step].m_color).ToVector4());

					iColorPalletISize++;
				}

				m_rd.CurrentEffectSetValue("iStepCount", iColorPalletISize);
			}
		}

		/// <summary>
		/// Renders 3D series and collects their text items
		/// </summary>
		/// <param name="lstVisibleAxisTextMeshes">collected text items of the series</param>
		/// <param name="a_iRenderableImageWidth">image width</param>
		/// <param name="a_iRenderableImageHeight">image height</param>

		private void RenderSeries3D(out List<BatchTextDrawItem> lstVisibleAxisTextMeshes, int a_iRenderableImageWidth, int a_iRenderableImageHeight, int textureIndex)
		{
			List<SeriesBase3D> lstOf3DSeries = m_view3D.GetAll3DSeries();

			// The out list is created before any drawing, so the caller gets an empty list when
			// there are no series.
			lstVisibleAxisTextMeshes = new List<BatchTextDrawItem>();

			List<Light3D> lightDescriptions = JRC(m_view3D);

			m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
			m_rd.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);

			foreach (SeriesBase3D series in lstOf3DSeries)
			{
				
				series.YEC(this.m_view3D);

				// Lighting, from the light list computed once above, and alpha blending are
				// reapplied before every series.
				this.m_rd.SetLighting(lightDescriptions, this.m_view3D.m_camera.VW);
				m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
				
				if (series is Arction.WinForms.Charting.Series3D.PointLineSeries3D)
				{
					// With `EL` set, culling is switched off for the point-line draw and set back
					// to `Counterclockwise` afterwards.
					if (this.EL)
					{
						m_rd.SetRenderState(RenderState.CullMode, Cull.None);
					}

					m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
					ORC(false);
					List<BatchTextDrawItem> lstTextMeshesOfSingle3DSeries = new List<BatchTextDrawItem>();

					QSC(series as PointLineSeries3D, out lstTextMeshesOfSingle3DSeries, a_iRenderableImageWidth, a_iRenderableImageHeight, textureIndex);

					lstVisibleAxisTextMeshes.AddRange(lstTextMeshesOfSingle3DSeries);

					if (this.EL)
					{
						m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
					}
				}
				else if (series is Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase)
				{

					// The effect is loaded lazily, only when a surface series finds none loaded,
					// using the image size and `textureIndex`.
					if (m_rd.CurrentEffectLoaded() == false)
					{
						m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.PhongLighting_R4G4, new int[] { a_iRenderableImageWidth, a_iRenderableImageHeight, textureIndex, 0 }));

						if (m_rd.CurrentEffectLoaded())
						{
							m_rd.CurrentEffectSetTechnique("Main");
							m_rd.CurrentEffectSetValue("_mtxProjection", this.m_view3D.m_camera.JX);
							m_rd.CurrentEffectSetValue("_mtxView", this.m_view3D.m_camera.VW);
							m_rd.CurrentEffectSetValue("_iReflectionPassType", 0); //always real draw
							// View volume minimums are half the dimensions, negated: an `m_fX` of
							// 200 gives -100.
							m_rd.CurrentEffectSetValue("_fViewVolumeMinX", -this.m_view3D.m_dimensions.m_fX / 2);
							m_rd.CurrentEffectSetValue("_fViewVolumeMinY", -this.m_view3D.m_dimensions.m_fY / 2);
							m_rd.CurrentEffectSetValue("_fViewVolumeMinZ", -this.m_view3D.m_dimensions.m_fZ / 2);
							// Culling inside the shader follows `EL`: 1 when it is set, 0
							// otherwise.
							m_rd.CurrentEffectSetValue("_bEnableCulling", EL ? 1 : 0); 
							m_rd.CurrentEffectCommitChanges();
							
							NRC(m_view3D);
						}

					}

					List<BatchTextDrawItem> lstTextMeshesOfSingle3DSeries = new List<BatchTextDrawItem>();

					// Surface series are always drawn with culling off, whatever `EL` is, and
					// `Counterclockwise` is restored after `PSC`.
					m_rd.SetRenderState(RenderState.CullMode, Cull.None);

					// If loading failed, a message goes through `GJC`, and lighting and the view
					// and projection transforms are set directly before drawing goes on.
					if (m_rd.CurrentEffectLoaded() == false)
					{
						GJC(MessageSeverity.Information, MessageType.ShaderModel3NotSupported, this, "This LightningChart run-time installation extracts files to temporary folders during run-time. This is to avoid registration processes.", "", false, null);
						this.m_rd.SetLighting(lightDescriptions, this.m_view3D.m_camera.VW);
						m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.TW);
						m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.XW);
					}

					var surfaceSeries = series as Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase;

					// A series can opt out of depth testing through `m_bDisableZTest`.
					if (surfaceSeries.m_bDisableZTest)
					{
						m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
					}
					else
					{
						m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
					}

					ORC(surfaceSeries.m_bSuppressLighting);

					PSC(surfaceSeries, out lstTextMeshesOfSingle3DSeries);
					m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);

					lstVisibleAxisTextMeshes.AddRange(lstTextMeshesOfSingle3DSeries);
				}

				//Always reset to default
				m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
				// After each series the Z buffer and `ORC(false)` are reset, so the next series
				// starts from the default state.
				ORC(false);
			}

			// Bar series are drawn after the loop, through `YSC` and then `SSC`, with the same
			// `EL` culling toggle as point-line series.
			List<BarSeries3D> lstOfBarSeries = this.m_view3D.EUD();

			if (lstOfBarSeries.Count > 0)
			{
				if (this.EL)
				{
					m_rd.SetRenderState(RenderState.CullMode, Cull.None);
				}

				YSC(lstOfBarSeries);
				SSC(lstOfBarSeries);
				
				if (this.EL)
				{
					m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
				}
			}
		}

		#endregion
	}
}
