/*
 * Renders one 3D surface series into the chart's 3D view and returns the 2D texts of its title
 * through an out list. When XF is set it first refreshes the series, then derives a highlighted
 * material from the mouse-over state and writes material and bounding-box values into m_rd.GC. It
 * picks a u_iColoring value from the fill style, the paletted and resampled flags and the palette,
 * and draws the fill geometry. It then draws the wireframe through whichever of AEC, BEC or CEC
 * accepts the series first, followed by the items in CBB and the title with its box. On every GC
 * path the values are committed before Begin and BeginPass(0), and EndPass and End close each
 * draw.
 */
namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// LightningChart Ultimate control.
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        #region Private methods

        /// <summary>
        /// Renders a 3D surface series and collects the texts of its title.
        /// </summary>
        /// <param name="surfaceSeries"></param>
        /// <param name="listTexts2d"></param>
        private void RenderSurfaceSeries3D(Series3D.SurfaceSeries3DBase surfaceSeries, out System.Collections.Generic.List<A.GH> listTexts2d)
        {
            // The list is created before the visibility test, so an invisible series yields an
            // empty list rather than null.
            listTexts2d = new System.Collections.Generic.List<A.GH>();

            if (surfaceSeries.m_bVisible)
            {
                // When XF is set, sub-node owners are attached to m_view3D if A or B is still
                // null, CRB is run, and the cached title rectangle is cleared.
                if (surfaceSeries.XF)
                {
                    if (surfaceSeries.A == null || surfaceSeries.B == null)
                    {
                        surfaceSeries.SetSubNodeOwners(m_view3D);
                    }

                    surfaceSeries.CRB();
                    // Clearing XT to Empty forces the m_rd.HI measurement in the title block
                    // below, so a changed title text or font gets a new box size.
                    surfaceSeries.m_title.XT = System.Drawing.RectangleF.Empty;
                }
                // The local material's Emissive may be changed below for highlighting. The
                // material values and m_rd.SD.Material are taken from this variable, not from
                // surfaceSeries.m_material.
                SharpDX.Direct3D9.Material material = surfaceSeries.m_material.HKB;
                System.Drawing.Color highlightColor;
                // Highlighting applies when the series is the item in m_view3D.YKB or when ZZ is
                // set. Blink takes precedence over ZZ, and ZZ alone falls to the simple highlight.
                // Only a series matched through YKB, with neither Blink nor Simple highlighting,
                // gets WZ false and keeps its emissive color.
                if (
                    (object)(surfaceSeries) == (m_view3D.YKB.Item) ||
                    surfaceSeries.ZZ)
                {
                    if (surfaceSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        surfaceSeries.WZ = true;
                        // OM grows by one each time a series is drawn in Blink mode, and ZL
                        // supplies the highlight color for that case.
                        OM++;
                        highlightColor = ZL;
                    }
                    else if (
                        surfaceSeries.m_mouseHighlight == MouseOverHighlight.Simple ||
                        surfaceSeries.ZZ)
                    {
                        surfaceSeries.WZ = true;
                        // Simple highlighting, and any series with ZZ set, uses
                        // DefaultColors.SimpleHighlightGradient as the second color.
                        highlightColor = DefaultColors.SimpleHighlightGradient;
                    }
                    else
                    {
                        surfaceSeries.WZ = false;
                        // Here highlightColor equals the current emissive, so the gradient below
                        // is taken between two identical colors.
                        highlightColor = material.Emissive.ToColor();
                    }

                    // Emissive is replaced with ChartTools.CalcGradient of the current emissive
                    // and highlightColor, with 50 as the third argument.
                    material.Emissive = new SharpDX.Color4(ChartTools.CalcGradient(material.Emissive.ToColor(), highlightColor, 50));
                }
                else
                {
                    // WZ is reset for a series that is neither the YKB item nor flagged by ZZ, so
                    // it stops being marked once the mouse has left.
                    surfaceSeries.WZ = false;
                }

                // All named values need m_rd.GC. When it is null, none are set, and most fill
                // branches below draw their geometry without them; the bitmap fill draws nothing
                // in that case.
                if ((object)(m_rd.GC) != null)
                {
                    // Diffuse, emissive and specular are passed as Color3 values, dropping alpha,
                    // and Power becomes u_fMaterialSpecularPower.
                    m_rd.GC.SetValue("u_vMaterialDiffuse", material.Diffuse.ToColor3());
                    m_rd.GC.SetValue("u_vMaterialEmissive", material.Emissive.ToColor3());
                    m_rd.GC.SetValue("u_vMaterialSpecular", material.Specular.ToColor3());
                    m_rd.GC.SetValue("u_fMaterialSpecularPower", material.Power);
                    // Each bounding-box minimum is half the view dimension, negated; a dimension
                    // of 100 in X gives -50.
                    m_rd.GC.SetValue("u_fBoundingBoxMinX", -m_view3D.m_dimensions.m_fX / 2f);
                    m_rd.GC.SetValue("u_fBoundingBoxMinY", -m_view3D.m_dimensions.m_fY / 2f);
                    m_rd.GC.SetValue("u_fBoundingBoxMinZ", -m_view3D.m_dimensions.m_fZ / 2f);
                    // u_iLighting is 1 when HP is set and 0 otherwise. u_iShading starts at 0, is
                    // set to 1 by the bitmap fill and to 2 by wide wireframes, and is reset to 0
                    // at the end of the method.
                    m_rd.GC.SetValue("u_iLighting", HP ? 1 : 0);
                    m_rd.GC.SetValue("u_iShading", 0);
                    // CommitChanges follows the SetValue calls so these values are in effect
                    // before the fill draws; each branch below commits again after setting its own
                    // values.
                    m_rd.GC.CommitChanges();
                }

                // XDC is called with the series before the paletted, resampled and brick-size
                // values are taken.
                this.XDC(surfaceSeries);

                // In each fill branch, paletted and resampled together select the coloring: not
                // paletted, paletted without resampling, and paletted with resampling map to
                // separate u_iColoring values.
                bool paletted = surfaceSeries.YQB();
                surfaceSeries.ZQB();

                bool resampled = surfaceSeries.ARB();
                // m_dFastContourZoneRange is scaled by m_fY over the span of ME. With m_fY 100,
                // zone range 10 and ME spanning 0 to 200, the size is 100*10/200 = 5, and 2.5 is
                // passed as u_fFastContourBrickSize. If ME's maximum equals its minimum, the
                // double division gives infinity or NaN instead of throwing.
                double fFastсontourBrickSize = (double)m_view3D.m_dimensions.m_fY * surfaceSeries.m_dFastContourZoneRange / (surfaceSeries.ME.m_dMaximum - surfaceSeries.ME.m_dMinimum);

                // Prepare for surface rendering.

                if (paletted || surfaceSeries.m_fillStyle != SurfaceFillStyle.None)
                {
                    // Only one fill branch runs, chosen by m_fillStyle. The None branch is reached
                    // only when paletted is true, because the enclosing test needs paletted when
                    // the fill style is None.
                    if (surfaceSeries.m_fillStyle == SurfaceFillStyle.Bitmap)
                    {
                        // Fill with bitmap.

                        if (surfaceSeries.m_bitmapFill != null &&
                            surfaceSeries.m_bitmapFill.m_image != null
                        )
                        {
                            // This point is reached only when m_bitmapFill and its image both
                            // exist. Unlike the other fill styles, the bitmap fill draws nothing
                            // when m_rd.GC is null.
                            if ((object)(m_rd.GC) != null)
                            {
                                m_rd.GC.Technique = "BitmapFill";
                                // ODC receives the palette before CommitChanges, and every fill
                                // branch that uses m_rd.GC calls it in the same way.
                                this.ODC(surfaceSeries.m_palette);

                                m_rd.GC.SetValue("u_vContourLineColor", new SharpDX.Color4(surfaceSeries.m_colorContourLine));
                                m_rd.GC.SetValue("u_fFastContourBrickSize", (float)(fFastсontourBrickSize / 2));

                                // The coloring is 16 without a palette, 17 when paletted and not
                                // resampled, and 18 when paletted and resampled.
                                if (!paletted)
                                {
                                    m_rd.GC.SetValue("u_iColoring", 16);
                                }
                                else if (paletted && !resampled)
                                {
                                    m_rd.GC.SetValue("u_iColoring", 17);
                                }
                                else
                                {
                                    m_rd.GC.SetValue("u_iColoring", 18);
                                }

                                // u_iShading 1 is used only by the bitmap fill; it stays in effect
                                // until a later branch or the end of the method changes it.
                                m_rd.GC.SetValue("u_iShading", 1);
                                // Saturation is given as a percentage and passed as a fraction, so
                                // an m_dColorSaturation of 75 becomes 0.75.
                                m_rd.GC.SetValue("u_fColorSaturation", (float)((double)surfaceSeries.m_dColorSaturation / 100));
                                m_rd.GC.CommitChanges();

                                Views.View3D.BitmapFill3D bf = surfaceSeries.m_bitmapFill;
                                // A texture is built from m_image and m_btImageAlpha when bf.YJ is
                                // null or m_rd.SG returns true for its G member. Otherwise the
                                // texture cached on the bitmap fill is reused on later frames.
                                if (bf.YJ == null || m_rd.SG(bf.YJ.G))
                                {
                                    bf.YJ = m_rd.LG(bf.m_image, bf.m_btImageAlpha, false);
                                }

                                // The texture is bound after the values are committed and before
                                // Begin.
                                m_rd.GC.SetTexture("u_tBitmapFillTexture", bf.YJ.G);

                                // The highlighted material is set on m_rd.SD for this draw and
                                // replaced by m_view3D.FLB once the pass ends.
                                m_rd.SD.Material = material;
                                // Stage 0 uses Mirror addressing on U, V and W, which governs
                                // texture coordinates outside the 0 to 1 range.
                                m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU, SharpDX.Direct3D9.TextureAddress.Mirror);
                                m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV, SharpDX.Direct3D9.TextureAddress.Mirror);
                                m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressW, SharpDX.Direct3D9.TextureAddress.Mirror);

                                // m_bAntialias selects Linear minification and magnification
                                // filtering; otherwise both filters are None.
                                if (bf.m_bAntialias)
                                {
                                    m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, SharpDX.Direct3D9.TextureFilter.Linear);
                                    m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, SharpDX.Direct3D9.TextureFilter.Linear);
                                }
                                else
                                {
                                    m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, SharpDX.Direct3D9.TextureFilter.None);
                                    m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, SharpDX.Direct3D9.TextureFilter.None);
                                }

                                // Begin and BeginPass(0) come after all SetValue, CommitChanges
                                // and SetTexture calls, and EndPass and End close the pass before
                                // the texture and material are reset.
                                m_rd.GC.Begin();
                                m_rd.GC.BeginPass(0);

                                // Geometry is drawn with m_rd.OJ from DBB, EBB and IBB when DBB
                                // exists, and otherwise with m_rd.ZH from ABB. Every fill branch
                                // makes this same choice.
                                if ((object)(surfaceSeries.DBB) != null)
                                {
                                    m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                                }
                                else
                                {
                                    m_rd.ZH(surfaceSeries.ABB);
                                }

                                m_rd.GC.EndPass();
                                m_rd.GC.End();

                                // Clearing stage 0 and restoring the material keeps the bitmap
                                // texture and the highlight material from carrying into later
                                // drawing.
                                m_rd.SD.SetTexture(0, null);
                                m_rd.SD.Material = m_view3D.FLB;
                            }
                        }
                    }
                    else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.Toned)
                    {
                        if ((object)(m_rd.GC) != null)
                        {
                            // The toned fill uses the same technique and steps as the other fills,
                            // and adds m_toneColor as u_vBitmapToningColor.
                            m_rd.GC.Technique = "BitmapFill";

                            // make toned bitmap
                            m_rd.GC.SetValue("u_vBitmapToningColor", new SharpDX.Color4(surfaceSeries.m_toneColor));
                            m_rd.GC.SetValue("u_vContourLineColor", new SharpDX.Color4(surfaceSeries.m_colorContourLine));
                            m_rd.GC.SetValue("u_fFastContourBrickSize", (float)(fFastсontourBrickSize / 2));

                            this.ODC(surfaceSeries.m_palette);
                            m_rd.GC.SetValue("u_fColorSaturation", (float)((double)surfaceSeries.m_dColorSaturation / 100));

                            // Coloring 8 or 9 needs both the paletted flag and at least one entry
                            // in PJB. With no entries, the toned fill uses 7 even when paletted is
                            // true.
                            if (paletted && (0 < surfaceSeries.m_palette.PJB.Count))
                            {
                                if (!resampled)
                                {
                                    m_rd.GC.SetValue("u_iColoring", 8);
                                }
                                else
                                {
                                    m_rd.GC.SetValue("u_iColoring", 9);
                                }
                            }
                            else
                            {
                                m_rd.GC.SetValue("u_iColoring", 7);
                            }

                            m_rd.GC.CommitChanges();

                            m_rd.GC.Begin();
                            m_rd.GC.BeginPass(0);
                            if ((object)(surfaceSeries.DBB) != null)
                            {
                                m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.ABB);
                            }
                            m_rd.GC.EndPass();
                            m_rd.GC.End();
                        }
                        else
                        {
                            // Without m_rd.GC the geometry is still drawn, but none of this
                            // series' named values are set.
                            if ((object)(surfaceSeries.DBB) != null)
                            {
                                m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.ABB);
                            }
                        }
                    }
                    else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.FromSurfacePoints)
                    {
                        if ((object)(m_rd.GC) != null)
                        {
                            m_rd.GC.Technique = "BitmapFill";

                            this.ODC(surfaceSeries.m_palette);
                            m_rd.GC.SetValue("u_vContourLineColor", new SharpDX.Color4(surfaceSeries.m_colorContourLine));
                            m_rd.GC.SetValue("u_fFastContourBrickSize", (float)(fFastсontourBrickSize / 2));

                            // For fills from surface points, the coloring is 4 without a palette,
                            // 5 when paletted and not resampled, and 6 when resampled.
                            if (paletted)
                            {
                                if (!resampled)
                                {
                                    m_rd.GC.SetValue("u_iColoring", 5);
                                }
                                else
                                {
                                    m_rd.GC.SetValue("u_iColoring", 6);
                                }
                            }
                            else
                            {
                                m_rd.GC.SetValue("u_iColoring", 4);
                            }

                            // Here saturation is set after the coloring and just before the
                            // commit; the order of SetValue calls before CommitChanges does not
                            // change the result.
                            m_rd.GC.SetValue("u_fColorSaturation", (float)((double)surfaceSeries.m_dColorSaturation / 100));

                            m_rd.GC.CommitChanges();
                            m_rd.GC.Begin();
                            m_rd.GC.BeginPass(0);
                            if ((object)(surfaceSeries.DBB) != null)
                            {
                                m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.ABB);
                            }
                            m_rd.GC.EndPass();
                            m_rd.GC.End();
                        }
                        else
                        {
                            if ((object)(surfaceSeries.DBB) != null)
                            {
                                m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.ABB);
                            }
                        }
                    }
                    else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.Paletted)
                    {
                        if ((object)(m_rd.GC) != null)
                        {
                            m_rd.GC.Technique = "BitmapFill";

                            this.ODC(surfaceSeries.m_palette);
                            m_rd.GC.SetValue("u_vContourLineColor", new SharpDX.Color4(surfaceSeries.m_colorContourLine));
                            m_rd.GC.SetValue("u_fFastContourBrickSize", (float)(fFastсontourBrickSize / 2));

                            // An empty PJB gives coloring 1 regardless of paletted. A FixedStep
                            // palette maps to 10, 11 or 12, and other palette types map to 13, 14
                            // or JK, in the same not-paletted, paletted, resampled order.
                            if (0 >= surfaceSeries.m_palette.PJB.Count)
                            {
                                m_rd.GC.SetValue("u_iColoring", 1); // no palette
                            }
                            else if (surfaceSeries.m_palette.m_type == PaletteType.FixedStep)
                            {
                                if (!paletted)
                                {
                                    m_rd.GC.SetValue("u_iColoring", 10);
                                }
                                else if (paletted && !resampled)
                                {
                                    m_rd.GC.SetValue("u_iColoring", 11);
                                }
                                else
                                {
                                    m_rd.GC.SetValue("u_iColoring", 12);
                                }
                            }
                            else if (!paletted)
                            {
                                m_rd.GC.SetValue("u_iColoring", 13);
                            }
                            else if (paletted && !resampled)
                            {
                                m_rd.GC.SetValue("u_iColoring", 14);
                            }
                            else
                            {
                                // JK supplies the coloring for a paletted, resampled palette that
                                // is not FixedStep.
                                m_rd.GC.SetValue("u_iColoring", JK);
                            }

                            m_rd.GC.SetValue("u_fColorSaturation", (float)((double)surfaceSeries.m_dColorSaturation / 100));

                            m_rd.GC.CommitChanges();
                            m_rd.GC.Begin();
                            m_rd.GC.BeginPass(0);
                            if ((object)(surfaceSeries.DBB) != null)
                            {
                                m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.ABB);
                            }
                            m_rd.GC.EndPass();
                            m_rd.GC.End();
                        }
                        else
                        {
                            if ((object)(surfaceSeries.DBB) != null)
                            {
                                m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.ABB);
                            }
                        }
                    }
                    else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.None)
                    {
                        if ((object)(m_rd.GC) != null)
                        {
                            m_rd.GC.Technique = "BitmapFill";

                            this.ODC(surfaceSeries.m_palette);
                            m_rd.GC.SetValue("u_vContourLineColor", new SharpDX.Color4(surfaceSeries.m_colorContourLine));
                            m_rd.GC.SetValue("u_fFastContourBrickSize", (float)(fFastсontourBrickSize / 2));

                            // Since paletted is true on this branch, resampled decides between 2
                            // and 3.
                            if (!paletted)
                            {
                                m_rd.GC.SetValue("u_iColoring", 1);
                            }
                            else if (paletted && !resampled)
                            {
                                m_rd.GC.SetValue("u_iColoring", 2);
                            }
                            else
                            {
                                m_rd.GC.SetValue("u_iColoring", 3);
                            }

                            m_rd.GC.SetValue("u_fColorSaturation", (float)((double)surfaceSeries.m_dColorSaturation / 100));

                            m_rd.GC.CommitChanges();
                            m_rd.GC.Begin();
                            m_rd.GC.BeginPass(0);
                            if ((object)(surfaceSeries.DBB) != null)
                            {
                                m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.ABB);
                            }
                            m_rd.GC.EndPass();
                            m_rd.GC.End();
                        }
                        else
                        {
                            if ((object)(surfaceSeries.DBB) != null)
                            {
                                m_rd.OJ(surfaceSeries.DBB, surfaceSeries.EBB, surfaceSeries.IBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.ABB);
                            }
                        }
                    }
                }

                // Surface rendered. Now draw wireframe.

                if (this.AEC(surfaceSeries))
                {
                    // AEC, BEC and CEC are tested in that order, and only the first that accepts
                    // the series draws a wireframe. A width above 1 together with XQB() selects
                    // drawing through m_rd.GC with u_iShading 2; otherwise the lines go through
                    // the m_rd.AK and m_rd.BK path.
                    if (surfaceSeries.m_lineStyleWireframe.m_fWidth > 1.0f && surfaceSeries.XQB())
                    {
                        // When m_rd.GC is null, a wide wireframe in this mode is not drawn at all.
                        if ((object)(m_rd.GC) != null)
                        {
                            m_rd.GC.Technique = "BitmapFill";

                            // Coloring 19 passes both the width and the m_color of the wireframe
                            // line style.
                            m_rd.GC.SetValue("u_iColoring", 19);
                            m_rd.GC.SetValue("u_iShading", 2);
                            m_rd.GC.SetValue("u_fWireframeLineWidth", surfaceSeries.m_lineStyleWireframe.m_fWidth);
                            m_rd.GC.SetValue("u_vWireframeLineColor", new SharpDX.Color4(surfaceSeries.m_lineStyleWireframe.m_color));

                            // The camera's AKB and DKB are set as View and Projection on m_rd.SD
                            // before the values are committed and the lines are drawn.
                            m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.AKB);
                            m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.DKB);
                            m_rd.GC.CommitChanges();

                            // With m_bDrawWireframeThrough set, the Z buffer is turned off for the
                            // draw so the lines are not hidden by the surface. Afterwards it is
                            // set to UseZBuffer, and later drawing relies on that setting.
                            if (surfaceSeries.m_bDrawWireframeThrough)
                            {
                                m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                            }

                            m_rd.GC.Begin();
                            m_rd.GC.BeginPass(0);

                            // Lines are drawn with m_rd.PJ from JBB and KBB when JBB exists, and
                            // otherwise with m_rd.ZH from BBB. All wireframe paths make this same
                            // choice.
                            if ((object)(surfaceSeries.JBB) != null)
                            {
                                m_rd.PJ(surfaceSeries.JBB, surfaceSeries.KBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.BBB);
                            }

                            m_rd.GC.EndPass();
                            m_rd.GC.End();

                            if (surfaceSeries.m_bDrawWireframeThrough)
                            {
                                m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                            }
                        }
                    }
                    else
                    {
                        // m_rd.AK receives the light list and the camera's CKB unless
                        // m_bSuppressLighting is set, while m_rd.BK is called after the draw in
                        // both cases.
                        if (!surfaceSeries.m_bSuppressLighting)
                        {
                            m_rd.AK(m_view3D.m_listLights, m_view3D.m_camera.CKB);
                        }

                        m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.AKB);
                        m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.DKB);

                        if (surfaceSeries.m_bDrawWireframeThrough)
                        {
                            m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                        }

                        if ((object)(surfaceSeries.JBB) != null)
                        {
                            m_rd.PJ(surfaceSeries.JBB, surfaceSeries.KBB);
                        }
                        else
                        {
                            m_rd.ZH(surfaceSeries.BBB);
                        }

                        if (surfaceSeries.m_bDrawWireframeThrough)
                        {
                            m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                        }

                        m_rd.BK();
                    }
                }
                else if (this.BEC(surfaceSeries))
                {
                    if (surfaceSeries.m_lineStyleWireframe.m_fWidth > 1.0f && surfaceSeries.XQB())
                    {
                        if ((object)(m_rd.GC) != null)
                        {
                            m_rd.GC.Technique = "BitmapFill";

                            // Coloring 20 sets the line width, but unlike 19 and the CEC path it
                            // passes no u_vWireframeLineColor.
                            m_rd.GC.SetValue("u_iColoring", 20);
                            m_rd.GC.SetValue("u_iShading", 2);
                            m_rd.GC.SetValue("u_fWireframeLineWidth", surfaceSeries.m_lineStyleWireframe.m_fWidth);

                            m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.AKB);
                            m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.DKB);
                            m_rd.GC.CommitChanges();

                            if (surfaceSeries.m_bDrawWireframeThrough)
                            {
                                m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                            }

                            m_rd.GC.Begin();
                            m_rd.GC.BeginPass(0);

                            if ((object)(surfaceSeries.JBB) != null)
                            {
                                m_rd.PJ(surfaceSeries.JBB, surfaceSeries.KBB);
                            }
                            else
                            {
                                m_rd.ZH(surfaceSeries.BBB);
                            }

                            m_rd.GC.EndPass();
                            m_rd.GC.End();

                            if (surfaceSeries.m_bDrawWireframeThrough)
                            {
                                m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                            }
                        }
                    }
                    else
                    {
                        if (!surfaceSeries.m_bSuppressLighting)
                        {
                            m_rd.AK(m_view3D.m_listLights, m_view3D.m_camera.CKB);
                        }

                        m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.AKB);
                        m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.DKB);

                        if (surfaceSeries.m_bDrawWireframeThrough)
                        {
                            m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                        }

                        if ((object)(surfaceSeries.JBB) != null)
                        {
                            m_rd.PJ(surfaceSeries.JBB, surfaceSeries.KBB);
                        }
                        else
                        {
                            m_rd.ZH(surfaceSeries.BBB);
                        }

                        if (surfaceSeries.m_bDrawWireframeThrough)
                        {
                            m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                        }

                        m_rd.BK();
                    }
                }
                else if (this.CEC(surfaceSeries))
                {
                    // Unlike AEC and BEC, the CEC path handles both thin and wide lines through
                    // m_rd.GC. It draws lines without any named values only when m_rd.GC is null.
                    if ((object)(m_rd.GC) != null)
                    {
                        m_rd.GC.Technique = "BitmapFill";

                        // Wide lines use 21 for FixedStep palettes and 22 otherwise. Thin lines
                        // set saturation and u_iShading 0 and use 10 or 13, the same values the
                        // paletted fill uses when not paletted.
                        if (surfaceSeries.m_lineStyleWireframe.m_fWidth > 1.0f && surfaceSeries.XQB())
                        {
                            // wire
                            if (surfaceSeries.m_palette.m_type == PaletteType.FixedStep)
                            {
                                m_rd.GC.SetValue("u_iColoring", 21);
                            }
                            else
                            {
                                m_rd.GC.SetValue("u_iColoring", 22);
                            }

                            m_rd.GC.SetValue("u_iShading", 2);
                            m_rd.GC.SetValue("u_fWireframeLineWidth", surfaceSeries.m_lineStyleWireframe.m_fWidth);
                            m_rd.GC.SetValue("u_vWireframeLineColor", new SharpDX.Color4(surfaceSeries.m_lineStyleWireframe.m_color));
                        }
                        else
                        {
                            m_rd.GC.SetValue("u_fColorSaturation", (float)((double)surfaceSeries.m_dColorSaturation / 100));
                            m_rd.GC.SetValue("u_iShading", 0);
                            if (surfaceSeries.m_palette.m_type == PaletteType.FixedStep)
                            {
                                m_rd.GC.SetValue("u_iColoring", 10);
                            }
                            else
                            {
                                m_rd.GC.SetValue("u_iColoring", 13);
                            }
                        }

                        // PDC is called with the series after the coloring values are set and
                        // before they are committed.
                        this.PDC(surfaceSeries);
                        m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.AKB);
                        m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.DKB);
                        m_rd.GC.CommitChanges();

                        if (surfaceSeries.m_bDrawWireframeThrough)
                        {
                            m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                        }

                        m_rd.GC.Begin();
                        m_rd.GC.BeginPass(0);
                        if ((object)(surfaceSeries.JBB) != null)
                        {
                            m_rd.PJ(surfaceSeries.JBB, surfaceSeries.KBB);
                        }
                        else
                        {
                            m_rd.ZH(surfaceSeries.BBB);
                        }
                        m_rd.GC.EndPass();
                        m_rd.GC.End();

                        if (surfaceSeries.m_bDrawWireframeThrough)
                        {
                            m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                        }
                    }
                    else
                    {
                        if ((object)(surfaceSeries.JBB) != null)
                        {
                            m_rd.PJ(surfaceSeries.JBB, surfaceSeries.KBB);
                        }
                        else
                        {
                            m_rd.ZH(surfaceSeries.BBB);
                        }
                    }
                }

                // Each item in CBB is drawn with m_rd.ZH after the camera transforms are set; no
                // technique or named values are prepared for these items here.
                if (surfaceSeries.CBB != null)
                {
                    m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.AKB);
                    m_rd.SD.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.DKB);

                    foreach (A.EB rl in surfaceSeries.CBB)
                    {
                        m_rd.ZH(rl);
                    }
                }

                // Render title.
                if (surfaceSeries.m_title.m_bVisible)
                {
                    // The title anchor is the world offset projected to 2D by m_view3D.UBD.
                    // Truncating to int turns, for example, (120.7, 45.2) into (120, 45).
                    SharpDX.Vector2 v = m_view3D.UBD(new SharpDX.Vector3(
                        (float)surfaceSeries.m_title.m_worldOffset.X,
                        (float)surfaceSeries.m_title.m_worldOffset.Y,
                        (float)surfaceSeries.m_title.m_worldOffset.Z));
                    System.Drawing.Point p = new System.Drawing.Point((int)v.X, (int)v.Y);

                    // The text size is measured with m_rd.HI only when XT is empty, so it is
                    // reused on later frames until XF clears it again.
                    if (surfaceSeries.m_title.XT.IsEmpty)
                    {
                        surfaceSeries.m_title.XT = (System.Drawing.RectangleF)m_rd.HI(surfaceSeries.m_title.m_strTitleText, surfaceSeries.m_title.m_font);
                    }

                    // XT is passed by ref, so the constructor can read or update m_title.XT
                    // directly. The title object is passed as the first two arguments.
                    A.GH renderableText = new A.GH(
                        surfaceSeries.m_title,
                        surfaceSeries.m_title,
                        surfaceSeries.m_title.m_strTitleText,
                        new PointFloat(p.X, p.Y),
                        surfaceSeries.m_title.m_font,
                        surfaceSeries.m_title.m_color,
                        Alignment.Center, Alignment.Center,
                        surfaceSeries.m_title.m_dAngle,
                        ref surfaceSeries.m_title.XT);

                    // shadows and highlight
                    listTexts2d.AddRange(surfaceSeries.m_title.m_shadow.JYC(renderableText));
                    // The shadow texts from m_shadow.JYC are added first, so the title text
                    // follows them in listTexts2d.
                    listTexts2d.Add(renderableText);

                    // box
                    System.Drawing.RectangleF boxRect = new System.Drawing.RectangleF(
                        p.X - surfaceSeries.m_title.XT.Width / 2,
                        p.Y - surfaceSeries.m_title.XT.Height / 2,
                        surfaceSeries.m_title.XT.Width,
                        surfaceSeries.m_title.XT.Height);

                    // The box is centered on the anchor: with XT 80 by 20 at (200, 100), boxRect
                    // starts at (160, 90). Fill, angle and border come from the title, and the
                    // second argument is the point (0.5, 0.5).
                    this.JGC(
                        boxRect,
                        new PointFloat(0.5f, 0.5f),
                        surfaceSeries.m_title.m_fill,
                        false,
                        System.Drawing.RectangleF.Empty,
                        surfaceSeries.m_title.m_dAngle,
                        surfaceSeries.m_title.m_border.m_style,
                        surfaceSeries.m_title.m_border.m_fWidth,
                        surfaceSeries.m_title.m_border.m_color1,
                        surfaceSeries.m_title.m_border.m_color2, false);
                }
            }

            // This block runs whether or not the series was visible. It resets u_iShading to 0 and
            // commits, so the 1 or 2 set above does not carry into later drawing.
            if ((object)(m_rd) != null &&
                (object)(m_rd.GC) != null)
            {
                m_rd.GC.SetValue("u_iShading", 0);
                m_rd.GC.CommitChanges();
            }
        }

        #endregion
    }
}
