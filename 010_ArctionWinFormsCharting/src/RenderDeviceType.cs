using System.ComponentModel;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// The type of hardware rendering device.
	/// </summary>
	[Description("Render device type.")]
	public enum RenderDeviceType
	{
		/// <summary>
		/// SlimDX render device.\n
		/// Use this when you require 64-bit compatibility.
		/// </summary>
		[Description("SlimDX render device.")]
		SlimDX_32_64 = 0,
		/// <summary>
		/// Recommended only for 32-bit systems otherwise use the SlimDX.
		/// </summary>
		[Description("Managed DirectX render device.")]
		ManagedDirectX_32 = 1
	}
}
