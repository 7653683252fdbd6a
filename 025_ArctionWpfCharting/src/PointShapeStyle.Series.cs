// Written from its callers (the chart's point drawing in 011, the maps' city markers, 012's polar series, the view's
// resource release): the point shape as the engine takes it under the names those callers use, the highlighted
// point's colours, and the bitmap texture the polar drawing keeps.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class PointShapeStyle
    {
        /// <summary>
        /// 011's construction of a highlighted point style (LightningChart.HighLowDataAndLayers.cs): sizes as doubles and a WPF bitmap frame
        /// (set after the base took no GDI image).
        /// </summary>
        internal PointShapeStyle(IChartNode owner, Shape shape, System.Windows.Media.Color color1, System.Windows.Media.Color color2,
            System.Windows.Media.Color color3, System.Windows.Media.Color borderColor, double width, double height, double borderWidth,
            double angle, double bodyThickness, GradientFillPoint gradientFill, Direction linearGradientDirection,
            System.Windows.Media.Imaging.BitmapFrame bitmapImage)
            : this(owner, shape, color1, color2, color3, borderColor, (float)width, (float)height, (float)borderWidth, (float)angle,
                (float)bodyThickness, gradientFill, linearGradientDirection, null)
        {
            if (bitmapImage != null)
            {
                BitmapImage = bitmapImage;
            }
        }

        /// <summary>The point shape as the engine's shape list takes it.</summary>
        internal PointShapeData qiqwl()
        {
            return GetShapeData();
        }

        internal PointShapeData GetShapeType()
        {
            return GetShapeData();
        }

        /// <summary>The marker style of the GDI point geometry.</summary>
        internal fxpma ToXYMarkStyleType()
        {
            return ExtensionsClass.qiqwc(this);
        }

        /// <summary>
        /// 011's GDI point drawing (LightningChart.VectorHighLowAndBarChart.cs) asks the style for its marker style under this name; on a point
        /// shape style it hides the base's engine shape of the same name (which the base's shape data still uses).
        /// </summary>
        internal new fxpma ToRenderingShape()
        {
            return ToXYMarkStyleType();
        }

        /// <summary>The colours the highlighted points are mixed from (fill: colour 1; the text colours of labelled points).</summary>
        internal ColorRD m_fillColorInner
        {
            get { return cjkkf; }
        }

        internal ColorRD m_textColor;
        internal ColorRD m_textBorderColor;

        /// <summary>The polar drawing's bitmap texture of the point (TT), and the settings copied with it to the highlighted style.</summary>
        internal global::A.BB TT;
        internal object PT;
        internal object QT;
        internal bool ST = true;

        /// <summary>The style's textures are released (the chart's resources are being freed).</summary>
        internal void ReleaseResources()
        {
            DeleteMipMaps();
        }
    }
}
