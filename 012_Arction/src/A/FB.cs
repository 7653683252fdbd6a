using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace A
{
    internal class FB
    {
        /// <summary>
        /// Child nodes in insertion order; J and V emit them in this order.
        /// </summary>
        protected ArrayList A;
        /// <summary>
        /// Attribute values by name, either strings read from XML or typed objects set through
        /// properties; serialization calls ToString on each either way.
        /// </summary>
        protected Hashtable B;
        protected FB C;
        /// <summary>
        /// Shared by every instance of FB and its subclasses, so default ids keep rising across all
        /// nodes: the first node gets 0, the next 1, and so on.
        /// </summary>
        protected static int F;

        public FB()
        {
            T();
        }
        
        public FB( string id )
        {
            // T runs first and uses up a counter value; the given id then overwrites that default.
            T();
            U = id;
        }

        static FB()
        {
            F = 0;
        }

        /// <summary>
        /// Creates fresh collections, so calling it again on a live node drops its children and
        /// attributes and gives it a new id.
        /// </summary>
        protected void T()	
        {
            this.A = new ArrayList( );
            B = new Hashtable();
            // The counter is formatted with an explicitly built culture that ignores user
            // overrides, not with the thread's current culture.
            U = F.ToString((IFormatProvider)new CultureInfo(DK.B(11155), false)) ;
            F ++ ;
        }

        public string U	
        {
            get
            {
                return (string)B[DK.B(13672)];
            }
            set
            {
                B[DK.B(13672)] = value;
            }
        }

        public virtual void I(XmlDocument doc, XmlElement element) 
        {
            foreach (XmlAttribute ia in element.Attributes)
            {
                // Every attribute is stored as a string under its own name. Typed values come back
                // through subclass overrides, or through ReadEdAttribute and ReadUAttribute on read.
                this[ia.Name] = ia.Value;
            }
        }

        /// <summary>
        /// Reads the ED stored under key. A value read from XML is still the attribute's text; it
        /// is parsed once and cached back in its typed form.
        /// </summary>
        protected ED ReadEdAttribute(string key)
        {
            object value = B[key];
            if (value is string)
            {
                value = new ED((string) value);
                B[key] = value;
            }
            return (ED) value;
        }

        /// <summary>
        /// Reads the U stored under key, parsing text read from XML as ReadEdAttribute does.
        /// </summary>
        protected U ReadUAttribute(string key)
        {
            object value = B[key];
            if (value is string)
            {
                value = new U((string) value);
                B[key] = value;
            }
            return (U) value;
        }

        public virtual void J (XmlDocument doc, XmlElement parent)	
        {
            XmlElement ie = doc.CreateElement( "", M, doc.NamespaceURI ) ;
            // Hashtable enumeration order is unspecified, so the order of attributes in the output
            // can vary.
            foreach (string ids in this.B.Keys )
            {
                ie.SetAttribute (ids, doc.NamespaceURI, this.B[ids].ToString());
            }

            foreach(FB fbIt in this.A) fbIt.J(doc, ie);

            // With no parent, the element becomes the document root; XmlDocument allows only one
            // root element.
            if (parent == null)
                doc.AppendChild (ie);
            else
                parent.AppendChild (ie);
        }

        public override string ToString()
        {
            return DK.B(13677) 
                + M 
                + DK.B(13680) 
                + U 
                + DK.B(13691);
        }

        public string V( bool bWithInternalSubset )
        {
            string etnVal2;
            string s2 = "";
            XmlDocument iVal1 = new System.Xml.XmlDocument();
            string s = DK.B(13698);
            XmlElement iTemp1 = iVal1.CreateElement( "", M, iVal1.NamespaceURI ) ;
            // This extra attribute in namespace s is added before the hashtable attributes and is
            // not stored in B.
            XmlAttribute xa2 = iVal1.CreateAttribute( "", DK.B(13757), s);
            xa2.Value = DK.B(13768);
            iTemp1.Attributes.Append( xa2 );

            foreach (string im2 in B.Keys )
            {
                iTemp1.SetAttribute (im2, iVal1.NamespaceURI, B[im2].ToString());
            }

            foreach(FB fbIt2 in this.A)
            {
                fbIt2.J (iVal1, iTemp1);
            }

            iVal1.AppendChild( iTemp1 );

            // When requested, VG.G supplies the internal subset passed to WriteDocType; otherwise
            // the subset stays empty.
            if (bWithInternalSubset)
                s2 = VG.G( iVal1, iVal1.DocumentElement );

            System.IO.MemoryStream 
                mis = new System.IO.MemoryStream ();
            System.Xml.XmlTextWriter iTemp3 
                = new System.Xml.XmlTextWriter ( mis, new System.Text.UTF8Encoding() );

            iTemp3.Formatting = System.Xml.Formatting.Indented;

            // Passing true marks the XML declaration as standalone.
            iTemp3.WriteStartDocument( true );
            iTemp3.WriteDocType (DK.B(13821), DK.B(13828), DK.B(13875), s2 ) ;
            
            iVal1.Save( iTemp3 );

            // The stream bytes are decoded back to text, so the result starts with the XML
            // declaration followed by the doctype.
            byte [] arruch2 = mis.ToArray();
            etnVal2 = System.Text.Encoding.UTF8.GetString( arruch2 , 0, arruch2.Length );

            iTemp3.Close () ;

            return etnVal2 ;
        }

        public virtual void K(FB  child)
        {
            // A node may have only one parent; adding a child that is already attached throws VI
            // with the child's description.
            if( child.CB != null )
                throw new VI(DK.B(13972) , child.ToString() ) ;

            this.A.Add(child);
            child.C = this ;
        }

        public virtual void L( params FB [] children )
        {

            // Each child goes through K, so a failure stops partway and leaves the earlier
            // children attached.
            foreach( FB da in children) K(da);
        }

        /// <summary>
        /// Returns the live list, so additions made through it skip K's parent check and leave C
        /// unset.
        /// </summary>
        public ArrayList AB
        {
            get
            {
                return this.A;
            }
        }

        public Hashtable BB
        {
            get
            {
                return B;
            }
        }

        public FB CB
        {
            get
            {
                return C;
            }
        }

        /// <summary>
        /// IndexerName exposes this indexer as DB to other .NET languages; it reads and writes the
        /// same table as B.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("DB")]
        public object this[string key]
        {
            get
            {
                return B[key];
            }
            set
            {
                B[key] = value;
            }
        }

        /// <summary>
        /// Element name used by J and V; subclasses override it to give their own tag.
        /// </summary>
        public virtual string M
        {
            get
            {
                return DK.B(14025);
            }
        }
    }
}
