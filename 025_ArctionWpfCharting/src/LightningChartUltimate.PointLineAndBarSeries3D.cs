/*
 * Renders the 3D point-line series, bar series and mesh models, plus the titles and value labels
 * attached to them, all on the shared renderer m_rd. Each renderer first rebuilds stale geometry:
 * it calls BuildDefaultsForNulls when the label style or placement is null, then DoOperation. It
 * then sets the view and projection transforms, lights, material and render states, and draws.
 * Afterwards it resets states such as the world transform, material, shading and lights so the
 * next pass starts from known values. Point-line titles are only queued into a returned list,
 * while bar labels go through DrawTitle, which draws at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Light3D = Arction.RenderingDefinitions.Light3D;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode
	{
		#region Draw

		/// <summary>
		/// Draws one point-line series in three stages: points, then the line with its joint
		/// meshes, then the title. The out list receives only the title's shadow items and text
		/// item; no text is drawn here. The texture sizes are used only when
		/// SetEffectRenderingVariables is called on the effect path.
		/// </summary>
		void Plot(PointLineSeries3D pls, out List<BatchTextDrawItem> list, int renderingTextureWidth, int renderingTextureHeight, int renderingTextureDepth)
		{

			bool b2D = false;
			// Set only in the line stage, where it holds whether the line optimization is
			// NormalWithShading and is passed to SetLineShadingMode.
			bool mouseOffScreenIndex;
			{

				list = new List<BatchTextDrawItem>();

				// A hidden series returns with the list already created and empty, so the out
				// parameter is never left unassigned.
				if (pls.m_bVisible == false)
				{
					return;
				}

				if (pls.NeedToBuild)
				{
					if (pls.m_valueLabelStyle == null || pls.m_placement == null)
					{
						pls.BuildDefaultsForNulls(m_view3D);
					}

					// After the rebuild, the title rect is cleared so the title stage below
					// measures it again through TV.
					pls.DoOperation();

					//Reset the title size.
					pls.m_title.m_rect = System.Drawing.RectangleF.Empty;
				}

				m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_matrixViewTransform);
								
				m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.m_matrixProjectionTransform);
				m_rd.SetMaterial(m_view3D.m_materialDefault);		

				// Z testing stays on for every stage of this method; only depth writing is
				// switched off just below.
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.Counterclockwise);
				
				// Nothing later in this method calls SetZWriteEnable again, so the line and title
				// stages run with the same setting.
				SetZWriteEnable(false);
				#region <Render Points>

				if(pls.m_bPointsVisible && pls.m_pointStyle != null)
				{
					// b2D is true only when the style is Shape2D and has a shape object, which
					// guards every later m_shape2D access in this stage.
					b2D = pls.m_pointStyle.m_shapeType == ShapeType.Shape2D && pls.m_pointStyle.m_shape2D != null;
					Arction.RenderingEngine.RenderingEngineBase.Material material = pls.m_material.EngineMaterial;
					// The original emissive color is kept so the 3D branch can put it back after
					// drawing.
					Color mat_Orig = material.Emissive;
					// On a RenderingEngine9, the material reaches the shader through
					// SetEffectRenderingVariables instead of SetMaterial, so several SetMaterial
					// calls below are skipped for it.
					bool bEngine9 = m_rd is Arction.RenderingEngine9.RenderingEngine9;

					// Blink bumps IS and targets UR, and Simple targets the default highlight
					// color. Any other mode targets the current emissive, so the gradient is taken
					// toward the material's own color.
					if (pls.IsHighlighted())
					{
						//Set highlight
						Color highlightColor;
						if (pls.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							pls.MouseHighlighted = true;
							IS++;
							highlightColor = this.UR;
						}
						else if (pls.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							pls.MouseHighlighted = true;
							highlightColor = DefaultColors.DefaultMouseHighlightColor;
						}
						else
						{
							pls.MouseHighlighted = false;
							highlightColor = material.Emissive;
						}

						material.Emissive = ExtensionsClass.CalculateGradient(material.Emissive, highlightColor, 50);
						if (!bEngine9)
						{
							m_rd.SetMaterial(material);
						}
					}
					else
					{
						pls.MouseHighlighted = false;
						// When the series is not highlighted, the emissive is zeroed to
						// transparent black before any material is applied.
						material.Emissive = Color.FromArgb(0, 0, 0, 0);
						//Restore
                        if (!bEngine9)
                        {
                            // Individual point colors go through the shared m_diffPointColors
                            // material, which takes this series' specular. CompactPoints always
                            // use the series material.
                            if (pls.m_bIndividualPointColors && pls.m_pointsType != PointsType3D.CompactPoints)
                            {
                                m_view3D.m_diffPointColors.Specular = material.Specular;
                                m_rd.SetMaterial(m_view3D.m_diffPointColors);
                            }
                            else
                            {
                                m_rd.SetMaterial(material);
                            }
                        }
					}

					if (b2D)
					{
						// Hit testing for 2D points runs only when mouse interaction is on. It
						// works on the sorted point list after CalculateBoundsForMouse has
						// refreshed the bounds.
						if (pls.m_bMouseInteraction)
						{
							//Handle mouse over scrolled and sorted list for 2D points
							pls.CalculateBoundsForMouse(m_view3D);
							var pointsAbsoluteBounds = m_view3D.GetAbsoluteBounds(pls, pls.m_listPointsSorted);
							if (pointsAbsoluteBounds != null)
							{
								// FindMouseHitPoint runs concurrently for every bounds entry.
								// Anything it writes must therefore tolerate parallel calls on the
								// same series and view.
								Parallel.For(0, pointsAbsoluteBounds.Length, i => pls.FindMouseHitPoint(pointsAbsoluteBounds[i], m_view3D, true));
							}
						}
						
						if (pls.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap)
						{
							// For bitmap shapes, sampler stage 0 uses linear filtering when
							// antialiasing is on and no filtering otherwise, for both
							// magnification and minification.
							if (pls.m_pointStyle.m_shape2D.m_bAntialiasing)
							{
								m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
								m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
							}
							else
							{
								m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.None);
								m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.None);
							}								
						}

						// Culling is turned off so flat 2D shapes are drawn whichever way they
						// face. The cull mode is set back to counterclockwise after the draw.
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.None);
					}
					else
					{
						
						//set lighting 
                        m_rd.SetLighting(LoadLights(m_view3D), m_view3D.m_camera.m_eye);
						// Alpha blending follows MouseWithoutLighting during the 3D point draw and
						// is forced back on right after it.
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.AlphaBlendEnable, pls.MouseWithoutLighting);						
						m_rd.SetTransform(TransformState.World, m_mtxIdentity);			
						//cull mode
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.Counterclockwise);
					}

					// Specular lighting is enabled only for 3D points.
					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SpecularEnable, !b2D);

					if (bEngine9)
					{
						// The effect is configured before Begin. The draw call must sit inside the
						// BeginPass(0)/EndPass pair for the shader to apply.
						SetEffectRenderingVariables(pls, renderingTextureWidth, renderingTextureHeight, renderingTextureDepth, material);

						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);
					}

					//Render spheres
					m_rd.DrawWith3DDrawData(pls.m_positions_pointsDrawData);

					if (bEngine9)
					{
						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
						// The effect emissive is reset to black after the pass so a highlight does
						// not carry over to the next effect draw.
						m_rd.CurrentEffectSetValue(Strings.sector8_Emissive, new SharpDX.Color4(0));
					}

					//Restore default cull mode.
					if (b2D == false)						
					{
						// Only the 3D branch restores the emissive and blending; the 2D branch
						// restores the cull mode it had changed.
						material.Emissive = mat_Orig;
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.AlphaBlendEnable, true);
					}
					else
					{
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.Counterclockwise);
					}

					// The current effect is cleared after the points stage for both engine kinds.
					m_rd.CurrentEffectSet(null);		
				}

				#endregion

				#region <Render Line>		


				// The line is drawn only when it is visible, has a style and has built draw data.
				if (pls.m_bLineVisible && pls.m_lineStyle != null && pls.m_positions_standardDrawData != null)
				{
					bool mouseHighlight = false;
					Color lineColor = pls.m_lineStyle.m_color;

					//Handle mouse highlight
					if (pls == m_view3D.m_mouseOverProperties.Item || pls.IsHighlighted())
					{
						// The line is highlighted when the series is the mouse-over item or
						// reports IsHighlighted. Blink replaces the color with UR, and Simple
						// takes a gradient from the line color toward the default highlight color.
						// Other modes leave mouseHighlight false, so vertex colors stay untouched.
						if (pls.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							IS++;
							lineColor = this.UR;
							mouseHighlight = true;
						}
						else if (pls.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							lineColor = ExtensionsClass.CalculateGradient(lineColor, DefaultColors.DefaultMouseHighlightColor, 50);
							mouseHighlight = true;
						}
					}

					{
						Color originalLineColor = pls.m_lineStyle.m_color;
						if (mouseHighlight)
						{
							// The vertex colors are overwritten in the shared draw data, so they
							// must be set back after drawing, as done below.
							m_rd.ChangeVerticeColors3D(pls.m_positions_standardDrawData, lineColor);
						}

						//Draw present scale range
						m_rd.EnableAntiAlias(pls.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
						// This local copy of the series material, with diffuse set to the line
						// color, is used only as a color holder for the joint meshes. The renderer
						// itself gets the default material.
						Arction.RenderingEngine.RenderingEngineBase.Material material = new Arction.RenderingEngine.RenderingEngineBase.Material();
						material.Ambient = pls.m_material.EngineMaterial.Ambient;
						material.Diffuse = lineColor;
						material.Specular = pls.m_material.EngineMaterial.Specular;
						material.Emissive = pls.m_material.EngineMaterial.Emissive;
						material.Power = pls.m_material.EngineMaterial.Power;

						mouseOffScreenIndex = pls.m_lineStyle.m_enumLineOptimization == LineOptimization.NormalWithShading;
						SetLineShadingMode(mouseOffScreenIndex);
						m_rd.SetMaterial(m_view3D.m_materialDefault);

						m_rd.DrawWith3DDrawData(pls.m_positions_standardDrawData);

						if (mouseHighlight)
						{
							if (pls.m_bMultiColorLine)
							{
								// A multicolor line has no single original color to restore, so
								// SoftMouseOverHighlight handles it instead of a recolor.
								pls.SoftMouseOverHighlight();
							}
							else
							{
								m_rd.ChangeVerticeColors3D(pls.m_positions_standardDrawData, originalLineColor);
							}
						}

						//Render line point intersection points
						bool bDrawBatch = pls.m_lineStyle.m_enumLineOptimization != LineOptimization.NormalSimple && pls.m_lineStyle.m_enumPattern == LinePattern.Solid && pls.m_aWorldTransformMatricesForLineIntersectionPoints != null && pls.m_aWorldTransformMatricesForLineIntersectionPoints.Length > 0;
						// Joint meshes are drawn only for non-NormalSimple, solid lines that have
						// at least one joint matrix. Each matrix i places one copy of the shared
						// mesh.
						if (bDrawBatch == true)
						{		
							if (pls.m_bMultiColorLine == true)
							{
								for(int i=0;i<pls.m_aWorldTransformMatricesForLineIntersectionPoints.Length;i++)
								{
									m_rd.SetTransform(TransformState.World, pls.m_aWorldTransformMatricesForLineIntersectionPoints[i]);
									// m_nearestPoints[i].Index maps joint i to the point whose
									// color it takes, so m_nearestPoints must be at least as long
									// as the matrix array.
									int index = pls.m_nearestPoints[i].Index;
									if (mouseHighlight)
									{
										material.Diffuse = lineColor;
									}
									else
									{
										// DefaultPointsRange reads the point color, and
										// CompactPointsColor unpacks an ARGB int. For any other
										// points type, Diffuse keeps its previous value, which is
										// lineColor on the first joint.
										if (pls.m_pointsType == PointsType3D.DefaultPointsRange)
										{
											material.Diffuse = pls.m_points[index].Color.ToWinFormsColor();
										}
										else if (pls.m_pointsType == PointsType3D.CompactPointsColor)
										{
											material.Diffuse = Color.FromArgb(pls.m_pointsCompactColored[index].Color);
										}										
									}

									m_rd.SetMaterial(m_view3D.m_materialDefault);
									// One mesh serves every joint, so its vertices are recolored
									// before each DrawMesh.
									m_rd.ChangeVerticeColors3D(pls.m_positions_linePointMesh, material.Diffuse);								
									m_rd.DrawMesh(pls.m_positions_linePointMesh);															
								}
							}
							else
							{
								if(mouseHighlight)
								{
									// A single-colored line recolors the mesh once before the loop
									// and restores it once after, instead of recoloring each
									// joint.
									m_rd.ChangeVerticeColors3D(pls.m_positions_linePointMesh, lineColor);
								}

								for (int i = 0; i < pls.m_aWorldTransformMatricesForLineIntersectionPoints.Length; i++)
								{
									m_rd.SetTransform(TransformState.World, pls.m_aWorldTransformMatricesForLineIntersectionPoints[i]);
									m_rd.DrawMesh(pls.m_positions_linePointMesh);									
								}

								if (mouseHighlight)
								{
									m_rd.ChangeVerticeColors3D(pls.m_positions_linePointMesh, originalLineColor);
								}
							}
						}

						// EnableAntiAlias was set true above for Normal, so only the None case
						// needs resetting. Either way antialiasing ends up on.
						if (pls.m_lineStyle.m_enumAntiAliasing == LineAntialias.None)
						{
							//Restore for other renderering.
							m_rd.EnableAntiAlias(true);
						}
					}
				}

				#endregion

				#region <RENDER TITLES>

				//Restore world transform matrix.
				m_rd.SetTransform(TransformState.World, m_mtxIdentity);

				// Before the title, specular is turned off, ambient is black and the default
				// material is set, so lighting from the points stage does not tint the background.
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SpecularEnable, false);

				//Draw title
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.Ambient, System.Drawing.Color.Black.ToArgb());
				
				m_rd.SetMaterial(m_view3D.m_materialDefault);

				// The title is skipped when hidden or when its text is null or empty.
				if (pls.m_title.m_bVisible && string.IsNullOrEmpty(pls.m_title.m_strTitleText) == false)
				{
					// The world offset is projected to the screen and truncated to whole pixels;
					// for example, 120.7 becomes 120.
					var worldToScreen = m_view3D.ToScreen(new SharpDX.Vector3((float)pls.m_title.m_worldOffset.X, (float)pls.m_title.m_worldOffset.Y, (float)pls.m_title.m_worldOffset.Z), false);

					//Draw offsetted
					System.Drawing.Point pt = new System.Drawing.Point((int)worldToScreen.X, (int)worldToScreen.Y);

					// The title rect is measured only once while it is empty, creating the font
					// object first if needed. The second font check covers a rect that is already
					// cached while the font object is missing.
					if (pls.m_title.m_rect.IsEmpty)
					{
						if (pls.m_title.m_font.m_fontWinforms == null)
						{
							pls.m_title.m_font.UpdateFontObject();
						}
						pls.m_title.m_rect = TV(pls.m_title.m_strTitleText, pls.m_title.m_font.m_fontWinforms);
					}

					if (pls.m_title.m_font.m_fontWinforms == null)
					{
						pls.m_title.m_font.UpdateFontObject();
					}

					// m_rect is passed by ref, so the draw item and the title share the measured
					// size.
					BatchTextDrawItem di = new BatchTextDrawItem(pls.m_title, pls.m_title, pls.m_title.m_strTitleText, new Arction.RenderingDefinitions.PointFloat(pt.X, pt.Y),
						pls.m_title.m_font.m_fontWinforms, pls.m_title.m_color,
                        Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, pls.m_title.m_dAngle, ref pls.m_title.m_rect);

					//Draw shadow into the list only(draw later)								
					list.AddRange(pls.m_title.m_shadow.GetShadowTextDrawItem(di));

					// The shadow items are added before the text, so when the list is drawn in
					// order the shadow lies under the text.
					list.Add(di);					

					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);

					//Draw background.
					RectangleF textRect = new RectangleF(pt.X - pls.m_title.m_rect.Width / 2f, pt.Y - pls.m_title.m_rect.Height / 2f, pls.m_title.m_rect.Width, pls.m_title.m_rect.Height);
					// The background is centered on pt; for example, pt (200,100) with a rect of
					// 80x20 gives the rect (160,90,80,20). The pivot (0.5,0.5) rotates it by the
					// title angle around its center.
					BackgroundFillAndBorderDraw(textRect, new PointFloat(0.5f, 0.5f), pls.m_title.m_fill , false,
						System.Drawing.RectangleF.Empty, pls.m_title.m_dAngle, 
						pls.m_title.m_border.m_style, pls.m_title.m_border.m_fWidth, pls.m_title.m_border.m_color1, pls.m_title.m_border.m_color2, false);		
				}
								
				// Lights are disabled after the series so later passes start unlit.
				m_rd.DisableLights();

				#endregion
			}
		}


		/// <summary>
		/// Loads the point effect lazily, with the three texture sizes and 0, the first time one is
		/// missing. If loading still fails, nothing is set. Otherwise it sets the technique, camera
		/// and shape values, cube bounds, shading and emissive, commits them, and then sets up
		/// lights through Get3DLightsRendering.
		/// </summary>
		private void SetEffectRenderingVariables(PointLineSeries3D pls,  int renderingTextureWidth, int renderingTextureHeight, int renderingTextureDepth, Arction.RenderingEngine.RenderingEngineBase.Material material)
		{
			if (!m_rd.CurrentEffectLoaded())
			{
				m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.LoadFromFile, new int[] { renderingTextureWidth, renderingTextureHeight, renderingTextureDepth, 0 }));
			}

			if (m_rd.CurrentEffectLoaded())
			{
				bool bIsShape2D = pls.m_pointStyle.m_shapeType == ShapeType.Shape2D;

				//Setup Effect parameters
				m_rd.CurrentEffectSetTechnique(Strings.AR3DDrawPointsTechnique);
				m_rd.CurrentEffectSetValue(Strings.sector0_ViewProj, m_view3D.m_camera.m_matrixViewProjection);
				m_rd.CurrentEffectSetValue(Strings.sector4_Center, m_view3D.m_camera.m_eye);
				// Three shape cases set the flag pair: a 2D bitmap uses 16 and 7 and binds the
				// shape texture, other 2D shapes use 0 and 6, and 3D shapes use 0 and 0 and also
				// get the material specular.
				if (bIsShape2D)
				{
					if (pls.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap)
					{
						m_rd.CurrentEffectSetValue(Strings.sector4_EnableTexture, 16);
						m_rd.CurrentEffectSetValue(Strings.sector3_IterationTriangleCorner, 7);
						m_rd.CurrentEffectSetTexture(Strings.sector1_Texture, pls.m_pointStyle.m_shape2D.m_texture_surface3d);
					}
					else
					{
						m_rd.CurrentEffectSetValue(Strings.sector4_EnableTexture, 0);
						m_rd.CurrentEffectSetValue(Strings.sector3_IterationTriangleCorner, 6);
					}
				}
				else
				{
					m_rd.CurrentEffectSetValue(Strings.sector4_EnableTexture, 0);
					m_rd.CurrentEffectSetValue(Strings.sector3_IterationTriangleCorner, 0);
					m_rd.CurrentEffectSetValue(Strings.sector8_Specular, (SharpDX.Color4)ExtensionsClass.ToRawColor4(material.Specular));
				}

				// Each bound is minus half the view dimension; for example, an X dimension of 100
				// gives -50.
				m_rd.CurrentEffectSetValue(Strings.sector5_3DCubeBoundingX, (-m_view3D.m_dimensions.m_fX) / 2f);
				m_rd.CurrentEffectSetValue(Strings.sector5_3DCubeBoundingY, (-m_view3D.m_dimensions.m_fY) / 2f);
				m_rd.CurrentEffectSetValue(Strings.sector5_3DCubeBoundingZ, (-m_view3D.m_dimensions.m_fZ) / 2f);
				m_rd.CurrentEffectSetValue(Strings.sector5_FlatShading, this.MY ? 1 : 0);
				// The vector holds the reciprocals of KS and JS; for example, KS 800 gives
				// 0.00125.
				m_rd.CurrentEffectSetValue(Strings.sector5_HalfPixelOfViewPort, new SharpDX.Vector2(1f / KS, 1f / JS));

				// The emissive is taken from the material only when highlighted, which matches the
				// highlight color set up in the caller.
				if (pls.IsHighlighted())
				{
					m_rd.CurrentEffectSetValue(Strings.sector8_Emissive, (SharpDX.Color4)ExtensionsClass.ToRawColor4(material.Emissive));
				}
				else
				{
					m_rd.CurrentEffectSetValue(Strings.sector8_Emissive, new SharpDX.Color4(0));  // clear color into black if no mouse over highlighting
				}
				
				//Update changed values
				m_rd.CurrentEffectCommitChanges();

				Get3DLightsRendering(m_view3D);
			}
		}

		/// <summary>
		/// Renders the bar series.
		/// </summary>
		/// <param name="barSeriesList"></param>
		void Plot(List<BarSeries3D> barSeriesList)
		{

			// Without a view, a recoverable null-reference message is reported and nothing is
			// drawn.
			if (m_view3D == null)
			{
				MessageHandling(MessageSeverity.RecoverableError, MessageType.NullReference, m_rd, "Renderer is not working in RenderScene() with BarSeries mode!", null, false, null);
				return;
			}
			
			#region <Combine bar lists>

			// Pieces from all visible series are merged into one list so they can be depth-sorted
			// together, across series.
			List<PieceOfBar> unified = new List<PieceOfBar>();
			foreach (BarSeries3D bs in barSeriesList)
			{
				if (bs.m_bVisible == false)
				{
					continue;
				}

				if (bs.NeedToBuild)
				{
					if (bs.m_valueLabelStyle == null || bs.m_placement == null)
					{
						bs.BuildDefaultsForNulls(m_view3D);
					}

					bs.DoOperation();
				}

				unified.AddRange(bs.m_listShapes);
			}

			#endregion

			#region <Sort>

			foreach (PieceOfBar pb in unified)
			{
				// Camera distances are recomputed from the current eye position before every sort.
				pb.UpdateCameraDistance(m_view3D.m_camera.m_eye);
			}
			unified.Sort(BarSeriesSortComparer);

			#endregion

			#region <Draw shapes and shape labels>
			{
				//1.
				List<Light3D> lights = LoadLights(m_view3D);
				m_rd.SetLighting(lights, m_view3D.m_camera.m_eye);
				m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_matrixViewTransform);
				m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.m_matrixProjectionTransform);
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SpecularEnable, true);
				m_view3D.GetModelViewTrasformMatrix();
				
				// The clip rect is set once to the viewport area. The viewport itself is reset to
				// r for each piece because label drawing switches it to the full size (0,0,KS,JS).
				System.Drawing.RectangleF r = m_view3D.m_rectAreaOfViewportOnScreen ;

				//Set full dims
				m_rd.SetClipRect(r);

				foreach (PieceOfBar pob in unified)
				{
					BarSeries3D bs = pob.m_series;

					m_rd.SetViewPort(r);
					// Each piece draws with its own world transform, which replaces the one from
					// the previous piece.
					m_rd.SetTransform(TransformState.World, pob.m_styleTransform);

					if (pob.m_meshModelGraduallyTransformed != null)
					{
						m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_matrixViewProjection);

						Arction.RenderingEngine.RenderingEngineBase.Material material = bs.m_material.EngineMaterial;
						// For bars, Blink bumps IS and targets UR, and every other mode targets
						// the default highlight color. Whether to highlight at all is left to
						// IsHighlighted.
						if (pob.m_series.IsHighlighted())
						{
							System.Drawing.Color highlightColor;
							if (pob.m_series.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								bs.MouseHighlighted = true;
								this.IS++;
								highlightColor = this.UR;
							}
							else
							{
								bs.MouseHighlighted = true;
								highlightColor = DefaultColors.DefaultMouseHighlightColor;
							}

							material.Emissive = material.Emissive.CalculateGradient(highlightColor, 50);
						}
						else
						{
							bs.MouseHighlighted = false;
						}						
						m_rd.SetMaterial(material);						
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SpecularEnable, true);
						if (pob.m_meshModelGraduallyTransformed != null)
						{
							m_rd.DrawWith3DDrawData(pob.m_meshModelGraduallyTransformed);
						}

						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SpecularEnable, false);
					}

					// The series' shared value-label style carries each piece's text in turn. Its
					// rect is cleared so DrawTitle measures the new text.
					if (pob.m_strLabelForValue != null)
					{
						m_view3D.GetModelViewTrasformMatrix();
						// The label is anchored at the projected Maximum corner of the piece's
						// transformed bounds.
						SharpDX.Vector2 worldToScreen = m_view3D.ToScreen(pob.m_pobTransformedBounds.Maximum, false);
						bs.m_valueLabelStyle.m_strTitleText = pob.m_strLabelForValue;
						bs.m_valueLabelStyle.m_rect = System.Drawing.RectangleF.Empty;

						//FlatShading
						if (m_view3D.m_bUseFlatShading)
						{
							// With flat shading, the shade mode switches to Gouraud while the
							// label draws and back to Flat afterwards.
							m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Gouraud);
						}

						//Full dims
						m_rd.SetViewPort(new System.Drawing.RectangleF(0,0, KS, JS));
						
						m_view3D.GetModelViewTrasformMatrix();
						m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_matrixViewProjection);

						// Unlike point-line titles, bar labels are drawn immediately and are not
						// batched.
						DrawTitle(new PointFloat(worldToScreen.X, worldToScreen.Y), bs.m_valueLabelStyle);

						//FlatShading
						if (m_view3D.m_bUseFlatShading)
						{
							m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Flat);
						}

						//Restore.
						m_view3D.GetModelViewTrasformMatrix();
						m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_matrixViewProjection);
					}

					// A per-piece bar label is drawn separately from the value label, and only
					// when it exists and is visible.
					if (pob.m_barLabel != null && pob.m_barLabel.m_bVisible)
					{
						m_view3D.GetModelViewTrasformMatrix();
						SharpDX.Vector2 worldToScreen = m_view3D.ToScreen(pob.m_pobTransformedBounds.Maximum, false);

						//FlatShading
						if (m_view3D.m_bUseFlatShading)
						{
							m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Gouraud);
						}
						
						//Full dims
						m_rd.SetViewPort(new System.Drawing.RectangleF(0, 0, KS, JS));
						
						m_view3D.GetModelViewTrasformMatrix();
						m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_matrixViewProjection);

						DrawTitle(new PointFloat(worldToScreen.X, worldToScreen.Y), pob.m_barLabel);

						//FlatShading
						if (m_view3D.m_bUseFlatShading)
						{
							m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Flat);
						}

						//Restore.
						m_view3D.GetModelViewTrasformMatrix();
						m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_matrixViewProjection);
					}
				}

				//3.
				if (m_view3D.m_bUseFlatShading)
				{
					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Gouraud);
				}

				if (m_view3D.m_bUseFlatShading)
				{
					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Flat);
				}

				// The final resets leave the world transform at identity, specular off, ambient
				// black, the default material and the lights disabled.
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
				m_rd.SetTransform(TransformState.World, m_mtxIdentity);
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SpecularEnable, false);
				
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.Ambient, System.Drawing.Color.Black.ToArgb());
				m_rd.SetMaterial(m_view3D.m_materialDefault);
				m_rd.DisableLights();
			}
			#endregion
		}

		/// <summary>
		/// Sorts pieces by falling camera distance, so farther pieces draw first. For distances 5
		/// and 2, the first test fails and the second returns -1, putting 5 first. Equal distances
		/// return 0, and List.Sort does not keep their original order.
		/// </summary>
		private int BarSeriesSortComparer(PieceOfBar first, PieceOfBar second)
		{
			if (first.m_cameraDistance < second.m_cameraDistance)
			{
				return 1;
			}
			else if (second.m_cameraDistance < first.m_cameraDistance)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Renders the mesh models.
		/// </summary>
		void DrawModels()
		{
			// The first pass rebuilds each visible model that needs it, or that has no engine mesh
			// yet, and counts the visible models. States are set up only when that count is above
			// zero.
			List<MeshModel> listMeshes = m_view3D.ModelList();
			int meshTotal = 0;
			foreach (MeshModel mm in listMeshes)
			{
				if (mm.m_bVisible == false)
				{
					continue;
				}

				if (mm.NeedToBuild || mm.m_engineMesh == null)
				{
					if (mm.m_valueLabelStyle == null || mm.m_placement == null)
					{
						mm.BuildDefaultsForNulls(m_view3D);
					}

					mm.DoOperation();
				}

				meshTotal++;
			}


			#region <Draw meshes>

			if (meshTotal > 0)
			{
				//1.
				List<Light3D> lights = LoadLights(m_view3D);
				m_rd.SetLighting(lights, m_view3D.m_camera.m_eye);
				m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_matrixViewTransform);
				m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.m_matrixProjectionTransform);
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);


				// Sampler stage 0 gets a transparent black border, anisotropic magnification and
				// minification, and no mip filtering for all models.
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, new SharpDX.Color4(0.0f, 0.0f, 0.0f, 0.0f).ToBgra());
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.Anisotropic);
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.Anisotropic);
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter, Arction.RenderingDefinitions.TextureFilter.None);

				//2.
				foreach (MeshModel mm in listMeshes)
				{
					if (mm.m_bVisible)
					{
						//Specific
						m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, mm.m_addressU);
						m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, mm.m_addressU);
						m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressW, mm.m_addressU);

						// The cull mode and world transform are set per model. DrawEngineMesh also
						// receives the inverted transform and the fill and wireframe flags.
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, mm.m_cull);
						m_rd.SetTransform(TransformState.World, mm.m_positionOnly);

						//Render quad normals
						if (mm.m_bRenderWireframe)
						{
							// Quad normals are rendered only in wireframe mode, before the mesh
							// itself.
							mm.RenderQuadNormals();
						}
						
						m_rd.DrawEngineMesh(mm.m_engineMesh, mm.m_positionOnlyInverted, mm.m_bRenderFill, mm.m_bRenderWireframe, mm.m_cull, mm.m_shadeMode.qiqxm(), Arction.RenderingDefinitions.ColorRD.Empty);
					}
				}

				//3.
				m_rd.SetTransform(TransformState.World, m_mtxIdentity);
				// Afterwards the world transform is set to identity, shading to Gouraud, culling
				// to none and the material to the default.
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Gouraud);
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.None);				
				m_rd.SetMaterial(m_view3D.m_materialDefault);
			}

			#endregion
		}	


		
		Arction.RenderingEngine.RenderingEngineBase.Material OnHighlight(Arction.RenderingEngine.RenderingEngineBase.Material material, MeshModel tag)
		{
			// Only the mouse-over model with a highlight mode other than None gets a new material;
			// any other input material is returned unchanged. Blink bumps IS and targets UR,
			// Simple targets the default highlight color, and other modes keep the material's
			// emissive as the target.
			if ((m_view3D.m_mouseOverProperties.Item == tag && tag.m_mouseHighlight != MouseOverHighlight.None))
			{
				Color highlightColor = material.Emissive;
				if (tag.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					IS++;
					highlightColor = this.UR;
				}
				else if (tag.m_mouseHighlight == MouseOverHighlight.Simple)
				{
					highlightColor = DefaultColors.DefaultMouseHighlightColor;
				}

				Arction.RenderingEngine.RenderingEngineBase.Material newmat = new Arction.RenderingEngine.RenderingEngineBase.Material();
				newmat.Ambient = material.Ambient;
				newmat.Diffuse = material.Diffuse;
				newmat.Emissive = newmat.Emissive.CalculateGradient(highlightColor, 50);
				newmat.Power = material.Power;
				newmat.Specular = material.Specular;
				return newmat;
			}
			else
			{
				return material;
			}
		}

		/// <summary>
		/// Renders the title.
		/// </summary>
		/// <param name="unifiedCoordinates_labelPos"></param>
		/// <param name="stl"></param>
		void DrawTitle(PointFloat unifiedCoordinates_labelPos, SeriesTitle3DBase stl)
		{			
			// The font object is created and the rect measured once, only when they are missing or
			// empty, so a caller that clears m_rect forces a re-measure.
			if (stl.m_font.m_fontWinforms == null)
			{
				stl.m_font.UpdateFontObject();
			}
			if (stl.m_rect == Rectangle.Empty)
			{
				stl.m_rect = TV(stl.m_strTitleText, stl.m_font.m_fontWinforms);
			}
			
			List<BatchTextDrawItem> list = new List<BatchTextDrawItem>();

			Arction.RenderingDefinitions.PointFloat pt = new Arction.RenderingDefinitions.PointFloat(unifiedCoordinates_labelPos.X, unifiedCoordinates_labelPos.Y);			
			Arction.RenderingDefinitions.BatchTextDrawItem di = new Arction.RenderingDefinitions.BatchTextDrawItem(stl, stl, stl.m_strTitleText, pt,
				stl.m_font.m_fontWinforms, stl.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, stl.m_dAngle, ref stl.m_rect);

			// The text color is swapped for the highlight color only when stl is the mouse-over
			// item of MR's properties and its mode is not None.
			if (stl == this.MR.m_mouseOverProperties.Item && stl.m_mouseHighlight != MouseOverHighlight.None)
			{
				di.m_color = ReturnHighlightColor(stl);				
			}

			//Shadow draw later
			list.AddRange(stl.m_shadow.GetShadowTextDrawItem(di));
			
			list.Add(di);

			// ScreenRotationTrigonometry turns the draw item into the background center tp.
			// m_rectDraw stores that rect truncated to integers.
			PointFloat tp = ScreenRotationTrigonometry(di, this.TV);

			System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(tp.X - stl.m_rect.Width / 2f, tp.Y - stl.m_rect.Height / 2f, stl.m_rect.Width, stl.m_rect.Height);				
			stl.m_rectDraw.X = (int)textRect.Location.X;
			stl.m_rectDraw.Y = (int)textRect.Location.Y;
			stl.m_rectDraw.Width = (int)textRect.Size.Width;
			stl.m_rectDraw.Height = (int)textRect.Size.Height;
			// Renderers reporting DirectX 11 need InitializeXYDraw before the 2D background draw.
			if (m_rd.GetDirectX() == 11)
			{
				m_rd.InitializeXYDraw();
			}
			// Z testing is turned off so the label and its background draw over the 3D scene.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.DontUseZBuffer);
			BackgroundFillAndBorderDraw(textRect, new PointFloat(0.5f, 0.5f), stl.m_fill, false, 
				System.Drawing.RectangleF.Empty, stl.m_dAngle, 
				stl.m_border.m_style, stl.m_border.m_fWidth, stl.m_border.m_color1, stl.m_border.m_color2, false);

			m_rd.DrawRotatedStringBatch(list, false);

			// Depth writing is turned back on and PrepareFor3D is called with the flat-shading
			// flag, so the caller can resume drawing in 3D.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZWriteEnable, true);
			m_rd.PrepareFor3D(m_view3D.m_bUseFlatShading);  //restore for 3d
		}

		#endregion
	}
}
