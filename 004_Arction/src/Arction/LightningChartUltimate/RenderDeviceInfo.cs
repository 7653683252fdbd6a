using System;
using Arction.LightningChartUltimate.Axes;
using System.ComponentModel;
using Arction.LightningChartUltimate;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Render device info structure.
	/// </summary>
	[Description("Render device info structure.")]
	public struct RenderDeviceInfo
	{

		/// <summary>
		/// Is the device created. If false, the other fields of this structure are not valid.
		/// </summary>
		[Description("Is the device created. If false, the other fields of this structure are not valid.")]
		public bool Created;

		/// <summary>
		/// True if optimal pure device mode is supported.
		/// </summary>
		[Description("True if optimal pure device mode is supported.")]
		public bool PureDevice;

		/// <summary>
		/// True if your graphics adapter supports fast vertex format.
		/// </summary>
		[Description("True if your graphics adapter supports fast vertex format.")]
		public bool FastVertexFormat;

		/// <summary>
		/// True if your graphics adapter supports vertex processing in hardware (GPU).
		/// </summary>
		[Description("True if your graphics adapter supports vertex processing in hardware (GPU).")]
		public bool HardwareVertexProcessing;

		/// <summary>
		/// True if anti-aliasing is supported.
		/// </summary>
		[Description("True if anti-aliasing is supported.")]
		public bool AntiAliasingSupported;

		/// <summary>
		/// True if anti-aliasing is supported.
		/// </summary>
		[Description("True if anti-aliasing is supported.")]
		public bool ShaderModel3;

		/// <summary>
		/// True 32-bit index buffers are supported
		/// </summary>
		[Description("True 32-bit index buffers are supported")]
		public bool IndexBuffers32Bit;

		/// <summary>
		/// Max index buffer size.
		/// </summary>
		[Description("Max index buffer size.")]
		public int IndexBufferMaxSize;

		/// <summary>
		/// Adapter Description.
		/// </summary>
		[Description("Adapter Description.")]
		public string Description;

		/// <summary>
		/// GPU chip manufacturer ID.
		/// </summary>
		[Description("GPU chip manufacturer ID.")]
		public int VendorID;

		/// <summary>
		/// Limited support for textures which size is not power of two.
		/// </summary>
		[Description("Limited support for textures which size is not power of two.")]
		public bool TexturesSizesNonPowerOf2;

		/// <summary>
		/// Maximum texture width
		/// </summary>
		[Description("Maximum texture width")]
		public int TextureMaxWidth;

		/// <summary>
		/// Maximum texture height
		/// </summary>
		[Description("Maximum texture height")]
		public int TextureMaxHeight;

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The text starts with the adapter description and the vendor ID, then one entry per
			// capability flag and ends with the texture size. The same table entry is used as the
			// vendor ID format and as the separator between width and height.
			string szRet = A.TI.B(40539) + Description + A.TI.B(9);
			szRet += A.TI.B(40566) + VendorID.ToString(A.TI.B(7545));
			// Each capability flag adds one of two fixed texts, so the output always has the same
			// number of entries.
			if(Created) szRet += A.TI.B(40595);
			else szRet += A.TI.B(40650);
			if(PureDevice) szRet += A.TI.B(40703);
			else szRet += A.TI.B(40738);
			if(FastVertexFormat) szRet += A.TI.B(40771);
			else szRet += A.TI.B(40820);
			if(HardwareVertexProcessing) szRet += A.TI.B(40867);
			else szRet += A.TI.B(40932);
			if(AntiAliasingSupported) szRet += A.TI.B(40995);
			else szRet += A.TI.B(41034);
			if(ShaderModel3) szRet += A.TI.B(41071);
			else szRet += A.TI.B(41112);
			if(IndexBuffers32Bit) szRet += A.TI.B(41151);
			else szRet += A.TI.B(41196);
			if(TexturesSizesNonPowerOf2) szRet += A.TI.B(41241);
			else szRet += A.TI.B(41312);
			szRet += A.TI.B(41385) + TextureMaxWidth.ToString() + A.TI.B(7545) + TextureMaxHeight.ToString();

			return szRet;

		}		
	}
}
