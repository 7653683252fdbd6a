namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the rendering device the chart
    /// asks for (RenderOptionsCommon.DeviceType), with the numbers the engines give the same choices (045 asks for
    /// 2, Direct3D 11 preferred).
    /// </summary>
    public enum RendererDeviceType
    {
        None = 0,
        Auto = 1,
        AutoPreferD11 = 2,
        AutoPreferD9 = 3,
        HardwareOnlyD11 = 4,
        HardwareOnlyD9 = 5,
        SoftwareOnlyD11 = 6,
        SoftwareOnlyD9 = 7,
    }
}
