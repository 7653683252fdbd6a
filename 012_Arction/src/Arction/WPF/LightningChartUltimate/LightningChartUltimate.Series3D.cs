/*
 * Renders the 3D view's point-line series, bar series and mesh models through the Direct3D 9
 * device in m_rd, and lays out 3D bar series values into groups before they are drawn. Each render
 * method first rebuilds any visible item flagged as modified, attaching it to the 3D view when it
 * has no parent or owner. It then loads lights, view and projection from the view's camera, draws,
 * and resets world transform, specular, ambient and material to identity, off, black and the black
 * material. Titles and value labels are projected to screen points and drawn as 2D text with
 * shadow and background. RenderBarSeries resets the shared bar counters, then calls
 * ComputeBarSeriesGroups to bucket values by index or X and assigns grouped or stacked offsets,
 * while RenderSurfaceSeries3D only pushes fade-away values to the shader effect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Xaml;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.GaugeCharts;
using Arction.WPF.LightningChartUltimate.Series;
using Arction.WPF.LightningChartUltimate.SmithChart;
using Arction.WPF.LightningChartUltimate.ImageProcessingChart;
using Arction.WPF.LightningChartUltimate.PolarChart;
using Arction.WPF.LightningChartUltimate.TernaryChart;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.HistogramChart;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.View2D;
using Arction.WPF.LightningChartUltimate.Views.View3D;

using SharpDX.IO;
using SharpDX.Direct3D;
using SharpDX.Direct3D9;
using DirectInit;
using DirectXCore;
using Arction.WPF.LightningChartUltimate.Series3D;
using Arction.WPF.LightningChartUltimate.Axes3D;

namespace Arction.WPF.LightningChartUltimate
{
#region Public API

    #region Chart control

    /// <summary>
    /// Chart control.
    /// <para>
    /// This chart control can be used in WPF.
    /// </para>
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
    {
        #region View3D

        /// <summary>
        /// Draws one point-line series: points as a pixel cloud or as one lit model per point, then
        /// the line through the effect, then the title, whose text items are returned to the caller
        /// in listDrawObject.
        /// </summary>
        private void RenderPointLineSeries3D(PointLineSeries3D series, out List<TextObjectPaint> listDrawObject)
        {
            // The list is created before the visibility check, so a hidden series still hands back
            // an empty list rather than null.
            listDrawObject = new List<TextObjectPaint>();

            if (!series.m_bVisible)
                return;

            // Only modified series are rebuilt; TrPaint refreshes the geometry used below and the
            // title bounds are emptied so the title is measured again further down.
            if (series.IsModifiedSinceLastPaint)
            {
                if (series.m_parent == null || series.m_owner == null)
                {
                    series.SetSubNodeOwners(this.m_view3D);
                }

                series.TrPaint();

                series.m_title.m_rectTextBounds = RectangleF.Empty;
            }

            // Lights, view and projection come from the shared camera and are set before either
            // points or lines are drawn.
            m_rd.SetLights(this.m_view3D.m_listLights, this.m_view3D.m_camera.m_eyePosition);
            m_rd.m_direct3Device9.SetTransform(TransformState.View, this.m_view3D.m_camera.m_viewMatrix);
            m_rd.m_direct3Device9.SetTransform(TransformState.Projection, this.m_view3D.m_camera.m_projectionMatrix);

            //Draw points
            if (series.m_bPointsVisible)
            {
                PointsRenderOptimization3D pointOptimization = series.m_pointOptimization;

                // Pixels mode sends the whole batch in one point-cloud call; any other mode draws
                // a lit model per point, which needs the material and world transform set for each
                // point.
                if (pointOptimization == PointsRenderOptimization3D.Pixels)
                {
                    m_rd.PointCloud(series.m_batchPoints);
                }
                else
                {
                    Material material = series.m_material.m_d3DMaterial9;

                    Color mouseMovedSingleColor;

                    // A series counts as hovered when it is the view's mouse-over item or has its
                    // own m_isMouseOver set; m_bMouseHighlighted is written on every path so it
                    // follows the current frame.
                    if (series == this.m_view3D.mouseOver.Item || series.m_isMouseOver)
                    {
                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            series.m_bMouseHighlighted = true;
                            // Blink mode increments QZ and takes BZ as the target color; Simple
                            // mode uses the fixed highlight color instead.
                            QZ++;
                            mouseMovedSingleColor = BZ;
                        }
                        else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            series.m_bMouseHighlighted = true;
                            mouseMovedSingleColor = DefaultColors.MouseOverHightLighterColor;
                        }
                        else //None
                        {
                            series.m_bMouseHighlighted = false;
                            // With highlighting off, the target is the material's own emissive
                            // color.
                            mouseMovedSingleColor = material.Emissive.ToColor();
                        }

                        // The emissive color is passed to CalcGradient together with the target
                        // color and the value 50, and the result becomes the new emissive color.
                        material.Emissive = new SharpDX.Color4(ChartTools.CalcGradient(material.Emissive.ToColor(), mouseMovedSingleColor, 50));
                    }
                    else
                    {
                        series.m_bMouseHighlighted = false;
                    }

                    m_rd.m_direct3Device9.Material = material;

                    m_rd.m_direct3Device9.SetRenderState(RenderState.SpecularEnable, true);
                    // Specular and the view's ambient color are on only while the point models
                    // draw; they are reset after the loop.
                    m_rd.m_direct3Device9.SetRenderState(RenderState.Ambient, m_view3D.m_ambientColor.ToArgb());

                    SharpDX.Color4 diffuse = new SharpDX.Color4();

                    // Each point gets its own world matrix from m_aPointTransforms, so that array
                    // and m_aPoints must hold at least m_iPointsInArray entries.
                    for (int i = 0; i < series.m_iPointsInArray; i++)
                    {
                        m_rd.m_direct3Device9.SetTransform(TransformState.World, series.m_aPointTransforms[i]);

                        if (series.m_bIndividualPointColors)
                        {
                            // Byte channels become 0..1 floats, for example A = 255 gives 1.0 and
                            // A = 51 gives 0.2; the updated material is then set again so this
                            // point uses its own diffuse color.
                            diffuse.Alpha = (float)series.m_aPoints[i].Color.A / 255;
                            diffuse.Blue = (float)series.m_aPoints[i].Color.B / 255;
                            diffuse.Red = (float)series.m_aPoints[i].Color.R / 255;
                            diffuse.Green = (float)series.m_aPoints[i].Color.G / 255;

                            material.Diffuse = diffuse;

                            m_rd.m_direct3Device9.Material = material;
                        }

                        // With individual sizes each point draws its own model from
                        // m_aPointModels; otherwise every point reuses the single shared model.
                        if (series.m_bIndividualPointSizes)
                        {
                            m_rd.PointModel(series.m_aPointModels[i]);
                        }
                        else
                        {
                            m_rd.PointModel(series.m_mdPointModel);
                        }
                    }

                    // World identity, specular off, black ambient and the black material are
                    // restored so later draws don't pick up the point settings.
                    m_rd.m_direct3Device9.SetTransform(TransformState.World, this.m_mtxIdentity);
                    m_rd.m_direct3Device9.SetRenderState(RenderState.SpecularEnable, false);
                    m_rd.m_direct3Device9.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());

                    m_rd.m_direct3Device9.Material = this.m_view3D.m_materialBlack;
                }
            }

            //Draw series lines
            if (series.m_bLineVisible)
            {
                // Without an effect the line is still drawn, but with no technique, parameters or
                // pass set here.
                if (m_rd.m_effect != null)
                {
                    m_rd.m_effect.Technique = Direct3DCommon.CreateEffectHandle(25865);

                    // Handles are made from numeric ids; the technique is chosen, then the scalar
                    // values, the camera's view-projection matrix and the eye position are set and
                    // committed before Begin and BeginPass.
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(21400), 0);

                    //Vertices are translated by -half dimensions
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(24941), -this.m_view3D.m_dimensions.m_fX / 2f);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(18950), -this.m_view3D.m_dimensions.m_fY / 2f);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(24950), -this.m_view3D.m_dimensions.m_fZ / 2f);
                    // The flag JY is passed to the shader as 1 or 0.
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(24959), this.JY ? 1 : 0);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(24879), this.m_view3D.m_camera.m_viewProjectionMatrix);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(24918), this.m_view3D.m_camera.m_eyePosition);
                    m_rd.m_effect.CommitChanges();
                    m_rd.m_effect.Begin();

                    m_rd.m_effect.BeginPass(0);
                }

                bool bLineTransformed = false;
                Color drawItemMouseMovedColor = series.m_lineStyle.m_color;

                // Hover handling for the line mirrors the points, but only Blink and Simple
                // recolor it; with None the line keeps its color and bLineTransformed stays false.
                if (series == this.m_view3D.mouseOver.Item || series.m_isMouseOver)
                {
                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        QZ++;
                        drawItemMouseMovedColor = BZ;
                        bLineTransformed = true;
                    }
                    else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        drawItemMouseMovedColor = DefaultColors.MouseOverHightLighterColor;
                        bLineTransformed = true;
                    }
                }

                // The style color is kept so the recolored vertices can be put back after the
                // draw.
                Color lineColor = series.m_lineStyle.m_color; //Keep original color

                // Hover color is written into the vertices, the line is drawn, and the original
                // colors are restored in the same call, so the highlight never persists between
                // frames.
                if (bLineTransformed)
                    m_rd.SetLineColor(series.m_lineVertices, drawItemMouseMovedColor);

                m_rd.PointCloud(series.m_lineVertices);

                if (bLineTransformed)
                {
                    // A multi-color line is rebuilt with TrUpdateMultiColorLineColor, because
                    // writing back the single style color would replace its per-vertex colors.
                    if (series.m_bMultiColorLine)
                        series.TrUpdateMultiColorLineColor();
                    else
                        m_rd.SetLineColor(series.m_lineVertices, lineColor);
                }

                // EndPass and End close the Begin and BeginPass opened above; both checks test the
                // same effect so the pairs match.
                if (m_rd.m_effect != null)
                {
                    m_rd.m_effect.EndPass();
                    m_rd.m_effect.End();
                }
            }

            //Draw title text
            if (series.m_title.m_bVisible)
            {
                // The title's world offset is projected to a screen point and truncated to whole
                // pixels.
                SharpDX.Vector2 pointTitle = this.m_view3D.GetScreenPoint(new SharpDX.Vector3((float)series.m_title.m_worldOffset.X, (float)series.m_title.m_worldOffset.Y, (float)series.m_title.m_worldOffset.Z));
                Point point = new Point((int)pointTitle.X, (int)pointTitle.Y);

                //Draw title text
                if (series.m_title.m_rectTextBounds.IsEmpty)
                {
                    //Create if null
                    if (series.m_title.m_font.m_fontWinforms == null)
                        series.m_title.m_font.CreateWinformsFont();

                    // The text is measured only when the bounds are empty, which happens after a
                    // rebuild or on first draw; the font must exist first, so it is created if
                    // missing.
                    series.m_title.m_rectTextBounds = (RectangleF)m_rd.GetTextBounds(series.m_title.m_strTitleText, series.m_title.m_font.m_fontWinforms);
                }

                //Create if null
                if (series.m_title.m_font.m_fontWinforms == null)
                    series.m_title.m_font.CreateWinformsFont();

                // The text item is centered both ways on the screen point and given the title's
                // angle; the bounds are passed by reference.
                TextObjectPaint drawItemTitleText = new TextObjectPaint(series.m_title, series.m_title, series.m_title.m_strTitleText, 
                    new PointFloat(point.X, point.Y), series.m_title.m_font.m_fontWinforms, series.m_title.m_color, Alignment.Center, Alignment.Center, series.m_title.m_dAngle, ref series.m_title.m_rectTextBounds);

                //Shadow
                listDrawObject.AddRange(series.m_title.m_shadow.GetDrawItemShadow(drawItemTitleText));

                //Text
                listDrawObject.Add(drawItemTitleText);

                // The background rectangle has the measured size and is centered on the point; for
                // example, a 60x20 text at (100, 50) gives a rectangle from (70, 40) to (130, 60).
                RectangleF textRectangleF = new RectangleF(point.X - series.m_title.m_rectTextBounds.Width / 2, point.Y - series.m_title.m_rectTextBounds.Height / 2, series.m_title.m_rectTextBounds.Width, series.m_title.m_rectTextBounds.Height);

                //Background
                DrawRectangle(textRectangleF, new PointFloat(0.5f, 0.5f), series.m_title.m_fill, false, RectangleF.Empty, series.m_title.m_dAngle, series.m_title.m_border.m_style, series.m_title.m_border.m_fWidth, series.m_title.m_border.m_color1, series.m_title.m_border.m_color2, false);
            }

            // DrawObjects is called once the background rectangle has been issued; the title text
            // items themselves go back through listDrawObject.
            m_rd.DrawObjects();
        }

        /// <summary>
        /// Draws all bar series together: their models are merged, depth-sorted and drawn one by
        /// one, so bars from different series interleave in draw order instead of drawing series by
        /// series.
        /// </summary>
        private void RenderBarSeries3D(List<BarSeries3D> listBarSeries)
        {
            List<ModelInstance3D> allTransformedModels = new List<ModelInstance3D>();

            //Calculate all bar models
            foreach (BarSeries3D series in listBarSeries)
            {
                if (!series.m_bVisible)
                    continue;
                
                // Modified series rebuild their transformed models via TrPaint before those models
                // are collected.
                if (series.IsModifiedSinceLastPaint)
                {
                    if (series.m_parent == null || series.m_owner == null)
                    {
                        series.SetSubNodeOwners(this.m_view3D);
                    }

                    series.TrPaint();

                    //Ellipsoid has to compute normals as well so lighting is possible
                    if (series.m_shape == BarShape3D.Ellipsoid)
                    {
                        // Only Bar-type instances of ellipsoid bars get normals computed;
                        // MeshHelper.UpdateNormals also receives the instance's MeshModelBackLink.
                        foreach (ModelInstance3D instance in series.m_listTransformedModels)
                        {
                            if (instance.ObjectType == BarDrawItemType3D.Bar)
                            {
                                instance.Transformed.ComputeNormals();

                                MeshHelper.UpdateNormals(instance.Transformed, instance.MeshModelBackLink);
                            }
                        }
                    }
                }

                allTransformedModels.AddRange(series.m_listTransformedModels);
            }

            //Depth sort models
            foreach (ModelInstance3D instance in allTransformedModels)
            {
                // Depth is computed per instance from the camera eye position before sorting, so
                // the sort reflects the current camera.
                instance.ComputeDepth(this.m_view3D.m_camera.m_eyePosition);
            }

            Comparison<ModelInstance3D> modelComparer = new Comparison<ModelInstance3D>(CompareModelDepth);
            // The comparer puts larger Depth first; List.Sort is not stable, so instances with
            // equal Depth have no fixed order.
            allTransformedModels.Sort(modelComparer);

            m_rd.SetLights(this.m_view3D.m_listLights, this.m_view3D.m_camera.m_eyePosition);
            m_rd.m_direct3Device9.SetTransform(TransformState.View, this.m_view3D.m_camera.m_viewMatrix);
            m_rd.m_direct3Device9.SetTransform(TransformState.Projection, this.m_view3D.m_camera.m_projectionMatrix);
            m_rd.m_direct3Device9.SetRenderState(RenderState.SpecularEnable, true);
            m_rd.m_direct3Device9.SetRenderState(RenderState.Ambient, m_view3D.m_ambientColor.ToArgb());

            Material material;
            Color mouseOverColor;

            // Hover is checked per instance through its owning series, so every bar of a hovered
            // series is highlighted the same way.
            foreach (ModelInstance3D instance in allTransformedModels)
            {
                BarSeries3D series = instance.m_barSeries;

                material = series.m_material.m_d3DMaterial9;

                if (series == this.m_view3D.mouseOver.Item || series.m_isMouseOver)
                {
                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        series.m_bMouseHighlighted = true;
                        // Blink mode increments QZ once per drawn instance, not once per series.
                        this.QZ++;
                        mouseOverColor = this.BZ;
                    }
                    else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        series.m_bMouseHighlighted = true;
                        mouseOverColor = DefaultColors.MouseOverHightLighterColor;
                    }
                    else //None
                    {
                        series.m_bMouseHighlighted = false;
                        mouseOverColor = material.Emissive.ToColor();
                    }

                    material.Emissive = new SharpDX.Color4(ChartTools.CalcGradient(material.Emissive.ToColor(), mouseOverColor, 50));
                }
                else
                {
                    series.m_bMouseHighlighted = false;
                }

                m_rd.m_direct3Device9.Material = material;
                // Each instance supplies its own world matrix; an instance draws either a solid
                // model or, when that is null, a line cloud.
                m_rd.m_direct3Device9.SetTransform(TransformState.World, instance.Matrix_World);

                if (instance.Transformed != null)
                {
                    m_rd.PointModel(instance.Transformed);
                }
                else if (instance.TransformedLine != null)
                {
                    m_rd.PointCloud(instance.TransformedLine);
                }

                // The value label style belongs to the series and is shared by all its bars, so
                // its text is replaced and its bounds emptied for each bar to force a new
                // measurement of that bar's text.
                if (instance.ValueLabel != null)
                {
                    //Calculate label position
                    SharpDX.Vector2 pointTitle = this.m_view3D.GetScreenPoint(instance.DrawLabelPosition.Maximum);

                    series.m_valueLabelStyle.m_strTitleText = instance.ValueLabel;
                    series.m_valueLabelStyle.m_rectTextBounds = RectangleF.Empty;

                    //Shade mode has to be set to Gouraud!
                    if (this.m_view3D.m_bUseFlatShading)
                    {
                        // When flat shading is on, Gouraud is switched on around the 2D label draw
                        // and flat shading is set again afterwards.
                        m_rd.m_direct3Device9.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);
                    }

                    //Draw label by using 2D draw functionality
                    DrawSeriesTitle3DBase(new PointFloat(pointTitle.X, pointTitle.Y), series.m_valueLabelStyle);

                    //Restore flat shading
                    if (m_view3D.m_bUseFlatShading)
                    {
                        m_rd.m_direct3Device9.SetRenderState(RenderState.ShadeMode, ShadeMode.Flat);
                    }
                }

                // Instance titles are drawn only when present and visible, with the same anchor
                // and shading switch as value labels.
                if (instance.Title != null && instance.Title.m_bVisible)
                {
                    //Calculate label position
                    SharpDX.Vector2 pointTitle = this.m_view3D.GetScreenPoint(instance.DrawLabelPosition.Maximum);

                    //Shade mode has to be set to Gouraud!
                    if (m_view3D.m_bUseFlatShading)
                    {
                        m_rd.m_direct3Device9.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);
                    }

                    //Draw label by using 2D draw functionality
                    DrawSeriesTitle3DBase(new PointFloat(pointTitle.X, pointTitle.Y), instance.Title);

                    //Restore flat shading
                    if (m_view3D.m_bUseFlatShading)
                    {
                        m_rd.m_direct3Device9.SetRenderState(RenderState.ShadeMode, ShadeMode.Flat);
                    }
                }
            }

            if (m_view3D.m_bUseFlatShading)
            {
                m_rd.m_direct3Device9.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);
            }

            //Set Flat shading if selected
            if (m_view3D.m_bUseFlatShading)
            {
                m_rd.m_direct3Device9.SetRenderState(RenderState.ShadeMode, ShadeMode.Flat);
            }

            // Device state is reset to identity world, specular off, black ambient and black
            // material for whatever draws next.
            m_rd.m_direct3Device9.SetTransform(TransformState.World, m_mtxIdentity);
            m_rd.m_direct3Device9.SetRenderState(RenderState.SpecularEnable, false);
            m_rd.m_direct3Device9.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
            m_rd.m_direct3Device9.Material = this.m_view3D.m_materialBlack;

            m_rd.DrawObjects();

        }

        /// <summary>
        /// Sorts in descending Depth order: returning 1 when the first is smaller places it later,
        /// so for depths 5, 9 and 2 the order becomes 9, 5, 2.
        /// </summary>
        private int CompareModelDepth(ModelInstance3D instance1, ModelInstance3D instance2)
        {
            if (instance1.Depth < instance2.Depth)
                return 1;
            else if (instance2.Depth < instance1.Depth)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Draws every visible mesh model from the 3D view subset by subset with its materials and
        /// textures.
        /// </summary>
        private void RenderMeshModels()
        {
            List<MeshModel> meshModels = this.m_view3D.GetMeshModels();

            int nVisible = 0;

            foreach (MeshModel meshModel in meshModels)
            {
                if (meshModel.m_bVisible)
                {
                    // A model is rebuilt when modified or when it has no mesh yet, so the mesh
                    // exists before DrawSubset is called.
                    if (meshModel.IsModifiedSinceLastPaint || meshModel.m_mesh == null)
                    {
                        if (meshModel.m_parent == null || meshModel.m_owner == null)
                        {
                            meshModel.SetSubNodeOwners(this.m_view3D);
                        }

                        meshModel.TrPaint();
                    }

                    nVisible++;
                }
            }

            // When nothing is visible the method returns before touching lights or render state,
            // so no reset is needed.
            if (nVisible == 0)
                return;

            m_rd.SetLights(this.m_view3D.m_listLights, this.m_view3D.m_camera.m_eyePosition);

            //View and projection can be set here already, same for all models
            m_rd.m_direct3Device9.SetTransform(TransformState.View, this.m_view3D.m_camera.m_viewMatrix);
            m_rd.m_direct3Device9.SetTransform(TransformState.Projection, this.m_view3D.m_camera.m_projectionMatrix);

            m_rd.m_direct3Device9.SetRenderState(RenderState.SpecularEnable, true);
            m_rd.m_direct3Device9.SetRenderState(RenderState.Ambient, m_view3D.m_ambientColor.ToArgb());
            // Culling is disabled so both faces of mesh triangles draw; it is set back to
            // counterclockwise culling at the end of the method.
            m_rd.m_direct3Device9.SetRenderState(RenderState.CullMode, Cull.None);

            foreach (MeshModel model in meshModels)
            {
                if (!model.m_bVisible)
                    continue;

                m_rd.m_direct3Device9.SetTransform(TransformState.World, model.m_worldMatrix);

                // A model without materials draws nothing; subset i uses material i and texture i,
                // so m_aTextures needs at least as many entries as m_aMaterials.
                if (model.m_aMaterials != null)
                {
                    for (int i = 0; i < model.m_aMaterials.Length; i++)
                    {
                        // A hovered model draws with a new material that copies the subset's
                        // values but sets emissive to white; others use the subset material
                        // unchanged.
                        if (this.m_view3D.mouseOver.Item == (object)model)
                        {
                            Material material = new SharpDX.Direct3D9.Material();
                            material.Ambient = model.m_aMaterials[i].MaterialD3D.Ambient;
                            material.Diffuse = model.m_aMaterials[i].MaterialD3D.Diffuse;
                            material.Emissive = new SharpDX.Color4(System.Drawing.Color.White);
                            material.Power = model.m_aMaterials[i].MaterialD3D.Power;
                            material.Specular = model.m_aMaterials[i].MaterialD3D.Specular;

                            m_rd.m_direct3Device9.Material = material;
                        }
                        else
                        {
                            m_rd.m_direct3Device9.Material = model.m_aMaterials[i].MaterialD3D;
                        }

                        if (model.m_aTextures[i] != null)
                        {
                            m_rd.m_direct3Device9.SetTexture(0, model.m_aTextures[i].m_d3DTexture);
                        }
                        else
                        {
                            // A null texture is bound for subsets without one so they don't draw
                            // with the previous subset's texture.
                            m_rd.m_direct3Device9.SetTexture(0, null);                            
                        }

                        model.m_mesh.DrawSubset(i);
                    }
                }
            }

            // The texture stage is cleared so later draws aren't textured by the last mesh subset.
            m_rd.m_direct3Device9.SetTexture(0, null);

            m_rd.m_direct3Device9.SetTransform(TransformState.World, m_mtxIdentity);
            m_rd.m_direct3Device9.SetRenderState(RenderState.SpecularEnable, false);
            m_rd.m_direct3Device9.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
            m_rd.m_direct3Device9.Material = this.m_view3D.m_materialBlack;

            m_rd.DrawObjects();

            m_rd.m_direct3Device9.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
        }

        /// <summary>
        /// Draws a 3D series or bar title at a screen point as centered 2D text with shadow and
        /// background, and records where it drew for mouse hit testing.
        /// </summary>
        private void DrawSeriesTitle3DBase(PointFloat point, SeriesTitle3DBase drawItemLegendTitleText)
        {
            if (drawItemLegendTitleText.m_font.m_fontWinforms == null)
                drawItemLegendTitleText.m_font.CreateWinformsFont();

            // Bounds are measured only when empty; callers that change the text empty them first,
            // as RenderBarSeries3D does for value labels.
            if (drawItemLegendTitleText.m_rectTextBounds == RectangleF.Empty)
            {
                drawItemLegendTitleText.m_rectTextBounds = (RectangleF)m_rd.GetTextBounds(drawItemLegendTitleText.m_strTitleText, drawItemLegendTitleText.m_font.m_fontWinforms);
            }

            List<TextObjectPaint> listDrawObject = new List<TextObjectPaint>();

            //Create draw object
            TextObjectPaint drawItemTitleText = new TextObjectPaint(drawItemLegendTitleText, drawItemLegendTitleText, drawItemLegendTitleText.m_strTitleText,
                new PointFloat(point.X, point.Y), drawItemLegendTitleText.m_font.m_fontWinforms,
                drawItemLegendTitleText.m_color, Alignment.Center, Alignment.Center, drawItemLegendTitleText.m_dAngle, ref drawItemLegendTitleText.m_rectTextBounds);

            //Hightlight
            if (drawItemLegendTitleText == VY.mouseOver.Item && drawItemLegendTitleText.m_mouseHighlight != MouseOverHighlight.None)
                drawItemTitleText.m_color = GetHighlightedLegendBoxItemColor(drawItemLegendTitleText);

            //Shadow
            listDrawObject.AddRange(drawItemLegendTitleText.m_shadow.GetDrawItemShadow(drawItemTitleText));

            //Text
            listDrawObject.Add(drawItemTitleText);

            // GetDrawOffset gives the actual draw position from the text item and a measurer; the
            // background and hit rectangle are centered on it, not on the point passed in.
            PointFloat drawOffset = GetDrawOffset(drawItemTitleText, new StringMeasurer(m_rd.GetTextBounds));

            RectangleF textRectangleF = new RectangleF(drawOffset.X - drawItemLegendTitleText.m_rectTextBounds.Width / 2, drawOffset.Y - drawItemLegendTitleText.m_rectTextBounds.Height / 2, drawItemLegendTitleText.m_rectTextBounds.Width, drawItemLegendTitleText.m_rectTextBounds.Height);

            //Match-up rectangles
            drawItemLegendTitleText.m_rectDraw.X = (int)textRectangleF.Location.X;
            // The float rectangle is truncated into m_rectDraw before AdjustClickable is called on
            // the title.
            drawItemLegendTitleText.m_rectDraw.Y = (int)textRectangleF.Location.Y;
            drawItemLegendTitleText.m_rectDraw.Width = (int)textRectangleF.Size.Width;
            drawItemLegendTitleText.m_rectDraw.Height = (int)textRectangleF.Size.Height;

            drawItemLegendTitleText.AdjustClickable();

            //Background
            DrawRectangle(textRectangleF, new PointFloat(0.5f, 0.5f), drawItemLegendTitleText.m_fill, false, RectangleF.Empty, drawItemLegendTitleText.m_dAngle, drawItemLegendTitleText.m_border.m_style, drawItemLegendTitleText.m_border.m_fWidth, drawItemLegendTitleText.m_border.m_color1, drawItemLegendTitleText.m_border.m_color2, false);

            // Depth writes are turned off only while the text objects draw so the label leaves no
            // depth values that would hide geometry drawn after it, then turned back on.
            m_rd.m_direct3Device9.SetRenderState(RenderState.ZWriteEnable, false);

            m_rd.DrawObjects(listDrawObject);

            m_rd.m_direct3Device9.SetRenderState(RenderState.ZWriteEnable, true);
        }

        /// <summary>
        /// Only sends fade-away values to the effect: the Z extent of the view as negative and
        /// positive half sizes, a constant 1, and an opacity.
        /// </summary>
        private void RenderSurfaceSeries3D(SurfaceSeries3DBase series)
        {
            //Update shader

            bool bFadeAway = false;
            float opaquity = 0;

            if (series.m_dFadeAway > 0)
            {
                bFadeAway = true;

                // Fade-away is a percentage turned into opacity, then clamped to 0..1; for
                // example, 30 gives 0.7 and 150 gives -0.5, which is clamped to 0.
                opaquity = 1f - ((float)series.m_dFadeAway / 100);

                if (opaquity > 1) opaquity = 1;
                if (opaquity < 0) opaquity = 0;
            }

            // Without an effect nothing is sent; with fade-away off, the opacity value is sent as
            // 1 while the other three values stay the same.
            if (m_rd.m_effect != null)
            {
                if (bFadeAway)
                {
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(25908), -this.m_view3D.m_dimensions.m_fZ / 2f);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(25929), 1.0f);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(25950), this.m_view3D.m_dimensions.m_fZ / 2f);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(25971), opaquity);
                    m_rd.m_effect.CommitChanges();
                }
                else
                {
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(25908), -this.m_view3D.m_dimensions.m_fZ / 2f);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(25929), 1.0f);
                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(25950), this.m_view3D.m_dimensions.m_fZ / 2f);

                    m_rd.m_effect.SetValue(Direct3DCommon.CreateEffectHandle(25971), 1f);
                    m_rd.m_effect.CommitChanges();
                }
            }
        }
        #endregion

        
        #region Render Barchart and 3D data in views

        /// <summary>
        /// Prepares bar layout for the 3D view: it resets and sums the shared bar counters, then
        /// groups values and sets their in-group index and stacking offsets according to the view's
        /// grouping mode.
        /// </summary>
        private void RenderBarSeries(List<BarSeries3D> listBarSeries)
        {
            // An empty list returns at once and leaves the previous counters unchanged.
            if (listBarSeries.Count < 1)
                return;

            //Bar series values for multi bar series
            List<ViewAxisBarGroup> groupings = null;

            //Reset
            m_view3D.m_barViewOptions.m_iBarSeriesVisibleCount = 0;
            // Counters live in the view's bar options and are summed anew from zero on each call,
            // so they only reflect series visible now.
            m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalWidth = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarCount = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount = 0;

            //Also calculate visible, total width and total bar count parameters
            foreach (BarSeries3D series in listBarSeries)
            {
                if (!series.m_bVisible)
                    continue;

                if (series.m_parent == null || series.m_owner == null)
                {
                    series.SetSubNodeOwners(this.m_view3D);
                }

                m_view3D.m_barViewOptions.m_iBarSeriesVisibleCount++;

                // Total width counts every bar plus one spacing between neighbors; for example, 5
                // bars of width 2 with spacing 1 add 5 * 2 + 4 * 1 = 14.
                m_view3D.m_barViewOptions.m_dBarSeriesTotalWidth += series.m_dBarWidth * series.m_iPointsInArray + (series.m_iPointsInArray - 1f) * m_view3D.m_barViewOptions.m_dBarSpacing;
                m_view3D.m_barViewOptions.m_dBarSeriesTotalBarCount += series.m_iPointsInArray;

                if (m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount < series.m_iPointsInArray)
                    m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount = series.m_iPointsInArray;
            }

            switch (m_view3D.m_barViewOptions.m_enumViewGrouping)
            {
                case BarViewGrouping3D.GroupedIndexedFitWidth:
                case BarViewGrouping3D.GroupedIndexed:
                case BarViewGrouping3D.GroupedByXValue:

                    // Grouped modes put each group's values side by side: gap count grows by
                    // values minus one per group, each value gets its position in the group as
                    // index, and stacking offset is zero.
                    groupings = ComputeBarSeriesGroups(listBarSeries);

                    for (int i = groupings.Count, j = 0; j < i; j++)
                    {
                        double avgBarExtraWide = 0;
                        m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount += groupings[j].m_listBarSeriesValues.Count - 1;

                        int count = groupings[j].m_listBarSeriesValues.Count;
                        for (int k = 0; k < count; k++)
                        {
                            avgBarExtraWide += groupings[j].m_dPosition;

                            BarSeriesValue3D s = groupings[j].m_listBarSeriesValues[k];
                            s.IndexInGroup = k;
                            s.m_dOffsetSibling = 0;
                        }
                        
                        // m_dPosition is added once per value and divided by that same count, so
                        // the result equals the position itself.
                        groupings[j].m_dPosition = avgBarExtraWide / count;
                    }

                    break;
                case BarViewGrouping3D.StackedIndexed:
                case BarViewGrouping3D.StackedByXValue:

                    // Stacked modes give each value the running sum of the Y values before it in
                    // the group, and index 0 so they share one slot; for Y values 3, 5 and 2 the
                    // offsets are 0, 3 and 8.
                    groupings = ComputeBarSeriesGroups(listBarSeries);

                    for (int i = groupings.Count, j = 0; j < i; j++)
                    {
                        double d = 0;
                        for (int n = groupings[j].m_listBarSeriesValues.Count, z = 0; z < n; z++)
                        {
                            BarSeriesValue3D c = groupings[j].m_listBarSeriesValues[z];
                            c.m_dOffsetSibling = d;
                            c.IndexInGroup = 0;

                            d += c.Y;
                        }
                    }

                    break;

                case BarViewGrouping3D.StackedStretchedToSum:

                    // Stretched-to-sum stacks the same running offsets but leaves IndexInGroup as
                    // ComputeBarSeriesGroups set it.
                    groupings = ComputeBarSeriesGroups(listBarSeries);

                    for (int i = groupings.Count, j = 0; j < i; j++)
                    {
                        double d = 0;
                        for (int n = groupings[j].m_listBarSeriesValues.Count, z = 0; z < n; z++)
                        {
                            BarSeriesValue3D c = groupings[j].m_listBarSeriesValues[z];
                            c.m_dOffsetSibling = d;
                            d += c.Y;
                        }
                    }

                    break;
                case BarViewGrouping3D.Manhattan:

                    // Manhattan mode builds no groups; visible series are numbered 0, 1, 2 and so
                    // on in list order, hidden series are skipped and keep their old index.
                    int counter = 0;
                    for (int i = listBarSeries.Count, j = 0; j < i; j++)
                    {
                        if (listBarSeries[j].m_bVisible)
                        {
                            listBarSeries[j].m_iManhattanDisplayOrderIndex = counter++;
                        }       
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds bar groups from the visible series: by value index in indexed modes, by equal X
        /// in by-X modes; each group records its position, total width, total absolute Y and its
        /// values, and each value gets a back-link and horizontal offset.
        /// </summary>
        internal List<ViewAxisBarGroup> ComputeBarSeriesGroups(List<BarSeries3D> listBarSeries)
        {
            List<ViewAxisBarGroup> listGroup = new List<ViewAxisBarGroup>();

            //Per each sibling find the longest series
            int numberOfBarSeries = 0;
            // The loop bound is the longest m_aValues length among visible series, while each
            // series contributes only its first m_iPointsInArray values.
            foreach (BarSeries3D series in listBarSeries)
            {
                if (series.m_bVisible && series.m_aValues != null)
                    numberOfBarSeries = numberOfBarSeries < series.m_aValues.Length ? series.m_aValues.Length : numberOfBarSeries;
            }

            int i = 0;
            double viewValue = 0;

            //Go trough all series values and group them
            switch (m_view3D.m_barViewOptions.m_enumViewGrouping)
            {
                case BarViewGrouping3D.StackedIndexed:
                case BarViewGrouping3D.StackedStretchedToSum:
                case BarViewGrouping3D.GroupedIndexedFitWidth:
                case BarViewGrouping3D.GroupedIndexed:
                    {
                        int nIndexer = 0;
                        // Indexed modes make one group per value index i, holding the i-th value
                        // of each visible series that has more than i points.
                        while (i < numberOfBarSeries)
                        {
                            ViewAxisBarGroup bsvg = new ViewAxisBarGroup();

                            for (int n = listBarSeries.Count, j = 0; j < n; j++)
                            {
                                if (listBarSeries[j].m_bVisible && i < listBarSeries[j].m_iPointsInArray)
                                {
                                    // Position is a running counter that advances only when a
                                    // group gets values, so positions stay consecutive even if
                                    // some indices are empty.
                                    bsvg.m_dPosition = nIndexer;

                                    // Offsets within a group add up bar widths in series order;
                                    // with widths 1 and 2 the first value gets offset 0 and the
                                    // second 1.
                                    listBarSeries[j].m_aValues[i].OffsetInViewAxis = viewValue;

                                    // Group value sums absolute Ys, so -3 and 4 give 7.
                                    bsvg.m_dValue += System.Math.Abs(listBarSeries[j].m_aValues[i].Y);

                                    bsvg.m_listBarSeriesValues.Add(listBarSeries[j].m_aValues[i]);
                                    bsvg.m_dBarTotalWidth += listBarSeries[j].m_dBarWidth;

                                    listBarSeries[j].m_aValues[i].m_barGroup = bsvg;

                                    viewValue += listBarSeries[j].m_dBarWidth;
                                }
                            }

                            // Empty groups are dropped; viewValue is reset to zero for the next
                            // index.
                            if (bsvg.m_listBarSeriesValues.Count > 0)
                            {
                                listGroup.Add(bsvg);

                                nIndexer++;

                                viewValue = 0;
                            }

                            i++;
                        }

                        break;
                    }

                case BarViewGrouping3D.StackedByXValue:
                case BarViewGrouping3D.GroupedByXValue:
                    {
                        // By-X modes match each value against existing groups by exact double
                        // equality of X; the first match takes it, otherwise a new group starts at
                        // that X.
                        for (int j = listBarSeries.Count, t = 0; t < j; t++)
                        {
                            if (listBarSeries[t].m_bVisible)
                            {
                                i = 0;
                                while (i < listBarSeries[t].m_iPointsInArray)
                                {
                                    bool bSet = false;
                                    foreach (ViewAxisBarGroup axis in listGroup)
                                    {
                                        if (axis.m_dPosition == listBarSeries[t].m_aValues[i].X)
                                        {
                                            bSet = true;

                                            axis.m_dValue += System.Math.Abs(listBarSeries[t].m_aValues[i].Y);

                                            // A value's index in its group is its arrival order,
                                            // which follows series order and then value order.
                                            listBarSeries[t].m_aValues[i].IndexInGroup = axis.m_listBarSeriesValues.Count;
                                            axis.m_listBarSeriesValues.Add(listBarSeries[t].m_aValues[i]);
                                            axis.m_dBarTotalWidth += listBarSeries[t].m_dBarWidth;

                                            listBarSeries[t].m_aValues[i].m_barGroup = axis;

                                            break;
                                        }
                                    }

                                    if (!bSet)
                                    {
                                        // A new group starts with this value as index 0 and takes
                                        // its position, absolute Y and bar width from it.
                                        ViewAxisBarGroup bsg = new ViewAxisBarGroup();
                                        listBarSeries[t].m_aValues[i].IndexInGroup = 0;
                                        bsg.m_dPosition = listBarSeries[t].m_aValues[i].X;
                                        bsg.m_dValue = Math.Abs(listBarSeries[t].m_aValues[i].Y);
                                        bsg.m_listBarSeriesValues.Add(listBarSeries[t].m_aValues[i]);
                                        bsg.m_dBarTotalWidth = listBarSeries[t].m_dBarWidth;
                                        listBarSeries[t].m_aValues[i].m_barGroup = bsg;
                                        listGroup.Add(bsg);
                                    }

                                    i++;
                                }
                            }
                        }

                        //Calculate offset for every bar
                        for (int n = listGroup.Count, j = 0; j < n; j++)
                        {
                            // Offsets are computed after all values are placed, from the widths of
                            // each value's own series; values from widths 2 and 3 at the same X
                            // get offsets 0 and 2.
                            ViewAxisBarGroup grp = listGroup[j];
                            double offsetB = 0;
                            for (int d = grp.m_listBarSeriesValues.Count, e = 0; e < d; e++)
                            {
                                grp.m_listBarSeriesValues[e].OffsetInViewAxis = offsetB;
                                offsetB += grp.m_listBarSeriesValues[e].m_barSeries.m_dBarWidth;
                            }
                        }

                        break;
                    }
            }

            // Groups come back in creation order: index order for indexed modes and first-seen X
            // order for by-X modes, not sorted by X.
            return listGroup;
        }
        #endregion
    }

    #endregion

#endregion
}
