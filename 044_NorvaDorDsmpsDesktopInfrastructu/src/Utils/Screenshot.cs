/*
 * Captures the whole screen through FlaUI and returns it as a bitmap, a cropped region or a Base64
 * JPEG string. The cropped and Base64 variants both start from a full-screen capture.
 */
using FlaUI.Core.Capturing;
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Utils
{
    public static class Screenshot
    {
        public static Bitmap TakeScreenshot()
        {
            return Capture.Screen().Bitmap;
        }

        public static Bitmap TakeScreenshot(int x, int y, int width, int height)
        {
            Bitmap screen = TakeScreenshot();
            Bitmap resizedBitmap = new Bitmap(width, height);

            using (Graphics g = Graphics.FromImage(resizedBitmap))
            {
                // The source and destination rectangles have the same width and height, so pixels
                // are copied one-to-one with no scaling. For example, x=100, y=50, w=200, h=80
                // copies screen columns 100–299 and rows 50–129.
                g.DrawImage(screen, new Rectangle(0, 0, width, height), new Rectangle(x, y, width, height), GraphicsUnit.Pixel);
            }

            return resizedBitmap;
        }      

        public static string TakeScreenshotsBase64()
        {
            Bitmap screenshot = Screenshot.TakeScreenshot();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                screenshot.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);

                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }
    }
}
