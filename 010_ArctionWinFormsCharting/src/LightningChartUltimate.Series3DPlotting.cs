 /*
  * Renders the 3D view's point-line series, bar series and mesh models, plus their titles and
  * value labels, through the rendering engine m_rd. Each routine follows the same pattern: refresh
  * series data when its IZ flag asks for it, load the camera's view and projection matrices, and
  * adjust emissive colour for a highlighted item. It then draws and resets shared engine state:
  * identity world transform, specular off, black ambient, the view's LBB material and lights off.
  * That reset lets the next routine start from a known state. QSC hands title text back to its
  * caller for batch drawing, while WSC draws a label's text at once.
  */
 using A;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting {

	#region LightningChartUltimate

	public sealed partial class LightningChartUltimate : UserControl, IChartNode, JE {
		#region Methods

		#region Implementation

		#region SeriesPlotting (PointLine, PointsOnly)
		/// <summary>
		/// Draws one point-line series in three stages: point geometry LMB, line geometry LDB with
		/// its intersection meshes, then the title. textItems is always a new list, and it stays
		/// empty unless the series is visible and has a titled, visible caption. The title's fill
		/// and border are drawn here, but its text is only queued, so the caller must draw the
		/// returned items. The three effectArg values are passed unchanged to
		/// SetPointLineEffectParameters.
		/// </summary>
		private void QSC(Series3D.PointLineSeries3D series, out List<BatchTextDrawItem> textItems, int effectArg1, int effectArg2, int effectArg3) {
			PC closure = new PC();
			closure.A = series;
			closure.C = this;
			textItems = new List<BatchTextDrawItem>();
			if (closure.A.m_bVisible) {
				if (closure.A.IZ) {
					if (closure.A != null) {
						closure.A.YEC(m_view3D);
					}

					closure.A.GHC();
					// Clearing the cached title rectangle makes the title block below measure the
					// text again with BG after a data refresh.
					closure.A.m_title.ICB = RectangleF.Empty;
				}

				m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
				m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);
				m_rd.SetMaterial(m_view3D.LBB);
				m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
				m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);

				// ORC and GTC are called before the points and the lines are drawn.
				ORC(false);

				Color highlightColor;
				if (closure.A.m_bPointsVisible && closure.A.m_pointStyle != null) {
					Boolean isShape2D = closure.A.m_pointStyle.m_shapeType == ShapeType.Shape2D && closure.A.m_pointStyle.m_shape2D != null;

					RenderingEngineBase.Material material = closure.A.m_material.UV;
					Color originalEmissive = material.Emissive;
					// With RenderingEngine9, material values reach the GPU as effect parameters
					// instead of through SetMaterial, which is why the SetMaterial calls below are
					// skipped in that case.
					Boolean useEffect = m_rd is Arction.RenderingEngine9.RenderingEngine9;
					// Blink and Simple highlighting set AB to true. Any other mode passes the
					// material's own emissive to CalculateGradient, and a series that is not
					// highlighted gets a fully transparent black emissive.
					if (closure.A.IsHighlighted()) {
						if (closure.A.m_mouseHighlight == MouseOverHighlight.Blink) {
							closure.A.AB = true;
							ar++;
							highlightColor = ad;
						}
						else if (closure.A.m_mouseHighlight == MouseOverHighlight.Simple) {
							closure.A.AB = true;
							highlightColor = DefaultColors.SimpleHighlightGradient;
						}
						else {
							closure.A.AB = false;
							highlightColor = material.Emissive;
						}

						material.Emissive = material.Emissive.CalculateGradient(highlightColor, 50);
						if (!useEffect) {
							m_rd.SetMaterial(material);
						}
					}
					else {
						closure.A.AB = false;
						material.Emissive = Color.FromArgb(0, 0, 0, 0);

						if (!useEffect) {
							// Per-point colours need the shared NBB material, except for
							// CompactPoints. NBB takes the series' specular so highlights still
							// match the series.
							if (closure.A.m_bIndividualPointColors && closure.A.m_pointsType != PointsType3D.CompactPoints) {
								m_view3D.NBB.Specular = material.Specular;
								m_rd.SetMaterial(m_view3D.NBB);
							}
							else {
								m_rd.SetMaterial(material);
							}
						}
					}

					if (isShape2D) {
						if (closure.A.m_bMouseInteraction) {
							// For 2D shapes with mouse interaction, KCE runs first, then VUD is
							// given the series' sorted points. When VUD returns an array, F runs
							// once per element in parallel.
							QC hitClosure = new QC();
							hitClosure.C = closure;
							hitClosure.C.A.KCE(m_view3D);

							hitClosure.A = m_view3D.VUD(hitClosure.C.A, hitClosure.C.A.m_listPointsSorted);

							if (hitClosure.A != null) {
								Parallel.For(0, hitClosure.A.Length, hitClosure.F);
							}
						}

						// Bitmap sprites are sampled with linear filtering when anti-aliasing is
						// on and unfiltered otherwise. Only sampler stage 0 is touched.
						if (closure.A.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap) {
							if (closure.A.m_pointStyle.m_shape2D.m_bAntialiasing) {
								m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
								m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
							}
							else {
								m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
								m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
							}
						}

						// Culling is turned off for 2D shapes and set back to counter-clockwise
						// right after the draw.
						m_rd.SetRenderState(RenderState.CullMode, Cull.None);
					}
					else {
						m_rd.SetLighting(JRC(m_view3D), m_view3D.m_camera.VW);
						m_rd.SetRenderState(RenderState.AlphaBlendEnable, closure.A.FMB);
						m_rd.SetTransform(TransformState.World, m_mtxIdentity);
						m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
					}

					// Specular lighting is used only for 3D shapes.
					m_rd.SetRenderState(RenderState.SpecularEnable, !isShape2D);

					if (useEffect) {
						SetPointLineEffectParameters(closure.A, effectArg1, effectArg2, effectArg3, material);

						// Only pass 0 of the effect is used. Begin and end bracket the single
						// DrawWith3DDrawData call.
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);
					}

					m_rd.DrawWith3DDrawData(closure.A.LMB);

					if (useEffect) {
						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();

						// Resets the parameter that SetPointLineEffectParameters fills with the
						// highlight emissive, so a later draw with the same effect starts with a
						// zero emissive.
						m_rd.CurrentEffectSetValue(global::A.HM.C(21925), new SharpDX.Color4(0));
					}

					if (isShape2D) {
						m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
					}
					else {
						material.Emissive = originalEmissive;
						m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
					}

					// Detaches the current effect. SetPointLineEffectParameters loads one again
					// through LoadEffect whenever none is loaded.
					m_rd.CurrentEffectSet(null);
				}

				// The line stage runs only when LDB exists. A line also counts as highlighted when
				// the series is FS.Item, even if IsHighlighted returns false.
				if (closure.A.m_bLineVisible && closure.A.m_lineStyle != null && closure.A.LDB != null) {
					Boolean highlighted = false;
					highlightColor = closure.A.m_lineStyle.m_color;
					if (closure.A == m_view3D.FS.Item || closure.A.IsHighlighted()) {
						if (closure.A.m_mouseHighlight == MouseOverHighlight.Blink) {
							ar++;
							highlightColor = ad;
							highlighted = true;
						}
						else if (closure.A.m_mouseHighlight == MouseOverHighlight.Simple) {
							highlightColor = highlightColor.CalculateGradient(DefaultColors.SimpleHighlightGradient, 50);
							highlighted = true;
						}
					}

					Color originalLineColor = closure.A.m_lineStyle.m_color;
					if (highlighted) {
						// The highlight is written into the line's vertex colours before drawing,
						// and it is undone afterwards.
						m_rd.ChangeVerticeColors3D(closure.A.LDB, highlightColor);
					}

					m_rd.EnableAntiAlias(closure.A.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
					RenderingEngineBase.Material lineMaterial = new RenderingEngineBase.Material();
					lineMaterial.Ambient = closure.A.m_material.UV.Ambient;
					lineMaterial.Diffuse = highlightColor;
					lineMaterial.Specular = closure.A.m_material.UV.Specular;
					lineMaterial.Emissive = closure.A.m_material.UV.Emissive;
					lineMaterial.Power = closure.A.m_material.UV.Power;

					Boolean shadedLines = closure.A.m_lineStyle.m_enumLineOptimization == LineOptimization.NormalWithShading;
					GTC(shadedLines);
					m_rd.SetMaterial(m_view3D.LBB);
					m_rd.DrawWith3DDrawData(closure.A.LDB);

					if (highlighted) {
						// Multi-colour lines rebuild their vertex colours through QEC. A
						// single-colour line is simply recoloured with the colour captured before
						// the draw.
						if (closure.A.m_bMultiColorLine) {
							closure.A.QEC();
						}
						else {
							m_rd.ChangeVerticeColors3D(closure.A.LDB, originalLineColor);
						}
					}

					// The JMB mesh is drawn once per world matrix in
					// m_aWorldTransformMatricesForLineIntersectionPoints, and only for solid,
					// optimised lines. For example, three matrices give three draws of the same
					// mesh at three positions.
					if (closure.A.m_lineStyle.m_enumLineOptimization != LineOptimization.None && closure.A.m_lineStyle.m_enumPattern == LinePattern.Solid && closure.A.m_aWorldTransformMatricesForLineIntersectionPoints != null && closure.A.m_aWorldTransformMatricesForLineIntersectionPoints.Length != 0) {
						if (closure.A.m_bMultiColorLine) {
							// Matrix i takes its colour from point NMB[i].Index, so NMB must have
							// at least as many entries as there are matrices. For point types
							// other than Points and CompactPointsColor, Diffuse keeps its previous
							// value, which starts as the line colour.
							for (int i = 0; i < closure.A.m_aWorldTransformMatricesForLineIntersectionPoints.Length; i++) {
								m_rd.SetTransform(TransformState.World, closure.A.m_aWorldTransformMatricesForLineIntersectionPoints[i]);
								int pointIndex = closure.A.NMB[i].Index;

								if (highlighted) {
									lineMaterial.Diffuse = highlightColor;
								}
								else if (closure.A.m_pointsType == PointsType3D.Points) {
									// CompactPointsColor stores colour as a packed ARGB integer,
									// which FromArgb unpacks.
									lineMaterial.Diffuse = closure.A.m_points[pointIndex].Color;
								}
								else if (closure.A.m_pointsType == PointsType3D.CompactPointsColor) {
									lineMaterial.Diffuse = Color.FromArgb(closure.A.m_pointsCompactColored[pointIndex].Color);
								}

								m_rd.SetMaterial(m_view3D.LBB);
								m_rd.ChangeVerticeColors3D(closure.A.JMB, lineMaterial.Diffuse);
								m_rd.DrawMesh(closure.A.JMB);
							}
						}
						else {
							// For a single-colour line, the mesh is recoloured once before the
							// loop and set back once after it, instead of once per copy.
							if (highlighted) {
								m_rd.ChangeVerticeColors3D(closure.A.JMB, highlightColor);
							}

							for (int i = 0; i < closure.A.m_aWorldTransformMatricesForLineIntersectionPoints.Length; i++) {
								m_rd.SetTransform(TransformState.World, closure.A.m_aWorldTransformMatricesForLineIntersectionPoints[i]);
								m_rd.DrawMesh(closure.A.JMB);
							}

							if (highlighted) {
								m_rd.ChangeVerticeColors3D(closure.A.JMB, originalLineColor);
							}
						}
					}

					if (closure.A.m_lineStyle.m_enumAntiAliasing == LineAntialias.Off) {
						m_rd.EnableAntiAlias(true);
					}
				}

				m_rd.SetTransform(TransformState.World, m_mtxIdentity);
				m_rd.SetRenderState(RenderState.SpecularEnable, false);
				m_rd.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
				m_rd.SetMaterial(m_view3D.LBB);

				// The title is anchored at its world offset projected to screen space by RVD, with
				// the coordinates truncated to whole pixels.
				if (closure.A.m_title.m_bVisible && !String.IsNullOrEmpty(closure.A.m_title.m_strTitleText)) {
					SharpDX.Vector2 screenPosition = m_view3D.RVD(new SharpDX.Vector3((float)closure.A.m_title.m_worldOffset.X, (float)closure.A.m_title.m_worldOffset.Y, (float)closure.A.m_title.m_worldOffset.Z), false);
					Point titlePosition = new Point((int)screenPosition.X, (int)screenPosition.Y);

					if (closure.A.m_title.ICB.IsEmpty) {
						closure.A.m_title.ICB = (RectangleF)BG(closure.A.m_title.m_strTitleText, closure.A.m_title.m_font);
					}

					BatchTextDrawItem titleItem = new BatchTextDrawItem(closure.A.m_title, closure.A.m_title, closure.A.m_title.m_strTitleText, new Arction.RenderingDefinitions.PointFloat(titlePosition.X, titlePosition.Y), closure.A.m_title.m_font,
						closure.A.m_title.m_color, Alignment.Center, Alignment.Center, closure.A.m_title.m_dAngle, ref closure.A.m_title.ICB);

					// Shadow items go into the list ahead of the title item, so the title is drawn
					// on top of its shadows.
					textItems.AddRange(closure.A.m_title.m_shadow.HFD(titleItem));
					textItems.Add(titleItem);

					m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);

					// Centres the cached size on the anchor. For example, an anchor at (200,100)
					// with an 80×20 size gives the rectangle (160,90,80,20).
					RectangleF titleRect = new RectangleF(titlePosition.X - closure.A.m_title.ICB.Width / 2, titlePosition.Y - closure.A.m_title.ICB.Height / 2, closure.A.m_title.ICB.Width, closure.A.m_title.ICB.Height);

					FWC(titleRect, new PointFloat(0.5f, 0.5f), closure.A.m_title.m_fill, false, RectangleF.Empty, closure.A.m_title.m_dAngle, closure.A.m_title.m_border.m_style, closure.A.m_title.m_border.m_fWidth,
						closure.A.m_title.m_border.m_color1, closure.A.m_title.m_border.m_color2, false);
				}

				m_rd.DisableLights();
			}
		}

		/// <summary>
		/// Loads and fills the Phong effect used for point drawing, and does nothing more if no
		/// effect can be loaded. The three arguments are passed to LoadEffect with a trailing 0.
		/// The integer values written below differ by shape kind: bitmap 2D shapes, other 2D shapes
		/// and 3D shapes each get their own pair, and only bitmap shapes also bind the shape's
		/// texture J.
		/// </summary>
		private void SetPointLineEffectParameters(Series3D.PointLineSeries3D series, int effectArg1, int effectArg2, int effectArg3, RenderingEngineBase.Material material) {
			if (!m_rd.CurrentEffectLoaded()) {
				m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.Phong, new int[] { effectArg1, effectArg2, effectArg3, 0 }));
			}

			// This check runs again because LoadEffect may not produce a usable effect. In that
			// case no parameters are set and NRC is not called.
			if (m_rd.CurrentEffectLoaded()) {
				Boolean isShape2D = series.m_pointStyle.m_shapeType == ShapeType.Shape2D;

				m_rd.CurrentEffectSetTechnique(global::A.HM.C(21744));
				m_rd.CurrentEffectSetValue(global::A.HM.C(21767), m_view3D.m_camera.JX);
				m_rd.CurrentEffectSetValue(global::A.HM.C(21806), m_view3D.m_camera.VW);

				if (isShape2D) {
					if (series.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap) {
						m_rd.CurrentEffectSetValue(global::A.HM.C(21829), 16);
						m_rd.CurrentEffectSetValue(global::A.HM.C(22922), 7);
						m_rd.CurrentEffectSetTexture(global::A.HM.C(23064), series.m_pointStyle.m_shape2D.J);
					}
					else {
						m_rd.CurrentEffectSetValue(global::A.HM.C(21829), 0);
						m_rd.CurrentEffectSetValue(global::A.HM.C(22922), 6);
					}
				}
				else {
					m_rd.CurrentEffectSetValue(global::A.HM.C(21829), 0);
					m_rd.CurrentEffectSetValue(global::A.HM.C(22922), 0);
					// Only 3D shapes receive the material's specular colour.
					m_rd.CurrentEffectSetValue(global::A.HM.C(21952), ExtensionsClass.ToColor4(material.Specular));
				}

				// Each offset is minus half of the view's dimension on that axis. For example,
				// m_fX = 100 gives -50.
				m_rd.CurrentEffectSetValue(global::A.HM.C(21852), (-m_view3D.m_dimensions.m_fX)/(2.0f));
				m_rd.CurrentEffectSetValue(global::A.HM.C(21861), (-m_view3D.m_dimensions.m_fY)/(2.0f));
				m_rd.CurrentEffectSetValue(global::A.HM.C(21870), (-m_view3D.m_dimensions.m_fZ)/(2.0f));
				m_rd.CurrentEffectSetValue(global::A.HM.C(21879), EL ? 1 : 0);
				// The reciprocals of au and at are packed into one vector.
				m_rd.CurrentEffectSetValue(global::A.HM.C(23170), new SharpDX.Vector2(1f / au, 1f / at));

				if (series.IsHighlighted()) {
					m_rd.CurrentEffectSetValue(global::A.HM.C(21925), ExtensionsClass.ToColor4(material.Emissive));
				}
				else {
					m_rd.CurrentEffectSetValue(global::A.HM.C(21925), new SharpDX.Color4(0));
				}

				// CommitChanges runs after every value is set, so all of them take effect
				// together.
				m_rd.CurrentEffectCommitChanges();

				NRC(m_view3D);
			}
		}
		#endregion

		#region SeriesPlotting (Bar)
		/// <summary>
		/// Draws every visible bar series as one pool of bars, sorted across series, so bars from
		/// different series interleave by depth order. Each bar's value label and optional caption
		/// is drawn right after its geometry. Without a view, it reports a recoverable
		/// null-reference error and returns before touching any render state.
		/// </summary>
		private void SSC(List<Series3D.BarSeries3D> seriesList) {
			if (m_view3D == null) {
				GJC(MessageSeverity.RecoverableError, MessageType.NullReference, m_rd, global::A.HM.C(23179), null, false, null);
				return;
			}

			List<A.PF> bars = new List<A.PF>();
			foreach (Series3D.BarSeries3D series in seriesList) {
				if (series.m_bVisible) {
					if (series.IZ) {
						if (series != null) {
							series.YEC(m_view3D);
						}

						series.GHC();
					}

					// Only bars from visible series join the pool. The pool is a separate list and
					// is never written back to the series.
					bars.AddRange(series.ULB);
				}
			}

			// Each bar's U is called with the camera matrix VW before sorting, so the sort sees
			// values that match the current camera.
			foreach (A.PF bar in bars) {
				bar.U(m_view3D.m_camera.VW);
			}

			Comparison<A.PF> comparison = new Comparison<A.PF>(CompareBarDepth);
			// List.Sort is not stable, so bars with equal L may be drawn in any order.
			bars.Sort(comparison);

			List<Arction.RenderingDefinitions.Light3D> lights = JRC(m_view3D);

			m_rd.SetLighting(lights, m_view3D.m_camera.VW);
			m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
			m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);
			m_rd.SetRenderState(RenderState.SpecularEnable, true);

			m_view3D.CID();
			var clipRect = m_view3D.BS;
			m_rd.SetClipRect(clipRect);

			foreach (A.PF bar in bars) {
				Series3D.BarSeries3D series = bar.M;
				
				// The viewport is reset to the clip rectangle for each bar because label drawing
				// below widens it.
				m_rd.SetViewPort(clipRect);
				m_rd.SetTransform(TransformState.World, bar.F);

				if (bar.I != null) {
					m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.JX);

					RenderingEngineBase.Material material = series.m_material.UV;

					// Blink and Simple both blend the emissive with weight 50. Every mode other
					// than Blink uses the simple highlight colour.
					if (bar.M.IsHighlighted()) {
						Color highlightColor;
						if (bar.M.m_mouseHighlight == MouseOverHighlight.Blink) {
							series.AB = true;
							ar++;
							highlightColor = ad;
						}
						else {
							series.AB = true;
							highlightColor = DefaultColors.SimpleHighlightGradient;
						}

						material.Emissive = material.Emissive.CalculateGradient(highlightColor, 50);
					}
					else {
						series.AB = false;
					}

					m_rd.SetMaterial(material);
					m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
					m_rd.SetRenderState(RenderState.SpecularEnable, true);

					if (bar.I != null) {
						m_rd.DrawWith3DDrawData(bar.I);
					}

					m_rd.SetRenderState(RenderState.SpecularEnable, false);
				}

				// A bar's value text is written into the series' shared label style, and ICB is
				// cleared so WSC measures each bar's text again. Both labels are anchored at the
				// projected Maximum of the bar's J.
				if (bar.A != null) {
					m_view3D.CID();
					SharpDX.Vector2 labelPosition = m_view3D.RVD(bar.J.Maximum, false);
					series.m_valueLabelStyle.m_strTitleText = bar.A;
					series.m_valueLabelStyle.ICB = RectangleF.Empty;

					// While a label is drawn, flat-shaded views switch to Gouraud shading, then
					// back to Flat once the label is done.
					if (m_view3D.m_bUseFlatShading) {
						m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);
					}

					// Labels are drawn in a viewport that starts at (0,0) and spans au by at, not
					// the clip rectangle.
					m_rd.SetViewPort(new RectangleF(0, 0, au, at));

					m_view3D.CID();
					m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.JX);

					WSC(new PointFloat(labelPosition.X, labelPosition.Y), series.m_valueLabelStyle);

					if (m_view3D.m_bUseFlatShading) {
						m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Flat);
					}

					// CID is called again and the matrix set anew, because WSC ends by preparing
					// the engine for 3D drawing.
					m_view3D.CID();
					m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.JX);
				}

				if (bar.C != null && bar.C.m_bVisible) {
					m_view3D.CID();
					SharpDX.Vector2 labelPosition = m_view3D.RVD(bar.J.Maximum, false);

					if (m_view3D.m_bUseFlatShading) {
						m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);
					}

					m_rd.SetViewPort(new RectangleF(0, 0, au, at));

					m_view3D.CID();
					m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.JX);

					WSC(new PointFloat(labelPosition.X, labelPosition.Y), bar.C);

					if (m_view3D.m_bUseFlatShading) {
						m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Flat);
					}

					m_view3D.CID();
					m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.JX);
				}
			}

			if (m_view3D.m_bUseFlatShading) {
				m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);
			}

			if (m_view3D.m_bUseFlatShading) {
				m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Flat);
			}

			m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
			m_rd.SetTransform(TransformState.World, m_mtxIdentity);
			m_rd.SetRenderState(RenderState.SpecularEnable, false);
			m_rd.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
			m_rd.SetMaterial(m_view3D.LBB);
			m_rd.DisableLights();
		}

		/// <summary>
		/// Orders bars by descending L. For example, L = 5 against L = 3 returns -1, so the bar
		/// with 5 comes first, and equal values return 0.
		/// </summary>
		private Int32 CompareBarDepth(A.PF first, A.PF second) {
			if (first.L < second.L) {
				return 1;
			}
			else if (second.L < first.L) {
				return -1;
			}

			return 0;
		}

		#endregion

		#region SeriesPlotting (MeshModels)
		/// <summary>
		/// Draws only the visible mesh models whose rendering order matches order. The first pass
		/// refreshes models whose IZ flag is set or whose CZ is missing, and counts the matches.
		/// When nothing matches, no render state is changed at all.
		/// </summary>
		private void USC(MeshModelRenderingOrder order) {
			List<Views.View3D.MeshModel> models = m_view3D.FUD();
			Int32 count = 0;

			foreach (Views.View3D.MeshModel model in models) {
				if (model != null && model.m_bVisible && model.m_meshModelRenderingOrder == order) {
					if (model.IZ || model.CZ == null) {
						model.YEC(m_view3D);
						model.GHC();
					}

					count++;
				}
			}

			if (count > 0) {
				List<Arction.RenderingDefinitions.Light3D> lights = JRC(m_view3D);

				m_rd.SetLighting(lights, m_view3D.m_camera.VW);
				m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
				m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);
				m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
				// Sampler stage 0 uses a transparent black border, anisotropic min and mag
				// filtering, and no mip filtering for every model. Each model's UY is then used as
				// its address mode on all three axes.
				m_rd.SetSamplerState(0, SamplerState.BorderColor, new SharpDX.Color4(0.0f, 0.0f, 0.0f, 0.0f).ToBgra());
				m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Anisotropic);
				m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Anisotropic);
				m_rd.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);

				foreach (Views.View3D.MeshModel model in models) {
					if (model != null && model.m_bVisible && model.m_meshModelRenderingOrder == order) {
						Color fillEmissive = Color.Empty;
						Color wireframeEmissive = Color.Empty;
						Color highlightEmissive = Color.Empty;

						m_rd.SetSamplerState(0, SamplerState.AddressU, model.UY);
						m_rd.SetSamplerState(0, SamplerState.AddressV, model.UY);
						m_rd.SetSamplerState(0, SamplerState.AddressW, model.UY);
						m_rd.SetRenderState(RenderState.CullMode, model.m_cull);
						m_rd.SetTransform(TransformState.World, model.HZ);

						// Fill and wireframe emissive colours are captured before drawing, and
						// Color.Empty means nothing was captured. DSD runs before DZ is read,
						// since the wireframe material comes from DZ.
						if (model.m_bRenderFill && model.CZ != null) {
							fillEmissive = model.CZ.Material.material.Emissive;
						}

						if (model.m_bRenderWireframe) {
							model.DSD();

							if (model.DZ != null) {
								wireframeEmissive = model.DZ.Material.material.Emissive;
							}
						}

						// Mesh highlighting blends with weight 25. The blended colour is handed to
						// DrawEngineMesh, while the materials' own emissive is not changed here.
						if (model.IsHighlighted()) {
							Color highlightColor;
							if (model.m_mouseHighlight == MouseOverHighlight.Blink) {
								ar++;
								highlightColor = ad;
							}
							else {
								highlightColor = DefaultColors.SimpleHighlightGradient;
							}

							if (model.CZ != null) {
								highlightEmissive = model.CZ.Material.material.Emissive.CalculateGradient(highlightColor, 25);
							}
						}

						if (model.CZ != null) {
							m_rd.DrawEngineMesh(model.CZ, model.DZ, model.m_bRenderFill, model.m_bRenderWireframe, model.m_cull, highlightEmissive);

							// Writing the captured values back means the materials hold their
							// pre-draw emissive after DrawEngineMesh, whatever the draw did.
							if (!fillEmissive.IsEmpty) {
								model.CZ.Material.material.Emissive = fillEmissive;
							}
						}

						if (!wireframeEmissive.IsEmpty && model.DZ != null) {
							model.DZ.Material.material.Emissive = wireframeEmissive;
						}
					}
				}

				m_rd.SetTransform(TransformState.World, m_mtxIdentity);
				m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);
				m_rd.SetRenderState(RenderState.CullMode, Cull.None);
				m_rd.SetMaterial(m_view3D.LBB);
			}
		}

		/// <summary>
		/// Returns a new material with a highlighted emissive when the model is FS.Item and has a
		/// highlight mode. Otherwise it returns the given material unchanged. A mode other than
		/// Blink or Simple blends the emissive with itself at weight 50.
		/// </summary>
		private RenderingEngineBase.Material VSC(RenderingEngineBase.Material material, Views.View3D.MeshModel model) {
			if (m_view3D.FS.Item == model && model.m_mouseHighlight != MouseOverHighlight.None) {
				Color highlightColor = material.Emissive;

				if (model.m_mouseHighlight == MouseOverHighlight.Blink) {
					ar++;
					highlightColor = ad;
				}
				else if (model.m_mouseHighlight == MouseOverHighlight.Simple) {
					highlightColor = DefaultColors.SimpleHighlightGradient;
				}

				RenderingEngineBase.Material result = new RenderingEngineBase.Material();
				result.Ambient = material.Ambient;
				result.Diffuse = material.Diffuse;
				result.Emissive = material.Emissive.CalculateGradient(highlightColor, 50);
				result.Power = material.Power;
				result.Specular = material.Specular;

				return result;
			}

			return material;
		}
		#endregion

		#region WSC
		/// <summary>
		/// Draws one 3D series title or label immediately, in screen space and on top of the 3D
		/// scene. Its size is measured with BG only while ICB is empty. The integer draw rectangle
		/// it records in m_rectDraw is derived from the position LQC returns.
		/// </summary>
		private void WSC(PointFloat position, Titles.SeriesTitle3DBase title) {
			if (title.ICB == Rectangle.Empty) {
				title.ICB = (RectangleF)BG(title.m_strTitleText, title.m_font);
			}

			List<BatchTextDrawItem> batchTextDrawItemList = new List<BatchTextDrawItem>();
			var pointFPosition = new Arction.RenderingDefinitions.PointFloat(position.X, position.Y);
			BatchTextDrawItem textItem = new BatchTextDrawItem(title, title, title.m_strTitleText, pointFPosition, title.m_font, title.m_color,
				Alignment.Center, Alignment.Center, title.m_dAngle, ref title.ICB);

			// A title that is FS.Item of RB and has a highlight mode gets its text colour from
			// JWC.
			if (title == RB.FS.Item && title.m_mouseHighlight != MouseOverHighlight.None) {
				textItem.m_color = JWC(title);
			}

			batchTextDrawItemList.AddRange(title.m_shadow.HFD(textItem));
			batchTextDrawItemList.Add(textItem);

			PointFloat drawPosition = LQC(textItem, BG);

			// The rectangle is centred on the adjusted position. With a position of (50,40) and a
			// 30×10 size, it gets X = 35 and Y = 35, and m_rectDraw takes those values truncated
			// to integers.
			RectangleF drawRect = new RectangleF(drawPosition.X - title.ICB.Width / 2, drawPosition.Y - title.ICB.Height / 2, title.ICB.Width, title.ICB.Height);

			title.m_rectDraw.X = (Int32)drawRect.Location.X;
			title.m_rectDraw.Y = (Int32)drawRect.Location.Y;
			title.m_rectDraw.Width = (Int32)drawRect.Size.Width;
			title.m_rectDraw.Height = (Int32)drawRect.Size.Height;

			// InitializeXYDraw is called only when GetDirectX returns 11.
			if (m_rd.GetDirectX() == 11) {
				m_rd.InitializeXYDraw();
			}

			// The depth buffer is off, so the fill, border and text always overlay the 3D
			// geometry. The fill is drawn before the text so the text stays on top.
			m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);

			FWC(drawRect, new PointFloat(0.5f, 0.5f), title.m_fill, false, RectangleF.Empty, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);

			m_rd.DrawRotatedStringBatch(batchTextDrawItemList, false);

			// Depth writes are switched back on and PrepareFor3D restores 3D state, so callers can
			// go on drawing 3D geometry right after this call.
			m_rd.SetRenderState(RenderState.ZWriteEnable, true);
			m_rd.PrepareFor3D(m_view3D.m_bUseFlatShading);
		}
		#endregion

		#endregion

		#endregion
	}

	#endregion
}
