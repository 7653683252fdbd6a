namespace BRANELOR.Cyrarex.FastInterface
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class OutputListInputOutListEntry
    {
        private ListInput listInputField;

        private Input inputField;

        /// <remarks/>
        public ListInput ListInput
        {
            get
            {
                return this.listInputField;
            }
            set
            {
                this.listInputField = value;
            }
        }

        /// <remarks/>
        public Input Input
        {
            get
            {
                return this.inputField;
            }
            set
            {
                this.inputField = value;
            }
        }
    }
}
