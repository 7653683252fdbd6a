namespace BRANELOR.Cyrarex.Core
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using BRANELOR.Cyrarex.Units;

    /// <summary>
    /// A storage that holds other storages in file order: a file section, a keyword or a section
    /// inside a keyword. Its first child is its header line where it has one.
    /// </summary>
    public abstract class KeywordStorageContainer : KeywordStorageBase, IStorageContainer<KeywordStorageBase>
    {
        private readonly ObservableStorageCollection<KeywordStorageBase> _content;

        protected KeywordStorageContainer(object syntax, string name, UnitSystem unitSystem) : base(syntax, unitSystem)
        {
            Name = name;
            _content = new ObservableStorageCollection<KeywordStorageBase>(this);
        }

        [XmlAttribute()]
        public string Name { get; set; }

        [XmlIgnore()]
        public ObservableStorageCollection<KeywordStorageBase> Content { get { return _content; } }

        [XmlIgnore()]
        public bool IsEmpty { get { return _content.Count == 0; } }

        public void SetContent(IEnumerable<KeywordStorageBase> newContent)
        {
            _content.Clear();
            if (newContent != null) { _content.AddRange(newContent); }
        }

        /// <summary>Every line held below this storage, in file order.</summary>
        public List<KeywordLineStorage> GetLineList()
        {
            var lines = new List<KeywordLineStorage>();
            BuildLineList(lines, false);
            return lines;
        }

        /// <summary>The lines below this storage that matched a line syntax, in file order.</summary>
        public List<KeywordLineStorage> GetMatchedLineList()
        {
            var lines = new List<KeywordLineStorage>();
            BuildLineList(lines, true);
            return lines;
        }

        /// <summary>An empty storage of the same kind, syntax and name.</summary>
        protected abstract KeywordStorageContainer CreateEmpty(UnitSystem unitSystem);

        internal override KeywordStorageBase Duplicate(bool convertToBase)
        {
            var copy = CreateEmpty(convertToBase ? UnitSystem.SI : _unitSystem);
            foreach (var child in Content) { copy.Content.Add(child.Duplicate(convertToBase)); }
            return copy;
        }

        internal override KeywordStorageBase DuplicateStructure(int lastLine, ref int currentLine)
        {
            var copy = CreateEmpty(_unitSystem);
            foreach (var child in Content)
            {
                if (currentLine > lastLine) { break; }
                copy.Content.Add(child.DuplicateStructure(lastLine, ref currentLine));
            }
            return copy;
        }

        internal override void BuildLineList(List<KeywordLineStorage> Lines, bool MatchedOnly)
        {
            foreach (var child in Content) { child.BuildLineList(Lines, MatchedOnly); }
        }

        public override KeywordStorageBase DepthFirstLeaf()
        {
            return Content.Count > 0 ? Content[0].DepthFirstLeaf() : this;
        }

        public override KeywordStorageBase GetLastStorageTreeLeaf()
        {
            return Content.Count > 0 ? Content[Content.Count - 1].GetLastStorageTreeLeaf() : this;
        }

        /// <summary>Children are merged by position; extra children of Other are added and surplus ones removed.</summary>
        internal override void Merge(KeywordStorageBase Other, UnitSystem UnitSystem)
        {
            var other = (KeywordStorageContainer)Other;
            int otherCount = other.Content.Count;
            for (int index = 0; index < otherCount; ++index)
            {
                var theirs = other.Content[index];
                if (index < Content.Count && Content[index].GetType() == theirs.GetType()) { Content[index].Merge(theirs, UnitSystem); }
                else if (index < Content.Count) { Content[index] = theirs.Duplicate(false); }
                else { Content.Add(theirs.Duplicate(false)); }
            }
            while (Content.Count > otherCount) { Content.RemoveAt(otherCount); }
            Name = other.Name;
        }

        public override bool ContainsEntry(string Entry)
        {
            return Content.Any(c => c.ContainsEntry(Entry));
        }

        public override bool ContainsEntry(string Entry, string Value)
        {
            return Content.Any(c => c.ContainsEntry(Entry, Value));
        }

        public override bool ContainsNonBlankEntry(string Entry)
        {
            return Content.Any(c => c.ContainsNonBlankEntry(Entry));
        }

        internal override KeywordEntryStorage FindFirstEntry(string EntryName)
        {
            return Content.Select(c => c.FindFirstEntry(EntryName)).FirstOrDefault(e => e != null);
        }

        public override int GetValueHashCode()
        {
            int hash = (Name ?? string.Empty).ToUpperInvariant().GetHashCode();
            foreach (var child in Content) { hash ^= child.GetValueHashCode(); }
            return hash;
        }

        internal override bool ValidateSyntax(List<Issue> issues, string rootFolder)
        {
            bool valid = true;
            foreach (var child in Content) { valid &= child.ValidateSyntax(issues, rootFolder); }
            return valid;
        }

        public override void SerializeToText(StreamWriter TXTStorageStream, bool includeExternalContent, ref bool isNewStream)
        {
            foreach (var child in Content) { child.SerializeToText(TXTStorageStream, includeExternalContent, ref isNewStream); }
        }

        protected override void OnTopContainerChanged()
        {
            foreach (var child in Content) { child.UpdateTopContainer(); }
        }
    }

    /// <summary>A keyword ("*NAME") with its lines and sections.</summary>
    public class KeywordStorage : KeywordStorageContainer
    {
        public KeywordStorage(KeywordSyntax syntax, string name, UnitSystem unitSystem) : base(syntax, name, unitSystem) { }

        [XmlIgnore()]
        public KeywordSyntax KeywordSyntax { get { return dy as KeywordSyntax; } }

        protected override KeywordStorageContainer CreateEmpty(UnitSystem unitSystem)
        {
            return new KeywordStorage(KeywordSyntax, Name, unitSystem);
        }
    }

    /// <summary>A group of lines inside a keyword that starts at the line matching its first line syntax.</summary>
    public class KeywordSectionStorage : KeywordStorageContainer
    {
        public KeywordSectionStorage(KeywordSectionSyntax syntax, UnitSystem unitSystem) : base(syntax, syntax?.Name, unitSystem) { }

        [XmlIgnore()]
        public KeywordSectionSyntax SectionSyntax { get { return dy as KeywordSectionSyntax; } }

        protected override KeywordStorageContainer CreateEmpty(UnitSystem unitSystem)
        {
            return new KeywordSectionStorage(SectionSyntax, unitSystem);
        }
    }

    /// <summary>A file section ("$NAME") with its keywords.</summary>
    public class KeywordFileSectionStorage : KeywordStorageContainer
    {
        public KeywordFileSectionStorage(KeywordFileSectionSyntax syntax, string name, UnitSystem unitSystem) : base(syntax, name, unitSystem) { }

        [XmlIgnore()]
        public KeywordFileSectionSyntax SectionSyntax { get { return dy as KeywordFileSectionSyntax; } }

        /// <summary>The first keyword of this section with the given name, or null.</summary>
        public KeywordStorage FindKeyword(string name)
        {
            return Content.OfType<KeywordStorage>().FirstOrDefault(k => StorageHelper.NamesMatch(k.Name, name));
        }

        /// <summary>The message of an obsolete keyword written on the line, or null.</summary>
        public string GetObsoleteKeywordMessage(string line)
        {
            if (line == null || SectionSyntax?.ObsoleteKeyword == null) { return null; }
            string name = line.Trim().Split(',')[0];
            return SectionSyntax.ObsoleteKeyword.FirstOrDefault(o => StorageHelper.NamesMatch(o.Name, name))?.Message;
        }

        protected override KeywordStorageContainer CreateEmpty(UnitSystem unitSystem)
        {
            return new KeywordFileSectionStorage(SectionSyntax, Name, unitSystem);
        }
    }
}
