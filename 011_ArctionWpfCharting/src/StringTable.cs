// The chart's string tables (its messages, captions, registry names and effect parameter names) are not
// part of the source. These accessors hold only the members their callers use; each returns null.
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Hidden string table by number. The table is not part of the source: returns null.
    /// </summary>
    internal static class StringTable
    {
        internal static string Get(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }

        internal static string PolygonSeriesTitleText()
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }

        internal static string LegendBoxItemTitleText()
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }
    }

    /// <summary>
    /// Hidden string table by number. The table is not part of the source: returns null.
    /// </summary>
    internal static class StringResources
    {
        internal static string GetString(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }
    }

    /// <summary>
    /// Hidden string table by number. The table is not part of the source: returns null.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string GetString(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }
    }

    /// <summary>
    /// Hidden licence message table. The table is not part of the source: returns null.
    /// </summary>
    internal static class LicenseMessages
    {
        internal static string GetMessage(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }
    }

    /// <summary>
    /// Hidden string table read by index. The table is not part of the source: every entry is null.
    /// </summary>
    internal static class LocalizedStrings
    {
        internal static readonly StringList Strings = new StringList();

        internal static string GetString(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }

        internal sealed class StringList
        {
            internal string this[int index]
            {
                get { return null; }
            }
        }
    }

    /// <summary>
    /// Hidden named string table. The table is not part of the source: every entry is null.
    /// </summary>
    internal static class Strings
    {
        internal static string AR3DDrawPointsTechnique { get { return null; } }
        internal static string AxisLabelsYDefFormat { get { return null; } }
        internal static string CannotSetDeploymentKey { get { return null; } }
        internal static string CantCompleteOperation { get { return null; } }
        internal static string CouldntFullyPixelAlign { get { return null; } }
        internal static string DebugWarningMessage_PixelAlign { get { return null; } }
        internal static string HardwareRenderingRegistryKey { get { return null; } }
        internal static string HardwareRenderingRegistryValue { get { return null; } }
        internal static string MultipleXYSeriesBelongsToChartViewCheck3 { get { return null; } }
        internal static string OperationNotSupportedInCurrentState { get { return null; } }
        internal static string Pie3D_BlinkOnMouseOver { get { return null; } }
        internal static string Pie3D_Color { get { return null; } }
        internal static string Pie3D_Explode { get { return null; } }
        internal static string Pie3D_ShowInLegendBox { get { return null; } }
        internal static string Pie3D_Title { get { return null; } }
        internal static string Pie3D_TitleAlignment { get { return null; } }
        internal static string Pie3D_Value { get { return null; } }
        internal static string PixelAlignFixed { get { return null; } }
        internal static string PropertyNotImplemented { get { return null; } }
        internal static string RenderOptionsNotSet { get { return null; } }
        internal static string RenderingDeviceReinitialized { get { return null; } }
        internal static string SVGExportLicenseCaption { get { return null; } }
        internal static string SVGExportLicenseQuestion { get { return null; } }
        internal static string SeriesBelongsToChartViewCheck2 { get { return null; } }
        internal static string ViewXY { get { return null; } }
        internal static string sector0_ViewProj { get { return null; } }
        internal static string sector1_Texture { get { return null; } }
        internal static string sector3_IterationTriangleCorner { get { return null; } }
        internal static string sector4_Center { get { return null; } }
        internal static string sector4_EnableTexture { get { return null; } }
        internal static string sector5_3DCubeBoundingX { get { return null; } }
        internal static string sector5_3DCubeBoundingY { get { return null; } }
        internal static string sector5_3DCubeBoundingZ { get { return null; } }
        internal static string sector5_FlatShading { get { return null; } }
        internal static string sector5_HalfPixelOfViewPort { get { return null; } }
        internal static string sector8_Emissive { get { return null; } }
        internal static string sector8_Specular { get { return null; } }
    }

    /// <summary>
    /// Hidden named string table (the chart exception's message parts). The table is not part of the source:
    /// every entry is null.
    /// </summary>
    internal static class ChartStrings
    {
        internal static string MessageSeparator { get { return null; } }
    }

    /// <summary>
    /// Hidden named string table (exception messages). The table is not part of the source: every entry is null.
    /// </summary>
    internal static class ExceptionMessages
    {
        internal static string ENGINEVERSIONINFO_GETVERSIONTYPE_NOTSUPPORTED_ACTIVE_ENGINE { get { return null; } }
        internal static string ENGINEVERSIONINFO_GETRENDERINGHARDWARETYPE_NOTSUPPORTED_ACTIVE_ENGINE { get { return null; } }
    }

    /// <summary>
    /// Hidden named string table (the frame rate limit's messages). The table is not part of the source: every
    /// entry is null.
    /// </summary>
    internal static class FrameRateLimitResource
    {
        internal static string PropMemberDoesNotHaveValue { get { return null; } }
    }
}

namespace A
{
    /// <summary>
    /// Hidden string table by number (012's name in namespace A). The table is not part of the source: returns null.
    /// </summary>
    internal static class StringResources
    {
        internal static string GetString(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }
    }
}
