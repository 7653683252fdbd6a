// Written from its caller (the chart's keyboard state, GetWpfKeyModifiers2): the modifier keys held down.
using System;

namespace Arction.Wpf.Charting
{
    [Flags]
    internal enum ChartModifierKeys
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8,
    }
}
