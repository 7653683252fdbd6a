/*
 * Pairs a file name with an array of text lines, holding both references unchanged.
 */
namespace Arction.RenderingEngine
{
	public struct BitmapInfo
	{
		public string Filename;

		public string[] LineSet;

		public BitmapInfo(string fileName, string[] lineSet)
		{
			Filename = fileName;
			LineSet = lineSet;
		}
	}
}
