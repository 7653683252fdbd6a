// Written from its callers (the round legend boxes' and others' colour properties): the WPF colour of a GDI+ colour.
namespace Arction.Wpf.Charting
{
    public static partial class ConversionRoutines
    {
        internal static System.Windows.Media.Color ToWpfColor(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }
    }
}
