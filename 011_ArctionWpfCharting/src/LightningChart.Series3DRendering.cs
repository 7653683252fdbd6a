/*
 * Draws the 3D view's point-line series, bar series and mesh models through the rendering device
 * m_rd. Each of the three render methods rebuilds geometry that is flagged or missing, then sets
 * transforms, lights, materials and render states and draws the prepared draw data. Each ends by
 * resetting shared device state: identity world matrix, view material cjkyl, and specular off,
 * with ambient black and lights off in two of them. Mouse-over highlighting changes emissive or
 * vertex colours only for the draw and then restores them; blinking highlights increment the
 * shared counter wtefo and use the colour wteew. On DirectX 9, point series send their material to
 * a shader effect through SetPointEffectParameters instead of SetMaterial, and point-line titles
 * are handed back as batch text items rather than drawn as text here.
 */
using System;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Annotations;
using System.Collections.Generic;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Views.View3D;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel.Composition;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Rendering

        #region 3D Rendering functions

        /// <summary>
        /// Draws one point-line series in three stages: points, then line, then title. Title text
        /// is not drawn here. The title and its shadow items are returned in titleItems, which is
        /// always a new list and stays empty when the series is hidden or has no visible titled
        /// text. The three effect keys are only forwarded to SetPointEffectParameters on the
        /// DirectX 9 path.
        /// </summary>
        private void RenderPointLineSeries3D(PointLineSeries3D series, out List<BatchTextDrawItem> titleItems, int effectKey1, int effectKey2, int effectKey3)
        {
            titleItems = new List<BatchTextDrawItem>();
            if (series.m_bVisible)
            {
                // When cjkwk is set, the series geometry is rebuilt. The cached title rectangle is
                // cleared so the title stage below measures the text again with wtejf.
                if (series.cjkwk)
                {
                    series?.yvwgk(this.m_view3D);
                    series.xales();
                    series.m_title.cjkzk = RectangleRD.Empty;
                }
                // View, projection and base material are set before both the point and line
                // stages, because both draw in the camera's space.
                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.View, this.m_view3D.m_camera.cjkuf);
                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.Projection, this.m_view3D.m_camera.cjkui);
                this.m_rd.SetMaterial(this.m_view3D.cjkyl);
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZENABLE, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.CounterClockWise);
                dmwqw(false);
                if (series.m_bPointsVisible && series.m_pointStyle != null)
                {
                    // A 2D shape counts only when a shape object is actually present. A Shape2D
                    // style with a null m_shape2D takes the lit 3D branch below.
                    bool isShape2D = series.m_pointStyle.m_shapeType == ShapeType.Shape2D && series.m_pointStyle.m_shape2D != null;
                    Arction.RenderingEngine.RenderingEngineBase.Material material = series.m_material.cjkti;
                    // The material's emissive colour is overwritten for highlighting below. This
                    // saved value is written back after a non-2D draw.
                    Arction.RenderingDefinitions.ColorRD originalEmissive = material.m_emissiveColor;
                    // On DirectX 9 the material reaches the GPU through effect parameters, so
                    // every SetMaterial call in this block is skipped for that version.
                    bool isDirectX9 = this.m_rd.GetDirectX() == 9;
                    Arction.RenderingDefinitions.ColorRD highlightColor;
                    // Blink uses the shared blink colour and counts a blink frame. Simple uses the
                    // default highlight colour. Any other mode keeps the current emissive colour,
                    // so the gradient below leaves it effectively unchanged. cjkks records whether
                    // a visible highlight is applied.
                    if (series.IsHighlighted())
                    {
                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            series.cjkks = true;
                            wtefo++;
                            highlightColor = wteew;
                        }
                        else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            series.cjkks = true;
                            highlightColor = DefaultColors.gwssh.qiqsc();
                        }
                        else
                        {
                            series.cjkks = false;
                            highlightColor = material.m_emissiveColor;
                        }
                        material.m_emissiveColor = material.m_emissiveColor.CalculateGradient(highlightColor, 50);
                        if (!isDirectX9)
                        {
                            this.m_rd.SetMaterial(material);
                        }
                    }
                    else
                    {
                        series.cjkks = false;
                        // With no highlight, the emissive colour is set to fully transparent
                        // black.
                        material.m_emissiveColor = Arction.RenderingDefinitions.ColorRD.FromArgb(0, 0, 0, 0);
                        if (!isDirectX9)
                        {
                            // Per-point colours on non-compact point types are drawn with the
                            // view's cjkyn material. Only the series' specular colour is copied
                            // into it.
                            if (series.m_bIndividualPointColors && series.m_pointsType != PointsType3D.CompactPoints)
                            {
                                this.m_view3D.cjkyn.m_specularColor = material.m_specularColor;
                                this.m_rd.SetMaterial(this.m_view3D.cjkyn);
                            }
                            else
                            {
                                this.m_rd.SetMaterial(material);
                            }
                        }
                    }
                    // 2D point shapes are drawn unlit: identity world, no specular, black ambient
                    // and the plain view material unless highlighted. Bitmap shapes use linear or
                    // no texture filtering according to their antialiasing flag. Culling is turned
                    // off so shape triangles show whichever way they wind. It is set back to
                    // counter-clockwise after the draw.
                    if (isShape2D)
                    {
                        this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, this.m_mtxIdentity);
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SPECULARENABLE, false);
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.AMBIENT, Arction.RenderingDefinitions.ColorRD.Black.ToArgb());
                        if (!series.IsHighlighted())
                        {
                            this.m_rd.SetMaterial(this.m_view3D.cjkyl);
                        }
                        if (series.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap)
                        {
                            if (series.m_pointStyle.m_shape2D.m_bAntialiasing)
                            {
                                this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MINFILTER, Arction.RenderingDefinitions.TextureFilter.Linear);
                                this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MAGFILTER, Arction.RenderingDefinitions.TextureFilter.Linear);
                            }
                            else
                            {
                                this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MINFILTER, Arction.RenderingDefinitions.TextureFilter.None);
                                this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MAGFILTER, Arction.RenderingDefinitions.TextureFilter.None);
                            }
                        }
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.None);
                    }
                    else
                    {
                        // 3D point shapes use the view's lights and the series' alpha-blend
                        // setting, with back faces culled counter-clockwise.
                        this.m_rd.SetLighting(this.dmwqr(this.m_view3D), this.m_view3D.m_camera.cjkuh);
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ALPHABLENDENABLE, series.cjlmh);
                        this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, this.m_mtxIdentity);
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.CounterClockWise);
                    }
                    // Specular stays on only for 3D shapes. For 2D shapes this repeats the earlier
                    // switch-off.
                    this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SPECULARENABLE, !isShape2D);
                    // The effect must be configured before Begin/BeginPass, and the draw must sit
                    // between BeginPass and EndPass.
                    if (isDirectX9)
                    {
                        this.SetPointEffectParameters(series, effectKey1, effectKey2, effectKey3, material);
                        this.m_rd.CurrentEffectBegin();
                        this.m_rd.CurrentEffectBeginPass(0);
                    }
                    // ShaderApproximation only raises a flag so that RestoreFromBlendOITRendering
                    // runs after drawing. OrderingTriangles re-sorts the point triangles against
                    // the camera only while cjlmx is set. Unordered draws as stored.
                    bool useOitBlending = false;
                    switch (series.m_transparencyRenderMode)
                    {
                        case TransparencyRenderMode.ShaderApproximation:
                            useOitBlending = true;
                            break;
                        case TransparencyRenderMode.OrderingTriangles:
                            if (series.cjlmx)
                            {
                                this.m_rd.Order3DTriangles(series.cjlmr, this.m_view3D.m_camera.cjkuh);
                            }
                            break;
                        case TransparencyRenderMode.Unordered:
                            break;
                    }
                    this.dmwry(series);
                    this.m_rd.DrawWith3DDrawData(series.cjlmr);
                    if (isDirectX9)
                    {
                        this.m_rd.CurrentEffectEndPass();
                        this.m_rd.CurrentEffectEnd();
                        // After the effect ends, one effect value is cleared to transparent black
                        // so the next series does not inherit this series' highlight.
                        this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5839), new SharpDX.Mathematics.Interop.RawColor4(0, 0, 0, 0));
                    }
                    if (isShape2D)
                    {
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.CounterClockWise);
                    }
                    else
                    {
                        // Restores the emissive colour saved before highlighting, and turns alpha
                        // blending back on after the 3D branch set it from the series.
                        material.m_emissiveColor = originalEmissive;
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ALPHABLENDENABLE, true);
                    }
                    // The current effect is cleared so the next series loads its own effect in
                    // SetPointEffectParameters.
                    this.m_rd.CurrentEffectSet(null);
                    if (useOitBlending)
                    {
                        this.m_rd.RestoreFromBlendOITRendering();
                    }
                }
                // The line stage needs a line style and built line draw data (cjlcq). Without
                // cjlcq the line is skipped even when visible.
                if (series.m_bLineVisible && series.m_lineStyle != null && series.cjlcq != null)
                {
                    bool lineHighlighted = false;
                    Arction.RenderingDefinitions.ColorRD lineColor = series.m_lineStyle.cjkkl;
                    // The line is highlighted when the series matches the view's cjkoz.axugp, or
                    // when it is mouse-highlighted. Only Blink and Simple recolour it. Other modes
                    // leave lineHighlighted false.
                    if (series == this.m_view3D.cjkoz.axugp || series.IsHighlighted())
                    {
                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            wtefo++;
                            lineColor = wteew;
                            lineHighlighted = true;
                        }
                        else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            lineColor = lineColor.CalculateGradient(DefaultColors.gwssh.qiqsc(), 50);
                            lineHighlighted = true;
                        }
                    }
                    // Saved so single-colour lines can have their vertex colours put back after a
                    // highlighted draw.
                    Arction.RenderingDefinitions.ColorRD originalLineColor = series.m_lineStyle.cjkkl;
                    if (lineHighlighted)
                    {
                        this.m_rd.ChangeVerticeColors3D(series.cjlcq, lineColor);
                    }
                    this.m_rd.EnableAntiAlias(series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                    // Only the diffuse colour of this material is read later. The multicolour
                    // joint loop writes that colour into the joint mesh vertices.
                    Arction.RenderingEngine.RenderingEngineBase.Material lineMaterial = new Arction.RenderingEngine.RenderingEngineBase.Material();
                    lineMaterial.m_ambientColor = series.m_material.cjkti.m_ambientColor;
                    lineMaterial.m_diffuseColor = lineColor;
                    lineMaterial.m_specularColor = series.m_material.cjkti.m_specularColor;
                    lineMaterial.m_emissiveColor = series.m_material.cjkti.m_emissiveColor;
                    lineMaterial.m_fSpecularPower = series.m_material.cjkti.m_fSpecularPower;
                    bool withShading = series.m_lineStyle.m_enumLineOptimization == LineOptimization.NormalWithShading;
                    this.dmwsq(withShading);
                    this.m_rd.SetMaterial(this.m_view3D.cjkyl);
                    bool lineOitBlending = false;
                    // Uses the same transparency handling as the point stage, applied to the line
                    // draw data.
                    switch (series.m_transparencyRenderMode)
                    {
                        case TransparencyRenderMode.ShaderApproximation:
                            lineOitBlending = true;
                            break;
                        case TransparencyRenderMode.OrderingTriangles:
                            if (series.cjlmx)
                            {
                                this.m_rd.Order3DTriangles(series.cjlcq, this.m_view3D.m_camera.cjkuh);
                            }
                            break;
                        case TransparencyRenderMode.Unordered:
                            break;
                    }
                    // cjlmx is cleared only after both the point and the line data have had a
                    // chance to be re-ordered. Series with no visible line keep the flag.
                    series.cjlmx = false;
                    this.dmwry(series);
                    this.m_rd.DrawWith3DDrawData(series.cjlcq);
                    // A multicolour line cannot be restored with one colour without losing its
                    // per-vertex colours, so its draw data is freed instead. Single-colour lines
                    // get the saved colour written back.
                    if (lineHighlighted)
                    {
                        if (series.m_bMultiColorLine)
                        {
                            series.FreeDrawData();
                        }
                        else
                        {
                            this.m_rd.ChangeVerticeColors3D(series.cjlcq, originalLineColor);
                        }
                    }
                    // Joint meshes (cjlmo) are drawn only for optimized, solid lines that have at
                    // least one transform in cjlmq. Each transform places one copy of the mesh.
                    if (series.m_lineStyle.m_enumLineOptimization != LineOptimization.None && series.m_lineStyle.m_enumPattern == LinePattern.Solid && series.cjlmq != null && series.cjlmq.Length > 0)
                    {
                        if (series.m_bMultiColorLine)
                        {
                            for (int i = 0; i < series.cjlmq.Length; i++)
                            {
                                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, series.cjlmq[i]);
                                // Each joint's colour comes from the point at cjlmt[i].Index. For
                                // example, index 4 with Points3D takes m_points[4].Color. Point
                                // types other than Points3D and CompactPointsColor keep the
                                // previous diffuse colour, which starts as the line colour.
                                int pointIndex = series.cjlmt[i].Index;
                                if (lineHighlighted)
                                {
                                    lineMaterial.m_diffuseColor = lineColor;
                                }
                                else if (series.m_pointsType == PointsType3D.Points3D)
                                {
                                    lineMaterial.m_diffuseColor = series.m_points[pointIndex].Color.qiqsc();
                                }
                                else if (series.m_pointsType == PointsType3D.CompactPointsColor)
                                {
                                    lineMaterial.m_diffuseColor = Arction.RenderingDefinitions.ColorRD.FromArgb(series.m_pointsCompactColored[pointIndex].Color);
                                }
                                this.m_rd.SetMaterial(this.m_view3D.cjkyl);
                                this.m_rd.ChangeVerticeColors3D(series.cjlmo, lineMaterial.m_diffuseColor);
                                this.m_rd.DrawMesh(series.cjlmo);
                            }
                        }
                        else
                        {
                            // For a single-colour line, the mesh is recoloured once before the
                            // loop and restored once after it, not per joint.
                            if (lineHighlighted)
                            {
                                this.m_rd.ChangeVerticeColors3D(series.cjlmo, lineColor);
                            }
                            for (int j = 0; j < series.cjlmq.Length; j++)
                            {
                                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, series.cjlmq[j]);
                                this.m_rd.DrawMesh(series.cjlmo);
                            }
                            if (lineHighlighted)
                            {
                                this.m_rd.ChangeVerticeColors3D(series.cjlmo, originalLineColor);
                            }
                        }
                    }
                    // Antialiasing was set from the style before the line draw. When the style
                    // disabled it, it is switched back on here for what follows.
                    if (series.m_lineStyle.m_enumAntiAliasing == LineAntialias.None)
                    {
                        this.m_rd.EnableAntiAlias(true);
                    }
                    if (lineOitBlending)
                    {
                        this.m_rd.RestoreFromBlendOITRendering();
                    }
                }
                // State is reset before the title, so the title fill and border are drawn unlit
                // with the view material.
                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, this.m_mtxIdentity);
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SPECULARENABLE, false);
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.AMBIENT, Arction.RenderingDefinitions.ColorRD.Black.ToArgb());
                this.m_rd.SetMaterial(this.m_view3D.cjkyl);
                if (series.m_title.m_bVisible && !string.IsNullOrEmpty(series.m_title.m_strTitleText))
                {
                    // The title's world offset is projected to screen coordinates and truncated to
                    // whole pixels.
                    SharpDX.Vector2 screenPos = this.m_view3D.eljkp(new SharpDX.Vector3((float) series.m_title.m_worldOffset.X, (float) series.m_title.m_worldOffset.Y, (float) series.m_title.m_worldOffset.Z), false);
                    Arction.RenderingDefinitions.PointInt titlePos = new Arction.RenderingDefinitions.PointInt((int) screenPos.X, (int) screenPos.Y);
                    // The text size is measured only when the cached rectangle is empty, which
                    // happens after a rebuild clears it.
                    if (series.m_title.cjkzk.IsEmpty)
                    {
                        series.m_title.cjkzk = this.wtejf(series.m_title.m_strTitleText, series.m_title.cjkkm);
                    }
                    Arction.RenderingDefinitions.BatchTextDrawItem titleItem = new Arction.RenderingDefinitions.BatchTextDrawItem(series.m_title, series.m_title, series.m_title.m_strTitleText, new Arction.RenderingDefinitions.PointFloat(titlePos.X, titlePos.Y), series.m_title.cjkkm, series.m_title.cjkkl, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, series.m_title.m_dAngle, ref series.m_title.cjkzk);
                    // Shadow items are added before the main text item, so the shadow lies
                    // underneath when the batch is drawn.
                    titleItems.AddRange(series.m_title.m_shadow.gwxpa(titleItem));
                    titleItems.Add(titleItem);
                    this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZENABLE, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
                    // The background rectangle is centred on the projected point. For example,
                    // position (200, 150) with text size 80 by 20 gives the rectangle (160, 140,
                    // 80, 20).
                    Arction.RenderingDefinitions.RectangleRD titleRect = new Arction.RenderingDefinitions.RectangleRD(titlePos.X - series.m_title.cjkzk.Width / 2f, titlePos.Y - series.m_title.cjkzk.Height / 2f, series.m_title.cjkzk.Width, series.m_title.cjkzk.Height);
                    dmwvx(titleRect, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), series.m_title.m_fill, false, RectangleRD.Empty, series.m_title.m_dAngle, series.m_title.m_border.m_style, (float) series.m_title.m_border.m_dWidth, series.m_title.m_border.cjkkf, series.m_title.m_border.cjkkg, false);
                }
                this.m_rd.DisableLights();
            }
        }

        /// <summary>
        /// Configures the point shader effect for a DirectX 9 point draw. If the effect cannot be
        /// loaded, it returns without setting anything. The material supplies the specular colour
        /// for 3D shapes and the emissive colour when highlighted. Call it before
        /// CurrentEffectBegin.
        /// </summary>
        internal void SetPointEffectParameters(PointLineSeries3D series, int effectKey1, int effectKey2, int effectKey3, Arction.RenderingEngine.RenderingEngineBase.Material material)
        {
            if (!this.m_rd.CurrentEffectLoaded())
            {
                // The effect is loaded once from the three keys followed by a terminating 0, with
                // perspective applied. Later series reuse it until the current effect is cleared.
                this.m_rd.CurrentEffectSet(this.m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.ApplyPerspective, new int[]
                {
	                effectKey1,
	                effectKey2,
	                effectKey3,
	                0
                }));
            }
            // Loading can fail. Every parameter call below would then have no effect to target.
            if (!this.m_rd.CurrentEffectLoaded())
            {
                return;
            }
            // This check ignores whether m_shape2D is present, unlike the caller's 2D test.
            bool isShape2D = series.m_pointStyle.m_shapeType == ShapeType.Shape2D;
            this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5841));
            this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5797), this.m_view3D.m_camera.cjkup);
            this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5809), this.m_view3D.m_camera.cjkuh);
            // Three integer cases are chosen by shape: 3D shapes get 0 and 0 plus the specular
            // colour, bitmap 2D shapes get 16 and 7 plus the shape texture, and other 2D shapes
            // get 0 and 6.
            if (!isShape2D)
            {
                this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5765), 0);
                this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5769), 0);
                this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5486), material.m_specularColor.qiqxl());
            }
            else
            {
                if (series.m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap)
                {
                    this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5765), 16);
                    this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5769), 7);
                    this.m_rd.CurrentEffectSetTexture(fxpqt.yfrbm(5787), series.m_pointStyle.m_shape2D.cjkkd);
                }
                else
                {
                    this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5765), 0);
                    this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5769), 6);
                }
            }
            // Half of each view dimension is passed negated. For example, a width of 100 becomes
            // -50.
            this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5488), (float) -this.m_view3D.m_dimensions.m_dWidth / 2f);
            this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5499), (float) -this.m_view3D.m_dimensions.m_dHeight / 2f);
            this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5446), (float) -this.m_view3D.m_dimensions.m_dDepth / 2f);
            this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5441), this.wtelq ? 1 : 0);
            // The reciprocals of wtefr and wtefq, which elsewhere serve as the full viewport width
            // and height. For example, 800 by 600 gives (0.00125, about 0.001667).
            this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5462), new SharpDX.Vector2(1f / wtefr, 1f / wtefq));
            // The emissive value carries the highlight blended by the caller. Unhighlighted series
            // get transparent black, matching the zeroed material colour.
            if (series.IsHighlighted())
            {
                this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5457), material.m_emissiveColor.qiqxl());
            }
            else
            {
                this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5457), new SharpDX.Mathematics.Interop.RawColor4(0, 0, 0, 0));
            }
            // Values are committed before dmwqv so the pass begun by the caller sees them.
            this.m_rd.CurrentEffectCommitChanges();
            this.dmwqv(this.m_view3D);
        }

        /// <summary>
        /// Draws all bars of the given series as one list, so bars from different series are
        /// interleaved by the sort rather than drawn series by series. Value labels and titles are
        /// drawn after their own bar's geometry.
        /// </summary>
        private void RenderBarSeries3D(List<BarSeries3D> barSeriesList)
        {
            // A missing 3D view is reported as a recoverable null-reference message, and nothing
            // is drawn.
            if (this.m_view3D == null)
            {
                dmwob(MessageSeverity.RecoverableError, MessageType.NullReference, this.m_rd, fxpqt.yfrbm(5411), null, false, null);
                return;
            }
            List<fxpmv> bars = new List<fxpmv>();
            foreach (BarSeries3D barSeries in barSeriesList)
            {
                if (barSeries.m_bVisible)
                {
                    // Series flagged with cjkwk rebuild their bars before those bars are
                    // collected.
                    if (barSeries.cjkwk)
                    {
                        barSeries?.yvwgk(this.m_view3D);
                        barSeries.hpexd();
                    }
                    bars.AddRange(barSeries.cjllv);
                }
            }
            // omtye updates each bar from the camera's cjkuh before sorting. The comparison reads
            // anuro, so that value must be current when the sort runs.
            foreach (fxpmv bar in bars)
            {
                bar.omtye(this.m_view3D.m_camera.cjkuh);
            }
            // Sorts bars in descending anuro order. For example, bars with anuro 5, 2 and 9 are
            // drawn in the order 9, 5, 2.
            Comparison<fxpmv> comparison = this.CompareBarsByDistance;
            bars.Sort(comparison);
            List<Arction.RenderingDefinitions.Light3D> lights = this.dmwqr(this.m_view3D);
            this.m_rd.SetLighting(lights, this.m_view3D.m_camera.cjkuh);
            this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.View, this.m_view3D.m_camera.cjkuf);
            this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.Projection, this.m_view3D.m_camera.cjkui);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SPECULARENABLE, true);
            this.m_view3D.eljkh();
            Arction.RenderingDefinitions.RectangleRD viewRect = this.m_view3D.cjkou;
            this.m_rd.SetClipRect(viewRect);
            foreach (fxpmv bar in bars)
            {
                BarSeries3D series = bar.anurp;
                // The viewport is reset for every bar, because drawing a label or title switches
                // it to the full area.
                this.m_rd.SetViewPort(viewRect);
                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, bar.anurj);
                if (bar.anurl != null)
                {
                    this.m_rd.SetViewAndProjectionMatrix(this.m_view3D.m_camera.cjkup);
                    Arction.RenderingEngine.RenderingEngineBase.Material material = series.m_material.cjkti;
                    // Blink uses the blink colour and counts a blink frame. Any other highlight
                    // mode falls back to the default highlight colour; unlike point series, there
                    // is no unchanged case.
                    if (bar.anurp.IsHighlighted())
                    {
                        Arction.RenderingDefinitions.ColorRD highlightColor;
                        if (bar.anurp.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            series.cjkks = true;
                            wtefo++;
                            highlightColor = wteew;
                        }
                        else
                        {
                            series.cjkks = true;
                            highlightColor = DefaultColors.gwssh.qiqsc();
                        }
                        material.m_emissiveColor = material.m_emissiveColor.CalculateGradient(highlightColor, 50);
                    }
                    else
                    {
                        series.cjkks = false;
                    }
                    this.m_rd.SetMaterial(material);
                    this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZENABLE, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
                    this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SPECULARENABLE, true);
                    if (bar.anurl != null)
                    {
                        this.m_rd.DrawWith3DDrawData(bar.anurl);
                    }
                    this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SPECULARENABLE, false);
                }
                // anurh holds the value label text. It is written into the series' shared label
                // style, and the style's rectangle is cleared, before each label is drawn.
                if (bar.anurh != null)
                {
                    this.m_view3D.eljkh();
                    // Labels and titles are anchored at the projected maximum corner of the bar's
                    // anurm bounds.
                    SharpDX.Vector2 labelPos = this.m_view3D.eljkp(bar.anurm.Maximum, false);
                    series.m_valueLabelStyle.m_strTitleText = bar.anurh;
                    series.m_valueLabelStyle.m_rect = System.Drawing.RectangleF.Empty;
                    // With flat shading, label drawing temporarily switches to Gouraud and then
                    // back to flat.
                    if (this.m_view3D.m_bUseFlatShading)
                    {
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SHADEMODE, ShadeMode.Gouraud.qiqxm());
                    }
                    // Labels are drawn over the whole wtefr by wtefq area, not the clipped view
                    // rectangle.
                    this.m_rd.SetViewPort(new Arction.RenderingDefinitions.RectangleRD(0, 0, this.wtefr, this.wtefq));
                    this.m_view3D.eljkh();
                    this.m_rd.SetViewAndProjectionMatrix(this.m_view3D.m_camera.cjkup);
                    this.dmwsg(new Arction.RenderingDefinitions.PointFloat(labelPos.X, labelPos.Y), series.m_valueLabelStyle);
                    if (this.m_view3D.m_bUseFlatShading)
                    {
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SHADEMODE, ShadeMode.Flat.qiqxm());
                    }
                    this.m_view3D.eljkh();
                    this.m_rd.SetViewAndProjectionMatrix(this.m_view3D.m_camera.cjkup);
                }
                // Bar titles are drawn the same way as value labels, but only when the title
                // object exists and is visible.
                if (bar.anuri != null && bar.anuri.m_bVisible)
                {
                    this.m_view3D.eljkh();
                    SharpDX.Vector2 titlePos = this.m_view3D.eljkp(bar.anurm.Maximum, false);
                    if (this.m_view3D.m_bUseFlatShading)
                    {
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SHADEMODE, ShadeMode.Gouraud.qiqxm());
                    }
                    this.m_rd.SetViewPort(new Arction.RenderingDefinitions.RectangleRD(0, 0, this.wtefr, this.wtefq));
                    this.m_view3D.eljkh();
                    this.m_rd.SetViewAndProjectionMatrix(this.m_view3D.m_camera.cjkup);
                    this.dmwsg(new Arction.RenderingDefinitions.PointFloat(titlePos.X, titlePos.Y), bar.anuri);
                    if (this.m_view3D.m_bUseFlatShading)
                    {
                        this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SHADEMODE, ShadeMode.Flat.qiqxm());
                    }
                    this.m_view3D.eljkh();
                    this.m_rd.SetViewAndProjectionMatrix(this.m_view3D.m_camera.cjkup);
                }
            }
            if (this.m_view3D.m_bUseFlatShading)
            {
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SHADEMODE, ShadeMode.Gouraud.qiqxm());
            }
            if (this.m_view3D.m_bUseFlatShading)
            {
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SHADEMODE, ShadeMode.Flat.qiqxm());
            }
            // The end state matches the point-line renderer: depth on, identity world, specular
            // off, black ambient, view material and lights off.
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZENABLE, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
            this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, this.m_mtxIdentity);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SPECULARENABLE, false);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.AMBIENT, Arction.RenderingDefinitions.ColorRD.Black.ToArgb());
            this.m_rd.SetMaterial(this.m_view3D.cjkyl);
            this.m_rd.DisableLights();
        }

        /// <summary>
        /// Returns 1 when first has the smaller anuro, so a larger anuro sorts earlier. Equal
        /// values return 0, and List.Sort does not keep their original order.
        /// </summary>
        private int CompareBarsByDistance(fxpmv first, fxpmv second)
        {
            if (first.anuro < second.anuro)
            {
                return 1;
            }
            if (second.anuro < first.anuro)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Draws only the mesh models whose rendering order equals renderingOrder. Calling it once
        /// per order splits the models into separate passes.
        /// </summary>
        private void RenderMeshModels(MeshModelRenderingOrder renderingOrder)
        {
            // The first pass counts matching visible models and rebuilds those flagged with cjkwk
            // or lacking draw data, so the second pass can draw them.
            List<MeshModel> meshModels = this.m_view3D.gxdpq();
            int visibleCount = 0;
            foreach (MeshModel model in meshModels)
            {
                if (model != null && model.m_bVisible && model.m_meshModelRenderingOrder == renderingOrder)
                {
                    if (model.cjkwk || model.cjkwe == null || model.cjkwe.DrawData == null)
                    {
                        model.yvwgk(this.m_view3D);
                        model.imtyj();
                    }
                    visibleCount++;
                }
            }
            // When nothing matches, the method returns before any lights, transforms or sampler
            // states are touched.
            if (visibleCount <= 0)
            {
                return;
            }
            List<Arction.RenderingDefinitions.Light3D> lights = this.dmwqr(this.m_view3D);
            this.m_rd.SetLighting(lights, this.m_view3D.m_camera.cjkuh);
            this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.View, this.m_view3D.m_camera.cjkuf);
            this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.Projection, this.m_view3D.m_camera.cjkui);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZENABLE, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
            // Shared texture sampling for all models: anisotropic magnification and minification
            // with no mip filtering.
            this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BORDERCOLOR, 0);
            this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MAGFILTER, Arction.RenderingDefinitions.TextureFilter.Anisotropic);
            this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MINFILTER, Arction.RenderingDefinitions.TextureFilter.Anisotropic);
            this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MIPFILTER, Arction.RenderingDefinitions.TextureFilter.None);
            foreach (MeshModel meshModel in meshModels)
            {
                // A model whose rebuild still left cjkwe null is skipped here.
                if (meshModel == null || !meshModel.m_bVisible || meshModel.m_meshModelRenderingOrder != renderingOrder || meshModel.cjkwe == null)
                {
                    continue;
                }

                // ColorRD.Empty marks "nothing saved", so only emissive colours actually read
                // below are written back after the draw.
                ColorRD fillEmissive = ColorRD.Empty;
                ColorRD wireframeEmissive = ColorRD.Empty;
                ColorRD highlightEmissive = ColorRD.Empty;
                ColorRD highlightColor = ColorRD.Empty;
                // The model's address mode cjkvx is applied to all three texture coordinates.
                this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSU, meshModel.cjkvx);
                this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSV, meshModel.cjkvx);
                this.m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.ADDRESSW, meshModel.cjkvx);
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, meshModel.m_cull);
                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, meshModel.cjkwj);
                if (meshModel.m_bRenderFill && meshModel.cjkwe != null)
                {
                    fillEmissive = meshModel.cjkwe.Material.material.m_emissiveColor;
                }
                if (meshModel.m_bRenderWireframe)
                {
                    // The wireframe is prepared with imtyn before its emissive colour is read,
                    // since cjkwf may not exist until then.
                    meshModel.imtyn();
                    if (meshModel.cjkwf != null)
                    {
                        wireframeEmissive = meshModel.cjkwf.Material.material.m_emissiveColor;
                    }
                }
                if (meshModel.IsHighlighted())
                {
                    if (meshModel.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        wtefo++;
                        highlightColor = wteew;
                    }
                    else
                    {
                        highlightColor = DefaultColors.gwssh.qiqsc();
                    }
                    if (meshModel.cjkwe != null)
                    {
                        // The highlight is a 25-step gradient from the fill's emissive colour
                        // toward the blink or default colour. It is passed to DrawEngineMesh
                        // rather than written into the material, and stays Empty when the model is
                        // not highlighted.
                        highlightEmissive = meshModel.cjkwe.Material.material.m_emissiveColor.CalculateGradient(highlightColor, 25);
                    }
                }
                if (meshModel.cjkwe != null)
                {
                    this.m_rd.DrawEngineMesh(meshModel.cjkwe, meshModel.cjkwf, meshModel.m_bRenderFill, meshModel.m_bRenderWireframe, meshModel.m_cull, meshModel.m_shadeMode.qiqxm(), highlightEmissive);
                }
                // Writes back the saved fill and wireframe emissive colours in case the draw
                // changed them.
                if (!fillEmissive.IsEmpty)
                {
                    meshModel.cjkwe.Material.material.m_emissiveColor = fillEmissive;
                }
                if (!wireframeEmissive.IsEmpty && meshModel.cjkwf != null)
                {
                    meshModel.cjkwf.Material.material.m_emissiveColor = wireframeEmissive;
                }
            }
            // Resets world, shading, culling and material for later drawing. Lights are left
            // enabled here.
            this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, this.m_mtxIdentity);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SHADEMODE, ShadeMode.Gouraud.qiqxm());
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CULLMODE, Arction.RenderingDefinitions.Cull.None);
            this.m_rd.SetMaterial(this.m_view3D.cjkyl);
        }

        #endregion
        #endregion
    }
}
