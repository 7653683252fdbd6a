namespace BRANELOR.Cyrarex.FastInterface
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    [DebuggerDisplay("Table: {Name}")]
    public class Table : FastFileEntry
    {
        private Input[] inputField;

        private string nameField;

        private string descriptionField;

        private Dictionary<string, List<string>> _values;

        /// <remarks/>
        [XmlElementAttribute("Input")]
        public Input[] Input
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

        private Dictionary<string, List<string>> Values
        {
            get
            {
                // Create the dictionary on demand
                if (_values.Count == 0 && Input != null)
                {
                    foreach (var p in Input)
                    {
                        _values.Add(p.Name, new List<string>());
                    }
                }
                return _values;
            }
        }

        public Table()
        {
            _values = new Dictionary<string, List<string>>();
        }
        #region FastFileEntry methods

        public override bool AddValue(string value, string entryName = null)
        {
            // Get a reference to this item from the keywords list
            if (entryName == null || !Values.ContainsKey(entryName)) { return false; }
            var keyword = FindInput(entryName);
            if (keyword == null || !keyword.Validate(value, entryName)) { return false; }

            Values[entryName].Add(value);
            return true;
        }

        internal override void Reset()
        {
            foreach (var valueList in Values)
            {
                valueList.Value.Clear();
            }
        }

        public override void Write(StreamWriter sw)
        {
            var stringBuilder = new StringBuilder();
            int rowCount = GetNumRows();

            // Header
            string h = string.Format("{0,16}{1,20} - {2} (-)", rowCount, Name, Description);
            sw.WriteLine(h);

            // Labels
            stringBuilder.Clear();
            foreach (var p in Input)
            {
                stringBuilder.Append(string.Format("{0,16}", p.Name));
            }
            sw.WriteLine(stringBuilder.ToString());

            // Units
            stringBuilder.Clear();
            foreach (var p in Input)
            {
                string units = string.Format("({0})", GetUnitString(p.Type, p.Unit));
                stringBuilder.Append(string.Format("{0,16}", units));
            }
            sw.WriteLine(stringBuilder.ToString());

            // Content
            for (int i = 0; i < rowCount; i++)
            {
                stringBuilder.Clear();
                foreach (var p in Input)
                {
                    string val = GetValueString(Values[p.Name][i], p.Type, p.AllowDefault, true);
                    stringBuilder.Append(string.Format("{0,16}", val));
                }
                sw.WriteLine(stringBuilder.ToString());
            }
        }

        internal override bool ValidateMapping(byte keywordId, string entryName)
        {
            foreach (ISingleMappable item in Input)
            {
                if (item != null && item.KeywordId == keywordId && item.Item == entryName)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Private methods
        private Input FindInput(string name)
        {
            foreach (var p in Input)
            {
                if (p.Name == name)
                {
                    return p;
                }
            }
            return null;
        }

        private int GetNumRows()
        {
            int rowCount = -1;
            foreach (var data in Values)
            {
                if (rowCount == -1 || data.Value.Count < rowCount)
                {
                    rowCount = data.Value.Count;
                }
            }
            return rowCount >= 0 ? rowCount : 0;
        }
        #endregion

    }
}
