using System;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine
{
    /// <summary>
    /// The engine implements IDisposable. Check IsDisposing before issuing calls while disposal is
    /// under way.
    /// </summary>
    public interface IRenderingEngine : IDisposable
    {
        /// <summary>
        /// Get init time exceptions. If engine is not able to init because of those exceptions, this function
        /// will return null.
        /// </summary>
        System.Collections.Generic.List<Exception> GetInitException();

        /// <summary>
        /// Get init warnings. Init warnings are fatal to rendering but application can still be initialized.
        /// </summary>
        System.Collections.Generic.List<EngineWarning> GetInitWarnings();

        /// <summary>
        /// This will resend init warnings and makes application think that resend or engine is after reset state.
        /// </summary>
        bool ReEmitInitTimeWarnings();

        void SetZoomRect(PointFloat Point, PointFloat Scale);
        void SetZoomRect(float x, float y, float w, float h);
        bool ZoomRectEnabled { get; set; }
        uint FrameCount { get; }

        bool AntiAliasActive();

        uint AntiAliasFactor();

        void InitializeXYDraw();

        /// <summary>
        /// This starts a WPF frame of the given size and pairs with EndRenderWPF.
        /// </summary>
        void BeginRenderWPF(int width, int height);


        /*
            Returns the size and position of the bounds around a rectangle after it is rotated.
            Any offsets of rotational anchors need to be taken in account when using rotations.
        */
        RectangleRD CalcRotatedRectBoundsRect(
            SizeFloat size,
            double angle,
            PointFloat anchor,      //set anchor to 0 if using non-offseted origin
            PointFloat location
        );

        /// <summary>
        /// Calculates 3D drawdata distance for camera. Returned float value can
        /// be negative, indicating that drawdata location is behind camera's eye.
        /// </summary>
        float CalculateWallDistance(DrawData dd, ref SharpDX.Vector3 camLocation, ref float fRefDistance);

        /// <summary>
        /// The texture argument defaults to -1, the same value GetRenderTarget returns when no
        /// texture is the rendering target. A call with no argument therefore has no texture
        /// selected.
        /// </summary>
        IBitmapData CaptureRenderTargetToBitmap(int texture = -1);
        IBitmapData CaptureToBitmap(BitmapAntialiasOptions antialiasOptions);
        /// <summary>
        /// Width, height and pixel format are returned as out values, because the byte array alone
        /// cannot be read as an image without them.
        /// </summary>
        byte[] CaptureToByteArray(out int width, out int height, out PixelFormat format);

        int ChangeVerticeColors2D(DrawData drawData, int colorHighlight);
        int ChangeVerticeColors3D(object drawData3DDirectX, ColorRD colorHighlight);

        /// <summary>
        /// Depth defaults to 1.0 and stencil to 0, so a call that gives only a color resets depth
        /// and stencil as well.
        /// </summary>
        void Clear(ColorRD color, float depth = 1.0F, int stencil = 0);

        void ClearDataFromStencil(DrawData dd);

        /// <summary>
        /// Stencil defaults to 0, matching the default of Clear.
        /// </summary>
        void ClearStencil(ColorRD color, int stencil = 0);

        /// <summary>
        /// Clone any D3DXMesh
        /// </summary>
        object CloneMesh(object mesh);

        /// <summary>
        /// Combines list of DrawData to one single one
        /// </summary>
        /// <param name="disposeOldDDs">If old DDs source lists are temporary lists, set this to false to avoid backbuffer stealing</param>
        DrawData CombineDrawData(System.Collections.Generic.List<DrawData> listDD, bool isMiteredThickPolyLine = false, bool disposeOldDDs = true);
        /// <summary>
        /// In this overload isMiteredThickPolyLine defaults to true, while the other overload
        /// defaults it to false. A call that drops the flag therefore gets a different default
        /// depending on whether oldShiftX is given.
        /// </summary>
        DrawData CombineDrawData(System.Collections.Generic.List<DrawData> listDD, float oldShiftX, bool isMiteredThickPolyLine = true);

        void ComputeMeshNormals(object mesh);

        /// <summary>
        /// Convert Indexed TriangleList to TriangleList
        /// </summary>
        DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData ddSrc, bool fastVertexFormat);
        DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData drawdata);

        /// <summary>
        /// Convert pointfloat coords to pixels booleans
        /// </summary>
        /// <param name="points">Points to be converted</param>
        /// <param name="sweepPageIndex">Can be Surface1 or Surface2 if using surface plot</param>
        /// <param name="targetRectangle">Can be WextFrameRect or ActiveGraphSegmentRectangle</param>
        bool[] CoordsToOnOffPixels(PointFloat[] points, int sweepPageIndex, RectangleRD targetRectangle);

        /// <summary>
        /// Creates a box
        /// </summary>
        /// <param name="depth">Z width of a box</param>
        DrawData CreateBox(float width, float height, float depth);

        /// <summary>
        /// Creates a 3D boxtube
        /// </summary>
        /// <param name="ddEdge">Returns draw data of tube covers</param>
        /// <param name="showZoomOutCross">Defines if zoom cross will be drawn</param>
        /// <param name="frontTopLeft">Start location of tube</param>
        /// <param name="backBottomRight">End location of tube</param>
        void Create3DBoxTube(ref DrawData dd, ref DrawData ddEdge, ZoomBoxStyle style, bool showZoomOutCross, SharpDX.Vector3 frontTopLeft, SharpDX.Vector3 backBottomRight, int color, LinePattern linePattern, int patternScale, LineAntialias lineAA, int colorEdge, Plane3D plane);

        EngineMesh CreateMesh(ref byte[] m_aStreamBytes, string m_strModelFile, ref int[] m_textures, ref RenderingEngineBase.Material[] m_materials, bool clockwiseVertexWinding);
        EngineMesh CreateMesh(SharpDX.Vector3[] positions, SharpDX.Vector3[] normals, int[] colors, int[] indices, SharpDX.Vector2[] textureCoordinates, IBitmapData image);

        /// <summary>
        /// The coordinates come back as three separate out arrays for X, Y and Z, taken after the
        /// world matrix wMatrix has been applied.
        /// </summary>
        void GetMeshPoints(object mesh, SharpDX.Matrix wMatrix, out float[] aX, out float[] aY, out float[] aZ);

        void UpdateMeshDrawData(EngineMesh rootMesh);

        /// <summary>
        ///  Updates mesh vertexes with new color data
        /// </summary>
        /// <param name="mesh">Mesh to update</param>
        /// <param name="aColor">Vertex coloring information in same order as vertices are</param>
        void UpdateMeshColors(EngineMesh mesh, int[] aColor);

        void UpdateMeshBitmap(EngineMesh mesh, IBitmapData image);

        int CreateNewRenderTarget(int width, int height);

        int CreateRenderTargetTexture(int width, int height);

        /// <summary>
        /// Creates mathematically perfect sphere geometry and returns a DrawData
        /// </summary>
        /// <param name="width">determines sphere width</param>
        /// <param name="slices">Determines in how many slices vertic data is composed, ie.. the more slides, the more detail, and the more polygons</param>
        /// <param name="stacks">Determines in how many stacks horizontal data is composed, ie.. the more stacks, the more detail, and the more polygons </param>
        DrawData CreateSphere(float width, int slices, int stacks);
        DrawData CreateCylinder(float radius1, float radius2, float length, int slices, int stacks);
        DrawData CreateTorus(float innerRadius, float outerRadius, int sides, int rings);

        /// <summary>
        /// The sizes of width, height and slice count describe how the byte array is laid out, so
        /// they have to be consistent with its length.
        /// </summary>
        VolumeData CreateVolume(byte[] bytes, int width, int height, int AmountOfSlices);

        /// <summary>
        /// Each flag in the pixel array chooses whether the color is applied, laid out over
        /// targetRectangle. CoordsToOnOffPixels produces such an array.
        /// </summary>
        int CreateTexture(bool[] pixels, ColorRD color, RectangleRD targetRectangle);
        /// <summary>
        /// Width and height describe the layout of the byte array, as in CreateVolume and
        /// SetTextureBytes.
        /// </summary>
        int CreateTexture(byte[] bytes, int width, int height);
        int CreateTexture(IBitmapData source, int alphaLevel);

        /// <summary>
        /// The effect calls bracket drawing: Begin, then BeginPass, draw, EndPass, and finally End.
        /// CommitChanges applies values that were set inside a pass.
        /// </summary>
        void CurrentEffectBegin();
        void CurrentEffectBeginPass(int pass);
        void CurrentEffectCommitChanges();
        void CurrentEffectEnd();
        void CurrentEffectEndPass();

        bool CurrentEffectLoaded();

        void CurrentEffectSetTechnique(string technique);

        void CurrentEffectSet(object effect);

        /// <summary>
        /// Sets texture for shader..
        /// </summary>
        /// <param name="valueDescription">Valuedescription of texture to be used.</param>
        void CurrentEffectSetTexture(string valueDescription, int texture);

        void CurrentEffectSetValue(string valueDescription, SharpDX.Matrix value);
        void CurrentEffectSetValue(string valueDescription, SharpDX.Vector3 value);
        void CurrentEffectSetValue(string valueDescription, bool value);
        void CurrentEffectSetValue(string valueDescription, int value);
        void CurrentEffectSetValue(string valueDescription, float value);
        void CurrentEffectSetValue(string valueDescription, SharpDX.Color4 value);
        /// <summary>
        /// The generic overload only requires a struct. The typed overloads above are chosen first
        /// when an argument matches their type exactly.
        /// </summary>
        void CurrentEffectSetValue<T>(string valueDescription, T value) where T : struct;

        void DeleteRenderingDataAfterX(DrawData ddSource, float xLimit);
        /// <summary>
        /// This is the counterpart of DeleteRenderingDataAfterX, working on the other side of
        /// xLimit.
        /// </summary>
        void DeleteRenderingDataBeforeX(DrawData data, float xLimit);

        /// <summary>
        /// Device lifetime events. Resources bound to a device are expected to be recreated after
        /// DeviceCreated or DeviceReset.
        /// </summary>
        event EventHandler DeviceCreated;
        event EventHandler DeviceDestroyed;
        event EventHandler DeviceLost;
        event EventHandler DeviceReset;

        /// <summary>
        /// DepthStencilSurface file can be extended with Depth and Stencil buffer information.
        /// </summary>
        void DisableAuxDepthStencilSurface();

        /// <summary>
        /// Ability to disable lights during zooming for performance.
        /// </summary>
        void DisableLights();

        /// <summary>
        /// Disables Stencil test. 
        /// </summary>
        void DisableStencil();

        /// <summary>
        /// The buffer is passed by ref so that the implementation can change the caller's variable
        /// along with the object. DisposeMesh and DisposeVertexBuffer take their argument the same
        /// way.
        /// </summary>
        void DisposeIndexBuffer(ref object buffer);
        void DisposeMesh(ref object mesh);
        /// <summary>
        /// Unlike the buffer and mesh disposers, the surface is passed by value, so the caller's
        /// variable keeps its reference after this call.
        /// </summary>
        void DisposeSurface(object surface);
        /// <summary>
        /// Textures are addressed by int handle. Use IsTextureDisposed to test a handle before
        /// using it again.
        /// </summary>
        void DisposeTexture(int texture);
        void DisposeVertexBuffer(ref object buffer);
        void DrawCheckBox(int x, int y, int size, int borderWidth, bool isChecked, ColorRD colorCheckBox, ColorRD colorCheckMark);
        bool DrawData3DContainsPrimitiveVerticesWithNormals(DrawData drawData);
        void DrawDataAsStencil(DrawData dd);
        void DrawMesh(object mesh); //Most usable for feedpack to user.
        void DrawEngineMesh(EngineMesh meshFill, EngineMesh meshWireframe, bool drawFill, bool drawWireframe, Cull cull, ShadeMode shadeMode, ColorRD HighlightColor); //Renders Common Engines types of meshes using different arguments regarding cull, shademode and amount of color used in background, etc.
        void DrawPolyLine(PointFloat[] polyLinePoints, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, LineJointMitering jointMitering);
        void DrawRect(RectangleRD rectangle, ColorRD color);

        RectangleRD DrawRotatedBorder(RectangleRD rect, PointFloat anchor, double angle, BorderType borderStyle, float borderW, ColorRD colorBorderStart, ColorRD colorBorderStop);

        RectangleRD DrawRotatedRectBordered(PointFloat anchor, PointFloat location, SizeFloat size, ColorRD colorStart, ColorRD colorStop, Direction fillDirection, double angle, BorderType borderStyle, float borderW, ColorRD colorBorderStart, ColorRD colorBorderStop);

        /// <summary>
        /// Draws a rotated string to the graphics instance with options to state alignments, anchors and locations.
        /// </summary>
        void DrawRotatedString(BatchTextDrawItem btdi);

        void DrawRotatedString(string text, PointFloat location, PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD rectTextMeasured);

        /// <summary>
        /// bRecreateStencilState defaults to false, so stencil state is only recreated when the
        /// caller asks for it.
        /// </summary>
        void DrawRotatedStringBatch(System.Collections.Generic.List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false);

        /// <summary>
        /// The default for bRecreateStencilState matches DrawRotatedStringBatch.
        /// </summary>
        void DrawRotatedContourStringBatch(System.Collections.Generic.List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false);

        bool DrawRotatedTexturedRect(PointFloat anchor, PointFloat location, SizeFloat size, int texture, BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset);

        bool DrawRotatedTexturedRect(RectangleRD rectVisible, RectangleRD rectTarget, int texture, BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset);

        void DrawString(string text, PointFloat location, SharedFont font, ColorRD color, Alignment horizontalAlign, Alignment verticalAlign);

        void DrawTexture(int texture, int left, int top, int width, int height);

        void DrawTexture(int texture, int left, int top, int width, int height, bool mirrorX, bool mirrorY);

        bool DrawMapTexture(int texture, int left, int top, int width, int height, ref RectangleRD rectCopy);

        void DrawWith3DDrawData(DrawData dd);

        void DrawWithDrawData(DrawData drawData);

        void UpdatePaletteBuffers(float[] values, int[] color);

        void DrawVolume(VolumeData inputData, bool backFaceRerender);

        /// <summary>
        /// vertexStrideSize has to be the value that StoreVertexBufferDataFromVertices returned for
        /// this buffer.
        /// </summary>
        bool DrawWithVertexAndIndexBufferData(object vertexBuffer, object indexBuffer, int type, int vertexStrideSize);

        bool DrawWithVertexAndIndexBufferData3D(DrawData drawData);

        /// <summary>
        /// vertexStrideSize comes from StoreVertexBufferDataFromVertices, in the same way as above.
        /// </summary>
        bool DrawWithVertexBufferData(object vertexBuffer, DrawData drawDataContainingType, int vertexStrideSize);
        bool DrawWithVertexBufferData3D(object vertexBuffer, DrawDataType3D type);

        void EnableAntiAlias(bool enable);

        /*
            DepthStencilSurface file can be extended with Depth and Stencil buffer information.
        */
        void EnableAuxDepthStencilSurface();

        void EndDraw();

        /// <summary>
        /// ErrorState defaults to false. When skipPresent is true, the frame is ended without being
        /// presented.
        /// </summary>
        EnumEndDrawingFrameResult EndDrawingFrame(bool skipPresent, bool ErrorState = false);
        void EndRenderingForSave(int width, int height);
        void EndRenderWPF();
        void EndScene();

        /// <summary>
        /// Applies transform on indexable and non-indexable vertices
        /// </summary>
        void Transform3DDrawDataPositions(DrawData mesh, ref SharpDX.Matrix scaling);

        FontsRenderingQuality FontsQuality();

        bool ForceRecreateDeviceOnResize();

        /// <summary>
        /// The limit is wrapped in Lazy&lt;uint&gt;, so nothing is computed until Value is read.
        /// Read Value only where the query is allowed to run.
        /// </summary>
        Lazy<uint> MaxAntiAliasLevel();

        DrawDataType3D Get3DDDType(object dd);

        RectangleRD GetClipRect();

        /// <summary>
        /// Get just the D3DDevice DepthStencilSurface for easier control over rendering context
        /// </summary>
        object GetDepthStencilSurface();

        object GetDevice();
        SharpDX.Result GetDeviceState();

        int GetDirectX();

        /// <summary>
        /// The return value tells whether fX was set. Use fX only when it is true.
        /// </summary>
        bool GetFirstXCoord(DrawData dd, out float fX);

        bool IsReadyForDrawing();
        RenderDeviceInfo GetRenderDeviceInfo();

        /// <summary>
        /// Returns the texture number used as rendering target if texture, otherwise returns -1
        /// </summary>
        int GetRenderTarget();

        int GetSamplerState(int slot, SamplerState ss);

        PointInt GetSurfaceSize(object surface);

        int IndexBufferMaxSize();

        bool Initialize(object parentControl, EngineInitSettings initSettings);

        void Initialize3DAxisDrawData(int iAxisColor, int iNibColorBegin, int iNibColorEnd, int iAxisVertexCount, bool reversed, out DrawData ddAxis, out DrawData ddNibBegin, out DrawData ddNibEnd);
        void Initialize3DVertices(int iPointCountMajor, DrawDataType3D ddType, ref DrawData drawData);

        void Update3DAxisPosition(ref DrawData ddAxis, ref int iVertex, ref SharpDX.Vector3 v1, ref SharpDX.Vector3 v2, ref SharpDX.Vector3 v3, ref SharpDX.Vector3 v4, ref SharpDX.Vector3 cameraLoc, bool oppositeNormals);
        void Update3DAxisNibPosition(ref DrawData ddAxis, ref int iVertex, ref SharpDX.Vector3 v1, ref SharpDX.Vector3 v2, ref SharpDX.Vector3 v3, ref SharpDX.Vector3 v4, ref SharpDX.Vector3 cameraLoc, bool oppositeNormals);
        void Update3DDrawDataPoint(ref DrawData drawData, ref int iPoint, ref SharpDX.Vector3 data, int color);
        void UpdatePointShapeDrawData(ref DrawData dd, int x, int y, PointShapeData pointShapeData);

        /// <summary>
        /// coordsWY is passed by ref, so the implementation may replace the array the caller holds.
        /// </summary>
        void InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting, bool oppositeNormals, ref float[] coordsWY);
        /// <summary>
        /// Unlike the indexed variant, this one also takes the row being inserted (cellRow) and its
        /// coordinates (coordsAtRow).
        /// </summary>
        void InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting, bool oppositeNormals, int cellRow, float[] coordsAtRow, ref float[] coordsWY);

        bool IsAntiAliasSupported();

        bool IsDrawData3DIndexed(DrawData drawData);

        bool IsDrawDataTooBigForVertexBuffer(DrawData drawData);

        bool IsFpuPrecisionPreserved();

        /// <summary>
        /// Both the float result and the out collisionDistance describe the hit. The ray is passed
        /// by ref only to avoid copying the struct.
        /// </summary>
        float IsMouseOver3DPieSlice(bool explode, SharpDX.Vector3 translation, DrawData pieDrawData, ref SharpDX.Ray pickRay, SharpDX.Vector3 vCamera, out SharpDX.Vector3 vMouseCollisionPoint, out float collisionDistance);

        bool IsMouseOverDrawData(DrawData dd, float x, float y);
        /// <summary>
        /// returnFirst selects between stopping at the first hit and searching further. distance is
        /// valid only when the result is true.
        /// </summary>
        bool IsMouseOverDrawData(DrawData dd, float x, float y, SharpDX.Ray pickRay, SharpDX.Vector3[] aVectorsNormalTextured, SharpDX.Vector3[] aVectorsNormalNonTextured, out float distance, bool returnFirst);

        /// <summary>
        /// The hit column, hit row and distance are all out values, since this method returns void.
        /// </summary>
        void IsMouseOverSurfaceSeries3D(DrawData drawData, int x, int y, SharpDX.Ray pickRay, int iIndicesPerRow, out float distance, out int mouseHitColumn, out int mouseHitRow);

        /// <summary>
        /// triangleHitIndex is an out value and has meaning only when the result is true.
        /// </summary>
        bool IsMouseOverTriangleDrawData(DrawData data, float x, float y, float tolerance, out int triangleHitIndex);

        bool IsTextureDisposed(int texture);

        bool IsMouseOverVolumeData(VolumeData drawData, float x, float y, SharpDX.Ray pickRay, SharpDX.Vector3[] aV3NormalTextured, SharpDX.Vector3[] aV3NormalNonTextured, out float distance, bool returnFirst);

        /// <summary>
        /// mouseOverMesh returns the mesh that was hit, which may be a different mesh from the one
        /// passed in.
        /// </summary>
        bool IsMouseOverEngineMesh(EngineMesh mesh, float x, float y, SharpDX.Ray pickRay, out float distance, out EngineMesh mouseOverMesh);

        bool IsUsingHardwareRendering();

        bool IsValidDevice();

        bool IsWPFControl();

        /// <summary>
        /// The params array lets callers pass any number of table allocation counts, or none.
        /// </summary>
        object LoadEffect(EffectFlags flags, params int[] tableAllocCounts);

        DrawData Make3DBarShape2DDrawData(PointFloat centerPoint, SizeFloat size, BarShape3D shape, ColorRD color);
        void MakeArcSectorDrawData(PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, bool separateLines, LinePattern linePattern, int linePatterScale, ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData);

        DrawData MakeBeveledBoxDrawData3D(float width, float height, float depth, float bevelSize, SharpDX.Vector3 center, ColorRD color);

        DrawData MakeBorderRectDrawData(RectangleRD rect, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, LineJointMitering jointMetering);

        DrawData MakeBoxDrawData3D(float width, float height, float depth, SharpDX.Vector3 center, ColorRD color);

        DrawData MakeCenteredTriangleDrawData(PointFloat center, PointFloat[] pf, ColorRD color, bool clockwise);

        void MakeCircleSectorDrawData(PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData);

        DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, SharpDX.Vector3 center, ColorRD color, bool reversed);
        DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, SharpDX.Matrix TransformMatrix, ColorRD color);

        void MakeCylinder(PointFloat anchor, PointFloat center, float width, float height, float angle, ColorRD colorLeft, ColorRD colorCenter, ColorRD colorRight, ref DrawData drawData);

        DrawData MakeCylinderDrawData3D(float radius, float height, int sectorCount, SharpDX.Vector3 center, ColorRD color);

        void MakeEllipseSectorDrawData(PointFloat center, double startAngle, double endAngle, double axisAngle, float width, float height, ColorRD colorInner, ColorRD colorOuter, float thickness, ref DrawData drawData);

        /// <summary>
        /// Creates more efficient highlighted colors on 3DDrawData of TriangleList.
        /// </summary>
        /// <param name="ddSource">DD to be highlighted</param>
        /// <param name="colorHighlight">Color of the highlight on DD</param>
        /// <param name="dGradientPositionPercents">Position of the vertex, Use -1 for middle</param>
        /// <returns>Returns DD</returns>
        DrawData MakeHighlightedTriangleDrawData(DrawData ddSource, ColorRD colorHighlight, double dGradientPositionPercents);

        void MakeHighLowAreaStencilDrawData(ref DrawData dd, DrawColumnForArea[] aCoords, float deceedCoordinate, float exceedCoordinate, bool xAxisReversed, bool makeStencil, ColorRD fillColor, ColorRD reverseFillColor, ref DrawData reversedDrawData);

        /// <summary>
        /// Every static surface buffer is passed by ref, so the implementation may create or
        /// replace them. intensityGridIsTooBig is set through ref to report the size limit back to
        /// the caller.
        /// </summary>
        void MakeIntensityDrawData(double xAxisMin, double xAxisMax, bool xAxisReversed, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight, int iVertexCols, int iVertexRows, out DrawData ddIntensity, out DrawData ddCross, out DrawData ddNodes, int iVertexCount, int iTriangleCount, out int vertexStrideSize, bool mouseInteraction, IntensitySeriesOptimization optimization, IntensityFillStyle fillStyle, ContourLineTypeXY contourLineType, SurfaceWireframeType wireframeType, bool columnFirst, bool useCrossTriangulating, bool showNodes, int toneColor, IntensityRenderingPoint[][] renderingPoints, ref object vbStaticSurface0, ref object ibStaticSurface0, ref object vbStaticSurface1, ref object ibStaticSurface1, ref object ibStaticSurfaceCross0, ref object ibStaticSurfaceCross1, ref int staticSurfaceDrawDataType, ref bool intensityGridIsTooBig);

        /// <summary>
        /// preserveTexture is always assigned, because it is an out parameter. The min and max
        /// pixel-map values are ref, so they carry state from one call to the next.
        /// </summary>
        TextureUVBase MakeIntensityPixelTexture(int sweepPageIndex, int iCols, int iRows, IntensityFillStyle fillStyle, bool columnFirst, int toneColor, ref int[][] fastColorsData, ref int[,] colorData, ref float fPixelMapMinValue, ref float fPixelMapMaxValue, out TextureUVBase preserveTexture);

        void MakeLineAndArrowTips(PointFloat[] coords, float width, LinePattern linePattern, int patternScale, LineAntialias aa, LineJointMitering joinMitering, int lineColor, ArrowStyle beginArrowTip, ArrowStyle endArrowTip, float endArrowAspectRatio, ref DrawData ddLineDrawData, ref DrawData ddBeginArrowTip, ref DrawData ddEndArrowTip);

        /// <summary>
        /// Creates most common kind of data for dual color line type and area series
        /// </summary>
        System.Collections.Generic.List<DrawData> MakeLineDrawData(DrawColumnForArea[] aCoords, bool drawMin, bool drawMax, bool dataBreaking, float widthLow, LinePattern linePatternLow, int patternScaleLow, LineAntialias aaLow, LineJointMitering joinMiteringLow, int colorLow, float widthHigh, LinePattern linePatternHigh, int patternScaleHigh, LineAntialias aaHigh, LineJointMitering joinMiteringHigh, int colorHigh, int coordsSkipCountFromBeginning);

        DrawData MakeLineDrawData3D(SharpDX.Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD color, LineJointMitering lineJointMitering);
        DrawData MakeLineDrawData3D(SharpDX.Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD[] aColors, LineJointMitering lineJointMitering);

        void MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint, int[] colors, ref DrawData drawData);

        void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint, float[] values);
        void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint);

        DrawData MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint);

        DrawData MakeLegendIconLineDrawData(int iconWidth, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, LineAntialias aa, int color, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint);

        /// <summary>
        /// Draws each line segment between points/angles individually
        /// </summary>
        void MakeLineSegmentsDrawData(ref DrawData dd, PointFloat[] points, float[] angles, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color);

        void ChangeGeometryShader();

        void MakeRectangleDrawData3D(double width, double height, int imageAlpha, bool useImage, BitmapFillLayout fillLayout, int imageWidth, int imageHeight, IBitmapData image, int tileCountWidth, int tileCountHeight, RenderingEngineBase.Material material, SharpDX.Vector3 cameraLocation, ref int texture, ref DrawData dd);

        DrawData MakeMultiColorRectListDrawData(PointFloat[] centerPoints, float width, float height, float borderWidth, float angle, Shape shape, GradientFillPoint gradientFill, Direction linearGradientDirection, ColorRD color1, ColorRD color2, ColorRD color3, ColorRD colorBorder, int[] primaryColors);

        DrawData MakePieSliceDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount, double startAngle, double endAngle, SharpDX.Vector3 center, ColorRD color, out SharpDX.Vector3 vectorCenter, out SharpDX.Vector3 vectorDirectionStart, out SharpDX.Vector3 vectorDirectionEnd);

        DrawData MakePieSliceDrawData3DTorus(float radiusOuter, float radiusInner, float height, float cornerRadiusOuter, int sectorCount, int roundCount, double startAngle, double endAngle, SharpDX.Vector3 center, ColorRD color, out SharpDX.Vector3 vectorCenter, out SharpDX.Vector3 vectorDirectionStart, out SharpDX.Vector3 vectorDirectionEnd);

        DrawData MakePointDrawData(PointFloat[] points, ColorRD[] color);
        DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD color, int count);
        DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD[] aColor, int count);

        void MakePointDrawData3D(ref DrawData drawdata, SharpDX.Vector3[] coordsW, int[] colors, SharpDX.Vector2[] sizes2D, SharpDX.Vector3[] sizes3D, PointShapeData psd, bool useGeometryShader);

        DrawData MakePolygon3DDrawData(PointDouble3D[] aPointsW, int iColor, RenderingEngineBase.Material material, out DrawData ddClockwise);

        DrawData MakePyramidDrawData3D(float width, float height, float depth, SharpDX.Vector3 center, ColorRD color, bool reversed);

        void MakeRectangle(PointFloat anchor, PointFloat center, float width, float height, float angle, ColorRD colorLeft, ColorRD colorRight, ref DrawData drawData);

        void MakeRectangle(RectangleRD rectF, double angle, ColorRD colorLeft, ColorRD colorRight, ref DrawData drawData);

        DrawData MakeRectangleDrawData(StockSeriesPointCoordinates[] points, ColorRD colorFillUp, ColorRD colorFillUpG, ColorRD colorFillDown, ColorRD colorFillDownG, GradientFill gradientFillTypeUp, GradientFill gradientFillTypeDown);

        DrawData MakeRectangleRotatedDrawData(RectangleRD rectF, double angle, ColorRD colorRect);

        /// <summary>
        /// Creates a simple rectangle textured drawdata, using two triangles
        /// </summary>
        /// <param name="drawData">Source drawdata</param>
        /// <param name="texture">Texture to be used</param>
        /// <param name="xMin">Min X for rectange</param>
        /// <param name="xMax">Max X for rectangle</param>
        /// <param name="yMin">Min Y for rectangle</param>
        /// <param name="yMax">Max Y for rectangle</param>
        /// <param name="xAxisReversed">X axis reversed flag for accurate texture alignment</param>
        /// <param name="yAxisReversed">Y axis reversed flag for accurate texture alignment</param>
        /// <param name="transponedTexture">true if texture has been transposed(rotated 180 degrees)</param>
        DrawData MakeRectangleTextureDrawData(ref DrawData drawData, int texture, float xMin, float xMax, float yMin, float yMax, bool xAxisReversed, bool yAxisReversed, bool transponedTexture = false);

        DrawData MakeRectListDrawData(RectangleRD[] rectangles, ColorRD color, ColorRD colorGradient, Direction gradientDirection, float borderWidth, ColorRD borderColor);

        DrawData MakeRoundedCylinderDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount, SharpDX.Vector3 center, ColorRD color);

        DrawData MakeShapeDrawData(PointFloat centerPoint, float width, float height, PointShape3D shape, ColorRD color);

        /// <summary>
        /// Makes a shape on positions of all points in "centerPoints"
        /// </summary>
        /// <param name="colors">If null, PointShapeData.Color is used as color</param>
        void MakeShapeListDrawData(ref DrawData ref_dd, PointFloat[] centerPoints, PointShapeData pointShape, bool allowDotData, bool forceDotData, int[] colors = null, PointColoringTarget colorsSelector = PointColoringTarget.None);

        /// <summary>
        /// Creates 3D Surface for data
        /// </summary>
        /// <param name="m_fillStyle">Defines how surface is colored</param>
        /// <param name="iVertexCount">Count of vertices in grid</param>
        /// <param name="m_baseColor">Color for draw style where value doesn't matter, like XGradientSimple</param>
        /// <param name="image">Image used for coloring surface when style is Image</param>
        /// <param name="imageAlpha">Alpha of the image used</param>
        /// <param name="bitmapFlipH">Flip bitmap horizontally</param>
        /// <param name="bitmapFlipV">Flip bitmap vertically</param>
        /// <param name="iVertexCols">Amount of columns in vertex grid</param>
        /// <param name="iVertexRows">Amount of rows in vertex grid</param>
        /// <param name="aGridCoordsW">Vector3 coords of all vertices</param>
        /// <param name="aSurfacePointColors">Optional, if available color of each vertex point</param>
        /// <param name="aTextureVectors">Optional, if using texture, vertex vector on texture</param>
        /// <param name="m_iCacheSurfaceSizeX">Internal surface cache size reference</param>
        /// <param name="m_iCacheSurfaceSizeZ">Internal surface cache size reference</param>
        /// <param name="m_zAxism_bReversed">Z axis reversed state</param>
        /// <param name="bUseIndexedTriangleList">Use indexable triangle list for more efficient rendering</param>
        /// <param name="m_vbStaticSurface">Static surface vertex buffer to store data in for more efficient rendering</param>
        /// <param name="m_ibStaticSurface">Static surface index buffer</param>
        /// <param name="m_staticSurfaceDrawDataType">Type of static surface used</param>
        /// <param name="values">Source data used</param>
        void MakeSurfaceSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, RenderingEngineBase.SurfaceFillStyle m_fillStyle, int iVertexCount, ColorRD m_baseColor, Arction.RenderingDefinitions.IBitmapData image, int imageAlpha, bool bitmapFlipH, bool bitmapFlipV, int iVertexCols, int iVertexRows, ref SharpDX.Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors, SharpDX.Vector2[][] aTextureVectors, int iTriangleCount, bool bUseVertexBuffers, ref int m_iCacheSurfaceSizeX, ref int m_iCacheSurfaceSizeZ, ref int m_iSizeX, ref int m_iSizeZ, bool m_bPrimarySurfaceSideLit, bool m_zAxism_bReversed, bool m_bSuppressLighting, bool bUseIndexedTriangleList, bool bIsSmoothShading, ref object m_vbStaticSurface, ref object m_ibStaticSurface, ref Arction.RenderingDefinitions.DrawDataType3D m_staticSurfaceDrawDataType, float[,] values);

        /// <summary>
        /// dLineWidthInWorldCoords defaults to 0.
        /// </summary>
        void MakeSurfaceSeriesContourLineDrawData3D(ref DrawData dd, int lineCount, System.Collections.Generic.List<SharpDX.Vector3[]> listRouteVectors, int stepLineColor, double contourLineWidth, SharpDX.Vector3 wireframeOffset, double dLineWidthInWorldCoords = 0);

        /// <summary>
        /// Makes all column lines in WF surface grid with given data points.
        /// </summary>
        /// <param name="iVertexCols">NumColumns</param>
        /// <param name="iVertexRows">Num Rows</param>
        /// <param name="m_ddWireframe">DD to be used for this wireframe</param>
        /// <param name="aGridCoordsW">Coordinates in 3DWorld Vector3, these are used for line vertex positions</param>
        /// <param name="aSurfacePointColors">Surface coloring data</param>
        /// <param name="lineOptimization">Line optimization to be used</param>
        /// <param name="iLineColor">Selected wire color</param>
        /// <param name="lineWidth">selected wire width</param>
        /// <param name="linePattern">selected wire pattern</param>
        /// <param name="bWireframeSourcePointColors">Does the wireframe pick its coloring from source?</param>
        /// <param name="bWireframeValuePointColors">Does the wireframe pick its coloring from value map?</param>
        /// <param name="values">Data values from which coloring is acquired, if any.</param>
        void MakeSurfaceSeriesWireFrameDrawData3D(int iVertexCols, int iVertexRows, ref DrawData m_ddWireframe, ref SharpDX.Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors, LineOptimization lineOptimization, int iLineColor, float lineWidth, LinePattern linePattern, int linePatternScale, SharpDX.Vector3 vWireframeOffset, bool bWireframeSourcePointColors, bool bWireframeValuePointColors, float[,] values);

        /// <summary>
        /// The surface, cache and wireframe draw data and the static buffers are all passed by ref,
        /// so they can be replaced in place.
        /// </summary>
        void MakeWaterfallSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, ref DrawData ddWireframe, RenderingEngineBase.SurfaceFillStyle m_fillStyle, WaterfallWireframeType wireframeType, bool isRegularWireframeStyle, bool isWireframeSourcePointColoring, int wireframeColor, float wireframeWidth, LinePattern wireframeLinePattern, int wireframeLinePatternScale, SharpDX.Vector3 wireframeOffset, LineOptimization wireframeLineOptimization, int iVertexCols, int iVertexRows, ref SharpDX.Vector3[][] aGridCoordsW, ref SharpDX.Vector3[][] aBaseGridCoordsW, ref PointDouble3DColored[,] aPoints, double baseLevel, ColorRD baseColor, bool m_bPrimarySurfaceSideLit, bool m_bSuppressLighting, ref object m_vbStaticSurface, ref object m_ibStaticSurface, ref Arction.RenderingDefinitions.DrawDataType3D m_staticSurfaceDrawDataType);

        void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD color, bool clockwise);

        void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD[] color, bool clockwise);

        void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, int color, bool clockwise);

        void MakeTriangleListDrawData(ref DrawData ddRef, PointFloat[] pf, int color);

        DrawData MakeWallDrawDataFromTriangleList(PointFloat3DNormal[] aRegularVerts, PointFloat3DNormal[] aGridWallVerts);

        RectangleRD MeasureStringTight(string text, SharedFont font);

        RectangleRD MeasureString(string text, SharedFont font);

        bool MeshIntersects(object mesh, ref SharpDX.Ray ray, out float distance);

        int MaxTextureSize();

        void PanDrawData(DrawData drawData, float panX, float panY);

        /// <summary>
        /// Overrides most common render states.
        /// </summary>
        void PrepareFor3D(bool flatShading);

        /// <summary>
        /// This pairs with EndRenderingForSave for the same width and height.
        /// </summary>
        void PrepareRenderTargetSurfaceForSave(int width, int height);

        DrawData RebuildWireframeInner(IntensityRenderingPoint[][] renderingPoints, int iVertexCols, int iVertexRows, SurfaceWireframeType wireframeType, ColorRD lineColor, float width, LinePattern linePattern, int linePatternScale, LineAntialias lineAA);

        void RecreateGraphicsDevice(int iWidth, int iHeight, bool isXP);

        /// <summary>
        /// Only consecutive duplicates are named here, so repeated points that are not next to each
        /// other stay in the array.
        /// </summary>
        PointFloat[] RemoveSubsequentDuplicatePoints(PointFloat[] points);
        event RenderingEngineBase.EngineMessageHandler EngineMessage;
        /// <summary>
        /// The boolean result reports whether the reset succeeded. RecreateGraphicsDevice takes the
        /// same size and isXP arguments.
        /// </summary>
        bool ResetDevice(int iWidth, int iHeight, bool isXP);

        bool ReusingAATextureAsRenderTargetSupported();

        /// <summary>
        /// The factor is passed by ref, so callers must read it back after the call rather than
        /// assume the value they asked for is the one in use.
        /// </summary>
        void SetAntiAliasFactor(ref uint factor);

        /// <summary>
        /// True when primitive vertices color is indexed by default
        /// </summary>
        void SetPrimitiveVerticesPalettedByValue(bool v);

        void SetClipPlane(int plane, SharpDX.Mathematics.Interop.RawVector4 planeNormal);
        void SetClipRect(RectangleRD value);
        void SetDepthStencilSurface(object surface);
        void SetFontsQuality(FontsRenderingQuality quality);
        void SetForceRecreateDeviceOnResize(bool value);
        /// <summary>
        /// Write light setting to device renderstates. Also use DisableLights to disable Lights without removing from list of lights
        /// </summary>
        void SetLighting(System.Collections.Generic.IList<Light3D> lights, SharpDX.Vector3 cameraLocation);
        void SetMaterial(RenderingEngineBase.Material material);
        void SetRemoteDeskTopVendorId(int value);
        void SetRenderState(RenderState state, bool value);
        void SetRenderState(RenderState state, int value);
        void SetRenderState(RenderState state, float value);
        /// <summary>
        /// The constraint is struct plus IConvertible, so enums and numeric types can be passed
        /// without a matching typed overload.
        /// </summary>
        void SetRenderState<T>(RenderState state, T value) where T : struct, IConvertible;

        void SetSamplerState(int sampler, SamplerState state, TextureAddress value);

        /// <summary>
        /// The texture handle is passed by ref, so the caller's variable may differ after the call.
        /// ReduceRefCount defaults to false, which leaves the target's reference count unchanged
        /// unless the caller asks otherwise.
        /// </summary>
        void SetRenderTarget(int index, ref int texture, bool ReduceRefCount = false);

        void SetSamplerState(int sampler, SamplerState state, TextureFilter value);

        void SetSamplerState(int sampler, SamplerState state, int value);

        void SetSizeChanged(bool value);

        void SetTexture(int stage, int texture);

        void SetTextureBytes(int texture, byte[] bytes, int width, int height);
        void SetTransform(Arction.RenderingDefinitions.TransformState transformstate, SharpDX.Matrix matrix);

        void SetViewAndProjectionMatrix(SharpDX.Matrix matrix);

        void SetWPFImage(object image);
        void SetVSync(bool vSync);

        /// <summary>
        /// This overload mirrors CombineDrawData with oldShiftX.
        /// </summary>
        DrawData ShiftDataX(System.Collections.Generic.List<DrawData> listDD, float oldShiftX);

        DrawData ShiftDrawData2D(DrawData dd, float shiftX, float shiftY);

        void StartDrawingFrame(bool allowRenderTargetChanging);

        bool StencilTestOnRenderTargetTextureNeedsDepthStencilSurface();

        /// <summary>
        /// The buffer is returned instead of passed by ref. Store the returned object, because it
        /// may not be the same as the one passed in.
        /// </summary>
        object StoreIndexBufferDataFromIndices(object indexBuffer, DrawData drawData, bool isDynamic);

        object StoreVertexBufferDataFrom3DVertices(object vertexBuffer, DrawData drawData, bool isDynamic);

        /// <summary>
        /// vertexStrideSize is returned here, and the DrawWithVertex*BufferData calls need it.
        /// </summary>
        object StoreVertexBufferDataFromVertices(object vertexBuffer, DrawData drawData, bool isDynamic, out int vertexStrideSize);

        bool SupportGettingSamplerState();

        bool TextureSizeMatch(int texture, int width, int height);

        void UpdateColorFieldsInVertexBuffer(object vb, int[][] aData, int sizeX, int sizeY, bool columnsFirst, int[,] aColor);

        /// <summary>
        /// Intensity grid pixels texture
        /// </summary>
        void UpdateIntensityGridPixelTexture(DrawData drawData, out int texture, int cols, int rows);

        void UpdateMapStencilAreaDrawData(ref DrawData[] aDDSource, ref DrawData[] aDD);

        void UpdatePolygon3DMousePoints(DrawData m_dd, ref SharpDX.Matrix worldTransform, ref SharpDX.Vector3[] m_aV3NormalTextured, ref SharpDX.Vector3[] m_aV3NormalNonTextured);

        /// <summary>
        /// The ref buffers and the surfaceCache let this call reuse the results of earlier calls.
        /// bUseExistingIndexBuffers chooses whether to keep the index buffers.
        /// </summary>
        void UpdateSurfaceGridSeries3DDrawData(ref DrawData sourceData, ref DrawData surface, ref DrawData surfaceCache, ref object vbStaticSurface, ref object ibStaticSurface, ref float[] aCoordsWY, ref Arction.RenderingDefinitions.DrawDataType3D drawDataType, ref float[,] aSurfaceData, int iColCount, int iRowCount, int iNewDataCopyCount, bool m_bSuppressLighting, bool bOppositeNormals, bool bUseVertexBuffers, bool bUseExistingIndexBuffers);

        void UpdateValueFieldsInVertexBuffer(object data, int sizeX, int sizeY, bool columnsFirst, ref double[][] aFastValuesData, ref float[,] aData);

        void UpdateVolumeSmoothness(VolumeData volume, float s);
        void UpdateVolume(VolumeData volume, byte[] bytes, int width, int height, int AmountOfSlices);
        void UpdateVolumeEmptySpaceSkippingSamplingRate(VolumeData volume, int s);
        void UpdateVolumeBrtightness(VolumeData volume, float R, float G, float B);
        void UpdateVolumeDarkness(VolumeData volume, float R, float G, float B);
        void UpdateVolumeSliceRange(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax);

        void UpdateVolumeThreashold(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax);
        void UpdateColorToClip(VolumeData volume, float rmin, float gmin, float bmin, float rmax, float gmax, float bmax, bool skip);

        void UpdateVolumeSamplingRateOptions(VolumeData volume, bool enabled, int manualSamplingRate, int targetFPS, int samplingRateMin, int samplingRateMax, int inerthness);

        void UpdateVolumeRayFunction(VolumeData volume, RayFunction rayF);
        void UpdateVolumeOpacity(VolumeData volume, float opacity);

        bool UseAuxSurface();

        bool UseSaveSurface();

        bool VSync();

        void SetMargins(int left, int top, int right, int bottom);

        void SetDpiFactor(float dpix, float dpiy, bool DpiAware);

        void UpdateTextureFromStream(int texture, System.IO.Stream stream);

        bool HasRenderedImage
        {
            get;
        }

        bool IsDisposing
        {
            get;
        }

        /// <summary>
        /// HeadlessMode is the only property here with both get and set, so it can be switched
        /// after construction.
        /// </summary>
        bool HeadlessMode
        {
            get;
            set;
        }

        bool ServiceMode
        {
            get;
        }

        void MakeInstancedPointDrawData3D(ref DrawData dd, PointFloat3DWithIndex[] aCoords, object m_mesh, ColorRD color, bool dataBreakingEnabled, bool dataBreakIsNaN);

        /// <summary>
        /// Returns fps of the current rendering session, measured by the complete render time of all series in the series list.
        /// </summary>
        double FPS { get; }

        /// <summary>
        /// IsQLAASupported is read-only. Query it before setting QLAA.
        /// </summary>
        bool IsQLAASupported { get; }

        bool QLAA { get; set; }

        /// <summary>
        /// The return value is a RectangleRD, which may differ from the viewport that was
        /// requested.
        /// </summary>
        RectangleRD SetViewPort(RectangleRD viewPort);

        void UpdateColorOffsetAndFactorConstantBuffers(ColorRD[] colors, float[][] aaOffsetsAndFactor);

        void UpdateMultiSeriesDrawData(ref DrawData dd, double[][,] aaData, float[][][] aaaBlockData, double[][][,] aaaBlockDataDouble, MultiSeriesCommonProperties properties);

        void RenderMultiSeriesDrawData(DrawData dd, MultiSeriesCommonProperties properties);

        /// <summary>
        /// Call this before RenderRectangles.
        /// </summary>
        void PrepareRenderRectangles();

        /// <summary>
        /// The lists are read as parallel per-rectangle data. listClipRects and listClipAreas
        /// supply clipping, and stencilClearColor is used when the stencil is cleared. drawData is
        /// passed by ref and may be replaced.
        /// </summary>
        void RenderRectangles(
            System.Collections.Generic.List<double[,]> rectangles,
            System.Collections.Generic.List<ColorRD> colors,
            System.Collections.Generic.List<double[]> factorCoeff,
            System.Collections.Generic.List<RectType[]> rectTypes,
            System.Collections.Generic.List<RectangleRD> listClipRects,     //<-If rectangle is currently going outside of this rect, special clipping is performed.
            System.Collections.Generic.List<DrawData> listClipAreas,         //  <- Arbitrary drawdata used as clipping region source and clearing region for stencil
            ColorRD stencilClearColor,
            DrawData ddFill,
            ref DrawData drawData
            );
    }
}
