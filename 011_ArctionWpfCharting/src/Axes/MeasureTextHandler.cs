// Written from its callers (012's X axis label measuring, 012's legend box measuring): a method that measures a text
// in a font and gives its bounds.
using System.Drawing;

namespace Arction.Wpf.Charting
{
    internal delegate Rectangle MeasureTextHandler(string str, Font font);
}
