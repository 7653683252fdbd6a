/*
 * Draws 3D point-line series, bar series, meshes and their text onto the rendering engine m_rd.
 * Each render method first rebuilds a series' position buffers when it reports a rebuild is
 * needed, then sets transforms, lighting, material and render states, draws the buffered geometry,
 * and resets shared state such as the identity world matrix, specular off and lights disabled for
 * whatever draws next. Mouse highlighting is applied by blending the emissive or line colour at 50
 * toward a highlight colour. Bar helpers from all series are sorted together before drawing.
 * Line-series title text is handed back as batch items, while bar labels and titles are drawn at
 * once through DrawText3D.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Series3D;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views.View3D;
using Arction.Wpf.SemibindableCharting.Views.View3D.Tools;
using Vector2 = SharpDX.Mathematics.Vector2;
using Vector3 = SharpDX.Mathematics.Vector3;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate
	{
		/// <summary>
		/// Draws one point-line series: points through the point draw data, the line through line
		/// draw data plus optional cylinder meshes, then the title fill; title text items are
		/// returned to the caller. The three size values are only passed on to
		/// ManagedEffect_OpenGL.
		/// </summary>
		private void Render3DLineSeriesInstanced(Series3D.PointLineSeries3D series, out List<RenderingDefinitions.BatchTextDrawItem> batchTextDrawItems, int size16, int size32, int size64)
		{
			// The out list is assigned before the visibility check, so the caller always receives
			// a list, empty when the series is hidden.
			batchTextDrawItems = new List<RenderingDefinitions.BatchTextDrawItem>();

			if (!series.m_bVisible) return;

			if (series.IsBuildRequiredFor3D)
			{
				// Full initialization happens only while m_sizes or m_quatA is missing; otherwise
				// a rebuild just refreshes the existing buffers.
				if ((series.m_sizes == null) || (series.m_quatA == null))
					series.IntializePositionBuffers(m_view3D);

				series.UpdateOpenGLPositionBuffers();
				// Emptying the measured rectangle makes the title block below measure the text
				// again after every rebuild.
				series.m_title.m_rectMeasured = RectangleF.Empty;
			}

			m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_mtxView);
			m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.m_mtxProjection);
			m_rd.SetMaterial(m_view3D.m_currentMaterial);

			m_rd.SetRenderState(RenderState.ZBufferEnable, ZBufferType.UseZBuffer);

			m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
			SetDepthTest(false);

			if (series.m_bPointsVisible && series.m_pointStyle != null)
			{
				// The 2D path needs both a Shape2D type and a non-null shape; it sets sampler
				// filters and turns culling off, while every other style takes the lit,
				// alpha-blended 3D path.
				bool shapeOn2D = series.m_pointStyle.m_shapeType == ShapeType.Shape2D && series.m_pointStyle.m_shape2D != null;

				Arction.RenderingEngine.RenderingEngineBase.Material prMaterial = series.m_material.m_materialValues;
				// The original emissive is kept so the 3D path can put it back after drawing.
				Color tempEmissive = prMaterial.Emissive;

				// With RenderingEngine9 the material reaches the GPU through the effect parameters
				// set in ManagedEffect_OpenGL, so SetMaterial is skipped in the highlight
				// branches.
				bool modern = (m_rd is Arction.RenderingEngine9.RenderingEngine9);

				//Set highlight if cursor is in possibility to touch any data point.
				if (series.IsHighlighted())
				{
					Color color;

					if (series.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						series.m_bNowHighlightedByBlinking = true;
						//Increment counter by one
						IS++;

						color = UR;
					}
					else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						series.m_bNowHighlightedByBlinking = true;
						color = Arction.Wpf.SemibindableCharting.DefaultColors.YellowGold;
					}
					else
					{
						//reset
						series.m_bNowHighlightedByBlinking = false;

						color = prMaterial.Emissive;
					}

					// In the fallback branch color already equals the emissive, so the gradient
					// blends a colour with itself and the emissive stays unchanged.
					prMaterial.Emissive = ExtensionsClass.CalculateGradient(prMaterial.Emissive, color, 50d);

					if (modern == false)
						m_rd.SetMaterial(prMaterial);
				}
				else
				{
					//reset
					series.m_bNowHighlightedByBlinking = false;
					// Without highlight the emissive becomes fully transparent black, so points
					// get no glow.
					prMaterial.Emissive = System.Drawing.Color.FromArgb(0, 0, 0, 0);

					if (modern == false)
					{
						// Individually coloured points that are not CompactPoints use the view's
						// second material, with the series' specular copied into it first.
						if (series.m_bIndividualPointColors && series.m_pointsType != PointsType3D.CompactPoints)
						{
							m_view3D.m_currentMaterial_2.Specular = prMaterial.Specular;
							m_rd.SetMaterial(m_view3D.m_currentMaterial_2);
						}
						else
						{
							m_rd.SetMaterial(prMaterial);
						}
					}
				}

				if (shapeOn2D)
				{
					//Point cursors
					if (series.m_bMouseInteraction)
					{
						// Each iteration reads point n of the sorted list and passes that entry by
						// ref, so the hit rectangles are generated for the stored point itself.
						Action<int> action = (n) =>
						{
							Vector3 pointOf3DCoord = new Vector3(
								(float)series.m_listPointsSorted[n].XCoord,
								(float)series.m_listPointsSorted[n].YCoord,
								(float)series.m_listPointsSorted[n].ZCoord);

							m_view3D.GenerateHitBoundingRectanglesForPointAndAdd(ref series.m_listPointsSorted[n], pointOf3DCoord);
						};

						// Hit-test preparation runs before the index array is produced and the
						// parallel loop starts.
						series.PrepareHitTesting(m_view3D);
						var generatedArray = m_view3D.ConcurrencyHelpFor3DParalellLooping(series, series.m_listPointsSorted);
						// A null array skips hit-rectangle generation for this frame; otherwise
						// action runs once for each n from 0 up to the array length.
						if (generatedArray != null)
						{
							Parallel.For(0, generatedArray.Length, action);
						}
					}

					// Only bitmap shapes change the samplers: linear filtering with antialiasing,
					// no filtering without; other 2D shapes keep the current filters.
					if (series.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap && series.m_pointStyle.m_shape2D.m_bAntialiasing == true)
					{
						m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
						m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
					}
					else if (series.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap && series.m_pointStyle.m_shape2D.m_bAntialiasing == false)
					{
						m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
						m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
					}

					// Culling is off so 2D sprites draw whatever their winding; counter-clockwise
					// culling is set back after the draw.
					m_rd.SetRenderState(RenderState.CullMode, Cull.None);
				}
				else
				{
					// 3D point shapes get scene lighting, the series' alpha-blending flag and an
					// identity world matrix.
					m_rd.SetLighting(LightingIfNeeded(m_view3D), m_view3D.m_camera.m_mtxViewLighting);
					m_rd.SetRenderState(RenderState.AlphaBlendEnable, series.m_bAlphaBlending);
					m_rd.SetTransform(TransformState.World, this.m_mtxIdentity);
					m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
				}


				// Specular highlights apply to 3D shapes only.
				m_rd.SetRenderState(RenderState.SpecularEnable, !shapeOn2D);

				if (modern)
				{
					// The effect must be configured before Begin and BeginPass, and the draw call
					// happens between BeginPass and EndPass.
					ManagedEffect_OpenGL(series, size16, size32, size64, prMaterial);
					m_rd.CurrentEffectBegin();
					m_rd.CurrentEffectBeginPass(0);
				}

				m_rd.DrawWith3DDrawData(series.m_drawDataPoints);

				if (modern)
				{
					m_rd.CurrentEffectEndPass();
					m_rd.CurrentEffectEnd();

					// The effect emissive is zeroed after the pass so later draws with this effect
					// do not keep the highlight glow.
					this.m_rd.CurrentEffectSetValue(FastName.g_materialEmissive, new SharpDX.Mathematics.Color4(0));
				}

				if (shapeOn2D)
				{
					m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
				}
				else
				{
					prMaterial.Emissive = tempEmissive;
					//reset
					m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
				}

				// Clearing the current effect means the next call to ManagedEffect_OpenGL loads it
				// again.
				m_rd.CurrentEffectSet(null);
			}

			//################################
			// render line series
			//################################
			if (series.m_bLineVisible && series.m_lineStyle != null && series.m_drawDataLines != null)
			{
				bool highlighted = false;

				Color lineColor = series.m_lineStyle.m_color;

				//Highlight line series by Size mouse is close
				if (m_view3D.m_sizeMarker.Item == series || series.IsHighlighted())
				{
					// A series counts as highlighted when it is the size marker's item or reports
					// highlight; Blink switches to UR, Simple blends the line colour 50 toward
					// YellowGold, and any other mode leaves highlighted false.
					if (series.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						this.IS++;

						lineColor = this.UR;

						highlighted = true;
					}
					else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						lineColor = ExtensionsClass.CalculateGradient(lineColor, Arction.Wpf.SemibindableCharting.DefaultColors.YellowGold, 50d);

						highlighted = true;
					}
				}

				// Recolouring writes into the vertex data, so the original colour is kept to put
				// the vertices back after the draw.
				Color tempColorOfLine = series.m_lineStyle.m_color;
				if (highlighted)
					m_rd.ChangeVerticeColors3D(series.m_drawDataLines, lineColor);

				// Antialiasing stays on only for LineAntialias.Normal; with None it is turned back
				// on after the line is drawn.
				m_rd.EnableAntiAlias(series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

				// The Diffuse of this material is what colours the cylinder meshes in the
				// multi-colour loop.
				Arction.RenderingEngine.RenderingEngineBase.Material updatedMaterialLine = new Arction.RenderingEngine.RenderingEngineBase.Material();
				updatedMaterialLine.Ambient = series.m_material.m_materialValues.Ambient;
				updatedMaterialLine.Diffuse = lineColor;
				updatedMaterialLine.Specular = series.m_material.m_materialValues.Specular;
				updatedMaterialLine.Emissive = series.m_material.m_materialValues.Emissive;
				updatedMaterialLine.Power = series.m_material.m_materialValues.Power;

				// Shading applies only with NormalWithShading.
				bool enableShading = series.m_lineStyle.m_enumLineOptimization == LineOptimization.NormalWithShading;

				SpecialUpdateFixForShading(enableShading);

				m_rd.SetMaterial(m_view3D.m_currentMaterial);

				m_rd.DrawWith3DDrawData(series.m_drawDataLines);

				// A multi-colour line is restored by rebuilding its point cloud colours instead of
				// painting one colour over it.
				if (highlighted)
				{
					if (series.m_bMultiColorLine)
					{
						series.UpdateMultiColorLinePointCloud();
					}
					else
					{
						m_rd.ChangeVerticeColors3D(series.m_drawDataLines, tempColorOfLine);
					}
				}

				// Cylinder meshes are drawn only for a non-Normal optimization with a solid
				// pattern and at least one world matrix.
				bool applyLineWithStationaryWorldMatrix = (series.m_lineStyle.m_enumLineOptimization != LineOptimization.Normal &&
					series.m_lineStyle.m_enumPattern == LinePattern.Solid &&
					series.m_aWorldTransformMatricesForLineIntersectionPoints != null &&
					0 < series.m_aWorldTransformMatricesForLineIntersectionPoints.Length);

				if (applyLineWithStationaryWorldMatrix)
				{
					//for multi-colored line ?
					if (series.m_bMultiColorLine)
					{
						// Each matrix places one cylinder; its colour comes from the point at
						// m_listIndexesLinePointCloud[i].Index, so an entry with Index 5 takes the
						// colour of point 5. Other point types keep the Diffuse from the previous
						// iteration.
						for (int i = 0; i < series.m_aWorldTransformMatricesForLineIntersectionPoints.Length; i++)
						{
							m_rd.SetTransform(TransformState.World, series.m_aWorldTransformMatricesForLineIntersectionPoints[i]);

							int idx = series.m_listIndexesLinePointCloud[i].Index;

							if (highlighted)
								updatedMaterialLine.Diffuse = lineColor;
							else if (series.m_pointsType == PointsType3D.NormalPoints)
								updatedMaterialLine.Diffuse = ExtensionsClass.ToWinFormsColor(series.m_points[idx].Color);
							else if (series.m_pointsType == PointsType3D.CompactPointsColor)
								updatedMaterialLine.Diffuse = System.Drawing.Color.FromArgb(series.m_pointsCompactColored[idx].Color);

							m_rd.SetMaterial(m_view3D.m_currentMaterial);
							m_rd.ChangeVerticeColors3D(series.m_drawData_CylinderForLine, updatedMaterialLine.Diffuse);
							m_rd.DrawMesh(series.m_drawData_CylinderForLine);
						}
					}
					else
					{
						// A single-colour line recolours the shared cylinder mesh once before the
						// loop and restores it once after.
						if (highlighted)
							m_rd.ChangeVerticeColors3D(series.m_drawData_CylinderForLine, lineColor);

						for (int i = 0; i < series.m_aWorldTransformMatricesForLineIntersectionPoints.Length; i++)
						{
							m_rd.SetTransform(TransformState.World, series.m_aWorldTransformMatricesForLineIntersectionPoints[i]);

							m_rd.DrawMesh(series.m_drawData_CylinderForLine);
						}

						if (highlighted)
							m_rd.ChangeVerticeColors3D(series.m_drawData_CylinderForLine, tempColorOfLine);
					}
				}
				if (series.m_lineStyle.m_enumAntiAliasing == LineAntialias.None)
				{
					m_rd.EnableAntiAlias(true);
				}
			}

			//#################################
			// Render seriesTitle
			//#################################

			m_rd.SetTransform(TransformState.World, this.m_mtxIdentity);
			// Specular is turned off and ambient set to black before the title is drawn.
			m_rd.SetRenderState(RenderState.SpecularEnable, false);
			m_rd.SetRenderState(RenderState.Ambient, System.Drawing.Color.Black.ToArgb());

			m_rd.SetMaterial(m_view3D.m_currentMaterial);

			// A title is drawn only when visible and its text is neither null nor empty.
			if (series.m_title.m_bVisible && !string.IsNullOrEmpty(series.m_title.m_strTitleText))
			{
				// The world offset is projected to the screen and truncated to whole pixels, so
				// 120.7 becomes 120.
				Vector2 titleScreenCoord = m_view3D.ConvertWorldToScreen(new Vector3((float)series.m_title.m_worldOffset.X, (float)series.m_title.m_worldOffset.Y, (float)series.m_title.m_worldOffset.Z), false);
				Point p1 = new Point((int)titleScreenCoord.X, (int)titleScreenCoord.Y);

				// Measuring happens only while the stored rectangle is empty, which is after each
				// rebuild.
				if (series.m_title.m_rectMeasured.IsEmpty)
				{
					if (series.m_title.m_font.m_fontWinforms == null)
						series.m_title.m_font.Create();

					series.m_title.m_rectMeasured = (RectangleF)TV.Invoke(series.m_title.m_strTitleText, series.m_title.m_font.m_fontWinforms);
				}

				if (series.m_title.m_font.m_fontWinforms == null)
					series.m_title.m_font.Create();

				// Both alignments are near, and the measured rectangle is passed by ref into the
				// batch item.
				RenderingDefinitions.BatchTextDrawItem _btdi_ = new RenderingDefinitions.BatchTextDrawItem(series.m_title,
					series.m_title,
					series.m_title.m_strTitleText,
					new RenderingDefinitions.PointFloat(p1.X, p1.Y),
					series.m_title.m_font.m_fontWinforms,
					series.m_title.m_color,
					RenderingDefinitions.Alignment.near /*textAlignmentHorizontal*/,
					RenderingDefinitions.Alignment.near /*textAlignmentVertical*/,
					series.m_title.m_dAngle,
					ref series.m_title.m_rectMeasured);

				// Shadow items precede the main item in the returned list.
				batchTextDrawItems.AddRange(series.m_title.m_shadow.Create3DRenderShadowTextDrawItems(_btdi_));
				batchTextDrawItems.Add(_btdi_);

				m_rd.SetRenderState(RenderState.ZBufferEnable, ZBufferType.UseZBuffer);

				// The rectangle is centred on the title point: a point at (200,100) with an 80×20
				// measure gives (160,90,80,20).
				RectangleF textRectangle = new RectangleF(
					p1.X - series.m_title.m_rectMeasured.Width / 2f,
					p1.Y - series.m_title.m_rectMeasured.Height / 2f,
					series.m_title.m_rectMeasured.Width,
					series.m_title.m_rectMeasured.Height);

				// The fill and border are drawn here, while the text itself goes back to the
				// caller in batchTextDrawItems.
				RenderFillingRectangle(
				textRectangle,
				new PointFloat(0.5f, 0.5f),
				series.m_title.m_fill,
				false,
				RectangleF.Empty,
				series.m_title.m_dAngle,
				series.m_title.m_border.m_style,
				series.m_title.m_border.m_fWidth,
				series.m_title.m_border.m_color1,
				series.m_title.m_border.m_color2,
				false);
			}

			//Disable lighting
			m_rd.DisableLights();
		}

		/// <summary>
		/// Sets up the instanced point effect for the series.
		/// </summary>
		private void ManagedEffect_OpenGL(Series3D.PointLineSeries3D series, int size16, int size32, int size64, Arction.RenderingEngine.RenderingEngineBase.Material prMaterial)
		{
			// The instanced point effect is loaded only when none is current, with size array
			// {size16, size32, size64, 0}.
			if (!m_rd.CurrentEffectLoaded())
			{
				m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.InstancedPoints, new int[] { size16, size32, size64, 0 }));
			}

			// Checked again because loading can fail; with no effect loaded, no parameters are
			// set.
			if (m_rd.CurrentEffectLoaded())
			{
				bool shapeOn2D = series.m_pointStyle.m_shapeType == ShapeType.Shape2D;

				m_rd.CurrentEffectSetTechnique(FastName.PointTechnique);
				m_rd.CurrentEffectSetValue(FastName.ViewProjection, m_view3D.m_camera.m_mtxViewProjection);
				m_rd.CurrentEffectSetValue(FastName.ViewLighting, m_view3D.m_camera.m_mtxViewLighting);

				// The values given for texture flag and shape mode are passed to the effect as
				// they stand: bitmaps also bind the shape texture, and 3D shapes also send
				// specular.
				if (shapeOn2D)
				{
					if (series.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap)
					{
						m_rd.CurrentEffectSetValue(FastName.TextureFlag, 16);
						m_rd.CurrentEffectSetValue(FastName.ShapeMode, 7);
						m_rd.CurrentEffectSetTexture(FastName.ShapeTexture, series.m_pointStyle.m_shape2D.m_bitmapTexture);
					}
					else
					{
						m_rd.CurrentEffectSetValue(FastName.TextureFlag, 0);
						m_rd.CurrentEffectSetValue(FastName.ShapeMode, 6);
					}
				}
				else
				{
					m_rd.CurrentEffectSetValue(FastName.TextureFlag, 0);
					m_rd.CurrentEffectSetValue(FastName.ShapeMode, 0);
					m_rd.CurrentEffectSetValue(FastName.MaterialSpecular, new SharpDX.Mathematics.Color4(prMaterial.Specular));
				}

				// The offsets are minus half the view dimensions, so an X dimension of 100 gives
				// OffsetX -50.
				m_rd.CurrentEffectSetValue(FastName.OffsetX, -m_view3D.m_dimensions.m_fX / 2f);
				m_rd.CurrentEffectSetValue(FastName.OffsetY, -m_view3D.m_dimensions.m_fY / 2f);
				m_rd.CurrentEffectSetValue(FastName.OffsetZ, -m_view3D.m_dimensions.m_fZ / 2f);
				m_rd.CurrentEffectSetValue(FastName.ViewEnabled, MY ? 1 : 0);
				// The effect receives the reciprocals of KS and JS as its inverse viewport size.
				m_rd.CurrentEffectSetValue<Vector2>(FastName.InverseViewportSize, new Vector2(1f / KS, 1f / JS));

				// The blended emissive goes to the effect only while highlighted; otherwise it is
				// zero.
				if (series.IsHighlighted())
				{
					m_rd.CurrentEffectSetValue(FastName.g_materialEmissive, new SharpDX.Mathematics.Color4(prMaterial.Emissive));
				}
				else
				{
					m_rd.CurrentEffectSetValue(FastName.g_materialEmissive, new SharpDX.Mathematics.Color4(0));
				}

				// Parameters are committed before the effect lighting is set.
				m_rd.CurrentEffectCommitChanges();
				SetEffectLighting(m_view3D);
			}
		}

		/// <summary>
		/// Renders 3D bar series.
		/// </summary>
		/// <param name="series"></param>
		private void Render3DBarSeries(List<Series3D.BarSeries3D> series)
		{
			#region create one sorted list
			//create one sorted list
			List<_1DSeries3DSortHelper> seriesSortHelp = new List<_1DSeries3DSortHelper>();

			// Without a 3D view a recoverable error is reported and nothing is drawn.
			if (m_view3D == null)
			{
				this.OnThrowAnyError(MessageSeverity.RecoverableError, MessageType.NullReference, this.m_rd, "Develop.Render3D.Render", null, false, null);
				return;
			}

			// Hidden series are skipped; helpers from every visible series go into one list, so
			// bars of different series sort among each other.
			foreach (Series3D.BarSeries3D bSeries in series)
			{
				if (bSeries.m_bVisible == false) continue;

				if (bSeries.IsBuildRequiredFor3D)
				{
					if ((bSeries.m_sizes == null) || (bSeries.m_quatA == null))
						bSeries.IntializePositionBuffers(m_view3D);

					bSeries.UpdateOpenGLPositionBuffers();
				}

				seriesSortHelp.AddRange(bSeries.m_listOfHelpers);
			}

			foreach (_1DSeries3DSortHelper helper in seriesSortHelp)
			{
				// Each helper recomputes its sort key from the view-lighting matrix before the
				// list is sorted.
				helper.SortAndUpdatePosition(m_view3D.m_camera.m_mtxViewLighting);
			}

			Comparison<_1DSeries3DSortHelper> comp = new Comparison<_1DSeries3DSortHelper>(CompareSortHelpers);

			// The comparison puts larger m_sortingHelper values first; List.Sort does not keep the
			// order of equal keys.
			seriesSortHelp.Sort(comp);

			#endregion

			#region render series

			//RenderData lights
			List<RenderingDefinitions.Light3D> lightsInUse = LightingIfNeeded(m_view3D);
			m_rd.SetLighting(lightsInUse, m_view3D.m_camera.m_mtxViewLighting);

			m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_mtxView);
			m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.m_mtxProjection);
			m_rd.SetRenderState(RenderState.SpecularEnable, true);

			//the window space transformation matrices
			m_view3D.EnsureLwtoAMatrixConsistency();
			RectangleF viewportForBarCharts3D = m_view3D.m_viewport;
			this.m_rd.SetClipRect(viewportForBarCharts3D);

			foreach (_1DSeries3DSortHelper helper in seriesSortHelp)
			{
				Series3D.BarSeries3D bSeries = helper.m_series;
				// The viewport is reset for every helper because drawing labels and titles
				// switches it to the full KS by JS area.
				m_rd.SetViewPort(viewportForBarCharts3D);

				m_rd.SetTransform(TransformState.World, helper.m_matrix);

				// A helper without a position buffer draws no bar but can still draw its label and
				// title.
				if (helper.m_positionBuffer != null)
				{
					m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_mtxViewProjection);
					Arction.RenderingEngine.RenderingEngineBase.Material updatedMaterial = bSeries.m_material.m_materialValues;

					//add this in order to impl. mouseHighlight repaint
					if (helper.m_series.IsHighlighted())
					{
						Color color;
						// Blink uses UR; any other highlight mode blends toward YellowGold.
						if (helper.m_series.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							bSeries.m_bNowHighlightedByBlinking = true;
							IS++;

							color = this.UR;
						}
						else
						{
							bSeries.m_bNowHighlightedByBlinking = true;
							color = Arction.Wpf.SemibindableCharting.DefaultColors.YellowGold;
						}

						updatedMaterial.Emissive = ExtensionsClass.CalculateGradient(updatedMaterial.Emissive, color, 50d);

					}
					else
					{
						bSeries.m_bNowHighlightedByBlinking = false;
					}
					m_rd.SetMaterial(updatedMaterial);

					m_rd.SetRenderState(RenderState.ZBufferEnable, ZBufferType.UseZBuffer);

					m_rd.SetRenderState(RenderState.SpecularEnable, true);
					if (helper.m_positionBuffer != null)
						m_rd.DrawWith3DDrawData(helper.m_positionBuffer);

					m_rd.SetRenderState(RenderState.SpecularEnable, false);
				}

				//######################
				//render barLabels
				//######################
				if (helper.m_barLabel != null)
				{
					m_view3D.EnsureLwtoAMatrixConsistency();
					// The label sits at the projected maximum of the bar's value interval; its
					// text is written into the series' shared label style before each draw.
					Vector2 barLabelWorldCoord = m_view3D.ConvertWorldToScreen(helper.m_barValuesInterval.Maximum, false);
					bSeries.m_valueLabelStyle.m_strTitleText = helper.m_barLabel;

					// With flat shading the shade mode is switched to Gouraud for the text and
					// back to Flat afterwards.
					if (m_view3D.m_bUseFlatShading == true)
					{
						//shading should be enabled when rendering the labels
						m_rd.SetRenderState(RenderState.ShadeMode, RenderingDefinitions.ShadeMode.Gouraud);
					}

					m_rd.SetViewPort(new System.Drawing.RectangleF(0, 0, this.KS, this.JS));
					m_view3D.EnsureLwtoAMatrixConsistency();

					m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_mtxViewProjection);

					DrawText3D(new PointFloat(barLabelWorldCoord.X, barLabelWorldCoord.Y), bSeries.m_valueLabelStyle);

					if (m_view3D.m_bUseFlatShading == true)
					{
						m_rd.SetRenderState(RenderState.ShadeMode, RenderingDefinitions.ShadeMode.Flat);
					}

					// The view-projection matrix is set again because DrawText3D ends by calling
					// PrepareFor3D.
					m_view3D.EnsureLwtoAMatrixConsistency();
					m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_mtxViewProjection);
				}

				//######################
				//render the barTitle
				//######################
				if (helper.m_barTitle != null)
				{
					// A title object that exists but is not visible is skipped.
					if (helper.m_barTitle.m_bVisible)
					{
						m_view3D.EnsureLwtoAMatrixConsistency();
						Vector2 barTitleWorldCoord = m_view3D.ConvertWorldToScreen(helper.m_barValuesInterval.Maximum, false);

						if (m_view3D.m_bUseFlatShading == true)
						{
							//shading should be enabled when rendering the titles
							m_rd.SetRenderState(RenderState.ShadeMode, RenderingDefinitions.ShadeMode.Gouraud);
						}
						m_rd.SetViewPort(new System.Drawing.RectangleF(0, 0, this.KS, this.JS));

						m_view3D.EnsureLwtoAMatrixConsistency();
						m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_mtxViewProjection);

						DrawText3D(new PointFloat(barTitleWorldCoord.X, barTitleWorldCoord.Y), helper.m_barTitle);

						if (m_view3D.m_bUseFlatShading == true)
						{
							m_rd.SetRenderState(RenderState.ShadeMode, RenderingDefinitions.ShadeMode.Flat);
						}

						m_view3D.EnsureLwtoAMatrixConsistency();
						m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_mtxViewProjection);
					}
				}

			}

			// Taken together, these two checks leave the shade mode Flat when flat shading is on.
			if (m_view3D.m_bUseFlatShading == true)
			{
				m_rd.SetRenderState(RenderState.ShadeMode, RenderingDefinitions.ShadeMode.Gouraud);
			}

			if (m_view3D.m_bUseFlatShading == true)
			{
				m_rd.SetRenderState(RenderState.ShadeMode, RenderingDefinitions.ShadeMode.Flat);
			}

			// Shared state is reset: z-buffer on, identity world, no specular, black ambient, the
			// view material and no lights.
			m_rd.SetRenderState(RenderState.ZBufferEnable, ZBufferType.UseZBuffer);
			m_rd.SetTransform(TransformState.World, m_mtxIdentity);
			m_rd.SetRenderState(RenderState.SpecularEnable, false);
			m_rd.SetRenderState(RenderState.Ambient, System.Drawing.Color.Black.ToArgb());

			m_rd.SetMaterial(m_view3D.m_currentMaterial);
			m_rd.DisableLights();

			#endregion
		}

		/// <summary>
		/// Sorts bar helpers from back to front.
		/// </summary>
		private int CompareSortHelpers(_1DSeries3DSortHelper first, _1DSeries3DSortHelper second)
		{
			// Returns 1 when first has the smaller key, which sorts keys descending: 2, 5, 3
			// become 5, 3, 2.
			if (first.m_sortingHelper < second.m_sortingHelper)
				return 1;
			else if (second.m_sortingHelper < first.m_sortingHelper)
				return -1;
			else
				return 0;
		}

		/// <summary>
		/// Render 3D meshes on the 3D scene.
		/// </summary>
		private void Render3DMeshes()
		{
			// Only meshes returned as not obscured are considered; visible ones are rebuilt when
			// flagged or missing a buffer, and counted.
			List<Views.View3D.MeshModel> meshes = m_view3D.GetNonObscuredMeshes();

			//count the number of meshes that are viewable
			int numberOfMeshesViewable = 0;

			foreach (Views.View3D.MeshModel mesh in meshes)
			{
				if (mesh.m_bVisible == false) continue;

				if (mesh.IsBuildRequiredFor3D || mesh.m_positionBuffer == null)
				{
					if (mesh.m_mvBoundingArea == null || mesh.m_mvMesh == null)
						mesh.IntializePositionBuffers(m_view3D);

					mesh.UpdateOpenGLPositionBuffers();
				}

				++numberOfMeshesViewable;
			}

			// With no visible mesh, no lighting, sampler or transform state is changed.
			if (0 < numberOfMeshesViewable)
			{
				//RenderData lights
				var lightsInUse = LightingIfNeeded(m_view3D);

				m_rd.SetLighting(lightsInUse, m_view3D.m_camera.m_mtxViewLighting);
				m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_mtxView);
				m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.m_mtxProjection);

				m_rd.SetRenderState(RenderState.ZBufferEnable, ZBufferType.UseZBuffer);

				// The border colour is transparent black, and filtering is anisotropic for
				// magnification and minification with no mip filtering.
				m_rd.SetSamplerState(0, SamplerState.BorderColor, new SharpDX.Mathematics.Color4(0.0f, 0.0f, 0.0f, 0.0f).ToBgra());

				m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Anisotropic);
				m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Anisotropic);
				m_rd.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);

				//RenderData meshes
				foreach (Views.View3D.MeshModel mesh in meshes)
				{
					if (mesh.m_bVisible == false) continue;

					// Texture address mode and cull mode come from each mesh, so one mesh's
					// settings never carry over to the next.
					m_rd.SetSamplerState(0, SamplerState.AddressU, mesh.m_bClampUV);
					m_rd.SetSamplerState(0, SamplerState.AddressV, mesh.m_bClampUV);
					m_rd.SetSamplerState(0, SamplerState.AddressW, mesh.m_bClampUV);
					m_rd.SetRenderState(RenderState.CullMode, mesh.m_cull);

					// set item transformation matrix
					m_rd.SetTransform(TransformState.World, mesh.m_mtxWorldForMesh);

					// Wireframe colours are refreshed before the draw that uses them.
					if (mesh.m_bRenderWireframe)
						mesh.UpdateColorsForWireFrameHighlightIfNeeded();

					m_rd.DrawEngineMesh(mesh.m_positionBuffer, mesh.m_bApplyNormals, mesh.m_bRenderFill, mesh.m_bRenderWireframe, mesh.m_cull);
				}

				// After the meshes, world, shade and cull states are reset for later drawing.
				m_rd.SetTransform(TransformState.World, m_mtxIdentity);
				m_rd.SetRenderState(RenderState.ShadeMode, RenderingDefinitions.ShadeMode.Gouraud);
				m_rd.SetRenderState(RenderState.CullMode, Cull.None);

				m_rd.SetMaterial(m_view3D.m_currentMaterial);
			}
		}

		/// <summary>
		/// Returns a new material with a 50 emissive blend when the volume is the size marker's
		/// item with highlighting other than None; otherwise returns prMaterial itself.
		/// </summary>
		private Arction.RenderingEngine.RenderingEngineBase.Material ApplyMouseHighlightingForEdgesOfMesh(Arction.RenderingEngine.RenderingEngineBase.Material prMaterial, MeshModel volume)
		{
			if (m_view3D.m_sizeMarker.Item == volume && volume.m_mouseHighlight != MouseOverHighlight.None)
			{
				Color color = prMaterial.Emissive;

				// Blink increments IS and uses UR, Simple uses YellowGold, and any other mode
				// keeps prMaterial's emissive as the colour.
				if (volume.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					IS++;
					color = this.UR;
				}
				else if (volume.m_mouseHighlight == MouseOverHighlight.Simple)
				{
					color = Arction.Wpf.SemibindableCharting.DefaultColors.YellowGold;
				}

				Arction.RenderingEngine.RenderingEngineBase.Material _lp = new Arction.RenderingEngine.RenderingEngineBase.Material();
				_lp.Ambient = prMaterial.Ambient;
				_lp.Diffuse = prMaterial.Diffuse;
				_lp.Emissive = ExtensionsClass.CalculateGradient(_lp.Emissive, color, 50d);
				_lp.Power = prMaterial.Power;
				_lp.Specular = prMaterial.Specular;

				return _lp;
			}

			return prMaterial;
		}
		/// <summary>
		/// RenderData 3D titles.
		/// </summary>
		/// <param name="vector3d">Screen coordinate.</param>
		/// <param name="title">Informative object for rendering.</param>
		private void DrawText3D(PointFloat vector3d, Arction.Wpf.SemibindableCharting.Titles.SeriesTitle3DBase title)
		{
			// The font is created on first use and the text is measured only while the stored
			// rectangle is empty.
			if (title.m_font.m_fontWinforms == null)
				title.m_font.Create();

			if (title.m_rectMeasured == (RectangleF)System.Drawing.Rectangle.Empty)
				title.m_rectMeasured = (RectangleF)TV.Invoke(title.m_strTitleText, title.m_font.m_fontWinforms);

			List<RenderingDefinitions.BatchTextDrawItem> _btdi_ = new List<RenderingDefinitions.BatchTextDrawItem>();

			RenderingDefinitions.PointFloat _pdb = new RenderingDefinitions.PointFloat(vector3d.X, vector3d.Y);
			RenderingDefinitions.BatchTextDrawItem _title_ = new RenderingDefinitions.BatchTextDrawItem(title,
				title,
				title.m_strTitleText,
				_pdb,
				title.m_font.m_fontWinforms,
				title.m_color,
				RenderingDefinitions.Alignment.near /*textAlignmentHorizontal*/,
				RenderingDefinitions.Alignment.near /*textAlignmentVertical*/,
				title.m_dAngle,
				ref title.m_rectMeasured);

			// When the title is MR's size-marker item with highlighting on, the item colour comes
			// from HighlightColorizing.
			if (title == this.MR.m_sizeMarker.Item && title.m_mouseHighlight != MouseOverHighlight.None)
			{
				_title_.m_color = HighlightColorizing(title);
			}

			_btdi_.AddRange(title.m_shadow.Create3DRenderShadowTextDrawItems(_title_));
			_btdi_.Add(_title_);

			// The converted point becomes the centre of the background rectangle.
			PointFloat temporaryPoint = CalculateWin2ToWin3Translation(_title_, this.TV);

			RectangleF textRectangle = new RectangleF(
				temporaryPoint.X - title.m_rectMeasured.Width / 2f,
				temporaryPoint.Y - title.m_rectMeasured.Height / 2f,
				title.m_rectMeasured.Width,
				title.m_rectMeasured.Height);

			// The draw rectangle keeps truncated integer values, so 160.9 becomes 160, and is set
			// before the title's position buffers are updated.
			title.m_rectDraw.X = (int)textRectangle.Location.X;
			title.m_rectDraw.Y = (int)textRectangle.Location.Y;
			title.m_rectDraw.Width = (int)textRectangle.Size.Width;
			title.m_rectDraw.Height = (int)textRectangle.Size.Height;
			title.UpdatePointStepPositionBuffers();

			// XY drawing is initialized only when GetDirectX returns YQ.
			if (m_rd.GetDirectX() == YQ)
			{
				m_rd.InitializeXYDraw();
			}

			// The z-buffer is off so the fill and text are not depth-tested against the scene.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferEnable, ZBufferType.DontUseZBuffer);
			RenderFillingRectangle(
				textRectangle,
				new PointFloat(0.5f, 0.5f),
				title.m_fill,
				false,
				RectangleF.Empty,
				title.m_dAngle,
				title.m_border.m_style,
				title.m_border.m_fWidth,
				title.m_border.m_color1,
				title.m_border.m_color2,
				false);

			m_rd.DrawRotatedStringBatch(_btdi_, false);

			// Z-writes are turned back on and PrepareFor3D restores 3D state using the view's
			// flat-shading flag; callers set their matrices again afterwards.
			m_rd.SetRenderState(RenderState.ZWriteEnable, true);
			m_rd.PrepareFor3D(m_view3D.m_bUseFlatShading);
		}
	}
}
