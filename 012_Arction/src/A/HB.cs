using System.Xml;

namespace A
{
    internal class HB : FB
    {
        public HB()
            : base()	{}

        public HB(string id)
            : base( id )	{}

        public override void I(XmlDocument doc, XmlElement element)
        {
            foreach (XmlAttribute ia in element.Attributes)
            {
                // Attributes other than the two typed keys stay raw strings, as in the base class.
                if (ia.Name == DK.B(14095))
                    GB = new OG(ia.Value);

                else if (ia.Name == DK.B(14106))
                    ar = new U(ia.Value);

                else
                    this[ia.Name] = ia.Value;
            }
        }

        public override void J(XmlDocument doc, XmlElement parent)
        {
            System.Xml.XmlElement ie = doc.CreateElement("", M, doc.NamespaceURI);
            foreach( string ids in this.B.Keys )
            {
                // The two typed keys go through the helper writers, and every other key is written
                // as text.
                if (ids == DK.B(14095))
                    WriteGBAttribute(doc, ie, this.B[ids]);

                else if (ids == DK.B(14106))
                    WriteArAttribute(doc, ie, this.B[ids]);
                
                else
                    ie.SetAttribute( ids, doc.NamespaceURI, this.B[ids].ToString());
            }

            foreach (FB fbIt in this.A)
                fbIt.J (doc, ie);

            if (parent == null)
                doc.AppendChild( ie );
            else
                parent.AppendChild( ie );
        }

        public OG GB
        {
            get
            {
                object iTemp1 = B[ DK.B(14095) ] ;
                OG etnRet1 = null;
                
                // Reading a missing value stores a new default OG, so J will then write this
                // attribute even though it was never set.
                if (iTemp1 == null)
                {
                    etnRet1 = new OG();
                    B[ DK.B(14095) ] = etnRet1;
                    return etnRet1;
                }
                
                // The type test is exact, so any other object, including text from the indexer, is
                // rebuilt from its ToString and cached.
                if (iTemp1.GetType() == typeof( OG ))
                    return (OG) iTemp1;
                
                etnRet1 = new OG(iTemp1.ToString());
                B[ DK.B(14095) ] = etnRet1;
                
                return etnRet1;
            }

            set
            {
                B[ DK.B(14095) ] = value;
            }
        }

        public U ar
        {
            get
            {
                object iTemp1 = B[ DK.B(14106) ] ;
                
                U etnRet1 = null;
                
                // Same lazy default as GB: reading ar adds the key to B.
                if (iTemp1 == null)
                {
                    etnRet1 = new U();
                    B[ DK.B(14106) ] = etnRet1;
            
                    return etnRet1;
                }
                
                if (iTemp1.GetType() == typeof( U ))
                    return (U) iTemp1;
                
                etnRet1 = new U(iTemp1.ToString());
                B[DK.B(14106) ] = etnRet1;
                
                return etnRet1;
            }

            set
            {
                B[DK.B(14106)] = value;
            }
        }

        private void WriteGBAttribute (XmlDocument doc, XmlElement elm, object val)
        {            
            // Values that are not OG, such as text stored through the indexer, are written as they
            // are.
            if (val.GetType() != typeof(OG))
            {
                elm.SetAttribute( DK.B(14095), doc.NamespaceURI, val.ToString());
                return;
            }

            OG guid = (OG) val;
            elm.SetAttribute( DK.B(14095), doc.NamespaceURI, guid.ToString());
            doc.CreateEntityReference( DK.B(14125) );
        }

        private void WriteArAttribute(XmlDocument doc, XmlElement elm, object val)
        {
            elm.SetAttribute( DK.B(14106), doc.NamespaceURI, val.ToString());
        }
    }
}
