namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// The keyword syntax that files are parsed against, read once from the definitions shipped
    /// with this assembly (Data/KeywordSyntax.xml).
    /// </summary>
    public static class KeywordTemplateInfo
    {
        private const string DEFINITIONS = "BRANELOR.Cyrarex.Core.Data.KeywordSyntax.xml";

        private static readonly KeywordSyntaxDefinitions _definitions = Load();

        public static IEnumerable<KeywordDirective> KnownDirectives
        {
            get { return _definitions.Directive ?? new KeywordDirective[0]; }
        }

        public static Dictionary<string, Constraint> Constraints { get; } =
            (_definitions.Constraint ?? new Constraint[0]).ToDictionary(c => c.Name, StringComparer.OrdinalIgnoreCase);

        /// <summary>The names of the file sections ("$NAME") the definitions know.</summary>
        public static IEnumerable<string> KnownSectionNames
        {
            get { return (_definitions.Section ?? new KeywordFileSectionSyntax[0]).Select(s => s.Name); }
        }

        /// <summary>The names of the keywords ("*NAME") of a known section; none for another section.</summary>
        public static IEnumerable<string> GetKnownKeywordsForSection(string section)
        {
            var syntax = FindSection(section);
            return syntax == null || syntax.Keyword == null ? Enumerable.Empty<string>() : syntax.Keyword.Select(k => k.Name);
        }

        internal static KeywordFileSectionSyntax FindSection(string name)
        {
            return _definitions.Section?.FirstOrDefault(s => StorageHelper.NamesMatch(s.Name, name));
        }

        private static KeywordSyntaxDefinitions Load()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DEFINITIONS))
            {
                return (KeywordSyntaxDefinitions)new XmlSerializer(typeof(KeywordSyntaxDefinitions)).Deserialize(stream);
            }
        }
    }
}
