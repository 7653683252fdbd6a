/*
 * Base for the XML readers that fill map metadata; each reader moves forward only. O reads the
 * next element of a given name as an integer and P as a string. Q reads a list of integers from
 * numbered child elements into C.
 */
using System.Collections.Generic;
using System.Xml;
using A;

namespace Arction.WinForms.Charting.Maps
{
    internal class RK
    {
        protected int O(XmlReader reader, string elementName)
        {
            reader.ReadToFollowing(elementName);
            return reader.ReadElementContentAsInt();
        }

        protected string P(XmlReader reader, string elementName)
        {
            reader.ReadToFollowing(elementName);
            return reader.ReadString();
        }

        protected void Q(XmlReader reader)
        {
            // The child elements are read through a subtree reader, so reading stops at the end of
            // the list element.
            reader.ReadToFollowing(HM.C(67528));
            if (reader.NodeType == XmlNodeType.Element)
            {
                XmlReader subtree = reader.ReadSubtree();
                int index = 1;
                subtree.ReadToFollowing(HM.C(68904));
                // Names after the first are a fixed prefix plus 1, 2, 3 and so on. The loop ends
                // when the next numbered name is not found, because the subtree reader then no
                // longer rests on an element.
                while (subtree.NodeType == XmlNodeType.Element)
                {
                    this.C.Add(subtree.ReadElementContentAsInt());
                    string nextName = HM.C(67541) + index.ToString();
                    subtree.ReadToFollowing(nextName);
                    index++;
                }
                subtree.Close();
            }
        }

        internal List<int> C = new List<int>();

        internal int A = -1;
    }
}
