/*
 * Reads two integers by element name in order, then the numbered list through Q, then closes the
 * reader.
 */
using System.Xml;
using A;

namespace Arction.WinForms.Charting.Maps
{
    internal class VK : RK
    {
        internal void T(XmlReader reader)
        {
            this.F = base.O(reader, HM.C(67544));
            this.A = base.O(reader, HM.C(67429));
            this.Q(reader);
            reader.Close();
        }

        internal int F = -1;
    }
}
