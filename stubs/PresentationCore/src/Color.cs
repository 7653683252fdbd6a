// Stand-in for WPF's System.Windows.Media.Color (PresentationCore, not under Mono): the members ColorRD's
// conversions call, an ARGB colour of four bytes.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }
}
