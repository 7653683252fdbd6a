// Written from its callers (the TypeConverter attributes of WpfFont and of the title font property, which 012 names
// WPFFontTypeConverter): the property grid converter of a chart font, the chart's general node converter.
global using WPFFontTypeConverter = Arction.Wpf.Charting.WpfFontConverter;

namespace Arction.Wpf.Charting
{
    public class WpfFontConverter : TypeConverters.GeneralTypeConverter
    {
    }
}
