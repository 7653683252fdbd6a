using System;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;
using System.IO;
using BRANELOR.Cyrarex.Core;
using System.Text;

namespace BRANELOR.Cyrarex.FastInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerDisplayAttribute("ListInput: {Name}")]
    public class ListInput : MultiEntry, ITypedEntry, ISingleMappable 
    {
        public override void Write(StreamWriter sw)
        {
            // Determine string value to write to FST.
            var valueBuilder                    = new StringBuilder();

            bool doneFirst     = false;

            foreach (var value in this.Values)
            {
                if (!doneFirst)
                {
                    valueBuilder.Append(GetValueString(value, this.Type));
                    doneFirst                   = true;
                }
                else
                {
                    valueBuilder.Append(string.Format(", {0}", GetValueString(value, this.Type)));
                }
            }

            // Determine unit to write to FST.
            string unitname                    = GetUnitString(this.Type, Unit);

            // Formatting
            string textLine                   = string.Format("{0," + VALUE_FIELD_WIDTH + "}{1," + NAME_FIELD_WIDTH + "} - {2} ({3})", valueBuilder.ToString(), this.Name, this.Description, unitname);
            sw.WriteLine(textLine);
        }
        
        private string nameField;

        private InputTypes typeField;

        private string descriptionField;

        private string unitField;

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
