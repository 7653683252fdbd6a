namespace BRANELOR.Cyrarex.FastInterface
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [DebuggerDisplayAttribute("Static")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Static : FastFileEntry
    {

        private string textField;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }

        #region FastFileEntry

        public override void Write(StreamWriter sw)
        {
            sw.WriteLine(Text);
        }

        public override bool AddValue(string val, string entryName = null)
        {
            return false;
        }

        internal override void Reset()
        {
        }

        #endregion
    }
}
