using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.IO;
using System.Linq;

namespace A
{
	internal class XmlNodeObject
	{
		#region Private fields

		/// <summary>
		/// Backing field for Children
		/// </summary>
		protected ArrayList m_children;

		/// <summary>
		/// Backing field for Attributes
		/// </summary>
		protected Hashtable m_attributes;

		/// <summary>
		/// Backing field for Parent
		/// </summary>
		protected XmlNodeObject m_parent;

		/// <summary>
		/// Backing field for Counter
		/// </summary>
		protected static int s_counter;

		/// <summary>
		/// Automatic name prefix
		/// </summary>
		private string m_namePrefix = HM.C(43298);
		#endregion

		#region Constructors
		/// <summary>
		/// Creates new instance of object.
		/// </summary>
		public XmlNodeObject()
		{
			this.Initialize();
		}

		/// <summary>
		/// Creates new instance of object with the given name.
		/// </summary>
		/// <param name="name">Name of the object.</param>
		public XmlNodeObject(string name)
		{
			this.Initialize();
			this.Name = name;
		}

		/// <summary>
		/// Initialize private fields for the object.
		/// </summary>
		protected void Initialize()
		{
			this.m_children = new ArrayList();
			this.m_attributes = new Hashtable();
			// Each instance gets a unique default name from a prefix and a static counter that is
			// shared across all instances. Formatting with a fixed culture keeps the digits the
			// same on every machine.
			this.Name = this.m_namePrefix.ToString(new System.Globalization.CultureInfo(HM.C(42928), false)) + s_counter.ToString(new System.Globalization.CultureInfo(HM.C(42928), false));
			s_counter++;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Object name, for referencing from other objects.
		/// </summary>
		public string Name
		{
			get
			{
				// Name is stored as an ordinary attribute, so it returns null if that attribute
				// has been removed.
				return (string)this.m_attributes[HM.C(42939)];
			}
			set
			{
				this.m_attributes[HM.C(42939)] = value;
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Fill object with necessary information and load child objects
		/// </summary>
		/// <param name="document">XMLDocument to read information from</param>
		/// <param name="element">Element this object is bound to</param>
		public virtual void ReadXml(XmlDocument document, XmlElement element)
		{
			// Attributes from the element overwrite existing entries with the same key, including
			// the generated Name.
			foreach (XmlAttribute attribute in element.Attributes)
			{
				this[attribute.Name] = attribute.Value;
			}
		}

		/// <summary>
		/// Create XMLElement for this object and store all necessary
		/// </summary>
		/// <param name="document">XMLDocument to created Element on.</param>
		/// <param name="parent">Element this element is bound to.</param>
		public virtual void WriteXml(XmlDocument document, XmlElement parent)
		{
			// The empty prefix with the document namespace places the element in the document's
			// default namespace.
			XmlElement element = document.CreateElement("", this.ElementName, document.NamespaceURI);
			foreach (string key in this.m_attributes.Keys)
			{
				// The attribute order follows Hashtable enumeration, which is not guaranteed to
				// match the order of insertion.
				element.SetAttribute(key, document.NamespaceURI, this.m_attributes[key].ToString());
			}
			foreach (object child in this.m_children)
			{
				((XmlNodeObject)child).WriteXml(document, element);
			}
			// A null parent makes this element the document root. A document accepts only one
			// root, so this works once per document.
			if (parent == null)
			{
				document.AppendChild(element);
			}
			else
			{
				parent.AppendChild(element);
			}
		}

		/// <summary>
		/// Gets text message represinting this object for debugging purposes.
		/// </summary>
		/// <returns>Text message containing elements name and attributes</returns>
		public override string ToString()
		{
			return HM.C(42944) + this.ElementName + HM.C(42947) + this.Name + HM.C(42958);
		}

		/// <summary>
		/// Create XML representing this object and its children
		/// </summary>
		/// <param name="withDeclaration">True if XML declaration should precede this element. False for no declaration</param>
		/// <returns></returns>
		public string ToXml(bool withDeclaration)
		{
			string xdecl = "";

			XmlDocument document = new XmlDocument();
			string name = HM.C(42965);
			// The root element is built here, not by WriteXml, so that it can carry the extra
			// attribute and the fallback handling below.
			XmlElement elem = document.CreateElement("", this.ElementName, document.NamespaceURI);
			XmlAttribute attr = document.CreateAttribute("", HM.C(43024), name);
			attr.Value = HM.C(43035);
			elem.Attributes.Append(attr);


			foreach (string key in this.m_attributes.Keys)
			{
				// If a key cannot be set as a namespaced attribute, it is written instead under a
				// plain name built from the namespace and the key.
				try
				{
					elem.SetAttribute(key, document.NamespaceURI, this.m_attributes[key].ToString());
				}
				catch (Exception)
				{
					// Fallthrough to generic attribute
					elem.SetAttribute(document.NamespaceURI + HM.C(43088) + key, this.m_attributes[key].ToString());
				}

			}

			foreach (object child in this.m_children)
			{
				((XmlNodeObject)child).WriteXml(document, elem);
			}

			document.AppendChild(elem);


			if (withDeclaration)
			{
				// The declaration text is computed from the finished document, so it must follow
				// AppendChild.
				xdecl = HG.I(document, document.DocumentElement);
			}

			MemoryStream ms = new MemoryStream();
			string sXMLString = null;
			XmlTextWriter writer = new XmlTextWriter(ms, new UTF8Encoding());

			writer.Formatting = Formatting.Indented;

			// Write XML DDL
			writer.WriteStartDocument(true);
			// The DOCTYPE is written before document.Save so it appears ahead of the root element.
			writer.WriteDocType(HM.C(43091), HM.C(43098), HM.C(43145), xdecl);

			document.Save(writer);

			byte[] binaryByteArray = ms.ToArray();
			// The bytes are decoded with UTF-8 to match the encoding given to the writer.
			sXMLString = System.Text.Encoding.UTF8.GetString(binaryByteArray, 0, binaryByteArray.Length);
			writer.Close();

			return sXMLString;
		}

		/// <summary>
		/// Add object to child objects of this object
		/// </summary>
		/// <param name="child">Object to add</param>
		public virtual void AddChild(XmlNodeObject child)
		{
			// A node may belong to only one parent. Adding a node that already has a parent
			// throws, even if that parent is this node.
			if (child.Parent != null)
			{
				throw new IG(HM.C(43242), child.ToString());
			}
			else
			{
				this.m_children.Add(child);
				child.m_parent = this;
			}
		}

		/// <summary>
		/// Add several objects to child objects of this object
		/// </summary>
		/// <param name="children">Objects to add</param>
		public virtual void AddChildren(params XmlNodeObject[] children)
		{
			// Children are added one at a time; if one throws, the ones before it stay attached.
			foreach (XmlNodeObject child in children)
			{
				this.AddChild(child);
			}
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Accessor to children collection
		/// </summary>
		public ArrayList Children
		{
			get
			{
				// The live list is returned, so changes made through it skip the parent check in
				// AddChild.
				return this.m_children;
			}
		}

		/// <summary>
		/// Accessor to attributes collection
		/// </summary>
		public Hashtable Attributes
		{
			get
			{
				return this.m_attributes;
			}
		}

		/// <summary>
		/// Parent object for this
		/// </summary>
		public XmlNodeObject Parent
		{
			get
			{
				return this.m_parent;
			}
		}

		/// <summary>
		/// Indexer to return attribute values.
		/// </summary>
		/// <param name="name">Name of the attribute</param>
		/// <returns>Value of the attribute</returns>
		public object this[string name]
		{
			get
			{
				return this.m_attributes[name];
			}

			set
			{
				this.m_attributes[name] = value;
			}
		}

		/// <summary>
		/// Element name typically defined by deriving classes
		/// </summary>
		public virtual string ElementName
		{
			get
			{
				return HM.C(43295);
			}
		}
		#endregion
	}
}
