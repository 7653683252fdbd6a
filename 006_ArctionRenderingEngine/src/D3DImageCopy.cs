/*
 * Subclasses WPF D3DImage so that a public method returns a copy of the back buffer as a
 * BitmapSource.
 */
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using SharpDX;

namespace Arction.RenderingEngine
{
	public class D3DImageCopy : D3DImage
	{
		public D3DImageCopy() : base()
		{}

		public D3DImageCopy(double dpiX, double dpiY) : base(dpiX, dpiY)
		{}

		public BitmapSource GetBackBuffer()
		{
			return CopyBackBuffer();
		}
	}
}
