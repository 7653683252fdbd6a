/*
 * Finds the 3D data point nearest the mouse, formats its X, Y and Z labels, and builds the draw
 * data for the haircross lines, axis value indicators and tracking point in a View3D.
 * ApplyNearestDataPoint drives each update. It picks a winner among visible, tracking-enabled
 * series, polygons and mesh models, then calls DrawResultString, UpdateLabelValues, DrawHaircross
 * and DrawTrackingPoint. Those methods fill m_currentDrawData, which the Render methods later draw
 * between PrepareHaircrossDrawing and RestoreEngineAfterHaircrossRendering. The nested
 * DataCursorHaircrossNode3D caches the 19 screen-space vertices the haircross is built from. It
 * reads the cursor's current series and indicator settings, so DrawHaircross must Reset it before
 * asking for vertices.
 */
namespace Arction.Wpf.Charting.DataCursor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.Series3D;
    using Arction.Wpf.Charting.Views.View3D;
    using Arction.Wpf.Charting.Views.ViewXY;
    using Arction.Wpf.Charting.TypeConverters;
    using PointFloat = Arction.RenderingDefinitions.PointFloat;
    using Light3D = Arction.RenderingDefinitions.Light3D;

    /// <summary>
    /// DataCursor shows information about the closest data value to the mouse cursor.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("DataCursor shows information about the closest data value to the mouse cursor.")]
    public partial class DataCursor3D : DataCursor
    {
        #region Fields

        /// <summary>
        /// Tracking point style.
        /// </summary>
        internal Arction.Wpf.Charting.Views.View3D.PointStyleBasic3D m_trackingPointStyle;

        /// <summary>
        /// Haircross line style.
        /// </summary>
        internal LineStyle m_lineStyle;

        /// <summary>
        /// Stores the draw data for the current data.
        /// </summary>
        [NonSerialized]
        internal DataCursorDrawData3D m_currentDrawData;

        /// <summary>
        /// View3D.
        /// </summary>
        [NonSerialized]
        private Arction.Wpf.Charting.Views.View3D.View3D m_view;

        /// <summary>
        /// Haircross lines' node.
        /// </summary>
        [NonSerialized]
        internal DataCursorHaircrossNode3D m_haircrossNode;

        /// <summary>
        /// Effect.
        /// </summary>
        [NonSerialized]
        int m_iEffectId;

        /// <summary>
        /// Effect.
        /// </summary>
        [NonSerialized]
        int m_iEffectVersion;

        /// <summary>
        /// Effect.
        /// </summary>
        [NonSerialized]
        int m_iEffectColor;

        #endregion Fields

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataCursor3D"/> class.
        /// </summary>
        public DataCursor3D()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataCursor3D"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public DataCursor3D(IChartNode owner)
            : base(owner)
        {
            // Sets up draw data, the haircross node and both styles, so every constructor path
            // leaves these fields non-null until FreeData or Dispose clears them.
            InitDataCursor3D();
        }

        #endregion Constructors and Destructor

        #region Fields

        /// <summary>
        /// Axis indicator width.
        /// </summary>
        internal double m_dAxisIndicatorWidth = 2.5;

        /// <summary>
        /// Axis indicator length.
        /// </summary>
        internal double m_dAxisIndicatorLength = 5.0;

        /// <summary>
        /// Indicates whether label indicators should be rendered inside or outside.
        /// </summary>
        internal bool m_bLabelIndicatorInside = true;

        /// <summary>
        /// Vertical displacement.
        /// Helps to prevent z back-fighting.
        /// </summary>
        [NonSerialized]
        private float m_fVerticalDisplacement = 0.55F;

        /// <summary>
        /// X value for the indicator.
        /// </summary>
        [NonSerialized]
        private string m_strValueIndicatorXValue = "";

        /// <summary>
        /// Y value for the indicator.
        /// </summary>
        [NonSerialized]
        private string m_strValueIndicatorYValue = "";

        /// <summary>
        /// Z value for the indicator.
        /// </summary>
        [NonSerialized]
        private string m_strValueIndicatorZValue = "";

        #endregion Fields

        #region Methods

        /// <summary>
        /// Initialize.
        /// </summary>
        private void InitDataCursor3D()
        {
            // This object is the shared scratch area. The Draw methods fill it and the Render
            // methods read it, so it must exist before the first mouse update.
            m_currentDrawData = new DataCursorDrawData3D();
            // The node is built with this cursor as owner. At this point the cursor's own owner
            // may still be null, so the node's view is refreshed later through TDC.
            m_haircrossNode = new DataCursorHaircrossNode3D(this);

            // Create line style.
            m_lineStyle = new LineStyle(this) { m_enumPattern = LinePattern.Dot };

            // Create tracking point style.
            m_trackingPointStyle = new Arction.Wpf.Charting.Views.View3D.PointStyleBasic3D(this);
            // The tracking point defaults to a sphere with detail level 20 and a size of 2 on each
            // axis. DrawTrackingPoint copies the style's shape data and diffuse colour into the
            // point draw data.
            m_trackingPointStyle.m_shape = Arction.RenderingDefinitions.PointShape3D.Sphere;
            m_trackingPointStyle.m_iDetailLevel = 20;
            double dSize = 2;
            m_trackingPointStyle.m_size = new SizeDoubleXYZ(dSize, dSize, dSize);
            // AllocateData has an empty body, so this call adds no state beyond the fields set
            // above.
            AllocateData();
        }

        /// <summary>
        /// Sets chart node owner.
        /// </summary>
        /// <param name="iOwner">Owner.</param>
        internal override bool TDC(IChartNodeInt iOwner)
        {
            // The base call rebinds the owner first. The view is then re-read from the new owner,
            // because methods such as GetPixelLocation calls and PrepareHaircrossDrawing use
            // m_view directly.
            bool ret = base.TDC(iOwner);
            m_view = this.m_owner as Views.View3D.View3D;
            if (this.m_results != null)
            {
                // Each child is re-pointed at this cursor. The returned flags are OR-ed so the
                // method reports true if the base or any child reported true.
                ret |= m_results.SetOwner(this);
            }

            if (this.m_trackingPointStyle != null)
            {
                ret |= m_trackingPointStyle.SetOwner(this);
            }

            if (this.m_haircrossNode != null)
            {
                ret |= this.m_haircrossNode.SetOwner(this);
            }

            // The result is true when at least one of the SetOwner calls, or the base call,
            // returned true.
            return ret;
        }

        /// <summary>
        /// Allocates memory for internal data structures.
        /// </summary>
        private void AllocateData()
        {
        }

        /// <summary>
        /// Free-allocated resources.
        /// Can only be called by chart.
        /// </summary>
        /// <param name="bFinal">Finalizing parent.</param>
        internal override void FreeData(bool bFinal)
        {
            // The draw data's own resources are released only on a final free. In both cases the
            // reference is dropped, and ApplyNearestDataPoint recreates an empty
            // DataCursorDrawData3D on the next mouse update.
            if (bFinal && this.m_currentDrawData != null)
            {
                this.m_currentDrawData.FreeDrawData();
            }

            m_currentDrawData = null;
        }

        /// <summary>
        /// Frees dynamically allocated GDI and other unmanaged resources.
        /// By using context it is possible to dispose only renderer or node specific resources.
        /// </summary>
        /// <param name="context">Type of resources to free.</param>
        internal override void FreeDrawData(ResourceContext context)
        {
            base.FreeDrawData(context);

            // Only a renderer-level free also throws away the current cursor draw data. Other
            // contexts leave it for reuse after the base class has freed its part.
            if (context == ResourceContext.Renderer)
            {
                FreeData(true);
            }
        }

        /// <summary>
        /// Returns the color for base object.
        /// </summary>
        /// <param name="node">Node.</param>
        /// <returns></returns>
        internal override ColorRD GetBaseColor(ChartNode node)
        {
            // White is the fallback for any node that is not a series, polygon or mesh model. It
            // is also used for a mesh model that has no materials and does not render as
            // wireframe.
            ColorRD color = ColorRD.White;

            SeriesBase3D series = node as SeriesBase3D;

            if (series != null)
            {
                color = series.GetPrimaryColor();
            }
            else
            {
                Polygon3D polygon = node as Polygon3D;

                if (polygon != null)
                {
                    // For polygons the colour comes from the material's UI diffuse colour,
                    // converted to ColorRD.
                    color = polygon.m_material.m_diffuseColorUI.ToColorRD();
                }
                else
                {
                    MeshModel meshModel = node as MeshModel;

                    if (meshModel != null)
                    {
                        // A mesh model uses its first material's diffuse colour. The wireframe
                        // colour is used only when the material array is null or empty and
                        // wireframe rendering is on.
                        if (meshModel.m_materials != null && meshModel.m_materials.Length > 0)
                        {
                            color = meshModel.m_materials[0].m_diffuseColor;
                        }
                        else if (meshModel.m_bRenderWireframe)
                        {
                            color = meshModel.m_wireframeColor;
                        }
                    }
                }
            }

            return color;
        }

        /// <summary>
        /// Returns the font color for base object.
        /// </summary>
        /// <param name="node">Node.</param>
        /// <returns></returns>
        internal override ColorRD GetBaseFontColor(ChartNode node)
        {
            // Black is only a placeholder here. The final branch replaces it with the base class
            // result for any node that is not a series.
            ColorRD color = Arction.RenderingDefinitions.ColorRD.Black;

            SeriesBase3D series = node as SeriesBase3D;

            // Series must be managed in a special way since the color can change depending on its value.
            if (series != null)
            {
                // Series report their own font colour because, as the comment above notes, it can
                // depend on the value.
                color = series.GetPrimaryFontColor();
            }
            else
            {
                BarSeries3D barSeries = node as BarSeries3D;

                if (barSeries != null)
                {
                    color = barSeries.GetPrimaryFontColor();
                }
                else
                {
                    // Polygons, mesh models and any other node type fall through to the base
                    // DataCursor font colour.
                    color = base.GetBaseFontColor(node);
                }
            }

            return color;
        }

        /// <summary>
        /// Creates the tracking point draw data.
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="point"></param>
        internal override void DrawTrackingPoint(IRenderingEngine engine, PointFloat point)
        {
            // The early exit leaves m_trackingPointDrawData as it was, so RenderTrackingPoint
            // would draw whatever draw data was built last.
            if (!this.m_bShowTrackingPoint)
            {
                return;
            }

            // Value in axes' values.
            AxisX3D axisX;
            AxisY3D axisY;
            AxisZ3D axisZ;
            // The position comes from m_nearestDataPoint in axis values, mapped with the owning
            // node's axes. The screen point passed in is not used, so ApplyNearestDataPoint must
            // store the nearest point and node before calling this.
            GetAxis(m_currentDrawData.m_series, out axisX, out axisY, out axisZ);
            // GetPixelLocation maps the X, Y and Z axis values to a position in the view's 3D
            // space. That is the space the point draw data and the camera matrix expect.
            SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY, axisZ, m_currentDrawData.m_nearestDataPoint);

            // The shape data carries the sphere shape and size. Its primary colour is replaced by
            // the style's material diffuse colour in pixel form, which is the single per-point
            // colour passed below.
            PointShapeData shapeData = this.m_trackingPointStyle.GetShapeData();
            shapeData.color1 = this.m_trackingPointStyle.m_material.m_diffuseColorUI.ToPixel();

            // A one-element array of each kind builds draw data for exactly one point, with a unit
            // scale vector of (1, 1, 1). The ref argument lets the engine reuse or replace the
            // previous draw data.
            engine.MakePointDrawData3D(
                ref m_trackingPointDrawData,
                new SharpDX.Vector3[] { pt },
                new int[] { shapeData.color1 },
                null,
                new SharpDX.Vector3[] { new SharpDX.Vector3(1F, 1F, 1F) },
                shapeData,
                false);
        }

        /// <summary>
        /// Sets engine to a state to render a haircross.
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="bUse3D">Use lighting.</param>
        internal void PrepareHaircrossDrawing(IRenderingEngine engine, bool bUse3D)
        {
            // Set margins.
            engine.SetMargins(m_view.m_iMarginLeft, m_view.m_iMarginTop, m_view.m_iMarginRight, m_view.m_iMarginBottom);

            // Enable Z-buffering.
            engine.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);

            // Enable Z-writing.
            engine.SetRenderState(RenderState.ZWriteEnable, true);

            // Viewport rectangle.
            RectangleRD viewport = m_view.viewRectangle;
            // The viewport and the clip rectangle are both set to the view rectangle, so haircross
            // output is limited to the 3D view's area.
            engine.SetViewPort(viewport);

            // Clip rectangle.
            engine.SetClipRect(viewport);

            // Perspective.
            m_view.UpdateCameraViewAndProjectionMatrices();
            // The camera matrices are refreshed before they are handed to the engine. This keeps
            // the haircross in step with any camera change made since the last frame.
            engine.PrepareFor3D(this.m_view.m_bUseFlatShading);
            engine.SetViewAndProjectionMatrix(this.m_view.m_camera.viewAndProjectionMatrix);

            // Anti-alias enabled.
            engine.EnableAntiAlias(true);

            // Culling.
            engine.SetRenderState(RenderState.CullMode, Cull.None);

            // Lighting.
            if (bUse3D)
            {
                // World lights and the camera position are set only for lit drawing, which
                // RenderTrackingPoint uses. Lines and indicators are drawn with bUse3D false, so
                // they skip lighting.
                List<Light3D> lights = LightningChart.WorldLights3D(this.m_view);
                engine.SetLighting(lights, this.m_view.m_camera.position);
            }

            // Flat rendering, specular and lighting are all switched together from bUse3D. Ambient
            // is forced to black, so an unlit draw shows only the raw vertex or material colour.
            this.m_chart.SetFlatRendering(!bUse3D);

            engine.SetRenderState(RenderState.SpecularEnable, bUse3D);
            engine.SetRenderState(RenderState.Ambient, ColorRD.Black.Color);
            engine.SetRenderState(RenderState.Lighting, bUse3D);
        }

        /// <summary>
        /// Restores engine after haircross rendering.
        /// </summary>
        /// <param name="engine"></param>
        internal void RestoreEngineAfterHaircrossRendering(IRenderingEngine engine)
        {
            // Each Render method in this class ends here, so the engine returns to 2D XY drawing
            // state after every haircross, indicator or tracking point pass.
            engine.InitializeXYDraw();
        }

        /// <summary>
        /// Sets the X, Y and Z label values of the given node.
        /// </summary>
        internal void UpdateLabelValues(ChartNode node)
        {
            // A null node, for example when no tracked object was found, sets no label values.
            if (node == null)
            {
                return;
            }

            // either series or 3D object
            List<string> listLabelValues;
            // The display name is chosen by node type. Series use their series name, and polygons
            // and mesh models fall back through several sources until one is non-empty.
            SeriesBase3D series = node as SeriesBase3D;

            string strObjectName = null;

            if (series != null)
            {
                strObjectName = series.GetSeriesName();
            }
            else
            {
                Polygon3D polygon = node as Polygon3D;

                if (polygon != null)
                {
                    // For a polygon the Tag text is tried first, then the polygon's ToString
                    // result.
                    if (polygon.Tag != null)
                    {
                        strObjectName = polygon.Tag.ToString();
                    }

                    if (string.IsNullOrEmpty(strObjectName))
                    {
                        strObjectName = polygon.ToString();

                        if (string.IsNullOrEmpty(strObjectName))
                        {
                            // The last resort is the polygon's index in the view's polygon list.
                            // IndexOf returns -1 if the polygon is not in that list, which gives
                            // "Polygon--1".
                            strObjectName = String.Format("Polygon-{0}", m_view.m_listPolygons.IndexOf(polygon));
                        }
                    }
                }
                else
                {
                    MeshModel meshModel = node as MeshModel;

                    if (meshModel != null)
                    {
                        // For a mesh model the file name without extension is tried first, then
                        // the Tag text, then the list index in the same way as for polygons.
                        strObjectName = System.IO.Path.GetFileNameWithoutExtension(meshModel.m_strModelFileName);

                        if (string.IsNullOrEmpty(strObjectName))
                        {
                            if (meshModel.Tag != null)
                            {
                                strObjectName = meshModel.Tag.ToString();
                            }

                            if (string.IsNullOrEmpty(strObjectName))
                            {
                                strObjectName = String.Format("MeshModel-{0}", m_view.m_listMeshModels.IndexOf(meshModel));
                            }
                        }
                    }
                }
            }

            // All three labels come from m_currentDrawData, which DrawResultString filled for the
            // winning point. Tied objects therefore receive the same X, Y and Z strings as the
            // winner.
            listLabelValues = new List<string>();
            listLabelValues.Add(this.m_currentDrawData.m_strLabelX);
            SetLabelValue(node, strObjectName, "XValue", listLabelValues);

            // One list is reused for the three calls and cleared each time, so each SetLabelValue
            // call sees exactly one string.
            listLabelValues.Clear();
            listLabelValues.Add(this.m_currentDrawData.m_strLabelY);
            SetLabelValue(node, strObjectName, "YValue", listLabelValues);


            listLabelValues.Clear();
            listLabelValues.Add(this.m_currentDrawData.m_strLabelZ);
            SetLabelValue(node, strObjectName, "ZValue", listLabelValues);
        }

        /// <summary>
        /// Sets the effect parameters.
        /// </summary>
        /// <param name="lX">Effect id.</param>
        /// <param name="lY">Effect version.</param>
        /// <param name="iColor">Effect color.</param>
        internal void SetEffectParameters(int lX, int lY, int iColor)
        {
            // These three values are read only when DataCursorHaircrossNode3D_OnRenderWithFade
            // loads the effect. Once an effect is loaded, new values set here are not passed to it
            // by this code.
            this.m_iEffectId = lX;
            this.m_iEffectVersion = lY;
            this.m_iEffectColor = iColor;
        }

        /// <summary>
        /// Sets up the fader effect.
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="faderColor">Fader color.</param>
        private void DataCursorHaircrossNode3D_OnRenderWithFade(IRenderingEngine engine, ColorRD faderColor)
        {
            // The effect is loaded lazily on first use, from the Simple_3D flags plus the stored
            // id, version and colour with a trailing zero. Later calls skip loading while
            // CurrentEffectLoaded stays true.
            if (!engine.CurrentEffectLoaded())
            {
                engine.CurrentEffectSet
                (
                    engine.LoadEffect
                    (
                        EffectFlags.Simple_3D,
                        new int[] { m_iEffectId, m_iEffectVersion, m_iEffectColor, 0 }
                    )
                );
            }

            // The check is repeated because the load above may fail. In that case no technique or
            // values are set and RenderExpanse is not called.
            if (engine.CurrentEffectLoaded())
            {
                // The technique and parameters are set every call, since the camera matrix, camera
                // position and fader colour can change between frames.
                engine.CurrentEffectSetTechnique(kQFaderEffectTechnique);
                engine.CurrentEffectSetValue(kQFaderEffectParamCitizenView, m_view.m_camera.viewAndProjectionMatrix);
                engine.CurrentEffectSetValue(kQFaderEffectParamCameraPos, m_view.m_camera.position);
                engine.CurrentEffectSetValue(kQFaderEffectParam1stPersonPositionX, 0);
                engine.CurrentEffectSetValue(kQFaderEffectParam1stPersonPositionY, 0);
                engine.CurrentEffectSetValue(kQFaderEffectParamColorRGBASafe, faderColor.ToRawColor4());

                // The world bounds origin is minus half the view dimensions on each axis. For a
                // width of 100, height of 60 and depth of 40 it is (-50, -30, -20).
                engine.CurrentEffectSetValue(kQFaderEffectParamWorldBoundsOriginX, (float)(-this.m_view.m_dimensions.m_dWidth / 2.0));
                engine.CurrentEffectSetValue(kQFaderEffectParamWorldBoundsOriginY, (float)(-this.m_view.m_dimensions.m_dHeight / 2.0));
                engine.CurrentEffectSetValue(kQFaderEffectParamWorldBoundsOriginZ, (float)(-this.m_view.m_dimensions.m_dDepth / 2.0));

                // This passes 1 or 0 according to whether the chart uses an RGBA16 texture map.
                engine.CurrentEffectSetValue(kQFaderEffectParamColorRGBASafeHasAlphaChannel, this.m_chart.m_bRgba16TextureMapUsed ? 1 : 0);

                // The range is passed as reciprocals. With a colour range start of 0.5 and end of
                // 2, the vector is (0.5, 2).
                engine.CurrentEffectSetValue(kQFaderEffectParamColorRGBAValueRange, new SharpDX.Vector2(1.0F / this.m_chart.m_fColorRangeEnd, 1.0F / this.m_chart.m_fColorRangeStart));

                engine.CurrentEffectSetValue(kQFaderEffectParamColorRGBASafeRemap, new SharpDX.Mathematics.Interop.RawColor4(0f, 0f, 0f, 0f));

                // All the values above are committed in one step before RenderExpanse draws with
                // this effect active.
                engine.CurrentEffectCommitChanges();


                this.m_chart.RenderExpanse(this.m_view);
            }
        }

        /// <summary>
        /// Renders the tracking point.
        /// </summary>
        /// <param name="engine">Engine.</param>
        internal override void RenderTrackingPoint(IRenderingEngine engine)
        {
            // The tracking point is the only haircross element drawn with lighting, so it passes
            // true here.
            PrepareHaircrossDrawing(engine, true);

            RenderingEngineBase.Material material = m_trackingPointStyle.m_material.m_materialDesc;
            // On DirectX 9 the point is drawn inside the fader effect's pass 0, coloured by the
            // material's specular colour. Other versions draw it with the material alone.
            bool bDx9 = engine.GetDirectX() == 9;

            if (bDx9)
            {
                DataCursorHaircrossNode3D_OnRenderWithFade(engine, material.m_specularColor);
                engine.CurrentEffectBegin();
                engine.CurrentEffectBeginPass(0);
            }

            // The material is set before drawing in both paths, so the lit sphere uses the
            // tracking point style's material.
            engine.SetMaterial(material);
            engine.DrawWithDrawData(m_trackingPointDrawData);

            if (bDx9)
            {
                // EndPass and End pair with the Begin calls above, and they run only on the same
                // DirectX 9 path.
                engine.CurrentEffectEndPass();
                engine.CurrentEffectEnd();
            }

            // The engine is restored whether or not the DirectX 9 effect path was taken.
            RestoreEngineAfterHaircrossRendering(engine);
        }

        /// <summary>
        /// Gets nearest point. Returned PointFloat coordinates are expressed in pixels.
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="pt"></param>
        /// <param name="hit">Hit.</param>
        /// <returns>Screen location of the nearest data point.</returns>
        internal override PointFloat ApplyNearestDataPoint(IRenderingEngine engine, PointFloat pt, bool hit)
        {
            // FreeData nulls this object, so it is recreated here before the search writes into
            // it.
            if (this.m_currentDrawData == null)
            {
                this.m_currentDrawData = new DataCursorDrawData3D();
            }

            // A world ray is cast through the mouse pixel, and a synthetic Moved event is built at
            // the same coordinates for the view's nearest-hit search.
            SharpDX.Ray ray = this.m_view.GetWorldRay(new SharpDX.Vector2(pt.X, pt.Y));
            UserInteractiveDeviceEventArgs eventArgs = new UserInteractiveDeviceEventArgs
            (
                UserInteractiveDeviceButton.None,
                UserInteractiveDeviceButtonState.Pressed,
                new CoordXY(pt.X, pt.Y),
                0,
                UserInteractiveDeviceEventType.Moved
            );

            List<Arction.Wpf.Charting.Series3D.SeriesBase3D> listSeries = this.m_view.GetAll3DSeries();
            List<DataPointHit3D> listSeriesHitResults = new List<DataPointHit3D>();

            // The per-series hit search fills listSeriesHitResults. The nearest point below is
            // chosen from GetNearestDataPoint results on every enabled object.
            this.m_view.CoreInternalPerSeriesOperation_FindNearestHits(listSeries, listSeriesHitResults, (int)pt.X, (int)pt.Y, ray, eventArgs);

            // Gather all the objects that have data cursor tracking enabled.
            List<IDataCursor<PointDouble3D>> enabledDataCursors = new List<IDataCursor<PointDouble3D>>();

            // Series are added first, then polygons, then mesh models. This order decides which
            // object wins when two candidates have exactly equal pixel distance and value.
            foreach (SeriesBase3D series in listSeries)
            {
                IDataCursor<PointDouble3D> dataCursor = series;

                if (dataCursor != null && series.m_bEnableCursorTracking && series.m_bVisible)
                {
                    enabledDataCursors.Add(dataCursor);
                }
            }

            // Null entries, hidden objects and objects with cursor tracking turned off are left
            // out of the search.
            foreach (Polygon3D polygon in this.m_view.m_listPolygons)
            {
                if (polygon != null && polygon.m_bEnableCursorTracking && polygon.m_bVisible)
                {
                    enabledDataCursors.Add(polygon);
                }
            }

            foreach (MeshModel meshModel in this.m_view.m_listMeshModels)
            {
                if (meshModel != null && meshModel.m_bEnableCursorTracking && meshModel.m_bVisible)
                {
                    enabledDataCursors.Add(meshModel);
                }
            }

            // Three values describe the current winner: fNearest is its pixel distance, ptNearest
            // its screen point (NaN until found) and ptLastNearestValue its axis value. m_series
            // is cleared so a search with no winner leaves no stale node.
            float fNearest = float.MaxValue;
            PointFloat ptNearest = PointFloat.NaN;
            this.m_currentDrawData.m_series = null;
            PointDouble3D ptLastNearestValue = PointDouble3D.NaN;
            // This list collects objects that tie exactly with the winner. It is cleared when a
            // nearer object replaces the winner by world distance.
            List<IDataCursor<PointDouble3D>> listCloseObjects = new List<IDataCursor<PointDouble3D>>(10);
            // This holds the winner's distance from the camera. MaxValue marks that no winner has
            // been taken yet, so the first valid candidate is always accepted.
            float fFurthestCloseObjectWorldDistance = float.MaxValue;
            SharpDX.Vector3 v3CameraPosition = this.m_view.m_camera.position;

            foreach (IDataCursor<PointDouble3D> dataCursor in enabledDataCursors)
            {
                PointFloat ptScreen;
                float fCurrentPixelDistance;
                PointDouble3D pt3DValue = dataCursor.GetNearestDataPoint(pt, this, out ptScreen, out fCurrentPixelDistance);

                // A NaN Y value means the object found no point. The negated comparison also
                // rejects a NaN pixel distance, because NaN <= fNearest is false.
                if (double.IsNaN(pt3DValue.Y) || !(fCurrentPixelDistance <= fNearest))
                {
                    continue;
                }

                // An exact tie has the same pixel distance and the same X, Y and Z value. Such an
                // object is kept only for labelling and does not change the winner.
                if (fCurrentPixelDistance == fNearest && pt3DValue.X == ptLastNearestValue.X && pt3DValue.Y == ptLastNearestValue.Y && pt3DValue.Z == ptLastNearestValue.Z)
                {
                    // Tied point.
                    listCloseObjects.Add(dataCursor);
                    continue;
                }

                // Get tracked point position.
                AxisX3D axisX;
                AxisY3D axisY;
                AxisZ3D axisZ;
                this.GetAxis(dataCursor as ChartNode, out axisX, out axisY, out axisZ);
                // The candidate's position in view space is needed for the camera-distance test
                // below.
                SharpDX.Vector3 pointWorldSpace = this.m_view.GetPixelLocation(axisX, axisY, axisZ, pt3DValue);

                // Update nearest point?
                if (fFurthestCloseObjectWorldDistance == float.MaxValue || 10F < fNearest - fCurrentPixelDistance)
                {
                    // A candidate replaces the winner outright when there is no winner yet, or
                    // when it is more than 10 pixels closer. For example, with the winner at 20
                    // px, a candidate at 8 px wins here. A candidate at 12 px is only 8 px closer
                    // and goes on to the world-distance test.
                    ptNearest = ptScreen;
                    fNearest = fCurrentPixelDistance;
                    ptLastNearestValue = pt3DValue;
                    this.m_currentDrawData.m_series = dataCursor as ChartNode;
                    this.m_currentDrawData.m_nearestDataPoint = ptLastNearestValue;
                    fFurthestCloseObjectWorldDistance = MathRoutines.DistanceFast(pointWorldSpace, v3CameraPosition);
                    continue;
                }

                // The pixel distance is close to the current nearest one.
                // Thus, use world distance for comparison instead.
                float fWorldDistance = MathRoutines.DistanceFast(pointWorldSpace, v3CameraPosition);

                // Within 10 pixels, the object nearer to the camera is preferred. This favours the
                // front object when several overlap on screen.
                if (fWorldDistance >= fFurthestCloseObjectWorldDistance)
                {
                    // Not nearer to the camera than the current object.
                    continue;
                }

                // Nearer to the camera: remove all existing objects and register new.
                listCloseObjects.Clear();
                // The replacement here also records the new camera distance, so later candidates
                // within 10 pixels must be nearer still.
                ptNearest = ptScreen;
                fNearest = fCurrentPixelDistance;
                ptLastNearestValue = pt3DValue;
                this.m_currentDrawData.m_series = dataCursor as ChartNode;
                this.m_currentDrawData.m_nearestDataPoint = ptLastNearestValue;
                fFurthestCloseObjectWorldDistance = fWorldDistance;
            }

            // Result labels and indicators.
            DrawResultString(engine, ptNearest, ptLastNearestValue, this.m_currentDrawData.m_series);
            // The winner's labels are set first, then every exactly-tied object gets the same
            // label values.
            UpdateLabelValues(this.m_currentDrawData.m_series);

            foreach (IDataCursor<PointDouble3D> dataCursor in listCloseObjects)
            {
                UpdateLabelValues(dataCursor as ChartNode);
            }

            // A NaN X means no candidate was accepted. The haircross, tracking point and result
            // parameters then keep their previous draw data.
            if (!float.IsNaN(ptNearest.X))
            {
                if (this.m_bShowHaircross)
                {
                    DrawHaircross(engine, ptNearest);
                }

                if (this.m_bShowTrackingPoint)
                {
                    DrawTrackingPoint(engine, ptNearest);
                }

                // SetDataResultParameters receives the winner's screen point after the line and
                // point draw data are built.
                SetDataResultParameters(engine, ptNearest);
            }

            // The screen point is returned in pixels, and is NaN when nothing was found.
            return ptNearest;
        }

        /// <summary>
        /// Creates the haircross line draw data.
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="pt"></param>
        internal override void DrawHaircross(IRenderingEngine engine, PointFloat pt)
        {
            // The early exit leaves m_lineDrawData unchanged, so RenderHaircross draws the last
            // lines built.
            if (!m_bShowHaircross)
            {
                return;
            }

            // SetOwner runs before Reset so the node reads the current view. Reset then drops all
            // cached vertices, so every index used below is recomputed for the new point.
            PointDouble3D pt3D = m_currentDrawData.m_nearestDataPoint;
            m_haircrossNode.SetOwner(this);
            m_haircrossNode.Reset(pt3D, m_dAxisIndicatorLength, m_dAxisIndicatorWidth);

            // Value in axes' values.
            AxisX3D axisX;
            AxisY3D axisY;
            AxisZ3D axisZ;
            // The axes come from the winning node. DrawHaircross reads their m_location fields
            // directly, so m_series must be a series, polygon or mesh model here.
            this.GetAxis(m_currentDrawData.m_series, out axisX, out axisY, out axisZ);

            // Front-back (all on bottom or all on top).
            List<int> vertices = new List<int>(12);

            // Each axis adds four indices in two pairs. For BottomFront these are (0,2) and
            // (2,10): from the data point down to the floor below it, then along the floor to the
            // front edge. Three axes give at most 12 entries.
            AxisXLocation3D axisXLocation = axisX.m_location;
            if (axisXLocation == AxisXLocation3D.BottomFront)
            {
                vertices.Add(0); vertices.Add(2); vertices.Add(2); vertices.Add(10);
            }
            else if (axisXLocation == AxisXLocation3D.BottomBack)
            {
                vertices.Add(0); vertices.Add(2); vertices.Add(2); vertices.Add(14);
            }
            else if (axisXLocation == AxisXLocation3D.TopBack)
            {
                vertices.Add(0); vertices.Add(1); vertices.Add(1); vertices.Add(13);
            }
            else if (axisXLocation == AxisXLocation3D.TopFront)
            {
                vertices.Add(0); vertices.Add(1); vertices.Add(1); vertices.Add(9);
            }

            // Left-right (all on left or all on right).
            AxisYLocation3D axisYLocation = axisY.m_location;
            // Y-axis locations run from the point to its left or right wall projection (5 or 6),
            // then to the matching front or back edge vertex (7, 8, 11 or 12).
            if (axisYLocation == AxisYLocation3D.FrontLeft)
            {
                vertices.Add(0); vertices.Add(5); vertices.Add(5); vertices.Add(7);
            }
            else if (axisYLocation == AxisYLocation3D.FrontRight)
            {
                vertices.Add(0); vertices.Add(6); vertices.Add(6); vertices.Add(8);
            }
            else if (axisYLocation == AxisYLocation3D.BackLeft)
            {
                vertices.Add(0); vertices.Add(5); vertices.Add(5); vertices.Add(11);
            }
            else if (axisYLocation == AxisYLocation3D.BackRight)
            {
                vertices.Add(0); vertices.Add(6); vertices.Add(6); vertices.Add(12);
            }

            // Up-down (all on bottom or all on top).
            AxisZLocation3D axisZLocation = axisZ.m_location;
            // Z-axis locations run from the point to the floor or ceiling projection (2 or 1),
            // then sideways to the left or right edge vertex (15 to 18).
            if (axisZLocation == AxisZLocation3D.BottomLeft)
            {
                vertices.Add(0); vertices.Add(2); vertices.Add(2); vertices.Add(17);
            }
            else if (axisZLocation == AxisZLocation3D.BottomRight)
            {
                vertices.Add(0); vertices.Add(2); vertices.Add(2); vertices.Add(18);
            }
            else if (axisZLocation == AxisZLocation3D.TopRight)
            {
                vertices.Add(0); vertices.Add(1); vertices.Add(1); vertices.Add(16);
            }
            else if (axisZLocation == AxisZLocation3D.TopLeft)
            {
                vertices.Add(0); vertices.Add(1); vertices.Add(1); vertices.Add(15);
            }

            // Get vertices.
            SharpDX.Vector3[] hcVertices = new SharpDX.Vector3[vertices.Count];

            // The data point index appears once per axis but is computed only once, because
            // UpdateVertex returns early for an index already marked valid.
            for (int q = 0; q < vertices.Count; q++)
            {
                // The vertices are in screen space from ViewToScreen, with any indicator offsets
                // already added by the node.
                this.m_haircrossNode.UpdateVertex(vertices[q]);
                hcVertices[q] = this.m_haircrossNode.GetVertexPosition(vertices[q]);
            }

            // Line style.
            engine.UpdateLineDrawData3D
            (
                ref this.m_lineDrawData,
                hcVertices,
                true,
                m_lineStyle.m_fWidth,
                LineOptimization.None,
                this.m_lineStyle.m_enumPattern,
                this.m_lineStyle.m_iPatternScale,
                this.m_lineStyle.m_enumAntiAliasing,
                (ColorRD)this.m_lineStyle.m_color,
                LineJointMitering.Miter
            );
        }

        /// <summary>
        /// Creates the value indicator for x axis.
        /// </summary>
        /// <param name="engine"></param>
        private void DrawHaircrossLabelX(IRenderingEngine engine, PointDouble3D value, ChartNode series, ColorRD color)
        {
            AxisX3D axisX1;
            AxisY3D axisY;
            AxisZ3D axisZ;
            // The axes are taken from the node passed in, which is the winning node when
            // DrawResultString calls this method.
            GetAxis(series, out axisX1, out axisY, out axisZ);

            if (m_currentDrawData.m_labelIndicatorPointsX == null)
            {
                m_currentDrawData.m_labelIndicatorPointsX = new PointFloat3D[3];
            }

            // For a reversed axis the maximum becomes the near end. With Y from 0 to 100 reversed,
            // dY is 100 and dY2 is 0. The X indicator sits on the Y and Z faces chosen by the X
            // axis location.
            double dY = axisY.m_bReversed ? axisY.m_dMaximum : axisY.m_dMinimum;
            double dY2 = axisY.m_bReversed ? axisY.m_dMinimum : axisY.m_dMaximum;
            double dZ = axisZ.m_bReversed ? axisZ.m_dMaximum : axisZ.m_dMinimum;
            double dZ2 = axisZ.m_bReversed ? axisZ.m_dMinimum : axisZ.m_dMaximum;


            // Indicator visible?
            if (axisX1.m_location == AxisXLocation3D.BottomFront)
            {
                // Point 0 is the triangle tip at the tracked X value on the axis edge.
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX1, axisY, axisZ, value.X, dY, dZ);
                m_currentDrawData.m_labelIndicatorPointsX[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();

                // Inside means pointing toward +Z for front locations and toward -Z for back
                // locations, where the sign is flipped. With the defaults (length 5, width 2.5), a
                // BottomFront inside indicator gets base points at X+1.25 and X-1.25, both at Z+5.
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? (float)m_dAxisIndicatorLength : -(float)m_dAxisIndicatorLength;
                pt.X += (float)(m_dAxisIndicatorWidth / 2.0);
                pt.Z += fIndicatorSizeActual;
                m_currentDrawData.m_labelIndicatorPointsX[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();

                // Subtracting the full width moves from +width/2 to -width/2, giving the second
                // base corner of the triangle.
                pt.X -= (float)m_dAxisIndicatorWidth;
                m_currentDrawData.m_labelIndicatorPointsX[2] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
            }
            else if (axisX1.m_location == AxisXLocation3D.TopFront)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX1, axisY, axisZ, value.X, dY2, dZ);
                m_currentDrawData.m_labelIndicatorPointsX[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();

                float fIndicatorSizeActual = m_bLabelIndicatorInside ? (float)m_dAxisIndicatorLength : -(float)m_dAxisIndicatorLength;
                pt.X += (float)(m_dAxisIndicatorWidth / 2.0);
                pt.Z += fIndicatorSizeActual;
                m_currentDrawData.m_labelIndicatorPointsX[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();

                pt.X -= (float)m_dAxisIndicatorWidth;
                m_currentDrawData.m_labelIndicatorPointsX[2] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
            }
            else if (axisX1.m_location == AxisXLocation3D.BottomBack)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX1, axisY, axisZ, value.X, dY, dZ2);
                m_currentDrawData.m_labelIndicatorPointsX[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();

                // Back locations reverse the sign, so an inside indicator also points into the box
                // from the back wall.
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? -(float)m_dAxisIndicatorLength : (float)m_dAxisIndicatorLength;
                pt.X += (float)(m_dAxisIndicatorWidth / 2.0);
                pt.Z += fIndicatorSizeActual;
                m_currentDrawData.m_labelIndicatorPointsX[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();

                pt.X -= (float)m_dAxisIndicatorWidth;
                m_currentDrawData.m_labelIndicatorPointsX[2] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
            }
            else if (axisX1.m_location == AxisXLocation3D.TopBack)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX1, axisY, axisZ, value.X, dY2, dZ2);
                m_currentDrawData.m_labelIndicatorPointsX[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();

                float fIndicatorSizeActual = m_bLabelIndicatorInside ? -(float)m_dAxisIndicatorLength : (float)m_dAxisIndicatorLength;
                pt.X += (float)(m_dAxisIndicatorWidth / 2.0);
                pt.Z += fIndicatorSizeActual;
                m_currentDrawData.m_labelIndicatorPointsX[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();

                pt.X -= (float)m_dAxisIndicatorWidth;
                m_currentDrawData.m_labelIndicatorPointsX[2] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
            }

            // The three points form one triangle strip coloured by the node's base colour. If the
            // X location matches none of the four cases, the points from an earlier call are
            // reused.
            engine.MakeTriangleStripDrawData(ref m_currentDrawData.m_triangleStripDrawDataVX, m_currentDrawData.m_labelIndicatorPointsX, color.Color);
        }

        /// <summary>
        /// Creates the value indicator for Y axis.
        /// </summary>
        /// <param name="engine">Engine.</param>
        private void DrawHaircrossLabelY(IRenderingEngine engine, PointDouble3D value, ChartNode series, ColorRD color)
        {
            AxisX3D axisX;
            AxisY3D axisY1;
            AxisZ3D axisZ;
            // The Y indicator sits on the wall chosen by the Y axis location. Reversed X and Z
            // axes swap their near and far ends as in the X indicator.
            this.GetAxis(series, out axisX, out axisY1, out axisZ);

            if (this.m_currentDrawData.m_labelIndicatorPointsY == null)
            {
                this.m_currentDrawData.m_labelIndicatorPointsY = new PointFloat3D[3];
            }

            // dX and dZ are the near ends and dX2 and dZ2 the far ends of the X and Z axes, after
            // taking any reversal into account.
            double dX = axisX.m_bReversed ? axisX.m_dMaximum : axisX.m_dMinimum;
            double dX2 = axisX.m_bReversed ? axisX.m_dMinimum : axisX.m_dMaximum;

            double dZ = axisZ.m_bReversed ? axisZ.m_dMaximum : axisZ.m_dMinimum;
            double dZ2 = axisZ.m_bReversed ? axisZ.m_dMinimum : axisZ.m_dMaximum;

            // Indicator visible?
            if (axisY1.m_location == AxisYLocation3D.FrontLeft)
            {
                // Point 0 is the tip at the tracked Y value. Point 1 is offset by half the width
                // in Y and by the signed length in Z before projection.
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY1, axisZ, dX, value.Y, dZ);
                this.m_currentDrawData.m_labelIndicatorPointsY[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? (float)m_dAxisIndicatorLength : -(float)m_dAxisIndicatorLength;
                pt.Y += (float)(m_dAxisIndicatorWidth / 2.0);
                pt.Z += fIndicatorSizeActual;
                this.m_currentDrawData.m_labelIndicatorPointsY[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                // Point 2 is built in screen space: the tip's X, the tip's Y minus half the
                // indicator width, and point 1's depth.
                this.m_currentDrawData.m_labelIndicatorPointsY[2].X = this.m_currentDrawData.m_labelIndicatorPointsY[0].X;
                this.m_currentDrawData.m_labelIndicatorPointsY[2].Y = this.m_currentDrawData.m_labelIndicatorPointsY[0].Y - (float)(this.m_dAxisIndicatorWidth / 2.0);
                this.m_currentDrawData.m_labelIndicatorPointsY[2].Z = this.m_currentDrawData.m_labelIndicatorPointsY[1].Z;
            }
            else if (axisY1.m_location == AxisYLocation3D.FrontRight)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY1, axisZ, dX2, value.Y, dZ);
                this.m_currentDrawData.m_labelIndicatorPointsY[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? (float)m_dAxisIndicatorLength : -(float)m_dAxisIndicatorLength;
                pt.Y += (float)(m_dAxisIndicatorWidth / 2.0);
                pt.Z += fIndicatorSizeActual;
                this.m_currentDrawData.m_labelIndicatorPointsY[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                this.m_currentDrawData.m_labelIndicatorPointsY[2].X = this.m_currentDrawData.m_labelIndicatorPointsY[0].X;
                this.m_currentDrawData.m_labelIndicatorPointsY[2].Y = this.m_currentDrawData.m_labelIndicatorPointsY[0].Y - (float)(this.m_dAxisIndicatorWidth / 2.0);
                this.m_currentDrawData.m_labelIndicatorPointsY[2].Z = this.m_currentDrawData.m_labelIndicatorPointsY[1].Z;
            }
            else if (axisY1.m_location == AxisYLocation3D.BackLeft)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY1, axisZ, dX, value.Y, dZ2);
                this.m_currentDrawData.m_labelIndicatorPointsY[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                // Back locations flip the length sign, so an inside indicator points toward -Z.
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? -(float)m_dAxisIndicatorLength : (float)m_dAxisIndicatorLength;
                pt.Y += (float)(m_dAxisIndicatorWidth / 2.0);
                pt.Z += fIndicatorSizeActual;
                this.m_currentDrawData.m_labelIndicatorPointsY[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                this.m_currentDrawData.m_labelIndicatorPointsY[2].X = this.m_currentDrawData.m_labelIndicatorPointsY[0].X;
                this.m_currentDrawData.m_labelIndicatorPointsY[2].Y = this.m_currentDrawData.m_labelIndicatorPointsY[0].Y - (float)(this.m_dAxisIndicatorWidth / 2.0);
                this.m_currentDrawData.m_labelIndicatorPointsY[2].Z = this.m_currentDrawData.m_labelIndicatorPointsY[1].Z;
            }
            else if (axisY1.m_location == AxisYLocation3D.BackRight)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY1, axisZ, dX2, value.Y, dZ2);
                this.m_currentDrawData.m_labelIndicatorPointsY[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? -(float)m_dAxisIndicatorLength : (float)m_dAxisIndicatorLength;
                pt.Y += (float)(m_dAxisIndicatorWidth / 2.0);
                pt.Z += fIndicatorSizeActual;
                this.m_currentDrawData.m_labelIndicatorPointsY[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                this.m_currentDrawData.m_labelIndicatorPointsY[2].X = this.m_currentDrawData.m_labelIndicatorPointsY[0].X;
                this.m_currentDrawData.m_labelIndicatorPointsY[2].Y = this.m_currentDrawData.m_labelIndicatorPointsY[0].Y - (float)(this.m_dAxisIndicatorWidth / 2.0);
                this.m_currentDrawData.m_labelIndicatorPointsY[2].Z = this.m_currentDrawData.m_labelIndicatorPointsY[1].Z;
            }

            // The Y triangle is kept in its own draw data, so the three indicators can be rebuilt
            // and drawn independently.
            engine.MakeTriangleStripDrawData(ref this.m_currentDrawData.m_triangleStripDrawDataVY, this.m_currentDrawData.m_labelIndicatorPointsY, color.Color);
        }

        /// <summary>
        /// Creates the value indicator for z axis.
        /// </summary>
        /// <param name="engine">Engine.</param>
        private void DrawHaircrossLabelZ(IRenderingEngine engine, PointDouble3D value, ChartNode series, ColorRD color)
        {
            AxisX3D axisX;
            AxisY3D axisY;
            AxisZ3D axisZ1;
            // The Z indicator sits on the floor or ceiling edge chosen by the Z axis location,
            // with reversed X and Y handled as in the other indicators.
            this.GetAxis(series, out axisX, out axisY, out axisZ1);

            if (this.m_currentDrawData.m_labelIndicatorPointsZ == null)
            {
                this.m_currentDrawData.m_labelIndicatorPointsZ = new PointFloat3D[3];
            }


            double dX = axisX.m_bReversed ? axisX.m_dMaximum : axisX.m_dMinimum;
            double dX2 = axisX.m_bReversed ? axisX.m_dMinimum : axisX.m_dMaximum;

            double dY = axisY.m_bReversed ? axisY.m_dMaximum : axisY.m_dMinimum;
            double dY2 = axisY.m_bReversed ? axisY.m_dMinimum : axisY.m_dMaximum;

            // Indicator visible?
            if (axisZ1.m_location == AxisZLocation3D.BottomLeft)
            {
                // The tip is at the tracked Z value on the chosen edge. The base is offset along X
                // by the signed length.
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY, axisZ1, dX, dY, value.Z);
                this.m_currentDrawData.m_labelIndicatorPointsZ[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? (float)m_dAxisIndicatorLength : -(float)m_dAxisIndicatorLength;
                // The base points are Z-width/2 and then Z+width/2. With the default width of 2.5
                // these are -1.25 and +1.25 around the tip's Z.
                pt.X += fIndicatorSizeActual;
                pt.Z -= (float)m_dAxisIndicatorWidth / 2.0f;
                this.m_currentDrawData.m_labelIndicatorPointsZ[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                // Adding the full width moves the second base point across to the other side of
                // the tip.
                pt.Z += (float)m_dAxisIndicatorWidth;
                this.m_currentDrawData.m_labelIndicatorPointsZ[2] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
            }
            else if (axisZ1.m_location == AxisZLocation3D.BottomRight)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY, axisZ1, dX2, dY, value.Z);
                this.m_currentDrawData.m_labelIndicatorPointsZ[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                // Right-side locations negate the length, so an inside indicator points toward -X
                // and into the box.
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? -(float)m_dAxisIndicatorLength : (float)m_dAxisIndicatorLength;
                pt.X += fIndicatorSizeActual;
                pt.Z -= (float)m_dAxisIndicatorWidth / 2.0f;
                this.m_currentDrawData.m_labelIndicatorPointsZ[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                pt.Z += (float)m_dAxisIndicatorWidth;
                this.m_currentDrawData.m_labelIndicatorPointsZ[2] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
            }
            else if (axisZ1.m_location == AxisZLocation3D.TopRight)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY, axisZ1, dX2, dY2, value.Z);
                this.m_currentDrawData.m_labelIndicatorPointsZ[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? -(float)m_dAxisIndicatorLength : (float)m_dAxisIndicatorLength;
                pt.X += fIndicatorSizeActual;
                pt.Z -= (float)m_dAxisIndicatorWidth / 2.0f;
                this.m_currentDrawData.m_labelIndicatorPointsZ[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                pt.Z += (float)m_dAxisIndicatorWidth;
                this.m_currentDrawData.m_labelIndicatorPointsZ[2] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
            }
            else if (axisZ1.m_location == AxisZLocation3D.TopLeft)
            {
                SharpDX.Vector3 pt = m_view.GetPixelLocation(axisX, axisY, axisZ1, dX, dY2, value.Z);
                this.m_currentDrawData.m_labelIndicatorPointsZ[0] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                float fIndicatorSizeActual = m_bLabelIndicatorInside ? (float)m_dAxisIndicatorLength : -(float)m_dAxisIndicatorLength;
                pt.X += fIndicatorSizeActual;
                pt.Z -= (float)m_dAxisIndicatorWidth / 2.0f;
                this.m_currentDrawData.m_labelIndicatorPointsZ[1] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
                pt.Z += (float)m_dAxisIndicatorWidth;
                this.m_currentDrawData.m_labelIndicatorPointsZ[2] = m_view.ViewToScreen(pt, m_fVerticalDisplacement).ToPointFloat3D();
            }

            // As with X and Y, a location outside the four cases reuses the points from the
            // previous call.
            engine.MakeTriangleStripDrawData(ref this.m_currentDrawData.m_triangleStripDrawDataVZ, this.m_currentDrawData.m_labelIndicatorPointsZ, color.Color);
        }

        /// <summary>
        /// Gets the axis for this data cursor.
        /// </summary>
        /// <param name="node">Node.</param>
        /// <param name="axisX">The axis x.</param>
        /// <param name="axisY">The axis y.</param>
        /// <param name="axisZ">The axis z.</param>
        private void GetAxis(ChartNode node, out AxisX3D axisX, out AxisY3D axisY, out AxisZ3D axisZ)
        {
            // Any node that is not a series, polygon or mesh model yields three null axes. Only
            // DrawResultString checks for this case.
            axisX = null;
            axisY = null;
            axisZ = null;

            // Series and polygons store general axis references that are cast to the 3D types,
            // which gives null if the type does not match. Mesh models already hold the 3D types.
            SeriesBase3D series = node as SeriesBase3D;

            if (series != null)
            {
                axisX = series.m_axisX as AxisX3D;
                axisY = series.m_axisY as AxisY3D;
                axisZ = series.m_axisZ as AxisZ3D;
            }
            else
            {
                Polygon3D polygon = node as Polygon3D;

                if (polygon != null)
                {
                    axisX = polygon.m_axisX as AxisX3D;
                    axisY = polygon.m_axisY as AxisY3D;
                    axisZ = polygon.m_axisZ as AxisZ3D;
                }
                else
                {
                    MeshModel meshModel = node as MeshModel;

                    if (meshModel != null)
                    {
                        axisX = meshModel.m_axisX;
                        axisY = meshModel.m_axisY;
                        axisZ = meshModel.m_axisZ;
                    }
                }
            }
        }

        /// <summary>
        /// Formats the axis value and measures its label size.
        /// </summary>
        /// <param name="engine">Engine.</param>
        /// <param name="pt">Screen coordinate.</param>
        /// <param name="axis">Axis.</param>
        /// <param name="dValue">Value.</param>
        /// <param name="strAtAxis">Format string used for the axis.</param>
        /// <param name="strAtLabel">Formatted label.</param>
        /// <param name="size">Label size.</param>
        private void SetAxisValueAndSize(IRenderingEngine engine, float pt, Axis3DBase axis, double dValue, ref string strAtAxis, ref string strAtLabel, ref RectangleRD size)
        {
            // This method picks a format for the axis, formats the value with it and measures the
            // label. The chosen format is written back through strAtAxis. The pt argument is not
            // read.
            string strFormattedValue = "@";
            // Precision is one hundredth of the major division magnitude, so a magnitude of 10
            // gives 0.01 for the automatic format.
            double dDynamicPrecision = axis.m_dMajorDivMagnitude / 100.0;

            if (axis.m_bAutoFormatLabels)
            {
                // A zero, NaN or infinite precision cannot drive automatic formatting, so the
                // format stored from the previous call for this axis is reused.
                if (dDynamicPrecision == 0 || double.IsNaN(dDynamicPrecision) || double.IsInfinity(dDynamicPrecision))
                {
                    strFormattedValue = strAtAxis;
                }
                else
                {
                    double dummy = 0;
                    // The dummy value takes an output that is not needed here. The axis minimum is
                    // passed as the reference value.
                    axis.CalculateAutoFormat(dDynamicPrecision, ref strFormattedValue, ref dummy, axis.m_dMinimum);
                }
            }
            else
            {
                // With automatic formatting off, the axis's own value format is used.
                strFormattedValue = axis.m_strValueFormat;
            }

            // The format is stored back into the per-axis field, such as
            // m_strValueIndicatorXValue, so it is available as the fallback next time.
            strAtAxis = strFormattedValue;
            strAtLabel = axis.FormatAxisValue(dValue, strFormattedValue, strFormattedValue);
            // Measuring with the symbol style stores the label's size next to its text in the draw
            // data.
            size = engine.MeasureString(strAtLabel, this.m_symbolStyle);
        }

        /// <summary>
        /// Formats the result values and creates the axis value indicators.
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="series"></param>
        private void DrawResultString(IRenderingEngine engine, PointFloat pt, PointDouble3D value, ChartNode series)
        {
            // With labels hidden, the label strings and indicator draw data keep their previous
            // contents.
            if (!this.m_bShowLabels)
            {
                return;
            }

            SeriesBase3D series3d = series as SeriesBase3D;
            Polygon3D polygon = series as Polygon3D;
            MeshModel meshModel = series as MeshModel;

            // Only the three node types GetAxis understands go on. Any other node, including null
            // when no point was found, stops here.
            if (series3d == null && polygon == null && meshModel == null)
            {
                return;
            }


            AxisX3D axisX;
            AxisY3D axisY;
            AxisZ3D axisZ;
            this.GetAxis(series, out axisX, out axisY, out axisZ);

            // All three axes must be present, because the indicator methods below read their
            // ranges and locations directly.
            if (axisX == null || axisY == null || axisZ == null)
            {
                return;
            }

            // Each axis keeps its own stored format and writes its label text and size into
            // m_currentDrawData. UpdateLabelValues later reads these strings.
            this.SetAxisValueAndSize(engine, pt.X, axisX, value.X, ref this.m_strValueIndicatorXValue, ref this.m_currentDrawData.m_strLabelX, ref this.m_currentDrawData.m_xValueTextSize);
            this.SetAxisValueAndSize(engine, pt.X, axisY, value.Y, ref this.m_strValueIndicatorYValue, ref this.m_currentDrawData.m_strLabelY, ref this.m_currentDrawData.m_yValueTextSize);
            this.SetAxisValueAndSize(engine, pt.X, axisZ, value.Z, ref this.m_strValueIndicatorZValue, ref this.m_currentDrawData.m_strLabelZ, ref this.m_currentDrawData.m_zValueTextSize);

            // The indicators use the node's base colour, so they match the tracked series, polygon
            // or mesh model.
            ColorRD lineColor = this.GetBaseColor(series);

            // Each indicator writes its own triangle strip draw data, which RenderLabelIndicators
            // draws later.
            this.DrawHaircrossLabelX(engine, value, series, lineColor);
            this.DrawHaircrossLabelY(engine, value, series, lineColor);
            this.DrawHaircrossLabelZ(engine, value, series, lineColor);
        }

        /// <summary>
        /// Renders the axis value indicators.
        /// </summary>
        /// <param name="engine">Engine.</param>
        internal override void RenderLabelIndicators(IRenderingEngine engine)
        {
            // Indicators are drawn without lighting, using the draw data built by the last
            // DrawResultString call.
            this.PrepareHaircrossDrawing(engine, false);
            engine.DrawWithDrawData(this.m_currentDrawData.m_triangleStripDrawDataVX);
            engine.DrawWithDrawData(this.m_currentDrawData.m_triangleStripDrawDataVY);
            engine.DrawWithDrawData(this.m_currentDrawData.m_triangleStripDrawDataVZ);
            this.RestoreEngineAfterHaircrossRendering(engine);
        }

        /// <summary>
        /// Renders lines along x,y,z -axes.
        /// </summary>
        /// <param name="engine">Engine.</param>
        internal override void RenderHaircross(IRenderingEngine engine)
        {
            // The haircross uses the line draw data built by DrawHaircross, drawn without lighting
            // between the prepare and restore calls.
            this.PrepareHaircrossDrawing(engine, false);
            engine.DrawWithDrawData(this.m_lineDrawData);
            this.RestoreEngineAfterHaircrossRendering(engine);
        }

        /// <summary>
        /// Frees dynamically allocated GDI resources.
        /// </summary>
        /// <param name="bDisposing">Indicates whether to dispose managed resources or not.</param>
        protected override void Dispose(bool bDisposing)
        {
            // Managed objects.
            if (bDisposing)
            {
                // The line style is disposed only when managed objects are being disposed. The
                // reference is cleared on both paths.
                if (this.m_lineStyle != null)
                {
                    this.m_lineStyle.Dispose();
                }
            }

            // Clearing the reference before the base call means nothing later in the disposal
            // sequence reaches the style through this field.
            this.m_lineStyle = null;

            // Then call to base class.
            base.Dispose(bDisposing);
        }

        /// <summary>
        /// Handler for property changed.
        /// Override to get the messages.
        /// </summary>
        /// <param name="objSender">Sender object.</param>
        /// <param name="objVariable">The variable.</param>
        /// <param name="ulMask">Mask indicating changes.</param>
        /// <param name="strName">Name of variable.</param>
        internal override void OnPropertyChanged(object objSender, object objVariable, uint ulMask, string strName)
        {
            // A change to the line style drops the cached line draw data, so DrawHaircross passes
            // a null reference next time and the lines are rebuilt with the new style.
            if (objVariable == this.m_lineStyle)
            {
                DrawData.DisposeAndNull(ref this.m_lineDrawData);
            }

            // Chart and chart node properties.
            base.OnPropertyChanged(this, objVariable, ulMask, strName);
        }

        /// <summary>
        /// Returns description for this DataCursor.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets the indicator length.
        /// </summary>
        /// <value>The indicator length.</value>
        [Description("Axis value indicator length.")]
        public double IndicatorLength
        {
            get
            {
                return this.m_dAxisIndicatorLength;
            }

            set
            {
                // A change notification is raised only when SetVariable reports that the value
                // changed. The new length is used by the next DrawHaircross and DrawResultString.
                if (SetVariable(ref this.m_dAxisIndicatorLength, value))
                {
                    this.OnPropertyChanged(this, this, 0, "");
                }
            }
        }

        /// <summary>
        /// Gets or sets the indicator width.
        /// </summary>
        /// <value>The indicator width.</value>
        [Description("Axis value indicator width.")]
        public double IndicatorWidth
        {
            get
            {
                return this.m_dAxisIndicatorWidth;
            }

            set
            {
                // The new width reaches the indicators and the haircross node on the next
                // DrawResultString and DrawHaircross.
                if (SetVariable(ref this.m_dAxisIndicatorWidth, value))
                {
                    this.OnPropertyChanged(this, this, 0, "");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether label indicators should be rendered inside or outside.
        /// </summary>
        [Description("Indicates whether label indicators should be rendered inside or outside.")]
        public bool LabelIndicatorInside
        {
            get
            {
                return m_bLabelIndicatorInside;
            }
            set
            {
                // This flag sets the indicator direction and whether UpdateVertex offsets the
                // haircross ends by the indicator length.
                if (SetVariable(ref m_bLabelIndicatorInside, value))
                {
                    OnPropertyChanged(this, this, 0, "");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether tracking is forced to stay on the series. Has no effect on other tracking modes.
        /// </summary>
        [Description("When enabled, tracks series by following its line. Applicable to LineSeries.")]
        public bool TrackSeries
        {
            get
            {
                return m_bTrackSeries;
            }

            set
            {
                // The value is stored in the base class field m_bTrackSeries and a change is
                // notified.
                if (SetVariable(ref m_bTrackSeries, value))
                {
                    OnPropertyChanged(this, this, 0, "");
                }
            }
        }

        /// <summary>
        /// Gets or sets the pixel tolerance for tracking to find the nearest point.
        /// </summary>
        [Description("Pixel tolerance for tracking.")]
        public double TrackSeriesPixelTolerance
        {
            get
            {
                return m_dPixelToleranceForTracking;
            }

            set
            {
                // The value is stored in the base class field m_dPixelToleranceForTracking and a
                // change is notified.
                if (SetVariable(ref m_dPixelToleranceForTracking, value))
                {
                    OnPropertyChanged(this, this, 0, "");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tracking point style.
        /// </summary>
        [Description("Tracking point style.")]
        public Arction.Wpf.Charting.Views.View3D.PointStyleBasic3D TrackingPointStyle
        {
            get
            {
                return m_trackingPointStyle;
            }

            set
            {
                // A replaced style is not re-owned here. TDC calls SetOwner on whatever
                // m_trackingPointStyle holds at that time.
                if (SetVariable(ref m_trackingPointStyle, value))
                {
                    OnPropertyChanged(this, this, 0, "");
                }
            }
        }

        /// <summary>
        /// Gets the haircross line style.
        /// </summary>
        [Description("Line style.")]
        [DefaultValue(Arction.RenderingDefinitions.BorderType.Inner)]
        public LineStyle LineStyle
        {
            get
            {
                return this.m_lineStyle;
            }

            set
            {
                // Unlike a change inside the style, replacing the whole style here raises a
                // notification with this cursor as the variable. The line-style branch in
                // OnPropertyChanged therefore does not dispose the line draw data.
                if (SetVariable(ref this.m_lineStyle, value))
                {
                    this.OnPropertyChanged(this, this, 0, "");
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Computes the haircross vertices.
        /// </summary>
        internal class DataCursorHaircrossNode3D : ChartNode
        {
            /// <summary>
            /// These are indexes 0 to 18 into m_vertices and m_vertexValid, whose length of 19 must
            /// cover the highest index. Index 0 is the data point itself. Indexes 1 to 6 project it
            /// onto the six faces, and 7 to 18 lie on edges of the box.
            /// </summary>
            internal const int VertexPoint = 0;
            internal const int VertexTop = 1;
            internal const int VertexBottom = 2;
            internal const int VertexFront = 3;
            internal const int VertexBack = 4;
            internal const int VertexLeft = 5;
            internal const int VertexRight = 6;
            internal const int VertexFrontLeft = 7;
            internal const int VertexFrontRight = 8;
            internal const int VertexTopFront = 9;
            internal const int VertexBottomFront = 10;
            internal const int VertexBackLeft = 11;
            internal const int VertexBackRight = 12;
            internal const int VertexTopBack = 13;
            internal const int VertexBottomBack = 14;
            internal const int VertexTopLeft = 15;
            internal const int VertexTopRight = 16;
            internal const int VertexBottomLeft = 17;
            internal const int VertexBottomRight = 18;

            /// <summary>
            /// Vertex positions.
            /// </summary>
            [NonSerialized]
            internal SharpDX.Vector3[] m_vertices;

            /// <summary>
            /// Indicates whether a vertex has been computed.
            /// </summary>
            [NonSerialized]
            internal bool[] m_vertexValid;

            /// <summary>
            /// View3D.
            /// </summary>
            [NonSerialized]
            private Arction.Wpf.Charting.Views.View3D.View3D m_view;

            /// <summary>
            /// Tracked data point.
            /// </summary>
            [NonSerialized]
            private PointDouble3D m_point;

            /// <summary>
            /// Indicator width.
            /// </summary>
            [NonSerialized]
            private double m_dIndicatorWidth;

            /// <summary>
            /// Indicator length.
            /// </summary>
            [NonSerialized]
            private double m_dIndicatorLength;

            /// <summary>
            /// Initializes a new instance of the <see cref="DataCursorHaircrossNode3D"/> class.
            /// </summary>
            /// <param name="owner">The owner.</param>
            public DataCursorHaircrossNode3D(IChartNode owner)
                : base(owner)
            {
                // This reads the cursor's owner as the view. It can be null when the cursor is
                // built without an owner, and TDC replaces it later.
                m_view = (m_owner as DataCursor3D).m_owner as Arction.Wpf.Charting.Views.View3D.View3D;
                // Nineteen slots, one per vertex constant, with a matching valid flag for each.
                int iCount = 19;
                m_vertices = new SharpDX.Vector3[iCount];
                m_vertexValid = new bool[iCount];
            }

            /// <summary>
            /// Sets chart node owner.
            /// </summary>
            /// <param name="iOwner">Owner.</param>
            internal override bool TDC(IChartNodeInt iOwner)
            {
                bool ret = base.TDC(iOwner);
                // The node's owner is the data cursor, so the view is found one level further up
                // each time the owner changes.
                SetView((m_owner as DataCursor3D).m_owner as Arction.Wpf.Charting.Views.View3D.View3D);
                return ret;
            }

            private void SetView(Arction.Wpf.Charting.Views.View3D.View3D view)
            {
                m_view = view;
            }

            /// <summary>
            /// Sets the tracked point and invalidates all vertices.
            /// </summary>
            internal void Reset(PointDouble3D point, double dIndicatorLength, double dIndicatorWidth)
            {
                // The point and sizes are stored and every vertex is marked invalid. A vertex
                // computed for an earlier point cannot be reused after this.
                m_point = point;
                m_dIndicatorLength = dIndicatorLength;
                m_dIndicatorWidth = dIndicatorWidth;

                // Only the valid flags are cleared. The old positions stay in m_vertices until
                // UpdateVertex overwrites them.
                for (int i = 0; i < m_vertexValid.Length; i++)
                {
                    m_vertexValid[i] = false;
                }
            }

            /// <summary>
            /// Computes the vertex if not computed yet.
            /// </summary>
            /// <param name="iIndex">Vertex index.</param>
            internal void UpdateVertex(int iIndex)
            {
                // Computed vertices are cached, so repeated indices such as 0, 1 and 2 in
                // DrawHaircross are projected only once per Reset.
                if (m_vertexValid[iIndex])
                {
                    return;
                }

                DataCursor3D cursor = m_owner as DataCursor3D;
                // Edge vertices are pushed out by the indicator length only when labels are shown
                // and drawn inside, so the haircross ends where the inside indicators are.
                // Otherwise the offset is 0.
                double dOffset = cursor.m_bLabelIndicatorInside && cursor.m_bShowLabels ? m_dIndicatorLength : 0;

                AxisX3D axisX;
                AxisY3D axisY;
                AxisZ3D axisZ;
                // The axes come from the cursor's current winner, not from a stored copy.
                // m_currentDrawData and its m_series must therefore be set before any vertex is
                // computed.
                cursor.GetAxis(cursor.m_currentDrawData.m_series, out axisX, out axisY, out axisZ);

                // Near and far ends of each axis, with reversal applied. For X from 0 to 10
                // reversed, dX is 10 and dX2 is 0.
                double dX = axisX.m_bReversed ? axisX.m_dMaximum : axisX.m_dMinimum;
                double dX2 = axisX.m_bReversed ? axisX.m_dMinimum : axisX.m_dMaximum;
                double dY = axisY.m_bReversed ? axisY.m_dMaximum : axisY.m_dMinimum;
                double dY2 = axisY.m_bReversed ? axisY.m_dMinimum : axisY.m_dMaximum;
                double dZ = axisZ.m_bReversed ? axisZ.m_dMaximum : axisZ.m_dMinimum;
                double dZ2 = axisZ.m_bReversed ? axisZ.m_dMinimum : axisZ.m_dMaximum;

                // Face projections keep two of the point's coordinates and replace one with an
                // axis end. Edge vertices replace two coordinates and may add a screen-space
                // offset.
                switch (iIndex)
                {
                    case VertexPoint:
                        SetVertex(iIndex, m_point);
                        break;
                    case VertexTop:
                        SetVertex(iIndex, m_point.X, dY2, m_point.Z);
                        break;
                    case VertexBottom:
                        SetVertex(iIndex, m_point.X, dY, m_point.Z);
                        break;
                    case VertexFront:
                        SetVertex(iIndex, m_point.X, m_point.Y, dZ);
                        break;
                    case VertexBack:
                        SetVertex(iIndex, m_point.X, m_point.Y, dZ2);
                        break;
                    case VertexLeft:
                        SetVertex(iIndex, dX, m_point.Y, m_point.Z);
                        break;
                    case VertexRight:
                        SetVertex(iIndex, dX2, m_point.Y, m_point.Z);
                        break;
                    case VertexFrontLeft:
                        // Front edges add +dOffset to screen Z. The back-edge cases below use
                        // -dOffset.
                        SetVertex(iIndex, dX, m_point.Y, dZ, 0, 0, dOffset);
                        break;
                    case VertexFrontRight:
                        SetVertex(iIndex, dX2, m_point.Y, dZ, 0, 0, dOffset);
                        break;
                    case VertexTopFront:
                        SetVertex(iIndex, m_point.X, dY2, dZ, 0, 0, dOffset);
                        break;
                    case VertexBottomFront:
                        SetVertex(iIndex, m_point.X, dY, dZ, 0, 0, dOffset);
                        break;
                    case VertexBackLeft:
                        // Back edges subtract the offset in screen Z.
                        SetVertex(iIndex, dX, m_point.Y, dZ2, 0, 0, -dOffset);
                        break;
                    case VertexBackRight:
                        SetVertex(iIndex, dX2, m_point.Y, dZ2, 0, 0, -dOffset);
                        break;
                    case VertexTopBack:
                        SetVertex(iIndex, m_point.X, dY2, dZ2, 0, 0, -dOffset);
                        break;
                    case VertexBottomBack:
                        SetVertex(iIndex, m_point.X, dY, dZ2, 0, 0, -dOffset);
                        break;
                    case VertexTopLeft:
                        // Left edges add the offset in screen X, and right edges subtract it.
                        SetVertex(iIndex, dX, dY2, m_point.Z, dOffset, 0, 0);
                        break;
                    case VertexTopRight:
                        // Right-side edges subtract the offset in screen X.
                        SetVertex(iIndex, dX2, dY2, m_point.Z, -dOffset, 0, 0);
                        break;
                    case VertexBottomLeft:
                        SetVertex(iIndex, dX, dY, m_point.Z, dOffset, 0, 0);
                        break;
                    case VertexBottomRight:
                        SetVertex(iIndex, dX2, dY, m_point.Z, -dOffset, 0, 0);
                        break;
                }
            }

            /// <summary>
            /// Computes and stores a vertex from axis values and a screen offset.
            /// </summary>
            private void SetVertex(int iIndex, double dX, double dY, double dZ, double dOffsetX = 0, double dOffsetY = 0, double dOffsetZ = 0)
            {
                // Each call looks the axes up again from the cursor's current series, matching
                // what UpdateVertex used.
                DataCursor3D cursor = m_owner as DataCursor3D;

                AxisX3D axisX;
                AxisY3D axisY;
                AxisZ3D axisZ;
                cursor.GetAxis(cursor.m_currentDrawData.m_series, out axisX, out axisY, out axisZ);

                // The axis values are first mapped to view space and then projected to screen
                // space with the cursor's vertical displacement of 0.55.
                SharpDX.Vector3 v = m_view.GetPixelLocation(axisX, axisY, axisZ, dX, dY, dZ);
                v = m_view.ViewToScreen(v, cursor.m_fVerticalDisplacement);
                // The offsets are added after projection, so they are in screen units rather than
                // axis units.
                v.X += (float)dOffsetX;
                v.Y += (float)dOffsetY;
                v.Z += (float)dOffsetZ;
                m_vertices[iIndex] = v;
                // Marking the slot valid here is what lets UpdateVertex skip this index until the
                // next Reset.
                m_vertexValid[iIndex] = true;
            }

            private void SetVertex(int iIndex, PointDouble3D point)
            {
                // Used for the data point vertex, which has no offset on any axis.
                SetVertex(iIndex, point.X, point.Y, point.Z, 0, 0, 0);
            }

            /// <summary>
            /// Gets the vertex position.
            /// </summary>
            internal SharpDX.Vector3 GetVertexPosition(int iIndex)
            {
                // Returns the stored position without checking m_vertexValid, so callers call
                // UpdateVertex first, as DrawHaircross does.
                return m_vertices[iIndex];
            }

            /// <summary>
            /// Gets whether the vertex has been computed.
            /// </summary>
            internal bool IsVertexValid(int iIndex)
            {
                // Reports whether UpdateVertex has filled this slot since the last Reset.
                return m_vertexValid[iIndex];
            }
        }
    } // class DataCursor3D
} // namespace DataCursor
