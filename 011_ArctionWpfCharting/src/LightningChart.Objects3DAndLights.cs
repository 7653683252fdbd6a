using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Views.View3D;
using Light3D = Arction.RenderingDefinitions.Light3D;
using Material = Arction.RenderingEngine.RenderingEngineBase.Material;
using Matrix = SharpDX.Matrix;
using Vector3 = SharpDX.Vector3;
using RawColor4 = SharpDX.Mathematics.Interop.RawColor4;

#region ...

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		#region 3D drawing

		/// <summary>
		/// Draws all 3D objects of current focused view.
		/// </summary>
		private void DrawRectangles3D()
		{
			int iCountObjectsDrawn = 0;

			List<Rectangle3D> transparentRectangles = new List<Rectangle3D>(m_view3D.m_listRectangles != null ? m_view3D.m_listRectangles.Count : 0);
			List<Rectangle3D> nonTransparentRectangles = new List<Rectangle3D>(m_view3D.m_listRectangles != null ? m_view3D.m_listRectangles.Count : 0);
			if (m_view3D.m_listRectangles != null)
			{
				foreach (var rect in m_view3D.m_listRectangles)
				{
					if (rect.m_bVisible)
					{
						// A rectangle counts as transparent when either its diffuse alpha or its
						// image alpha is below 255. Either one alone sends it to the sorted pass.
						if (rect.m_rectangleFill.m_material.DiffuseColor.A < 255 || rect.m_rectangleFill.m_iImageAlpha < 255)
						{
							transparentRectangles.Add(rect);
						}
						else
						{
							nonTransparentRectangles.Add(rect);
						}

						//Update GPU objects.
						if (rect.cjkwk)
						{
							rect?.yvwgk(m_view3D);
							rect.rhuyr();	
						}

						// Only visible rectangles are counted, so a list of hidden ones leaves
						// render state untouched.
						iCountObjectsDrawn++;
					}
				}
			}

			// This return comes before any lighting, transform or render state is set, so nothing
			// needs restoring.
			if (iCountObjectsDrawn == 0)
			{
				return;
			}

			//Calculate lighting parameters.
			List<Light3D> lights3D = CreateLights(m_view3D);

			//Setup lighting.
			m_rd.SetLighting(lights3D, m_view3D.m_camera.cjkuh);

			// Set View matrix.
			m_rd.SetTransform(TransformState.View, m_view3D.m_camera.cjkuf);

			// Projection
			m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.cjkui);

			// Specular lighting.
			m_rd.SetRenderState(RenderState.SpecularEnable, true);

			// Culling.
			m_rd.SetRenderState(RenderState.CullMode, Cull.None);

			// Texturing.
			m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.AddressW, TextureAddress.Wrap);

			m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
			m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);

			m_rd.EnableAntiAlias(true);

			 Comparison<Rectangle3D> comparison = CompareRectanglesByDistance;
             // The comparer gives descending camera distance, so the farthest transparent
             // rectangle is drawn first and nearer ones blend over it.
             transparentRectangles.Sort(comparison);
						
			//First render those that are not transparent, after that transparent ones. This will help to get transparency work correctly.
			nonTransparentRectangles.AddRange(transparentRectangles);

			// Opaque rectangles come first in the merged list, in their original order, and the
			// sorted transparent ones follow.
			foreach (Rectangle3D rect in nonTransparentRectangles)
			{

				//Calculate world matrix for current rectangle.
				rect.rhuys(m_view3D);

				//Update world matrix for the engine.
				m_rd.SetTransform(TransformState.World, rect.cjkwj);

				RectangleFill rectFill = rect.m_rectangleFill;

				// Stays 255 for rectangles without an image, so their alpha comes only from the
				// material diffuse color.
				int fillAlpha = 255;

				if (rectFill.m_bUseImage)
				{
					// Bind texture to shader stage.
					m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
					m_rd.SetRenderState(RenderState.SrcBlendAlpha, BlendOption.SrcAlpha);
					m_rd.SetRenderState(RenderState.DestBlendAlpha, BlendOption.InvSrcAlpha);
					m_rd.SetRenderState(RenderState.BlendOpAlpha, BlendOperation.Add);
					
					m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
					m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);

					if (rectFill.m_image != null)
					{
						// A negative handle means no texture exists yet. A handle the engine
						// reports disposed is also rebuilt, using the current image alpha.
						if (rectFill.cjkkd < 0 || m_rd.IsTextureDisposed(rectFill.cjkkd))
						{
							rectFill.cjkkd = m_rd.CreateTexture(rectFill.cjkke, rectFill.m_iImageAlpha);
						}
					}

					m_rd.SetTexture(0, rectFill.cjkkd);
					fillAlpha = rectFill.m_iImageAlpha;
				}
				else
				{
					// -1 unbinds the texture, so a previous image rectangle's texture is not
					// applied to this one.
					m_rd.SetTexture(0, -1);
				}

				//Set material and fill color to Rectangle's material. Check if mouse is over Annotation.
				if (rect.IsHighlighted())
				{
					//Shortcut for easier readability.
					Material rectMaterial = rectFill.m_material.cjkti;
					ColorRD emissiveGradient = rectMaterial.m_emissiveColor;

					if (rect.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						wtefo++;
						emissiveGradient = wteew;
					}
					else if (rect.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						emissiveGradient = DefaultColors.gwssh.qiqsc();
					}

					//Get material from Annotation. Calculate highlighted material properties and hand it to rendering engine.
					Material mtrl = default(Material);

					mtrl.m_ambientColor = rectMaterial.m_ambientColor;
					mtrl.m_diffuseColor = rectMaterial.m_diffuseColor;
					// The emissive color starts from default(Material), not from the rectangle's
					// own emissive color, and is taken 50 along the gradient toward the highlight
					// color.
					mtrl.m_emissiveColor = mtrl.m_emissiveColor.CalculateGradient(emissiveGradient, 50);
					mtrl.m_fSpecularPower = rectMaterial.m_fSpecularPower;
					mtrl.m_specularColor = rectMaterial.m_specularColor;
					if (fillAlpha < 255)
					{
						// Image alpha replaces the diffuse alpha so a highlighted image rectangle
						// keeps its transparency.
						mtrl.m_diffuseColor = ColorRD.FromArgb(fillAlpha, mtrl.m_diffuseColor);
					}
					
					m_rd.SetMaterial(mtrl);
				}
				else
				{
					//Set original color and material to engine.
					ColorRD oldDiffuse = rectFill.m_material.cjkti.m_diffuseColor;

					// The stored material is changed only for this SetMaterial call. Material is a
					// struct, so the engine receives a copy carrying the image alpha.
					if (fillAlpha < 255)
					{
						rectFill.m_material.cjkti.m_diffuseColor = ColorRD.FromArgb(fillAlpha, rectFill.m_material.cjkti.m_diffuseColor);
					}
					m_rd.SetMaterial(rectFill.m_material.cjkti);

					// Restoring keeps the stored diffuse alpha as it was for later frames.
					rectFill.m_material.cjkti.m_diffuseColor = oldDiffuse;
				}

				m_rd.DrawWith3DDrawData(rect.cjkpu);

				
				//Reset sampling filters.
				if (rectFill.m_bUseImage)
				{
					// Filters are reset after each image rectangle. The next image rectangle sets
					// Linear again before it draws.
					m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
					m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
				}
			}

			//Release texture.
			m_rd.SetTexture(0, -1);

			// Restore State.
			m_rd.SetTransform(TransformState.World, m_mtxIdentity);

			m_rd.SetRenderState(RenderState.SpecularEnable, false);

			m_rd.SetRenderState(RenderState.Ambient, ColorRD.Black.ToArgb());
			m_rd.SetMaterial(m_view3D.cjkyl);
			m_rd.DisableLights();
			// Rectangles were drawn with culling off so both faces show. CCW is restored for the
			// rest of the frame.
			m_rd.SetRenderState(RenderState.CullMode, Cull.CCW);
		}

		/// <summary>
		/// Creates rendering engine light structures from the lights of the view.
		/// </summary>
		internal static List<Light3D> CreateLights(View3DBase view)
		{
			// Only enabled lights are copied. A null light list yields an empty list, not null.
			List<Light3D> listMSLights = new List<Light3D>(view.m_listLights != null ? view.m_listLights.Count : 0);
			if (view.m_listLights != null)
			{
				foreach (var light in view.m_listLights)
				{
					if (light.m_bEnabled)
					{
						listMSLights.Add(new Light3D(light.m_bEnabled,
												  light.m_type,
												  light.cjkvb,
												  light.cjkvc,
												   light.cjkvd,
												  new PointDouble3D(light.m_target.X, light.m_target.Y, light.m_target.Z),
												  light.m_bLocationFromCamera,
												  new PointDouble3D(light.m_location.X, light.m_location.Y, light.m_location.Z),
												  light.m_dSpotlightDistribution,
												  light.m_dSpotlightConeAngle,
												  light.m_dAttn0,
												  light.m_dAttn1,
												  light.m_dAttn2));
					}
				}
			}

			return listMSLights;
		}
		/// <summary>
		/// Draws Polygon3D objects.
		/// </summary>
		private void DrawPolygons3D()
		{
			//Polygons, get those which we really have to draw.
			List<Polygon3D> transparentPolygons = new List<Polygon3D>();
			List<Polygon3D> nonTransparentPolygons = new List<Polygon3D>();
			if (m_view3D.m_listPolygons != null)
			{
				foreach (var poly in m_view3D.m_listPolygons)
				{
					if (poly.m_bVisible)
					{
						// We assume that material alpha is identical in fill, lines and points.
						if (poly.m_material.cjkti.m_diffuseColor.A < 255) {
							//Semitransparency.
							transparentPolygons.Add(poly);
						} else {
							nonTransparentPolygons.Add(poly);
						}
					}
				}
			}

			if (transparentPolygons.Count + nonTransparentPolygons.Count < 1)
			{
				//Nothing to draw.
				return;
			}

			//Calculate lighting parameters.
			List<Light3D> lights3D = CreateLights(m_view3D);

			//Setup lighting.
			m_rd.SetLighting(lights3D, m_view3D.m_camera.cjkuh);

			// Set View matrix.
			m_rd.SetTransform(TransformState.View, m_view3D.m_camera.cjkuf);

			// Projection
			m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.cjkui);

			// Specular lighting.
			m_rd.SetRenderState(RenderState.SpecularEnable, true);

			// Texturing.
			m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.AddressW, TextureAddress.Wrap);

			m_rd.EnableAntiAlias(true);

			//Disabled texturing.
			m_rd.SetTexture(0, -1);

			transparentPolygons.Sort(new Comparison<Polygon3D>(ComparePolygonsByDistance));

			//First render those that are not transparent, after that transparent ones. This will help to get transparency work correctly.
			for (int pass = 0; pass < 2; pass++)
			{
				// Transparent polygons are sorted above, farthest first, and drawn in that order
				// in the second pass.
				List<Polygon3D> polygons;
				if (pass == 0)
				{
					polygons = nonTransparentPolygons;
				}
				else
				{
					polygons = transparentPolygons;
				}
 			
				foreach (Polygon3D poly in polygons)
				{
					//Update GPU colors if needed.
					if (poly.cjkwk)
					{
						poly.ubivw();
					}

					// Polygons without front draw data are skipped entirely, including any back
					// side.
					if (poly.cjkpu != null)
					{
						poly.ubivz(m_view3D);

						//Update world matrix for the engine.
						m_rd.SetTransform(TransformState.World, poly.cjkwj);

						//Shortcut for easier readability.
						if (poly.IsHighlighted())
						{
							Material polyMaterial = poly.m_material.cjkti;
							ColorRD emissiveGradient = polyMaterial.m_emissiveColor;

							if (poly.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								wtefo++;
								emissiveGradient = wteew;
							}
							else if (poly.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								emissiveGradient = DefaultColors.gwssh.qiqsc();
							}

							//Get material from Annotation. Calculate highlighted material properties and hand it to rendering engine.
							Material mtrl = default(Material);

							mtrl.m_ambientColor = polyMaterial.m_ambientColor;
							mtrl.m_diffuseColor = polyMaterial.m_diffuseColor;
							mtrl.m_emissiveColor = mtrl.m_emissiveColor.CalculateGradient(emissiveGradient, 50);
							mtrl.m_fSpecularPower = polyMaterial.m_fSpecularPower;
							mtrl.m_specularColor = polyMaterial.m_specularColor;
							m_rd.SetMaterial(mtrl);
						}
						else
						{
							//Set material and line color to Polygon's material.
							m_rd.SetMaterial(poly.m_material.cjkti);
						}

						//Back side.
						if (poly.cjkwr != null) {
							//Show also back sides
							m_rd.SetRenderState(RenderState.CullMode, Cull.CW);

							// The back side is drawn with CW culling before the front side, so the
							// front, drawn with CCW culling, blends over it.
							m_rd.DrawWith3DDrawData(poly.cjkwr);
						}

						//Front side.
						//Draw last because of alpha transparency.
						if (poly.cjkpu != null) {
							//Using CCW culling ensures that draw order does not matter in this case.
							m_rd.SetRenderState(RenderState.CullMode, Cull.CCW);

							m_rd.DrawWith3DDrawData(poly.cjkpu);

						}
					}
				}
			}

			// Restore State.
			m_rd.SetTransform(TransformState.World, m_mtxIdentity);

			m_rd.SetRenderState(RenderState.SpecularEnable, false);

			m_rd.SetRenderState(RenderState.Ambient, ColorRD.Black.ToArgb());
			m_rd.SetMaterial(m_view3D.cjkyl);
			m_rd.DisableLights();
		}

		/// <summary>
		/// Orders polygons by descending distance from the camera position, measured at cjkwv
		/// converted on each axis with the view dimensions.
		/// </summary>
		private int ComparePolygonsByDistance(Polygon3D first, Polygon3D second)
		{
			float fFirst = 0;
			float fSecond = 0;
			// Convert data coordinated to chart unit coordinates.
			float x = first.cjkwb.deugy(first.cjkwv.X, m_view3D.m_dimensions.m_dWidth);
			float y = first.cjkwc.deugy(first.cjkwv.Y, m_view3D.m_dimensions.m_dHeight);
			float z = first.cjkwd.deugy(first.cjkwv.Z, m_view3D.m_dimensions.m_dDepth);

			float x2 = second.cjkwb.deugy(second.cjkwv.X, m_view3D.m_dimensions.m_dWidth);
			float y2 = second.cjkwc.deugy(second.cjkwv.Y, m_view3D.m_dimensions.m_dHeight);
			float z2 = second.cjkwd.deugy(second.cjkwv.Z, m_view3D.m_dimensions.m_dDepth);

			Vector3 fisrtRect = new Vector3(x, y, z);
			Vector3 secondRect = new Vector3(x2, y2, z2);

			fFirst = Vector3.Distance(m_view3D.m_camera.cjkuh, fisrtRect);
			fSecond = Vector3.Distance(m_view3D.m_camera.cjkuh, secondRect);

			// Returning 1 for the nearer item sorts farthest first. Equal distances return 0, and
			// List.Sort is unstable, so equal-distance items can swap order between frames.
			if (fFirst < fSecond)
				return 1;
			if (fFirst == fSecond)
				return 0;

			return -1;

		}

		private int CompareRectanglesByDistance(Rectangle3D first, Rectangle3D second)
		{
			float fFirst = 0;
			float fSecond = 0;
			// Convert data coordinated to chart unit coordinates.
			float x = first.cjkwb.deugy(first.m_center.X, m_view3D.m_dimensions.m_dWidth);
			float y = first.cjkwc.deugy(first.m_center.Y, m_view3D.m_dimensions.m_dHeight);
			float z = first.cjkwd.deugy(first.m_center.Z, m_view3D.m_dimensions.m_dDepth);

			float x2 = second.cjkwb.deugy(second.m_center.X, m_view3D.m_dimensions.m_dWidth);
			float y2 = second.cjkwc.deugy(second.m_center.Y, m_view3D.m_dimensions.m_dHeight);
			float z2 = second.cjkwd.deugy(second.m_center.Z, m_view3D.m_dimensions.m_dDepth);

			Vector3 fisrtRect = new Vector3(x, y, z);
			Vector3 secondRect = new Vector3(x2, y2, z2);

			fFirst = Vector3.Distance(m_view3D.m_camera.cjkuh, fisrtRect);
			fSecond = Vector3.Distance(m_view3D.m_camera.cjkuh, secondRect);

			if (fFirst < fSecond)
				return 1;
			if (fFirst == fSecond)
				return 0;

			return -1;

		}
		#endregion

		#region 3D drawing effect parameter adjens

		/// <summary>
		/// Writes enabled directional and point lights into the shader arrays, indexed from 0
		/// separately per type, then stores the counts. Lights of other types are not passed to the
		/// shader.
		/// </summary>
		internal void SetEffectLights(View3DBase view)
		{
			int directionalLightCounter = 0;
			int pointLightCounter = 0;

			//Store enabled light count.
			m_iEnabledDirectionalLightCount = 0;
			m_iEnabledPointLightCount = 0;

			if (view.m_listLights != null)
			{
				foreach (var light in view.m_listLights)
				{
					if (light.m_bEnabled)
					{

						if (light.m_type == LightType.Directional)
						{
							Vector3 lightLocation = new Vector3((float)light.m_location.X,
																(float)light.m_location.Y,
																(float)light.m_location.Z);

							if (light.m_bLocationFromCamera)
							{
								// With m_bLocationFromCamera the camera position replaces the
								// stored location, so the direction follows the camera toward the
								// target.
								lightLocation = view.m_camera.cjkuh;
							}

							// Direction runs from location to target. Example: location (0,0,10)
							// and target (0,0,0) give (0,0,-10), which normalizes to (0,0,-1).
							Vector3 lightVector = new Vector3((float)light.m_target.X - lightLocation.X,
															  (float)light.m_target.Y - lightLocation.Y,
															  (float)light.m_target.Z - lightLocation.Z);

							lightVector.Normalize();

							m_rd.CurrentEffectSetValue("m_vecDirectionalLightDirections[" + directionalLightCounter.ToString() + "]", lightVector);
							m_rd.CurrentEffectSetValue<RawColor4>("m_colDirectionalLightAmbients[" + directionalLightCounter.ToString() + "]", light.cjkvc.qiqxl());
							m_rd.CurrentEffectSetValue<RawColor4>("m_colDirectionalLightDiffuses[" + directionalLightCounter.ToString() + "]", light.cjkvd.qiqxl());

							directionalLightCounter++;
						}

						if (light.m_type == LightType.PointOfLight)
						{
							Vector3 pointLocation = new Vector3((float)light.m_location.m_dX,
																(float)light.m_location.m_dY,
																(float)light.m_location.m_dZ);

							if (light.m_bLocationFromCamera)
							{
								pointLocation = view.m_camera.cjkuh;
							}

							m_rd.CurrentEffectSetValue("m_vecPointLightLocations[" + pointLightCounter.ToString() + "]", pointLocation);
							m_rd.CurrentEffectSetValue<RawColor4>("m_colPointLightAmbients[" + pointLightCounter.ToString() + "]", light.cjkvc.qiqxl());
							m_rd.CurrentEffectSetValue<RawColor4>("m_colPointLightDiffuses[" + pointLightCounter.ToString() + "]", light.cjkvd.qiqxl());

							// The three attenuation factors are packed as x = Attn0, y = Attn1, z
							// = Attn2.
							m_rd.CurrentEffectSetValue("m_vecPointLightAttenuations[" + pointLightCounter.ToString() + "]", new Vector3((float)light.m_dAttn0, (float)light.m_dAttn1, (float)light.m_dAttn2));

							pointLightCounter++;
						}
					}
				}
			}

			// Entries written by an earlier call with more lights are not cleared. Only these
			// totals mark how many entries are current.
			m_rd.CurrentEffectSetValue("m_iTotalDirectionalLights", directionalLightCounter);
			m_rd.CurrentEffectSetValue("m_iTotalPointLights", pointLightCounter);

			m_rd.CurrentEffectCommitChanges();

			// Counts are stored only after the commit. Until then they stay 0 from the reset
			// above.
			m_iEnabledDirectionalLightCount = directionalLightCounter;
			m_iEnabledPointLightCount = pointLightCounter;
		}

		internal void SetEffectLighting(bool lightingEnabled)
		{
			if (m_rd == null)
				return;

			if (!m_rd.CurrentEffectLoaded())
				return;

			// The flag is inverted, so disabling lighting turns on flat lighting. Nothing is set
			// when there is no engine or no loaded effect.
			m_rd.CurrentEffectSetValue("m_bUseFlatLighting", !lightingEnabled);
		}


		/// <summary>
		/// Calculates boundingbox
		/// </summary>
		/// <returns></returns>
		internal Vector3[] GetBoundingBoxCorners()
		{
			// Corners of a box centered at the origin, with half the view dimension on each axis.
			// Example: width 100, height 50 and depth 80 give x ±50, y ±25, z ±40. P1–P4 lie at z
			// = -depth/2 and P5–P8 at +depth/2, each face ordered top-left, top-right,
			// bottom-right, bottom-left.
			Vector3 v3P1 = new Vector3((float)(-wteem.m_dimensions.m_dWidth / 2.0f),
				 (float)(wteem.m_dimensions.m_dHeight / 2.0f),
				 (float)(-wteem.m_dimensions.m_dDepth / 2.0f));

			Vector3 v3P2 = new Vector3((float)(wteem.m_dimensions.m_dWidth / 2.0f),
				 (float)(wteem.m_dimensions.m_dHeight / 2.0f),
				 (float)(-wteem.m_dimensions.m_dDepth / 2.0f));

			Vector3 v3P3 = new Vector3((float)(wteem.m_dimensions.m_dWidth / 2.0f),
				 (float)(-wteem.m_dimensions.m_dHeight / 2.0f),
				 (float)(-wteem.m_dimensions.m_dDepth / 2.0f));

			Vector3 v3P4 = new Vector3((float)(-wteem.m_dimensions.m_dWidth / 2.0f),
				 (float)(-wteem.m_dimensions.m_dHeight / 2.0f),
				 (float)(-wteem.m_dimensions.m_dDepth / 2.0f));


			Vector3 v3P5 = new Vector3((float)(-wteem.m_dimensions.m_dWidth / 2.0f),
				 (float)(wteem.m_dimensions.m_dHeight / 2.0f),
				 (float)(wteem.m_dimensions.m_dDepth / 2.0f));

			Vector3 v3P6 = new Vector3((float)(wteem.m_dimensions.m_dWidth / 2.0f),
				 (float)(wteem.m_dimensions.m_dHeight / 2.0f),
				 (float)(wteem.m_dimensions.m_dDepth / 2.0f));

			Vector3 v3P7 = new Vector3((float)(wteem.m_dimensions.m_dWidth / 2.0f),
				 (float)(-wteem.m_dimensions.m_dHeight / 2.0f),
				 (float)(wteem.m_dimensions.m_dDepth / 2.0f));

			Vector3 v3P8 = new Vector3((float)(-wteem.m_dimensions.m_dWidth / 2.0f),
				 (float)(-wteem.m_dimensions.m_dHeight / 2.0f),
				 (float)(wteem.m_dimensions.m_dDepth / 2.0f));

			return new Vector3[] { v3P1, v3P2, v3P3, v3P4, v3P5, v3P6, v3P7, v3P8 };
		}
		#endregion

		/// <summary>
		/// Draws debug objects.
		/// </summary>
		[Conditional("DRAW_DEBUG_OBJECTS")]
		private void DrawDebugObjects()
		{
		}

		/// <summary>
		/// For debugging, displays a red 3D cube in Target coordinates
		/// </summary>
		private void DrawTargetDebugBox()
		{
			// The box is built once at the target position of that moment and cached in cjkye.
			// Later target changes do not move it while cjkye is set.
			if (wteem.cjkye == null)
				wteem.cjkye = m_rd.MakeBoxDrawData3D(2, 2, 2, new Vector3((float)wteem.m_camera.m_target.m_dX, (float)wteem.m_camera.m_target.m_dY, (float)wteem.m_camera.m_target.m_dZ), ColorRD.Red);

			List<Light3D> li = CreateLights(wteem);

			m_rd.SetLighting(li, wteem.m_camera.cjkuh);
			m_rd.SetTransform(TransformState.View, wteem.m_camera.cjkuf);
			m_rd.SetTransform(TransformState.Projection, wteem.m_camera.cjkui);

			m_rd.DrawWith3DDrawData(wteem.cjkye);

			// Restore State.
			m_rd.DisableLights();
		}

		/// <summary>
		/// Will draw wall object
		/// </summary>
		private void UpdateWalls()
		{
			if (m_view3D != null)
				m_view3D.gxdrm();

		}

		/// <summary>
		/// Will draw walls for 3D view
		/// </summary>
		/// <param name="frontWalls"></param>
		private void DrawWalls(bool frontWalls)
		{
			// Returning before lighting is set means no state needs restoring.
			if (m_view3D.cjkxa == null || m_view3D.cjkxa.Count < 1)
				return;

			// Set material properties and lighting.
			List<Light3D> li = CreateLights(m_view3D);
			m_rd.SetLighting(li, m_view3D.m_camera.cjkuh);

			// Specular lighting.
			m_rd.SetRenderState(RenderState.SpecularEnable, true);

			foreach (var wall in m_view3D.cjkxa)
			{
				if (frontWalls)
				{
					// A wall goes with the front walls when cjkyv is below
					// m_fSeriesBoundingBoxClosestDistanceSq and with the back walls otherwise, so
					// each wall is drawn in exactly one of the two calls. Fully transparent walls
					// are skipped in this lit pass.
					if (wall.cjkyv < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq && !wall.m_bFullTransparent)
						dmwrs(wall);
				}
				else if (wall.cjkyv >= m_view3D.m_fSeriesBoundingBoxClosestDistanceSq && !wall.m_bFullTransparent)
				{
					dmwrs(wall);
				}
			}

			// Restore State.
			m_rd.SetMaterial(m_view3D.cjkyl);
			m_rd.SetRenderState(RenderState.SpecularEnable, false);
			m_rd.SetRenderState(RenderState.Ambient, ColorRD.Black.ToArgb());

			// This second pass uses the view material without specular and does not skip fully
			// transparent walls. It splits walls by cjkyv the same way.
			foreach (var wall in m_view3D.cjkxa)
			{
				if (frontWalls)
				{
					if (wall.cjkyv < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
						dmwrt(wall);

				}
				else if (wall.cjkyv >= m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
				{
					dmwrt(wall);
				}

			}

			m_rd.DisableLights();
		}



		/// <summary>
		/// Draws all Annotations of the View3DBase object.
		/// </summary>
		/// <param name="viewport"> </param>
		private void DrawAnnotations3D(RectangleRD viewport)
		{
			List<Annotation3DBase> visibleAnnotations = new List<Annotation3DBase>();

			//Resolve used view based on whether current focused view is view 3D or PieView 3D.
			if (wteem == m_view3D)
			{
				// wteem picks the focused view. Only the 3D view and the pie 3D view are handled.
				int count = m_view3D.m_listAnnotations != null ? m_view3D.m_listAnnotations.Count : 0;
				for (int i = 0; i < count; i++)
				{
					if (m_view3D.m_listAnnotations[i] != null)
					{
						m_view3D.m_listAnnotations[i].yvwgk(m_view3D);
					}

					if (m_view3D.m_listAnnotations[i].m_bVisible)
					{
						visibleAnnotations.Add(m_view3D.m_listAnnotations[i]);
					}
				}
			}
			else if (wteem == m_viewPie3D)
			{
				int count = m_viewPie3D.m_listAnnotations != null ? m_viewPie3D.m_listAnnotations.Count : 0;
				for (int i = 0; i < count; i++)
				{
					if (m_viewPie3D.m_listAnnotations[i] != null)
					{
						m_viewPie3D.m_listAnnotations[i].yvwgk(m_viewPie3D);
					}

					if (m_viewPie3D.m_listAnnotations[i].m_bVisible)
					{
						visibleAnnotations.Add(m_viewPie3D.m_listAnnotations[i]);
					}
				}
			}

			else
			{
				// Any other focused view logs a warning and draws no annotations.
				dmwob(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, viewport, "Annotations drawing in 3D failed. view3D is not assigned to view.");
				return;
			}

			View3DBase view;

			if (wteem != m_view3D)
			{
				view = m_viewPie3D;
			}
			else
			{
				view = m_view3D;
			}

			List<BatchTextDrawItem> texts = new List<BatchTextDrawItem>();

			//Draw all visible Annotations.
			foreach (var annotation in visibleAnnotations)
			{
				//Calculate world coordinates to customCoords properties through ViewXY.
				annotation?.yvwgk(view);

				if (annotation.cjkkx == UserInteractiveObject.InteractionState.Selected || annotation.m_eTargetCrosshair == TargetCrossHair.On)
				{
					// Selected annotations and those with the crosshair always on drop their
					// crosshair data, so it is rebuilt each frame below.
					annotation.cjmcc = null;
				}

				if (annotation.cjmdf[0])
				{
					//mdf[0] -> customCoords.
					annotation.aqsid();
				}

				//Clear the viewport.
				m_rd.SetClipRect(RectangleRD.Empty);

				// Crosshairs are drawn only for targets given in axis values.
				if (annotation.m_eTargetCrosshair != TargetCrossHair.Off && annotation.m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
				{
					//Calculate world coordinates to updateXY properties through ViewXY. This is used in mouse hit testing.
					if (annotation.cjmcc == null)
					{
						annotation.mvyrx();
					}

					// && binds tighter than ||, so cjkla only qualifies IdleOver. Drag, Selected
					// and Release show the Auto crosshair regardless of cjkla.
					if (annotation.m_eTargetCrosshair == TargetCrossHair.On ||
						(annotation.m_eTargetCrosshair == TargetCrossHair.Auto &&
						(annotation.cjkla && annotation.cjkkx == UserInteractiveObject.InteractionState.IdleOver ||
						 annotation.cjkkx == UserInteractiveObject.InteractionState.Drag ||
						 annotation.cjkkx == UserInteractiveObject.InteractionState.Selected ||
						 annotation.cjkkx == UserInteractiveObject.InteractionState.Release)))
					{
						//Draw hit testing crosshair if annotation is marked to be over anything or selected/drag.
						RectangleRD viewportRect = view.cjkou;

						// Called once before and once after drawing the crosshair. The second call
						// returns the view to 2D mode.
						view.eljkh();

						//Clear the viewport because crosshair needs to be drawn over anything.
						m_rd.PrepareFor3D(false);

						m_rd.SetViewAndProjectionMatrix(view.m_camera.cjkup);
						m_rd.SetTransform(TransformState.World, Matrix.Identity);

						//Depth testing.
						m_rd.SetRenderState(RenderState.ZEnable, true);

						// The crosshair uses the view's own viewport. The caller's viewport is
						// restored right after drawing.
						m_rd.SetViewPort(viewportRect);

						//Draw the crosshair.
						m_rd.DrawWithDrawData(annotation.cjmcc);
						m_rd.SetViewPort(viewport);

						//Set back mode to 2D.
						view.eljkh();

						//Set the view matrices and clear the World matrix.
						//Needed after swapping chain.
						m_rd.SetViewAndProjectionMatrix(view.m_camera.cjkup);

						//Init 2D mode for text rendering.
						m_rd.InitializeXYDraw();
					}
				}
				// Texts are only collected here. They are drawn in one batch after the loop, so
				// every label lies over every crosshair.
				dmwlt(annotation, texts);
			}
			m_rd.DrawRotatedStringBatch(texts, false);
			texts.qiqug();

			// Restore State.
			m_rd.SetRenderState(RenderState.ZEnable, false);
		}
	}
}
#endregion
