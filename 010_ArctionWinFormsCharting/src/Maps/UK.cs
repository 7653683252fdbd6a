/*
 * Holds two strings, two integers defaulting to -1 and a list of SK entries.
 */
using System.Collections.Generic;

namespace Arction.WinForms.Charting.Maps
{
    internal class UK
    {
        internal string F;

        internal string H;

        internal int A = -1;

        internal int C = -1;

        internal List<SK> I = new List<SK>();
    }
}
