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
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    [DebuggerDisplay("SwitchInput: {Name}")]
    public class SwitchInput : SingleEntry, ISingleMappable
    {
        private SwitchInputSwitchValue[] switchValueField;

        private string nameField;

        private string descriptionField;

        private byte keywordIdField;

        private string itemField;

        /// <remarks/>
        [XmlElementAttribute("SwitchValue")]
        public SwitchInputSwitchValue[] SwitchValue
        {
            get
            {
                return this.switchValueField;
            }
            set
            {
                this.switchValueField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public byte KeywordId
        {
            get
            {
                return this.keywordIdField;
            }
            set
            {
                this.keywordIdField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        #region ISingleEntry
        public override void Write(StreamWriter sw)
        {
            string val = "0";
            if (ValueSet)
            {
                val = GetValueString(Value, InputTypes.Integer, false, ValueSet);
            }

            const string format = "{0,16}{1,20} - {2} (switch)";
            string out6 = string.Format(format, val, Name, Description);
            sw.WriteLine(out6);

        }
        #endregion

        #region Private methods
        private bool ValidateEntry(string val)
        {
            foreach (var item in SwitchValue)
            {
                if (!((item.Description.Equals(Value) || item.Value.Equals(Value))))
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        private byte GetOutputValue()
        {
            foreach (var item in SwitchValue)
            {
                if (!((item.Description.Equals(Value) || item.Value.Equals(Value))))
                {
                    continue;
                }
                return item.Value;
            }
            return 0;
        }
        #endregion
    }
}
