/*
 * Holds two strings, an RK, a map layer type defaulting to Other and a text encoding defaulting to
 * UTF-7.
 */
using Arction.WinForms.Charting.Maps;
using System.Text;

namespace Arction.WinForms.Charting.Maps
{
    internal class SK
    {
        internal string A;

        internal string C;

        internal RK I;

        internal MapLayer.LayerType F = MapLayer.LayerType.Other;

        internal Encoding H = Encoding.UTF7;
    }
}
