namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Render device info structure.
    /// </summary>
    [System.ComponentModel.Description("Render device info structure.")]
    public struct RenderDeviceInfo
    {

        /// <summary>
        /// Is the device created. If false, the other fields of this structure are not valid.
        /// </summary>
        [System.ComponentModel.Description("Is the device created. If false, the other fields of this structure are not valid.")]
        public bool Created;

        /// <summary>
        /// True if optimal pure device mode is supported.
        /// </summary>
        [System.ComponentModel.Description("True if optimal pure device mode is supported.")]
        public bool PureDevice;

        /// <summary>
        /// True if your graphics adapter supports fast vertex format.
        /// </summary>
        [System.ComponentModel.Description("True if your graphics adapter supports fast vertex format.")]
        public bool FastVertexFormat;

        /// <summary>
        /// True if your graphics adapter supports vertex processing in hardware (GPU).
        /// </summary>
        [System.ComponentModel.Description("True if your graphics adapter supports vertex processing in hardware (GPU).")]
        public bool HardwareVertexProcessing;

        /// <summary>
        /// True if anti-aliasing is supported.
        /// </summary>
        [System.ComponentModel.Description("True if anti-aliasing is supported.")]
        public bool AntiAliasingSupported;

        /// <summary>
        /// True if anti-aliasing is supported.
        /// </summary>
        [System.ComponentModel.Description("True if anti-aliasing is supported.")]
        public bool ShaderModel3;

        /// <summary>
        /// True 32-bit index buffers are supported
        /// </summary>
        [System.ComponentModel.Description("True 32-bit index buffers are supported")]
        public bool IndexBuffers32Bit;

        /// <summary>
        /// Max index buffer size.
        /// </summary>
        [System.ComponentModel.Description("Max index buffer size.")]
        public int IndexBufferMaxSize;

        /// <summary>
        /// Adapter Description.
        /// </summary>
        [System.ComponentModel.Description("Adapter Description.")]
        public string Description;

        /// <summary>
        /// GPU chip manufacturer ID.
        /// </summary>
        [System.ComponentModel.Description("GPU chip manufacturer ID.")]
        public int VendorID;

        /// <summary>
        /// Limited support for textures which size is not power of two.
        /// </summary>
        [System.ComponentModel.Description("Limited support for textures which size is not power of two.")]
        public bool TexturesSizesNonPowerOf2;

        /// <summary>
        /// Maximum texture width
        /// </summary>
        [System.ComponentModel.Description("Maximum texture width")]
        public int TextureMaxWidth;
        /// <summary>
        /// Maximum texture height
        /// </summary>
        [System.ComponentModel.Description("Maximum texture height")]
        public int TextureMaxHeight;

        /// <summary>Returns the parameters as a string</summary>
        public override string ToString() {
            // Builds a text summary that starts with the adapter description and vendor ID. A.DK.B
            // turns each number into a text piece, and the lookup numbers must stay as they are.
            string d = A.DK.B(52765) + Description + A.DK.B(14869);
            d = d + A.DK.B(52792) + VendorID.ToString(A.DK.B(14167));
            // Each flag adds a different text piece for true and for false, so every flag is
            // always reported. The order of the checks sets the order of the output.
            if (Created){
				d = d + A.DK.B(52821);
			}
			else{
				d = d + A.DK.B(52876);
			}
			if (PureDevice){
				d = d + A.DK.B(52929);
			}
			else{
				d = d + A.DK.B(52964);
			}
			if (FastVertexFormat){
				d = d + A.DK.B(52997);
			}
			else{
				d = d + A.DK.B(53046);
			}
			if (HardwareVertexProcessing){
				d = d + A.DK.B(53093);
			}
			else{
				d = d + A.DK.B(53158);
			}
			if (AntiAliasingSupported){
				d = d + A.DK.B(53221);
			}
			else{
				d = d + A.DK.B(53260);
			}
			if (ShaderModel3){
				d = d + A.DK.B(53297);
			}
			else{
				d = d + A.DK.B(53338);
			}
			if (IndexBuffers32Bit){
				d = d + A.DK.B(53377);
			}
			else{
				d = d + A.DK.B(53422);
			}
			if (TexturesSizesNonPowerOf2){
				d = d + A.DK.B(53467);
			}
			else{
				d = d + A.DK.B(53538);
			}
			string e = d;
            // The texture limits come last, with the width and the height joined by the same
            // separator piece that is used for the vendor ID format.
            d = e + A.DK.B(53611) + TextureMaxWidth.ToString() + A.DK.B(14167) + TextureMaxHeight.ToString();
            return d;
		}

    }

}
