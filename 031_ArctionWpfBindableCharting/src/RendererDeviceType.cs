namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the rendering device the chart
    /// asks for (RenderOptionsCommon.DeviceType). The callers in the tree name no member of it; they choose the
    /// device by number.
    /// </summary>
    public enum RendererDeviceType
    {
    }
}
