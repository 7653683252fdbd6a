using System.Windows;
using System.Security.Permissions;

namespace Arction.Wpf.SemibindableCharting
{
    #region Enumerations

    /// <summary>
    /// Render device type.
    /// </summary>
    [System.ComponentModel.Description("Render device type.")]
    public enum RenderDeviceType
    {
        /// <summary>
        /// SlimDX render device (32-bit and 64-bit applications).
        /// </summary>
        [System.ComponentModel.Description("SlimDX render device.")]
        SlimDX_32_64 = 0,

        /// <summary>
        /// Managed DirectX render device (32-bit applications only)
        /// </summary>
        [System.ComponentModel.Description("Managed DirectX render device.")]
        ManagedDirectX_32 = 1
    }

    #endregion
}
