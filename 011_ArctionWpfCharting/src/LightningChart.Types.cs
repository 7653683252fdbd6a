// Written from their callers in the other parts of this class: the text measuring delegates of the chart (011 names its
// delegate mvkdn and MeasureTextDelegate, 025 BD) and the fields that hold the measuring method in use.
// The title placement's and the X axis's names of the measuring delegate (mvkdn): one type, so the chart's measuring
// method passes to both.
global using TextSizeMeasureHandler = Arction.Wpf.Charting.LightningChart.mvkdn;
global using MeasureTextHandler = Arction.Wpf.Charting.LightningChart.mvkdn;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>Measures a text in a font, giving its bounds in pixels.</summary>
        internal delegate RectangleRD mvkdn(string text, SharedFont font);

        internal delegate RectangleRD MeasureTextDelegate(string text, SharedFont font);

        /// <summary>The measuring method in use (011's name and 011's second name): the export painter's while a vector
        /// export draws (dmwin), else the chart's own (MeasureTextRD: the engine's, or GDI+ without a device).</summary>
        internal mvkdn wtejf
        {
            get { return m_painterMeasureText ?? (m_chartMeasureText ?? (m_chartMeasureText = MeasureTextRD)); }
            set { m_painterMeasureText = value; }
        }
        internal mvkdn m_measureText
        {
            get { return wtejf; }
            set { wtejf = value; }
        }
        private mvkdn m_painterMeasureText;
        private mvkdn m_chartMeasureText;

        /// <summary>The measuring method of the GDI painter or engine in use (025's name).</summary>
        internal BD TV;

        // Written from their users (the intensity and surface drawing): what the palette effect draws, handed to the
        // effect as its g_SurfaceType and techID values; one member per name the code uses, in the order it first uses
        // them (the effect's numbering is not in the source).
        internal enum SurfaceType
        {
            None,
            FlatShadedFromPaletted_IntensityGrid,
            SmoothContourPaletted_IntensityGrid,
            ContourFromMesh_Vertexbuffer00,
            FastContourColorBetween_Vertexbuffer00,
            FastContourPalettedBetween_Vertexbuffer00,
            ContourFromMesh_Vertexbuffer01,
            FastContourColorBetween_Vertexbuffer01,
            FastContourPalettedBetween_Vertexbuffer01,
            ContourFromGrid_PalettedGradients,
            FastContourColorBetween_ContourFromGrid_PalettedGradients,
            FastContourPalettedBetween_ContourFromGrid_PalettedGradients,
            ContourFromGrid_PalettedSteps,
            FastContourColorBetween_ContourFromGrid_PalettedSteps,
            FastContourPalettedBetween_ContourFromGrid_PalettedSteps,
            ContourFromGrid_tone,
            FastContourColorBetween_ContourFromGrid_tone,
            FastContourPalettedBetween_ContourFromGrid_tone,
            ContourFromGrid_flatshaded,
            FastContourColorBetween_ContourFromGrid_flatshaded,
            FastContourPalettedBetween_ContourFromGrid_flatshaded,
        }

        internal enum Pass
        {
            IntensityGrid,
            IntensityGridPalettedMain_Steps,
            IntensityGridPalettedMain_Gradation,
            Solid_QuadsTexture,
            Solid_QuadsTextureZones,
            Solid_QuadsTexturePaletted,
            IntensityGridTonedMain,
            IntensityGridTonedMainZones,
            IntensityGridTonedMainPaletted,
            IntensityGridPalettedMainGradation,
            IntensityGridPalettedMainGradationZones,
            IntensityGridPalettedMainGradationPaletted,
            IntensityGridPalettedMainSteps,
            IntensityGridPalettedMainStepsZones,
            IntensityGridPalettedMainStepsPaletted,
            IntensityGridToned,
            IntensityGridTonedZones,
            IntensityGridTonedPaletted,
            Solid,
            SolidZones,
            SolidPaletted,
        }
    }
}
