/*
 * Describes generated keyword output and the named items that this output can define or reference.
 * ContentBlockDescriptor collects lines of text for one section and keyword. It tracks whether any
 * line carries visible text, which analysis types the block applies to, and which target paths
 * belong to each resource file. DefinitionDescriptorBase gives labels and parameters a value
 * identity built from category, type, definition kind and ID, so the References and Definitions
 * hash sets hold each one only once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public abstract class DefinitionDescriptorBase : IEquatable<DefinitionDescriptorBase>
    {
        #region Properties
        public ComponentCategories ComponentCategory { get; }

        public ComponentTypes ComponentType { get; }

        public DefinitionTypes DefinitionType { get; }

        public string ID { get; }

        public string Description { get; }

        public string Name { get; }
        #endregion

        #region Construction
        public DefinitionDescriptorBase(ComponentCategories componentCategory, 
                                        ComponentTypes componentType,
                                        DefinitionTypes definitionType,
                                        string id,
                                        string name, 
                                        string description)
        {
            ComponentCategory = componentCategory;
            ComponentType = componentType;
            DefinitionType = definitionType;
            ID = id;
            Name = name;
            Description = description;
        }
        #endregion

        #region IEquatable
        /// <summary>
        /// Name and Description take no part, so two descriptors with the same ID and kind but
        /// different display names are equal.
        /// </summary>
        public bool Equals(DefinitionDescriptorBase other)
        {
            return other != null && 
                   DefinitionType == other.DefinitionType &&
                   ComponentCategory == other.ComponentCategory &&
                   ComponentType == other.ComponentType &&
                   ID == other.ID;
        }
        #endregion

        #region Object override
        public override int GetHashCode()
        {
            // Hashes a string made of exactly the fields Equals compares, so equal descriptors
            // always hash alike. For example, Structural, Aerofoil, Parameter and ID "A1" give
            // "Structural_Aerofoil_Parameter_A1".
            var str = $"{ComponentCategory}_{ComponentType}_{DefinitionType}_{ID}";
            return str.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a descriptor becomes null through the as cast and so compares
            // unequal.
            return Equals(obj as DefinitionDescriptorBase);
        }
        #endregion
    }

    /// <summary>
    /// In the debugger a block shows as, for example, "ContentBlock: $LOAD CASE, *WAVE-REGULAR, 3
    /// lines".
    /// </summary>
    [DebuggerDisplay("ContentBlock: ${SectionName}, *{KeywordName}, {Content.Count} lines")]
    public class ContentBlockDescriptor
    {
        #region Properties
        public ComponentTypes ComponentType { get; }

        public string SectionName { get; private set; }

        public string KeywordName { get; private set; }

        public List<string> Content { get; }

        public Dictionary<string, HashSet<string>> ReferencedFiles { get; }

        /// <summary>
        /// Starts true and only AddContent changes it; once false it never goes back to true.
        /// </summary>
        public bool IsEmpty { get; private set; }

        public HashSet<DefinitionDescriptorBase> References { get; }
        public HashSet<DefinitionDescriptorBase> Definitions { get; }
        #endregion

        #region Construction
        public ContentBlockDescriptor(string section, 
                                      string keyword, 
                                      AnalysisTypes analysisTypes = AnalysisTypes.All,
                                      ComponentTypes componentType = ComponentTypes.Undefined)
        {
            _analysisType = analysisTypes;
            IsEmpty = true;
            ComponentType = componentType;
            SetSectionAndKeyword(section, keyword);

            Content = new List<string>();
            ReferencedFiles = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            References = new HashSet<DefinitionDescriptorBase>();
            Definitions = new HashSet<DefinitionDescriptorBase>();
        } 
        #endregion

        #region Methods
        public bool IsAnalysisType(AnalysisTypes type)
        {
            // True only when every flag in type is also set on the block. A block created with
            // Dynamic answers true for Dynamic, but false for a combination that includes a flag
            // the block lacks.
            return type == (_analysisType & type);
        }

        public void AddContent(params string[] rawLines)
        {
            // Lines are always stored, whitespace-only ones included. For example, AddContent("",
            // "  ") keeps IsEmpty true with two lines in Content, and a later AddContent(" X")
            // clears it.
            Content.AddRange(rawLines);
            if (IsEmpty)
            {
                // Only a line with visible text makes the block non-empty.
                var nonEmptyLine = rawLines.FirstOrDefault(line => !String.IsNullOrWhiteSpace(line));
                if (nonEmptyLine != null)
                {
                    IsEmpty = false;
                }
            }
        }

        public void UpdateReferencesAndDefinitions()
        {

        }

        public void AddFileReference(string resourcePath, string targetPath)
        {
            // Groups target paths by resource path. Both keys and targets compare
            // case-insensitively, so adding the same pair again in other casing changes nothing.
            if (!ReferencedFiles.ContainsKey(resourcePath))
            {
                ReferencedFiles[resourcePath] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }

            ReferencedFiles[resourcePath].Add(targetPath);
        }
        #endregion

        #region Private
        private void SetSectionAndKeyword(string section, string keyword)
        {
            // A section missing from the known template list leaves both names null. A keyword is
            // kept only when its section is given, known and lists that keyword; otherwise
            // KeywordName stays null while a known SectionName is still set.
            if (section != null && !Core.KeywordTemplateInfo.KnownSectionNames.Contains(section))
                return;

            SectionName = section;

            if (keyword != null)
            {
                if (section == null)
                    return;

                if (!Core.KeywordTemplateInfo.GetKnownKeywordsForSection(section).Contains(keyword))
                    return;

                KeywordName = keyword;
            }
        }
        #endregion

        #region Fields
        private AnalysisTypes _analysisType;
        #endregion
    }

    public class LabelDescriptor : DefinitionDescriptorBase
    {
        public string Label { get; set; }

        /// <summary>
        /// Fixes the definition kind to Label, so a label and a parameter with the same ID stay
        /// unequal.
        /// </summary>
        public LabelDescriptor(ComponentCategories category,
                               ComponentTypes type,
                               string id,
                               string name, 
                               string description) :
                               base(category, 
                                    type,
                                    DefinitionTypes.Label, 
                                    id,
                                    name, 
                                    description)
        {
        }
    }

    public class ParameterDescriptor : DefinitionDescriptorBase
    {
        #region Properties
        public string Units { get; set; }

        public string RawValue { get; set; }

        public string Value
        {
            get
            {
                // Example: RawValue "12" with Units "m" gives "<12 m>". With blank or null Units
                // the raw text is returned unchanged, so the angle-bracket wrapper appears only
                // when a unit exists.
                if (String.IsNullOrWhiteSpace(Units))
                    return RawValue;
                else
                    return $"<{RawValue} {Units}>";
            }
        }
        #endregion

        #region Construction
        public ParameterDescriptor(ComponentCategories category, 
                                   ComponentTypes type,
                                   string id,
                                   string name,
                                   string units, 
                                   string description) :
                                   base(category, 
                                        type,
                                        DefinitionTypes.Parameter, 
                                        id,
                                        name, 
                                        description)
        {
            // Units stays settable afterwards and is read again each time Value is evaluated.
            Units = units;
        }
        #endregion
    }
}
