/*
 * Builds node records from XML with forward-only reads: each Parse looks up named elements in a
 * fixed order, so the elements must appear in the stream in that order or later reads skip past
 * them. The base class supplies the by-name integer read and the item-list read that every Parse
 * ends with. Each Parse closes the reader it is given, so callers pass a reader scoped to one
 * record. Fields stay -1 until Parse fills them.
 */
using System.Collections.Generic;
using System.Xml;

namespace A
{
    class NodeRecord
    {
        internal int Id = -1;
        internal List<int> Items = new List<int>();

        public NodeRecord() { }

        /// <summary>
        /// ReadToFollowing jumps to the next element with this name anywhere ahead and skips any
        /// elements in between. If no such element follows, the reader is left at the end and the
        /// content read fails.
        /// </summary>
        protected int ReadInt(XmlReader reader, string elementName)
        {
            reader.ReadToFollowing(elementName);
            return reader.ReadElementContentAsInt();
        }
        protected string ReadText(XmlReader reader, string elementName)
        {
            reader.ReadToFollowing(elementName);
            return reader.ReadString();
        }

        /// <summary>
        /// Items sit under one container element. The first child is read by its own name, and
        /// later ones by a prefix plus 1, 2, 3 and so on. The loop stops at the first missing name,
        /// because ReadToFollowing then leaves the subtree reader off an element.
        /// </summary>
        protected void ReadItems(XmlReader reader)
        {
            reader.ReadToFollowing(FN.C(42827));
            if (reader.NodeType == XmlNodeType.Element)
            {
                XmlReader subReader = reader.ReadSubtree();
                int num = 1;
                subReader.ReadToFollowing(FN.C(42840));
                while (subReader.NodeType == XmlNodeType.Element)
                {
                    this.Items.Add(subReader.ReadElementContentAsInt());
                    string name = FN.C(3602) + num.ToString();
                    subReader.ReadToFollowing(name);
                    num++;
                }
                subReader.Close();
            }
        }
    }

    class PrimaryNodeRecord : NodeRecord
    {
        internal int Kind = -1;
        internal int Reference = -1;
        internal int FirstValue = -1;
        internal int SecondValue = -1;

        public PrimaryNodeRecord() { }

        internal void Parse(XmlReader reader)
        {
            this.Kind = ReadInt(reader, FN.C(42845));
            base.Id = ReadInt(reader, FN.C(42856));
            this.FirstValue = ReadInt(reader, FN.C(42875));
            this.SecondValue = ReadInt(reader, FN.C(42900));
            base.ReadItems(reader);
            reader.Close();
        }
    }

    class SecondaryNodeRecord : NodeRecord
    {
        internal int Kind = -1;

        public SecondaryNodeRecord() { }

        internal void Parse(XmlReader reader)
        {
            this.Kind = ReadInt(reader, FN.C(42845));
            base.Id = ReadInt(reader, FN.C(42856));
            base.ReadItems(reader);
            reader.Close();
        }
    }


    class ExtendedNodeRecord : NodeRecord
    {
        internal int Reference = -1;
        internal int FirstValue = -1;
        internal int SecondValue = -1;
        internal int ThirdValue = -1;

        public ExtendedNodeRecord() { }

        internal void Parse(XmlReader reader)
        {
            base.Id = ReadInt(reader, FN.C(42856));
            this.Reference = ReadInt(reader, FN.C(42931));
            this.FirstValue = ReadInt(reader, FN.C(42962));
            this.SecondValue = ReadInt(reader, FN.C(42975));
            this.ThirdValue = ReadInt(reader, FN.C(42988));
            base.ReadItems(reader);
            reader.Close();
        }
    }
}
