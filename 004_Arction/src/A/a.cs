/*
 * Holds node classes whose named values live in the shared keyed store B inherited from UC, and
 * moves that store to and from XML attributes. WC.L fills the store from an element's attributes,
 * turning two known keys into SD and EE objects and leaving every other value as raw text. WC.M
 * writes the store back as attributes of a new element named by Q, then recurses into the child
 * nodes in A. Typed getters in WC, XC and ZC parse a raw text value on first read and put the
 * typed object back under the same key, so later reads and writes see the parsed form.
 */
using System.Xml;
namespace A
{
    /// <summary>
    /// Base for nodes that carry an SD value and an EE value beside their free-form attributes; the
    /// name constructor only forwards to UC.
    /// </summary>
    internal class WC : UC
    {
        public WC()
        {
        }

        public WC(string name) : base(name)
        {
        }

        /// <summary>
        /// Only attributes are read here; child elements of element are not visited, so A is left
        /// as it is.
        /// </summary>
        public override void L(XmlDocument document, XmlElement element)
        {
            foreach (XmlAttribute xmlAttribute in element.Attributes)
            {
                if (xmlAttribute.Name == TI.B(7432))
                {
                    this.EB = new SD(xmlAttribute.Value);
                }
                else if (xmlAttribute.Name == TI.B(7443))
                {
                    this.FB = new EE(xmlAttribute.Value);
                }
                else
                {
                    // Unrecognised attributes keep their text, and typed getters such as
                    // ReadJeAttribute parse them later on demand.
                    this[xmlAttribute.Name] = xmlAttribute.Value;
                }
            }
        }

        /// <summary>
        /// With a null parent the new element becomes the document's root, so a node tree is
        /// written by calling M on its top node with null.
        /// </summary>
        public override void M(XmlDocument document, XmlElement parent)
        {
            // The element takes the document's namespace and the tag name the subclass gives
            // through Q.
            XmlElement xmlElement = document.CreateElement("", this.Q, document.NamespaceURI);
            foreach (string text in this.B.Keys)
            {
                if (text == TI.B(7432))
                {
                    this.WriteSdAttribute(document, xmlElement, this.B[text]);
                }
                else if (text == TI.B(7443))
                {
                    this.WriteEeAttribute(document, xmlElement, this.B[text]);
                }
                else
                {
                    // Any other value is written through its ToString, so a JE cached by a getter
                    // is saved in whatever text form JE.ToString produces.
                    xmlElement.SetAttribute(text, document.NamespaceURI, this.B[text].ToString());
                }
            }
            // Children are written only after all of this element's attributes are set, each
            // appended under the new element.
            foreach (UC uc in this.A)
            {
                uc.M(document, xmlElement);
            }
            // Appending to the document happens after the children are attached, so the whole
            // subtree arrives in one step.
            if (parent == null)
            {
                document.AppendChild(xmlElement);
                return;
            }
            parent.AppendChild(xmlElement);
        }

        /// <summary>
        /// A missing entry gets a new default SD stored in its place, so reading EB also adds the
        /// key, and M will then write it.
        /// </summary>
        public SD EB
        {
            get
            {
                object obj = this.B[TI.B(7432)];
                SD sd;
                if (obj == null)
                {
                    sd = new SD();
                    this.B[TI.B(7432)] = sd;
                    return sd;
                }
                // The check is for the exact type, so a value of a type derived from SD is parsed
                // again from its text.
                if (obj.GetType() == typeof(SD))
                {
                    return (SD)obj;
                }
                // Text loaded by L, for example, is parsed once here and replaced by the SD, so
                // the text is not parsed again.
                sd = new SD(obj.ToString());
                this.B[TI.B(7432)] = sd;
                return sd;
            }
            set
            {
                this.B[TI.B(7432)] = value;
            }
        }

        /// <summary>
        /// Follows the same lazy parse-and-cache rule as EB, keyed by the EE attribute.
        /// </summary>
        public EE FB
        {
            get
            {
                object obj = this.B[TI.B(7443)];
                EE ee;
                if (obj == null)
                {
                    ee = new EE();
                    this.B[TI.B(7443)] = ee;
                    return ee;
                }
                if (obj.GetType() == typeof(EE))
                {
                    return (EE)obj;
                }
                ee = new EE(obj.ToString());
                this.B[TI.B(7443)] = ee;
                return ee;
            }
            set
            {
                this.B[TI.B(7443)] = value;
            }
        }

        /// <summary>
        /// Reads the JE stored under key. A value read from XML is still the attribute's text; it
        /// is parsed once and cached back in its typed form, as EB does.
        /// </summary>
        internal static JE ReadJeAttribute(UC node, string key)
        {
            object value = node[key];
            if (value is string)
            {
                value = new JE((string)value);
                node[key] = value;
            }
            // A value that is neither a string nor a JE makes this cast throw
            // InvalidCastException, and unlike EB no default is created for a missing key.
            return (JE)value;
        }

        /// <summary>
        /// The text written is whatever SD.ToString returns, and L later passes that same text to
        /// the SD(string) constructor.
        /// </summary>
        private void WriteSdAttribute(XmlDocument document, XmlElement element, object value)
        {
            if (value.GetType() != typeof(SD))
            {
                element.SetAttribute(TI.B(7432), document.NamespaceURI, value.ToString());
                return;
            }
            SD sd = (SD)value;
            element.SetAttribute(TI.B(7432), document.NamespaceURI, sd.ToString());
            document.CreateEntityReference(TI.B(7462));
        }

        /// <summary>
        /// Both raw text and a cached EE are written through ToString, so no type check is needed.
        /// </summary>
        private void WriteEeAttribute(XmlDocument document, XmlElement element, object value)
        {
            element.SetAttribute(TI.B(7443), document.NamespaceURI, value.ToString());
        }
    }
    /// <summary>
    /// A WC node whose tag name comes from Q and that adds four JE values stored under their own
    /// keys.
    /// </summary>
    internal class XC : WC
    {
        public XC()
        {
        }

        /// <summary>
        /// Each argument goes through a setter, so the four keys are in the store before M is
        /// called.
        /// </summary>
        public XC(JE first, JE second, JE third, JE fourth)
        {
            this.IB = first;
            this.JB = second;
            this.KB = third;
            this.LB = fourth;
        }

        public override string Q
        {
            get
            {
                return TI.B(7473);
            }
        }

        public JE IB
        {
            get
            {
                return WC.ReadJeAttribute(this, TI.B(7488));
            }
            set
            {
                this.B[TI.B(7488)] = value;
            }
        }

        public JE JB
        {
            get
            {
                return WC.ReadJeAttribute(this, TI.B(7493));
            }
            set
            {
                this.B[TI.B(7493)] = value;
            }
        }

        public JE KB
        {
            get
            {
                return WC.ReadJeAttribute(this, TI.B(7498));
            }
            set
            {
                this.B[TI.B(7498)] = value;
            }
        }

        public JE LB
        {
            get
            {
                return WC.ReadJeAttribute(this, TI.B(7503));
            }
            set
            {
                this.B[TI.B(7503)] = value;
            }
        }
    }
    /// <summary>
    /// Derives from UC directly, not from WC, so it has no EB or FB, but it still uses
    /// WC.ReadJeAttribute to parse its JE values.
    /// </summary>
    internal class ZC : UC
    {
        public ZC()
        {
        }

        /// <summary>
        /// The order differs from the letters: the first two arguments set OB and PB, and the last
        /// two set MB and NB.
        /// </summary>
        public ZC(JE first, JE second, JE third, JE fourth)
        {
            this.OB = first;
            this.PB = second;
            this.MB = third;
            this.NB = fourth;
        }

        public override string Q
        {
            get
            {
                return TI.B(7508);
            }
        }

        public JE MB
        {
            get
            {
                return WC.ReadJeAttribute(this, TI.B(7521));
            }
            set
            {
                this.B[TI.B(7521)] = value;
            }
        }

        public JE NB
        {
            get
            {
                return WC.ReadJeAttribute(this, TI.B(7532));
            }
            set
            {
                this.B[TI.B(7532)] = value;
            }
        }

        public JE OB
        {
            get
            {
                return WC.ReadJeAttribute(this, TI.B(7545));
            }
            set
            {
                this.B[TI.B(7545)] = value;
            }
        }

        public JE PB
        {
            get
            {
                return WC.ReadJeAttribute(this, TI.B(7548));
            }
            set
            {
                this.B[TI.B(7548)] = value;
            }
        }

        /// <summary>
        /// No parsing happens here; a null entry casts to null, and a stored value that is not a
        /// string makes the cast throw.
        /// </summary>
        public string QB
        {
            get
            {
                return (string)this.B[TI.B(7551)];
            }
            set
            {
                this.B[TI.B(7551)] = value;
            }
        }

        public string RB
        {
            get
            {
                return (string)this.B[TI.B(7570)];
            }
            set
            {
                this.B[TI.B(7570)] = value;
            }
        }

        public string SB
        {
            get
            {
                return (string)this.B[TI.B(7593)];
            }
            set
            {
                this.B[TI.B(7593)] = value;
            }
        }
    }
}
