/*
 * Reads five integers into A, H, K, L and M in that order, then Q's list, then closes the reader.
 * An element missing from the XML makes the integer read fail.
 */
using System.Xml;
using A;

namespace Arction.WinForms.Charting.Maps
{
    internal class WK : RK
    {
        internal void T(XmlReader reader)
        {
            this.A = base.O(reader, HM.C(67429));
            this.H = base.O(reader, HM.C(67448));
            this.K = base.O(reader, HM.C(67479));
            this.L = base.O(reader, HM.C(67492));
            this.M = base.O(reader, HM.C(67505));
            this.Q(reader);
            reader.Close();
        }

        internal int H = -1;

        internal int K = -1;

        internal int L = -1;

        internal int M = -1;
    }
}
