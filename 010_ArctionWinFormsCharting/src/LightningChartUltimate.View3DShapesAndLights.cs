/*
 * Renders the 3D view's own items through the renderer m_rd: orientation arrows in a corner, the
 * zoom box, edge lines, Rectangle3D and Polygon3D objects. It also turns the view's lights into
 * engine lights and into shader light parameters. Most draw methods convert the enabled lights of
 * the view and set view and projection from m_view3D.m_camera before drawing. The zoom box,
 * rectangle and polygon passes then reset specular, ambient, material LBB and lights, so the next
 * pass starts from the same base. Rectangles and polygons both draw opaque items first and
 * translucent ones after, sorted farthest first from m_camera.VW by the two comparison methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Material = Arction.RenderingEngine.RenderingEngineBase.Material;
using Polygon3D = Arction.WinForms.Charting.Views.View3D.Polygon3D;
using Rectangle3D = Arction.WinForms.Charting.Views.View3D.Rectangle3D;
using RectangleFill = Arction.WinForms.Charting.Views.View3D.RectangleFill;
using View3DBase = Arction.WinForms.Charting.Views.View3D.View3DBase;
using ViewLight3D = Arction.WinForms.Charting.Views.View3D.Light3D;

namespace Arction.WinForms.Charting
{
	#region LightningChartUltimate

	/// <summary>
	/// Chart Control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		#region Methods

		#region Misc Methods

		/// <summary>
		/// Draws three colored axis arrows with cone tips near the corner given by the left and
		/// bottom margins. The corner pixel is unprojected into 3D, and the arrow length is
		/// rescaled so the longest-looking axis matches m_dArrowLength in SVD's 2D output.
		/// m_camera.JX is swapped for ZW during the call and put back at the end.
		/// </summary>
		private void DrawOrientationArrows()
		{
            // View comes from TW and projection from YW; XW is kept in matWorld and written as the
            // projection at the end.
            m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
            SharpDX.Matrix matWorld = m_view3D.m_camera.XW;
            m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.YW);
            // JX is saved and replaced by ZW so the Unproject calls below use ZW; it is restored
            // after drawing.
            SharpDX.Matrix matProjBackup = m_view3D.m_camera.JX;
            m_view3D.m_camera.JX = m_view3D.m_camera.ZW;
            // Draw arrow into corner.
            float arrowLen = (float)m_view3D.m_orientationArrowsOptions.m_dArrowLength;
            // primitiveDiameter is both the gap added around the arrows and the length of the
            // probe segments used below to measure scale.
            float primitiveDiameter = 10;
            // Example: with arrowLen 50, both margins 10 and at = 400, the origin pixel is (70,
            // 330).
            SharpDX.Vector2 screenOrigin = new SharpDX.Vector2(arrowLen + primitiveDiameter + m_view3D.m_iMarginLeft, at - arrowLen - primitiveDiameter - m_view3D.m_iMarginBottom);
            SharpDX.Vector3 origin0 = new SharpDX.Vector3(screenOrigin.X, screenOrigin.Y, 0);
            SharpDX.Vector3 origin1 = new SharpDX.Vector3(screenOrigin.X, screenOrigin.Y, 1);
            // Unprojecting the same pixel at depth 0 and 1 gives two points on the ray through it;
            // au and at go to Unproject as viewport width and height.
            SharpDX.Vector3 origin = SharpDX.Vector3.Unproject(origin0, 0, 0, au, at, 0, 1, m_view3D.m_camera.JX);
            SharpDX.Vector3 origin_other = SharpDX.Vector3.Unproject(origin1, 0, 0, au, at, 0, 1, m_view3D.m_camera.JX);
            SharpDX.Vector3 originDir = origin_other - origin;
            originDir.Normalize();
            // newOrigin sits 100 units along that ray from the depth-0 point, so it stays under
            // the chosen pixel.
            SharpDX.Vector3 newOrigin = origin + originDir * 100;

            // Lights for the arrows come from RB, not m_view3D.
            List<Light3D> lights = GetRenderingEngineLightListFromView3DBaseLightList(RB);
            m_rd.SetLighting(lights, RB.m_camera.VW);

            GTC(false);
            m_rd.SetRenderState(RenderState.ZEnable, true);

            // Six points, 5 units either side of newOrigin along each axis, go through RB.SVD to
            // give the ends of three 10-unit probe segments in 2D.
            SharpDX.Vector2 v2 = RB.SVD(new SharpDX.Vector3(newOrigin.X - primitiveDiameter / 2, newOrigin.Y, newOrigin.Z), false);
            SharpDX.Vector2 v3 = RB.SVD(new SharpDX.Vector3(newOrigin.X + primitiveDiameter / 2, newOrigin.Y, newOrigin.Z), false);
            SharpDX.Vector2 v4 = RB.SVD(new SharpDX.Vector3(newOrigin.X, newOrigin.Y - primitiveDiameter / 2, newOrigin.Z), false);
            SharpDX.Vector2 v5 = RB.SVD(new SharpDX.Vector3(newOrigin.X, newOrigin.Y + primitiveDiameter / 2, newOrigin.Z), false);
            SharpDX.Vector2 v6 = RB.SVD(new SharpDX.Vector3(newOrigin.X, newOrigin.Y, newOrigin.Z - primitiveDiameter / 2), false);
            SharpDX.Vector2 v7 = RB.SVD(new SharpDX.Vector3(newOrigin.X, newOrigin.Y, newOrigin.Z + primitiveDiameter / 2), false);

            // Squared 2D lengths of the probes; only the largest is square-rooted.
            double xLenTo = (v3.X - v2.X) * (v3.X - v2.X) + (v3.Y - v2.Y) * (v3.Y - v2.Y);
            double yLenTo = (v5.X - v4.X) * (v5.X - v4.X) + (v5.Y - v4.Y) * (v5.Y - v4.Y);
            double zLenTo = (v7.X - v6.X) * (v7.X - v6.X) + (v7.Y - v6.Y) * (v7.Y - v6.Y);

            // Picks the largest of the three; on ties the else branches still return the maximum
            // value.
            double lenToRet;
            if (xLenTo > yLenTo)
            {
                if (xLenTo > zLenTo)
                    lenToRet = Math.Sqrt(xLenTo);
                else
                    lenToRet = Math.Sqrt(zLenTo);
            }
            else
            {
                if (yLenTo > zLenTo)
                    lenToRet = Math.Sqrt(yLenTo);
                else
                    lenToRet = Math.Sqrt(zLenTo);
            }

            // Converts to world units so the longest probe's scale maps arrowLen exactly. Example:
            // arrowLen 50 and a probe spanning 20 give arrowLenNew = 50 * 10 / 20 = 25; the width
            // scales the same way.
            float arrowLenNew = arrowLen * primitiveDiameter / (float)lenToRet;
            float arrowWidth = (float)m_view3D.m_orientationArrowsOptions.m_dArrowWidth * primitiveDiameter / (float)lenToRet;

            // Each axis is a two-point line from newOrigin along +X, +Y or +Z.
            SharpDX.Vector3[] pointsX = new SharpDX.Vector3[2];
            pointsX[0] = newOrigin;
            pointsX[1] = newOrigin + new SharpDX.Vector3(arrowLenNew, 0, 0);
            SharpDX.Vector3[] pointsY = new SharpDX.Vector3[2];
            pointsY[0] = newOrigin;
            pointsY[1] = newOrigin + new SharpDX.Vector3(0, arrowLenNew, 0);
            SharpDX.Vector3[] pointsZ = new SharpDX.Vector3[2];
            pointsZ[0] = newOrigin;
            pointsZ[1] = newOrigin + new SharpDX.Vector3(0, 0, arrowLenNew);

            // The three line objects differ only in their points and in the per-axis color from
            // m_orientationArrowsOptions.
            object lineDrawObjX = m_rd.MakeLineDrawData3D((IList<SharpDX.Vector3>)pointsX, true, arrowWidth,
                LineOptimization.None,
                unchecked((LinePattern)(-1)), 1, LineAntialias.None,
                m_view3D.m_orientationArrowsOptions.m_colorArrowX, LineJointMitering.Default);

            object lineDrawObjY = m_rd.MakeLineDrawData3D((IList<SharpDX.Vector3>)pointsY, true, arrowWidth,
                LineOptimization.None,
                unchecked((LinePattern)(-1)), 1, LineAntialias.None,
                m_view3D.m_orientationArrowsOptions.m_colorArrowY, LineJointMitering.Default);

            object lineDrawObjZ = m_rd.MakeLineDrawData3D((IList<SharpDX.Vector3>)pointsZ, true, arrowWidth,
                LineOptimization.None,
                unchecked((LinePattern)(-1)), 1, LineAntialias.None,
                m_view3D.m_orientationArrowsOptions.m_colorArrowZ, LineJointMitering.Default);

			// Cone tips are sized from arrowWidth * 3 and arrowLenNew / 5. Each matrix is rotation
			// times translation, which in SharpDX's row-vector order rotates the cone about its
			// own origin before moving it to the line's end. X is rotated about Z, Y is only
			// moved, Z is rotated about X.
			SharpDX.Matrix matrix = SharpDX.Matrix.RotationZ(-1.5707964f);
            matrix = matrix * SharpDX.Matrix.Translation(pointsX[1].X, pointsX[1].Y, pointsX[1].Z);
            object coneDrawObjX = m_rd.MakeConeDrawData3D(arrowWidth * 3, arrowLenNew / 5, CH,
                matrix, m_view3D.m_orientationArrowsOptions.m_colorArrowX);

            matrix = SharpDX.Matrix.Translation(pointsY[1].X, pointsY[1].Y, pointsY[1].Z);
            object coneDrawObjY = m_rd.MakeConeDrawData3D(arrowWidth * 3, arrowLenNew / 5, CH,
                matrix, m_view3D.m_orientationArrowsOptions.m_colorArrowY);

			matrix = SharpDX.Matrix.RotationX(1.5707964f);
            matrix = matrix * SharpDX.Matrix.Translation(pointsZ[1].X, pointsZ[1].Y, pointsZ[1].Z);
            object coneDrawObjZ = m_rd.MakeConeDrawData3D(arrowWidth * 3, arrowLenNew / 5, CH,
                matrix, m_view3D.m_orientationArrowsOptions.m_colorArrowZ);

			// All six objects are drawn, then disposed and nulled in the same call, so nothing is
			// kept between frames.
			m_rd.DrawWith3DDrawData(lineDrawObjX);
			m_rd.DrawWith3DDrawData(lineDrawObjY);
			m_rd.DrawWith3DDrawData(lineDrawObjZ);
			m_rd.DrawWith3DDrawData(coneDrawObjX);
			m_rd.DrawWith3DDrawData(coneDrawObjY);
			m_rd.DrawWith3DDrawData(coneDrawObjZ);
			DrawData.DisposeAndNull(ref lineDrawObjX);
			DrawData.DisposeAndNull(ref lineDrawObjY);
			DrawData.DisposeAndNull(ref lineDrawObjZ);
			DrawData.DisposeAndNull(ref coneDrawObjX);
			DrawData.DisposeAndNull(ref coneDrawObjY);
			DrawData.DisposeAndNull(ref coneDrawObjZ);

            // Lights go off, matWorld (XW) becomes the projection and JX gets its saved value
            // back.
            m_rd.DisableLights();

            m_rd.SetTransform(TransformState.Projection, matWorld);
            m_view3D.m_camera.JX = matProjBackup;
        }

		/// <summary>
		/// Zoom box
		/// </summary>
		private void DrawZoomBox()
		{
            // Nothing is drawn without a view or with style None; beyond that, only a non-null HAB
            // leads to drawing.
            if (m_view3D == null || m_view3D.JAB == ZoomBoxStyle.None)
                return;

            // Draw cube if it was defined by the user
            if (m_view3D.HAB != null)
            {
                // Lights, view and projection come from m_view3D, and the transform state ZI is
                // set to identity for the box.
                List<Light3D> lights = GetRenderingEngineLightListFromView3DBaseLightList(m_view3D);
                m_rd.SetLighting(lights, m_view3D.m_camera.VW);
                m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
                m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);
                m_rd.SetTransform((TransformState)ZI, SharpDX.Matrix.Identity);

                m_rd.SetRenderState(RenderState.SpecularEnable, true);
                // Culling is off while the box is drawn, so faces render from either side; it is
                // set back to Counterclockwise at the end.
                m_rd.SetRenderState((RenderState)DH, Cull.None);

                Material mat = new Material();
                mat.Diffuse = m_view3D.m_zoomPanOptions.m_colorZoomBox;
                m_rd.SetMaterial(mat);
                // The HAB fill is drawn only when the zoom box color has nonzero alpha, while IAB
                // is drawn either way.
                if (m_view3D.m_zoomPanOptions.m_colorZoomBox.A > 0)
                    m_rd.DrawWith3DDrawData(m_view3D.HAB);
                m_rd.DrawWith3DDrawData(m_view3D.IAB);

                // Restores shared state: specular off, black ambient, material LBB, lights off.
                m_rd.SetRenderState(RenderState.SpecularEnable, false);
                m_rd.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
                m_rd.SetMaterial(m_view3D.LBB);

                m_rd.DisableLights();

                m_rd.SetRenderState((RenderState)DH, Cull.Counterclockwise);
            }
		}

		/// <summary>
		/// Draw edges
		/// </summary>
		private void DrawEdges(Color color, SharpDX.Vector3 dir)
		{
			// Edge length is half the X dimension. The six points alternate between the origin and
			// dir * fEdgeMax, so the same segment is listed three times.
			float fEdgeMax = m_view3D.m_dimensions.m_fX / 2;

			SharpDX.Vector3[] pointsEdge = new SharpDX.Vector3[6];
			pointsEdge[0] = new SharpDX.Vector3();
			pointsEdge[1] = dir * fEdgeMax;
			pointsEdge[2] = new SharpDX.Vector3();
			pointsEdge[3] = dir * fEdgeMax;
			pointsEdge[4] = new SharpDX.Vector3();
			pointsEdge[5] = dir * fEdgeMax;

			// Width 1 with no joins; the draw data is drawn once with DrawWithDrawData and
			// disposed in the same call.
			object drawDataLines = m_rd.MakeLineDrawData3D((IList<SharpDX.Vector3>)pointsEdge, true, 1,
                LineOptimization.NoJoins,
				unchecked((LinePattern)(-1)), 1, LineAntialias.None, color, LineJointMitering.Default);

			m_rd.DrawWithDrawData(drawDataLines);

			DrawData.Dispose(drawDataLines);
		}
		#endregion Misc Methods

		#region Rectangle3D Methods

		/// <summary>
		/// Draws every visible Rectangle3D, opaque ones first in list order and translucent ones
		/// after, farthest first. Texture, material and highlight are set per rectangle, and
		/// renderer state is restored at the end.
		/// </summary>
		private void DrawRectangles()
		{
			int iRectangleCount = 0;
            // Both lists are presized to the full rectangle count; a null list gives capacity 0
            // and skips the loop.
            List<Rectangle3D> listRectsTranslucent = new List<Rectangle3D>(m_view3D.m_listRectangles != null ? m_view3D.m_listRectangles.Count : 0);
            List<Rectangle3D> listRectsOpaque = new List<Rectangle3D>(m_view3D.m_listRectangles != null ? m_view3D.m_listRectangles.Count : 0);

            if (m_view3D.m_listRectangles != null)
            foreach (Rectangle3D rect in m_view3D.m_listRectangles)
            {
                if (rect.m_bVisible)
                {
                    // A rectangle counts as translucent if its diffuse alpha or its image alpha is
                    // below 255, even when m_bUseImage is false.
                    if (rect.m_rectangleFill.m_material.DiffuseColor.A < 255 || rect.m_rectangleFill.m_btImageAlpha < 255)
                        listRectsTranslucent.Add(rect);
                    else
                        listRectsOpaque.Add(rect);

                    // Rectangles with IZ set call YEC with the view and then GHC before they are
                    // drawn.
                    if (rect.IZ)
                    {
                        rect.YEC(m_view3D);
                        rect.GHC();
                    }
                    iRectangleCount++;
                }
            }

			// With no visible rectangle the method returns before lights or render state are
			// touched, so nothing needs restoring.
			if (iRectangleCount == 0)
				return;

            List<Light3D> lights = GetRenderingEngineLightListFromView3DBaseLightList(m_view3D);
            m_rd.SetLighting(lights, m_view3D.m_camera.VW);

			// Draw
			m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
			m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);

			m_rd.SetRenderState(RenderState.SpecularEnable, true);
			// Culling is off for rectangles; sampler 0 wraps on all three axes and filters
			// linearly.
			m_rd.SetRenderState((RenderState)DH, Cull.None);
			m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.AddressW, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
			m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);

			m_rd.EnableAntiAlias(true);

            // Sort translucent rectangles and draw them after the opaque ones
            Comparison<Rectangle3D> comparisonSortDistance = new Comparison<Rectangle3D>(SortRectanglesByDistance);
            // Translucent rectangles are appended after the opaque ones, so listRectsOpaque now
            // holds the whole draw order.
            listRectsTranslucent.Sort(comparisonSortDistance);
            listRectsOpaque.AddRange(listRectsTranslucent);

            foreach (Rectangle3D rect in listRectsOpaque)
			{
                // SSD runs with the view before HZ is read as this rectangle's transform for state
                // ZI.
                rect.SSD(m_view3D);
				m_rd.SetTransform((TransformState)ZI, rect.HZ);

				RectangleFill rf = rect.m_rectangleFill;

                // alpha stays 255 unless an image is used, in which case m_btImageAlpha sets the
                // material's diffuse alpha below.
                byte alpha = 255;

				if (rf.m_bUseImage)
				{
					m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
					m_rd.SetRenderState(RenderState.SourceBlendAlpha, (int)Blend.SourceAlpha);
					m_rd.SetRenderState(RenderState.DestinationBlendAlpha, (int)Blend.InverseSourceAlpha);
					m_rd.SetRenderState(RenderState.BlendOperationAlpha, (int)BlendOperation.Add);

					m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
					m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);

					// The texture handle J is made from the image and its alpha when it is
					// negative or reported disposed; SetTexture then uses J as it stands.
					if (rf.m_image != null)
                        if (rf.J < 0 || m_rd.IsTextureDisposed(rf.J))
                            rf.J = m_rd.CreateTexture(rf.m_image, rf.m_btImageAlpha, false);

					m_rd.SetTexture(0, rf.J);
                    alpha = rf.m_btImageAlpha;
                }
				else
				{
					m_rd.SetTexture(0, -1);
				}

				// Highlighted rectangles get a temporary material that copies UV's ambient,
				// diffuse, power and specular. Its Emissive comes from CalculateGradient between
				// the new material's Emissive and the chosen color at 50d. Blink increments ar and
				// uses ad, Simple uses the default highlight color, and other modes keep UV's
				// emissive.
				if (rect.IsHighlighted())
				{
					Material mat = rf.m_material.UV;
					Color tmpDiffuse = mat.Emissive;

					if (rect.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						ar++;
                        tmpDiffuse = ad;
					}
					else if (rect.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						tmpDiffuse = DefaultColors.SimpleHighlightGradient;
					}

                    Material tempMaterial = new Material();
                    tempMaterial.Ambient = mat.Ambient;
                    tempMaterial.Diffuse = mat.Diffuse;
                    tempMaterial.Emissive = ExtensionsClass.CalculateGradient(tempMaterial.Emissive, tmpDiffuse, 50d);
                    tempMaterial.Power = mat.Power;
                    tempMaterial.Specular = mat.Specular;

                    if (alpha < 255)
                        tempMaterial.Diffuse = Color.FromArgb(alpha, tempMaterial.Diffuse);

                    m_rd.SetMaterial(tempMaterial);
                }
				else
				{
                    // The diffuse alpha is overridden for this draw only: d is read before the
                    // change and written back to UV.Diffuse once SetMaterial has run.
                    Color d = rf.m_material.DiffuseColor.ToWinFormsColor();

                    if (alpha < 255)
                        rf.m_material.UV.Diffuse = Color.FromArgb(alpha, rf.m_material.UV.Diffuse);

                    m_rd.SetMaterial(rf.m_material.UV);

                    rf.m_material.UV.Diffuse = d;
				}

				// Finally draw rectangle primitive
				m_rd.DrawWith3DDrawData(rect.VS);

				// Image rectangles leave both filters at None after drawing; the next image
				// rectangle sets Linear again before its own draw.
				if (rf.m_bUseImage)
				{
					m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
					m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
				}
			}

			// Restores shared state: no texture, identity for ZI, specular off, black ambient,
			// material LBB, lights off, counterclockwise culling.
			m_rd.SetTexture(0, -1);

			m_rd.SetTransform((TransformState)ZI, m_mtxIdentity);
			m_rd.SetRenderState(RenderState.SpecularEnable, false);
			m_rd.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
			m_rd.SetMaterial(m_view3D.LBB);

			m_rd.DisableLights();

			m_rd.SetRenderState((RenderState)DH, Cull.Counterclockwise);
		}
		#endregion Rectangle3D Methods

		#region Lights

		/// <summary>
		/// Converts the enabled lights of a 3D view into rendering engine lights.
		/// </summary>
		internal static List<Light3D> GetRenderingEngineLightListFromView3DBaseLightList(View3DBase view3dToConvert)
		{
			// A null light list gives an empty list. Disabled lights are dropped, and each enabled
			// one is copied field by field, with target and location turned into PointDouble3D.
			List<Light3D> lights = new List<Light3D>(view3dToConvert.m_listLights != null ? view3dToConvert.m_listLights.Count : 0);

			if (view3dToConvert.m_listLights != null)
			foreach (ViewLight3D l in view3dToConvert.m_listLights)
			{
				if (l.m_bEnabled)
				{
					lights.Add(new Light3D(
						l.m_bEnabled,
						l.m_type,
						l.m_ambientColor,
						l.m_diffuseColor,
						l.m_specularColor,
						new PointDouble3D(l.m_target.X, l.m_target.Y, l.m_target.Z),
						l.m_bLocationFromCamera,
						new PointDouble3D(l.m_location.X, l.m_location.Y, l.m_location.Z),
						l.m_dSpotlightDistribution,
						l.m_dSpotlightConeAngle,
						l.m_dAttn0,
						l.m_dAttn1,
						l.m_dAttn2)
						);
				}
			}
			return lights;
		}
		#endregion Lights

		/// <summary>
		/// Visible polygons are split by diffuse alpha, and opaque ones are drawn before
		/// translucent ones. Opaque ones keep the order of m_listPolygons, and translucent ones
		/// are sorted farthest first.
		/// </summary>
		private void DrawPolygons()
		{
            List<Polygon3D> listPolygonsTranslucent =
                new List<Polygon3D>();

            List<Polygon3D> listPolygonsOpaque =
                new List<Polygon3D>();

            // Only visibility and diffuse alpha choose the list; unlike rectangles, no image alpha
            // is checked.
            if (m_view3D.m_listPolygons != null)
            foreach (Polygon3D poly in m_view3D.m_listPolygons)
            {
                if (poly.m_bVisible)
                {
                    if (poly.m_material.UV.Diffuse.A < 255)
                        listPolygonsTranslucent.Add(poly);
                    else
                        listPolygonsOpaque.Add(poly);
                }
            }

			// Returns before any state change when no polygon is visible.
			if (listPolygonsTranslucent.Count + listPolygonsOpaque.Count < 1)
				return;
            
			// Draw
            List<Light3D> lights = GetRenderingEngineLightListFromView3DBaseLightList(m_view3D);
            m_rd.SetLighting(lights, m_view3D.m_camera.VW);
			m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
			m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);
			m_rd.SetRenderState(RenderState.SpecularEnable, true);
			m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Wrap);
			m_rd.SetSamplerState(0, SamplerState.AddressW, TextureAddress.Wrap);

			m_rd.EnableAntiAlias(true);

			// Polygons are drawn without texture, so texture 0 is cleared once for the whole pass.
			m_rd.SetTexture(0, -1);

			listPolygonsTranslucent.Sort(new Comparison<Polygon3D>(SortPolygonsByDistance));

			// Draw opaque polygons first, then translucent ones
			for (int i = 0; i < 2; i++)
			{
				List<Polygon3D> listPolygons;

				if (i == 0)
					listPolygons = listPolygonsOpaque;
				else
					listPolygons = listPolygonsTranslucent;

                foreach (Polygon3D poly in listPolygons)
				{
					// Polygons with IZ set run GHC first; any whose VS is still null are skipped
					// entirely.
					if (poly.IZ == true)
					{
						poly.GHC();
					}

					if (poly.VS != null)
					{
						poly.SSD(m_view3D);
						m_rd.SetTransform((TransformState)ZI, poly.HZ);

						// The highlight material is built as for rectangles, but the diffuse alpha
						// is left as it is.
						if (poly.IsHighlighted())
						{
							Material mat = poly.m_material.UV;
							Color tmpDiffuse = mat.Emissive;

							if (poly.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								ar++;
								tmpDiffuse = ad;
							}
							else if (poly.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								tmpDiffuse = DefaultColors.SimpleHighlightGradient;
							}

							Material tempMaterial = new Material();
							tempMaterial.Ambient = mat.Ambient;
							tempMaterial.Diffuse = mat.Diffuse;
							tempMaterial.Emissive = ExtensionsClass.CalculateGradient(tempMaterial.Emissive, tmpDiffuse, 50d);
							tempMaterial.Power = mat.Power;
							tempMaterial.Specular = mat.Specular;

							m_rd.SetMaterial(tempMaterial);
						}
						else
						{
							m_rd.SetMaterial(poly.m_material.UV);
						}

						// MZ is drawn with clockwise culling and VS with counterclockwise culling,
						// so the two are culled in opposite modes.
						if (poly.MZ != null)
						{
							m_rd.SetRenderState((RenderState)DH, Cull.Clockwise);
							m_rd.DrawWith3DDrawData(poly.MZ);
						}

						if (poly.VS != null)
						{
							m_rd.SetRenderState((RenderState)DH, Cull.Counterclockwise);
							m_rd.DrawWith3DDrawData(poly.VS);
						}
					}
				}
			}

			// Every drawn polygon has a VS, so culling is left at Counterclockwise; the rest of
			// the shared state is reset here.
			m_rd.SetTransform((TransformState)ZI, m_mtxIdentity);
			m_rd.SetRenderState(RenderState.SpecularEnable, false);
			m_rd.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
			m_rd.SetMaterial(m_view3D.LBB);

			m_rd.DisableLights();
		}

		/// <summary>
		/// Comparison for List.Sort that gives farthest-first order. Each axis of QZ goes through
		/// UHE of ZY, AZ or BZ with the matching view dimension, and the distance to m_camera.VW is
		/// compared. Example: distances 5 and 8 return 1, so the polygon at 8 comes first; equal
		/// distances return 0.
		/// </summary>
		private int SortPolygonsByDistance(Polygon3D poly1, Polygon3D poly2)
		{
			float fDistPoly1 = 0f, fDistPoly2 = 0f;

			float poly1X = poly1.ZY.UHE(poly1.QZ.X, m_view3D.m_dimensions.m_fX);
			float poly1Y = poly1.AZ.UHE(poly1.QZ.Y, m_view3D.m_dimensions.m_fY);
			float poly1Z = poly1.BZ.UHE(poly1.QZ.Z, m_view3D.m_dimensions.m_fZ);

			float poly2X = poly2.ZY.UHE(poly2.QZ.X, m_view3D.m_dimensions.m_fX);
			float poly2Y = poly2.AZ.UHE(poly2.QZ.Y, m_view3D.m_dimensions.m_fY);
			float poly2Z = poly2.BZ.UHE(poly2.QZ.Z, m_view3D.m_dimensions.m_fZ);

			SharpDX.Vector3 vTranslatedPosition1 = new SharpDX.Vector3(poly1X, poly1Y, poly1Z);
			SharpDX.Vector3 vTranslatedPosition2 = new SharpDX.Vector3(poly2X, poly2Y, poly2Z);

			// Calculate distance...
			fDistPoly1 = SharpDX.Vector3.Distance(m_view3D.m_camera.VW, vTranslatedPosition1);
			fDistPoly2 = SharpDX.Vector3.Distance(m_view3D.m_camera.VW, vTranslatedPosition2);

			// Sort so that large values will be at start of list
			if (fDistPoly1 < fDistPoly2)
				return 1;

			if (fDistPoly1 == fDistPoly2)
				return 0;

			return -1;
		}

		/// <summary>
		/// Same farthest-first ordering as SortPolygonsByDistance, using m_center instead of QZ.
		/// </summary>
		private int SortRectanglesByDistance(Rectangle3D rect1, Rectangle3D rect2)
		{
			float rect1X = rect1.ZY.UHE(rect1.m_center.X, m_view3D.m_dimensions.m_fX);
			float rect1Y = rect1.AZ.UHE(rect1.m_center.Y, m_view3D.m_dimensions.m_fY);
			float rect1Z = rect1.BZ.UHE(rect1.m_center.Z, m_view3D.m_dimensions.m_fZ);

			float rect2X = rect2.ZY.UHE(rect2.m_center.X, m_view3D.m_dimensions.m_fX);
			float rect2Y = rect2.AZ.UHE(rect2.m_center.Y, m_view3D.m_dimensions.m_fY);
			float rect2Z = rect2.BZ.UHE(rect2.m_center.Z, m_view3D.m_dimensions.m_fZ);

			SharpDX.Vector3 vTranslatedPosition1 = new SharpDX.Vector3(rect1X, rect1Y, rect1Z);
			SharpDX.Vector3 vTranslatedPosition2 = new SharpDX.Vector3(rect2X, rect2Y, rect2Z);

			// Calculate distance...
			float fDistRect1 = SharpDX.Vector3.Distance(m_view3D.m_camera.VW, vTranslatedPosition1);
			float fDistRect2 = SharpDX.Vector3.Distance(m_view3D.m_camera.VW, vTranslatedPosition2);

			// Sort so that large values will be at start of list
			if (fDistRect1 < fDistRect2)
				return 1;

			if (fDistRect1 == fDistRect2)
				return 0;

			return -1;
		}

		/// <summary>
		/// Writes each enabled directional and point light into numbered effect parameters, then
		/// the two counts, and commits the changes. The counts are also stored in the two count
		/// fields. Lights of any other type are skipped.
		/// </summary>
		private void InitializeView3DBaseRenderingLightingVariables(View3DBase view3dbaseView)
		{
			int iDirectionalLightsEnabled = 0;
			int iPointLightsEnabled = 0;

			// The fields are zeroed first and set only after the commit, so they stay 0 if a call
			// in between throws.
			m_iEnabledDirectionalLightCount = 0;
			m_iEnabledPointLightCount = 0;

			if (view3dbaseView.m_listLights != null)
			{
				foreach(ViewLight3D light3d in view3dbaseView.m_listLights)
				{
					if (light3d.m_bEnabled)
					{
                        if (light3d.m_type == LightType.Directional)
						{
							// Direction is target minus location, or target minus m_camera.VW when
							// m_bLocationFromCamera is set, then normalized.
							SharpDX.Vector3 vLightToFrom = new SharpDX.Vector3((float)light3d.m_location.X, (float)light3d.m_location.Y, (float)light3d.m_location.Z);
							if (light3d.m_bLocationFromCamera)
							{
								vLightToFrom = view3dbaseView.m_camera.VW;
							}
							SharpDX.Vector3 vLightDirection = new SharpDX.Vector3((float)light3d.m_target.X - vLightToFrom.X, (float)light3d.m_target.Y - vLightToFrom.Y, (float)light3d.m_target.Z - vLightToFrom.Z);
							vLightDirection.Normalize();

							// Example: the first enabled directional light writes
							// _CurLight_Directional_Dir_0_, Diff_0_ and Spec_0_, and the counter
							// then becomes 1 for the next one.
							m_rd.CurrentEffectSetValue("_CurLight_Directional_Dir_" + iDirectionalLightsEnabled.ToString() + "_", vLightDirection);
							m_rd.CurrentEffectSetValue("_CurLight_Directional_Diff_" + iDirectionalLightsEnabled.ToString() + "_", ExtensionsClass.ToColor4(ConversionRoutines.C(light3d.DiffuseColor)).ToVector4());
							m_rd.CurrentEffectSetValue("_CurLight_Directional_Spec_" + iDirectionalLightsEnabled.ToString() + "_", ExtensionsClass.ToColor4(ConversionRoutines.C(light3d.SpecularColor)).ToVector4());
							++iDirectionalLightsEnabled;
						}

						if (light3d.m_type == LightType.PointOfLight)
						{
							// Point lights send their location (or m_camera.VW), their colors and
							// the three attenuation factors packed as a Vector3, under their own
							// counter.
							SharpDX.Vector3 vLightLocation = new SharpDX.Vector3(light3d.m_location.m_fX, light3d.m_location.m_fY, light3d.m_location.m_fZ);
							if (light3d.m_bLocationFromCamera)
							{
								vLightLocation = view3dbaseView.m_camera.VW;
							}
							m_rd.CurrentEffectSetValue("_CurLight_PointOfLight_Loc_" + iPointLightsEnabled.ToString() + "_", vLightLocation);

							m_rd.CurrentEffectSetValue("_CurLight_PointOfLight_Diff_" + iPointLightsEnabled.ToString() + "_", ExtensionsClass.ToColor4(ConversionRoutines.C(light3d.DiffuseColor)).ToVector4());
							m_rd.CurrentEffectSetValue("_CurLight_PointOfLight_Spec_" + iPointLightsEnabled.ToString() + "_", ExtensionsClass.ToColor4(ConversionRoutines.C(light3d.SpecularColor)).ToVector4());
							m_rd.CurrentEffectSetValue("_CurLight_PointOfLight_Atten_" + iPointLightsEnabled.ToString() + "_", new SharpDX.Vector3((float)light3d.m_dAttn0, (float)light3d.m_dAttn1, (float)light3d.m_dAttn2));
							++iPointLightsEnabled;
						}
					}
				}
			}

			// The counts are written even when zero; a null light list sends 0 and 0.
			m_rd.CurrentEffectSetValue("iEnabledDirectionalLightCount", iDirectionalLightsEnabled);
			m_rd.CurrentEffectSetValue("iEnabledPointLightCount", iPointLightsEnabled);

			m_rd.CurrentEffectCommitChanges();

			m_iEnabledDirectionalLightCount = iDirectionalLightsEnabled;
			m_iEnabledPointLightCount = iPointLightsEnabled;
		}

		internal void EnableCurrentPointLightCount(bool enable)
		{
            // Does nothing without a renderer or a loaded effect; otherwise writes the negation of
            // enable to iEnableMaterial.
            if( m_rd==null || !m_rd.CurrentEffectLoaded() )
                return;
            m_rd.CurrentEffectSetValue("iEnableMaterial", !enable);
		}

        #endregion Methods
	}

	#endregion
}
