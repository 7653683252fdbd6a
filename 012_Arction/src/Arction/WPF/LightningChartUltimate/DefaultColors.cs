/*
 * Holds the chart's built-in color defaults as static values, mostly in pairs: a public
 * System.Windows.Media.Color for WPF callers and an internal System.Drawing.Color with the same
 * role for code inside the assembly. Series palettes are parallel sixteen-entry arrays, one pair
 * for ordinary backgrounds and one for black backgrounds, handed out by getter-only properties
 * that return the arrays themselves. The scroll-bar colors are defined once as internal
 * System.Drawing values, and their WPF versions are copied from them channel by channel, so the
 * declaration order of those static fields matters. The public fields before the scroll-bar block
 * are not readonly, so assigning one changes the default for every later reader.
 */
using System.Windows.Media;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
    /// Default colors.
    /// </summary>
    [
        System.ComponentModel.Description("Default colors.")
    ]
    public static class DefaultColors
    {
	    /// <summary>
	    /// Sixteen WPF series colors in a fixed order. Entry i matches entry i of s_series, so an
	    /// edit here needs the same edit there. The first entry is the named DarkRed and the rest
	    /// are built with FromArgb at full alpha 255.
	    /// </summary>
	    private static System.Windows.Media.Color[] s_seriesWPF = new System.Windows.Media.Color[] 
			    { 
				    System.Windows.Media.Colors.DarkRed, 
				    System.Windows.Media.Color.FromArgb(255, 22, 120, 35), 
				    System.Windows.Media.Color.FromArgb(255, 26, 71, 204), 
				    System.Windows.Media.Color.FromArgb(255, 222, 140, 53),
				    System.Windows.Media.Color.FromArgb(255, 18, 151, 166), 
				    System.Windows.Media.Color.FromArgb(255, 166, 18, 151), 
				    System.Windows.Media.Color.FromArgb(255, 204, 57, 57), 
				    System.Windows.Media.Color.FromArgb(255, 79, 204, 57), 
				    System.Windows.Media.Color.FromArgb(255, 83, 170, 217), 
				    System.Windows.Media.Color.FromArgb(255, 154, 204, 38), 
				    System.Windows.Media.Color.FromArgb(255, 140, 108, 3), 
				    System.Windows.Media.Color.FromArgb(255, 10, 122, 122), 
				    System.Windows.Media.Color.FromArgb(255, 85, 42, 212), 
				    System.Windows.Media.Color.FromArgb(255, 98, 19, 105), 
				    System.Windows.Media.Color.FromArgb(255, 97, 128, 81), 
				    System.Windows.Media.Color.FromArgb(255, 61, 24, 145) 
			    };


	    /// <summary>
	    /// System.Drawing twin of s_seriesWPF, with the same sixteen values in the same order, for
	    /// internal drawing code that works with System.Drawing colors.
	    /// </summary>
	    private static System.Drawing.Color[] s_series = new System.Drawing.Color[] 
			    { 
				    System.Drawing.Color.DarkRed, 
				    System.Drawing.Color.FromArgb(255, 22, 120, 35), 
				    System.Drawing.Color.FromArgb(255, 26, 71, 204), 
				    System.Drawing.Color.FromArgb(255, 222, 140, 53),
				    System.Drawing.Color.FromArgb(255, 18, 151, 166), 
				    System.Drawing.Color.FromArgb(255, 166, 18, 151), 
				    System.Drawing.Color.FromArgb(255, 204, 57, 57), 
				    System.Drawing.Color.FromArgb(255, 79, 204, 57), 
				    System.Drawing.Color.FromArgb(255, 83, 170, 217), 
				    System.Drawing.Color.FromArgb(255, 154, 204, 38), 
				    System.Drawing.Color.FromArgb(255, 140, 108, 3), 
				    System.Drawing.Color.FromArgb(255, 10, 122, 122), 
				    System.Drawing.Color.FromArgb(255, 85, 42, 212), 
				    System.Drawing.Color.FromArgb(255, 98, 19, 105), 
				    System.Drawing.Color.FromArgb(255, 97, 128, 81), 
				    System.Drawing.Color.FromArgb(255, 61, 24, 145) 
			    };


	    /// <summary>
	    /// Palette for black backgrounds. Only the first three entries (Yellow, DodgerBlue,
	    /// MediumSpringGreen) differ from s_seriesWPF; indexes 3 to 15 hold the same ARGB values as
	    /// the ordinary palette. It also has sixteen entries, so an index valid in one palette is
	    /// valid in the other.
	    /// </summary>
	    private static System.Windows.Media.Color[] s_seriesForBlackBackgroundWPF = new System.Windows.Media.Color[] 
			    { 
				    System.Windows.Media.Colors.Yellow, 
				    System.Windows.Media.Colors.DodgerBlue, 
				    System.Windows.Media.Colors.MediumSpringGreen, 
				    System.Windows.Media.Color.FromArgb(255, 222, 140, 53),
				    System.Windows.Media.Color.FromArgb(255, 18, 151, 166), 
				    System.Windows.Media.Color.FromArgb(255, 166, 18, 151), 
				    System.Windows.Media.Color.FromArgb(255, 204, 57, 57), 
				    System.Windows.Media.Color.FromArgb(255, 79, 204, 57), 
				    System.Windows.Media.Color.FromArgb(255, 83, 170, 217), 
				    System.Windows.Media.Color.FromArgb(255, 154, 204, 38), 
				    System.Windows.Media.Color.FromArgb(255, 140, 108, 3), 
				    System.Windows.Media.Color.FromArgb(255, 10, 122, 122), 
				    System.Windows.Media.Color.FromArgb(255, 85, 42, 212), 
				    System.Windows.Media.Color.FromArgb(255, 98, 19, 105), 
				    System.Windows.Media.Color.FromArgb(255, 97, 128, 81), 
				    System.Windows.Media.Color.FromArgb(255, 61, 24, 145) 
			    };


	    /// <summary>
	    /// System.Drawing twin of s_seriesForBlackBackgroundWPF, entry for entry.
	    /// </summary>
	    private static System.Drawing.Color[] s_seriesForBlackBackground = new System.Drawing.Color[] 
			    { 
				    System.Drawing.Color.Yellow, 
				    System.Drawing.Color.DodgerBlue, 
				    System.Drawing.Color.MediumSpringGreen,
				    System.Drawing.Color.FromArgb(255, 222, 140, 53),
				    System.Drawing.Color.FromArgb(255, 18, 151, 166), 
				    System.Drawing.Color.FromArgb(255, 166, 18, 151), 
				    System.Drawing.Color.FromArgb(255, 204, 57, 57), 
				    System.Drawing.Color.FromArgb(255, 79, 204, 57), 
				    System.Drawing.Color.FromArgb(255, 83, 170, 217), 
				    System.Drawing.Color.FromArgb(255, 154, 204, 38), 
				    System.Drawing.Color.FromArgb(255, 140, 108, 3), 
				    System.Drawing.Color.FromArgb(255, 10, 122, 122), 
				    System.Drawing.Color.FromArgb(255, 85, 42, 212), 
				    System.Drawing.Color.FromArgb(255, 98, 19, 105), 
				    System.Drawing.Color.FromArgb(255, 97, 128, 81), 
				    System.Drawing.Color.FromArgb(255, 61, 24, 145) 
			    };

      
	    /// <summary>
	    /// Default colors.
	    /// </summary>
	    [
		    System.ComponentModel.Description("Default colors")
	    ]
	    public static System.Windows.Media.Color[] SeriesWPF
	    {
		    // The property has no setter, but the getter returns the static array itself, not a
		    // copy. Writing to an element through it changes the palette for every caller in the
		    // process.
		    get
		    {
			    // The array has sixteen entries, so any index outside 0 to 15 on the returned
			    // array throws IndexOutOfRangeException.
			    return s_seriesWPF;
		    }
	    }


	    internal static System.Drawing.Color[] Series
	    {
		    // Internal counterpart of SeriesWPF for System.Drawing code. Like SeriesWPF, it
		    // returns the shared array by reference.
		    get
		    {
			    return s_series;
		    }
	    }


	    /// <summary>
	    /// Default series colors against black background
	    /// </summary>
	    [
		    System.ComponentModel.Description("Default series colors against black background")
	    ]
	    public static System.Windows.Media.Color[] SeriesForBlackBackgroundWPF
	    {
		    // Returns the shared black-background WPF array by reference, so element writes are
		    // seen by all readers.
		    get
		    {
			    return s_seriesForBlackBackgroundWPF;
		    }
	    }


	    /// <summary>
	    /// Default series colors against black background
	    /// </summary>
	    [
		    System.ComponentModel.Description("Default series colors against black background")
	    ]
	    internal static System.Drawing.Color[] SeriesForBlackBackground
	    {
		    // Internal System.Drawing version. It has the same sixteen-entry length as Series, so
		    // one index picks a color in either palette.
		    get
		    {
			    return s_seriesForBlackBackground;
		    }
	    }


	    /// <summary>
	    /// Blink gradient color 1
	    /// </summary>
	    [
		    System.ComponentModel.Description("Blink gradient color 1")
	    ]
	    public static System.Windows.Media.Color BlinkGradientStartWPF = System.Windows.Media.Colors.White;
	    /// <summary>
	    /// Each public WPF field from here on has an internal System.Drawing partner with the same
	    /// name minus the WPF suffix. The two are separate fields, so assigning one at runtime
	    /// leaves its partner unchanged. The public ones are not readonly, so any caller can
	    /// replace a default.
	    /// </summary>
	    internal static System.Drawing.Color BlinkGradientStart = System.Drawing.Color.White;


	    /// <summary>
	    /// Blink gradient color 2
	    /// </summary>
	    [
		    System.ComponentModel.Description("Blink gradient color 2")
	    ]
	    public static System.Windows.Media.Color BlinkGradientStopWPF = System.Windows.Media.Colors.Black;
	    /// <summary>
	    /// Stop end of the blink gradient. With start White and stop Black, the two ends run from
	    /// R=G=B=255 to R=G=B=0.
	    /// </summary>
	    internal static System.Drawing.Color BlinkGradientStop = System.Drawing.Color.Black;


	    /// <summary>
	    /// Gradient when blinking is not used, on mouse over.
	    /// </summary>
	    [
		    System.ComponentModel.Description("Gradient when blinking is not used, on mouse over.")
	    ]
	    public static System.Windows.Media.Color SimpleHighlightGradientWPF = System.Windows.Media.Colors.White;
	    /// <summary>
	    /// Highlight color used when blinking is off. It starts as the same White as
	    /// BlinkGradientStart, but it is a separate field, so changing one leaves the other.
	    /// </summary>
	    internal static System.Drawing.Color SimpleHighlightGradient = System.Drawing.Color.White;


	    /// <summary>
	    /// Error bars color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Error bars color")
	    ]
	    public static System.Windows.Media.Color ErrorBarsWPF = System.Windows.Media.Color.FromArgb(200, System.Drawing.Color.Silver.R, System.Drawing.Color.Silver.G, System.Drawing.Color.Silver.B);
	    /// <summary>
	    /// The WPF error-bar value takes Silver's R, G and B from System.Drawing and sets alpha to
	    /// 200 of 255, about 78 percent opacity. System.Drawing.Color exposes byte channels, which
	    /// fit the byte parameters of WPF's FromArgb directly.
	    /// </summary>
	    internal static System.Drawing.Color ErrorBars = System.Drawing.Color.Silver;


	    /// <summary>
	    /// X axis color
	    /// </summary>
	    [
		    System.ComponentModel.Description("X axis color")
	    ]
	    public static System.Windows.Media.Color XAxisWPF = System.Windows.Media.Colors.Sienna;
	    /// <summary>
	    /// The X axis defaults to Sienna in both color systems, while the Y axis below uses
	    /// DarkOrange, so the two axes start with different colors.
	    /// </summary>
	    internal static System.Drawing.Color XAxis = System.Drawing.Color.Sienna;


	    /// <summary>
	    /// Y axis color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Y axis color")
	    ]
	    public static System.Windows.Media.Color YAxisWPF = System.Windows.Media.Colors.DarkOrange;
	    internal static System.Drawing.Color YAxis = System.Drawing.Color.DarkOrange;


	    /// <summary>
	    /// Axis scale nibs color, 2D
	    /// </summary>
	    [
		    System.ComponentModel.Description("Axis scale nibs color, 2D")
	    ]
	    public static System.Windows.Media.Color AxisNibs2DWPF = System.Windows.Media.Colors.DarkOrange;
	    /// <summary>
	    /// 2D nibs share DarkOrange with the Y axis, and 3D nibs below share Sienna with the X
	    /// axis. They are still independent fields.
	    /// </summary>
	    internal static System.Drawing.Color AxisNibs2D = System.Drawing.Color.DarkOrange;


	    /// <summary>
	    /// Axis scale nibs color, 3D
	    /// </summary>
	    [
		    System.ComponentModel.Description("Axis scale nibs color, 3D")
	    ]
	    public static System.Windows.Media.Color AxisNibs3DWPF = System.Windows.Media.Colors.Sienna;
	    internal static System.Drawing.Color AxisNibs3D = System.Drawing.Color.Sienna;


	    /// <summary>
	    /// Axis units color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Axis units color")
	    ]
	    public static System.Windows.Media.Color AxisUnitsWPF = System.Windows.Media.Colors.Moccasin;
	    internal static System.Drawing.Color AxisUnits = System.Drawing.Color.Moccasin;


	    /// <summary>
	    /// Axis title color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Axis title color")
	    ]
	    public static System.Windows.Media.Color AxisTitleWPF = System.Windows.Media.Colors.Orange;
	    /// <summary>
	    /// Axis titles default to Orange, and axis units above to Moccasin, both opaque.
	    /// </summary>
	    internal static System.Drawing.Color AxisTitle = System.Drawing.Color.Orange;


	    /// <summary>
	    /// Polar units color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Polar units color")
	    ]
	    public static System.Windows.Media.Color PolarAxisWPF = System.Windows.Media.Colors.Sienna;
	    /// <summary>
	    /// The polar axis starts at the same Sienna as the X axis and the 3D nibs. Its units below
	    /// default to opaque White.
	    /// </summary>
	    internal static System.Drawing.Color PolarAxis = System.Drawing.Color.Sienna;


	    /// <summary>
	    /// Polar axis units color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Polar axis units color")
	    ]
	    public static System.Windows.Media.Color PolarAxisUnitsWPF = System.Windows.Media.Colors.White;
	    internal static System.Drawing.Color PolarAxisUnits = System.Drawing.Color.White;


	    /// <summary>
	    /// Axis title shadow color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Axis title shadow color")
	    ]
	    public static System.Windows.Media.Color AxisTitleShadowWPF = System.Windows.Media.Color.FromArgb(120, 0, 0, 0);
	    /// <summary>
	    /// Alpha 120 of 255, about 47 percent, over black. The WPF side spells out 0,0,0, while
	    /// System.Drawing uses FromArgb(alpha, baseColor), which keeps Black's RGB and replaces
	    /// only the alpha. Both end up as A=120, R=G=B=0.
	    /// </summary>
	    internal static System.Drawing.Color AxisTitleShadow = System.Drawing.Color.FromArgb(120, System.Drawing.Color.Black);


	    /// <summary>
	    /// Legend box color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Legend box color")
	    ]
	    public static System.Windows.Media.Color LegendBoxWPF = System.Windows.Media.Color.FromArgb(180, 40, 40, 40);
	    /// <summary>
	    /// The legend fill and its gradient below both use alpha 180, about 71 percent, and differ
	    /// only in RGB: 40,40,40 here and 0,0,0 for the gradient.
	    /// </summary>
	    internal static System.Drawing.Color LegendBox = System.Drawing.Color.FromArgb(180, 40, 40, 40);


	    /// <summary>
	    /// Legend box gradient color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Legend box gradient color")
	    ]
	    public static System.Windows.Media.Color LegendBoxGradientWPF = System.Windows.Media.Color.FromArgb(180, 0, 0, 0);
	    internal static System.Drawing.Color LegendBoxGradient = System.Drawing.Color.FromArgb(180, 0, 0, 0);


	    /// <summary>
	    /// Legend box shadow color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Legend box shadow color")
	    ]
	    public static System.Windows.Media.Color LegendBoxShadowWPF = System.Windows.Media.Color.FromArgb(140, 0, 0, 0);
	    /// <summary>
	    /// Shadow at alpha 140 over black. The WPF side uses explicit channels and the
	    /// System.Drawing side uses FromArgb(140, Black); both give A=140, R=G=B=0.
	    /// </summary>
	    internal static System.Drawing.Color LegendBoxShadow = System.Drawing.Color.FromArgb(140, System.Drawing.Color.Black);


	    /// <summary>
	    /// Legend box checkbox border color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Legend box checkbox border color")
	    ]
	    public static System.Windows.Media.Color LegendBoxCheckBoxWPF = System.Windows.Media.Color.FromArgb(140, 255, 255, 255);
	    /// <summary>
	    /// Checkbox border: white at alpha 140, the same alpha as the legend shadow but with
	    /// R=G=B=255.
	    /// </summary>
	    internal static System.Drawing.Color LegendBoxCheckBox = System.Drawing.Color.FromArgb(140, System.Drawing.Color.White);


	    /// <summary>
	    /// Legend box checkbox mark color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Legend box checkbox mark color")
	    ]
	    public static System.Windows.Media.Color LegendBoxCheckMarkWPF = System.Windows.Media.Colors.Khaki;
	    internal static System.Drawing.Color LegendBoxCheckMark = System.Drawing.Color.Khaki;


	    /// <summary>
	    /// Legend box border color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Legend box border color")
	    ]
	    public static System.Windows.Media.Color LegendBoxBorderWPF = System.Windows.Media.Color.FromArgb(40, 255, 255, 255);
	    /// <summary>
	    /// Border alpha is only 40 of 255, about 16 percent, so this white border is faint over the
	    /// legend fill.
	    /// </summary>
	    internal static System.Drawing.Color LegendBoxBorder = System.Drawing.Color.FromArgb(40, System.Drawing.Color.White);


	    /// <summary>
	    /// Legend box text color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Legend box text color")
	    ]
	    public static System.Windows.Media.Color LegendBoxTextWPF = System.Windows.Media.Colors.White;
	    /// <summary>
	    /// Legend item text and category text below both default to opaque White.
	    /// </summary>
	    internal static System.Drawing.Color LegendBoxText = System.Drawing.Color.White;


	    /// <summary>
	    /// Legend box category text color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Legend box category text color")
	    ]
	    public static System.Windows.Media.Color LegendBoxCategoryWPF = System.Windows.Media.Colors.White;
	    internal static System.Drawing.Color LegendBoxCategory = System.Drawing.Color.White;


	    /// <summary>
	    /// Zoom rectangle border color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Zoom rectangle border color")
	    ]
	    public static System.Windows.Media.Color ZoomRectangleWPF = System.Windows.Media.Color.FromArgb(200, 255, 255, 255);
	    /// <summary>
	    /// Zoom rectangle border: white at alpha 200, written as explicit channels on the WPF side
	    /// and via FromArgb(200, White) on the System.Drawing side.
	    /// </summary>
	    internal static System.Drawing.Color ZoomRectangle = System.Drawing.Color.FromArgb(200, System.Drawing.Color.White);


	    /// <summary>
	    /// Zoom rectangle fill color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Zoom rectangle fill color")
	    ]
	    public static System.Windows.Media.Color ZoomRectangleFillWPF = System.Windows.Media.Color.FromArgb(30, 255, 165, 0);
	    /// <summary>
	    /// Fill alpha is 30 of 255, about 12 percent, so what lies under the zoom rectangle stays
	    /// visible through it.
	    /// </summary>
	    internal static System.Drawing.Color ZoomRectangleFill = System.Drawing.Color.FromArgb(30, 255, 165, 0);


	    /// <summary>
	    /// Title color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Title color")
	    ]
	    public static System.Windows.Media.Color TitleWPF = System.Windows.Media.Colors.OrangeRed;
	    internal static System.Drawing.Color Title = System.Drawing.Color.OrangeRed;


	    /// <summary>
	    /// Title shadow color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Title shadow color")
	    ]
	    public static System.Windows.Media.Color TitleShadowWPF = System.Windows.Media.Color.FromArgb(180, 0, 0, 0);
	    /// <summary>
	    /// Title shadow alpha is 180, higher than the axis title shadow's 120, and is written the
	    /// two ways used for the other shadows.
	    /// </summary>
	    internal static System.Drawing.Color TitleShadow = System.Drawing.Color.FromArgb(180, System.Drawing.Color.Black);


	    /// <summary>
	    /// Axis labels color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Axis labels color")
	    ]
	    public static System.Windows.Media.Color AxisLabelsWPF = System.Windows.Media.Colors.White;
	    internal static System.Drawing.Color AxisLabels = System.Drawing.Color.White;


	    /// <summary>
	    /// Background color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Background color")
	    ]
	    public static System.Windows.Media.Color BackgroundWPF = System.Windows.Media.Colors.Gray;
	    /// <summary>
	    /// Chart background starts at Gray, and its gradient below at Black.
	    /// </summary>
	    internal static System.Drawing.Color Background = System.Drawing.Color.Gray;


	    /// <summary>
	    /// Background gradient color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Background gradient color")
	    ]
	    public static System.Windows.Media.Color BackgroundGradientWPF = System.Windows.Media.Colors.Black;
	    internal static System.Drawing.Color BackgroundGradient = System.Drawing.Color.Black;


	    /// <summary>
	    /// Graph border color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Graph border color")
	    ]
	    public static System.Windows.Media.Color GraphBorderWPF = System.Windows.Media.Color.FromArgb(255, 128, 64, 0);
	    /// <summary>
	    /// System.Drawing.Color.FromArgb with three arguments sets alpha to 255, so this matches
	    /// the WPF value's explicit 255 with R=128, G=64, B=0.
	    /// </summary>
	    internal static System.Drawing.Color GraphBorder = System.Drawing.Color.FromArgb(128, 64, 0);


	    /// <summary>
	    /// Graph background color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Graph background color")
	    ]
	    public static System.Windows.Media.Color GraphBackgroundWPF = System.Windows.Media.Color.FromArgb(255, 64, 64, 64);
	    /// <summary>
	    /// Same three-argument rule: alpha 255 with R=G=B=64, matching the four-argument WPF value.
	    /// </summary>
	    internal static System.Drawing.Color GraphBackground = System.Drawing.Color.FromArgb(64, 64, 64);


	    /// <summary>
	    /// Graph background gradient color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Graph background gradient color")
	    ]
	    public static System.Windows.Media.Color GraphBackgroundGradientWPF = System.Windows.Media.Colors.Black;
	    internal static System.Drawing.Color GraphBackgroundGradient = System.Drawing.Color.Black;


	    /// <summary>
	    /// Axis major division tick color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Axis major division tick color")
	    ]
	    public static System.Windows.Media.Color AxisMajorDivTickWPF = System.Windows.Media.Color.FromArgb(200, 255, 255, 255);
	    /// <summary>
	    /// Major tick color: white at alpha 200, with all four channels passed explicitly on both
	    /// sides.
	    /// </summary>
	    internal static System.Drawing.Color AxisMajorDivTick = System.Drawing.Color.FromArgb(200, 255, 255, 255);


	    /// <summary>
	    /// Bar series color.
	    /// </summary>
	    [
		    System.ComponentModel.Description("Bar series color.")
	    ]
	    public static System.Windows.Media.Color BarsWPF = System.Windows.Media.Color.FromArgb(180, System.Drawing.Color.Orange.R, System.Drawing.Color.Orange.G, System.Drawing.Color.Orange.B);
	    /// <summary>
	    /// Bar fill takes Orange's RGB at alpha 180. System.Drawing's FromArgb(180, Orange) and the
	    /// WPF split of Orange.R, .G and .B give the same four channels.
	    /// </summary>
	    internal static System.Drawing.Color Bars = System.Drawing.Color.FromArgb(180, System.Drawing.Color.Orange);


	    /// <summary>
	    /// Bar series gradient color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Bar series gradient color")
	    ]
	    public static System.Windows.Media.Color BarsGradientWPF = System.Windows.Media.Color.FromArgb(180, System.Drawing.Color.OrangeRed.R, System.Drawing.Color.OrangeRed.G, System.Drawing.Color.OrangeRed.B);
	    /// <summary>
	    /// Gradient end for bars: OrangeRed's RGB at the same alpha 180, built the same two ways as
	    /// Bars.
	    /// </summary>
	    internal static System.Drawing.Color BarsGradient = System.Drawing.Color.FromArgb(180, System.Drawing.Color.OrangeRed);


	    /// <summary>
	    /// Walls color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Walls color")
	    ]
	    public static System.Windows.Media.Color WallsWPF = System.Windows.Media.Colors.White;
	    internal static System.Drawing.Color Walls = System.Drawing.Color.White;


	    /// <summary>
	    /// Wall grid strip color 1
	    /// </summary>
	    [
		    System.ComponentModel.Description("Wall grid strip color 1")
	    ]
	    public static System.Windows.Media.Color WallGridStrip1WPF = System.Windows.Media.Color.FromArgb(255, 192, 255, 255);
	    /// <summary>
	    /// Three-argument form again: alpha 255 with R=192, G=255, B=255, the same as the WPF
	    /// field's explicit values.
	    /// </summary>
	    internal static System.Drawing.Color WallGridStrip1 = System.Drawing.Color.FromArgb(192, 255, 255);


	    /// <summary>
	    /// Wall grid strip color 2
	    /// </summary>
	    [
		    System.ComponentModel.Description("Wall grid strip color 2")
	    ]
	    public static System.Windows.Media.Color WallGridStrip2WPF = System.Windows.Media.Colors.Silver;
	    /// <summary>
	    /// The second wall strip and the axis grid strips below both start at Silver.
	    /// </summary>
	    internal static System.Drawing.Color WallGridStrip2 = System.Drawing.Color.Silver;


	    /// <summary>
	    /// Axis grid strips fill
	    /// </summary>
	    [
		    System.ComponentModel.Description("Axis grid strips fill")
	    ]
	    public static System.Windows.Media.Color AxisGridStripsWPF = System.Windows.Media.Colors.Silver;
	    internal static System.Drawing.Color AxisGridStrips = System.Drawing.Color.Silver;


	    /// <summary>
	    /// Annotation border color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Annotation border color")
	    ]
	    public static System.Windows.Media.Color AnnotationBorderWPF = System.Windows.Media.Colors.Black;
	    internal static System.Drawing.Color AnnotationBorder = System.Drawing.Color.Black;


	    /// <summary>
	    /// Annotation arrow color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Annotation arrow color")
	    ]
	    public static System.Windows.Media.Color AnnotationArrowWPF = System.Windows.Media.Colors.Goldenrod;
	    /// <summary>
	    /// Annotation arrow is Goldenrod and the annotation border above is Black, both opaque.
	    /// </summary>
	    internal static System.Drawing.Color AnnotationArrow = System.Drawing.Color.Goldenrod;


	    /// <summary>
	    /// Line series cursor color
	    /// </summary>
	    [
		    System.ComponentModel.Description("Line series cursor color")
	    ]
	    public static System.Windows.Media.Color LineSeriesCursorWPF = System.Windows.Media.Color.FromArgb(120,
			System.Drawing.Color.Red.R,
			System.Drawing.Color.Red.G,
			System.Drawing.Color.Red.B);


	    /// <summary>
	    /// Cursor color is Red's RGB at alpha 120 in both systems. The WPF value is built from
	    /// System.Drawing.Color.Red's byte channels.
	    /// </summary>
	    internal static System.Drawing.Color LineSeriesCursor = System.Drawing.Color.FromArgb(120, System.Drawing.Color.Red);

        /// <summary>
        /// The scroll-bar defaults are static readonly, so unlike the fields above they cannot be
        /// reassigned after type initialization. They are internal System.Drawing values that the
        /// public WPF fields below copy. FromArgb(150, White) keeps White's RGB at alpha 150.
        /// </summary>
        internal static readonly System.Drawing.Color ScrollBar_BackgroundFill_Color = System.Drawing.Color.FromArgb(150, System.Drawing.Color.White);
        internal static readonly System.Drawing.Color ScrollBar_BackgroundFill_GradientColor = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Orange);
        /// <summary>
        /// Both border colors come from ChartTools.CalcGradient with the same three arguments
        /// (Orange, Black, 70.0). Each is computed on its own, but from identical input.
        /// </summary>
        internal static readonly System.Drawing.Color ScrollBar_Border_Color1 = Arction.WPF.LightningChartUltimate.ChartTools.CalcGradient(System.Drawing.Color.Orange, System.Drawing.Color.Black, 70.0);
        internal static readonly System.Drawing.Color ScrollBar_Border_Color2 = Arction.WPF.LightningChartUltimate.ChartTools.CalcGradient(System.Drawing.Color.Orange, System.Drawing.Color.Black, 70.0);
        internal static readonly System.Drawing.Color ScrollBar_ButtonOptions_BorderColor = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
        /// <summary>
        /// Three-argument FromArgb gives opaque R=G=B=240, and Color2 below is opaque 100,100,100.
        /// The scroll-box colors at the end of this block repeat these two values.
        /// </summary>
        internal static readonly System.Drawing.Color ScrollBar_ButtonOptions_Color1 = System.Drawing.Color.FromArgb(240, 240, 240);
        internal static readonly System.Drawing.Color ScrollBar_ButtonOptions_Color2 = System.Drawing.Color.FromArgb(100, 100, 100);
        internal static readonly System.Drawing.Color ScrollBar_ButtonOptions_Icon_BorderColor = System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black);
        /// <summary>
        /// Icon colors are Orange and Black, each at alpha 200.
        /// </summary>
        internal static readonly System.Drawing.Color ScrollBar_ButtonOptions_Icon_Color1 = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Orange);
        internal static readonly System.Drawing.Color ScrollBar_ButtonOptions_Icon_Color2 = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
        /// <summary>
        /// Scroll-box border is black at alpha 200, like the button border above.
        /// </summary>
        internal static readonly System.Drawing.Color ScrollBar_ScrollBoxOptions_BorderColor = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
        internal static readonly System.Drawing.Color ScrollBar_ScrollBoxOptions_Color1 = System.Drawing.Color.FromArgb(240, 240, 240);
        internal static readonly System.Drawing.Color ScrollBar_ScrollBoxOptions_Color2 = System.Drawing.Color.FromArgb(100, 100, 100);

        /// <summary>
        /// The WPF scroll-bar values copy A, R, G and B from the internal fields above. Static
        /// field initializers run in textual order, so those source fields must stay declared
        /// before this line. If they were moved below, they would still hold
        /// default(System.Drawing.Color), with all four channels 0, when read here.
        /// </summary>
        public static readonly System.Windows.Media.Color ScrollBar_BackgroundFill_ColorWPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_BackgroundFill_Color.A, DefaultColors.ScrollBar_BackgroundFill_Color.R, DefaultColors.ScrollBar_BackgroundFill_Color.G, DefaultColors.ScrollBar_BackgroundFill_Color.B);
        public static readonly System.Windows.Media.Color ScrollBar_BackgroundFill_GradientColorWPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_BackgroundFill_GradientColor.A, DefaultColors.ScrollBar_BackgroundFill_GradientColor.R, DefaultColors.ScrollBar_BackgroundFill_GradientColor.G, DefaultColors.ScrollBar_BackgroundFill_GradientColor.B);
        /// <summary>
        /// Copies the CalcGradient result as it stood when the type was initialized. It does not
        /// recompute later.
        /// </summary>
        public static readonly System.Windows.Media.Color ScrollBar_Border_Color1WPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_Border_Color1.A, DefaultColors.ScrollBar_Border_Color1.R, DefaultColors.ScrollBar_Border_Color1.G, DefaultColors.ScrollBar_Border_Color1.B);
        public static readonly System.Windows.Media.Color ScrollBar_Border_Color2WPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_Border_Color2.A, DefaultColors.ScrollBar_Border_Color2.R, DefaultColors.ScrollBar_Border_Color2.G, DefaultColors.ScrollBar_Border_Color2.B);
        public static readonly System.Windows.Media.Color ScrollBar_ButtonOptions_BorderColorWPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ButtonOptions_BorderColor.A, DefaultColors.ScrollBar_ButtonOptions_BorderColor.R, DefaultColors.ScrollBar_ButtonOptions_BorderColor.G, DefaultColors.ScrollBar_ButtonOptions_BorderColor.B);
        public static readonly System.Windows.Media.Color ScrollBar_ButtonOptions_Color1WPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ButtonOptions_Color1.A, DefaultColors.ScrollBar_ButtonOptions_Color1.R, DefaultColors.ScrollBar_ButtonOptions_Color1.G, DefaultColors.ScrollBar_ButtonOptions_Color1.B);
        public static readonly System.Windows.Media.Color ScrollBar_ButtonOptions_Color2WPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ButtonOptions_Color2.A, DefaultColors.ScrollBar_ButtonOptions_Color2.R, DefaultColors.ScrollBar_ButtonOptions_Color2.G, DefaultColors.ScrollBar_ButtonOptions_Color2.B);
        public static readonly System.Windows.Media.Color ScrollBar_ButtonOptions_Icon_BorderColorWPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ButtonOptions_Icon_BorderColor.A, DefaultColors.ScrollBar_ButtonOptions_Icon_BorderColor.R, DefaultColors.ScrollBar_ButtonOptions_Icon_BorderColor.G, DefaultColors.ScrollBar_ButtonOptions_Icon_BorderColor.B);
        public static readonly System.Windows.Media.Color ScrollBar_ButtonOptions_Icon_Color1WPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ButtonOptions_Icon_Color1.A, DefaultColors.ScrollBar_ButtonOptions_Icon_Color1.R, DefaultColors.ScrollBar_ButtonOptions_Icon_Color1.G, DefaultColors.ScrollBar_ButtonOptions_Icon_Color1.B);
        public static readonly System.Windows.Media.Color ScrollBar_ButtonOptions_Icon_Color2WPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ButtonOptions_Icon_Color2.A, DefaultColors.ScrollBar_ButtonOptions_Icon_Color2.R, DefaultColors.ScrollBar_ButtonOptions_Icon_Color2.G, DefaultColors.ScrollBar_ButtonOptions_Icon_Color2.B);
        public static readonly System.Windows.Media.Color ScrollBar_ScrollBoxOptions_BorderColorWPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ScrollBoxOptions_BorderColor.A, DefaultColors.ScrollBar_ScrollBoxOptions_BorderColor.R, DefaultColors.ScrollBar_ScrollBoxOptions_BorderColor.G, DefaultColors.ScrollBar_ScrollBoxOptions_BorderColor.B);
        public static readonly System.Windows.Media.Color ScrollBar_ScrollBoxOptions_Color1WPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ScrollBoxOptions_Color1.A, DefaultColors.ScrollBar_ScrollBoxOptions_Color1.R, DefaultColors.ScrollBar_ScrollBoxOptions_Color1.G, DefaultColors.ScrollBar_ScrollBoxOptions_Color1.B);
        public static readonly System.Windows.Media.Color ScrollBar_ScrollBoxOptions_Color2WPF = System.Windows.Media.Color.FromArgb(DefaultColors.ScrollBar_ScrollBoxOptions_Color2.A, DefaultColors.ScrollBar_ScrollBoxOptions_Color2.R, DefaultColors.ScrollBar_ScrollBoxOptions_Color2.G, DefaultColors.ScrollBar_ScrollBoxOptions_Color2.B);

        /// <summary>
        /// A const is compiled into the code of each caller, so another assembly that reads
        /// DefaultColorTheme keeps the value it was built with until it is rebuilt.
        /// </summary>
        public const Arction.WPF.LightningChartUltimate.ColorTheme DefaultColorTheme = Arction.WPF.LightningChartUltimate.ColorTheme.Dark;
    }
}
