/*
 * Holds four integers, each -1 until ReadXml sets it; ReadXml assigns them in a fixed order from L
 * calls on the reader, passes the reader to O and then closes it.
 */
using System.Drawing.Imaging;

namespace A
{
    internal class XmlValueElement : Q
    {
        internal int m_intFirst = -1;
        internal int m_intExtra = -1;
        internal int m_intThird = -1;
        internal int m_intFourth = -1;

        public XmlValueElement()
        {
        }

        internal void ReadXml(System.Xml.XmlReader reader)
        {
            m_intFirst = L(reader, DK.B(39944));
            this.A = L(reader, DK.B(39955));
            m_intThird = L(reader, DK.B(39974));
            m_intFourth = L(reader, DK.B(39999));
            this.O(reader);
            reader.Close();
        }
    }
}
