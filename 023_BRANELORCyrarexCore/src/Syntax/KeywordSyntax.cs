namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Root of the keyword syntax definitions (Data/KeywordSyntax.xml): the pre-processor
    /// directives, named value constraints and the sections with their keywords.
    /// </summary>
    [XmlRoot("KeywordSyntaxDefinitions", Namespace = KeywordSyntaxDefinitions.Namespace)]
    public class KeywordSyntaxDefinitions
    {
        public const string Namespace = "http://www.branelor.com/2009/schemas/KeywordSyntax";

        [XmlElement("Directive")]
        public KeywordDirective[] Directive { get; set; }

        [XmlElement("Constraint")]
        public Constraint[] Constraint { get; set; }

        [XmlElement("Section")]
        public KeywordFileSectionSyntax[] Section { get; set; }
    }

    /// <summary>A pre-processor directive, written after a '#'.</summary>
    public class KeywordDirective
    {
        [XmlAttribute()]
        public string Name { get; set; }
    }

    /// <summary>A file section ("$NAME") and the keywords it accepts.</summary>
    public class KeywordFileSectionSyntax
    {
        [XmlAttribute()]
        public string Name { get; set; }

        [XmlElement("Keyword")]
        public KeywordSyntax[] Keyword { get; set; }

        [XmlElement("ObsoleteKeyword")]
        public ObsoleteKeyword[] ObsoleteKeyword { get; set; }

        internal KeywordSyntax FindKeyword(string name)
        {
            return Keyword?.FirstOrDefault(k => StorageHelper.NamesMatch(k.Name, name));
        }
    }

    /// <summary>A keyword that is no longer accepted, with the message that says what replaces it.</summary>
    public class ObsoleteKeyword
    {
        [XmlAttribute()]
        public string Name { get; set; }

        [XmlAttribute()]
        public string Message { get; set; }
    }

    /// <summary>
    /// A block of lines: the lines it accepts and the sub-sections it holds. A sub-section starts at
    /// a line that matches its first line syntax.
    /// </summary>
    public abstract class KeywordBlockSyntax
    {
        [XmlAttribute()]
        public string Name { get; set; }

        [XmlElement("Line")]
        public KeywordLineSyntax[] Line { get; set; }

        [XmlElement("Section")]
        public KeywordSectionSyntax[] Section { get; set; }
    }

    /// <summary>A keyword ("*NAME") of a file section.</summary>
    public class KeywordSyntax : KeywordBlockSyntax
    {
    }

    /// <summary>A repeated group of lines inside a keyword.</summary>
    public class KeywordSectionSyntax : KeywordBlockSyntax
    {
    }

    /// <summary>One form of data line: its entries, the values it defines and its constraints.</summary>
    public class KeywordLineSyntax
    {
        [XmlElement("Entry")]
        public KeywordEntrySyntax[] KeywordEntrySyntax { get; set; } = new KeywordEntrySyntax[0];

        [XmlElement("Definition")]
        public KeywordValueDefinition[] KeywordValueDefinition { get; set; }

        [XmlElement("Constraint")]
        public SyntaxConstraint[] SyntaxConstraint { get; set; }
    }

    /// <summary>
    /// One entry of a data line. A tagged entry is written "Tag = value" (or the tag alone when it is
    /// tag-only); an untagged entry takes the next positional value.
    /// </summary>
    public class KeywordEntrySyntax
    {
        [XmlAttribute()]
        public string Name { get; set; }

        [XmlAttribute()]
        public string Tag { get; set; }

        [XmlAttribute()]
        public bool TagOnly { get; set; }

        /// <summary>The value is written as the tag of the next entry: "name = value".</summary>
        [XmlAttribute()]
        public bool NameTag { get; set; }

        [XmlAttribute()]
        public bool Optional { get; set; }

        [XmlAttribute()]
        public bool List { get; set; }

        [XmlAttribute()]
        public bool ListAcceptsEmptyEntries { get; set; }

        [XmlAttribute()]
        public bool OrderUnimportant { get; set; }

        [XmlAttribute()]
        public bool NonNumeric { get; set; }

        [XmlAttribute()]
        public bool FileReference { get; set; }

        [XmlAttribute()]
        public bool AllowDefaultExtension { get; set; }

        [XmlAttribute()]
        public bool ExpandInPreproc { get; set; }

        [XmlAttribute()]
        public RelationshipTypes Relationship { get; set; }

        [XmlAttribute()]
        public KeywordEntrySyntaxDimension Dimension { get; set; }
    }

    /// <summary>A value that a line defines (a parameter name, a set name...), checked for uniqueness.</summary>
    public class KeywordValueDefinition
    {
        [XmlAttribute()]
        public string Type { get; set; }

        [XmlAttribute()]
        public DefinitionScopes Scope { get; set; }

        [XmlAttribute()]
        public bool AllowDuplicates { get; set; }

        [XmlElement("Item")]
        public DefinitionItem DefinitionItem { get; set; }
    }

    /// <summary>The entries whose values make up a definition.</summary>
    public class DefinitionItem
    {
        [XmlAttribute()]
        public string Entry { get; set; }

        internal IEnumerable<string> GetEntryNames()
        {
            return (Entry ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Adds the evaluated values of this item's entries on the line to the list of the type.</summary>
        internal void Generate(string valueType, KeywordLineStorage line, Dictionary<string, List<string>> definedValuesByType)
        {
            foreach (var name in GetEntryNames())
            {
                foreach (var value in line.ValidationRetrieveValues(name))
                {
                    if (!string.IsNullOrWhiteSpace(value)) { definedValuesByType[valueType].Add(value); }
                }
            }
        }
    }

    /// <summary>A constraint on one entry of a line; Validate returns true when it is violated.</summary>
    public class SyntaxConstraint : Constraint
    {
        [XmlAttribute()]
        public string Entry { get; set; }

        [XmlAttribute()]
        public InvalidWhenLevel Level { get; set; }

        [XmlAttribute()]
        public string ErrorMessage { get; set; }

        internal bool Validate(KeywordFileStorage topContainer, KeywordFileSectionStorage section, KeywordLineStorage line)
        {
            foreach (var value in line.ValidationRetrieveValues(Entry))
            {
                if (!Validate(value)) { return true; }
            }
            return false;
        }
    }
}
