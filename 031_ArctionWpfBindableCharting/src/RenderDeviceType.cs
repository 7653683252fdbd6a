/*
 * Lists the two render device choices, each with display text in a Description attribute.
 */
namespace Arction.Wpf.BindableCharting
{
    using System.ComponentModel;

    [Description("Render device type.")]
    public enum RenderDeviceType
    {
        /// <summary>
        /// Explicit numbers keep each member's value fixed even if the declaration order changes.
        /// </summary>
        [Description("SlimDX render device.")]
        SlimDX_32_64 = 0,
        [Description("Managed DirectX render device.")]
        ManagedDirectX_32 = 1
    }
}
