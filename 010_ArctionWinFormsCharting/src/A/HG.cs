using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace A
{
    /// <summary>
    /// The internal subset of the document type that XmlNodeObject writes before a document (written for this
    /// build from that caller): an element declaration for each element name under the root, in document order.
    /// </summary>
    internal static class HG
    {
        internal static string I(XmlDocument document, XmlElement root)
        {
            if (root == null)
                return null;
            List<string> names = new List<string>();
            Collect(root, names);
            StringBuilder subset = new StringBuilder();
            foreach (string name in names)
                subset.Append("<!ELEMENT ").Append(name).Append(" ANY>");
            return subset.ToString();
        }

        private static void Collect(XmlElement element, List<string> names)
        {
            if (!names.Contains(element.Name))
                names.Add(element.Name);
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                    Collect((XmlElement)child, names);
            }
        }
    }
}
