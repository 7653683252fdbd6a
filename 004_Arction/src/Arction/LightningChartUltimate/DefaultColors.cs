/*
 * Holds the chart's default colors as static fields, plus two 16-entry series palettes exposed
 * through getters. Colors come from named colors, full ARGB values, or named colors given a new
 * alpha through FromArgb(alpha, color). Most fields are public and writable, so assigning one
 * changes the default for all code that reads it later. The GUI-region fields are readonly.
 * LegendBoxValueLabels and AxisMajorDivTick3D are initialized from fields declared above them,
 * which works because static initializers run in textual order.
 */
#region Using


using System.ComponentModel;
using System.Drawing;


#endregion


namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Default colors.
	/// </summary>
	[Description("Default colors.")]
	public static class DefaultColors
	{
		/// <summary>
		/// Default color theme used by LightningChart.
		/// </summary>
		public const ColorTheme DefaultColorTheme = ColorTheme.Dark;

		/// <summary>
		/// Palette for dark backgrounds. It differs from m_colSeriesColors only in its first three
		/// entries; the remaining 13 ARGB values are identical in both arrays.
		/// </summary>
		static Color[] m_colSeriesColors_BlackBackground = new Color[]
		{
			Color.Yellow,
			Color.DodgerBlue,
			Color.MediumSpringGreen, 
			Color.FromArgb(255, 222, 140, 53),
			Color.FromArgb(255, 18, 151, 166),
			Color.FromArgb(255, 166, 18, 151),
			Color.FromArgb(255, 204, 57, 57),
			Color.FromArgb(255, 79, 204, 57),
			Color.FromArgb(255, 83, 170, 217),
			Color.FromArgb(255, 154, 204, 38),
			Color.FromArgb(255, 140, 108, 3),
			Color.FromArgb(255, 10, 122, 122),
			Color.FromArgb(255, 85, 42, 212),
			Color.FromArgb(255, 98, 19, 105),
			Color.FromArgb(255, 97, 128, 81),
			Color.FromArgb(255, 61, 24, 145)
		};

		/// <summary>
		/// Default palette of 16 colors, returned as is by Series.
		/// </summary>
		static Color[] m_colSeriesColors = new Color[]
		{
			Color.DarkRed,
			Color.FromArgb(255, 22, 120, 35),
			Color.FromArgb(255, 26, 71, 204),
			Color.FromArgb(255, 222, 140, 53),
			Color.FromArgb(255, 18, 151, 166),
			Color.FromArgb(255, 166, 18, 151),
			Color.FromArgb(255, 204, 57, 57),
			Color.FromArgb(255, 79, 204, 57),
			Color.FromArgb(255, 83, 170, 217),
			Color.FromArgb(255, 154, 204, 38),
			Color.FromArgb(255, 140, 108, 3),
			Color.FromArgb(255, 10, 122, 122),
			Color.FromArgb(255, 85, 42, 212),
			Color.FromArgb(255, 98, 19, 105),
			Color.FromArgb(255, 97, 128, 81),
			Color.FromArgb(255, 61, 24, 145)
		};

		/// <summary>
		/// BlinkGradientStart and BlinkGradientStop form a start and stop pair.
		/// </summary>
		[Description("Blink gradient color 1")]
		public static Color BlinkGradientStart = Color.White;

		[Description("Blink gradient color 2")]
		public static Color BlinkGradientStop = Color.Black;

		/// <summary>Text of a map item's title (the map's city and item names).</summary>
		public static Color MapItemTitle = Color.White;

		/// <summary>The scroll bar thumb's border and its two gradient colours (those the older build's thumb has).</summary>
		public static Color ScrollBar_ScrollThumbOptions_BorderColor = Color.Black;
		/// <summary>
		/// The three-argument FromArgb sets alpha to 255, so both thumb colors are opaque. The
		/// button and scroll box options below reuse the same two values.
		/// </summary>
		public static Color ScrollBar_ScrollThumbOptions_Color1 = Color.FromArgb(240, 240, 240);
		public static Color ScrollBar_ScrollThumbOptions_Color2 = Color.FromArgb(100, 100, 100);

		/// <summary>
		/// Stays a plain writable field, so callers can swap the mouse-over gradient at run time.
		/// </summary>
		[Description("Gradient when blinking is not used, on mouse over.")]
		public static Color SimpleHighlightGradient = Color.White;

		/// <summary>
		/// FromArgb(200, Color.Silver) keeps Silver's RGB and replaces only the alpha, giving 200
		/// of 255, so error bars are partly transparent.
		/// </summary>
		[Description("Error bars color")]
		public static Color ErrorBars = Color.FromArgb(200, Color.Silver);

		/// <summary>
		/// XAxis and YAxis are separate fields, so each axis can take its own color.
		/// </summary>
		[Description("X axis color")]
		public static Color XAxis = Color.Sienna;

		[Description("Y axis color")]
		public static Color YAxis = Color.DarkOrange;

		/// <summary>
		/// The 2D nibs share YAxis's color and the 3D nibs share XAxis's. These are copies of the
		/// same named color, not links between fields.
		/// </summary>
		[Description("Axis scale nibs color, 2D")]
		public static Color AxisNibs2D = Color.DarkOrange;

		[Description("Axis scale nibs color, 3D")]
		public static Color AxisNibs3D = Color.Sienna;

		[Description("Axis units color")]
		public static Color AxisUnits = Color.Moccasin;

		[Description("Axis title color")]
		public static Color AxisTitle = Color.Orange;

		[Description("Polar units color")]
		public static Color PolarAxis = Color.Sienna;

		[Description("Polar axis units color")]
		public static Color PolarAxisUnits = Color.White;

		/// <summary>
		/// Black at alpha 120, so the shadow darkens whatever lies beneath it without covering it.
		/// </summary>
		[Description("Axis title shadow color")]
		public static Color AxisTitleShadow = Color.FromArgb(120, Color.Black);

		/// <summary>
		/// With four arguments, alpha comes first, then R, G and B. Here alpha 180 is paired with a
		/// dark gray, and LegendBoxGradient pairs the same alpha with black.
		/// </summary>
		[Description("Legend box color")]
		public static Color LegendBox = Color.FromArgb(180, 40, 40, 40);

		[Description("Legend box gradient color")]
		public static Color LegendBoxGradient = Color.FromArgb(180, 0, 0, 0);

		[Description("Legend box shadow color")]
		public static Color LegendBoxShadow = Color.FromArgb(140, Color.Black);

		/// <summary>
		/// The checkbox border is white at alpha 140, while the check mark below is fully opaque.
		/// </summary>
		[Description("Legend box checkbox border color")]
		public static Color LegendBoxCheckBox = Color.FromArgb(140, Color.White);

		[Description("Legend box checkbox mark color")]
		public static Color LegendBoxCheckMark = Color.Khaki;

		/// <summary>
		/// Alpha 40 of 255 leaves the legend border faint.
		/// </summary>
		[Description("Legend box border color")]
		public static Color LegendBoxBorder = Color.FromArgb(40, Color.White);

		[Description("Legend box text color")]
		public static Color LegendBoxText = Color.White;

		[Description("Legend box category text color")]
		public static Color LegendBoxCategory = Color.White;

		/// <summary>
		/// The zoom border at alpha 200 stays clearly visible. Its fill below uses alpha 30, so it
		/// is mostly transparent.
		/// </summary>
		[Description("Zoom rectangle border color")]
		public static Color ZoomRectangle = Color.FromArgb(200, Color.White);

		[Description("Zoom rectangle fill color")]
		public static Color ZoomRectangleFill = Color.FromArgb(30, 255, 165, 0);

		[Description("Title color")]
		public static Color Title = Color.OrangeRed;

		[Description("Title shadow color")]
		public static Color TitleShadow = Color.FromArgb(180, Color.Black);

		[Description("Axis labels color")]
		public static Color AxisLabels = Color.White;

		/// <summary>
		/// Background and BackgroundGradient form a pair, as do GraphBackground and
		/// GraphBackgroundGradient.
		/// </summary>
		[Description("Background color")]
		public static Color Background = Color.Gray;

		[Description("Background gradient color")]
		public static Color BackgroundGradient = Color.Black;

		/// <summary>
		/// Three-argument FromArgb, so the border is opaque.
		/// </summary>
		[Description("Graph border color")]
		public static Color GraphBorder = Color.FromArgb(128, 64, 0);

		[Description("Graph background color")]
		public static Color GraphBackground = Color.FromArgb(64, 64, 64);

		[Description("Graph background gradient color")]
		public static Color GraphBackgroundGradient = Color.Black;

		/// <summary>
		/// Four arguments with alpha 200 first, so the tick is white and slightly see-through.
		/// </summary>
		[Description("Axis major division tick color")]
		public static Color AxisMajorDivTick = Color.FromArgb(200, 255, 255, 255);

		/// <summary>
		/// Bars and BarsGradient both use alpha 180 and differ only in their named base color.
		/// </summary>
		[Description("Bar series color.")]
		public static Color Bars = Color.FromArgb(180, Color.Orange);

		[Description("Bar series gradient color")]
		public static Color BarsGradient = Color.FromArgb(180, Color.OrangeRed);

		[Description("Walls color")]
		public static Color Walls = Color.White;

		/// <summary>
		/// Opaque, since three arguments leave alpha at 255.
		/// </summary>
		[Description("Wall grid strip color 1")]
		public static Color WallGridStrip1 = Color.FromArgb(192, 255, 255);

		[Description("Wall grid strip color 2")]
		public static Color WallGridStrip2 = Color.Silver;

		/// <summary>
		/// Alpha 15 makes the grid strips nearly invisible on their own; they only tint the area
		/// behind them.
		/// </summary>
		[Description("Axis grid strips fill")]
		public static Color AxisGridStrips = Color.FromArgb(15, 128, 128, 128);

		[Description("Annotation border color")]
		public static Color AnnotationBorder = Color.Black;

		[Description("Annotation arrow color")]
		public static Color AnnotationArrow = Color.Goldenrod;

		// The legend box's value and unit labels take the text color (written for this build from the chart's defaults).
		public static Color LegendBoxValueLabels = LegendBoxText;

		/// <summary>
		/// Copies AxisMajorDivTick once, at type initialization. Color is a struct, so later
		/// assigning AxisMajorDivTick leaves this value unchanged, and moving this line above its
		/// source would copy an empty Color.
		/// </summary>
		[Description("Axis major division tick color, 3D")]
		public static Color AxisMajorDivTick3D = AxisMajorDivTick;

		// The annotations' fill and text colors under the chart's names (written for this build from the
		// annotation's own defaults: MakeNewFill and the text style's black).
		public static Color AnnotFill = Color.FromArgb(255, 255, 255, 192);

		/// <summary>
		/// Alpha 255 is written explicitly here, so this gradient end is opaque like AnnotFill.
		/// </summary>
		public static Color AnnotFillGradient = Color.FromArgb(255, 255, 128, 0);

		public static Color Annottext = Color.Black;

		/// <summary>
		/// Red at alpha 120, so the data under the cursor stays visible.
		/// </summary>
		[Description("Line series cursor color")]
		public static Color LineSeriesCursor = Color.FromArgb(120, Color.Red);

		#region Default Color Options for GUI controls

		/// <summary>
		/// Readonly, unlike the fields above: set once when the type initializes and never
		/// reassignable by callers.
		/// </summary>
		public static readonly Color ScrollBar_BackgroundFill_Color = Color.FromArgb(150, Color.White);
		public static readonly Color ScrollBar_BackgroundFill_GradientColor = Color.FromArgb(150, Color.Orange);

		/// <summary>
		/// Computed once at type initialization through ChartTools.CalcGradient. Both border colors
		/// use identical arguments, so they start equal.
		/// </summary>
		public static readonly Color ScrollBar_Border_Color1 = ChartTools.CalcGradient(Color.Orange, Color.Black, 70);
		public static readonly Color ScrollBar_Border_Color2 = ChartTools.CalcGradient(Color.Orange, Color.Black, 70);

		//ScrollBarButtonOption
		public static readonly Color ScrollBar_ButtonOptions_BorderColor = Color.FromArgb(200, Color.Black);
		public static readonly Color ScrollBar_ButtonOptions_Color1 = Color.FromArgb(240, 240, 240);
		public static readonly Color ScrollBar_ButtonOptions_Color2 = Color.FromArgb(100, 100, 100);

		//ScrollBarButtonIconOption Icon
		public static readonly Color ScrollBar_ButtonOptions_Icon_BorderColor = Color.FromArgb(128, Color.Black);
		/// <summary>
		/// The icon's two colors share alpha 200, and its border uses alpha 128.
		/// </summary>
		public static readonly Color ScrollBar_ButtonOptions_Icon_Color1 = Color.FromArgb(200, Color.Orange);
		public static readonly Color ScrollBar_ButtonOptions_Icon_Color2 = Color.FromArgb(200, Color.Black);

		//ScrollBarScrollBoxOption            
		public static readonly Color ScrollBar_ScrollBoxOptions_BorderColor = Color.FromArgb(200, Color.Black);
		public static readonly Color ScrollBar_ScrollBoxOptions_Color1 = Color.FromArgb(240, 240, 240);
		public static readonly Color ScrollBar_ScrollBoxOptions_Color2 = Color.FromArgb(100, 100, 100);

		#endregion


		/// <summary>
		/// Default colors
		/// </summary>
		[Description("Default colors")]
		public static Color[] Series
		{
			// Returns the stored array itself, not a copy, so writing into an element changes the
			// palette for every later reader.
			get
			{ return m_colSeriesColors; }
		}


		/// <summary>
		/// Default series colors against black background
		/// </summary>
		[Description("Default series colors against black background")]
		public static Color[] SeriesForBlackBackground
		{
			// Also returns the live array, with the same shared-write behavior as Series.
			get
			{ return m_colSeriesColors_BlackBackground; }
		}



	}
}
