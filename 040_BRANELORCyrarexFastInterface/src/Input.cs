using System;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;
using System.IO;
using BRANELOR.Cyrarex.Core;

namespace BRANELOR.Cyrarex.FastInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerDisplayAttribute("Input: {Name}")]
    public class Input : SingleEntry, ITypedEntry, ISingleMappable 
    {
        public override void Write(StreamWriter sw)
        {
            string valueString              = GetValueString(this.Value, this.Type, this.AllowDefault, this.ValueSet);

            // Unit handling
            string unitname                 = GetUnitString(this.Type, Unit);

            // Formatting
            string textLine;

            bool rightAlign                 = (this.Type == InputTypes.Integer || this.Type == InputTypes.Float)
                                              && (!this.AllowDefault || valueString.IsNumber());

            if (rightAlign)
            {
    	        textLine                    = string.Format("{0," + VALUE_FIELD_WIDTH + "}{1," + NAME_FIELD_WIDTH + "} - {2} ({3})", valueString, this.Name, this.Description, unitname);
            }
            else
            {
                textLine                    = string.Format("{0,-" + VALUE_FIELD_WIDTH + "}{1," + NAME_FIELD_WIDTH + "} - {2} ({3})", valueString, this.Name, this.Description, unitname);
            }

            sw.WriteLine(textLine);
        }


        internal bool DoesMapToKeywordEntry(byte kwdId, KeywordEntryStorage entry)
        {
            return kwdId == this.KeywordId && entry != null && entry.EntrySyntax != null && entry.EntrySyntax.Name == Item;
        }

        private string nameField;

        private InputTypes typeField;

        private string descriptionField;

        private string unitField;

        private bool allowDefaultField;

        private bool allowDefaultFieldSpecified;

        private byte keywordIdField;

        private string itemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name 
        {
            get { return this.nameField;} 
            set { this.nameField = value;} 
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public InputTypes Type 
        {
            get { return this.typeField; } 
            set { this.typeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description 
        {
            get { return this.descriptionField;} 
            set { this.descriptionField = value;}
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Unit 
        {
            get { return this.unitField; }
            set { this.unitField = value; } 
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool AllowDefault 
        {
            get { return this.allowDefaultField; }
            set { this.allowDefaultField = value; } 
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowDefaultSpecified 
        {
            get { return this.allowDefaultFieldSpecified; } 
            set { this.allowDefaultFieldSpecified = value; } 
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte KeywordId 
        {
            get { return this.keywordIdField; }
            set { this.keywordIdField = value; } 
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Item 
        {
            get { return this.itemField; }
            set { this.itemField = value; }
        }
    }
}
