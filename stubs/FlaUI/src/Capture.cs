// Stand-in for FlaUI.Core's screen capture (not served by any registry): only Capture.Screen().Bitmap, which copies
// the whole desktop (all screens) into a bitmap.
using System.Drawing;
using System.Windows.Forms;

namespace FlaUI.Core.Capturing
{
    public class CaptureImage
    {
        internal CaptureImage(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; private set; }
    }

    public static class Capture
    {
        public static CaptureImage Screen()
        {
            var bounds = SystemInformation.VirtualScreen;
            var bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(bounds.Left, bounds.Top, 0, 0, bounds.Size);
            }
            return new CaptureImage(bitmap);
        }
    }
}
