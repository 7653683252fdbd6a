using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;


namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Bars grouping.
	/// </summary>
	[Description("Bars grouping.")]
	public enum BarsGrouping
	{
		/// <summary>
		/// Bars are drawn grouped by their indices.
		/// </summary>
		[Description("Bars are drawn grouped by their indices.")]
		ByIndex = 0,
		/// <summary>
		/// Bars are drawn grouped by their indices. Fit bar widths.
		/// </summary>
		[Description("Bars are drawn grouped by their indices. Fit bar widths.")]
		ByIndexFitWidth = 1,
		/// <summary>
		/// Bars are drawn grouped by their X values.
		/// </summary>
		[Description("Bars are drawn grouped by their X values.")]
		ByLocation = 2,
	}

	/// <summary>
	/// Bars orientation.
	/// </summary>
	[Description("Bars orientation.")]
	public enum BarsOrientation
	{
		/// <summary>
		/// Horizontal bars.
		/// </summary>
		Horizontal = 0,
		/// <summary>
		/// Vertical bars.
		/// </summary>
		Vertical = 1,
	}

	/// <summary>
	/// Bars stacking.
	/// </summary>
	[Description("Bars stacking.")]
	public enum BarsStacking
	{
		/// <summary>
		/// Bars are shown side-by-side.
		/// </summary>
		[Description("Bars are shown side-by-side.")]
		None = 0,
		/// <summary>
		/// Bars are stacked.
		/// </summary>
		[Description("Bars are stacked.")]
		Stack = 1,
		/// <summary>
		/// Bars are stacked and stretched to produce certain sum.
		/// </summary>
		[Description("Bars are stacked and stretched to produce certain sum.")]
		StackStretchToSum = 2,
	}

	/// <summary>
	/// 3D axis title alignment.
	/// </summary>
	[Description("3D axis title alignment.")]
	public enum AxisTitleAlignment3D
	{
		/// <summary>
		/// Inside the chart area, centered.
		/// </summary>
		[Description("The axis title is inside the 3D chart area, centered.")]
		InsideCenter = 0,
		/// <summary>
		/// Inside the chart area, beginning.
		/// </summary>
		[Description("The axis title is inside the 3D chart area, in the beginning of axis.")]
		InsideBeginning = 1,
		/// <summary>
		/// Inside the chart area, end.
		/// </summary>
		[Description("The axis title is inside the 3D chart area, in the end of axis.")]
		InsideEnd = 2,

		/// <summary>
		/// Outside the chart area, centered.
		/// </summary>
		[Description("The axis title is outside the 3D chart area, centered.")]
		OutsideCenter = 3,
		/// <summary>
		/// Outside the chart area, beginning.
		/// </summary>
		[Description("The axis title is outside the 3D chart area, in the beginning of axis.")]
		OutsideBeginning = 4,
		/// <summary>
		/// Outside the chart area, end.
		/// </summary>
		[Description("The axis title is outside the 3D chart area, in the end of axis.")]
		OutsideEnd = 5,
	}

	/// <summary>
	/// CursorStyle
	/// </summary>
	[Description("Cursor styles.")]
	public enum CursorStyle
	{
		/// <summary>
		/// No series values tracking
		/// </summary>
		[Description("Vertical cursor. No series values tracking.")]
		VerticalNoTracking = 0,
		/// <summary>
		/// Resolves values from series
		/// </summary>
		[Description("Hair cross vertical cursor. Resolves values from series and draws horizontal line at the section of cursor and series.")]
		HairCrossTracking = 1,
		/// <summary>
		/// Resolves values from series
		/// </summary>
		[Description("Point tracking. Resolves values from series and draws a point with selected style at the section of cursor and series.")]
		PointTracking = 2,
	}

	/// <summary>
	/// ErrorType
	/// </summary>
	[Description("Error types for OnError.")]
    [Obsolete("ErrorType is obsolete. Use MessageSeverity & MessageType enums instead.")]
	public enum ErrorType
	{
		/// <summary>
		/// Information
		/// </summary>
		[Description("Information only. Not an error")]
		Information = 0,
		/// <summary>
		/// Warning
		/// </summary>
		[Description("Warning. Not an error")]
		Warning = 1,
		/// <summary>
		/// Unspecified
		/// </summary>
		[Description("Unspecified error type")]
		Unspecified = 2,
		/// <summary>
		/// MemoryAllocationError
		/// </summary>
		[Description("Unable to allocate memory for operation")]
		MemoryAllocationError = 3,
		/// <summary>
		/// InvalidPropertySetting
		/// </summary>
		[Description("Invalid property value has been set")]
		InvalidPropertySetting = 4,
		/// <summary>
		/// RenderDeviceIsLost
		/// </summary>
		[Description("Render device is not available anymore")]
		RenderDeviceIsLost = 5,
		/// <summary>
		/// RenderInvalidCall
		/// </summary>
		[Description("Rendering caused invalid call exception")]
		RenderInvalidCall = 6,
		/// <summary>
		/// RenderDeviceSurfaceHasWrongSize
		/// </summary>
		[Description("The renderer created a drawing surface whose size does not match the parent control's client size")]
		RenderDeviceSurfaceHasWrongSize = 7,
		/// <summary>
		/// InvalidSeriesResolverDataWithSeriesEventMarker
		/// </summary>
		[Description("Series data X coordinate to Y coordinate resolver data has become invalid, because points have been added")]
		InvalidSeriesResolverDataWithSeriesEventMarker = 8,
		/// <summary>
		/// SeriesIsNotTrackable
		/// </summary>
		[Description("You are requesting a tracking operation on a series, that is not trackable (does not implement ITrackable)")]
		SeriesIsNotTrackable = 9,
		/// <summary>
		/// TextureCreateError
		/// </summary>
		[Description("Unable to create texture")]
		TextureCreateError = 10,
		/// <summary>
		/// SampleFormatMismatch
		/// </summary>
		[Description("Samples use different format than you try to use")]
		SampleFormatMismatch = 11,
		/// <summary>
		/// DataPointTypeMismatch
		/// </summary>
		[Description("Data point type mismatch")]
		DataPointTypeMismatch = 12,
		/// <summary>
		/// FastVertexFormatIsNotSupported
		/// </summary>
		[Description("Fast vertices data is tried to be used, but current graphics adapter does not support them")]
		FastVertexFormatIsNotSupported = 13,
		/// <summary>
		/// InvalidLogAxisOperation
		/// </summary>
		[Description("The selected feature can't be used with logarithmic axis")]
		InvalidLogAxisOperation = 14,
		/// <summary>
		/// ShaderModel3NotSupported
		/// </summary>
		[Description("Shader model 3 is not supported by the GPU some parts of the chart are cannot drawn as intended")]
		ShaderModel3NotSupported = 15,
		/// <summary>
		/// PerformanceWarning
		/// </summary>
		[Description("Rendering performance warning")]
		PerformanceWarning = 16,
		/// <summary>
		/// RenderDeviceCreateFailed
		/// </summary>
		[Description("Render device create failed.")]
		RenderDeviceCreateFailed = 17,
		/// <summary>
		/// SaveToFileFailed
		/// </summary>
		[Description("Saving to file failed.")]
		SaveToFileFailed = 18,
		/// <summary>
		/// CancelSVGRendering
		/// </summary>
		[Description("Canceled svg rendering.")]
		CancelSVGRendering = 19,
		/// <summary>
		/// BeginUpdateEndUpdateCallCountMismatch
		/// </summary>
		[Description("EndUpdate() is called more often than BeginUpdate().")]
		BeginUpdateEndUpdateCallCountMismatch = 20,
		/// <summary>
		/// CopyToClipboardFailed
		/// </summary>
		[Description("Copying to clipboard failed.")]
		CopyToClipboardFailed = 21,
		/// <summary>
		/// InvalidSaveFileFormat
		/// </summary>
		[Description("Invalid save file format. E.g. one can't save 3D graph as vector.")]
		InvalidSaveFileFormat = 22,
		/// <summary>
		/// AssemblyNotFound
		/// </summary>
		[Description("Assembly not found.")]
		AssemblyNotFound = 23,
		/// <summary>
		/// DataBindingCollectionMisuse
		/// </summary>
		[Description("IsBindableDataUsed is 'true' but non-bindable data collection (e.g. PointLineSeries.Points) is modified instead of bindable data collection (e.g. PointLineSeries.PointsWpf).")]
		DataBindingCollectionMisuse = 24,
		/// <summary>
		/// InvalidAxisIndexForSeries
		/// </summary>
		[Description("Axis index for axis related item is invalid.")]
		InvalidAxisIndexForSeries = 25,
		/// <summary>
		/// InvalidSegmentForYAxis
		/// </summary>
		[Description("Segment or segment index for y-axis is invalid.")]
		InvalidSegmentForYAxis = 26,
		/// <summary>
		/// InvalidOwnerViewForItem
		/// </summary>
		[Description("Item view differs from drawing view.")]
		InvalidOwnerViewForItem = 27,
        /// <summary>
        /// ShaderLoadingFailed
        /// </summary>
        [Description("Shader loading failed.")]
        ShaderLoadingFailed = 28,
        /// <summary>
        /// FrontBufferAvailable
        /// </summary>
        [Description("Fast WPF presentation element has retrieved the front buffer, and normal presentation of the LC can continue.")]
        FrontBufferAvailable = 29,
        /// <summary>
        /// FrontBufferNotAvailable
        /// </summary>
        [Description("Fast WPF presentation element has lost the front buffer, and LC cannot be presented using it.")]
        FrontBufferNotAvailable = 30,
        /// <summary>
        /// SharpDXBufferCreationError
        /// </summary>
        [Description("SharpDX Buffer Creation Error.")]
        SharpDXBufferCreationError = 31,
        /// <summary>
        /// RequirementsNotMet
        /// </summary>
        [Description("Some of the Requirements are not met. Details might prsent more information.")]
        RequirementsNotMet = 32,
        /// <summary>
        /// VolumeModelError
        /// </summary>
        [Description("Volume Model is too Big.")]
        VolumeModelError = 33,
        /// <summary>
        /// VolumeModelNotFound
        /// </summary>
        [Description("Volume model is not found.")]
        VolumeModelNotFound = 34,
        /// <summary>
        /// LicensingError
        /// </summary>
        [Description("License error")]
        LicensingError = 35,
        /// <summary>
        /// EventSystemError
        /// </summary>
        [Description("Problem delivering or calling client side event handlers.")]
        EventSystemError = 36,
        /// <summary>
        /// ResourceHandlingError
        /// </summary>
        [Description("Problem on handling resources on rendering engine.")]
        ResourceHandlingError = 37,
        /// <summary>
        /// DrawingOfImageFailed
        /// </summary>
        [Description("Problem occurred when graphics object tried to draw the image.")]
        DrawingOfImageFailed = 38,
        /// <summary>
        /// MissingImplementation
        /// </summary>
        [Description("Missing implementation error.")]
        MissingImplementation = 39,
        /// <summary>
        /// ImagePresentationTimeout
        /// </summary>
        [Description("Presentation of image has encountered a timeout problem.")]
        ImagePresentationTimeout = 40,
        /// <summary>
        /// RenderingDeviceBlacklisted
        /// </summary>
        [Description("Use of the detected GPU has been blacklisted for the given purpose. ")]
        RenderingDeviceBlacklisted = 41,
	}

	/// <summary>
	/// Annotation style.
	/// </summary>
	[Description("Annotation style.")]
	public enum AnnotationStyle
	{
		/// <summary>
		/// Rectangle.
		/// </summary>
		[Description("Rectangle.")]
		Rectangle = 0,
		/// <summary>
		/// RectangleArrow
		/// </summary>
		[Description("Rectangle with arrow.")]
		RectangleArrow = 1,
		/// <summary>
		/// RoundedRectangle
		/// </summary>
		[Description("Rounded rectangle.")]
		RoundedRectangle = 2,
		/// <summary>
		/// RoundedRectangleArrow
		/// </summary>
		[Description("Rounded rectangle with arrow.")]
		RoundedRectangleArrow = 3,
		/// <summary>
		/// Arrow
		/// </summary>
		[Description("Arrow.")]
		Arrow = 4,
		/// <summary>
		/// Callout
		/// </summary>
		[Description("Call-out, rectangle.")]
		Callout = 5,
		/// <summary>
		/// RoundedCallout
		/// </summary>
		[Description("Call-out, rounded rectangle.")]
		RoundedCallout = 6,
		/// <summary>
		/// Ellipse
		/// </summary>
		[Description("Ellipse.")]
		Ellipse = 7,
        /// <summary>
        /// EllipseArrow
        /// </summary>
        [Description("Ellipse with arrow.")]
        EllipseArrow = 8,
		/// <summary>
		/// Triangle
		/// </summary>
		[Description("Triangle.")]
		Triangle = 9,
        /// <summary>
        /// TriangleArrow
        /// </summary>
        [Description("Triangle with arrow.")]
        TriangleArrow = 10,
	}

	/// <summary>
	/// Annotation coordinate system selector.
	/// </summary>
	public enum AnnotationTargetCoordinates
	{
		/// <summary>
		/// Use screen coordinates.
		/// </summary>
		[Description("Use screen coordinates.")]
		ScreenCoordinates = 0,
		/// <summary>
		/// Use axis values.
		/// </summary>
		[Description("Use axis values.")]
		AxisValues = 1,
	}

	/// <summary>
	/// AnnotationXY sizing type.
	/// </summary>
	[Description("AnnotationXY sizing type.")]
	public enum AnnotationXYSizing
	{
		/// <summary>
		/// Automatic by text.
		/// </summary>
		[Description("Automatic size by text content.")]
		Automatic = 0,
		/// <summary>
		/// Manual size in screen coordinates.
		/// </summary>
		[Description("Manual size in screen coordinates.")]
		ScreenCoordinates = 1,
		/// <summary>
		/// Manual size in axis values.
		/// </summary>
		[Description("Manual size from axis boundaries values.")]
		AxisValuesBoundaries = 2,
	}

	/// <summary>
	/// Fill layout
	/// </summary>
	[Description("Fill layout.")]
	public enum FillLayout
	{
		/// <summary>
		/// Stretch
		/// </summary>
		[Description("Stretch layout. Image is stretched to rectangle draw area.")]
		Stretch = 0,
		/// <summary>
		/// Tile
		/// </summary>
		[Description("Tile. Use also tile count properties.")]
		Tile = 1,
	}

	/// <summary>
	/// Chart event marker vertical position.
	/// </summary>
	[Description("Chart event marker vertical position.")]
	public enum ChartEventMarkerVerticalPosition
	{
		/// <summary>
		/// Top
		/// </summary>
		[Description("Top.")]
		Top = 0,
		/// <summary>
		/// Bottom
		/// </summary>
		[Description("Bottom.")]
		Bottom = 4,
		/// <summary>
		/// GraphCenter
		/// </summary>
		[Description("Graph center.")]
		GraphCenter = 2,
		/// <summary>
		/// GraphTop
		/// </summary>
		[Description("Graph top.")]
		GraphTop = 1,
		/// <summary>
		/// GraphBottom
		/// </summary>
		[Description("Graph bottom.")]
		GraphBottom = 3,
	}

	/// <summary>
	/// Event marker symbol.
	/// </summary>
	[Description("Event marker symbol.")]
	public enum EventMarkerSymbol
	{
		/// <summary>
		/// Flag
		/// </summary>
		[Description("Flag symbol.")]
		Flag = 0,
		/// <summary>
		/// FlagLightning
		/// </summary>
		[Description("Flag with a lightning on it.")]
		FlagLightning = 1,
		/// <summary>
		/// Rectangle
		/// </summary>
		[Description("Rectangle.")]
		Rectangle = 2,
		/// <summary>
		/// Circle
		/// </summary>
		[Description("Circle (or oval).")]
		Circle = 3,
		/// <summary>
		/// Triangle
		/// </summary>
		[Description("Triangle.")]
		Triangle = 4,
	}

	/// <summary>
	/// Tick mark drawing style.
	/// </summary>
	public enum CustomTickStyle
	{
		/// <summary>
		/// Tick and grid line.
		/// </summary>
		[Description("Tick and grid line.")]
		TickAndGrid = 0,
		/// <summary>
		/// Tick only.
		/// </summary>
		[Description("Tick only.")]
		Tick = 1,
		/// <summary>
		/// Grid line only.
		/// </summary>
		[Description("Grid line only.")]
		Grid = 2,
		// The spelling of the main control's 3D axis ticks.
		Normal = TickAndGrid,
		// The spelling of the 3D walls, which draw the grid lines of the custom ticks with a label and a grid line.
		Label = TickAndGrid,
	}

	/// <summary>
	/// Axis binding.
	/// </summary>
	[Description("Axis binding.")]
	public enum AxisBinding
	{
		/// <summary>
		/// Binded to X: left and right are X-axis, top and bottom are Y-axis.
		/// </summary>
		[Description("Bound to X-axis.")]
		XAxis = 0,
		/// <summary>
		/// Binded to Y: left and right are Y-axis, top and bottom are X-axis.
		/// </summary>
		[Description("Bound to Y-axis.")]
		YAxis = 1,
	}

	/// <summary>
	/// AxisAngleType
	/// </summary>
	public enum AxisAngleType
	{
		/// <summary>
		/// Calculates axis angle with respect to calculated angle origin
		/// </summary>
		[Description("Calculate's axis angle with respect to calculated angle origin.")]
		Relative = 0,
		/// <summary>
		/// Calculates axis angle with respect to mathematical angle origin
		/// </summary>
		[Description("Calculate's axis angle with respect to mathematical angle origin.")]
		Absolute = 1,
	}

	/// <summary>
	/// 3D X-axis location.
	/// </summary>
	[Description("3D X-axis location.")]
	public enum AxisXLocation3D
	{
		/// <summary>
		/// Axis is shown in bottom front.
		/// </summary>
		[Description("Axis is shown in bottom front.")]
		BottomFront = 0,
		/// <summary>
		/// Axis is shown in bottom back.
		/// </summary>
		[Description("Axis is shown in bottom back.")]
		BottomBack = 1,
		/// <summary>
		/// Axis is shown in top front.
		/// </summary>
		[Description("Axis is shown in top front.")]
		TopFront = 2,
		/// <summary>
		/// Axis is shown in top back.
		/// </summary>
		[Description("Axis is shown in top back.")]
		TopBack = 3,
	}

	/// <summary>
	/// 3D Y-axis location.
	/// </summary>
	[Description("3D Y-axis location.")]
	public enum AxisYLocation3D
	{
		/// <summary>
		/// Axis is shown in front left.
		/// </summary>
		[Description("Axis is shown in front left.")]
		FrontLeft = 0,

		/// <summary>
		/// Axis is shown in front right.
		/// </summary>
		[Description("Axis is shown in front right.")]
		FrontRight = 1,

		/// <summary>
		/// Axis is shown in back left.
		/// </summary>
		[Description("Axis is shown in back left.")]
		BackLeft = 2,

		/// <summary>
		/// Axis is shown in back right.
		/// </summary>
		[Description("Axis is shown in back right.")]
		BackRight = 3,
	}

	/// <summary>
	/// 3D Z-axis location.
	/// </summary>
	[Description("3D Z-axis location.")]
	public enum AxisZLocation3D
	{
		/// <summary>
		/// Axis is shown in bottom left.
		/// </summary>
		[Description("Axis is shown in bottom left.")]
		BottomLeft = 0,
		/// <summary>
		/// Axis is shown in bottom right.
		/// </summary>
		[Description("Axis is shown in bottom right.")]
		BottomRight = 1,
		/// <summary>
		/// Axis is shown in top left.
		/// </summary>
		[Description("Axis is shown in top left.")]
		TopLeft = 2,
		/// <summary>
		/// Axis is shown in top right.
		/// </summary>
		[Description("Axis is shown in top right.")]
		TopRight = 3,
	}

	/// <summary>
	/// ChartTitleAlignment
	/// </summary>
	[Description("Chart title align.")]
	public enum ChartTitleAlignment
	{
		/// <summary>
		/// TopLeft
		/// </summary>
		[Description("Align top-left.")]
		TopLeft = 0,
		/// <summary>
		/// TopLeftMargin
		/// </summary>
		[Description("Align to top-left margin.")]
		TopLeftMargin = 1,
		/// <summary>
		/// TopCenter
		/// </summary>
		[Description("Align top center.")]
		TopCenter = 2,
		/// <summary>
		/// TopRightMargin
		/// </summary>
		[Description("Align to right margin.")]
		TopRightMargin = 3,
		/// <summary>
		/// TopRight
		/// </summary>
		[Description("Align to top-right.")]
		TopRight = 4,

		/// <summary>
		/// LeftCenter
		/// </summary>
		[Description("Align left center.")]
		LeftCenter = 5,
		/// <summary>
		/// RightCenter
		/// </summary>
		[Description("Align right center.")]
		RightCenter = 6,

		/// <summary>
		/// BottomLeft
		/// </summary>
		[Description("Align bottom-left.")]
		BottomLeft = 7,
		/// <summary>
		/// BottomLeftMargin
		/// </summary>
		[Description("Align bottom-left margin.")]
		BottomLeftMargin = 8,
		/// <summary>
		/// BottomCenter
		/// </summary>
		[Description("Align bottom center.")]
		BottomCenter = 9,
		/// <summary>
		/// BottomRightMargin
		/// </summary>
		[Description("Align bottom-right margin.")]
		BottomRightMargin = 10,
		/// <summary>
		/// BottomRight
		/// </summary>
		[Description("Align bottom-right.")]
		BottomRight = 11,
	}

	/// <summary>
	/// Axis value type.
	/// </summary>
	[Description("Axis value type.")]
	public enum AxisValueType
	{
		/// <summary>
		/// Number
		/// </summary>
		[Description("Number values.")]
		Number = 1,
		/// <summary>
		/// Time
		/// </summary>
		[Description("Time values.")]
		Time = 2,
		/// <summary>
		/// DateTime
		/// </summary>
		[Description("DateTime values.")]
		DateTime = 3,
        /// <summary>
        /// MapCoordsDegrees
        /// </summary>
        [Description("Map coordinates, degrees.")]
        MapCoordsDegrees = 4,
        /// <summary>
        /// MapCoordsDegNESW
        /// </summary>
        [Description("Map coordinates, degrees, with N, E, S, W indication.")]
        MapCoordsDegNESW = 5,
        /// <summary>
        /// MapCoordsDegMinSecNESW
        /// </summary>
        [Description("Map coordinates, degrees, arc minutes and seconds, with N, E, S, W indication.")]
        MapCoordsDegMinSecNESW = 6,
        /// <summary>
        /// MapCoordsDegPadMinSecNESW
        /// </summary>
        [Description("Map coordinates, degrees, arc minutes and seconds, with N, E, S, W indication. Zero padding for minutes and seconds.")]
        MapCoordsDegPadMinSecNESW = 7,
	}

	/// <summary>
	/// 3D axis alignment.
	/// </summary>
	[Description("3D axis alignment.")]
	public enum AxisAlignment3D
	{
		/// <summary>
		/// The axis is inside the 3D chart area.
		/// </summary>
		[Description("The axis is inside the 3D chart area.")]
		Inside = 0,
		/// <summary>
		/// The axis is outside the 3D chart area.
		/// </summary>
		[Description("The axis is outside the 3D chart area.")]
		Outside = 1,
		/// <summary>
		/// The axis is centered to the corner of the 3D chart area.
		/// </summary>
		[Description("The axis is half inside and half outside the 3D chart area.")]
		AtCorner = 2,
	}

	/// <summary>
	/// arrow style
	/// </summary>
	[Description("Arrow style.")]
	public enum ArrowStyle
	{
		/// <summary>
		/// None
		/// </summary>
		[Description("No arrow.")]
		None = 0,
		/// <summary>
		/// Square
		/// </summary>
		[Description("Square.")]
		Square = 1,
		/// <summary>
		/// Arrow
		/// </summary>
		[Description("Arrow.")]
		Arrow = 2,
		/// <summary>
		/// Circle
		/// </summary>
		[Description("Circle.")]
		Circle = 3,
		/// <summary>
		/// Caliper
		/// </summary>
		[Description("Caliper.")]
		Caliper = 4,
	}


	/// <summary>
	/// ChartUpdateTypes
	/// </summary>
	public enum ChartUpdateTypes
	{
		/// <summary>
		/// Synchronous
		/// </summary>
		Sync,
		/// <summary>
		/// Asynchronous
		/// </summary>
		Async,
		/// <summary>
		/// LimitedFrameRate
		/// </summary>
		LimitedFrameRate,
	}

	/// <summary>
	/// Array process info for a thread.
	/// </summary>
	[Description("Array process info for a thread.")]
	public struct ArrayProcessThreadInfo
	{
		/// <summary>
		/// Start index
		/// </summary>
		[Description("Start array index")]
		public int StartIndex;
		/// <summary>
		/// Amount to process
		/// </summary>
		[Description("Count to process within the array")]
		public int Count;
	};

	/// <summary>
	/// Bitmap smoothing options
	/// </summary>
	[Description("Bitmap smoothing options")]
	public enum BitmapSmoothing
	{
		/// <summary>
		/// The values are explicit and not contiguous: 4 and 5 are left unassigned, so a cast from
		/// an integer in that range gives a value with no named member. The members None through
		/// Anisotropic take 0 to 3 in order. Changing any of these numbers changes what an integer
		/// cast or a stored number maps to.
		/// </summary>
		None = 0,
		/// <summary>
		/// Point gets the implicit value 1, one past None.
		/// </summary>
		Point,
		Linear,
		/// <summary>
		/// Anisotropic gets the implicit value 3. The numbering then jumps to 6 at PyramidalQuad.
		/// </summary>
		Anisotropic,
		/// <summary>
		/// This explicit 6 restarts the implicit count, so the member that follows gets 7.
		/// </summary>
		PyramidalQuad = 6,
		/// <summary>
		/// GaussianQuad has no explicit value and takes 7, one past PyramidalQuad. Inserting a
		/// member between the two would move it.
		/// </summary>
		GaussianQuad
	}

	/// <summary>
	/// Directions.
	/// </summary>
	[Description("Directions.")]
	public enum Direction
	{
		/// <summary>
		/// None
		/// </summary>
		[Description("None.")]
		None = 0,
		/// <summary>
		/// Right
		/// </summary>
		[Description("Right.")]
		Right = 1,
		/// <summary>
		/// Up
		/// </summary>
		[Description("Up.")]
		Up = 2,
		/// <summary>
		/// Left
		/// </summary>
		[Description("Left.")]
		Left = 3,
		/// <summary>
		/// Down
		/// </summary>
		[Description("Down.")]
		Down = 4,

		/// <summary>
		/// Vertical
		/// </summary>
		[Description("Vertical (right).")]
		Vertical = 5,
		/// <summary>
		/// Horizontal
		/// </summary>
		[Description("Horizontal (down).")]
		Horizontal = 6,
	}

    /// <summary>
    /// <c>ClipboardImageFormat</c> describes clipboard image format types.
    /// </summary>
    [Description("Clipboard image format.")]
    public enum ClipboardImageFormat
    {
        /// <summary>
        /// Bitmap image (*.bmp).
        /// </summary>
        [Description("Windows bitmap, raster format.")]
        Bmp = 0,
        /// <summary>
        /// PNG images (*.png).
        /// </summary>
        [Description("Portable network graphics, raster format.")]
        Png = 1,
        /// <summary>
        /// JPEG images (*.jpg). 
        /// </summary>
        [Description("JPG, JPEG, raster format.")]
        Jpg = 2,
        /// <summary>
        /// TIFF images (*.tif).
        /// </summary>
        [Description("Tagged image format file, raster format.")]
        Tif = 3,
        /// <summary>
        /// GIF images (*.gif).
        /// </summary>
        [Description("Graphic interchange format, raster format.")]
        Gif = 4,
        /// <summary>
        /// EMF images (*.emf).
        /// </summary>
        [Description("Enhanced metafile, vector format.")]
        Emf = 5,
    };

	/// <summary>
	/// Clipping direction.
	/// </summary>
	[Description("Clip direction.")]
	public enum ClipDirection
	{
		/// <summary>
		/// No clipping.
		/// </summary>
		[Description("None. Don't clip, disabled.")]
		None = 0,
		/// <summary>
		/// Clip in X direction.
		/// </summary>
		[Description("Clip in X direction.")]
		X = 1,
		/// <summary>
		/// Clip in Y direction.
		/// </summary>
		[Description("Clip in Y direction.")]
		Y = 2,
	}

	/// <summary>
	/// Bars view grouping for 3D.
	/// </summary>
	[Description("Bars view grouping for 3D.")]
	public enum BarViewGrouping3D
	{
		/// <summary>
		/// Stacked indexed
		/// </summary>
		[Description("Bars are stacked on index")]
		StackedIndexed = 0,
		/// <summary>
		/// Stacked by location
		/// </summary>
		[Description("Bars stacked on X value")]
		StackedByXValue = 1,
		/// <summary>
		/// StackedStretchedToSum
		/// </summary>
		[Description("Bars are stacked and stretched to produce certain sum.")]
		StackedStretchedToSum = 2,

		/// <summary>
		/// GroupedIndexedFitWidth
		/// </summary>
		[Description("Bars are shown next to each other for same index value and fitted to view.")]
		GroupedIndexedFitWidth = 3,
		/// <summary>
		/// Grouped indexed
		/// </summary>
		[Description("Grouped by index.")]
		GroupedIndexed = 4,
		/// <summary>
		/// GroupedByXValue
		/// </summary>
		[Description("Grouped by X value.")]
		GroupedByXValue = 5,

		/// <summary>
		/// Grouping in multiple plane levels using Z axis.
		/// </summary>
		[Description("Bars are shown in near-far view, first series in list nearest and last farthest.")]
		Manhattan = 6,
	}

	/// <summary>
	/// BarShape3D
	/// </summary>
	public enum BarShape3D
	{
		/// <summary>
		/// Simple
		/// </summary>
		[Description("Box.")]
		Simple = 0,
		/// <summary>
		/// Cylinder
		/// </summary>
		[Description("Cylinder.")]
		Cylinder = 1,
		/// <summary>
		/// RoundedCylinder
		/// </summary>
		[Description("Rounded cylinder.")]
		RoundedCylinder = 2,
		/// <summary>
		/// Cone
		/// </summary>
		[Description("Cone.")]
		Cone = 3,
		/// <summary>
		/// ReversedCone
		/// </summary>
		[Description("Cone reversed.")]
		ReversedCone = 4,
		/// <summary>
		/// Pyramid
		/// </summary>
		[Description("Pyramid.")]
		Pyramid = 5,
		/// <summary>
		/// ReversedPyramid
		/// </summary>
		[Description("Pyramid reversed.")]
		ReversedPyramid = 6,
		/// <summary>
		/// Ellipsoid
		/// </summary>
		[Description("Ellipsoid.")]
		Ellipsoid = 7,
		/// <summary>
		/// Beveled
		/// </summary>
		[Description("Beveled.")]
		Beveled = 8,
	}

	/// <summary>
	/// BarDrawItemType
	/// </summary>
	[Description("Bar draw item type for 3D bar draw data.")]
	public enum BarDrawItemType3D
	{
		/// <summary>
		/// Title
		/// </summary>
		[Description("Draw item is title.")]
		Title = 0,
		/// <summary>
		/// Value
		/// </summary>
		[Description("Draw item is value text.")]
		Value = 1,
		/// <summary>
		/// Bar
		/// </summary>
		[Description("Draw item is bar.")]
		Bar = 2,
	}

	/// <summary>
	/// 3D series axis binding.
	/// </summary>
	[Description("3D series axis binding.")]
	public enum Axis3DBinding
	{
		/// <summary>
		/// Bind to primary axis.
		/// </summary>
		[Description("Bind to primary axis.")]
		Primary = 0,
		/// <summary>
		/// Bind to secondary axis.
		/// </summary>
		[Description("Bind to secondary axis.")]
		Secondary = 1,
	}

	/// <summary>
	/// Coordinate system selector.
	/// </summary>
	[Description("Coordinate system selector.")]
	public enum CoordinateSystem
	{
		/// <summary>
		/// Use screen coordinates.
		/// </summary>
		[Description("Use screen coordinates.")]
		ScreenCoordinates = 0,
		/// <summary>
		/// Use relative screen coordinates to target.
		/// </summary>
		[Description("Use relative screen coordinates to target.")]
		RelativeCoordinatesToTarget = 1,
		/// <summary>
		/// Use axis values.
		/// </summary>
		[Description("Use axis values.")]
		AxisValues = 2,
	}

	/// <summary>
	/// Coordinate system selector for 3DPie.
	/// </summary>
	[Description("Coordinate system selector for 3DPie.")]
	public enum CoordinateSystem3DPie
	{
		/// <summary>
		/// Use screen coordinates.
		/// </summary>
		[Description("Use screen coordinates.")]
		ScreenCoordinates = 0,
		/// <summary>
		/// Use relative screen coordinates to target.
		/// </summary>
		[Description("Use relative screen coordinates to target.")]
		RelativeCoordinatesToTarget = 1,
	}

	/// <summary>
	/// Axis dimension.
	/// </summary>
	public enum AxisDimension
	{
		/// <summary>
		/// X
		/// </summary>
		[Description("X-axis.")]
		X = 0,
		/// <summary>
		/// Y
		/// </summary>
		[Description("Y-axis.")]
		Y = 1,
	}

	/// <summary>
	/// Axis dimension.
	/// </summary>
	public enum AxisDimension3D
	{
		/// <summary>
		/// X
		/// </summary>
		[Description("X-axis.")]
		X = 0,
		/// <summary>
		/// Y
		/// </summary>
		[Description("Y-axis.")]
		Y = 1,
		/// <summary>
		/// Z
		/// </summary>
		[Description("Z-axis.")]
		Z = 2,
	}

	/// <summary>
	/// Bar labels horizontal alignment.
	/// </summary>
	[Description("Bar labels horizontal alignment.")]
	public enum BarsTitleHorizontalAlign
	{
		/// <summary>
		/// Left
		/// </summary>
		[Description("Align to left edge of the bar.")]
		BarLeft = 1,
		/// <summary>
		/// Center
		/// </summary>
		[Description("Align to center of the bar.")]
		BarCenter = 2,
		/// <summary>
		/// Right
		/// </summary>
		[Description("Align to right edge of the bar.")]
		BarRight = 3,
	}

	/// <summary>
	/// Bar labels vertical alignment.
	/// </summary>
	[Description("Bar labels vertical alignment.")]
	public enum BarsTitleVerticalAlign
	{
		/// <summary>
		/// Bar top.
		/// </summary>
		[Description("Align to bar top.")]
		BarTop = 0,
		/// <summary>
		/// Bar center.
		/// </summary>
		[Description("Align to bar center.")]
		BarCenter = 1,
		/// <summary>
		/// Bottom of the bar.
		/// </summary>
		[Description("Align to bottom of the bar.")]
		BarBottom = 2,
		/// <summary>
		/// Stack segment top.
		/// </summary>
		[Description("Align to stack segment top (if multiple Y-axis segments are used, or graph top if not).")]
		StackSegmentTop = 3,
		/// <summary>
		/// Stack segment bottom.
		/// </summary>
		[Description("Align to stack segment bottom (if multiple Y-axis segments are used, or graph bottom if not).")]
		StackSegmentBottom = 4,
	}

    /// <summary>
    /// Mouse wheel action on axis.
    /// </summary>
    [Description("Mouse wheel action on axis.")]
    public enum AxisMouseWheelAction
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,
        /// <summary>
        /// Zoom the axis.
        /// </summary>
        Zoom = 1,
        /// <summary>
        /// Pan the axis.
        /// </summary>
        Pan = 2,
        /// <summary>
        /// Zoom all axes with same direction.
        /// </summary>
        ZoomAll = 3,
        /// <summary>
        /// Pan all axes with same direction.
        /// </summary>
        PanAll = 4,
        // Other spellings the polar and 3D views use.
        Off = None,
        Nothing = None,
    }

	/// <summary>
	/// Contour line type for Surface series, 3D.
	/// </summary>
	[Description("The contour line type for Surface series, 3D.")]
	public enum ContourLineType3D
	{
		/// <summary>
		/// No contour line.
		/// </summary>
		[Description("No contour line.")]
		None = 0,

		/// <summary>
		/// Fast single color
		/// </summary>
		[Description("Performance optimized thin vertical zones based on Y-field (height). All lines use same color.")]
		FastColorZones = 1,

		/// <summary>
		/// Fast paletted zones.
		/// </summary>
		[Description("Performance optimized thin zone at palette step edge based on Y-field (height in the 3D Surface series data point), various colors set by the palette.")]
		FastPalettedZones = 2,

		/// <summary>
		/// Contour lines are made with actual line segments, using one color, calculated using points Y (Height) value.
		/// </summary>
		[Description("The contour lines is calculated based on Y-field (height in the 3D Surface series data point). Single color.")]
		ColorLineByY = 3,

		/// <summary>
		/// Contour lines are made with actual line segments, using various colors, calculated using points Y (Height) value.
		/// </summary>
		[Description("The contour lines are calculated based on Y-field (height in the 3D Surface series data point). Various colors set by the palette.")]
		PalettedLineByY = 4,

		/// <summary>
		/// Contour lines are made with actual line segments, using one color, calculated using points Value value.
		/// </summary>
		[Description("The contour lines are calculated based on Value-field (in the 3D Surface series data point). Single color.")]
		ColorLineByValue = 5,

		/// <summary>
		/// Contour lines are made with actual line segments, using various colors, calculated using points Value value.
		/// </summary>
		[Description("The contour lines are calculated based on Value-field (in the 3D Surface series data point). Various colors set by the palette.")]
		PalettedLineByValue = 6
	}

	/// <summary>
	/// Contour line type for Intensity/Color map series, 2D.
	/// </summary>
	[Description("The contour line type for Intensity/Color map series, 2D.")]
	public enum ContourLineTypeXY
	{
		/// <summary>
		/// No contour line.
		/// </summary>
		[Description("No contour line.")]
		None = 0,
		/// <summary>
		/// Fast zones
		/// </summary>
		[Description("Performance optimized thin vertical zones based on intensityValue (height). All lines use same color.")]
		FastColorZones = 1,
		/// <summary>
		/// Paletted zones
		/// </summary>
		[Description("Performance optimized thin zone at palette step edge based on intensityValue (height), various colors set by the palette.")]
		FastPalettedZones = 2,
		/// <summary>
		/// Line with single color.
		/// </summary>
		[Description("The contour lines are made with actual lines. Single color.")]
		ColorLine = 3,
		/// <summary>
		/// Line with paletted colors
		/// </summary>
		[Description("The contour lines are made with actual lines. Various colors set by the palette.")]
		PalettedLine = 4
	}

	/// <summary>
	/// Coordinate postfix.
	/// </summary>
	public enum CoordPostfix
	{
		/// <summary>
		/// North.
		/// </summary>
		[Description("North.")]
		N = 0,
		/// <summary>
		/// East.
		/// </summary>
		[Description("East.")]
		E = 1,
		/// <summary>
		/// South.
		/// </summary>
		[Description("South.")]
		S = 2,
		/// <summary>
		/// West.
		/// </summary>
		[Description("West.")]
		W = 3,
	}

	/// <summary>
	/// Border type.
	/// </summary>
	[Description("Border type.")]
	public enum BorderType
	{
		/// <summary>
		/// None
		/// </summary>
		[Description("No border.")]
		None = 0,
		/// <summary>
		/// Inner
		/// </summary>
		[Description("Border is inside the object.")]
		Inner = 1,
		/// <summary>
		/// Outer
		/// </summary>
		[Description("Border is outside the object.")]
		Outer = 2,
	}

	/// <summary>
	/// DeviceTypeFlags
	/// </summary>
	[Flags]
	public enum DeviceTypeFlags
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// DirectX 9
		/// </summary>
		DX9 = 0x1,
		/// <summary>
		/// DirectX 11
		/// </summary>
		DX11 = 0x2,
	}

	/// <summary>
	/// DXFeatureLevel
	/// </summary>
	[Description("DX Feature level.")]
	public enum DXFeatureLevel
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown = 0x0,
		/// <summary>
		/// DX 9.1
		/// </summary>
		DX_9_1 = 0x9100,
		/// <summary>
		/// DX 9.2
		/// </summary>
		DX_9_2 = 0x9200,
		/// <summary>
		/// DX 9.3
		/// </summary>
		DX_9_3 = 0x9300,
		/// <summary>
		/// DX 10.0
		/// </summary>
		DX_10_0 = 0xA000,
		/// <summary>
		/// DX 10.1
		/// </summary>
		DX_10_1 = 0xA100,
		/// <summary>
		/// DX 11.0
		/// </summary>
		DX_11_0 = 0xB000,
	}

    /// <summary>
    /// Axis range gap style.
    /// </summary>
    public enum AxisRangeGapStyle
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("Empty space.")]
        None = 0,
        /// <summary>
        /// Fill.
        /// </summary>
        [Description("Use Fill.")]
        Fill = 1,
        /// <summary>
        /// Diagonal line \
        /// </summary>
        [Description("Draw diagonal line down: \\")]
        DiagonalLineDown = 2,
        /// <summary>
        /// Diagonal line /
        /// </summary>
        [Description("Draw diagonal line up: /")]
        DiagonalLineUp = 3,
	}

    /// <summary>
    /// ChildPropertyChangedFlags
    /// </summary>
    [Description("ChildPropertyChanged flags.")]
	public enum ChildPropertyChangedFlags
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0x0,
		/// <summary>
		/// FreeAllSeriesDrawData
		/// </summary>
		[Description("All series draw data must be freed, so root level can reconstruct it.")]
		FreeAllSeriesDrawData = 0x0001,
		/// <summary>
		/// UpdateChartTitle
		/// </summary>
		[Description("Update chart title.")]
		UpdateChartTitle = 0x0002,
		/// <summary>
		/// DisableZoom
		/// </summary>
		[Description("Disable zooming.")]
		DisableZoom = 0x0004,
		/// <summary>
		/// DoAutoYFit
		/// </summary>
		[Description("Do auto Y fit now.")]
		DoAutoYFit = 0x0008,
		/// <summary>
		/// FreeAllSeriesLegendIcons
		/// </summary>
		[Description("Free all series legendbox icon.")]
		FreeAllSeriesLegendIcons = 0x0010,
		/// <summary>
		/// FreeSeriesDrawData
		/// </summary>
		[Description("Draw data of certain series must be freed, so root level can reconstruct it.")]
		FreeSeriesDrawData = 0x0020,
		/// <summary>
		/// FreeSeriesLegendIcon
		/// </summary>
		[Description("Free a series legendbox icon.")]
		FreeSeriesLegendIcon = 0x0040,
        /// <summary>
        /// FreeAllSeriesDrawDataOfAxis
        /// </summary>
        [Description("All series draw data of certain axis must be freed, so root level can reconstruct it.")]
        FreeAllSeriesDrawDataOfAxis = 0x0080,
        /// <summary>
        /// FreeCertainDrawDataSynchronized
        /// </summary>
        [Description("Free certain draw data synchronized to main thread. Use this to make LightningChartPro free draw data from object finalizer.")]
        FreeCertainDrawDataSynchronized = 0x0100,
        /// <summary>
        /// FreeScrollBarDrawData
        /// </summary>
        [Description("Free scrollbar draw data.")]
        FreeScrollBarDrawData = 0x0200,
        /// <summary>
        /// FreeAllDrawData
        /// </summary>
        [Description("Free everything.")]
        FreeAllDrawData = 0x0400,
		/// <summary>
		/// FreeAllSeriesDrawDataOf3DAxis
		/// </summary>
		[Description("Free all draw data of 3D series where this 3D axis is bound.")]
		FreeAllSeriesDrawDataOf3DAxis = 0x0800,
		/// <summary>
		/// InvalidateSurfacePaletteSorting
		/// </summary>
		[Description("Surface palette sorting must be updated.")]
		InvalidateSurfacePaletteSorting = 0x1000,
        /// <summary>
        /// ChangeAnnotationOrder
        /// </summary>
        [Description("Annotation order must be changed in list of annotations.")]
        ChangeAnnotationOrder = 0x2000,
		/// <summary>
		/// FreeMapData
		/// </summary>
		[Description("Free map draw data.")]
		FreeMapData = 0x4000,
        /// <summary>
        /// CancelRendering
        /// </summary>
        [Description("Cancel rendering.")]
        CancelRendering = 0x8000,
        /// <summary>
        /// RecalculateAutolabel
        /// </summary>
        [Description("Recalculate autolabel.")]
        RecalculateAutolabel = 0x10000,
		/// <summary>
		/// FreeAnnotationsOfAxis
		/// </summary>
		[Description("Free annotation bound to this axis.")]
		FreeAnnotationsOfAxis = 0x20000,
		/// <summary>
		/// FreeNonShiftableSeriesDrawDataOfAxis
		/// </summary>
		[Description("Free non-shiftable series draw data.")]
		FreeNonShiftableSeriesDrawDataOfAxis = 0x40000,
		/// <summary>
		/// DirtyDrawData
		/// </summary>
		[Description("Free annotation bound to this axis.")]
		DirtyDrawData = 0x80000,
        /// <summary>
        /// UpdateLegendBox
        /// </summary>
        [Description("Update LegendBox as some related property has changed.")]
        UpdateLegendBox = 0x100000,
    }

	/// <summary>
	/// Double click zoom/pan operation.
	/// </summary>
	[Description("Double click zoom/pan operation.")]
	public enum DoubleClickAction3D
	{
		/// <summary>
		/// Off
		/// </summary>
		[Description("Disabled.")]
		Off,

        /// <summary>
        /// Zoom to fit all data and LabelsArea inside ZoomPadding area.
        /// </summary>
        [Description("Zoom to fit all data and LabelsArea (the graph) to area limited by margins and ZoomPadding.")]
        ZoomToDataAndLabelsArea,

		/// <summary>
		/// Zoom to fit all data and LabelsArea inside ZoomPadding area.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [Obsolete("DoubleClickAction3D.FitRect is obsolete, and will be removed at v9.0. Use DoubleClickAction3D.ZoomToData instead.")]
		ZoomToFit = 1,
	}

    /// <summary>
    /// EnhancedAntiAliasing options.
    /// </summary>
    [Description("Enhanced anti-aliasing. Anti-aliasing is made in GPU shader.")]
    public enum EnhancedAntiAliasing
    {
        /// <summary>
        /// Enabled.
        /// </summary>
        [Description("Use enhanced anti-aliasing.  ")]
        On,
        /// <summary>
        /// On if HW/driver doesn't support traditional antialias.
        /// </summary>
        [Description("Use only if anti-aliasing is not supported in hardware.")]
        IfNotSupportedByHardware,
        /// <summary>
        /// Disabled.
        /// </summary>
        [Description("Don't use enhanced anti-aliasing. Anti-aliasing in hardware is used, if it's supported and enabled in object's settings.")]
        Off,
    }


	/// <summary>
	/// Culling for 3D models.
	/// </summary>
	[Description("Culling of 3D triangles.")]
	public enum Cull
	{
		/// <summary>
		/// No culling.
		/// </summary>
		[Description("No culling, render all triangles regardless of their facing.")]
		None = 1,
		/// <summary>
		/// Cull clockwise.
		/// </summary>
		[Description("Cull clockwise defined triangles.")]
		Clockwise = 2,
		/// <summary>
		/// Cull counterclockwise.
		/// </summary>
		[Description("Cull counterclockwise defined triangles")]
		CounterClockwise = 3,
		// The spelling of the main control's 3D drawing.
		Counterclockwise = CounterClockwise,
	}

	/// <summary>
	/// Color themes.
	/// </summary>
	public enum ColorTheme
	{
		/// <summary>
		/// These members have no explicit values, so they are numbered by position: Dark is 0,
		/// LightGray is 1 and SkyBlue is 2. Dark is also default(ColorTheme), the value an
		/// unassigned field of this type holds. Reordering or inserting members changes these
		/// numbers and that default.
		/// </summary>
		Dark,
		LightGray,
		/// <summary>
		/// SkyBlue is 2 only because it is third in the list. Adding a member before it shifts its
		/// value.
		/// </summary>
		SkyBlue
	}

	/// <summary>
	/// Bitmap fill layout.
	/// </summary>
	[Description("Bitmap fill layout.")]
	public enum BitmapFillLayout
	{
		/// <summary>
		/// Center the image.
		/// </summary>
		[Description("Center the image.")]
		Center = 0,
		/// <summary>
		/// Stretch to fit view.
		/// </summary>
		[Description("Stretch to fit width and height.")]
		Stretch = 1,
		/// <summary>
		/// Tile.
		/// </summary>
		[Description("Tile images.")]
		Tile = 2,
		// The 3D rectangle's spelling of Stretch.
		FillUniformlyWithStretch = Stretch,
	}

	/// <summary>
	/// Clipping at the center of the graph.
	/// </summary>
	[Description("Clipping at the center of the graph.")]
	public enum CenterClipping
	{
		/// <summary>
		/// No clipping
		/// </summary>
		[Description("No clipping, data values can move over the center to the opposite side of the chart.")]
		None = 0,
		/// <summary>
		/// Clip at center
		/// </summary>
		[Description("Data values are clipped if their amplitude value passes the center of the chart.")]
		Center = 1,
		/// <summary>
		/// Clip at inner circle
		/// </summary>
		[Description("Data values are clipped at the edge of the InnerCircle, which is at the innermost Amplitude value of the corresponding axis. This value is either the minimum or the maximum AmplitudeAxis value depending on the axis being reversed.")]
		InnerCircle = 2,
	}
}
