/*
 * Groups a material with its texture data and bitmap source info; the constructor leaves
 * BitmapInfo with a null file name and null lines.
 */
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine
{
	public struct MaterialBuffer
	{
		public RenderingEngineBase.Material material;

		public BitmapInfo BitmapInfo;

		public IBitmapData texture;

		public MaterialBuffer(RenderingEngineBase.Material material, IBitmapData texture)
		{
			this.material = material;
			this.texture = texture;

			BitmapInfo = new BitmapInfo(null, null);
		}
	}
}
