namespace BRANELOR.Cyrarex.FastInterface
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Serialization;
    using System.Collections.Generic;

    using BRANELOR.Cyrarex.Core;
    using BRANELOR.Cyrarex.Util.IO;

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerDisplayAttribute("OutputListInput: {Name}")]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class OutputListInput : FastFileEntry
    {
        #region Fields

        private Dictionary<string, List<string>> _values;

        private OutputListInputOutListEntry[] outListEntryField;

        private string lastField;

        private string nameField;

        private string descriptionField;

        #endregion

        #region Constructors

        public OutputListInput()
        {
            _values = new Dictionary<string, List<string>>();
        }
        #endregion

        #region Properties

        /// <remarks/>
        [XmlElementAttribute("OutListEntry")]
        public OutputListInputOutListEntry[] OutListEntry
        {
            get
            {
                return this.outListEntryField;
            }
            set
            {
                this.outListEntryField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Last
        {
            get
            {
                return this.lastField;
            }
            set
            {
                this.lastField = value;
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
                if (_values.Count == 0 && OutListEntry != null)
                {
                    var entry = OutListEntry.FirstOrDefault();
                    if (entry != null)
                    {
                        _values.Add(entry.Input.Name, new List<string>());
                        _values.Add(entry.ListInput.Name, new List<string>());
                    }
                }
                return _values;
            }
        }
        #endregion

        #region FastFileEntry methods

        public override bool AddValue(string value, string entryName = null)
        {
            // Get a reference to this item from the keywords list
            if (entryName == null || !Values.ContainsKey(entryName)) { return false; }
            var keyword = GetEntry(entryName);
            if (keyword == null || !keyword.Validate(value, entryName)) { return false; }

            // A new row starts for the first entry or when this list lags behind; otherwise append to the current row
            var first = Values.FirstOrDefault();
            var target = Values[entryName];
            if (first.Key == entryName || first.Value.Count > target.Count)
            {
                target.Add(string.Format("{0}", value));
            }
            else
            {
                target[target.Count - 1] += string.Format(", {0}", value);
            }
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
            // Header
            sw.WriteLine(string.Format("{0,36} - {1} (-)", Name, Description));

            // Content
            int count = GetNumRows();
            var stringBuilder = new StringBuilder();
            for (int r = 0; r < count; r++)
            {
                stringBuilder.Clear();
                foreach (var tempP in Values.Values.Skip(1))
                {
                    string val = CommonOperations.StripQuotes(tempP[r], true);
                    if (stringBuilder.Length == 0)
                    {
                        stringBuilder.Append(string.Format("\"{0}", val));
                    }
                    else
                    {
                        stringBuilder.Append(string.Format(", {0}", val));
                    }
                }
                stringBuilder.Append("\"");

                string comment = CommonOperations.StripQuotes(Values.Values.FirstOrDefault()[r], true);
                if (string.IsNullOrWhiteSpace(comment))
                {
                    sw.WriteLine(string.Format("{0}", stringBuilder));
                }
                else
                {
                    sw.WriteLine(string.Format("{0,-36} ! {1}", stringBuilder, comment));
                }
            }

            // Footer
            sw.WriteLine(Last);
        }

        internal override bool ValidateMapping(byte keywordId, string entryName)
        {
            if (OutListEntry != null && OutListEntry.FirstOrDefault() != null)
            {
                if ((OutListEntry[0].Input.KeywordId == keywordId && OutListEntry[0].Input.Item == entryName)
                    || (OutListEntry[0].ListInput.KeywordId == keywordId && OutListEntry[0].ListInput.Item == entryName))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Private methods

        private FastFileEntry GetEntry(string name)
        {
            if (OutListEntry != null && OutListEntry.FirstOrDefault() != null)
            {
                if (OutListEntry[0].Input.Name == name)
                {
                    return OutListEntry[0].Input;
                }
                if (OutListEntry[0].ListInput.Name == name)
                {
                    return OutListEntry[0].ListInput;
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

        /// <summary>Returns true if the given parameter is a valid name</summary>
        /// <param name="channelName">Name of parameter to test</param>
        /// <returns>True or false</returns>
        private static bool IsValidChannel(string channelName)
        {
            var p = KeywordTemplateInfo.Constraints["AeroDynOutParameter"];
            if (p == null)
            {
                throw new InvalidOperationException(@"FAST OutListEntry parameter name constraint cannot be found!");
            }
            return p.Validate(channelName);
        }
        #endregion
    }
}
