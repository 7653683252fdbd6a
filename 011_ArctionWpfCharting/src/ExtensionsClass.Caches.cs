// Written from its callers (025's palette step keeps its colour as a GDI+ colour and takes the WPF colour of its
// constructors and property with C()).
namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        internal static System.Drawing.Color C(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
