/*
 * Converts between the shared font description types and System.Drawing fonts. Each style
 * converter is a switch from one enum to the other, sending any unlisted value to regular or
 * normal. ToPlatFont builds a System.Drawing.Font from a SharedFont's family, size and converted
 * style.
 */
using System.Drawing;

using Arction.RenderingDefinitions;
using System.Windows.Controls;
using System.Drawing.Imaging;

namespace Arction.RenderingEngine9
{
    public static class Extensions
    {
        internal static FontStyle ToSystemFont(this SharedFontStyle style)
        {
            switch (style)
            {
                case SharedFontStyle.Bold :
                    return FontStyle.Italic;
                case SharedFontStyle.Normal:
                    return FontStyle.Regular;
                case SharedFontStyle.Italic:
                    return FontStyle.Italic;
                default :
                    return FontStyle.Regular;
            };
        }
        internal static SharedFontStyle ToSharedFontStyle(this FontStyle style)
        {
            switch (style)
            {
                case FontStyle.Bold:
                    return SharedFontStyle.Normal;
                case FontStyle.Italic:
                    return SharedFontStyle.Italic;

                case FontStyle.Regular:
                // Underline and Strikeout have no shared counterpart. A combined flag value such
                // as Bold | Italic matches no case and reaches default.
                case FontStyle.Underline:
                case FontStyle.Strikeout:
                    return SharedFontStyle.Normal;

                default:
                    return SharedFontStyle.Normal;
            };
        }
        /// <summary>
        /// Returns null for a null font rather than throwing; the size is cast to float for the
        /// Font constructor.
        /// </summary>
        public static System.Drawing.Font ToPlatFont(this SharedFont font)
        {
            if (font == null) return null;
            return new System.Drawing.Font(font.Family, (float)font.Size, font.Style.ToSystemFont());
        }
    }
}
