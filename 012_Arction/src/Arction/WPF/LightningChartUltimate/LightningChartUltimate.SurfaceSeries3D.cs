/*
 * Draws one 3D surface series with Direct3D 9 through SharpDX and hands back the text items it
 * needs drawn afterwards. RenderSurfaceSeries3D prepares the series when it is flagged for it,
 * applies mouse-over highlighting to a local material value, and loads the material colors and
 * view dimensions into the renderer's custom effect. It then draws in a fixed order: mesh base,
 * fill, at most one kind of wireframe, scatter points, then the title. Each effect draw sets its
 * parameters, commits them, and wraps the primitive draw in Begin/BeginPass and EndPass/End. The
 * title's text goes back to the caller through the out list, but its box is rendered here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using A;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        ////////////////////////////////////// XYZ rendering code //////////////////////////////////////
        //
        private void RenderSurfaceSeries3D(
            Series3D.SurfaceSeries3DBase series, 
            out List<HH> listRenderTextsLabelsToCallback
            )
        {
            // The list is created before the visibility check, so an invisible series still
            // returns an empty list rather than null.
            listRenderTextsLabelsToCallback = new List<HH>();
            Series3D.SurfaceSeries3DBase iSeriesSurface = series as Series3D.SurfaceSeries3DBase;
            // A hidden series draws nothing here, but control still reaches the final effect reset
            // at the end of the method.
            if (iSeriesSurface.m_bVisible)
            {
                // Preparation runs only when the series asks for it. The owner setup before
                // PrepareRender happens only when the intensity mesh or the plain mesh is missing.
                if (iSeriesSurface.m_bMustPrepareRender)
                {
                    if (iSeriesSurface.m_intensityMesh == null || iSeriesSurface.m_mesh == null)
                    {
                        // Sub-node owners are set to this chart's 3D view before PrepareRender,
                        // which is the first call that needs the meshes.
                        iSeriesSurface.SetSubNodeOwners(this.m_view3D);
                    }
                    iSeriesSurface.PrepareRender();
                    // Emptying the title rectangle makes the title block below measure the text
                    // again with MeasureText on this frame, so a prepared series never reuses an
                    // old title size.
                    iSeriesSurface.m_title.m_rectRender = System.Drawing.RectangleF.Empty;
                }

                // Only this local value receives the highlighted emissive color. It feeds the
                // effect parameters below and, for bitmap fills, Device.Material.
                SharpDX.Direct3D9.Material mtrlColors = iSeriesSurface.m_material.m_mtrl;
                System.Drawing.Color clrEmissive;
                // The series counts as hovered when the view's current mouse-over sub-node is this
                // series or when its own sub-node hover flag is set.
                if (iSeriesSurface == m_view3D.m_mouseOverSubNode.Item || iSeriesSurface.m_bIsMouseOverSubNode)
                {
                    // Blink is tested first, so it wins over the sub-node flag. Each blinking
                    // frame increments QZ and takes BZ as the target emissive color.
                    if (iSeriesSurface.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        iSeriesSurface.m_bHighlighted = true;
                        this.QZ++;
                        clrEmissive = this.BZ;
                    }
                    else if (iSeriesSurface.m_mouseHighlight == MouseOverHighlight.Simple || 
                            iSeriesSurface.m_bIsMouseOverSubNode)
                    {
                        iSeriesSurface.m_bHighlighted = true;
                        clrEmissive = DefaultColors.DarkenBy50Percent;
                    }
                    else
                    {
                        // Any other highlight mode clears the flag and uses the material's own
                        // emissive color as the blend target.
                        iSeriesSurface.m_bHighlighted = false;
                        clrEmissive = mtrlColors.Emissive.ToColor();
                    }

                    // The current emissive color and the chosen target are combined by
                    // ChartTools.CalcGradient with 50 as its gradient argument. The result
                    // replaces the emissive color of the local material.
                    mtrlColors.Emissive = new SharpDX.Color4(ChartTools.CalcGradient(mtrlColors.Emissive.ToColor(),
                        clrEmissive,
                        50));
                }
                else
                {
                    // The highlighted flag is cleared on every frame without hover, so it reflects
                    // only the current frame.
                    iSeriesSurface.m_bHighlighted = false;
                }

                // Update custom effect
                if (this.m_rd.m_customEffectDirect3D9 != null)
                {
                    // Diffuse, emissive and specular colors go to the effect as Color3 values,
                    // which drop alpha. The specular power follows them.
                    this.m_rd.m_customEffectDirect3D9.SetValue<SharpDX.Color3>(DK.B(4568), mtrlColors.Diffuse.ToColor3());
                    this.m_rd.m_customEffectDirect3D9.SetValue<SharpDX.Color3>(DK.B(4593), mtrlColors.Emissive.ToColor3());
                    this.m_rd.m_customEffectDirect3D9.SetValue<SharpDX.Color3>(DK.B(4620), mtrlColors.Specular.ToColor3());
                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(4647), mtrlColors.Power);
                    // Each axis gets minus half of the view dimension. With m_fX = 200, for
                    // example, the X value sent is -100.
                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(24941), -this.m_view3D.m_dimensions.m_fX / 2);
                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(18950), -this.m_view3D.m_dimensions.m_fY / 2);
                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(24950), -this.m_view3D.m_dimensions.m_fZ / 2);
                    // The effect receives this boolean as an integer, 1 or 0.
                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(24959), JY ? 1 : 0);
                    // This effect parameter is set to 0 before any fill is drawn. The bitmap fill
                    // changes it to 1 and thick line drawing changes it to 2.
                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25710), (int)0);
                    this.m_rd.m_customEffectDirect3D9.CommitChanges();
                }

                // Surface Mesh Base render
                this.RenderSurfaceMeshBase(iSeriesSurface);

                // Surface fill states
                bool bContourLines = iSeriesSurface.HasContourLines();
                // HasContourLines is read before this update, so the fill branches act on the flag
                // as it stood before UpdateContourLines ran.
                iSeriesSurface.UpdateContourLines();
                bool bTwoTypedIntervals = iSeriesSurface.HasTwoTypedIntervals();

                // Converts the fast contour zone range from iso-Z axis units into world height
                // along the view's Y dimension. With m_fY = 100, a range of 2 and an axis of 0 to
                // 50, dZ is 100 * 2 / 50 = 4, and each fill sends dZ / 2 = 2 to the effect.
                double dZ = m_view3D.m_dimensions.m_fY * iSeriesSurface.m_dFastContourZoneRange / 
                    (iSeriesSurface.m_axisIsoZ.m_dMaximum - iSeriesSurface.m_axisIsoZ.m_dMinimum);

                // The fill block is skipped only when there are no contour lines and the style is
                // None. The None branch below therefore runs only when contour lines are present.
                if (bContourLines || iSeriesSurface.m_fillStyle != SurfaceFillStyle.None)
                {
                    // STYLE: ------------ Bitmap. ------------
                    if (iSeriesSurface.m_fillStyle == SurfaceFillStyle.Bitmap)
                    {
                        // Bitmap fill draws only when a fill object, its image and the custom
                        // effect all exist. It has no fallback, so otherwise no fill is drawn for
                        // this style.
                        Views.View3D.BitmapFill3D fillBitmap = iSeriesSurface.m_bitmapFill;
                        // Check validity
                        if (fillBitmap != null)
                        {
                            if (fillBitmap.m_image != null && 
                                this.m_rd.m_customEffectDirect3D9 != null)
                            {
                                // Every fill style selects the same technique handle. The fills
                                // differ in the integer selector written to the DK.B(21400)
                                // parameter and in the extra values they set.
                                this.m_rd.m_customEffectDirect3D9.Technique = (SharpDX.Direct3D9.EffectHandle)DK.B(24856);
                                this.SetPaletteToEffect(iSeriesSurface.m_palette);

                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13408), new SharpDX.Color4(iSeriesSurface.m_colorContourLine));
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25737), (float)dZ / 2);

                                // The bitmap selector is 16 without contour lines, 17 with contour
                                // lines of a single interval type, and 18 with two-typed
                                // intervals.
                                if (!bContourLines)
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 16);
                                }
                                else if (bContourLines && !bTwoTypedIntervals)
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 17);
                                }
                                else
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 18);
                                }

                                // This parameter stays at 1 only for the bitmap draw. The method's
                                // final block writes 0 back.
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25710), (int)1);
                                // Color saturation is stored as a percentage, so a value of 80
                                // reaches the effect as 0.8. Every fill style that uses the effect
                                // applies this same division.
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13203), (float)(iSeriesSurface.m_dColorSaturation / 100));
                                this.m_rd.m_customEffectDirect3D9.CommitChanges();

                                // Re-create texture
                                if (fillBitmap.m_texture == null || 
                                    this.m_rd.IsTextureInvalid(fillBitmap.m_texture.Texture))
                                {
                                    fillBitmap.m_texture = this.m_rd.CreateTexture(
                                        fillBitmap.m_image,
                                        fillBitmap.m_btImageAlpha,
                                        false);
                                }

                                this.m_rd.m_customEffectDirect3D9.SetTexture(
                                    DK.B(25788), 
                                    fillBitmap.m_texture.Texture);
                                // The highlighted local material goes to the device so the fixed
                                // pipeline state matches the colors already loaded into the
                                // effect.
                                this.m_rd.Device.Material = mtrlColors;
                                // Sampler stage 0 mirrors the texture on all three coordinates, so
                                // coordinates outside 0 to 1 repeat the image reflected.
                                this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU, SharpDX.Direct3D9.TextureAddress.Mirror);
                                this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV, SharpDX.Direct3D9.TextureAddress.Mirror);
                                this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressW, SharpDX.Direct3D9.TextureAddress.Mirror);

                                // Linear filtering smooths the bitmap when antialiasing is on.
                                // Otherwise TextureFilter.None is used for both minification and
                                // magnification.
                                if (fillBitmap.m_bAntialias)
                                {
                                    this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, SharpDX.Direct3D9.TextureFilter.Linear);
                                    this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, SharpDX.Direct3D9.TextureFilter.Linear);
                                }
                                else
                                {
                                    this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, SharpDX.Direct3D9.TextureFilter.None);
                                    this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, SharpDX.Direct3D9.TextureFilter.None);
                                }
                                
                                this.m_rd.m_customEffectDirect3D9.Begin();
                                this.m_rd.m_customEffectDirect3D9.BeginPass(0);
                                // Custom vertices take priority over the series' own primitive.
                                // They are drawn from the stored vertex offset for the stored
                                // primitive count.
                                if (iSeriesSurface.m_useCustomRenderVertices != null)
                                {
                                    this.m_rd.DrawCustomVertices(iSeriesSurface.m_useCustomRenderVertices,
                                        iSeriesSurface.m_customRenderVerticesVertexOffset,
                                        iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                                }
                                else
                                {
                                    this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                                }
                                m_rd.m_customEffectDirect3D9.EndPass();
                                m_rd.m_customEffectDirect3D9.End();

                                // Clearing stage 0 and setting the view's null-emission material
                                // keep the bitmap and the highlighted material from carrying over
                                // into later draws.
                                this.m_rd.Device.SetTexture(0, null);
                                this.m_rd.Device.Material = m_view3D.m_materialNULLEmission;
                            }
                        }
                    }

                    // STYLE: ------------ Toned. ------------
                    else if (iSeriesSurface.m_fillStyle == SurfaceFillStyle.Toned)
                    {
                        // Toned fill sets a tone color in addition to the contour color, the zone
                        // half-width, the palette and the saturation.
                        if (this.m_rd.m_customEffectDirect3D9 != null)
                        {
                            this.m_rd.m_customEffectDirect3D9.Technique = (SharpDX.Direct3D9.EffectHandle)DK.B(24856);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21262), new SharpDX.Color4(iSeriesSurface.m_toneColor));

                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13408), new SharpDX.Color4(iSeriesSurface.m_colorContourLine));
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25737), (float)dZ / 2);

                            this.SetPaletteToEffect(iSeriesSurface.m_palette);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13203), (float)(iSeriesSurface.m_dColorSaturation / 100));
                            // Select technique needed
                            if (bContourLines && iSeriesSurface.m_palette.m_vecPalItems.Count > 0)
                            {
                                if (!bTwoTypedIntervals)
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 8);
                                }
                                else
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 9);
                                }
                            }
                            else
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 7);
                            }

                            this.m_rd.m_customEffectDirect3D9.CommitChanges();
                            this.m_rd.m_customEffectDirect3D9.Begin();
                            this.m_rd.m_customEffectDirect3D9.BeginPass(0);
                            if (iSeriesSurface.m_useCustomRenderVertices != null)
                            {
                                this.m_rd.DrawCustomVertices(iSeriesSurface.m_useCustomRenderVertices,
                                    iSeriesSurface.m_customRenderVerticesVertexOffset,
                                    iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                            }
                            m_rd.m_customEffectDirect3D9.EndPass();
                            m_rd.m_customEffectDirect3D9.End();
                        }
                        else
                        {
                            // Without the custom effect, the fill geometry is still drawn with the
                            // device's current state, so no tone or palette coloring is applied.
                            if (iSeriesSurface.m_useCustomRenderVertices != null)
                            {
                                this.m_rd.DrawCustomVertices(iSeriesSurface.m_useCustomRenderVertices,
                                    iSeriesSurface.m_customRenderVerticesVertexOffset,
                                    iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                            }
                        }
                    }
                    // STYLE: ------------ FromSurfacePoints. ------------
                    else if (iSeriesSurface.m_fillStyle == SurfaceFillStyle.FromSurfacePoints)
                    {
                        // FromSurfacePoints uses the same parameter set as Toned but sets no tone
                        // color. Its selector does not depend on the palette size.
                        if (this.m_rd.m_customEffectDirect3D9 != null)
                        {
                            this.m_rd.m_customEffectDirect3D9.Technique = (SharpDX.Direct3D9.EffectHandle)DK.B(24856);
                            this.SetPaletteToEffect(iSeriesSurface.m_palette);

                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13408), new SharpDX.Color4(iSeriesSurface.m_colorContourLine));
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25737), (float)dZ / 2);

                            // Select technique needed
                            if (bContourLines)
                            {
                                // The selector is 4 without contour lines, 5 with contour lines of
                                // a single interval type, and 6 with two-typed intervals.
                                if (!bTwoTypedIntervals)
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 5);
                                }
                                else
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 6);
                                }
                            }
                            else
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 4);
                            }

                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13203), (float)(iSeriesSurface.m_dColorSaturation / 100));
                            this.m_rd.m_customEffectDirect3D9.CommitChanges();
                            this.m_rd.m_customEffectDirect3D9.Begin();
                            this.m_rd.m_customEffectDirect3D9.BeginPass(0);
                            if (iSeriesSurface.m_useCustomRenderVertices != null)
                            {
                                this.m_rd.DrawCustomVertices(iSeriesSurface.m_useCustomRenderVertices,
                                    iSeriesSurface.m_customRenderVerticesVertexOffset,
                                    iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                            }
                            m_rd.m_customEffectDirect3D9.EndPass();
                            m_rd.m_customEffectDirect3D9.End();
                        }
                        else
                        {
                            // Fallback without the effect: same geometry choice as the effect
                            // path, drawn with device state only.
                            if (iSeriesSurface.m_useCustomRenderVertices != null)
                            {
                                this.m_rd.DrawCustomVertices(iSeriesSurface.m_useCustomRenderVertices,
                                    iSeriesSurface.m_customRenderVerticesVertexOffset,
                                    iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                            }
                        }
                    }
                    // STYLE: ------------ Paletted. ------------
                    else if (iSeriesSurface.m_fillStyle == SurfaceFillStyle.Paletted)
                    {
                        // The Paletted style picks its selector from the palette contents as well
                        // as from the contour flags.
                        if (this.m_rd.m_customEffectDirect3D9 != null)
                        {
                            this.m_rd.m_customEffectDirect3D9.Technique = (SharpDX.Direct3D9.EffectHandle)DK.B(24856);
                            SetPaletteToEffect(iSeriesSurface.m_palette);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13408), new SharpDX.Color4(iSeriesSurface.m_colorContourLine));
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25737), (float)dZ / 2);

                            // Select technique needed
                            if (iSeriesSurface.m_palette.m_vecPalItems.Count <= 0)
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 1);
                            }
                            else if (iSeriesSurface.m_palette.m_type == PaletteType.OverrideDefaultColors)
                            {
                                if (!bContourLines)
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 10);
                                }
                                else if (bContourLines && !bTwoTypedIntervals)
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 11);
                                }
                                else
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 12);
                                }
                            }
                            else
                            {
                                if (!bContourLines)
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 13);
                                }
                                else if (bContourLines && !bTwoTypedIntervals)
                                {
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 14);
                                }
                                else
                                {
                                    // Only this case passes a field, YV, instead of a literal as
                                    // the selector.
                                    this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), YV);
                                }
                            }

                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13203), (float)(iSeriesSurface.m_dColorSaturation / 100));
                            this.m_rd.m_customEffectDirect3D9.CommitChanges();
                            this.m_rd.m_customEffectDirect3D9.Begin();
                            this.m_rd.m_customEffectDirect3D9.BeginPass(0);

                            if (iSeriesSurface.m_useCustomRenderVertices != null)
                            {
                                this.m_rd.DrawCustomVertices(
                                    iSeriesSurface.m_useCustomRenderVertices,
                                    iSeriesSurface.m_customRenderVerticesVertexOffset, 
                                    iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                            }
                            m_rd.m_customEffectDirect3D9.EndPass();
                            m_rd.m_customEffectDirect3D9.End();
                        }
                        else
                        {
                            // Fallback without the effect draws the same geometry uncolored by the
                            // palette.
                            if (iSeriesSurface.m_useCustomRenderVertices != null)
                            {
                                this.m_rd.DrawCustomVertices(
                                    iSeriesSurface.m_useCustomRenderVertices,
                                    iSeriesSurface.m_customRenderVerticesVertexOffset, 
                                    iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                            }
                        }

                    }
                    // STYLE: ------------ Default. ------------
                    else if (iSeriesSurface.m_fillStyle == SurfaceFillStyle.None)
                    {
                        // The None style still uses the effect here, because this branch is
                        // reached only when contour lines must be drawn over the surface.
                        if (this.m_rd.m_customEffectDirect3D9 != null)
                        {
                            this.m_rd.m_customEffectDirect3D9.Technique = (SharpDX.Direct3D9.EffectHandle)DK.B(24856);
                            SetPaletteToEffect(iSeriesSurface.m_palette);

                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13408), new SharpDX.Color4(iSeriesSurface.m_colorContourLine));
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25737), (float)dZ / 2);

                            // Select technique needed
                            if (!bContourLines)
                            {
                                // The selector is 1 without contour lines, 2 with contour lines of
                                // a single interval type, and 3 with two-typed intervals.
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 1);
                            }
                            else if (bContourLines && !bTwoTypedIntervals)
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 2);
                            }
                            else
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 3);
                            }

                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13203), (float)(iSeriesSurface.m_dColorSaturation / 100));
                            this.m_rd.m_customEffectDirect3D9.CommitChanges();
                            this.m_rd.m_customEffectDirect3D9.Begin();
                            this.m_rd.m_customEffectDirect3D9.BeginPass(0);
                            if (iSeriesSurface.m_useCustomRenderVertices != null)
                            {
                                this.m_rd.DrawCustomVertices(iSeriesSurface.m_useCustomRenderVertices,
                                    iSeriesSurface.m_customRenderVerticesVertexOffset,
                                    iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                            }
                            m_rd.m_customEffectDirect3D9.EndPass();
                            m_rd.m_customEffectDirect3D9.End();
                        }
                        else
                        {
                            // Fallback without the effect draws the geometry with device state
                            // only, so no contour lines appear.
                            if (iSeriesSurface.m_useCustomRenderVertices != null)
                            {
                                this.m_rd.DrawCustomVertices(iSeriesSurface.m_useCustomRenderVertices,
                                    iSeriesSurface.m_customRenderVerticesVertexOffset,
                                    iSeriesSurface.m_customRenderVerticesPrimitiveCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_line);
                            }
                        }

                    }
                }

                // Surface wireframe render
                if (IsSurfaceWireframeVisible(iSeriesSurface))
                {
                    // Render thick wireframes
                    if (iSeriesSurface.m_lineStyleWireframe.m_fWidth > 1 &&
                        iSeriesSurface.CanRenderThickWireframe())
                    {
                        // Thick lines need width above 1, series support and the custom effect. If
                        // the effect is missing, this branch draws no wireframe at all.
                        if (this.m_rd.m_customEffectDirect3D9 != null)
                        {
                            this.m_rd.m_customEffectDirect3D9.Technique = (SharpDX.Direct3D9.EffectHandle)DK.B(24856);
                            // Selector 19 with the flag value 2 marks a thick solid wireframe.
                            // Line width and color are passed to the effect.
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 19);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25710), (int)2);

                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25813), iSeriesSurface.m_lineStyleWireframe.m_fWidth);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25838), new SharpDX.Color4(iSeriesSurface.m_lineStyleWireframe.m_color));

                            // View and projection come from the camera on each draw, because the
                            // effect draws with the device transforms set here.
                            this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.View, this.m_view3D.m_camera.m_matrixView);
                            this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.Projection, this.m_view3D.m_camera.m_matrixProj);

                            this.m_rd.m_customEffectDirect3D9.CommitChanges();

                            // With depth testing off, the wireframe stays visible through the
                            // surface. The device is set back to UseZBuffer after End, so later
                            // draws test depth again.
                            if (iSeriesSurface.m_bDrawWireframeThrough)
                            {
                                this.m_rd.Device.SetRenderState(
                                    SharpDX.Direct3D9.RenderState.ZEnable,
                                    SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                            }
                            this.m_rd.m_customEffectDirect3D9.Begin();
                            this.m_rd.m_customEffectDirect3D9.BeginPass(0);

                            // Line geometry uses the second custom vertex set when it exists.
                            // Otherwise it uses the lines-only primitive, not the fill primitive.
                            if (iSeriesSurface.m_useCustomRenderVertices2 != null)
                            {
                                this.m_rd.DrawCustomLineVertices(
                                    iSeriesSurface.m_useCustomRenderVertices2,
                                    iSeriesSurface.m_customRenderVertices2PlotCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_lineLinesOnly);
                            }

                            m_rd.m_customEffectDirect3D9.EndPass();
                            m_rd.m_customEffectDirect3D9.End();

                            if (iSeriesSurface.m_bDrawWireframeThrough)
                            {
                                this.m_rd.Device.SetRenderState(
                                    SharpDX.Direct3D9.RenderState.ZEnable,
                                    SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                            }
                        }
                    }
                    // render wireframes normally
                    else
                    {
                        // Lights are set from the view using the inverse camera view matrix unless
                        // lighting is suppressed. DisableLights runs afterwards in both cases.
                        if (!iSeriesSurface.m_bSuppressLighting)
                        {
                            this.m_rd.SetLights(m_view3D.m_listLights, m_view3D.m_camera.m_matrixViewInv);
                        }

                        this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.m_matrixView);
                        this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.m_matrixProj);

                        // The thin path turns depth testing off and on around the draw in the same
                        // way as the thick path.
                        if (iSeriesSurface.m_bDrawWireframeThrough)
                        {
                            this.m_rd.Device.SetRenderState(
                                SharpDX.Direct3D9.RenderState.ZEnable,
                                SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                        }

                        if (iSeriesSurface.m_useCustomRenderVertices2 != null)
                        {
                            this.m_rd.DrawCustomLineVertices(iSeriesSurface.m_useCustomRenderVertices2,
                                iSeriesSurface.m_customRenderVertices2PlotCount);
                        }
                        else
                        {
                            this.m_rd.RenderPrimitive(iSeriesSurface.m_lineLinesOnly);
                        }

                        if (iSeriesSurface.m_bDrawWireframeThrough)
                        {
                            this.m_rd.Device.SetRenderState(
                                SharpDX.Direct3D9.RenderState.ZEnable,
                                SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                        }

                        // Remove the lighting
                        this.m_rd.DisableLights();
                    }
                }
                // Grid wireframe render
                else if (IsGridWireframeVisible(iSeriesSurface))
                {
                    // Render thick grids
                    if (iSeriesSurface.m_lineStyleWireframe.m_fWidth > 1 &&
                        iSeriesSurface.CanRenderThickWireframe())
                    {
                        // The thick grid path matches the thick wireframe path but uses selector
                        // 20 and sends only the line width, with no line color.
                        if (this.m_rd.m_customEffectDirect3D9 != null)
                        {
                            this.m_rd.m_customEffectDirect3D9.Technique = (SharpDX.Direct3D9.EffectHandle)DK.B(24856);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 20);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25710), (int)2);

                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25813), iSeriesSurface.m_lineStyleWireframe.m_fWidth);

                            this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.m_matrixView);
                            this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.m_matrixProj);

                            this.m_rd.m_customEffectDirect3D9.CommitChanges();

                            if (iSeriesSurface.m_bDrawWireframeThrough)
                            {
                                this.m_rd.Device.SetRenderState(
                                    SharpDX.Direct3D9.RenderState.ZEnable,
                                    SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                            }
                            this.m_rd.m_customEffectDirect3D9.Begin();
                            this.m_rd.m_customEffectDirect3D9.BeginPass(0);

                            if (iSeriesSurface.m_useCustomRenderVertices2 != null)
                            {
                                this.m_rd.DrawCustomLineVertices(
                                    iSeriesSurface.m_useCustomRenderVertices2,
                                    iSeriesSurface.m_customRenderVertices2PlotCount);
                            }
                            else
                            {
                                this.m_rd.RenderPrimitive(iSeriesSurface.m_lineLinesOnly);
                            }

                            m_rd.m_customEffectDirect3D9.EndPass();
                            m_rd.m_customEffectDirect3D9.End();

                            if (iSeriesSurface.m_bDrawWireframeThrough)
                            {
                                this.m_rd.Device.SetRenderState(
                                    SharpDX.Direct3D9.RenderState.ZEnable,
                                    SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                            }
                        }
                    }
                    // render grids normally
                    else
                    {
                        // Thin grid lines are drawn with the fixed pipeline, with lighting set up
                        // and removed as for the thin surface wireframe.
                        if (!iSeriesSurface.m_bSuppressLighting)
                        {
                            this.m_rd.SetLights(m_view3D.m_listLights, m_view3D.m_camera.m_matrixViewInv);
                        }

                        this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.m_matrixView);
                        this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.m_matrixProj);

                        if (iSeriesSurface.m_bDrawWireframeThrough)
                        {
                            this.m_rd.Device.SetRenderState(
                                SharpDX.Direct3D9.RenderState.ZEnable,
                                SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                        }

                        if (iSeriesSurface.m_useCustomRenderVertices2 != null)
                        {
                            this.m_rd.DrawCustomLineVertices(iSeriesSurface.m_useCustomRenderVertices2,
                                iSeriesSurface.m_customRenderVertices2PlotCount);
                        }
                        else
                        {
                            this.m_rd.RenderPrimitive(iSeriesSurface.m_lineLinesOnly);
                        }

                        if (iSeriesSurface.m_bDrawWireframeThrough)
                        {
                            this.m_rd.Device.SetRenderState(
                                SharpDX.Direct3D9.RenderState.ZEnable,
                                SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                        }

                        // Remove the lighting
                        this.m_rd.DisableLights();
                    }

                }
                // Paletted wireframe render
                else if (IsPalettedWireframeVisible(iSeriesSurface))
                {
                    // Paletted wireframes use the effect whenever it exists. Only the selector and
                    // flag values differ between the thick and thin cases.
                    if (this.m_rd.m_customEffectDirect3D9 != null)
                    {
                        this.m_rd.m_customEffectDirect3D9.Technique = (SharpDX.Direct3D9.EffectHandle)DK.B(24856);

                        // Render thick paletted wireframes
                        if (iSeriesSurface.m_lineStyleWireframe.m_fWidth > 1 &&
                            iSeriesSurface.CanRenderThickWireframe())
                        {
                            // Thick paletted lines use 21 for OverrideDefaultColors palettes and
                            // 22 otherwise, with the flag value 2, the width and the line color.
                            if (iSeriesSurface.m_palette.m_type == PaletteType.OverrideDefaultColors)
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 21);
                            }
                            else
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 22);
                            }
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25710), (int)2);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25813), iSeriesSurface.m_lineStyleWireframe.m_fWidth);
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25838), new SharpDX.Color4(iSeriesSurface.m_lineStyleWireframe.m_color));
                        }
                        else
                        {
                            // Thin paletted lines reuse the paletted-fill selectors for the
                            // no-contour case: 10 for OverrideDefaultColors and 13 otherwise, with
                            // saturation applied and the flag value 0.
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(13203), (float)(iSeriesSurface.m_dColorSaturation / 100));
                            this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25710), (int)0);
                            if (iSeriesSurface.m_palette.m_type == PaletteType.OverrideDefaultColors)
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 10);
                            }
                            else
                            {
                                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(21400), 13);
                            }
                        }

                        // The wireframe palette is loaded after the selector is chosen and before
                        // CommitChanges, so it is part of the committed state.
                        SetWireframePaletteToEffect(iSeriesSurface);

                        this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.m_matrixView);
                        this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.m_matrixProj);

                        this.m_rd.m_customEffectDirect3D9.CommitChanges();

                        if (iSeriesSurface.m_bDrawWireframeThrough)
                        {
                            this.m_rd.Device.SetRenderState(
                                SharpDX.Direct3D9.RenderState.ZEnable,
                                SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                        }
                        this.m_rd.m_customEffectDirect3D9.Begin();
                        this.m_rd.m_customEffectDirect3D9.BeginPass(0);

                        if (iSeriesSurface.m_useCustomRenderVertices2 != null)
                        {
                            this.m_rd.DrawCustomLineVertices(iSeriesSurface.m_useCustomRenderVertices2,
                                iSeriesSurface.m_customRenderVertices2PlotCount);
                        }
                        else
                        {
                            this.m_rd.RenderPrimitive(iSeriesSurface.m_lineLinesOnly);
                        }

                        m_rd.m_customEffectDirect3D9.EndPass();
                        m_rd.m_customEffectDirect3D9.End();

                        if (iSeriesSurface.m_bDrawWireframeThrough)
                        {
                            this.m_rd.Device.SetRenderState(
                                SharpDX.Direct3D9.RenderState.ZEnable,
                                SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                        }
                    }
                    else
                    {
                        // Without the effect, the paletted wireframe geometry is still drawn, but
                        // with the device's current state and no palette colors.
                        if (iSeriesSurface.m_useCustomRenderVertices2 != null)
                        {
                            this.m_rd.DrawCustomLineVertices(iSeriesSurface.m_useCustomRenderVertices2,
                                iSeriesSurface.m_customRenderVertices2PlotCount);
                        }
                        else
                        {
                            this.m_rd.RenderPrimitive(iSeriesSurface.m_lineLinesOnly);
                        }
                    }
                }

                // render scatterpoints within Surface Scatter series
                if (iSeriesSurface.m_pointsScatter != null)
                {
                    // Transforms are set again because the wireframe stage may have been skipped,
                    // and each point primitive needs the camera matrices.
                    this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.View, this.m_view3D.m_camera.m_matrixView);
                    this.m_rd.Device.SetTransform(SharpDX.Direct3D9.TransformState.Projection, this.m_view3D.m_camera.m_matrixProj);
                    // Every entry in m_pointsScatter is drawn with RenderPrimitive in list order,
                    // after the fill and the wireframe.
                    foreach (DJ p in iSeriesSurface.m_pointsScatter)
                    {
                        this.m_rd.RenderPrimitive(p);
                    }
                }

                // Surface title render
                if (iSeriesSurface.m_title.m_bVisible)
                {
                    // The title's world offset is projected to screen space and then truncated to
                    // whole pixels. A projection of (200.7, 100.2), for example, becomes (200,
                    // 100).
                    SharpDX.Vector2 vertexTitleScreenPos =
                        this.m_view3D.ProjectToScreen(new SharpDX.Vector3(
                            (float)iSeriesSurface.m_title.m_worldOffset.X,
                            (float)iSeriesSurface.m_title.m_worldOffset.Y,
                            (float)iSeriesSurface.m_title.m_worldOffset.Z));
                    System.Drawing.Point screen1Point =
                        new System.Drawing.Point((int)vertexTitleScreenPos.X, (int)vertexTitleScreenPos.Y);
                    // Measuring runs only while the stored rectangle is empty, which is after
                    // PrepareRender cleared it or before the first measure. Otherwise the cached
                    // size is used.
                    if (iSeriesSurface.m_title.m_rectRender.IsEmpty)
                    {
                        // If hasnt been yet done, create font object and determine size with that
                        if (iSeriesSurface.m_title.m_font.m_fontWinforms == null)
                        {
                            iSeriesSurface.m_title.m_font.CreateWinFormsFont();
                        }

                        iSeriesSurface.m_title.m_rectRender = m_rd.MeasureText(iSeriesSurface.m_title.m_strTitleText, iSeriesSurface.m_title.m_font.m_fontWinforms);
                    }    
                    // The font is checked again because the measuring block is skipped whenever a
                    // size is cached. The item built below needs the WinForms font in every case.
                    if (iSeriesSurface.m_title.m_font.m_fontWinforms == null)
                    {
                        iSeriesSurface.m_title.m_font.CreateWinFormsFont();
                    }

                    // The title becomes an HH item built with center alignment on both axes, the
                    // title's angle and its color. The render rectangle is passed by reference.
                    HH i = new HH(
                            iSeriesSurface.m_title,
                            iSeriesSurface.m_title,
                            iSeriesSurface.m_title.m_strTitleText,
                            new PointFloat(screen1Point.X, screen1Point.Y),
                            iSeriesSurface.m_title.m_font.m_fontWinforms,
                            iSeriesSurface.m_title.m_color,
                            Alignment.Center,
                            Alignment.Center,
                            iSeriesSurface.m_title.m_dAngle,
                            ref iSeriesSurface.m_title.m_rectRender);

                    // Shadow items from the title's shadow setting are added before the title item
                    // itself, so they come first in the returned list.
                    listRenderTextsLabelsToCallback.AddRange(iSeriesSurface.m_title.m_shadow.CreateShadow(i));
                    listRenderTextsLabelsToCallback.Add(i);

                    // The box is centered on the projected point. A point of (200, 100) with an 80
                    // by 20 text size gives a rectangle at (160, 90) of size 80 by 20.
                    RectangleF rectScreen = new RectangleF(screen1Point.X - iSeriesSurface.m_title.m_rectRender.Width / 2, screen1Point.Y - iSeriesSurface.m_title.m_rectRender.Height / 2, iSeriesSurface.m_title.m_rectRender.Width, iSeriesSurface.m_title.m_rectRender.Height);
                    PointFloat ptRenderCoordinateOffset = new PointFloat(0.5f, 0.5f);
                    // The box's fill and border are rendered at once with the title's angle, while
                    // the text itself waits in the returned list.
                    RenderBox(rectScreen, ptRenderCoordinateOffset, iSeriesSurface.m_title.m_fill, false, RectangleF.Empty, iSeriesSurface.m_title.m_dAngle, iSeriesSurface.m_title.m_border.m_style, iSeriesSurface.m_title.m_border.m_fWidth, iSeriesSurface.m_title.m_border.m_color1, iSeriesSurface.m_title.m_border.m_color2, false);
                }
            }
            // This runs for visible and hidden series alike and writes 0 back to the parameter
            // that the bitmap fill and thick lines may have changed, so later effect users start
            // from 0.
            if (this.m_rd != null && this.m_rd.m_customEffectDirect3D9 != null)
            {
                this.m_rd.m_customEffectDirect3D9.SetValue(DK.B(25710), (int)0);
                this.m_rd.m_customEffectDirect3D9.CommitChanges();
            }
        }
    }
}
