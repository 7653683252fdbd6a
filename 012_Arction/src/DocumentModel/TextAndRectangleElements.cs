/*
 * Defines the document tree's text node and its text, text-span, text-reference and rectangle
 * elements, plus a small data holder. Each element property reads and writes an entry in the
 * inherited Attributes collection. The key for each entry comes from ResourceStrings.Get with a
 * numeric ID. A property name uses the same ID in every class, so X, Y, DX and the others map to
 * the same attribute key in each class. Text content does not live in attributes. It is a TextNode
 * child that serializes itself as an XmlText node and refuses children.
 */
namespace DocumentModel
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Xml;

    #endregion

    /// <summary>
    /// Plain holder with public fields and no behaviour. StartIndex and EndIndex start at -1 rather
    /// than 0, so a fresh instance can be told apart from one whose index was set to 0. Items
    /// starts as an empty list, not null.
    /// </summary>
    internal class ElementInfo
    {
        internal string DisplayName = null;

        internal string TypeNames = null;

        internal int StartIndex = -1;

        internal int EndIndex = -1;

        internal List<AttributeDescriptor> Items = new List<AttributeDescriptor>();
    }

    /// <summary>
    /// Leaf node that carries a raw string. It accepts no children, and it can be written only
    /// through WriteNode, never as an element.
    /// </summary>
    internal class TextNode : DocumentNode
    {
        #region Private data

        private String m_text;

        #endregion

        #region Ctors

        public TextNode()
        {
        }

        /// <summary>
        /// Goes through the Text property, which stores the string as given, null included.
        /// </summary>
        public TextNode(String ptext)
        {
            this.Text = ptext;
        }

        #endregion

        #region Public API

        /// <summary>
        /// The name comes from the resource table, so it is not a literal in the code.
        /// </summary>
        public override String ElementName
        {
            get
            {
                return ResourceStrings.Get(54275);
            }
        }

        /// <summary>
        /// Adding any child always throws, which keeps text nodes as leaves of the tree.
        /// </summary>
        public override void AddChild(DocumentNode pchild)
        {
            throw new DocumentException(ResourceStrings.Get(54338));
        }

        /// <summary>
        /// The params overload throws too, even for an empty array.
        /// </summary>
        public override void AddChildren(params DocumentNode[] pchildren)
        {
            throw new DocumentException(ResourceStrings.Get(54338));
        }

        public String Text
        {
            get
            {
                return this.m_text;
            }
            set
            {
                this.m_text = value;
            }
        }

        /// <summary>
        /// A text node has no element form, so this always throws. Callers must use WriteNode.
        /// </summary>
        public override void WriteElement(XmlDocument pdocument, XmlElement pparent)
        {
            throw new DocumentException(ResourceStrings.Get(54401), "");
        }

        /// <summary>
        /// Creates an XmlText from the stored string and attaches it to pparent. When pparent is
        /// null, the node is appended directly to the document.
        /// </summary>
        public override void WriteNode(XmlDocument pdocument, XmlElement pparent)
        {
            XmlText t = pdocument.CreateTextNode(this.m_text);

            if (pparent == null)
            {
                pdocument.AppendChild(t);
                return;
            }
            pparent.AppendChild(t);
        }
        #endregion
    }

    /// <summary>
    /// Text element whose content is a single TextNode at Children[0]. Positioning and layout
    /// values are stored as attributes.
    /// </summary>
    internal class TextElement : DocumentElement, ITextElement
    {
        #region Ctors

        /// <summary>
        /// Adds no TextNode. Text can only be read or set after a TextNode has been placed at
        /// Children[0].
        /// </summary>
        public TextElement()
        {
        }

        /// <summary>
        /// Wraps the string in a TextNode and adds it as the first child, which is what the Text
        /// property expects.
        /// </summary>
        public TextElement(String ptext)
        {
            TextNode xtemp = new TextNode(ptext);

            this.AddChild(xtemp);
        }

        /// <summary>
        /// Converts the float coordinates with Length.FromValue and stores them as the X and Y
        /// attributes.
        /// </summary>
        public TextElement(String ptext, float x, float y)
        {
            TextNode xtemp = new TextNode(ptext);

            this.AddChild(xtemp);

            this.X = Length.FromValue(x);
            this.Y = Length.FromValue(y);
        }

        #endregion

        #region Public API

        public override String ElementName
        {
            get
            {
                return ResourceStrings.Get(54647);
            }
        }

        /// <summary>
        /// Reads the attribute and casts it to Length. A value of another type stored under the
        /// same key fails this cast on read.
        /// </summary>
        public Length DX
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54656)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54656)] = value;
            }
        }

        public Length DY
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54661)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54661)] = value;
            }
        }

        public Length X
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14167)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14167)] = value;
            }
        }

        public Length Y
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14170)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14170)] = value;
            }
        }
        /// <summary>
        /// Stored as a ValueList, so it can hold several values, unlike the single-Length
        /// properties.
        /// </summary>
        public ValueList Rotate
        {
            get
            {
                return (ValueList)this.Attributes[ResourceStrings.Get(11051)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(11051)] = value;
            }
        }

        public Length TextLength
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54666)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54666)] = value;
            }
        }

        /// <summary>
        /// Stored as a plain string. No check limits its content.
        /// </summary>
        public String LengthAdjust
        {
            get
            {
                return (String)this.Attributes[ResourceStrings.Get(54687)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54687)] = value;
            }
        }

        /// <summary>
        /// Requires Children[0] to be a TextNode. Setting it changes that node in place and does
        /// not add a new child.
        /// </summary>
        public String Text
        {
            get
            {
                return ((TextNode)this.Children[0]).Text;
            }
            set
            {
                ((TextNode)this.Children[0]).Text = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Has the same attributes and child layout as TextElement. The two classes differ only in
    /// ElementName.
    /// </summary>
    internal class TextSpanElement : DocumentElement, ITextElement
    {
        #region Ctors

        public TextSpanElement()
        {
        }

        /// <summary>
        /// Adds the TextNode child that the Text property relies on.
        /// </summary>
        public TextSpanElement(String ptext)
        {
            TextNode xtemp = new TextNode(ptext);

            this.AddChild(xtemp);
        }

        public TextSpanElement(String ptext, float x, float y)
        {
            TextNode xtemp = new TextNode(ptext);

            this.AddChild(xtemp);

            this.X = Length.FromValue(x);
            this.Y = Length.FromValue(y);
        }

        #endregion

        #region Public API


        public override String ElementName
        {
            get
            {
                return ResourceStrings.Get(54712);
            }
        }

        public Length DX
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54656)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54656)] = value;
            }
        }

        public Length DY
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54661)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54661)] = value;
            }
        }

        public Length X
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14167)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14167)] = value;
            }
        }

        public Length Y
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14170)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14170)] = value;
            }
        }

        public ValueList Rotate
        {
            get
            {
                return (ValueList)this.Attributes[ResourceStrings.Get(11051)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(11051)] = value;
            }
        }

        public Length TextLength
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54666)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54666)] = value;
            }
        }

        public String LengthAdjust
        {
            get
            {
                return (String)this.Attributes[ResourceStrings.Get(54687)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54687)] = value;
            }
        }

        public String Text
        {
            get
            {
                return ((TextNode)this.Children[0]).Text;
            }
            set
            {
                ((TextNode)this.Children[0]).Text = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Text element that points at another element through the Reference attribute. Unlike the
    /// other text elements, its constructors store the string as Reference and add no TextNode
    /// child.
    /// </summary>
    internal class TextReferenceElement : DocumentElement, IReferenceElement
    {
        #region Ctors

        public TextReferenceElement()
        {
        }

        /// <summary>
        /// The string becomes the Reference attribute, not the text content. Text still needs a
        /// TextNode at Children[0], which this constructor does not create.
        /// </summary>
        public TextReferenceElement(String ptext)
        {
            this.Reference = ptext;
        }

        public TextReferenceElement(String ptext, float x, float y)
        {
            this.Reference = ptext;

            this.X = Length.FromValue(x);
            this.Y = Length.FromValue(y);
        }

        #endregion

        #region Public API

        public override String ElementName
        {
            get
            {
                return ResourceStrings.Get(54723);
            }
        }

        public Length DX
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54656)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54656)] = value;
            }
        }

        public Length DY
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54661)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54661)] = value;
            }
        }

        public Length X
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14167)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14167)] = value;
            }
        }

        public Length Y
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14170)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14170)] = value;
            }
        }
        public ValueList Rotate
        {
            get
            {
                return (ValueList)this.Attributes[ResourceStrings.Get(11051)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(11051)] = value;
            }
        }

        public Length TextLength
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(54666)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54666)] = value;
            }
        }

        public String LengthAdjust
        {
            get
            {
                return (String)this.Attributes[ResourceStrings.Get(54687)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(54687)] = value;
            }
        }

        /// <summary>
        /// Same Children[0] rule as the other text elements. No constructor here satisfies it.
        /// </summary>
        public String Text
        {
            get
            {
                return ((TextNode)this.Children[0]).Text;
            }
            set
            {
                ((TextNode)this.Children[0]).Text = value;
            }
        }

        /// <summary>
        /// The getter builds a new ElementReference around this element on every read. The setter
        /// passes this element to value.ApplyTo, so a null value throws NullReferenceException.
        /// </summary>
        public ElementReference ReferenceTarget
        {
            get
            {
                return new ElementReference(this);
            }
            set
            {
                value.ApplyTo(this);
            }
        }


        /// <summary>
        /// Raw reference string, kept under its own attribute key, separate from the text content.
        /// </summary>
        public String Reference
        {
            get
            {
                return (String)this.Attributes[ResourceStrings.Get(14173)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14173)] = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Rectangle stored as four edge coordinates, not as an origin plus a size.
    /// </summary>
    internal class RectangleElement : DocumentElement
    {
        #region Ctors

        public RectangleElement()
        {
        }

        /// <summary>
        /// The arguments are stored as given, with no width or height computed or checked. For
        /// example, left=10, top=20, right=110, bottom=70 sets X=10, Y=20, Right=110 and Bottom=70.
        /// A right value less than left is kept as it is.
        /// </summary>
        public RectangleElement(Length left, Length top, Length right, Length bottom)
        {
            this.X = left;
            this.Y = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        #endregion

        #region Public API

        public override String ElementName
        {
            get
            {
                return ResourceStrings.Get(54732);
            }
        }

        /// <summary>
        /// Right edge coordinate, stored under its own key separate from X.
        /// </summary>
        public Length Right
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14143)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14143)] = value;
            }
        }

        /// <summary>
        /// Bottom edge coordinate, the vertical counterpart of Right.
        /// </summary>
        public Length Bottom
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14154)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14154)] = value;
            }
        }

        /// <summary>
        /// Uses the same attribute key as X on the text elements, so the left edge and a text
        /// position share one attribute name.
        /// </summary>
        public Length X
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14167)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14167)] = value;
            }
        }

        public Length Y
        {
            get
            {
                return (Length)this.Attributes[ResourceStrings.Get(14170)];
            }
            set
            {
                this.Attributes[ResourceStrings.Get(14170)] = value;
            }
        }
        #endregion
    }
}
