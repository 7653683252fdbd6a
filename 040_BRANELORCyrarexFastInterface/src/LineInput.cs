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
    [System.Diagnostics.DebuggerDisplayAttribute("LineInput: {Name}")]
    public class LineInput : SingleEntry, ISingleMappable 
    {
        public override void Write(StreamWriter sw)
        {
            sw.WriteLine(Value);
        }        
        
        internal bool DoesMapToKeywordEntry(byte kwdId, KeywordEntryStorage entry)
        {
            return kwdId == this.KeywordId && entry != null && entry.EntrySyntax != null && entry.EntrySyntax.Name == Item;
        }
        

        private string descriptionField;

        private byte keywordIdField;

        private string itemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description 
        {
            get { return this.descriptionField;}
            set { this.descriptionField = value;} 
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
