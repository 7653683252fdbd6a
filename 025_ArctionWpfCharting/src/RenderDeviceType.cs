using System.ComponentModel;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Render device type selection.
    /// </summary>
    [Description("Render device type.")]
    public enum RenderDeviceType
    {
        /// <summary>
        /// SlimDX render device.
        /// </summary>
        [Description("SlimDX render device.")]
        SlimDX_32_64,
        
        /// <summary>
        /// Managed DirectX render device.
        /// </summary>
        [Description("Managed DirectX render device.")]
        ManagedDirectX_32
    }
}
