// Written from its callers (the chart's colour themes, LightningChart.ColorThemes.cs, LightningChart.DynamicThemes.cs, LightningChart.DynamicThemeApplying.cs): the colours, images and palette of one
// dynamic colour theme.
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.RenderingDefinitions;
using Color = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    internal class ThemeBasics
    {
        internal string Name;

        #region Chart, views and walls

        internal Color ChartBackgroundColorFirst;
        internal Color ChartBackgroundColorSecond;
        internal DynamicBackgroundImage ChartBackgroundDynamicImage;
        internal float ChartBackgroundOpacity = 1f;
        internal float ChartOpacity = 1f;
        internal Color ViewXYBackgroundColorFirst;
        internal Color ViewXYBackgroundColorSecond;
        internal DynamicBackgroundImage ViewXYBackgroundDynamicImage;
        internal float ViewXYBackgroundOpacity = 1f;
        internal Color DataGridAndButtonPanelBackgroundColorFirst;
        internal Color DataGridAndButtonPanelBackgroundColorSecond;
        internal DynamicBackgroundImage DataGridAndButtonPanelBackgroundDynamicImage;
        internal float DataGridAndButtonPanelOpacity = 1f;
        internal Color XYPerspectiveWallsColorFirst;
        internal Color XYPerspectiveWallsColorSecond;
        internal DynamicBackgroundImage XYPerspectiveWallsDynamicImage;
        internal float XYPerspectiveWallsOpacity = 1f;
        internal Color GridStripForegroundColorFirst;
        internal Color GridStripForegroundColorSecond;
        internal float GridStripForegroundOpacity = 1f;

        /// <summary>Colours of the chart parts (the second, simpler form of a theme).</summary>
        internal Color BackgroundColor;
        internal Color BackgroundGradientColor;
        internal Color GraphBackgroundColor;
        internal Color GraphBackgroundGradientColor;
        internal Color BorderColor;
        internal Color ChartTitleColor;
        internal Color ColorToGradient;
        internal double GradientStrength = 50;
        internal int AlphaLevel = 255;

        /// <summary>Background image of the theme and how it fills.</summary>
        internal DynamicBackgroundImage DynamicBackgroundImage;
        internal BitmapFillLayout DynamicBackgroundLayout = BitmapFillLayout.Stretch;
        internal RectFillStyle DynamicBackgroundFillStyle = RectFillStyle.Bitmap;
        internal BitmapFrame CustomDynamicBackgroundImage;

        internal ThemeWallsColoring View3DWallsColoring = new ThemeWallsColoring();

        #endregion

        #region Axes, legends, cursors, annotations

        internal Color AxisColorFirst;
        internal Color AxisColorSecond;
        internal float AxisOpacity = 1f;
        internal Color AxisTitleColorFirst;
        internal Color AxisTitleColorSecond;
        internal float AxisTitleOpacity = 1f;
        internal Color AxisColor;
        internal Color AxisLabelColor;
        internal Color AxisTitleColor;
        internal bool MultiColorAxis;
        internal bool ForceLabelsWhite;
        internal Color LegendBackgroundColor;
        internal float LegendBackgroundOpacity = 1f;
        internal Color LegendTextColor;
        internal float LegendTextOpacity = 1f;
        internal Color LegendFillColor;
        internal Color LegendFillGradientColor;
        internal Color ExtendedCursorColorFirst;
        internal Color ExtendedCursorColorSecond;
        internal float ExtendedCursorOpacity = 1f;
        internal Color ExtendedCursorLabelBackgroundColorFirst;
        internal Color ExtendedCursorLabelBackgroundColorSecond;
        internal Color ExtendedCursorLabelTextColorFirst;
        internal Color ExtendedCursorLabelTextColorSecond;
        internal Color DataCursorResultTableTextColor;
        internal Color AnnotationBorderColor;
        internal Color AnnotationTextColor;
        internal Color ZoomRectcolor;
        internal Color ScrollBarBackgroundFillColor;
        internal Color ScrollBarFrontFillColor;

        #endregion

        #region Series colours

        /// <summary>Series get the preset colours (true) or colours generated from the hue, saturation and strength.</summary>
        internal bool UsePresetColors = true;
        internal bool MultiColorSeries = true;
        internal double MasterHueDeg;
        internal double ColorSaturation = 1;
        internal double ColorStrength = 1;
        internal Color MarkerSingleColor;
        internal Color SectorSingleColor;
        internal Color PaletteFirstColor;
        internal Color PaletteSecondColor;

        /// <summary>The value range palette of the theme (Palette is its name in the theme definitions).</summary>
        internal PaletteColorSteps CustomPalette = new PaletteColorSteps(new PaletteStep[0]);

        internal PaletteColorSteps Palette
        {
            get { return CustomPalette; }
            set { CustomPalette = value; }
        }

        #endregion
    }

    /// <summary>Material colours of the 3D walls of a theme.</summary>
    internal class ThemeWallsColoring
    {
        internal Color Ambient;
        internal Color Diffuse;
        internal Color Emissive;
        internal Color Specular;
        internal Color GridStrip1;
        internal Color GridStrip2;
    }
}
