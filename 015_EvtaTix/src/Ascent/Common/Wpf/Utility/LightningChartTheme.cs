using Arction.RenderingDefinitions;

namespace EvtaTix.Ascent.Common.Wpf.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using Arction.Wpf.Charting;
    using Arction.Wpf.Charting.Axes;
    using EvtaTix.Ascent.Common.Enums;
    using Color = System.Windows.Media.Color;
    using FontStyle = System.Windows.FontStyle;
    using Settings = EvtaTix.Properties.Settings;
    using SeriesXY = Arction.Wpf.Charting.SeriesXY;

    /// <summary>
    /// Provides a predefined collection of LightningChart styling options/presets.
    /// </summary>
    public class LightningChartTheme
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="LightningChartTheme" /> class from being created.
        /// </summary>
        private LightningChartTheme()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether axis tick colors and labels be changed on this instance.
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow axis colors to be applied]; otherwise, <c>false</c>.
        /// </value>
        public bool ApplyAxisColors { get; set; } = true;

        /// <summary>
        /// Creates a LightningChartTheme instance that matches the specified graph background style, including color schemes and sizing parameters
        /// taken from the application settings.
        /// </summary>
        /// <param name="backgroundOverride">The style that we want to have applied to the GraphBackgroundStyle class property</param>
        /// <returns><see cref="LightningChartTheme"/></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">style</exception>
        public static LightningChartTheme Create(GraphBackgroundStyle backgroundOverride = GraphBackgroundStyle.Print)
        {
            var style = backgroundOverride;
            // Application.Current must exist. The brushes are read with "as", so a missing
            // resource, or one that is not a LinearGradientBrush, leaves the property null. Font
            // sizes are copied from settings now, so later setting changes need a new theme.
            var result = new LightningChartTheme
            {
                GraphStyle = style,
                BorderBrush = Application.Current.Resources["GraphsBorderBrush"] as LinearGradientBrush,
                AxisLabelFontSize = Settings.Default.GeneralSettingsGraphAxisLabelFontSize,
                AxisTitleFontSize = Settings.Default.GeneralSettingsGraphAxisTitleFontSize,
                AnnotationFontSize = Settings.Default.GeneralSettingsGraphAnnotationFontSize
            };

            // Only Print and Dark are supported. Any other style throws
            // ArgumentOutOfRangeException.
            switch (style)
            {
                case GraphBackgroundStyle.Print:
                    result.ControlBackgroundBrush = Application.Current.Resources["GraphsBackgroundPrintBrush"] as LinearGradientBrush;
                    result.MajorGridLineColor = Color.FromArgb(255, 125, 125, 125);
                    result.AxisColor = Colors.Black;
                    result.AxisLabelsColor = Colors.Black;
                    result.MajorTickColor = Colors.Black;
                    result.MinorTickColor = Color.FromArgb(255, 75, 75, 75);
                    result.TitleColor = Colors.Black;
                    // TransparencyBaseValue becomes the alpha of the transparent shades. Here 100
                    // of 255 is about 39 % opacity; Dark's 50 is about 20 %.
                    result.TransparencyBaseValue = 100;

                    break;

                case GraphBackgroundStyle.Dark:
                    result.ControlBackgroundBrush = Application.Current.Resources["GraphsBackgroundBrush"] as LinearGradientBrush;
                    result.MajorGridLineColor = Color.FromArgb(255, 100, 100, 100);
                    result.AxisColor = Color.FromArgb(255, 255, 200, 46);
                    result.AxisLabelsColor = Color.FromArgb(255, 233, 233, 233);
                    result.MajorTickColor = Color.FromArgb(255, 190, 190, 190);
                    result.MinorTickColor = Color.FromArgb(255, 160, 160, 160);
                    result.TitleColor = Color.FromArgb(255, 255, 200, 46);
                    result.TransparencyBaseValue = 50;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("style", style, null);
            }

            return result;
        }

        /// <summary>
        /// Gets a <see cref="System.Windows.Media.Color" /> value that is Transparent.
        /// </summary>
        /// <value>
        /// The transparent.
        /// </value>
        public static Color Transparent => Color.FromArgb(0x00, 0x00, 0x00, 0x00);

        /// <summary>
        /// Gets the graph style.
        /// </summary>
        /// <value>
        /// The graph style.
        /// </value>
        public GraphBackgroundStyle GraphStyle { get; private set; }

        /// <summary>
        /// Gets or sets the control background brush.
        /// </summary>
        /// <value>
        /// The control background brush.
        /// </value>
        public Brush ControlBackgroundBrush { get; set; }

        /// <summary>
        /// Gets or sets the border brush.
        /// </summary>
        /// <value>
        /// The border brush.
        /// </value>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Gets or sets the color of the major grid line.
        /// </summary>
        /// <value>
        /// The color of the major grid line.
        /// </value>
        public Color MajorGridLineColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the axis, both borders and tick marks are dependant on this color.
        /// </summary>
        /// <value>
        /// The color of the axis.
        /// </value>
        public Color AxisColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the axis labels.
        /// </summary>
        /// <value>
        /// The color of the axis labels.
        /// </value>
        public Color AxisLabelsColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the major tick.
        /// </summary>
        /// <value>
        /// The color of the major tick.
        /// </value>
        public Color MajorTickColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the minor tick.
        /// </summary>
        /// <value>
        /// The color of the minor tick.
        /// </value>
        public Color MinorTickColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the title.
        /// </summary>
        /// <value>
        /// The color of the title.
        /// </value>
        public Color TitleColor { get; set; }

        /// <summary>
        /// Gets or sets the transparency base value which is used to determine the
        /// A value for transparent shades in a color scheme.  Maximum opacity is
        /// considered a value of 255.
        /// </summary>
        /// <value>
        /// The transparency base value.
        /// </value>
        public byte TransparencyBaseValue { get; set; }

        /// <summary>
        /// Gets the style of the text shadow.
        /// </summary>
        /// <value>
        /// The text shadow.
        /// </value>
        public TextShadow TextShadow
        {
            get
            {
                // A new TextShadow is built on every read, so elements themed from one instance do
                // not share a shadow object.
                switch (GraphStyle)
                {
                    case GraphBackgroundStyle.Dark:
                        return new TextShadow
                        {
                            ContrastColor = Color.FromArgb(30, 128, 128, 128),
                            Style = TextShadowStyle.DropShadow
                        };
                    default:
                        return new TextShadow
                        {
                            Style = TextShadowStyle.Off
                        };
                }
            }
        }

        /// <summary>
        /// Gets the size of the axis title font.
        /// </summary>
        /// <value>
        /// The size of the axis title font.
        /// </value>
        public double AxisTitleFontSize { get; set; }

        /// <summary>
        /// Gets the size of the annotation font.
        /// </summary>
        /// <value>
        /// The size of the annotation font.
        /// </value>
        public double AnnotationFontSize { get; set; }

        /// <summary>
        /// Gets the size of the axis label font.
        /// </summary>
        /// <value>
        /// The size of the axis label font.
        /// </value>
        public double AxisLabelFontSize { get; set; }

        /// <summary>
        /// Gets a transparent green color based on the value 
        /// of the TransparencyBaseValue used in LightningChartTheme object.
        /// </summary>
        /// <param name="transparentColor">in the off, alpha transparency (around 50 %) green.</param>
        /// <param name="solidColor">in the on, non-transparency green.</param>
        public void GetTransparentGreen(out Color transparentColor, out Color solidColor)
        {
            solidColor = Colors.LawnGreen;
            // Only alpha changes. Under Print the transparent green is LawnGreen's RGB with alpha
            // 100.
            transparentColor = Color.FromArgb(TransparencyBaseValue, solidColor.R, solidColor.G, solidColor.B);
        }

        /// <summary>
        /// Gets a transparent blue color based on the value 
        /// of the TransparencyBaseValue used in LightningChartTheme object.
        /// </summary>
        /// <returns>Return a <see cref="Color" /> instance which is a transparent blue.</returns>
        public Color GetTransparentBlue()
        {
            var solidColor = Colors.SkyBlue;
            return Color.FromArgb(TransparencyBaseValue, solidColor.R, solidColor.G, solidColor.B);
        }

        /// <summary>
        /// Gets a tranparent color based on the value 
        /// of the TransparencyBaseValue used in LightningChartTheme object.
        /// </summary>
        /// <param name="baseColor">The color which was trasparent changed.</param>
        /// <returns>Return a <see cref="Color" /> instance which is a transparent version based on the given color.</returns>
        public Color GetAcceptableTransparency(Color baseColor)
        {
            return Color.FromArgb(TransparencyBaseValue, baseColor.R, baseColor.G, baseColor.B);
        }

        /// <summary>
        /// Gets how the points should be styled based on the inner inner and outer colors supplied.
        /// </summary>
        /// <param name="outerColor">The outer color of the point shape style.</param>
        /// <returns>Return an instance of the point shape style.</returns>
        public PointShapeStyle GetPointShapeStyle(Color outerColor)
        {
            var innerShadow = Colors.Black;
            // Black stays for any style other than Print.
            switch (GraphStyle)
            {
                case GraphBackgroundStyle.Print:
                    innerShadow = Colors.White;
                    break;

                case GraphBackgroundStyle.Dark:
                    innerShadow = Colors.Black;
                    break;
            }

            // Size and shape are fixed for every style. Only the inner colour depends on the
            // style.
            return new PointShapeStyle
            {
                Shape = Shape.Circle,
                Height = 10,
                Width = 10,
                Color1 = innerShadow,
                Color2 = outerColor,
                GradientFill = GradientFillPoint.Edge
            };
        }

        /// <summary>
        /// Applies this theme to a graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        public void Apply(LightningChart graph)
        {
            // Background first, then the title, then every axis already in the view. Axes added
            // afterwards are not themed by this call.
            InitGraphBackground(graph);
            // The title is bold only under Dark.
            graph.Title.Font.Bold = GraphStyle == GraphBackgroundStyle.Dark;
            graph.Title.Shadow = TextShadow;
            graph.Title.Color = TitleColor;
            Apply(graph.ViewXY);
        }

        /// <summary>
        /// Applies this theme to a chart view.
        /// </summary>
        /// <param name="view">The chart View.</param>
        public void Apply(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            foreach (var x in view.XAxes)
            {
                Apply(x);
            }

            foreach (var y in view.YAxes)
            {
                Apply(y);
            }
        }

        /// <summary>
        /// Applies this theme to an X axis.
        /// </summary>
        /// <param name="axis">The axis.</param>
        public void Apply(AxisX axis)
        {
            // Shared axis settings come first. ApplyAxisColors gates only the title colour here;
            // shadow and font size are always applied.
            Apply((AxisBase)axis);
            axis.Title.Shadow = TextShadow;
            axis.Title.Font.Size = AxisTitleFontSize;

            if (ApplyAxisColors)
            {
                axis.Title.Color = TitleColor;
            }
        }

        /// <summary>
        /// Applies this theme to a Y axis.
        /// </summary>
        /// <param name="axis">The axis.</param>
        public void Apply(AxisY axis)
        {
            Apply((AxisBase)axis);
            axis.Title.Shadow = TextShadow;
            axis.Title.Font.Size = AxisTitleFontSize;

            if (ApplyAxisColors)
            {
                axis.Title.Color = TitleColor;
            }
        }

        /// <summary>
        /// Applies this theme to the axis custom ticks.
        /// </summary>
        /// <param name="ticks">The ticks.</param>
        public void Apply(ICollection<CustomAxisTick> ticks)
        {
            foreach (var tick in ticks)
            {
                tick.Color = MajorTickColor;
            }
        }

        /// <summary>
        /// Applies the graph title to a collection of graph series polygon-collections.
        /// </summary>
        /// <param name="series">The collection of series in this concrete graph.</param>
        public void Apply(ICollection<SeriesXY.PolygonSeries> series)
        {
            foreach (var item in series)
            {
                item.Title.Color = TitleColor;
                item.Title.Font.Size = AnnotationFontSize;
                item.Title.Shadow = TextShadow;
            }
        }

        /// <summary>
        /// Applies the theme to the axis.
        /// </summary>
        /// <param name="axis">The axis.</param>
        private void Apply(AxisBase axis)
        {
            // Custom tick colours, grid colour, label font size and division tick colours apply
            // even when ApplyAxisColors is false. Only the axis line and label colours are gated.
            Apply(axis.CustomTicks);
            axis.MajorGrid.Color = MajorGridLineColor;
            axis.LabelsFont.Size = AxisLabelFontSize;
            axis.MajorDivTickStyle.Color = MajorTickColor;
            axis.MinorDivTickStyle.Color = MinorTickColor;

            if (ApplyAxisColors)
            {
                axis.AxisColor = AxisColor;
                axis.LabelsColor = AxisLabelsColor;
            }
        }

        /// <summary>
        /// Initializes the graph background.
        /// </summary>
        /// <param name="graph">The graph.</param>
        private void InitGraphBackground(LightningChart graph)
        {
            graph.BorderBrush = BorderBrush;

            // Dark defaults give the plot area a cylindrical gradient from clear to black at alpha
            // 150.
            var transparent = Color.FromArgb(0, 0, 0, 0);
            var fadeTarget = Color.FromArgb(150, 0, 0, 0);
            var fillType = GradientFill.Cylindrical;

            if (GraphStyle == GraphBackgroundStyle.Print)
            {
                // Print sets both ends to opaque white with a solid fill, so despite the variable
                // names the plot area is plain white.
                transparent = Color.FromArgb(255, 255, 255, 255);
                fadeTarget = Color.FromArgb(255, 255, 255, 255);
                fillType = GradientFill.Solid;
                graph.ViewXY.LegendBoxes[0].SeriesTitleColor = Color.FromArgb(255, 50, 50, 50);
                graph.ViewXY.AxisLayout.AxisGridStrips = XYAxisGridStrips.Y;
            }

            // The outer chart background is always solid. Only the plot area uses fillType.
            graph.ChartBackground.Color = transparent;
            graph.ChartBackground.GradientFill = GradientFill.Solid;

            graph.ViewXY.GraphBackground.Color = transparent;
            graph.ViewXY.GraphBackground.GradientColor = fadeTarget;
            graph.ViewXY.GraphBackground.GradientFill = fillType;
            graph.ViewXY.GraphBackground.GradientDirection = 90;

            // Assumes the view has at least one legend box. Only the box at index 0 is styled.
            graph.ViewXY.LegendBoxes[0].BorderWidth = 1;
            graph.ViewXY.LegendBoxes[0].BorderColor = AxisLabelsColor;
            graph.ViewXY.LegendBoxes[0].Fill.Color = transparent;
            graph.ViewXY.LegendBoxes[0].Fill.GradientFill = GradientFill.Solid;
            graph.ViewXY.LegendBoxes[0].Fill.Style = RectFillStyle.ColorOnly;
            graph.ViewXY.LegendBoxes[0].SeriesTitleColor = TitleColor;
            graph.ViewXY.LegendBoxes[0].Shadow.Visible = false;
            graph.ViewXY.LegendBoxes[0].SeriesTitleFont.Size = AnnotationFontSize;

            if (GraphStyle == GraphBackgroundStyle.Print)
            {
                // Under Dark the graph border colour is left unchanged.
                graph.ViewXY.GraphBorderColor = Transparent;
            }
        }
    }
}
