/*
 * Part of the chart control that defines theme presets as ThemeBasics instances and turns a
 * theme's DynamicBackgroundImage value into a bitmap. Each chart gets an editable custom theme and
 * a turquoise hexagon theme built here, plus five presets read from forhv when the chart is
 * constructed. GetDynamicBackgroundImageSource maps an image value to a key, and
 * LoadBitmapFrameFromResource finds the matching embedded resource in this assembly and decodes it
 * into a BitmapFrame. CreateUnattachedPaletteStep builds the turquoise palette as new step objects
 * taken from the chart's static color steps.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Xaml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Imaging;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using System.Windows.Markup;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.Reflection;





using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Titles;


using System.Windows.Interop;

using Arction.RenderingEngine;
using Arction.RenderingEngine9;
using Arction.RenderingEngine11;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Themes

        /// <summary>
        /// This is the custom theme in dynamic theme mode.
        /// You can edit its properties to create dynamic themes.
        /// </summary>
        internal ThemeBasics m_CustomDynamicTheme = new ThemeBasics()
        {
            Name = "Custom",
            AxisColorFirst = Color.FromArgb(255, 213, 213, 214),
            AxisColorSecond = Color.FromArgb(255, 173, 174, 175),
            AxisOpacity = 1.0f,
            AxisTitleColorFirst = Color.FromArgb(255, 255, 255, 255),
            AxisTitleColorSecond = Color.FromArgb(255, 215, 220, 225),
            AxisTitleOpacity = 1.0f,
            ChartBackgroundColorFirst = Color.FromArgb(255, 82, 83, 84),
            ChartBackgroundColorSecond = Color.FromArgb(255, 33, 34, 35),
            ChartBackgroundDynamicImage = DynamicBackgroundImage.BrickWall,
            ChartBackgroundOpacity = 1.0f,
            ChartOpacity = 1.0f,
            ViewXYBackgroundColorFirst = Color.FromArgb(255, 82, 83, 84),
            ViewXYBackgroundColorSecond = Color.FromArgb(255, 33, 34, 35),
            ViewXYBackgroundDynamicImage = DynamicBackgroundImage.None,
            ViewXYBackgroundOpacity = 1.0f,
            DataGridAndButtonPanelBackgroundColorFirst = Color.FromArgb(255, 82, 83, 84),
            DataGridAndButtonPanelBackgroundColorSecond = Color.FromArgb(255, 33, 34, 35),
            DataGridAndButtonPanelBackgroundDynamicImage = DynamicBackgroundImage.None,
            DataGridAndButtonPanelOpacity = 1.0f,
            ExtendedCursorColorFirst = Color.FromArgb(255, 226, 226, 228),
            ExtendedCursorColorSecond = Color.FromArgb(255, 147, 148, 149),
            ExtendedCursorOpacity = 1.0f,
            ExtendedCursorLabelBackgroundColorFirst = Color.FromArgb(255, 82, 83, 84),
            ExtendedCursorLabelBackgroundColorSecond = Color.FromArgb(255, 33, 34, 35),
            ExtendedCursorLabelTextColorFirst = Color.FromArgb(255, 238, 242, 246),
            ExtendedCursorLabelTextColorSecond = Color.FromArgb(255, 216, 218, 220),
            LegendBackgroundColor = Color.FromArgb(255, 82, 83, 84),
            LegendBackgroundOpacity = 1.0f,
            LegendTextColor = Color.FromArgb(255, 238, 242, 246),
            LegendTextOpacity = 1.0f,
            GridStripForegroundColorFirst = Color.FromArgb(255, 157, 157, 159),
            GridStripForegroundColorSecond = Color.FromArgb(255, 93, 93, 94),
            GridStripForegroundOpacity = 0.5f,
            XYPerspectiveWallsOpacity = 1.0f,
            XYPerspectiveWallsColorFirst = Color.FromArgb(255, 66, 67, 68),
            XYPerspectiveWallsColorSecond = Color.FromArgb(255, 26, 27, 28),
            XYPerspectiveWallsDynamicImage = DynamicBackgroundImage.BrickWall,
            PaletteFirstColor = Color.FromArgb(255, 247, 9, 54),
            PaletteSecondColor = Color.FromArgb(255, 24, 233, 201),
            Palette = new PaletteColorSteps(new PaletteStep[8]
            {
                new PaletteStep() { m_dMaxValue = 5, cjkkl = fxpqt.gajzl(247, 9, 54), m_colorUI = Color.FromArgb(255, 247, 9, 54) },       //1
                new PaletteStep() { m_dMaxValue = 10, cjkkl = fxpqt.gajzl(252, 116, 5), m_colorUI = Color.FromArgb(255, 252, 116, 5) },     //2
                new PaletteStep() { m_dMaxValue = 15, cjkkl = fxpqt.gajzl(253, 226, 7), m_colorUI = Color.FromArgb(255, 253, 226, 7) },     //3       
                new PaletteStep() { m_dMaxValue = 20, cjkkl = fxpqt.gajzl(155, 177, 18), m_colorUI = Color.FromArgb(255, 155, 177, 18) },    //4.
                new PaletteStep() { m_dMaxValue = 25, cjkkl = fxpqt.gajzl(15, 158, 82), m_colorUI = Color.FromArgb(255, 15, 158, 82) },      //5.
                new PaletteStep() { m_dMaxValue = 30, cjkkl = fxpqt.gajzl(16, 206, 233), m_colorUI = Color.FromArgb(255, 16, 206, 233) },     //6
                new PaletteStep() { m_dMaxValue = 35, cjkkl = fxpqt.gajzl(15, 81, 193), m_colorUI = Color.FromArgb(255, 15, 81, 193) },      //7
                new PaletteStep() { m_dMaxValue = 40, cjkkl = fxpqt.gajzl(103, 13, 218), m_colorUI = Color.FromArgb(255, 103, 13, 218) }     //8
            })
            {
                // These settings go on the PaletteColorSteps object built just above, after its
                // constructor has taken the eight steps. Those steps have maximum values rising by
                // 5, from 5 to 40, and each gives the same RGB triple both to cjkkl through
                // fxpqt.gajzl and to m_colorUI. That keeps the two color fields in step, so a
                // change to a step's color must update both. Clipping is off and gradual intensity
                // is used at 70 percent; the turquoise theme below uses 40.
                m_colorStepIntensityMode = ColorStepIntensityMode.Gradual,
                m_bUseClipping = false,
                m_colorMidPointColor = Color.FromArgb(255, 250, 253, 255),
                m_stepIntensityGradualPercentage = 70
            }
        };

        /// <summary>
        /// Create turquoise hexagon theme:
        /// </summary>
        internal ThemeBasics TurquoiseHexagon = new ThemeBasics()
        {
            Name = "TurquoiseHexagon",
            AxisColorFirst = Color.FromArgb(255, 194, 201, 209),
            AxisColorSecond = Color.FromArgb(255, 126, 142, 159),
            AxisOpacity = 1.0f,
            AxisTitleColorFirst = Color.FromArgb(255, 255, 255, 255),
            AxisTitleColorSecond = Color.FromArgb(255, 213, 177, 255),
            AxisTitleOpacity = 1.0f,
            ChartBackgroundColorFirst = Color.FromArgb(255, 24, 83, 134),
            ChartBackgroundColorSecond = Color.FromArgb(255, 19, 68, 88),
            ChartBackgroundDynamicImage = DynamicBackgroundImage.TurquoiseHexagon,
            ChartBackgroundOpacity = 1.0f,
            ChartOpacity = 1.0f,
            ViewXYBackgroundColorFirst = Color.FromArgb(255, 56, 56, 56),
            ViewXYBackgroundColorSecond = Color.FromArgb(255, 154, 155, 158),
            ViewXYBackgroundDynamicImage = DynamicBackgroundImage.TurquoiseHexagon,
            ViewXYBackgroundOpacity = 1.0f,
            DataGridAndButtonPanelBackgroundColorFirst = Color.FromArgb(255, 7, 40, 68),
            DataGridAndButtonPanelBackgroundColorSecond = Color.FromArgb(255, 17, 69, 86),
            DataGridAndButtonPanelBackgroundDynamicImage = DynamicBackgroundImage.TurquoiseHexagon,
            DataGridAndButtonPanelOpacity = 1.0f,
            ExtendedCursorColorFirst = Color.FromArgb(255, 255, 238, 238),
            ExtendedCursorColorSecond = Color.FromArgb(255, 255, 163, 163),
            ExtendedCursorOpacity = 1.0f,
            ExtendedCursorLabelBackgroundColorFirst = Color.FromArgb(255, 189, 76, 12),
            ExtendedCursorLabelBackgroundColorSecond = Color.FromArgb(255, 227, 123, 16),
            ExtendedCursorLabelTextColorFirst = Color.FromArgb(255, 255, 244, 228),
            ExtendedCursorLabelTextColorSecond = Color.FromArgb(255, 255, 228, 187),
            LegendBackgroundColor = Color.FromArgb(255, 189, 76, 12),
            LegendBackgroundOpacity = 1.0f,
            LegendTextColor = Color.FromArgb(255, 255, 244, 228),
            LegendTextOpacity = 1.0f,
            GridStripForegroundColorFirst = Color.FromArgb(255, 255, 237, 255),
            GridStripForegroundColorSecond = Color.FromArgb(255, 232, 190, 250),
            GridStripForegroundOpacity = 0.5f,
            XYPerspectiveWallsOpacity = 1.0f,
            XYPerspectiveWallsColorFirst = Color.FromArgb(255, 255, 255, 255),
            XYPerspectiveWallsColorSecond = Color.FromArgb(255, 0, 0, 0),
            XYPerspectiveWallsDynamicImage = DynamicBackgroundImage.TurquoiseHexagon,
            PaletteFirstColor = Color.FromArgb(255, 0, 0, 0),
            PaletteSecondColor = Color.FromArgb(255, 255, 255, 255),
            Palette = new PaletteColorSteps(new PaletteStep[]
            {
                CreateUnattachedPaletteStep(LightningChart.FuchsiaRose),
                CreateUnattachedPaletteStep(LightningChart.Amaranth),
                CreateUnattachedPaletteStep(LightningChart.BrilliantRose),
                CreateUnattachedPaletteStep(LightningChart.Amaranth),
                CreateUnattachedPaletteStep(LightningChart.FuchsiaRose)
            })
            {
                // The five palette entries are new steps built by CreateUnattachedPaletteStep, so
                // their maximum values come from the static source steps and not from literals
                // here. The order is symmetric (FuchsiaRose, Amaranth, BrilliantRose, Amaranth,
                // FuchsiaRose). The same source appears twice, but each slot still gets its own
                // new step.
                m_colorStepIntensityMode = ColorStepIntensityMode.Gradual,                
                m_bUseClipping = false,
                m_colorMidPointColor = Color.FromArgb(255, 250, 248, 255),
                m_stepIntensityGradualPercentage = 40
            },
        };
        /// <summary>
        /// Field initializers run for each chart instance, so every chart reads these presets from
        /// forhv when it is constructed. Only Auroras is readonly. The other four fields can be
        /// reassigned on a given chart after that.
        /// </summary>
        internal readonly ThemeBasics Auroras = forhv.Auroras;
        internal ThemeBasics BrushedMetal = forhv.BrushedMetal;
        internal ThemeBasics Paper = forhv.Paper;
        internal ThemeBasics RedCarbon = forhv.RedCarbon;
        internal ThemeBasics WorldCyberSpace = forhv.WorldCyberSpace;

        /// <summary>
        /// Create image source from dynamic theme images.
        /// </summary>
        private BitmapFrame GetDynamicBackgroundImageSource(DynamicBackgroundImage image)
        {
            // The if/else chain maps each built-in image value to a key made by fxpqt.yfrbm, and
            // each call loads and decodes the bitmap again, with no caching in this method. Custom
            // returns the image stored on m_CustomDynamicTheme rather than a resource. Any value
            // not listed, such as None, falls through to null.
            if (image == DynamicBackgroundImage.BrickWall)
                return LoadBitmapFrameFromResource(fxpqt.yfrbm(3011));
            else if (image == DynamicBackgroundImage.Magma)
                return LoadBitmapFrameFromResource(fxpqt.yfrbm(3017));
            else if (image == DynamicBackgroundImage.TurquoiseHexagon)
                return LoadBitmapFrameFromResource(fxpqt.yfrbm(3027));
            else if (image == DynamicBackgroundImage.Auroras)
                return LoadBitmapFrameFromResource(fxpqt.yfrbm(2978));
            else if (image == DynamicBackgroundImage.BrushedMetal)
                return LoadBitmapFrameFromResource(fxpqt.yfrbm(2998));
            else if (image == DynamicBackgroundImage.Paper)
                return LoadBitmapFrameFromResource(fxpqt.yfrbm(3000));
            else if (image == DynamicBackgroundImage.RedCarbon)
                return LoadBitmapFrameFromResource(fxpqt.yfrbm(2946));
            else if (image == DynamicBackgroundImage.WorldCyberSpace)
                return LoadBitmapFrameFromResource(fxpqt.yfrbm(2967));
            else if (image == DynamicBackgroundImage.Custom)
                return m_CustomDynamicTheme.CustomDynamicBackgroundImage;
            else return null;
        }
        /// <summary>
        /// Looks up an embedded resource in the executing assembly by partial name and decodes it
        /// into a BitmapFrame.
        /// </summary>
        private BitmapFrame LoadBitmapFrameFromResource(string resourceKey)
        {
            string resourceName = "";
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The search is a substring match over every manifest resource name, so the key does
            // not have to be the full resource name.
            foreach (string name in assembly.GetManifestResourceNames())
            {
                // The first name that contains the key wins, and break stops the search there. A
                // key that is a substring of more than one resource name therefore depends on the
                // order GetManifestResourceNames returns.
                if (name.Contains(resourceKey))
                {
                    resourceName = name;
                    break;
                }
            }
            // The using block disposes the stream when the method returns, which is after
            // BitmapFrame.Create has finished reading it.
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                // BitmapCacheOption.OnLoad makes WPF read the whole image into memory during
                // Create. Because of this, the returned frame still works after the stream is
                // disposed on the way out. With the default or OnDemand caching, decoding would be
                // deferred and would later fail on the closed stream.
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// Create PaletteStep structure with unattached color.
        /// </summary>
        private static PaletteStep CreateUnattachedPaletteStep(PaletteStep source)
        {
            // A new PaletteStep is built instead of returning source, so the theme's palette holds
            // its own step rather than the static one passed in.
            PaletteStep step = new PaletteStep();
            // Only the maximum value is copied directly. Fields not set in this method keep their
            // defaults.
            step.m_dMaxValue = source.m_dMaxValue;
            // ChartTools.jjqil is given the source step's cjkkl and the new step's m_color and
            // m_colorUI by reference. This is the only place in the method where the new step gets
            // its colors, so both color fields come from this call.
            ChartTools.jjqil(ref step.m_color, source.cjkkl, ref step.m_colorUI);
            // The returned step is used as an entry in the TurquoiseHexagon palette array above.
            return step;
        }


        #endregion
    }
}
