using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Xml.Serialization;
using BRANELOR.Cyrarex.Core;

namespace BRANELOR.Cyrarex.FastInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class FastInputFile
    {
        private const string XMLSCHEMA                  = "BRANELOR.Cyrarex.FastInterface.Schemas.FastInputFile.xsd";

        private UsesKeyword[] usesKeywordField;

        private object[] itemsField;

        private string descriptionField;

        private string extensionField;

        /// <summary>
        /// Returns true if the instance has data ready for writing.
        /// </summary>
        [XmlIgnore()]
        public bool HasData { get; private set; }

        internal static FastInputFile Load(string xmlName)
        {
            FastInputFile   returnVal                   = null;

            var             assembly                    = Assembly.GetExecutingAssembly();

            // Try to get XML and XSD streams from assembly.
            Stream          inputXmlStream              = null;
            Stream          inputXsdStream              = null;

            // Get readers for XML and XSD streams.
            XmlReader       inputXmlReader              = null;
            XmlReader       inputXsdReader              = null;

            // If we're validating, configure validator.
            XmlReaderSettings validatingReaderSettings  = null;

            try
            {
                // Get streams for XML and schema.
                inputXmlStream                          = assembly.GetManifestResourceStream(xmlName);
                inputXsdStream                          = assembly.GetManifestResourceStream(XMLSCHEMA);

                if (inputXsdStream != null)
                {
                    // Get XML reader and configure settings from schema reader.
                    inputXsdReader                      = XmlReader.Create(inputXsdStream);
                    
                    validatingReaderSettings            = new XmlReaderSettings()
                    {
                        ValidationType                  = ValidationType.Schema,
                        ValidationFlags                 = System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings
                    };

                    validatingReaderSettings.Schemas.Add(null, inputXsdReader);
                    validatingReaderSettings.ValidationEventHandler += new ValidationEventHandler(OnRulesValidationEventHandler);

                    inputXmlReader                      = XmlReader.Create(inputXmlStream, validatingReaderSettings);
                }
                else
                {
                    inputXmlReader                      = XmlReader.Create(inputXmlStream);
                }

                // If we got a valid XML reader, deserialize the data.
                if (inputXmlReader != null)
                {
                    var serializer                      = new XmlSerializer(typeof(FastInputFile));
                    returnVal                           = serializer.Deserialize(inputXmlReader) as FastInputFile;
                }
            }
            catch
            {
                returnVal                               = null;
            }
            finally
            {
                if (inputXmlReader != null)
                {
                    inputXmlReader.Close();
                }

                if (inputXsdReader != null)
                {
                    inputXsdReader.Close();
                }

                if (inputXmlStream != null)
                {
                    inputXmlStream.Close();
                    inputXmlStream.Dispose();
                }

                if (inputXsdStream != null)
                {
                    inputXsdStream.Close();
                    inputXsdStream.Dispose();
                }

                if (validatingReaderSettings != null)
                {
                    validatingReaderSettings.ValidationEventHandler -= new ValidationEventHandler(OnRulesValidationEventHandler);
                }
            }

            return returnVal;
        }


        public FastInputFile()
        {
            HasData         = false;
        }

        public bool Map(KeywordFileStorage kfs, bool doInitialReset = true)
        {
            if (doInitialReset)
            {
                HasData     = false;

                // Reset all entries before repopulating.
                foreach(var entry in Items.OfType<FastFileEntry>())
                {
                    entry.Reset();
                }
            }

            var kwdStorages                     = new Dictionary<byte, KeywordStorage>();

            // Find instance of a keyword and section for mapping entries with.
            foreach (var usesKeyword in this.UsesKeyword)
            {
                var kwdSection                  = kfs.FindFirstKeywordStorage(usesKeyword.Keyword, usesKeyword.Section);

                if (kwdSection != null)
                {
                    kwdStorages.Add(usesKeyword.ID, kwdSection);
                }
            }

            // For each instance of a keyword and section specified, attempt to map entries.
            foreach(var kwId in kwdStorages)
            {
                var enJayArr                    = kwId.Key;
                var kwSection                   = kwId.Value;

                foreach (var kwdLine in kwSection.GetLineList())
                {
                    if (kwdLine == null || kwdLine.Content == null || kwdLine.Content.Count < 1)
                    {
                        continue;
                    }

                    foreach (var entry in kwdLine.Content)
                    {
                        if (entry == null || entry.EntrySyntax == null)
                        {
                            continue;
                        }

                        var entryName               = entry.EntrySyntax.Name;

                        foreach (var io in this.Items)
                        {
                            var fileEntry           = io as FastFileEntry;

                            if (fileEntry != null && fileEntry.MapEntry(enJayArr, entry))
                            {
                                HasData            = true;
                                    
                                // Jump out of the io item loop, becuase this entry has been mapped.
                                break;
                            }
                        }
                    }    
                }
            }

            return true;
        }

        public bool Write(StreamWriter sw)
        {
                foreach (var entry in this.Items)
                {
                    var fileEntry       = entry as FastFileEntry;

                    if (fileEntry != null)
                    {
                        fileEntry.Write(sw);
                    }
                }

            return true;
        }

        private static void OnRulesValidationEventHandler(object sender, ValidationEventArgs args)
        {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("UsesKeyword")]
        public UsesKeyword[] UsesKeyword
        {
            get { return this.usesKeywordField; }
            set { this.usesKeywordField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Input", typeof(Input))]
        [System.Xml.Serialization.XmlElementAttribute("LineInput", typeof(LineInput))]
        [System.Xml.Serialization.XmlElementAttribute("ListInput", typeof(ListInput))]
        [System.Xml.Serialization.XmlElementAttribute("MultiLineInput", typeof(MultiLineInput))]
        [System.Xml.Serialization.XmlElementAttribute("OutputListInput", typeof(OutputListInput))]
        [System.Xml.Serialization.XmlElementAttribute("Static", typeof(Static))]
        [System.Xml.Serialization.XmlElementAttribute("SwitchInput", typeof(SwitchInput))]
        [System.Xml.Serialization.XmlElementAttribute("Table", typeof(Table))]
        public object[] Items
        {
            get { return this.itemsField; }
            set { this.itemsField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description
        {
            get { return this.descriptionField; }
            set { this.descriptionField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Extension
        {
            get { return this.extensionField; }
            set { this.extensionField = value; }
        }
    }
}
