using System;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;
using System.IO;
using BRANELOR.Cyrarex.Core;
using System.Linq;

namespace BRANELOR.Cyrarex.FastInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerDisplayAttribute("MultiLineInput: {Name}")]
    public class MultiLineInput : MultiEntry, ISingleMappable
    {
        public override void Write(StreamWriter sw)
        {
            // Determine string value to write to FST.
            string valueString                  = GetValueString(Values.ElementAtOrDefault(0), Type);

            // Determine unit to write to FST.
            string unitname                     = GetUnitString(this.Type, Unit);

            // Formatting
            string textLine                     = string.Format("{0,-" + VALUE_FIELD_WIDTH + "}{1," + NAME_FIELD_WIDTH + "} - {2} ({3})", valueString, this.Name, this.Description, unitname);
            sw.WriteLine(textLine);

            for (int i = 1; i < Values.Count(); i++)
            {
                textLine                        = string.Format("{0,-" + VALUE_FIELD_WIDTH + "}", GetValueString(Values[i], Type));
                sw.WriteLine(textLine);
            }

        }
        
        internal bool DoesMapToKeywordEntry(byte kwdId, KeywordEntryStorage entry)
        {
            return kwdId == this.KeywordId && entry != null && entry.EntrySyntax != null && entry.EntrySyntax.Name == Item;
        }
        
        private string nameField;

        private InputTypes typeField;

        private string descriptionField;

        private string unitField;

        private string numLinesField;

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
            get { return this.typeField;} 
            set { this.typeField = value;} 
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
            get { return this.unitField;} 
            set { this.unitField = value;} 
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NumLines 
        {
            get { return this.numLinesField;}
            set { this.numLinesField = value;} 
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte KeywordId 
        {
            get { return this.keywordIdField;} 
            set { this.keywordIdField = value;} 
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Item 
        {
            get { return this.itemField;}
            set { this.itemField = value;} 
        }
    }
}
