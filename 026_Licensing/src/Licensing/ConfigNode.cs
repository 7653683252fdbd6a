/*
 * Holds a small tree read from XML: each node keeps a name, a child list and an attribute map of
 * names to string values, the last two created on first access. FromXml walks an XmlReader once
 * with a stack of open nodes, attaching each new node to a parent taken from that stack and
 * pushing it unless it is empty; the other handled node type removes an entry. The node returned
 * is an unnamed container first placed on the stack. The typed GetAttribute overloads parse the
 * stored string and fall back to the caller's default on any failure.
 */
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace Licensing
{
	internal class ConfigNode
	{
		internal string Name;

		internal ArrayList Children = null;

		internal Hashtable AttributeMap = null;

		internal ConfigNode()
		{
		}

		public override string ToString()
		{
			return this.Name;
		}

		internal bool HasChildren
		{
			get
			{
				if (this.Children != null)
				{
					return this.Children.Count > BlobReader.ReadInt32(19841);
				}
				// With no list yet, the answer comes from a BlobReader value, not from a count.
				return BlobReader.ReadInt32(19845) != 0;
			}
		}

		/// <summary>
		/// Reading this allocates the list, after which HasChildren takes the count branch instead.
		/// </summary>
		internal ArrayList ChildNodes
		{
			get
			{
				if (this.Children == null)
				{
					this.Children = new ArrayList();
				}
				return this.Children;
			}
		}

		internal ConfigNode FirstChild
		{
			get
			{
				// Null when no list exists or its count is below the threshold; the as cast also
				// yields null for a non-ConfigNode entry.
				if (this.Children != null && this.Children.Count >= BlobReader.ReadInt32(19849))
				{
					return this.Children[BlobReader.ReadInt32(19853)] as ConfigNode;
				}
				return null;
			}
		}

		internal ConfigNode LastChild
		{
			get
			{
				if (this.Children != null && this.Children.Count >= BlobReader.ReadInt32(19857))
				{
					return this.Children[this.Children.Count - BlobReader.ReadInt32(19861)] as ConfigNode;
				}
				return null;
			}
		}

		internal Hashtable Attributes
		{
			get
			{
				// Getters below check AttributeMap directly, so they never allocate it.
				if (this.AttributeMap == null)
				{
					this.AttributeMap = new Hashtable();
				}
				return this.AttributeMap;
			}
		}

		internal static ConfigNode FromXml(XmlReader reader)
		{
			ArrayList stack = new ArrayList();
			stack.Add(new ConfigNode());
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;
				if ((int)nodeType == BlobReader.ReadInt32(19865))
				{
					// Captured before moving onto attributes, because afterwards IsEmptyElement
					// describes the attribute node rather than the element.
					bool isEmptyElement = reader.IsEmptyElement;
					ConfigNode node = new ConfigNode();
					node.Name = reader.Name;
					if (reader.HasAttributes)
					{
						reader.MoveToFirstAttribute();
						// Hashtable.Add throws on a duplicate key, so two attributes sharing a
						// local name under different prefixes make FromXml throw.
						node.Attributes.Add(reader.LocalName, reader.Value);
						while (reader.MoveToNextAttribute())
						{
							node.Attributes.Add(reader.LocalName, reader.Value);
						}
					}
					ConfigNode parent = stack[stack.Count - BlobReader.ReadInt32(19873)] as ConfigNode;
					parent.ChildNodes.Add(node);
					// An empty element has no matching end node, so it is attached but never
					// pushed.
					if (isEmptyElement)
					{
						continue;
					}
					stack.Add(node);
				}
				else if ((int)nodeType == BlobReader.ReadInt32(19869))
				{
					stack.RemoveAt(stack.Count - BlobReader.ReadInt32(19877));
				}
			}
			return stack[BlobReader.ReadInt32(19881)] as ConfigNode;
		}

		/// <summary>
		/// Searches direct children only, with an exact case-sensitive name match; returns an empty
		/// list rather than null.
		/// </summary>
		internal ArrayList FindByName(string name)
		{
			ArrayList arrayList = new ArrayList();
			if (this.Children == null)
			{
				return arrayList;
			}
			foreach (object obj in this.Children)
			{
				ConfigNode node = (ConfigNode)obj;
				if (node.Name == name)
				{
					arrayList.Add(node);
				}
			}
			return arrayList;
		}

		internal int GetAttribute(string name, int defaultValue)
		{
			int result = defaultValue;
			try
			{
				if (this.AttributeMap != null)
				{
					object obj = this.AttributeMap[name];
					if (obj != null)
					{
						// Uses invariant formatting; for example "12" gives 12, while "abc" or
						// "3000000000" (overflow) throw and leave the default.
						result = int.Parse((string)obj, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			}
			catch
			{
			}
			return result;
		}

		internal long GetAttribute(string name, long defaultValue)
		{
			long result = defaultValue;
			try
			{
				if (this.AttributeMap != null)
				{
					object obj = this.AttributeMap[name];
					if (obj != null)
					{
						result = long.Parse((string)obj, (System.Globalization.NumberStyles)BlobReader.ReadInt32(19885), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			}
			catch
			{
			}
			return result;
		}

		internal float GetAttribute(string name, float defaultValue)
		{
			float result = defaultValue;
			try
			{
				if (this.AttributeMap != null)
				{
					object obj = this.AttributeMap[name];
					if (obj != null)
					{
						result = float.Parse((string)obj, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			}
			catch
			{
			}
			return result;
		}

		internal System.DateTime GetAttribute(string name, System.DateTime defaultValue)
		{
			System.DateTime result = defaultValue;
			try
			{
				if (this.AttributeMap != null)
				{
					object obj = this.AttributeMap[name];
					if (obj != null)
					{
						// The attribute holds a tick count; text that doesn't parse, or ticks
						// outside the DateTime range, leave the default.
						long ticks = long.Parse((string)obj, (System.Globalization.NumberStyles)BlobReader.ReadInt32(19889), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
						result = new System.DateTime(ticks);
					}
				}
			}
			catch
			{
			}
			return result;
		}

		internal bool GetAttribute(string name, bool defaultValue)
		{
			bool result = defaultValue;
			try
			{
				if (this.AttributeMap != null)
				{
					object obj = this.AttributeMap[name];
					if (obj != null)
					{
						// bool.Parse accepts "True" or "false" in any case, but "1" throws and
						// keeps the default.
						result = bool.Parse((string)obj);
					}
				}
			}
			catch
			{
			}
			return result;
		}

		internal string GetAttribute(string name, string defaultValue)
		{
			string text = defaultValue;
			try
			{
				if (this.AttributeMap != null)
				{
					object obj = this.AttributeMap[name];
					if (obj != null)
					{
						// A non-string value placed in the map makes this cast throw, which is
						// caught and leaves the default.
						text = (string)obj;
					}
				}
			}
			catch
			{
			}
			return text;
		}
	}
}
