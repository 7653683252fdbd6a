/*
 * Renders one 3D surface series per frame and returns the text items for its title, which the
 * caller draws later. Geometry is rebuilt first if needed; then material, highlight colour and
 * shared effect values are set. Next come one fill pass chosen by the fill style and at most one
 * wireframe pass chosen by the first of ACD, BCD, CCD or DCD that returns true. Waterfall modifier
 * meshes are drawn next, and the title is queued last. Most passes repeat one effect sequence: set
 * values, commit, begin, begin pass 0, draw, end pass, end. The shared integer effect value is
 * reset to 0 on exit.
 */
using System.Collections.Generic;
using System.Drawing;

using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using RectangleF = System.Drawing.RectangleF;
using Color4 = SharpDX.Color4;
using Vector2 = SharpDX.Vector2;
using Vector4 = SharpDX.Vector4;
using Matrix = SharpDX.Matrix;
using Point3D = SharpDX.Vector3;
using Light3D = Arction.RenderingDefinitions.Light3D;

using A;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart
	{
		#region Methods

		#region Private
		/// <summary>
		/// Rendering state for rendering one series3D.
		/// </summary>
		private void RenderSurfaceSeries3D(SurfaceSeries3DBase theSeries, out List<BatchTextDrawItem> textsToRender)
		{
			// The out list is assigned before any other work, so callers always receive a list; it
			// stays empty when the series is hidden or its title is not visible.
			textsToRender = new List<BatchTextDrawItem>();

			// Checked once and reused by every branch and by the final reset, so each effect call
			// in this method depends on the effect being loaded at entry.
			bool	bEffectIsLoaded	= m_rd.CurrentEffectLoaded();

			// A hidden series skips all drawing and title work; only the final effect reset below
			// still runs.
			if(theSeries.m_bVisible)
			{
				//	If point data	collections	are empty...
        if (theSeries.CF == null || theSeries.DF == null || theSeries.EF == null)
          theSeries.VG = true;
        //	Construct drawing elements.
        if	(theSeries.VG || (theSeries.NJB == null && theSeries.m_fillStyle != SurfaceFillStyle.None))
				{
					// If	there is	no coordinate	transformations...
					if	(theSeries.F == null || theSeries.H == null)
						theSeries.TDC(m_view3D);

					// Rebuilding geometry runs when VG is set or when a fill is wanted but NJB has
					// not been built; TDC runs first only when F or H is missing.
					theSeries.DGC();
					//	Mark	title	layers dirty
					theSeries.m_title.XDB = RectangleF.Empty;
				}

				//	Update	lighting
				List<Light3D>	lights = JAD(m_view3D);

				// The highlight blend below changes this material's Emissive; the three colours
				// and Power are then passed to the effect as separate values.
				RenderingEngineBase.Material mat = theSeries.m_material.ZVB;
				// Stays empty when the series is not highlighted, and no emissive blend happens
				// then.
				Color	hlColor	= Color.Empty;

				// Both highlight styles set HB; only the series that is not highlighted clears it.
				if	(theSeries.IsHighlighted())
				{
					// Blink mode also increments IS on every render in which the series is
					// highlighted.
					if	(theSeries.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						theSeries.HB = true;
						// Incremented once per call for a blinking highlighted series.
						IS++;
						//	Blinking color.
						hlColor	= UR;
					}
					else
					{
						// Any highlight style other than Blink uses DefaultColors.K.
						theSeries.HB = true;
						hlColor	= DefaultColors.K;
					}

          // The current emissive colour is blended toward the highlight colour with the argument
          // 50.0.
          mat.Emissive = ExtensionsClass.CalculateGradient(mat.Emissive, hlColor, 50.0);
				}
				else
					theSeries.HB = false;

        // The view's YXB material is bound before the effect values are set; only the bitmap fill
        // later binds the series material itself.
        m_rd.SetMaterial(m_view3D.YXB);
        if (bEffectIsLoaded)
        {
          // Shared effect values set here hold for every pass below unless a branch overwrites
          // them.
          m_rd.CurrentEffectSetValue<Vector4>(DM.C(25971), ((Color4)ExtensionsClass.ToRawColor4(mat.Diffuse)).ToVector4());
          m_rd.CurrentEffectSetValue<Vector4>(DM.C(25996), ((Color4)ExtensionsClass.ToRawColor4(mat.Emissive)).ToVector4());
          m_rd.CurrentEffectSetValue<Vector4>(DM.C(26023), ((Color4)ExtensionsClass.ToRawColor4(mat.Specular)).ToVector4());
          m_rd.CurrentEffectSetValue<float>(DM.C(26935), mat.Power);
          // Each axis gets minus half its dimension; a width m_fX of 200 gives -100.
          m_rd.CurrentEffectSetValue<float>(DM.C(25923), (-m_view3D.m_dimensions.m_fX / 2.0f));
          m_rd.CurrentEffectSetValue<float>(DM.C(25932), (-m_view3D.m_dimensions.m_fY / 2.0f));
          m_rd.CurrentEffectSetValue<float>(DM.C(25941), (-m_view3D.m_dimensions.m_fZ / 2.0f));
          // The boolean MY is passed as an integer, 1 or 0.
          m_rd.CurrentEffectSetValue<int>(DM.C(25950), (MY ? 1 : 0));
          // This integer value is cleared to 0 here; later branches set it to 1, 2, 3, 4 or 5, and
          // the method sets it back to 0 on exit.
          m_rd.CurrentEffectSetValue<int>(DM.C(26962), 0);
          m_rd.CurrentEffectCommitChanges();
        }

				//	Easier values for rendering checks.
				bool bGridEnabled = theSeries.YFC();
				// These three flags are read once and then steer the fill codes, the wireframe
				// passes and the waterfall block.
				bool bGridEnabledPerPoint = theSeries.ZFC();
				// Waterfall mode switches the grid-enabled fill codes to their third variant and
				// changes how the modifier meshes are coloured.
				bool bWaterfallMode = theSeries.BGC();

				//	How	many colors are used in	single	fast	contour zone...
				double dColorsInFastContourArea = (m_view3D.m_dimensions.m_fY * theSeries.m_dFastContourZoneRange) / (theSeries.DF.m_dMaximum - theSeries.DF.m_dMinimum);
				//	Transformations.
				XBD(theSeries);

				// When lighting is suppressed, a null light list is passed, but the camera value
				// is still supplied.
				if (!theSeries.m_bSuppressLighting)
					m_rd.SetLighting(lights, m_view3D.m_camera.EVB);
				else
					m_rd.SetLighting(null, m_view3D.m_camera.EVB);

				// Set again after the fill passes, so specular is on for the wireframe passes
				// whatever the fill branch left behind.
				m_rd.SetRenderState(RenderState.SpecularEnable, true);

				// A fill pass runs when a fill style is set or when the grid is on; with no fill
				// and the grid on, the None branch runs.
				if	(bGridEnabled || theSeries.m_fillStyle	!= SurfaceFillStyle.None)
				{
					// The bitmap branch draws only when a bitmap with an image exists and the
					// effect is loaded; otherwise no fill is drawn for this style.
					if(theSeries.m_fillStyle == SurfaceFillStyle.Bitmap)
					{			
						if(theSeries.m_bitmapFill != null && theSeries.m_bitmapFill.m_image != null)
						{
              if (bEffectIsLoaded)
              {
                // Every fill branch uses the same technique and differs only in the integer codes,
                // the extra values and the bound texture.
                m_rd.CurrentEffectSetTechnique(DM.C(25815));
                MBD(theSeries.m_palette);

                // Contour line colour and half of the computed colour count are set in every fill
                // branch that uses the effect.
                m_rd.CurrentEffectSetValue<Vector4>(DM.C(26989), ExtensionsClass.ColorToVector(theSeries.m_colorContourLine).ToVector4());
                // Example: m_fY 100, zone range 10, DF.m_dMaximum 50 and DF.m_dMinimum 0 give 100
                // * 10 / 50 = 20 colours, so 10 is passed here.
                m_rd.CurrentEffectSetValue<float>(DM.C(27022), (float)(dColorsInFastContourArea / 2.0));

                // One of three codes is chosen for the same effect value: 16 with no grid, 17 with
                // the grid outside waterfall mode, and 18 with the grid in waterfall mode.
                if (!bGridEnabled)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 16);
                else if (bGridEnabled && !bWaterfallMode)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 17);
                else
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 18);

                // The bitmap fill is the only path that sets this integer value to 1.
                m_rd.CurrentEffectSetValue<int>(DM.C(26962), 1);
                // Saturation is a percentage scaled to 0..1, so 75 becomes 0.75.
                m_rd.CurrentEffectSetValue<float>(DM.C(27073), (float)(theSeries.m_dColorSaturation / 100.0));

                // The texture handle is cached on the bitmap fill object in OM and reused across
                // frames.
                BitmapFill3D bitmapFill = theSeries.m_bitmapFill;
                // A new texture is made from the image and its alpha when no handle exists yet
                // (negative) or the renderer reports the handle disposed.
                if (bitmapFill.OM < 0 || m_rd.IsTextureDisposed(bitmapFill.OM))
                  bitmapFill.OM = m_rd.CreateTexture(bitmapFill.m_image, bitmapFill.m_btImageAlpha, false);

                // The texture is bound before CurrentEffectCommitChanges, so the commit includes
                // it.
                m_rd.CurrentEffectSetTexture(DM.C(27104), bitmapFill.OM);

                m_rd.CurrentEffectCommitChanges();
                m_rd.SetMaterial(mat);
                // Mirror addressing is set on all three axes of sampler 0.
                m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Mirror);
                m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Mirror);
                m_rd.SetSamplerState(0, SamplerState.AddressW, TextureAddress.Mirror);

                // Antialias selects linear filtering for minification and magnification; without
                // it, both filters are set to None.
                if (bitmapFill.m_bAntialias)
                {
                  m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                  m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                }
                else
                {
                  m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
                  m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
                }

                // Begin and pass 0 come only after every value and sampler state is in place.
                m_rd.CurrentEffectBegin();
                m_rd.CurrentEffectBeginPass(0);

                // Render.
                if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                  m_rd.DrawWith3DDrawData(theSeries.NJB);

                // End pass and end effect must be called in this order to close the begin calls
                // above.
                m_rd.CurrentEffectEndPass();
                m_rd.CurrentEffectEnd();

                // The texture is unbound from the effect and from stage 0 with -1, so later passes
                // do not sample the bitmap.
                m_rd.CurrentEffectSetTexture(DM.C(27104), -1);
                m_rd.SetTexture(0, -1);
                m_rd.SetMaterial(m_view3D.YXB);
              }
						}
					}
					else if(theSeries.m_fillStyle == SurfaceFillStyle.Toned)
					{
            // Unlike the bitmap branch, this style still draws NJB when no effect is loaded, and
            // the same holds for the later fill styles.
            if (bEffectIsLoaded)
            {
              m_rd.CurrentEffectSetTechnique(DM.C(25815));

              //	Set Color for Toned.
              m_rd.CurrentEffectSetValue<Vector4>(DM.C(27129), ExtensionsClass.ColorToVector(theSeries.m_toneColor).ToVector4());
              // The tone colour is set before these shared values; the code is chosen after MBD
              // has run.
              m_rd.CurrentEffectSetValue<Vector4>(DM.C(26989), ExtensionsClass.ColorToVector(theSeries.m_colorContourLine).ToVector4());
              m_rd.CurrentEffectSetValue<float>(DM.C(27022), (float)(dColorsInFastContourArea / 2.0));

              MBD(theSeries.m_palette);

              m_rd.CurrentEffectSetValue<float>(DM.C(27073), (float)(theSeries.m_dColorSaturation / 100.0));
              // The grid codes 8 (normal) and 9 (waterfall) are used only when the palette has at
              // least one step; with an empty palette, code 7 is used even if the grid is on.
              if (bGridEnabled && theSeries.m_palette.HTB.Count > 0)
              {
                if (!bWaterfallMode)
                {
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 8);
                }
                else
                {
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 9);
                }
              }
              else
              {
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 7);
              }

              m_rd.CurrentEffectCommitChanges();
              m_rd.CurrentEffectBegin();
              m_rd.CurrentEffectBeginPass(0);
              // Drawn with the same indexed-buffer call and fallback as the bitmap pass.
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);
              m_rd.CurrentEffectEndPass();
              m_rd.CurrentEffectEnd();
            }
            else
            {
              // Without the effect, the mesh is drawn with whatever material and lighting are
              // bound.
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);
            }
					}		
					else if(theSeries.m_fillStyle == SurfaceFillStyle.FromSurfacePoints)
					{
            if (bEffectIsLoaded)
            {
              m_rd.CurrentEffectSetTechnique(DM.C(25815));
              MBD(theSeries.m_palette);
              m_rd.CurrentEffectSetValue<Vector4>(DM.C(26989), ExtensionsClass.ColorToVector(theSeries.m_colorContourLine).ToVector4());
              m_rd.CurrentEffectSetValue<float>(DM.C(27022), (float)(dColorsInFastContourArea / 2.0));

              // Codes 5 (normal) and 6 (waterfall) with the grid on, and 4 without the grid.
              if (bGridEnabled)
              {
                if (!bWaterfallMode)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 5);
                else
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 6);
              }
              else
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 4);

              m_rd.CurrentEffectSetValue<float>(DM.C(27073), (float)(theSeries.m_dColorSaturation / 100.0));

              m_rd.CurrentEffectCommitChanges();
              m_rd.CurrentEffectBegin();
              m_rd.CurrentEffectBeginPass(0);

              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);

              m_rd.CurrentEffectEndPass();
              m_rd.CurrentEffectEnd();
            }
            else
            {
              // Without the effect, NJB is still drawn through the same fallback.
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);
            }
					}		
					else if(theSeries.m_fillStyle == SurfaceFillStyle.PalettedByY)
					{
            if (bEffectIsLoaded)
            {
              m_rd.CurrentEffectSetTechnique(DM.C(25815));
              MBD(theSeries.m_palette);

              m_rd.CurrentEffectSetValue<Vector4>(DM.C(26989), ExtensionsClass.ColorToVector(theSeries.m_colorContourLine).ToVector4());
              m_rd.CurrentEffectSetValue<float>(DM.C(27022), (float)(dColorsInFastContourArea / 2.0));
            
              // An empty palette takes code 1 before the palette type is checked; contour palettes
              // then use 10 to 12 and other types 13 to 15, each by grid and waterfall state.
              if (theSeries.m_palette.HTB.Count <= 0)
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 1);
              else if (theSeries.m_palette.m_type == PaletteType.Contour)
              {
                if (!bGridEnabled)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 10);
                else if (bGridEnabled && !bWaterfallMode)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 11);
                else
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 12);
              }
              else
              {
                if (!bGridEnabled)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 13);
                else if (bGridEnabled && !bWaterfallMode)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 14);
                else
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 15);
              }

              m_rd.CurrentEffectSetValue<float>(DM.C(27073), (float)(theSeries.m_dColorSaturation / 100.0));

              // Saturation is set above before this commit, like in the other fill branches.
              m_rd.CurrentEffectCommitChanges();
              m_rd.CurrentEffectBegin();
              m_rd.CurrentEffectBeginPass(0);
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);

              m_rd.CurrentEffectEndPass();
              m_rd.CurrentEffectEnd();
            }
            else
            {
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);
            }
					}
					else if (theSeries.m_fillStyle == SurfaceFillStyle.PalettedByValue)
					{
            if (bEffectIsLoaded)
            {
              m_rd.CurrentEffectSetTechnique(DM.C(25815));
              MBD(theSeries.m_palette);

              m_rd.CurrentEffectSetValue<Vector4>(DM.C(26989), ExtensionsClass.ColorToVector(theSeries.m_colorContourLine).ToVector4());
              m_rd.CurrentEffectSetValue<float>(DM.C(27022), (float)(dColorsInFastContourArea / 2.0));

              // Set to 3 here; this is the only difference in effect values from the PalettedByY
              // branch.
              m_rd.CurrentEffectSetValue<int>(DM.C(26962), 3);

              // Same code table as PalettedByY: code 1 for an empty palette, 10 to 12 for contour
              // palettes, and 13 to 15 for other types.
              if (theSeries.m_palette.HTB.Count <= 0)
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 1);
              else if (theSeries.m_palette.m_type == PaletteType.Contour)
              {
                if (!bGridEnabled)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 10);
                else if (bGridEnabled && !bWaterfallMode)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 11);
                else
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 12);
              }
              else
              {
                if (!bGridEnabled)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 13);
                else if (bGridEnabled && !bWaterfallMode)
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 14);
                else
                  m_rd.CurrentEffectSetValue<int>(DM.C(25900), 15);
              }
              
              m_rd.CurrentEffectSetValue<float>(DM.C(27073), (float)(theSeries.m_dColorSaturation / 100.0));

              m_rd.CurrentEffectCommitChanges();
              m_rd.CurrentEffectBegin();
              m_rd.CurrentEffectBeginPass(0);
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);

              m_rd.CurrentEffectEndPass();
              m_rd.CurrentEffectEnd();
            }
            else
            {
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);
            }
					}		
					else if (theSeries.m_fillStyle == SurfaceFillStyle.None)
					{
            if (bEffectIsLoaded)
            {
              m_rd.CurrentEffectSetTechnique(DM.C(25815));
              MBD(theSeries.m_palette);
              m_rd.CurrentEffectSetValue<Vector4>(DM.C(26989), ExtensionsClass.ColorToVector(theSeries.m_colorContourLine).ToVector4());
              m_rd.CurrentEffectSetValue<float>(DM.C(27022), (float)(dColorsInFastContourArea / 2.0));

              // Codes 1, 2 or 3 depending on grid and waterfall state.
              if (!bGridEnabled)
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 1);
              else if (bGridEnabled && !bWaterfallMode)
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 2);
              else
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 3);

              m_rd.CurrentEffectSetValue<float>(DM.C(27073), (float)(theSeries.m_dColorSaturation / 100.0));

              m_rd.CurrentEffectCommitChanges();
              m_rd.CurrentEffectBegin();
              m_rd.CurrentEffectBeginPass(0);
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);

              m_rd.CurrentEffectEndPass();
              m_rd.CurrentEffectEnd();
            }
            else
            {
              if (!m_rd.DrawWithVertexAndIndexBufferData3D(theSeries.NJB))
                m_rd.DrawWith3DDrawData(theSeries.NJB);
            }
					}
				}

				// Specular is set again so the wireframe passes do not inherit a state a fill pass
				// may have changed.
				m_rd.SetRenderState(RenderState.SpecularEnable, true);

				//	Wireframe rendering.
				if (ACD(theSeries))
				{
          // The effect pass runs only when the line width is above 1.0 and XFC returns true; a
          // width of exactly 1.0 takes the plain draw below.
          if ((theSeries.m_lineStyleWireframe.m_fWidth > 1.0f) && theSeries.XFC())
          {
            if (bEffectIsLoaded)
            {
              m_rd.CurrentEffectSetTechnique(DM.C(25815));
              // Code 19 with integer value 2 is the setting for ACD's wide lines; BCD uses 20 with
              // the same 2.
              m_rd.CurrentEffectSetValue<int>(DM.C(25900), 19);
              m_rd.CurrentEffectSetValue<int>(DM.C(26962), 2);
              // Set line width.
              m_rd.CurrentEffectSetValue<float>(DM.C(27158), theSeries.m_lineStyleWireframe.m_fWidth);
              // Color	of	the lines.
              m_rd.CurrentEffectSetValue<Vector4>(DM.C(27183), ExtensionsClass.ColorToVector(theSeries.m_lineStyleWireframe.m_color).ToVector4());

              // View and projection come from the camera's CVB and FVB and are set before commit
              // and draw.
              m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CVB);
              m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.FVB);

              m_rd.CurrentEffectCommitChanges();
              
              // When BKB is set, depth testing is switched off only around this draw and turned
              // back on right after.
              if (theSeries.BKB)
                m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.False);

              m_rd.CurrentEffectBegin();
              m_rd.CurrentEffectBeginPass(0);

              // With ZJB present, OJB is drawn from the vertex buffer together with AKB; otherwise
              // OJB goes through DrawWith3DDrawData.
              if (theSeries.ZJB != null)
                m_rd.DrawWithVertexBufferData3D(theSeries.OJB, theSeries.AKB);
              else
                m_rd.DrawWith3DDrawData(theSeries.OJB);

              m_rd.CurrentEffectEndPass();
              m_rd.CurrentEffectEnd();

              if (theSeries.BKB)
                m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.True);
            }
          }
          else
          {
            // The plain wireframe path draws through the renderer without setting effect values.
            m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CVB);
            m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.FVB);

            if (theSeries.BKB)
              m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.False);

            if (theSeries.ZJB != null)
              m_rd.DrawWithVertexBufferData3D(theSeries.OJB, theSeries.AKB);
            else
              m_rd.DrawWith3DDrawData(theSeries.OJB);

            if (theSeries.BKB)
              m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.True);
          }
				}
				else if (BCD(theSeries))
				{
					// BCD's wide-line pass sets the width but no line colour, unlike the ACD and
					// CCD passes.
					if (theSeries.m_lineStyleWireframe.m_fWidth > 1.0f && theSeries.XFC())
					{	
            if (bEffectIsLoaded)
            {
              m_rd.CurrentEffectSetTechnique(DM.C(25815));
              m_rd.CurrentEffectSetValue<int>(DM.C(25900), 20);
              m_rd.CurrentEffectSetValue<int>(DM.C(26962), 2);
              // Set line width.
              m_rd.CurrentEffectSetValue<float>(DM.C(27158), theSeries.m_lineStyleWireframe.m_fWidth);

              m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CVB);
              m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.FVB);

              m_rd.CurrentEffectCommitChanges();
              
              if (theSeries.BKB)
                m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.False);

              m_rd.CurrentEffectBegin();
              m_rd.CurrentEffectBeginPass(0);

              if (theSeries.ZJB != null)
                m_rd.DrawWithVertexBufferData3D(theSeries.OJB, theSeries.AKB);
              else
                m_rd.DrawWith3DDrawData(theSeries.OJB);

              m_rd.CurrentEffectEndPass();
              m_rd.CurrentEffectEnd();

              if (theSeries.BKB)
                m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.True);
            }
            
					}
					else
					{
						// Lights are bound again before the plain draw unless lighting is
						// suppressed.
						if (!theSeries.m_bSuppressLighting)
							m_rd.SetLighting(lights, m_view3D.m_camera.EVB);

						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CVB);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.FVB);

						if (theSeries.BKB)
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.False);

						if (theSeries.ZJB != null)
							m_rd.DrawWithVertexBufferData3D(theSeries.OJB, theSeries.AKB);
						else
							m_rd.DrawWith3DDrawData(theSeries.OJB);

						if (theSeries.BKB)
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.True);
					}
				}
				else if (CCD(theSeries))
				{
          // Without the effect, OJB is drawn directly, without the transform and depth-state
          // changes made on the effect path.
          if (bEffectIsLoaded)
          {
            if (theSeries.m_lineStyleWireframe.m_fWidth > 1.0f && theSeries.XFC())
            {
              m_rd.CurrentEffectSetTechnique(DM.C(25815));

              // Contour palettes pick code 21 and other types 22; integer value 2 is set with
              // them.
              if (theSeries.m_palette.m_type == PaletteType.Contour)
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 21);
              else
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 22);

              m_rd.CurrentEffectSetValue<int>(DM.C(26962), 2);
              // Set line width.
              m_rd.CurrentEffectSetValue<float>(DM.C(27158), theSeries.m_lineStyleWireframe.m_fWidth);
              // Color	of	the lines.
              m_rd.CurrentEffectSetValue<Vector4>(DM.C(27183), ExtensionsClass.ColorToVector(theSeries.m_lineStyleWireframe.m_color).ToVector4());
            }
            else
            {
              // The narrow-line path switches to a second technique and sets saturation, integer
              // value 0, and code 10 (contour palette) or 13 (other types).
              m_rd.CurrentEffectSetTechnique(DM.C(27210));
              m_rd.CurrentEffectSetValue<float>(DM.C(27073), (float)(theSeries.m_dColorSaturation / 100.0));
              m_rd.CurrentEffectSetValue<int>(DM.C(26962), 0);

              if (theSeries.m_palette.m_type == PaletteType.Contour)
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 10);
              else
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 13);
            }

            // NBD runs after the codes are chosen and before the commit, so any effect values it
            // sets go out with that commit.
            NBD(theSeries);

            m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CVB);
            m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.FVB);

            m_rd.CurrentEffectCommitChanges();
            
            if (theSeries.BKB)
              m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.False);

            m_rd.CurrentEffectBegin();
            m_rd.CurrentEffectBeginPass(0);
            if (theSeries.ZJB != null)
              m_rd.DrawWithVertexBufferData3D(theSeries.OJB, theSeries.AKB);
            else
              m_rd.DrawWith3DDrawData(theSeries.OJB);
            m_rd.CurrentEffectEndPass();
            m_rd.CurrentEffectEnd();

            if (theSeries.BKB)
              m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.True);
          }
          else
          {
            if (theSeries.ZJB != null)
              m_rd.DrawWithVertexBufferData3D(theSeries.OJB, theSeries.AKB);
            else
              m_rd.DrawWith3DDrawData(theSeries.OJB);
          }
				}
				else if (DCD(theSeries))
				{
          if (bEffectIsLoaded)
          {
            // DCD keeps the first technique on both paths and differs from CCD in the integer
            // values 4 and 5.
            m_rd.CurrentEffectSetTechnique(DM.C(25815));

            if (theSeries.m_lineStyleWireframe.m_fWidth > 1.0f && theSeries.XFC())
            {
              if (theSeries.m_palette.m_type == PaletteType.Contour)
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 21);
              else
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 22);

              // Set to 4 for DCD's wide lines, where CCD uses 2.
              m_rd.CurrentEffectSetValue<int>(DM.C(26962), 4);
              // Set line width.
              m_rd.CurrentEffectSetValue<float>(DM.C(27158), theSeries.m_lineStyleWireframe.m_fWidth);
              // Color of the lines.
              m_rd.CurrentEffectSetValue<Vector4>(DM.C(27183), ExtensionsClass.ColorToVector(theSeries.m_lineStyleWireframe.m_color).ToVector4());
            }
            else
            {
              m_rd.CurrentEffectSetValue<float>(DM.C(27073), (float)(theSeries.m_dColorSaturation / 100.0));
              // Set to 5 for DCD's narrow lines, where CCD uses 0 and a different technique.
              m_rd.CurrentEffectSetValue<int>(DM.C(26962), 5);

              if (theSeries.m_palette.m_type == PaletteType.Contour)
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 10);
              else
                m_rd.CurrentEffectSetValue<int>(DM.C(25900), 13);
            }

            NBD(theSeries);

            m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CVB);
            m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.FVB);

            m_rd.CurrentEffectCommitChanges();
            
            if (theSeries.BKB)
              m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.False);

            m_rd.CurrentEffectBegin();
            m_rd.CurrentEffectBeginPass(0);
            if (theSeries.ZJB != null)
              m_rd.DrawWithVertexBufferData3D(theSeries.OJB, theSeries.AKB);
            else
              m_rd.DrawWith3DDrawData(theSeries.OJB);
            m_rd.CurrentEffectEndPass();
            m_rd.CurrentEffectEnd();

            if (theSeries.BKB)
              m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.True);
          }
          else
          {
            if (theSeries.ZJB != null)
              m_rd.DrawWithVertexBufferData3D(theSeries.OJB, theSeries.AKB);
            else
              m_rd.DrawWith3DDrawData(theSeries.OJB);
          }
				}

        // GCD gets true here; in the waterfall block it gets false before the modifier draws.
        GCD(true);

        //	For waterfall mode.
        if (theSeries.PJB != null)
        {
          // Modifier geometry in PJB is drawn only when one of the grid or waterfall flags is set.
          if (bGridEnabled || bWaterfallMode || bGridEnabledPerPoint)
          {
            m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CVB);
            m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.FVB);

            // The camera view and projection are bound before GCD(false) and the modifier draws.
            GCD(false);

            for (int i=0; i<theSeries.PJB.Length; i++)
            {
              // Each DrawData in PJB is drawn once, before the per-portion mesh copies.
              DrawData drawModifier = theSeries.PJB[i];
              m_rd.DrawWith3DDrawData(drawModifier);					
            }

            //	Fetch color	mesh.
            object	modifierMesh = theSeries.QJB;

            // Outside the case where waterfall mode and the per-point grid are both on, the mesh
            // takes the contour line colour once for all portions.
            if (!bWaterfallMode || !bGridEnabledPerPoint)
              m_rd.ChangeVerticeColors3D(modifierMesh, theSeries.m_colorContourLine);

            // The index i selects both the portion transforms in RJB and, in per-point waterfall
            // mode, the palette step, so the two lists line up by position.
            for (int i=0; i<theSeries.PJB.Length; i++)
            {
              if (theSeries.RJB != null)
              {
                Matrix[] transformsOfListOfPortions = theSeries.RJB[i];

                if (transformsOfListOfPortions != null	&& transformsOfListOfPortions.Length	> 0)
                {
                  // In waterfall mode with the per-point grid, the mesh is recoloured before each
                  // list's portions with the colour of palette step i.
                  if (bWaterfallMode)
                  {
                    if (bGridEnabledPerPoint)
                    {
                      PaletteStep step = theSeries.m_palette.m_listSteps[i];
                      m_rd.ChangeVerticeColors3D(modifierMesh, step.m_color);
                    }
                  }

                  //	Portion rendering	loop
                  for (int p=0; p<transformsOfListOfPortions.Length; p++)
                  {
                    // The same mesh is drawn once for each matrix, with that matrix as the world
                    // transform.
                    m_rd.SetTransform(TransformState.World, transformsOfListOfPortions[p]);
                    m_rd.DrawMesh(modifierMesh);
                  }

                  // The world transform goes back to identity after each list so later draws are
                  // not moved by the last portion matrix.
                  m_rd.SetTransform(TransformState.World, Matrix.Identity);
                }
              }
            }
          }
        }

				//	Disable	lighting.			Otherwise text rendering will be in grayscale colors.
				if	(ACD(theSeries) || BCD(theSeries))
				{
          // Lights are left on after the wide-line effect passes; only the plain ACD and BCD draws
          // turn them off.
          if (!(theSeries.m_lineStyleWireframe.m_fWidth > 1.0f && theSeries.XFC()))
            m_rd.DisableLights();
				}

        //	Title.
        if (theSeries.m_title.m_bVisible)
        {
          // The title's world offset is projected to screen coordinates and cut to whole pixels.
          Vector2 src = m_view3D.LCE(new Point3D((float)theSeries.m_title.m_worldOffset.X, (float)theSeries.m_title.m_worldOffset.Y, (float)theSeries.m_title.m_worldOffset.Z), false);
          Point pt = new Point((int) src.X, (int) src.Y);

          //	Check	if title has been drawn before with specified title text.
          if (theSeries.m_title.XDB.IsEmpty)
          {
            // The font object is created on demand before measuring, and checked again below
            // because the cached size may skip this block.
            if (theSeries.m_title.m_font.m_fontWinforms == null)
              theSeries.m_title.m_font.PNE();

            theSeries.m_title.XDB = (RectangleF)TV(theSeries.m_title.m_strTitleText, theSeries.m_title.m_font.m_fontWinforms);
          }

          if (theSeries.m_title.m_font.m_fontWinforms == null)
            theSeries.m_title.m_font.PNE();

          // The item takes XDB by reference, together with the centred alignment and the title
          // angle.
          BatchTextDrawItem item = new BatchTextDrawItem(theSeries.m_title, theSeries.m_title, theSeries.m_title.m_strTitleText,
            new PointFloat(pt.X, pt.Y), theSeries.m_title.m_font.m_fontWinforms, theSeries.m_title.m_color,
            Alignment.Center, Alignment.Center, (theSeries.m_title.m_dAngle), ref theSeries.m_title.XDB);

          //	Shadow.
          textsToRender.AddRange(theSeries.m_title.m_shadow.FXD(item));
          //	Add	title	to	list.
          textsToRender.Add(item);

          //	Draw title	background.
          RectangleF rTitleBackground = new RectangleF(pt.X - theSeries.m_title.XDB.Width / 2, pt.Y - theSeries.m_title.XDB.Height / 2, theSeries.m_title.XDB.Width, theSeries.m_title.XDB.Height);
          // The background rectangle is centred on the projected point: at pt (200, 100) with a
          // size of 80 by 20, it spans x 160..240 and y 90..110, and is drawn with pivot (0.5,
          // 0.5) and the title angle.
          BFD(rTitleBackground, new PointFloat(0.5f, 0.5f), theSeries.m_title.m_fill, false, RectangleF.Empty, (theSeries.m_title.m_dAngle), theSeries.m_title.m_border.m_style,
            theSeries.m_title.m_border.m_fWidth, theSeries.m_title.m_border.m_color1, theSeries.m_title.m_border.m_color2, false);
        }
			}

			// Runs for hidden series too, so the shared integer effect value is back to 0 after
			// every call when the effect was loaded.
			if(m_rd != null)
			{
        if (bEffectIsLoaded)
        {
          m_rd.CurrentEffectSetValue<int>(DM.C(26962), 0);
          m_rd.CurrentEffectCommitChanges();
        }
			}
		}
    #endregion
    #endregion
  }
}
