namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): what the chart reports about
    /// its rendering device, taken from the engine's Arction.RenderingDefinitions.RenderDeviceInfo. Without a
    /// rendering engine every field keeps its default (Created false).
    /// </summary>
    public struct RenderDeviceInfo
    {
        public bool Created;
        public bool FastVertexFormat;
        public bool AntiAliasingSupported;
        public bool D2Dv11Supported;

        public override string ToString()
        {
            return $"Created: {Created}, FastVertexFormat: {FastVertexFormat}, AntiAliasingSupported: {AntiAliasingSupported}, D2Dv11Supported: {D2Dv11Supported}";
        }
    }
}
