/*
 * Draws the 3D view's rectangles and polygons through the m_rd renderer with fixed-function
 * lighting, and also draws a box at the camera target and the series walls held in m_view3D.BYB.
 * The rectangle and polygon renderers split visible items into opaque and translucent lists. They
 * sort the translucent ones farthest-first with the camera-distance comparers and draw them after
 * the opaque ones. Fixed-function light lists come from JAD, while _setupLights writes the
 * shader-effect light arrays and stores their counts so OAD can later switch them to zero and
 * back. Every render method here ends with DisableLights, and the rectangle, polygon and series
 * renderers also turn lighting off and restore material m_view3D.YXB.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
	{
		/// <summary>
		/// Render rectangles
		/// </summary>
		private void _renderAllRectangles()
		{
			// Counts only visible rectangles; if it stays zero the method returns before any
			// lighting, transform or sampler state is changed.
			int nRectangleCount = 0;

			// Both lists are pre-sized to the full rectangle count so neither grows while
			// splitting, since each visible rectangle goes into exactly one of them.
			List<Arction.Wpf.Charting.Views.View3D.Rectangle3D> listTranslucent = new List<Arction.Wpf.Charting.Views.View3D.Rectangle3D>
				(m_view3D.m_listRectangles != null ? m_view3D.m_listRectangles.Count : 0);
			List<Arction.Wpf.Charting.Views.View3D.Rectangle3D> listNormal = new List<Arction.Wpf.Charting.Views.View3D.Rectangle3D>
				(m_view3D.m_listRectangles != null ? m_view3D.m_listRectangles.Count : 0);
			// A null rectangle list is treated as empty, which leads to the zero-count early
			// return below.
			IList<Arction.Wpf.Charting.Views.View3D.Rectangle3D> listRectangles = m_view3D.m_listRectangles;
			if (listRectangles == null)
			{
				listRectangles = new List<Arction.Wpf.Charting.Views.View3D.Rectangle3D>();
			}
			foreach (Arction.Wpf.Charting.Views.View3D.Rectangle3D rectangle in listRectangles)
			{
				if (rectangle.m_bVisible == false)
				{
					continue;
				}
				// A rectangle counts as translucent when either its material's diffuse alpha or
				// its image alpha is below 255; the image alpha is tested even when the fill does
				// not use an image. For example, diffuse alpha 255 with image alpha 200 puts the
				// rectangle in the translucent list.
				if ((rectangle.m_rectangleFill.m_material.DiffuseColor.A < 255) || (rectangle.m_rectangleFill.m_btImageAlpha < 255))
				{
					listTranslucent.Add(rectangle);
				}
				else
				{
					listNormal.Add(rectangle);
				}

				// When VG is set, DGC runs on the rectangle here, before any render state is set,
				// and TDC with the view runs first if F or H is still null.
				if (rectangle.VG)
				{
					if ((rectangle.F == null) || (rectangle.H == null))
					{
						rectangle.TDC(m_view3D);
					}
					rectangle.DGC();
				}
				nRectangleCount++;
			}
			if (nRectangleCount == 0)
			{
				return;
			}

			//Set lighting
			List<Arction.RenderingDefinitions.Light3D> listLights = LightningChart.JAD(m_view3D);
			// Lights, view and projection are set once for the whole batch; only the WORLD
			// transform, texture and material change per rectangle below.
			m_rd.SetLighting(listLights, m_view3D.m_camera.EVB);
			m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.VIEW, m_view3D.m_camera.CVB);
			m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.PROJECTION, m_view3D.m_camera.FVB);

			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.LIGHTING, true);
			// Culling is off so each rectangle shows from both sides; the end of the method sets
			// CCW culling back.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.NONE);

			//Set filtering.
			m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSU, Arction.RenderingDefinitions.TextureAddress.WRAP);
			m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSV, Arction.RenderingDefinitions.TextureAddress.WRAP);
			m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSW, Arction.RenderingDefinitions.TextureAddress.WRAP);
			m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MINFILTER, Arction.RenderingDefinitions.TextureFilter.LINEAR);
			m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MAGFILTER, Arction.RenderingDefinitions.TextureFilter.LINEAR);

			m_rd.EnableAntiAlias(true);

			// _compareRectangles ranks a nearer rectangle as greater, so the ascending sort puts
			// the farthest translucent rectangle first. Appending the sorted translucent list
			// after the opaque one means opaque rectangles are drawn first and translucent ones
			// back to front.
			Comparison<Arction.Wpf.Charting.Views.View3D.Rectangle3D> compareRectangles = new Comparison<Arction.Wpf.Charting.Views.View3D.Rectangle3D>(_compareRectangles);
			listTranslucent.Sort(compareRectangles);
			listNormal.AddRange(listTranslucent);
			foreach (Arction.Wpf.Charting.Views.View3D.Rectangle3D rectangle in listNormal)
			{
				//Set world.
				rectangle.ZBE(m_view3D);
				// ZBE is called with the view before ZWB is read as this rectangle's WORLD
				// transform.
				m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.WORLD, rectangle.ZWB);

				//Set color.
				Arction.Wpf.Charting.Views.View3D.RectangleFill fill = rectangle.m_rectangleFill;
				//Alpha channel used to fade triangles.
				byte btAlpha = 255;
				//Image.
				if (fill.m_bUseImage)
				{
					//Set filtering.
					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.COLORVERTEX, true);
					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.COLORARG1, (int)Arction.RenderingDefinitions.TextureArgument.DIFFUSE);
					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.COLORARG2, (int)Arction.RenderingDefinitions.TextureArgument.TEXTURE);
					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.COLOROP, (int)Arction.RenderingDefinitions.TextureOperation.MODULATE);
					//Default to linear filtering!
					m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MINFILTER, Arction.RenderingDefinitions.TextureFilter.LINEAR);
					m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MAGFILTER, Arction.RenderingDefinitions.TextureFilter.LINEAR);

					//Create texture.
					if (fill.m_image != null)
					{
						// The texture handle is kept in the fill's OM and rebuilt only when it is
						// negative or the renderer reports it disposed, so an existing texture is
						// reused across frames.
						if (fill.OM < 0 || m_rd.IsTextureDisposed(fill.OM))
						{
							fill.OM = m_rd.CreateTexture(fill.m_image, fill.m_btImageAlpha, false);
						}
					}
					// If m_image is null, whatever OM already holds is bound, which may be a
					// negative value.
					m_rd.SetTexture(0, fill.OM);

					//Set alpha.
					btAlpha = fill.m_btImageAlpha;
				}
				else
				{
					// Without an image, stage 0 is unbound with -1 so a texture from the previous
					// rectangle does not carry over.
					m_rd.SetTexture(0, -1);
				}

				//Set material.
				if (rectangle.IsHighlighted())
				{
					// Highlighted rectangles get a modified copy of ZVB; the fill's own material
					// is not changed on this path.
					Arction.RenderingEngine.RenderingEngineBase.Material material = fill.m_material.ZVB;

					System.Drawing.Color clrDest = material.Emissive;
					// Blink increments IS and aims the emissive at UR, Simple aims it at
					// DefaultColors.K, and any other highlight mode keeps the material's own
					// emissive as the target.
					if (rectangle.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						IS++;
						clrDest = UR;
					}
					else if (rectangle.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						clrDest = DefaultColors.K;
					}
					//Material structure is value type -> Need to copy new instance.
					Arction.RenderingEngine.RenderingEngineBase.Material materialchanged = new Arction.RenderingEngine.RenderingEngineBase.Material();
					materialchanged.Ambient = material.Ambient;
					materialchanged.Diffuse = material.Diffuse;
					materialchanged.Emissive = ExtensionsClass.CalculateGradient(materialchanged.Emissive, clrDest, 50);
					materialchanged.Power = material.Power;
					materialchanged.Specular = material.Specular;

					// For image fills with image alpha below 255, the copy's diffuse alpha is
					// replaced by the image alpha; for example, image alpha 128 gives a diffuse
					// color with alpha 128 and the original RGB.
					if (btAlpha < 255)
					{
						materialchanged.Diffuse = System.Drawing.Color.FromArgb(btAlpha, materialchanged.Diffuse);
					}

					//Set new material
					m_rd.SetMaterial(materialchanged);
				}
				else
				{
					// The non-highlighted path writes the image alpha into the fill's own
					// ZVB.Diffuse and hands it to SetMaterial. It then writes back the color
					// converted from DiffuseColor, so the stored material ends as DiffuseColor
					// describes rather than keeping the temporary alpha.
					System.Drawing.Color clrDiffuseSave = ExtensionsClass.ToWinFormsColor(fill.m_material.DiffuseColor);
					if (btAlpha < 255)
					{
						fill.m_material.ZVB.Diffuse = System.Drawing.Color.FromArgb(btAlpha, fill.m_material.ZVB.Diffuse);
					}
					m_rd.SetMaterial(fill.m_material.ZVB);
					fill.m_material.ZVB.Diffuse = clrDiffuseSave;
				}

				// present the data to the DirectX Device!
				m_rd.DrawWith3DDrawData(rectangle.XM);

				//Change filtering back.
				if (fill.m_bUseImage)
				{
					// After an image-filled rectangle the min and mag filters are left at NONE;
					// the next image fill sets LINEAR again before it draws.
					m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MINFILTER, Arction.RenderingDefinitions.TextureFilter.NONE);
					m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MAGFILTER, Arction.RenderingDefinitions.TextureFilter.NONE);
				}
			}

			//Disable texture.
			m_rd.SetTexture(0, -1);
			//Set transform to optimize rendering.
			m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.WORLD, m_mtxIdentity);
			// TINTCOLOR is set to black together with lighting off; the polygon renderer ends with
			// the same reset.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.LIGHTING, false);
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.TINTCOLOR, System.Drawing.Color.Black.ToArgb());
			m_rd.SetMaterial(m_view3D.YXB);
			m_rd.DisableLights();

			// Restores the CCW culling that was replaced with NONE before the draw loop.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.CCW);
		}

		/// <summary>
		/// Forms array of lights used to render view.
		/// </summary>
		/// <param name="view"></param>
		internal static List<Arction.RenderingDefinitions.Light3D> JAD(Arction.Wpf.Charting.Views.View3D.View3DBase view)
		{
			//Set lighting
			List<Arction.RenderingDefinitions.Light3D> listLights = new List<Arction.RenderingDefinitions.Light3D>(view.m_listLights != null ? view.m_listLights.Count : 0);
			// A null light list produces an empty result rather than an exception.
			IList<Arction.Wpf.Charting.Views.View3D.Light3D> listViewLights = view.m_listLights;
			if (listViewLights == null)
			{
				listViewLights = new List<Arction.Wpf.Charting.Views.View3D.Light3D>();
			}
			foreach (Arction.Wpf.Charting.Views.View3D.Light3D light in listViewLights)
			{
				// Disabled lights are skipped, so every Light3D returned carries m_bEnabled true
				// and the result's length equals the number of enabled lights.
				if (light.m_bEnabled == false)
				{
					continue;
				}
				// Builds a rendering-definitions Light3D from the view light's fields, converting
				// target and location into PointDouble3D; the location is passed as stored,
				// together with the m_bLocationFromCamera flag.
				listLights.Add(new Arction.RenderingDefinitions.Light3D(light.m_bEnabled, light.m_type, light.m_ambientColor, light.m_diffuseColor, light.m_specularColor, new Arction.RenderingDefinitions.PointDouble3D(light.m_target.X, light.m_target.Y, light.m_target.Z), light.m_bLocationFromCamera, new Arction.RenderingDefinitions.PointDouble3D(light.m_location.X, light.m_location.Y, light.m_location.Z), light.m_dSpotlightDistribution, light.m_dSpotlightConeAngle, light.m_dAttn0, light.m_dAttn1, light.m_dAttn2));
			}
			return listLights;
		}

		/// <summary>
		/// Render polygons.
		/// </summary>
		private void _renderAllPolygons()
		{
			// Unlike the rectangle renderer, these lists start empty and grow as polygons are
			// added.
			List<Arction.Wpf.Charting.Views.View3D.Polygon3D> listTranslucentPolygons = new List<Arction.Wpf.Charting.Views.View3D.Polygon3D>();
			List<Arction.Wpf.Charting.Views.View3D.Polygon3D> listOpaquePolygons = new List<Arction.Wpf.Charting.Views.View3D.Polygon3D>();

			IList<Arction.Wpf.Charting.Views.View3D.Polygon3D> listAllPolygons = m_view3D.m_listPolygons;
			if (listAllPolygons == null)
			{
				listAllPolygons = new List<Arction.Wpf.Charting.Views.View3D.Polygon3D>();
			}

			//Divide into translucent and opaque lists.
			foreach (Arction.Wpf.Charting.Views.View3D.Polygon3D polygon in listAllPolygons)
			{
				if (polygon.m_bVisible == false)
				{
					continue;
				}
				// Translucency is decided only by the material's diffuse alpha; for example, alpha
				// 254 puts a polygon in the translucent list.
				if (polygon.m_material.ZVB.Diffuse.A < 255)
				{
					listTranslucentPolygons.Add(polygon);
				}
				else
				{
					listOpaquePolygons.Add(polygon);
				}
			}
			// With nothing visible, no render state is touched.
			if (listTranslucentPolygons.Count + listOpaquePolygons.Count < 1)
			{
				return;
			}

			//Set lighting
			List<Arction.RenderingDefinitions.Light3D> listLights = LightningChart.JAD(m_view3D);
			m_rd.SetLighting(listLights, m_view3D.m_camera.EVB);
			m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.VIEW, m_view3D.m_camera.CVB);
			m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.PROJECTION, m_view3D.m_camera.FVB);

			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.LIGHTING, true);
			//Set filtering.
			m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSU, Arction.RenderingDefinitions.TextureAddress.WRAP);
			m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSV, Arction.RenderingDefinitions.TextureAddress.WRAP);
			m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSW, Arction.RenderingDefinitions.TextureAddress.WRAP);

			m_rd.EnableAntiAlias(true);

			// Polygons are drawn with no texture bound.
			m_rd.SetTexture(0, -1);

			//Draw opaque objects first, then the translucent ones. Rotation could cause Z-order problems otherwise.
			int iPass;
			// Pass 0 draws opaque polygons and pass 1 draws translucent ones. The translucent ones
			// are sorted by distance and drawn farthest first.
			listTranslucentPolygons.Sort(new Comparison<Arction.Wpf.Charting.Views.View3D.Polygon3D>(_comparePolygons));
			// The translucent list is sorted farthest first before this loop, so pass 1 draws back
			// to front after all opaque polygons in pass 0.
			for (iPass = 0; iPass < 2; iPass++)
			{
				List<Arction.Wpf.Charting.Views.View3D.Polygon3D> listPolygons;
				if (iPass == 0)
				{
					listPolygons = listOpaquePolygons;
				}
				else
				{
					listPolygons = listTranslucentPolygons;
				}
				foreach (Arction.Wpf.Charting.Views.View3D.Polygon3D polygon in listPolygons)
				{
					// DGC runs here for polygons with VG set, before XM is checked, so a polygon
					// whose XM is still null is skipped entirely, including its DXB back face.
					if (polygon.VG)
					{
						polygon.DGC();
					}
					if (polygon.XM != null)
					{
						polygon.ZBE(m_view3D);
						// present the data to the DirectX Device!
						m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.WORLD, polygon.ZWB);
						//Set material.
						if (polygon.IsHighlighted())
						{
							// As with rectangles, a highlighted polygon is drawn with a modified
							// copy; unlike rectangles, no alpha override is applied here.
							Arction.RenderingEngine.RenderingEngineBase.Material material = polygon.m_material.ZVB;

							System.Drawing.Color clrDest = material.Emissive;
							if (polygon.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								IS++;
								clrDest = UR;
							}
							else if (polygon.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								clrDest = DefaultColors.K;
							}
							//Material structure is value type -> Need to copy new instance.
							Arction.RenderingEngine.RenderingEngineBase.Material materialchanged = new Arction.RenderingEngine.RenderingEngineBase.Material();
							materialchanged.Ambient = material.Ambient;
							materialchanged.Diffuse = material.Diffuse;
							materialchanged.Emissive = ExtensionsClass.CalculateGradient(materialchanged.Emissive, clrDest, 50);
							materialchanged.Power = material.Power;
							materialchanged.Specular = material.Specular;

							//Set new material
							m_rd.SetMaterial(materialchanged);
						}
						else
						{
							m_rd.SetMaterial(polygon.m_material.ZVB);
						}

						//Draw back
						if (polygon.DXB != null)
						{
							// DXB is drawn with CW culling and XM with CCW culling, so the two
							// draw data sets are culled for opposite windings.
							m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.CW);
							m_rd.DrawWith3DDrawData(polygon.DXB);
						}

						//Draw front
						if (polygon.XM != null)
						{
							m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.CCW);
							m_rd.DrawWith3DDrawData(polygon.XM);
						}
					}
				}
			}

			//Set transform to optimize rendering.
			m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.WORLD, m_mtxIdentity);
			// Same reset as the rectangle renderer, except that culling is not set here.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.LIGHTING, false);
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.TINTCOLOR, System.Drawing.Color.Black.ToArgb());
			m_rd.SetMaterial(m_view3D.YXB);
			m_rd.DisableLights();
		}

		/// <summary>
		/// Polygon distance comparer.
		/// </summary>
		/// <param name="polygonA"></param>
		/// <param name="polygonB"></param>
		/// <returns></returns>
		private int _comparePolygons(Arction.Wpf.Charting.Views.View3D.Polygon3D polygonA, Arction.Wpf.Charting.Views.View3D.Polygon3D polygonB)
		{
			// return 1, if polygon A is nearer to camera than polygon B
			// return 0, if polygon A and polygon B are in the same distance to camera
			// return -1, if polygon A is farther from camera than polygon B

			float fXA = polygonA.CF.DMC(polygonA.GXB.X, m_view3D.m_dimensions.m_fX);
			float fYA = polygonA.DF.DMC(polygonA.GXB.Y, m_view3D.m_dimensions.m_fY);
			float fZA = polygonA.EF.DMC(polygonA.GXB.Z, m_view3D.m_dimensions.m_fZ);

			float fXB = polygonB.CF.DMC(polygonB.GXB.X, m_view3D.m_dimensions.m_fX);
			float fYB = polygonB.DF.DMC(polygonB.GXB.Y, m_view3D.m_dimensions.m_fY);
			float fZB = polygonB.EF.DMC(polygonB.GXB.Z, m_view3D.m_dimensions.m_fZ);

			// Each coordinate of the GXB point passes through DMC with the matching view
			// dimension. The resulting points are measured by plain, non-squared distance to the
			// camera's EVB.
			SharpDX.Vector3 polygonPosition = new SharpDX.Vector3(fXA, fYA, fZA);
			SharpDX.Vector3 otherPolygonPosition = new SharpDX.Vector3(fXB, fYB, fZB);

			float fDistanceToCamera = SharpDX.Vector3.Distance(m_view3D.m_camera.EVB, polygonPosition);
			float fOtherDistanceToCamera = SharpDX.Vector3.Distance(m_view3D.m_camera.EVB, otherPolygonPosition);
			// Returning 1 for the nearer polygon makes it sort later; for example, distances 3 and
			// 7 give 1 for the polygon at 3, so the one at 7 is drawn first. Exactly equal
			// distances return 0, and List.Sort is not stable, so tied polygons may be drawn in
			// either order.
			if (fDistanceToCamera < fOtherDistanceToCamera)
			{
				return 1;
			}
			if (fDistanceToCamera == fOtherDistanceToCamera)
			{
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Rectangle distance comparer.
		/// </summary>
		/// <param name="rectangleA"></param>
		/// <param name="rectangleB"></param>
		/// <returns></returns>
		private int _compareRectangles(Arction.Wpf.Charting.Views.View3D.Rectangle3D rectangleA, Arction.Wpf.Charting.Views.View3D.Rectangle3D rectangleB)
		{
			// return 1, if Rectangle A is nearer to camera than Rectangle B
			// return 0, if Rectangle A and Rectangle B are in the same distance to camera
			// return -1, if Rectangle A is farther from camera than Rectangle B

			float fXA = rectangleA.CF.DMC(rectangleA.m_center.X, m_view3D.m_dimensions.m_fX);
			float fYA = rectangleA.DF.DMC(rectangleA.m_center.Y, m_view3D.m_dimensions.m_fY);
			float fZA = rectangleA.EF.DMC(rectangleA.m_center.Z, m_view3D.m_dimensions.m_fZ);

			float fRectDistToCamX = fXA;
			float fRectDistToCamY = fYA;
			float fRectDistToCamZ = fZA;

			float fXB = rectangleB.CF.DMC(rectangleB.m_center.X, m_view3D.m_dimensions.m_fX);
			float fYB = rectangleB.DF.DMC(rectangleB.m_center.Y, m_view3D.m_dimensions.m_fY);
			float fZB = rectangleB.EF.DMC(rectangleB.m_center.Z, m_view3D.m_dimensions.m_fZ);

			float fOtherRectDistToCamX = fXB;
			float fOtherRectDistToCamY = fYB;
			float fOtherRectDistToCamZ = fZB;

			// Same scheme as _comparePolygons but starting from m_center; the intermediate
			// variables just hold the converted coordinates.
			SharpDX.Vector3 rectangleToCamera = new SharpDX.Vector3(fRectDistToCamX, fRectDistToCamY, fRectDistToCamZ);
			SharpDX.Vector3 otherRectangleToCamera = new SharpDX.Vector3(fOtherRectDistToCamX, fOtherRectDistToCamY, fOtherRectDistToCamZ);

			//Non Sq.
			float _fDistanceToCamera = SharpDX.Vector3.Distance(m_view3D.m_camera.EVB, rectangleToCamera);
			float _fOtherDistanceToCamera = SharpDX.Vector3.Distance(m_view3D.m_camera.EVB, otherRectangleToCamera);
			// The nearer rectangle returns 1 and so sorts after farther ones; for example,
			// distances 2.5 and 4.0 put the 4.0 rectangle first.
			if (_fDistanceToCamera < _fOtherDistanceToCamera)
			{
				return 1;
			}
			if (_fDistanceToCamera == _fOtherDistanceToCamera)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Setup view3d's lighting.
		/// </summary>
		/// <param name="view"></param>
		private void _setupLights(Arction.Wpf.Charting.Views.View3D.View3DBase view)
		{
			// Local counters index the effect arrays as lights are written; the fields are zeroed
			// first and receive the final counts only after the commit.
			int iDirectLightCount = 0;
			int iPointLightCount = 0;

			m_iEnabledDirectionalLightCount = 0;
			m_iEnabledPointLightCount = 0;

			if (view.m_listLights != null)
			{
				foreach (Arction.Wpf.Charting.Views.View3D.Light3D light in view.m_listLights)
				{
					if (light.m_bEnabled == false)
					{
						continue;
					}
					if (light.m_type == LightType.Directional)
					{
						// With m_bLocationFromCamera set, the stored location is ignored and the
						// camera's EVB point is used.
						SharpDX.Vector3 vectorLocation = new SharpDX.Vector3((float)light.m_location.X, (float)light.m_location.Y, (float)light.m_location.Z);
						//Use camera location.
						if (light.m_bLocationFromCamera == true)
						{
							vectorLocation = view.m_camera.EVB;
						}

						// The direction runs from the location to the target and is normalized;
						// for example, location (0,10,0) and target (0,0,0) give (0,-1,0).
						SharpDX.Vector3 lightVec = new SharpDX.Vector3((float)light.m_target.X - vectorLocation.X, (float)light.m_target.Y - vectorLocation.Y, (float)light.m_target.Z - vectorLocation.Z);
						lightVec.Normalize();

						// Element names are built from the running counter, so the i-th enabled
						// directional light fills directLightDirections[i], directLightColors[i]
						// and directLightSpec[i], and disabled lights leave no gaps.
						m_rd.CurrentEffectSetValue("directLightDirections[" + iDirectLightCount.ToString() + "]", lightVec);
						m_rd.CurrentEffectSetValue("directLightColors[" + iDirectLightCount.ToString() + "]",
							ExtensionsClass.ColorToVector(ConversionRoutines.C(light.DiffuseColor)).ToVector4());
						m_rd.CurrentEffectSetValue("directLightSpec[" + iDirectLightCount.ToString() + "]",
							ExtensionsClass.ColorToVector(ConversionRoutines.C(light.SpecularColor)).ToVector4());

						iDirectLightCount++;
					}
					else if (light.m_type == LightType.PointOfLight)
					{
						// Point lights upload the location itself, or the camera's EVB when taken
						// from the camera, rather than a direction.
						SharpDX.Vector3 vectorLocation = new SharpDX.Vector3((float)light.m_location.X, (float)light.m_location.Y, (float)light.m_location.Z);
						//Use camera location.
						if (light.m_bLocationFromCamera == true)
						{
							vectorLocation = view.m_camera.EVB;
						}

						m_rd.CurrentEffectSetValue("pointLightLocations[" + iPointLightCount.ToString() + "]",
							vectorLocation);
						m_rd.CurrentEffectSetValue("pointLightColors[" + iPointLightCount.ToString() + "]",
							ExtensionsClass.ColorToVector(ConversionRoutines.C(light.DiffuseColor)).ToVector4());
						m_rd.CurrentEffectSetValue("pointLightSpec[" + iPointLightCount.ToString() + "]",
							ExtensionsClass.ColorToVector(ConversionRoutines.C(light.SpecularColor)).ToVector4());
						// The three attenuation factors are packed into one vector as (m_dAttn0,
						// m_dAttn1, m_dAttn2).
						m_rd.CurrentEffectSetValue("pointLightAtt[" + iPointLightCount.ToString() + "]",
							new SharpDX.Vector3((float)light.m_dAttn0, (float)light.m_dAttn1, (float)light.m_dAttn2));

						iPointLightCount++;
					}
				}
			}

			// The counts tell the effect how many array entries are valid, and lights of any other
			// type are counted in neither. The commit applies all values set above.
			m_rd.CurrentEffectSetValue("directLightArrayCount", iDirectLightCount);
			m_rd.CurrentEffectSetValue("pointLightArrayCount", iPointLightCount);
			m_rd.CurrentEffectCommitChanges();

			// OAD reads these stored counts to restore the arrays after disabling them.
			m_iEnabledDirectionalLightCount = iDirectLightCount;
			m_iEnabledPointLightCount = iPointLightCount;
		}

		internal void OAD(bool bDisableLights)
		{
			// Does nothing when there is no renderer or no loaded effect.
			if (m_rd == null || !m_rd.CurrentEffectLoaded())
			{
				return;
			}

			// Zero counts switch off all effect lights without clearing the arrays; passing false
			// restores the counts from the last _setupLights call.
			if (bDisableLights)
			{
				m_rd.CurrentEffectSetValue("directLightArrayCount", 0);
				m_rd.CurrentEffectSetValue("pointLightArrayCount", 0);
			}
			else
			{
				m_rd.CurrentEffectSetValue("directLightArrayCount", m_iEnabledDirectionalLightCount);
				m_rd.CurrentEffectSetValue("pointLightArrayCount", m_iEnabledPointLightCount);
			}
		}

		/// <summary>
		/// Return the bounding box of 3D space.
		/// </summary>
		/// <returns></returns>
		internal SharpDX.Vector3[] PAD()
		{
			// Corners of a box centered on the origin, with half of each MR view dimension per
			// axis. Indices 0–3 lie at -Z/2 and 4–7 at +Z/2, each face going (-X,+Y), (+X,+Y),
			// (+X,-Y), (-X,-Y). For dimensions 100, 50, 80, corner 0 is (-50, 25, -40) and corner
			// 6 is (50, -25, 40).
			SharpDX.Vector3[] arrayBoundingBoxPoints = new SharpDX.Vector3[8];
			arrayBoundingBoxPoints[0] = new SharpDX.Vector3(-MR.m_dimensions.m_fX / 2, MR.m_dimensions.m_fY / 2, -MR.m_dimensions.m_fZ / 2);
			arrayBoundingBoxPoints[1] = new SharpDX.Vector3(MR.m_dimensions.m_fX / 2, MR.m_dimensions.m_fY / 2, -MR.m_dimensions.m_fZ / 2);
			arrayBoundingBoxPoints[2] = new SharpDX.Vector3(MR.m_dimensions.m_fX / 2, -MR.m_dimensions.m_fY / 2, -MR.m_dimensions.m_fZ / 2);
			arrayBoundingBoxPoints[3] = new SharpDX.Vector3(-MR.m_dimensions.m_fX / 2, -MR.m_dimensions.m_fY / 2, -MR.m_dimensions.m_fZ / 2);
			arrayBoundingBoxPoints[4] = new SharpDX.Vector3(-MR.m_dimensions.m_fX / 2, MR.m_dimensions.m_fY / 2, MR.m_dimensions.m_fZ / 2);
			arrayBoundingBoxPoints[5] = new SharpDX.Vector3(MR.m_dimensions.m_fX / 2, MR.m_dimensions.m_fY / 2, MR.m_dimensions.m_fZ / 2);
			arrayBoundingBoxPoints[6] = new SharpDX.Vector3(MR.m_dimensions.m_fX / 2, -MR.m_dimensions.m_fY / 2, MR.m_dimensions.m_fZ / 2);
			arrayBoundingBoxPoints[7] = new SharpDX.Vector3(-MR.m_dimensions.m_fX / 2, -MR.m_dimensions.m_fY / 2, MR.m_dimensions.m_fZ / 2);

			return arrayBoundingBoxPoints;
		}

		/// <summary>
		/// Renders debug objects
		/// </summary>
		[Conditional("DRAW_DEBUG_OBJECTS")]
		private void QAD()
		{

		}

		/// <summary>
		/// Draw a small box at the camera target.
		/// </summary>
		private void _renderWorldOutsideBox()
		{
			// The box draw data is made once and cached in RXB, so it stays at the target position
			// it had when created.
			if (MR.RXB == null)
			{
				//Create box 
				MR.RXB = m_rd.MakeBoxDrawData3D(2f, 2f, 2f, new SharpDX.Vector3(MR.m_camera.m_target.m_fX, MR.m_camera.m_target.m_fY, MR.m_camera.m_target.m_fZ), System.Drawing.Color.Red);
			}

			//Set lighting
			List<Arction.RenderingDefinitions.Light3D> listLights = LightningChart.JAD(MR);
			// Only lighting, view and projection are set; the box is drawn with whatever WORLD
			// transform and render states are current.
			m_rd.SetLighting(listLights, MR.m_camera.EVB);
			m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.VIEW, MR.m_camera.CVB);
			m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.PROJECTION, MR.m_camera.FVB);

			m_rd.DrawWith3DDrawData(MR.RXB);

			m_rd.DisableLights();
		}

		/// <summary>
		/// Draw run-time 3D scissor area - to limit rendering area.
		/// </summary>
		private void _drawBoundingBoxMask()
		{
			// Does nothing when there is no 3D view.
			if (m_view3D != null)
			{
				m_view3D.SAD();
			}
		}

		/// <summary>
		/// Handle series list, draw walls with series bounding box and render series with walls.
		/// </summary>
		/// <param name="bNearerThanClosest"></param>
		private void _renderSeriesUsingBoundingBoxIntersection(bool bNearerThanClosest)
		{
			// Returns before touching any state when BYB is null or empty.
			if ((m_view3D.BYB == null) || (m_view3D.BYB.Count < 1))
			{
				return;
			}

			//Set lighting
			List<Arction.RenderingDefinitions.Light3D> listLights = LightningChart.JAD(m_view3D);
			// Only lighting is set here; view and projection stay as set before this call.
			m_rd.SetLighting(listLights, m_view3D.m_camera.EVB);

			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.LIGHTING, true);

			//Iterate all series
			foreach (Arction.Wpf.Charting.Views.View3D.WallBase seriesWall in m_view3D.BYB)
			{
				// The split is strict below the threshold and inclusive at it, so one call with
				// true and one with false handle every wall exactly once. For example, with
				// threshold 25, a wall whose RZB is 25 is handled in the false call.
				if (bNearerThanClosest)
				{
					if (seriesWall.RZB < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
					{
						KBD(seriesWall);
					}
				}
				else
				{
					if (seriesWall.RZB >= m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
					{
						KBD(seriesWall);
					}
				}
			}

			//Reset material and lighting.
			m_rd.SetMaterial(m_view3D.YXB);
			// KBD runs for the selected walls with lighting on, then LBD runs for the same
			// selection with lighting off and material reset to YXB.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.LIGHTING, false);
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.TINTCOLOR, System.Drawing.Color.Black.ToArgb());

			//Iterate all series
			foreach (Arction.Wpf.Charting.Views.View3D.WallBase seriesWall in m_view3D.BYB)
			{
				if (bNearerThanClosest)
				{
					if (seriesWall.RZB < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
					{
						LBD(seriesWall);
					}
				}
				else
				{
					if (seriesWall.RZB >= m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
					{
						LBD(seriesWall);
					}
				}
			}

			// Lights are disabled here, although the lighting render state was already switched
			// off above.
			m_rd.DisableLights();
		}
	}
}
