using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Composition;

using Arction.RenderingDefinitions;

using SharpDX;

namespace Arction.RenderingEngine
{
	[Serializable]
	[Description("Rendering engine for LightningChart.")]
	[Export(typeof(IRenderingEngine))]
	abstract public partial class RenderingEngineBase : IRenderingEngine, IDisposable
	{
		/// <summary>
		/// This is the float nearest to π/2, so it is slightly larger than the exact value
		/// 1.5707963267948966 given below.
		/// </summary>
		public const float cfPI_Per2 = 1.5707964f;
		/// <summary>
		/// This equals Math.PI / 2 to full double precision.
		/// </summary>
		public const double PI_Per2Double = 1.5707963267948966;

		// Variables to control what goes to what device
		protected System.Collections.Generic.List<AdapterBlacklistInfo > m_listBlacklistedAdapters;
		protected bool m_bInServiceMode;            // True when serving charts - no GDI etc resources.
		protected bool m_bInHeadlessMode;           // True when using OpenGL offscreen texture instead of DirectX device. -> same as headless. Keep for backwards compability.
		protected bool m_bHeadless;           // True when using OpenGL offscreen texture instead of any real device? -> need for methods like CreateTexture used also headless OpenGL.

		/// <summary>
		/// A delegate in a Serializable class would otherwise serialize every subscriber it holds.
		/// It is excluded here, so after deserialization it is null and handlers must be attached
		/// again.
		/// </summary>
		[NonSerialized]
		EngineMessageHandler _OnEngineMessage;

		[Description("EngineMessageInfo struct to pass arguments to EmitRenderDeviceError().")]
		public EngineMessageInfo engineMessage;

		protected bool m_IsPrimitiveVerticesPalettedByValue;
		protected int m_iBackBufferW;
		protected int m_iBackBufferH;
		/// <summary>
		/// A factor of 1 is the starting value, used before SetAntiAliasFactor runs. Any code that
		/// multiplies back-buffer sizes by this factor gets the plain size until then.
		/// </summary>
		protected uint m_uiAntiAliasFactor = 1;
		protected int m_iMarginLeft;
		protected int m_iMarginTop;
		protected int m_iMarginRight;
		protected int m_iMarginBottom;
		protected bool m_bUseAuxSurface;
		protected internal bool m_bUseSaveSurface;
		/// <summary>
		/// volatile makes each read see the latest value written by another thread without taking a
		/// lock, but a read followed by a write is still not atomic. Because the field is
		/// NonSerialized, a deserialized instance always starts with it false.
		/// </summary>
		[NonSerialized]
		// Flags if startDrawingFrame was successful and it is OK to start drawing.
		volatile private bool m_bDeviceOk;

		/// <summary>
		/// This field is excluded from serialization, so a deserialized instance holds the zero
		/// vector until it is set again.
		/// </summary>
		[NonSerialized]
		protected Vector3 m_eyePosition;

		// WPF: find back buffer
		protected internal bool m_bFrontBufferAvailable;
		protected D3DImageCopy m_d3dImageWPF;

		// Store does rendering target texture can be reused directly as AA buffer
		protected internal bool m_bReusingAATextureAsRenderTargetSupported;


		/// <summary>
		/// At 60 frames per second this uint wraps to 0 after 2^32 / 60 ≈ 71.6 million seconds,
		/// about 828 days. Unchecked C# arithmetic wraps silently, so code that compares frame
		/// counts must allow for the wrap.
		/// </summary>
		protected uint m_uiFrameCount;

		/// <summary>
		/// These counters are ulong, so at 60 frames per second they would take about 9.7 billion
		/// years to wrap. They can be compared or subtracted without guarding for overflow.
		/// </summary>
		protected ulong m_lFrameCountForTextCleanup = 0;
		protected ulong m_lFrameCountFailed = 0;

		// State of Anti-Aliasing (AA)
		protected AntialiasState m_AntiAliasState;

		protected DeviceType m_deviceTypeRE;
		protected Arction.RenderingDefinitions.RendererDeviceType m_rendererDeviceType;


		protected bool m_bDesignMode;
		protected bool m_bIsWPFControl;
		protected bool m_bDpiAware;
		protected int m_iVendorId; // Need to know which handling is done with which DirectX version.
		protected int m_iRemoteDeskTopVendorId;

		/// <summary>
		/// This equals Math.PI / 4 (π/4), which is 0.7853981633974483.
		/// </summary>
		private const double M_PI_4 = 0.7853981633974483;
		private const double A = 0.0776509570923569;
		private const double B = -0.287434475393028;
		private const double C = 0.9951816816981194;

		#region GuiHintHelpers

		/// <summary>
		/// A device context obtained with GetDC must be released with ReleaseDC using the same
		/// window handle. Otherwise the DC leaks from the system's limited pool of common DCs.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		static extern IntPtr GetDC(IntPtr hwnd);

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		static extern IntPtr ReleaseDC(IntPtr hwnd, IntPtr dc);

		/// <summary>
		/// nIndex selects which capability is returned. The hdc must be a live device context, such
		/// as one from GetDC above, and it must still be released afterwards.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Gdi32.dll")]
		static extern IntPtr GetDeviceCaps(IntPtr hdc, int nIndex);

		#endregion

		#region DLL imports
		// Import from kernel32.dll
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern IntPtr LoadLibrary(string dllToLoad);

		//Import from kernel32.dll
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

		/// <summary>
		/// Each successful LoadLibrary raises the module's reference count, and each FreeLibrary
		/// lowers it. Function pointers from GetProcAddress must not be called after the count
		/// reaches zero and the module unloads.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern bool FreeLibrary(IntPtr hModule);

		#endregion DLL imports

		#region Win32 API
		// Win32 API
		[DllImport("User32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint GetDpiForWindow(IntPtr hwnd);

		[DllImport("User32.dll", EntryPoint = "GetDC")]
		private static extern IntPtr holiv(IntPtr hwnd);

		[DllImport("Gdi32.dll", EntryPoint = "GetDeviceCaps")]
		private static extern IntPtr holix(IntPtr hdc, int index);

		[DllImport("User32.dll", EntryPoint = "ReleaseDC")]
		private static extern int holiw(IntPtr hwnd, IntPtr hdc);
		#endregion Win32 API

		/// <summary>
		/// Per Win32, dwFlags 0 returns IntPtr.Zero when the window is on no monitor, 1 returns the
		/// primary monitor, and 2 returns the nearest monitor.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

		#region Interface IRenderingEngine

		/// <summary>
		/// With Direct3D 9, a device created without the FPU-preserve flag switches the x87 unit to
		/// single precision on the creating thread. That also lowers the accuracy of double
		/// arithmetic in managed code running on that thread.
		/// </summary>
		public  abstract bool IsFpuPrecisionPreserved();

		public abstract bool StencilTestOnRenderTargetTextureNeedsDepthStencilSurface();

		/// <summary>
		/// Each value type has its own overload, so callers can pass TextureAddress or
		/// TextureFilter enums, or a plain int, without casting. The sampler argument is a sampler
		/// stage index.
		/// </summary>
		public abstract void SetSamplerState(int sampler, SamplerState state, TextureAddress value);
		public abstract void SetSamplerState(int sampler, SamplerState state, TextureFilter value);
		public abstract void SetSamplerState(int sampler, SamplerState state, int value);


		public abstract void SetRenderState(RenderState state, float value);
		public abstract void SetRenderState(RenderState state, bool value);
		public abstract void SetRenderState(RenderState state, int value);
		/// <summary>
		/// Enums are structs that implement IConvertible, so this overload accepts enum values
		/// directly. The constraint lets the implementation convert them to an integer without
		/// boxing through object.
		/// </summary>
		public abstract void SetRenderState<T>(RenderState state, T value) where T : struct, IConvertible;

		public abstract int GetDirectX();

		public abstract bool SupportGettingSamplerState();

		public abstract bool IsAntiAliasSupported();

		//Device supports or not texture level which can be used directly as AA buffer(without StretchRect)
		public abstract bool ReusingAATextureAsRenderTargetSupported();

		public abstract int IndexBufferMaxSize();

		/// <summary>
		/// The ref parameter lets the implementation reset the caller's variable after disposing.
		/// Callers should keep only this one reference to the mesh.
		/// </summary>
		public abstract void DisposeMesh(ref object mesh);

		public abstract void EnableAuxDepthStencilSurface();
		public abstract void DisableAuxDepthStencilSurface();

		/// <summary>
		/// Calls follow the effect model of Direct3D: set the effect and technique, then Begin,
		/// then BeginPass(pass) for each pass, then EndPass, then End. Every Begin and BeginPass
		/// must be closed in reverse order.
		/// </summary>
		public abstract void CurrentEffectSet(object effect);
		public abstract void CurrentEffectBegin();
		public abstract void CurrentEffectEnd();
		public abstract void CurrentEffectBeginPass(int pass);
		public abstract void CurrentEffectEndPass();
		public abstract void CurrentEffectSetTechnique(string technique);
		public abstract void CurrentEffectSetValue(string valueDescription, Matrix value);
		public abstract void CurrentEffectSetValue(string valueDescription, Vector3 value);
		public abstract void CurrentEffectSetValue(string valueDescription, float value);
		public abstract void CurrentEffectSetValue(string valueDescription, bool value);
		public abstract void CurrentEffectSetValue(string valueDescription, int value);
		public abstract void CurrentEffectSetValue(string valueDescription, Color4 value);
		public abstract void CurrentEffectSetValue<T>(string valueDescription, T value) where T : struct;
		public abstract void CurrentEffectSetTexture(string valueDescription, int texture);
		/// <summary>
		/// In the Direct3D effect model, values changed between BeginPass and EndPass reach the
		/// device only after CommitChanges. Values set before BeginPass do not need it.
		/// </summary>
		public abstract void CurrentEffectCommitChanges();

		public abstract void EnableAntiAlias(bool enable);

		#region Interface IRenderingEngine
		/// <summary>
		/// Sets matrix.
		/// </summary>
		/// <param name="transformstate">TransformState you want to set.</param>
		/// <param name="matrix">Matrix value.</param>
		public abstract void SetTransform(TransformState transformstate, Matrix matrix);

		/// <summary>
		/// Set device up for work.
		/// For instance	For Direct3D it can mean calling the BeginScene of device.
		/// </summary>
		public abstract void PrepareFor3D(bool flatShading);

		public abstract void BeginRenderWPF(int width, int height);

		public abstract void EndRenderWPF();
		#endregion



		public abstract bool ResetDevice(int iWidth, int iHeight, bool isXP);

		/// <summary>
		/// The factor is passed by ref so the implementation can write back a different value than
		/// the one requested. Callers should use the value they get back, not the one they asked
		/// for.
		/// </summary>
		public abstract void SetAntiAliasFactor(ref uint factor);

		public abstract void SetPrimitiveVerticesPalettedByValue(bool v);

		public abstract void SetVSync(bool vSync);

		public abstract void SetFontsQuality(FontsRenderingQuality quality);

		public abstract void SetTexture(int stage, int texture);

		public abstract void SetMaterial(Material material);

		public abstract void SetClipRect(RectangleRD value);

		public abstract void DrawDataAsStencil(DrawData dd);
		public abstract void ClearDataFromStencil(DrawData dd);
		public abstract void DisableStencil();

		#region Create DrawData

		public abstract DrawData MakePointDrawData(PointFloat[] points, ColorRD[] color);

		public abstract DrawData MakeRectangleTextureDrawData(ref DrawData drawData, int texture, float xMin, float xMax, float yMin, float yMax, bool xAxisReversed, bool yAxisReversed, bool transponedTexture = false);

		public abstract DrawData MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, Int32 color, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint);

		public abstract DrawData MakeLegendIconLineDrawData(int iconWidth, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, LineAntialias aa, Int32 color, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint);

		public abstract void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint, float[] values);

		public abstract void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint);

		/// <summary>
		/// Unlike the other overloads, this one takes its ref DrawData as the last parameter. It
		/// also accepts an Int32[] of colors alongside the single lineColor.
		/// </summary>
		public abstract void MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint, Int32[] colors, ref DrawData drawData);

		public abstract void MakeLineSegmentsDrawData(ref DrawData dd, PointFloat[] points, float[] angles, float width, LinePattern linePattern, int patternScale, LineAntialias aa, Int32 color);

		public abstract DrawData MakeRectangleDrawData(StockSeriesPointCoordinates[] points, ColorRD colorFillUp, ColorRD colorFillUpG, ColorRD colorFillDown, ColorRD colorFillDownG, GradientFill gradientFillTypeUp, GradientFill gradientFillTypeDown);

		public abstract void Initialize3DVertices(int iPointCountMajor, DrawDataType3D ddType, ref DrawData drawData);

		public abstract void Update3DAxisPosition(ref DrawData ddAxis, ref int iVertex, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3, ref Vector3 v4, ref Vector3 cameraLoc, bool oppositeNormals);

		public abstract void Update3DAxisNibPosition(ref DrawData ddAxis, ref int iVertex, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3, ref Vector3 v4, ref Vector3 cameraLoc, bool oppositeNormals);

		public abstract void Update3DDrawDataPoint(ref DrawData drawData, ref int iPoint, ref Vector3 data, int color);

		public abstract void ChangeGeometryShader();

		public abstract DrawData MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD color, LineJointMitering lineJointMitering);

		public abstract DrawData MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD[] aColors, LineJointMitering lineJointMitering);

		public abstract void MakeRectangleDrawData3D(double width, double height, int imageAlpha, bool useImage,
			BitmapFillLayout fillLayout, int imageWidth, int imageHeight, IBitmapData image, int tileCountWidth, int tileCountHeight, Material material, Vector3 cameraLocation, ref int texture, ref DrawData dd);

		public abstract DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD color, int count);

		public abstract DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD[] aColor, int count);

		public abstract void MakePointDrawData3D(ref DrawData drawdata, Vector3[] coordsW, int[] colors, Vector2[] sizes2D, Vector3[] sizes3D, PointShapeData psd, bool useGeometryShader);

		public abstract DrawData MakeBoxDrawData3D(float width, float height, float depth, Vector3 center, ColorRD color);
		public abstract DrawData MakeRoundedCylinderDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount, Vector3 center, ColorRD color);
		public abstract DrawData MakeCylinderDrawData3D(float radius, float height, int sectorCount, Vector3 center, ColorRD color);

		public abstract DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, Vector3 center, ColorRD color, bool reversed);

		public abstract DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, Matrix TransformMatrix, ColorRD color);
		public abstract DrawData MakeBeveledBoxDrawData3D(float width, float height, float depth, float bevelSize, Vector3 center, ColorRD color);
		public abstract DrawData MakePyramidDrawData3D(float width, float height, float depth, Vector3 center, ColorRD color, bool reversed);

		/// <summary>
		/// Two DrawData objects come back from this call: the returned one and ddClockwise through
		/// the out parameter. Both must be disposed by the caller.
		/// </summary>
		public abstract DrawData MakePolygon3DDrawData(PointDouble3D[] aPointsW, int iColor, Material material, out DrawData ddClockwise);

		public abstract void UpdatePolygon3DMousePoints(DrawData m_dd, ref Matrix worldTransform, ref Vector3[] m_aV3NormalTextured, ref Vector3[] m_aV3NormalNonTextured);

		public abstract DrawData MakeWallDrawDataFromTriangleList(PointFloat3DNormal[] aRegularVerts, PointFloat3DNormal[] aGridWallVerts);
		public abstract float CalculateWallDistance(DrawData dd, ref Vector3 camLocation, ref float fRefDistance);

		public abstract void UpdatePointShapeDrawData(ref DrawData dd, int x, int y, PointShapeData pointShapeData);

		public abstract void SetTextureBytes(int texture, byte[] bytes, int width, int height);

		/// <summary>
		/// The ref parameter lets the implementation replace the caller's reference after the
		/// texture is released. Copies of the reference held elsewhere are not updated.
		/// </summary>
		public abstract void DisposeTexture(ref TextureUVBase t);

		public abstract bool IsTextureDisposed(int texture);

		public abstract DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData ddSrc, bool fastVertexFormat);

		// Needed by mesh:
		// Get the mesh data
		public abstract void GetMeshPoints(Object mesh, Matrix wMatrix, out float[] aX, out float[] aY, out float[] aZ);

		// Update the mesh colors
		public abstract void UpdateMeshColors(EngineMesh mesh, int[] aColor);
		// Update the mesh texture
		public abstract void UpdateMeshBitmap(EngineMesh mesh, IBitmapData bitmap);

		// MeshModel creation
		public abstract DrawData CreateBox(float width, float height, float depth);
		/// <summary>
		/// Both dd and ddEdge are filled through ref. An existing DrawData passed in can be
		/// replaced, so the caller must not keep other references to the old object.
		/// </summary>
		public abstract void Create3DBoxTube(ref DrawData dd, ref DrawData ddEdge, ZoomBoxStyle style, bool showZoomOutCross, Vector3 frontTopLeft,
												Vector3 backBottomRight, int color, LinePattern linePattern, int patternScale, LineAntialias lineAA, int colorEdge, Plane3D plane);

		public abstract DrawData CreateSphere(float width, int slices, int stacks);

		public abstract DrawData CreateCylinder(float radius1, float radius2, float length, int slices, int stacks);

		public abstract DrawData CreateTorus(float innerRadius, float outerRadius, int sides, int rings);

		public abstract VolumeData CreateVolume(byte[] bytes, int width, int height, int AmountOfSlices);

		public abstract void Transform3DDrawDataPositions(DrawData mesh, ref Matrix scaling);

		// Drawing mesh
		public abstract Object CloneMesh(Object mesh);

		public abstract void ComputeMeshNormals(Object mesh);

		// Draw mesh
		public abstract void DrawMesh(Object mesh);
		// Draw mesh
		public abstract void DrawEngineMesh(EngineMesh meshFill, EngineMesh meshWireframe, bool drawFill, bool drawWireframe, Cull cull, ShadeMode shadeMode, ColorRD HighlightColor);

		#endregion Create DrawData

		#region Texturing DrawData

		public abstract void DrawTexture(int texture, int left, int top, int width, int height);
		public abstract void DrawTexture(int texture, int left, int top, int width, int height, bool mirrorX, bool mirrorY);

		public abstract bool DrawMapTexture(int texture, int left, int top, int width, int height, ref RectangleRD rectCopy);


		/// <summary>
		/// Draws rotated image (texture), needed by BitmapViewPort. So far this has only applied to DirectX9 engine.
		/// </summary>
		/// <param name="anchor"> Rotation point (in client world space)</param>
		/// <param name="location">Upper left corner of the viewport</param>
		/// <param name="size">Width of height of the viewport</param>
		/// <param name="texture">Image to be drawn rotated</param>
		/// <param name="layout">Current bitmapFillMode of the chart</param>
		/// <param name="srcImageWidth">Width of the image</param>
		/// <param name="srcImageHeight">Height of the image</param>
		/// <param name="bitmapTintColor">Image tintint that has the apha media blend set. </param>
		/// <param name="angle">Chart angle that is applyed to the viewport</param>
		/// <param name="borderInset">Needed with chart rotation, image needs to be bigger than the viewport, so that it doesnt show gradient in the rotated corners</param>
		/// <exception cref="NullReferenceException"> If the texture does not exists</exception>
		/// <returns>True if sucessfull</returns>
		public abstract bool DrawRotatedTexturedRect(PointFloat anchor, PointFloat location, SizeFloat size, int texture, BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset);

		/// <summary>
		/// Draws axis rotated image (texture).
		///
		/// </summary>
		/// <param name="rectVisible">Source rectangle: the area where the rotated viewport could be visible, rotated angle, this needs to be measured using the previously defined anchor point</param>
		/// <param name="rectTarget">Target rectangle of the draw performed - in this case full screen</param>
		/// <param name="texture">Image to be drawn rotated</param>
		/// <param name="layout">Current bitmapFillMode of the chart</param>
		/// <param name="srcImageWidth">Width of the image</param>
		/// <param name="srcImageHeight">Height of the image</param>
		/// <param name="bitmapTintColor">Image tintint that has the apha media blend set. </param>
		/// <param name="angle">Chart angle that is applyed to the viewport</param>
		/// <param name="borderInset">Needed with chart rotation, image needs to be bigger than the viewport, so that it doesnt show gradient in the rotated corners</param>
		/// <exception cref="NullReferenceException"> If the texture does not exists</exception>
		/// <returns>True if sucessfull</returns>
		public abstract bool DrawRotatedTexturedRect(RectangleRD rectVisible, RectangleRD rectTarget, int texture, BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset);
		public abstract DrawData ShiftDrawData2D(DrawData dd, float shiftX, float shiftY);
		#endregion Texturing DrawData

		#region Create DrawData
		public abstract DrawData MakeRectListDrawData(RectangleRD[] rectangles, ColorRD color, ColorRD colorGradient, Direction gradientDirection, float borderWidth, ColorRD borderColor);

		/// <summary>
		/// colors defaults to null and colorsSelector defaults to All. Omitting colors therefore
		/// leaves per-point colors unspecified.
		/// </summary>
		public abstract void MakeShapeListDrawData(ref DrawData ref_dd, PointFloat[] centerPoints, PointShapeData pointShape, bool allowDotData, bool forceDotData, int[] colors = null, PointColoringTarget colorsSelector = PointColoringTarget.None);

		public abstract DrawData Make3DBarShape2DDrawData(PointFloat centerPoint, SizeFloat size, BarShape3D shape, ColorRD color);

		public abstract void MakeArcSectorDrawData(PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter,
			double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, bool separateLines, LinePattern linePattern, int linePatternScale, ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData);



		public abstract DrawData MakeCenteredTriangleDrawData(PointFloat center, PointFloat[] pf, ColorRD color, bool clockwise);

		//Make draw data for surface
		public abstract void MakeSurfaceSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, SurfaceFillStyle m_fillStyle, int iVertexCount, ColorRD m_baseColor, IBitmapData image, int imageAlpha, bool bitmapFlipH, bool bitmapFlipV, int iVertexCols, int iVertexRows, ref Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors, Vector2[][] aTextureVectors, int iTriangleCount, bool bUseVertexBuffers, ref int m_iCacheSurfaceSizeX, ref int m_iCacheSurfaceSizeZ, ref int m_iSizeX, ref int m_iSizeZ, bool m_bPrimarySurfaceSideLit, bool m_zAxism_bReversed, bool m_bSuppressLighting, bool bUseIndexedTriangleList, bool bIsSmoothShading, ref object m_vbStaticSurface, ref object m_ibStaticSurface, ref DrawDataType3D m_staticSurfaceDrawDataType, float[,] values);

		public abstract void MakeSurfaceSeriesWireFrameDrawData3D(int iVertexCols, int iVertexRows, ref DrawData ddWireframe, ref Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors, LineOptimization lineOptimization, int iLineColor, float lineWidth, LinePattern linePattern, int linePatternScale, Vector3 vWireframeOffset, bool bWireframeSourcePointColors, bool bWireframeValuePointColors, float[,] values);

		/// <summary>
		/// dLineWidthInWorldCoords defaults to 0, and contourLineWidth is given separately. Callers
		/// that pass nothing get 0 for the world-coordinate width.
		/// </summary>
		public abstract void MakeSurfaceSeriesContourLineDrawData3D(ref DrawData dd, int lineCount, System.Collections.Generic.List<Vector3[]> listRouteVectors, Int32 stepLineColor, double contourLineWidth, Vector3 wireframeOffset, double dLineWidthInWorldCoords = 0);



		public abstract void MakeWaterfallSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, ref DrawData ddWireframe, SurfaceFillStyle m_fillStyle,
			WaterfallWireframeType wireframeType, bool isRegularWireframeStyle, bool isWireframeSourcePointColoring, Int32 wireframeColor, float wireframeWidth, LinePattern wireframeLinePattern, int wireframeLinePatternScale,
			Vector3 wireframeOffset, LineOptimization wireframeLineOptimization, int iVertexCols, int iVertexRows,
			ref Vector3[][] aGridCoordsW, ref Vector3[][] aBaseGridCoordsW, ref PointDouble3DColored[,] aPoints,
			double baseLevel, ColorRD baseColor, bool m_bPrimarySurfaceSideLit, bool m_bSuppressLighting, ref object m_vbStaticSurface, ref object m_ibStaticSurface, ref DrawDataType3D m_staticSurfaceDrawDataType);

		//Make draw data polygon:
		// pf = points, should be clockwise. pf only contains **half** of the point amount (which is the convex).
		// First pf[pf.Length + 1] = top center,
		// Then pf[Length + 2 .. pf.Length + (pf.Length / 2) + 1] = right hand starting from the top talking to the right, and
		// Last pf[pf.Length + (pf.Length / 2) + 2 .. Length * 2] = left hand to the bottom
		// Index number'th ie. [pf.Length * 2 + 1], contains the bottom center.
		public abstract void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD[] color, bool clockwise);

		public abstract void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD color, bool clockwise);

		public abstract DrawData MakeRectangleRotatedDrawData(RectangleRD rectF, double angle, ColorRD colorRect);

		public abstract void MakeTriangleListDrawData(ref DrawData ddRef, PointFloat[] pf, int color);

		public abstract void MakeRectangle(PointFloat anchor, PointFloat center, float width, float height, float angle, ColorRD colorLeft, ColorRD colorRight, ref DrawData drawData);

		public abstract void MakeRectangle(RectangleRD rectF, double angle, ColorRD colorLeft, ColorRD colorRight, ref DrawData drawData);

		public abstract void MakeCylinder(PointFloat anchor, PointFloat center, float width, float height, float angle, ColorRD colorLeft, ColorRD colorCenter, ColorRD colorRight, ref DrawData drawData);

		public abstract void MakeCircleSectorDrawData(PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter,
			double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData);

		public abstract void MakeEllipseSectorDrawData(PointFloat center, double startAngle, double endAngle, double axisAngle,
			float width, float height, ColorRD colorInner, ColorRD colorOuter, float thickness, ref DrawData drawData);

		public abstract int MaxTextureSize();

		public abstract DrawData MakeMultiColorRectListDrawData(PointFloat[] centerPoints, float width, float height, float borderWidth, float angle,
			Shape shape, GradientFillPoint gradientFill, Direction linearGradientDirection, ColorRD color1, ColorRD color2, ColorRD color3, ColorRD colorBorder, int[] primaryColors);

		#endregion Create DrawData

		#region Drawing DrawData

		/// <summary>
		/// The two CombineDrawData overloads use opposite defaults for isMiteredThickPolyLine:
		/// false here and true in the overload below. Omitting the argument therefore gives
		/// different results depending on which overload is chosen.
		/// </summary>
		public abstract DrawData CombineDrawData(List<DrawData> listDD, bool isMiteredThickPolyLine = false, bool disposeOldDDs = true);
		public abstract DrawData CombineDrawData(List<DrawData> listDD, float oldShiftX, bool isMiteredThickPolyLine = true);
		public abstract DrawData ShiftDataX(List<DrawData> listDD, float oldShiftX);

		public abstract void DrawWithDrawData(DrawData drawData);

		public abstract void UpdatePaletteBuffers(float[] values, int[] color);

		#endregion Drawing DrawData

		#region Device Status

		public abstract void DrawWith3DDrawData(DrawData dd);

		public abstract void RecreateGraphicsDevice(int iWidth, int iHeight, bool isXP);

		/// <summary>
		/// In Direct3D's default depth range, 1 is the far plane. A buffer cleared to 1 lets any
		/// nearer fragment pass a less-than depth test. Stencil is cleared to 0 unless another
		/// value is given.
		/// </summary>
		public abstract void Clear(ColorRD color, float depth = 1, int stencil = 0);

		public abstract void StartDrawingFrame(bool allowRenderTargetChanging);

		public abstract void EndScene();

		/// <summary>
		/// This ends the frame started by StartDrawingFrame, and the returned enum reports how it
		/// ended. errorState defaults to false, so callers must pass true explicitly when ending a
		/// frame after a failure.
		/// </summary>
		public abstract EnumEndDrawingFrameResult EndDrawingFrame(bool skipPresent, bool errorState = false);

		public abstract Result GetDeviceState();

		#endregion Device Status

		#region Text

		/// <summary>
		/// Return SizeF determined by the string, font and buffer parameters. Should NOT include trailing space.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font"></param>
		public abstract RectangleRD MeasureStringTight(string text, SharedFont font);

		/// <summary>
		/// Return SizeF determined by the string, font and buffer parameters. Can include trailing space.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font"></param>
		public abstract RectangleRD MeasureString(string text, SharedFont font);

		public abstract void DrawString(string text, PointFloat location, SharedFont font, ColorRD color, Alignment horizontalAlign, Alignment verticalAlign);

		public abstract void DrawRotatedString(BatchTextDrawItem btdi);
		public abstract void DrawRotatedString(string text, PointFloat location, PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD rectTextMeasured);

		#endregion Text


		/// <summary>
		/// Creates texture.
		/// </summary>
		/// <param name="source">Source image data.</param>
		/// <param name="alphaLevel">Level of alpha.</param>
		/// <returns>Id of the texture.</returns>
		public abstract int CreateTexture(IBitmapData source, int alphaLevel);

		/// <summary>
		/// Creates texture. Used in <see cref="BitmapViewPort"/>.
		/// </summary>
		/// <param name="pixels">Contains pixel alphas.</param>
		/// <param name="color">Color of pixels.</param>
		/// <param name="targetRectangle">Target size.</param>
		/// <returns>Id of the texture.</returns>
		public abstract int CreateTexture(bool[] pixels, ColorRD color, RectangleRD targetRectangle);


		/// <summary>
		/// Creates texture.
		/// </summary>
		/// <param name="bytes">Contains pixel bytes.</param>
		/// <param name="width">Width (AdjustedWidth) of texture.</param>
		/// <param name="height">Height (AdjustedWidth) of texture.</param>
		/// <returns></returns>
		public abstract int CreateTexture(byte[] bytes, int width, int height);

		public abstract int CreateNewRenderTarget(int width, int height);

		public abstract int CreateRenderTargetTexture(int width, int height);

		public abstract int GetRenderTarget();

		/// <summary>
		/// The texture id is passed by ref so the implementation can write back a different id.
		/// Callers should use the returned id afterwards.
		/// </summary>
		public abstract void SetRenderTarget(int index, ref int texture, bool ReduceRefCount = false);

		public abstract object GetDepthStencilSurface();
		public abstract void SetDepthStencilSurface(object surface);

		public abstract void DrawRotatedStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false);
		public abstract void DrawRotatedContourStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false);

		public abstract void DrawCheckBox(int x, int y, int size, int borderWidth, bool isChecked, ColorRD colorCheckBox, ColorRD colorCheckMark);

		public abstract void DrawRect(RectangleRD rectangle, ColorRD color);

		public abstract RectangleRD DrawRotatedBorder(RectangleRD rect, PointFloat anchor, double angle, BorderType borderStyle, float borderW, ColorRD colorBorderStart, ColorRD colorBorderStop);
		public abstract RectangleRD DrawRotatedRectBordered(PointFloat anchor, PointFloat location, SizeFloat size, ColorRD colorStart, ColorRD colorStop, Direction fillDirection, double angle, BorderType borderStyle, float borderW, ColorRD colorBorderStart, ColorRD colorBorderStop);

		public abstract void DrawPolyLine(PointFloat[] polyLinePoints, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, Arction.RenderingDefinitions.LineJointMitering jointMitering);

		public abstract void DrawVolume(VolumeData inputData, bool backFaceRerender);
		public abstract bool IsDrawDataTooBigForVertexBuffer(DrawData drawData);

		/// <summary>
		/// The stride returned here must be passed unchanged to DrawWithVertexBufferData for the
		/// same buffer. A different stride makes the vertex data read at the wrong offsets.
		/// </summary>
		public abstract object StoreVertexBufferDataFromVertices(object vertexBuffer, DrawData drawData, bool isDynamic, out int vertexStrideSize);
		public abstract bool DrawWithVertexBufferData(object vertexBuffer, DrawData drawDataContainingType, int vertexStrideSize);
		public abstract bool DrawWithVertexAndIndexBufferData(object vertexBuffer, object indexBuffer, int type, int vertexStrideSize);
		public abstract bool DrawWithVertexAndIndexBufferData3D(DrawData drawData);
		public abstract bool DrawWithVertexBufferData3D(object vertexBuffer, DrawDataType3D type);

		public abstract object StoreVertexBufferDataFrom3DVertices(object vertexBuffer, DrawData drawData, bool isDynamic);
		public abstract object StoreIndexBufferDataFromIndices(object indexBuffer, DrawData drawData, bool isDynamic);

		/// <summary>
		/// Creates <see cref="IBitmapData" /> object and uses copies pointer of a whole rendering surface to it.
		/// Method may throw the <see cref="COMException"/>.
		/// </summary>
		/// <returns></returns>
		public abstract IBitmapData CaptureToBitmap(BitmapAntialiasOptions antialiasOptions);

		/// <summary>
		/// Copies a whole rendering surface to a byte array.
		/// Method may throw the <see cref="COMException"/>.
		/// </summary>
		public abstract byte[] CaptureToByteArray(out int width, out int height, out PixelFormat format);

		/// <summary>
		/// Creates <see cref="IBitmapData" /> object and uses copies pointer of a whole target to it.
		/// Method may throw the <see cref="COMException"/>.
		/// </summary>
		public abstract IBitmapData CaptureRenderTargetToBitmap(int texture = -1);

		public abstract bool IsReadyForDrawing();
		public abstract void SetSizeChanged(bool value);
		public abstract void SetLighting(IList<Light3D> lights, Vector3 cameraLocation);
		public abstract void DisableLights();

		/// <summary>
		/// Direct3D clip planes are given as the plane equation (a, b, c, d). A point (x, y, z) is
		/// kept when a·x + b·y + c·z + d ≥ 0.
		/// </summary>
		public abstract void SetClipPlane(int plane, SharpDX.Mathematics.Interop.RawVector4 planeNormal);

		// High Low Area Series data draw
		public abstract void MakeHighLowAreaStencilDrawData(ref DrawData dd, DrawColumnForArea[] aCoords, float deceedCoordinate, float exceedCoordinate, bool xAxisReversed,
			bool makeStencil, ColorRD fillColor, ColorRD reverseFillColor, ref DrawData reversedDrawData);

		public abstract List<DrawData> MakeLineDrawData(DrawColumnForArea[] aCoords,
			bool drawMin, bool drawMax, bool dataBreaking, float widthLow, LinePattern linePatternLow, int patternScaleLow, LineAntialias aaLow, Arction.RenderingDefinitions.LineJointMitering joinMiteringLow, Int32 colorLow,
			float widthHigh, LinePattern linePatternHigh, int patternScaleHigh, LineAntialias aaHigh, Arction.RenderingDefinitions.LineJointMitering joinMiteringHigh, Int32 colorHigh,
			int coordsSkipCountFromBeginning);

		public abstract void MakeLineAndArrowTips(PointFloat[] coords,
			float width, LinePattern linePattern, int patternScale, LineAntialias aa, Arction.RenderingDefinitions.LineJointMitering joinMitering, Int32 lineColor,
			ArrowStyle beginArrowTip, ArrowStyle endArrowTip, float endArrowAspectRatio,
			ref DrawData ddLineDrawData, ref DrawData ddBeginArrowTip, ref DrawData ddEndArrowTip);

		public abstract int ChangeVerticeColors3D(object drawData3DDirectX, ColorRD colorHighlight);
		public abstract int ChangeVerticeColors2D(DrawData drawData, int colorHighlight);

		public abstract void PrepareRenderTargetSurfaceForSave(int width, int height);
		public abstract void EndRenderingForSave(int width, int height);

		public abstract bool IsUsingHardwareRendering();


		/// <summary>
		/// Buffers and meshes are passed as object, so the concrete type depends on the engine. The
		/// ref parameter lets the implementation clear the caller's variable after disposal.
		/// </summary>
		public abstract void DisposeVertexBuffer(ref object buffer);
		public abstract void DisposeIndexBuffer(ref object buffer);
		public abstract void DisposeSurface(Object surface);

		public abstract PointInt GetSurfaceSize(object surface);

		public abstract void UpdateValueFieldsInVertexBuffer(object data, int sizeX, int sizeY, bool columnsFirst, ref double[][] aFastValuesData, ref float[,] aData);

		public abstract void UpdateVolumeSmoothness(VolumeData volume, float s);

		public abstract void UpdateVolume(VolumeData volume, byte[] bytes, int width, int height, int AmountOfSlices);

		public abstract void UpdateVolumeEmptySpaceSkippingSamplingRate(VolumeData volume, int s);
		public abstract void UpdateVolumeBrtightness(VolumeData volume, float R, float G, float B);
		public abstract void UpdateVolumeDarkness(VolumeData volume, float R, float G, float B);
		public abstract void UpdateVolumeSliceRange(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax);
		public abstract void UpdateVolumeThreashold(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax);
		public abstract void UpdateColorToClip(VolumeData volume, float rmin, float gmin, float bmin, float rmax, float gmax, float bmax, bool skip);
		public abstract void UpdateVolumeSamplingRateOptions(VolumeData volume, bool enabled, int manualSamplingRate, int targetFPS, int samplingRateMin, int samplingRateMax, int inerthness);
		public abstract void UpdateVolumeRayFunction(VolumeData volume, RayFunction rayF);
		public abstract void UpdateVolumeOpacity(VolumeData volume, float opacity);

		public abstract void UpdateSurfaceGridSeries3DDrawData(ref DrawData sourceData, ref DrawData surface, ref DrawData surfaceCache, ref object vbStaticSurface, ref object ibStaticSurface, ref float[] aCoordsWY, ref DrawDataType3D drawDataType, ref float[,] aSurfaceData, int iColCount, int iRowCount, int iNewDataCopyCount, bool m_bSuppressLighting, bool bOppositeNormals, bool bUseVertexBuffers, bool bUseExistingIndexBuffers);

		public abstract void UpdateMapStencilAreaDrawData(ref DrawData[] aDDSource, ref DrawData[] aDD);


		//Clear stencil
		public abstract void ClearStencil(ColorRD color, int stencil = 0);

		public abstract void SetRemoteDeskTopVendorId(int value);
		public abstract void InitializeXYDraw();
		public abstract void EndDraw();
		public abstract RectangleRD SetViewPort(RectangleRD viewPort);
		public abstract bool IsMouseOverVolumeData(VolumeData drawData, float x, float y, Ray pickRay, Vector3[] aV3NormalTextured, Vector3[] aV3NormalNonTextured, out float distance, bool returnFirst);
		public abstract bool IsMouseOverEngineMesh(EngineMesh mesh, float x, float y, Ray pickRay, out float distance, out EngineMesh mouseOverMesh);

		public abstract void IsMouseOverSurfaceSeries3D(DrawData drawData, int x, int y, Ray pickRay, int iIndicesPerRow, out float distance, out int mouseHitColumn, out int mouseHitRow);

		public abstract void DeleteRenderingDataAfterX(DrawData ddSource, float xLimit);

		public abstract void DeleteRenderingDataBeforeX(DrawData data, float xLimit);

		public abstract bool DrawData3DContainsPrimitiveVerticesWithNormals(DrawData drawData);

		public abstract bool IsDrawData3DIndexed(DrawData drawData);

		/// <summary>
		/// Returns maximum number of antialias level supported.
		/// </summary>
		public abstract Lazy<uint> MaxAntiAliasLevel();

		public abstract Arction.RenderingDefinitions.DrawDataType3D Get3DDDType(object dd);

		public abstract bool IsMouseOverDrawData(DrawData dd, float x, float y);
		/// <summary>
		///	Attempts to determinate whether mouse is shadowing the object.
		///	Used with the <see cref="Scene3DSeries"/>
		///	</summary>
		///	<param name="x"></param>To be deprecated
		///	<param name="y"></param>To be deprecated
		///	<param name="pickRay">Mouse pick ray through the scene.</param>
		///	<param name="aVectorsNormalTextured">Normals of the more complex material.</param>
		///	<param name="aVectorsNormalNonTextured">Normals of the flat material.</param>
		/// <param name="distance">Distance to the object</param>
		/// <param name="returnFirst">If we return first found occurence immidiately.</param>
		public abstract bool IsMouseOverDrawData(DrawData dd, float x, float y, Ray pickRay, Vector3[] aVectorsNormalTextured, Vector3[] aVectorsNormalNonTextured, out float distance, bool returnFirst);

		/// <summary>
		/// Returns DrawData's first x coordinate.
		/// </summary>
		public abstract bool GetFirstXCoord(DrawData dd, out float fX);

		public abstract void PanDrawData(DrawData drawData, float panX, float panY);

		/// <summary>
		/// True if there exists a rendererd image to the backbuffer or a offscreen surface.
		/// </summary>
		public abstract bool HasRenderedImage { get; }

		/// <summary>
		/// Called when charts headlessness is changed. 
		/// This way we can create a shared texture from the source.
		/// It is used for the creation and deletetion of shared surface or shaderresource in the DXIlibraries.
		/// </summary>
		protected abstract void HeadlesStateChanged();

		#endregion



		private bool m_bUSetHeadlessness;
	}
}
