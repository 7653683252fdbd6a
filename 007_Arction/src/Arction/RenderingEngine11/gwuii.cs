/*
 * Holds fixed resource name strings and an identifier as static fields. The fields are not
 * readonly, so any code in this assembly can reassign them.
 */
namespace Arction.RenderingEngine11
{
    internal static class ResourceNames
    {
        internal static string Api = "rwhgy_api";
        internal static string LineWidthPatternShaderProgram = "rwhgy_LineWidthPatternShaderProgram";
        internal static string RenderingEngine = "rwhg_RenderingEngine";
        internal static string RenderingEngineD3D11 = "RenderingEngineD3D11";
    }

    internal static class EngineIds
    {
        internal static string RenderingEngineId = "{F10F2DFE-56EA-41a1-9041-5372A4641A5E}";
    }
}
