// Written from its callers (the chart's point drawing in 011, the maps' city markers, 012's polar series, the view's
// resource release): the point shape as the engine takes it under the names those callers use, the highlighted
// point's colours, and the bitmap texture the polar drawing keeps.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class PointShapeStyle
    {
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
