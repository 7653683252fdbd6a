/*
 * Reads four integers in fixed order, then Q's list, then closes the reader. The XML must present
 * the elements in that order because the reader only moves forward.
 */
using System.Xml;
using A;

namespace Arction.WinForms.Charting.Maps
{
    internal class TK : RK
    {
        internal void T(XmlReader reader)
        {
            this.F = base.O(reader, HM.C(67544));
            this.A = base.O(reader, HM.C(67429));
            this.I = base.O(reader, HM.C(67555));
            this.J = base.O(reader, HM.C(67580));
            this.Q(reader);
            reader.Close();
        }

        internal int F = -1;

        internal int H = -1;

        internal int I = -1;

        internal int J = -1;
    }
}
