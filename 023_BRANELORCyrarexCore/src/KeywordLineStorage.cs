/*
 * Holds one line of a keyword file as a list of entry objects plus the raw text it was read from,
 * and turns that line back into text, validates it and answers lookups by entry name. Lines whose
 * Type is Matched are rebuilt from their entries, while other lines keep and write their
 * OriginalLine as is. The line's syntax decides which blank entries are created, which definition
 * types exist and where generated definition values go, and those values sit in dictionaries
 * guarded by a one-writer, many-reader lock. When the line is an "#INCLUDE " directive, the
 * included file name is registered with the top container and moved whenever the text, type or
 * container changes. Lines built as placeholders have no lock or definition dictionary, and the
 * definition methods throw on them.
 */
namespace BRANELOR.Cyrarex.Core
{
    using BRANELOR.Cyrarex.Util.IO;
    using BRANELOR.Cyrarex.Units;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Xml.Serialization;
    using Wintellect.Threading.ResourceLocks;

    /// <summary>
    /// Serialised to XML through its attribute and element properties; the XmlIgnore properties are
    /// derived state that is recomputed rather than stored.
    /// </summary>
    [Serializable()]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [XmlType(AnonymousType = true)]
    [DebuggerDisplay("KeywordLineStorage: OriginalLine={OriginalLine}, Valid={IsValid}, External={IsExternal}")]
    public class KeywordLineStorage : KeywordStorageBase, IStorageContainer<KeywordEntryStorage>, IComparable
    {
        /// <summary>
        /// Entries in line order; Merge and CompareTo pair entries by index, so position matters.
        /// </summary>
        private ObservableStorageCollection<KeywordEntryStorage> _content;

        /// <summary>
        /// Values generated by the syntax's value definitions, keyed by definition type; keys are
        /// set by SetSyntaxDependentProperties and survive ClearDefinitions, which only empties the
        /// lists.
        /// </summary>
        private Dictionary<string, List<string>> _definedValuesByType;
        /// <summary>
        /// Scope for each definition type; null until a syntax with value definitions has been
        /// applied.
        /// </summary>
        private Dictionary<string, DefinitionScopes> _definitionScopesByType;
        /// <summary>
        /// Name of the enclosing section, cached in OnTopContainerChanged and passed to the
        /// uniqueness checks in Validate.
        /// </summary>
        private string _parentSectionName;
        private SyntaxLineType _type;
        /// <summary>
        /// Raw text of the line; written verbatim when the line is serialised and is not Matched.
        /// </summary>
        private string _originalLine;
        /// <summary>
        /// File named after "#INCLUDE " with quotes stripped, or null when the line is not an
        /// include.
        /// </summary>
        private string _includedFileName;
        /// <summary>
        /// Guards both definition dictionaries; lookups take the shared side and rebuilds take the
        /// exclusive side. Null on placeholder lines.
        /// </summary>
        private ResourceLock _definitionsAccessLock;

        [XmlAttribute()]
        public string OriginalLine
        {
            get { return _originalLine; }
            // Any old include is removed from the top container before the text changes and the
            // new one added after, so the container's include set follows the current text.
            // Example: changing "#INCLUDE a.incx" to "#INCLUDE b.incx" removes a.incx, then adds
            // b.incx.
            set
            {
                if (_originalLine != value)
                {
                    if (IsInclude && TopContainer != null) { TopContainer.RemoveInclude(_includedFileName); }
                    _originalLine = value;
                    UpdateIncludeFlag();
                    if (IsInclude && TopContainer != null) { TopContainer.AddInclude(_includedFileName); }
                }
            }
        }

        /// <summary>
        /// Text written after the entries when a Matched line is serialised.
        /// </summary>
        [XmlAttribute()]
        public string TrailingNonValue { get; set; }

        [XmlElement("KeywordLineSyntax")]
        public KeywordLineSyntax LineSyntax
        {
            get { return dy as KeywordLineSyntax; }
            // Setting the syntax rebuilds the definition types, scopes and empty value lists; it
            // does not create or change entries.
            set
            {
                dy = value;
                SetSyntaxDependentProperties();
            }
        }

        [XmlAttribute()]
        public SyntaxLineType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    // A change of type can turn the line into an include or stop it being one. As
                    // in OriginalLine, the old include is unregistered before the change and the
                    // new one registered after it.
                    if (IsInclude && TopContainer != null) { TopContainer.RemoveInclude(_includedFileName); }
                    _type = value;
                    UpdateIncludeFlag();
                    if (IsInclude && TopContainer != null) { TopContainer.AddInclude(_includedFileName); }
                }
            }
        }

        /// <summary>
        /// The XML serializer fills this through the private setter, which goes through SetContent
        /// so the collection is created with this line as its owner.
        /// </summary>
        [XmlElement("KeywordEntryStorage")]
        public ObservableStorageCollection<KeywordEntryStorage> Content { get { return this._content; } private set { SetContent(value); } }

        /// <summary>
        /// Set by ValidateSyntax: false when any syntax constraint reports an issue.
        /// </summary>
        [XmlIgnore()]
        public bool IsValid { get; private set; }

        [XmlIgnore()]
        internal bool ContainsDefinition { get; private set; }

        /// <summary>
        /// Definition types of the syntax with duplicates removed ignoring case, so "Name" and
        /// "NAME" yield one element; null when the syntax has no value definitions.
        /// </summary>
        [XmlIgnore()]
        public string[] DefinitionTypes { get; private set; }

        /// <summary>
        /// Cached result of AreRequiredEntriesBlank; refreshed only by Merge and
        /// UpdateRequiredEntriesBlank.
        /// </summary>
        [XmlIgnore()]
        public bool RequiredEntriesBlank { get; private set; }

        [XmlIgnore()]
        public bool IsEmpty => this.Content == null || this.Content.Count == 0;

        [XmlIgnore()]
        public bool IsExternal { get; private set; }

        [XmlIgnore()]
        public bool IsInclude { get; private set; }

        /// <summary>
        /// Parameterless form for XML: a full, non-placeholder line in SI units whose Content stays
        /// null until the serializer sets it.
        /// </summary>
        public KeywordLineStorage() : this(false, UnitSystem.SI) { }

        /// <summary>
        /// With placeHolderLineOnly true, neither the definition dictionary nor the lock is made,
        /// so the definition methods later throw InvalidOperationException and
        /// SetSyntaxDependentProperties does nothing.
        /// </summary>
        public KeywordLineStorage(bool placeHolderLineOnly, UnitSystem unitSystem)
        {
            _unitSystem = unitSystem;
            IsValid = true;
            RequiredEntriesBlank = false;
            if (!placeHolderLineOnly)
            {
                _definedValuesByType = new Dictionary<string, List<string>>();
                _definitionsAccessLock = new OneManyResourceLock();
            }
            IsExternal = false;
        }

        /// <summary>
        /// Builds a line for a known syntax and fills it with blank entries up to the last required
        /// one before deriving the definition state.
        /// </summary>
        public KeywordLineStorage(KeywordLineSyntax LineSyn, UnitSystem unitSystem, bool isExternal = false)
            : base(LineSyn, unitSystem)
        {
            IsValid = true;
            RequiredEntriesBlank = false;
            _definedValuesByType = new Dictionary<string, List<string>>();
            _definitionsAccessLock = new OneManyResourceLock();
            _content = new ObservableStorageCollection<KeywordEntryStorage>(this);
            IsExternal = isExternal;
            CreateBlankEntries();
            SetSyntaxDependentProperties();
        }

        /// <summary>
        /// Parsed-line form: once the blank entries exist, the raw text is stored and the type is
        /// forced to Matched.
        /// </summary>
        public KeywordLineStorage(Tuple<string, bool> LineAndSource, KeywordLineSyntax LineSyn, UnitSystem unitSystem)
            : this(LineSyn, unitSystem, LineAndSource.Item2)
        {
            OriginalLine = LineAndSource.Item1;
            Type = SyntaxLineType.Matched;
        }

        /// <summary>
        /// Line with no syntax and no entries, used for lines not built from entries. OriginalLine
        /// is assigned before Type, and each setter recomputes the include flag, so the flag ends
        /// up reflecting both.
        /// </summary>
        public KeywordLineStorage(Tuple<string, bool> LineAndSource, SyntaxLineType ThisLineType, UnitSystem unitSystem)
            : base(null, unitSystem)
        {
            IsValid = true;
            RequiredEntriesBlank = false;
            _definedValuesByType = new Dictionary<string, List<string>>();
            _definitionsAccessLock = new OneManyResourceLock();
            _content = new ObservableStorageCollection<KeywordEntryStorage>(this);
            OriginalLine = LineAndSource.Item1;
            IsExternal = LineAndSource.Item2;
            Type = ThisLineType;
        }

        /// <summary>
        /// The copy uses the constructor that creates no blank entries, so its Content holds
        /// exactly one copy of each source entry, converted to SI when convertToBase is set.
        /// Definition values are not copied: setting LineSyntax leaves the copy with empty value
        /// lists.
        /// </summary>
        internal override KeywordStorageBase Duplicate(bool convertToBase)
        {
            UnitSystem Units = convertToBase ? UnitSystem.SI : _unitSystem;
            var newLine = new KeywordLineStorage(new Tuple<string, bool>(OriginalLine, IsExternal), Type, Units);
            newLine.LineSyntax = this.LineSyntax;
            newLine.IsValid = this.IsValid;
            newLine.RequiredEntriesBlank = this.RequiredEntriesBlank;
            foreach (var item in this.Content)
            {
                var newEntry = new KeywordEntryStorage(item, newLine, convertToBase);
                newLine.Content.Add(newEntry);
            }
            return newLine;
        }

        /// <summary>
        /// Makes a placeholder line carrying only the syntax and advances currentLine by one, since
        /// one line counts as one.
        /// </summary>
        internal override KeywordStorageBase DuplicateStructure(int lastLine, ref int currentLine)
        {
            var newLine = new KeywordLineStorage(true, _unitSystem);
            newLine.LineSyntax = this.LineSyntax;
            ++currentLine;
            return newLine;
        }

        /// <summary>
        /// With MatchedOnly set, lines of any type other than Matched are left out.
        /// </summary>
        internal override void BuildLineList(List<KeywordLineStorage> Lines, bool MatchedOnly)
        {
            if (!MatchedOnly || Type == SyntaxLineType.Matched) { Lines.Add(this); }
        }

        public override KeywordStorageBase DepthFirstLeaf()
        {
            return this;
        }

        public override KeywordStorageBase GetLastStorageTreeLeaf()
        {
            return this;
        }

        /// <summary>
        /// The first entry with that syntax name wins; with no match it returns false, an empty
        /// value and ItemValid false.
        /// </summary>
        public bool GetEntryValue(string ItemName, out string ItemValue, out bool ItemValid)
        {
            ItemValid = false;
            ItemValue = string.Empty;
            using (WaitToReadLock())
            {
                foreach (var item in Content)
                {
                    if (item.EntrySyntax.Name == ItemName)
                    {
                        ItemValue = item.Value;
                        ItemValid = item.IsValid;
                        return true;
                    }
                }
            }
            return false;
        }

        public bool GetEntryValue(string ItemName, out string ItemValue)
        {
            bool itemValid;
            return GetEntryValue(ItemName, out ItemValue, out itemValid);
        }

        public bool GetEntryEvaluatedValue(string ItemName, out string ItemValue, out bool ItemValid)
        {
            ItemValid = false;
            ItemValue = string.Empty;
            using (WaitToReadLock())
            {
                foreach (var item in Content)
                {
                    if (item.EntrySyntax.Name == ItemName)
                    {
                        ItemValue = item.EvaluatedValue;
                        ItemValid = item.IsValid;
                        return true;
                    }
                }
            }
            return false;
        }

        public bool GetEntryEvaluatedValue(string ItemName, out string ItemValue)
        {
            bool itemValid;
            return GetEntryEvaluatedValue(ItemName, out ItemValue, out itemValid);
        }

        public bool GetEntryEvaluatedValue(string ItemName, out int ItemValue)
        {
            bool itemValid;
            return GetEntryEvaluatedValue(ItemName, out ItemValue, out itemValid);
        }

        /// <summary>
        /// Stops at the first entry with the name: if its evaluated value has no integer form the
        /// result is false, even when a later entry of the same name has one.
        /// </summary>
        public bool GetEntryEvaluatedValue(string ItemName, out int ItemValue, out bool ItemValid)
        {
            ItemValid = false;
            ItemValue = 0;
            using (WaitToReadLock())
            {
                foreach (var item in Content)
                {
                    if (item.EntrySyntax.Name == ItemName)
                    {
                        if (item.EvaluatedValueAsInt != null)
                        {
                            ItemValue = item.EvaluatedValueAsInt.Value;
                            ItemValid = item.IsValid;
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        public bool GetEntryEvaluatedValue(string ItemName, out float ItemValue)
        {
            bool itemValid;
            return GetEntryEvaluatedValue(ItemName, out ItemValue, out itemValid);
        }

        public bool GetEntryEvaluatedValue(string ItemName, out float ItemValue, out bool ItemValid)
        {
            ItemValid = false;
            ItemValue = 0;
            using (WaitToReadLock())
            {
                foreach (var item in Content)
                {
                    if (item.EntrySyntax.Name == ItemName)
                    {
                        if (item.EvaluatedValueAsFloat != null)
                        {
                            ItemValue = (float)item.EvaluatedValueAsFloat.Value;
                            ItemValid = item.IsValid;
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        public bool GetEntryEvaluatedValue(string ItemName, out double ItemValue)
        {
            bool itemValid;
            return GetEntryEvaluatedValue(ItemName, out ItemValue, out itemValid);
        }

        /// <summary>
        /// Reads through the float overload and widens the result, so the double holds the float's
        /// value.
        /// </summary>
        public bool GetEntryEvaluatedValue(string ItemName, out double ItemValue, out bool ItemValid)
        {
            float result;
            bool returned = GetEntryEvaluatedValue(ItemName, out result, out ItemValid);
            ItemValue = result;
            return returned;
        }

        /// <summary>
        /// For a parameter-definition line whose range is a list, ItemName is ignored and each
        /// resolved list item is returned, paired with the validity of the first entry. Otherwise
        /// every entry with that name adds its evaluated value and validity, in line order.
        /// </summary>
        public List<Tuple<string, bool>> GetAllEntryEvaluatedValue(string ItemName)
        {
            List<Tuple<string, bool>> toReturn = new List<Tuple<string, bool>>();
            using (WaitToReadLock())
            {
                if (IsThisListParameterDefinitionLine())
                {
                    foreach (var item in KeywordFileStorage.ResolveListParameter(Content[0].Value, Content[1].Value))
                    {
                        toReturn.Add(new Tuple<string, bool>(item.Item1, Content[0].IsValid));
                    }
                }
                else
                {
                    foreach (var item in Content.Where(item => item.EntrySyntax.Name == ItemName))
                    {
                        toReturn.Add(new Tuple<string, bool>(item.EvaluatedValue, item.IsValid));
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// GetEntry may add entries: for a list entry it appends a new one, and for a missing entry
        /// it fills in the syntax up to it. Tag-only entries get no value; entries whose syntax has
        /// a tag are marked as having it present.
        /// </summary>
        internal bool SetEntryValue(string ItemName, string ItemValue)
        {
            var item = GetEntry(ItemName);
            if (item != null)
            {
                if (!item.EntrySyntax.TagOnly) { item.Value = ItemValue; }
                if (item.EntrySyntax.Tag != null) { item.IsTagPresent = true; }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The type must be a key of the scope map; an unknown type ends in an exception rather
        /// than a default value.
        /// </summary>
        internal DefinitionScopes GetDefinitionScopeForType(string definitionType)
        {
            if (_definitionsAccessLock == null || _definedValuesByType == null) { throw new InvalidOperationException("This line has been created as a placeholder only."); }
            using (_definitionsAccessLock.WaitToRead())
            {
                if (_definitionScopesByType.ContainsKey(definitionType))
                {
                    return _definitionScopesByType[definitionType];
                }
            }
            throw new ArgumentOutOfRangeException("Requested definition type does not exist in this line's syntax.");
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching the stored values.
        /// </summary>
        public List<string> GetDefinedValuesForType(string definitionType)
        {
            if (_definitionsAccessLock == null || _definedValuesByType == null) { throw new InvalidOperationException("This line has been created as a placeholder only."); }
            using (_definitionsAccessLock.WaitToRead())
            {
                if (_definedValuesByType.ContainsKey(definitionType))
                {
                    return _definedValuesByType[definitionType].ToList();
                }
            }
            throw new ArgumentOutOfRangeException("Requested definition type does not exist in this line's syntax.");
        }

        /// <summary>
        /// The lists are emptied first, then each value definition writes into the dictionary
        /// through its Generate call under the write lock; with no syntax or no definitions the
        /// lists simply stay empty.
        /// </summary>
        internal void UpdateDefinitions()
        {
            if (_definitionsAccessLock == null || _definedValuesByType == null) { throw new InvalidOperationException("This line has been created as a placeholder only."); }
            ClearDefinitions();
            if (LineSyntax != null)
            {
                if (LineSyntax.KeywordValueDefinition != null)
                {
                    using (_definitionsAccessLock.WaitToWrite())
                    {
                        foreach (var definition in LineSyntax.KeywordValueDefinition)
                        {
                            var valueType = definition.Type;
                            definition.DefinitionItem.Generate(valueType, this, _definedValuesByType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// XOR of the entry hashes, so order does not matter and equal hashes cancel: entries
        /// hashing to 5 and 3 give 6, and two entries hashing to 7 give 0.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            using (WaitToReadLock())
            {
                Content.ForEach(item => hash = hash ^ item.GetHashCode());
            }
            return hash;
        }

        /// <summary>
        /// Pairs entries by index: mergeable pairs merge, others take the incoming entry, extra
        /// incoming entries are appended and surplus local ones removed. Example with 4 local and 2
        /// incoming: indexes 2 and 3 each call RemoveAt(2), leaving 2 entries.
        /// </summary>
        internal override void Merge(KeywordStorageBase Other, UnitSystem UnitSystem)
        {
            KeywordLineStorage derivedOther = Other as KeywordLineStorage;
            int thisCount = this.Content.Count;
            int otherCount = derivedOther.Content.Count;
            for (int item = 0; item < thisCount || item < otherCount; ++item)
            {
                if (item < thisCount && item < otherCount)
                {
                    if (Content[item].CanMerge(derivedOther.Content[item])) { Content[item].Merge(derivedOther.Content[item]); }
                    else { Content[item] = derivedOther.Content[item]; }
                }
                else if (item >= thisCount) { Content.Add(derivedOther.Content[item]); }
                else if (item >= otherCount) { Content.RemoveAt(otherCount); }
            }
            // Text, trailing text and type follow the incoming line and the blank-required flag is
            // recomputed; setting OriginalLine and Type also moves any include registration.
            this.OriginalLine = derivedOther.OriginalLine;
            this.TrailingNonValue = derivedOther.TrailingNonValue;
            RequiredEntriesBlank = AreRequiredEntriesBlank();
            Type = derivedOther.Type;
        }

        public override bool ContainsEntry(string Entry)
        {
            return ContainsEntry(Entry, null);
        }

        /// <summary>
        /// An entry that exists but holds null or an empty string counts as absent.
        /// </summary>
        public override bool ContainsNonBlankEntry(string Entry)
        {
            string value;
            if (GetEntryValue(Entry, out value))
            {
                if (string.IsNullOrEmpty(value)) { return false; }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null Value only tests that the entry exists; otherwise the first matching entry's
        /// value is compared ignoring case.
        /// </summary>
        public override bool ContainsEntry(string Entry, string Value)
        {
            string actualValue;
            if (GetEntryValue(Entry, out actualValue))
            {
                if (Value == null) { return true; }
                return actualValue.Equals(Value, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        internal override KeywordEntryStorage FindFirstEntry(string EntryName)
        {
            return (Content.FirstOrDefault(e => e.EntrySyntax.Name == EntryName));
        }

        /// <summary>
        /// Deferred LINQ: the entries are read when the result is enumerated, not when this
        /// returns.
        /// </summary>
        internal IEnumerable<string> ValidationRetrieveValues(string Entry)
        {
            return Content.Cast<KeywordEntryStorage>().Where(e => e.EntrySyntax.Name == Entry).Select(e => e.EvaluatedValue);
        }

        internal int CountEntries(string Entry)
        {
            int found = 0;
            foreach (var item in Content)
            {
                if (item.EntrySyntax.Name == Entry) { found++; }
            }
            return found;
        }

        /// <summary>
        /// Duplicate checks run only for lines with definitions inside a non-temporary top
        /// container. For each definition type that disallows duplicates, a single value is tested
        /// with IsUnique and several with AreUnique; an empty list skips the check. On failure
        /// every entry the definition names is flagged. Entries are validated last, whatever the
        /// duplicate result.
        /// </summary>
        internal void Validate()
        {
            if (_definitionsAccessLock == null || _definedValuesByType == null) { throw new InvalidOperationException("This line has been created as a placeholder only."); }
            if (ContainsDefinition && TopContainer != null && !TopContainer.IsTemporary)
            {
                // Flags from an earlier run are reset first, so an entry that is no longer
                // duplicated loses its flag.
                ClearDuplicateDefinitionFlags();
                using (_definitionsAccessLock.WaitToRead())
                {
                    foreach (var valueDefn in LineSyntax.KeywordValueDefinition)
                    {
                        if (!valueDefn.AllowDuplicates)
                        {
                            if (_definedValuesByType.ContainsKey(valueDefn.Type))
                            {
                                var uniqueItems = _definedValuesByType[valueDefn.Type];
                                if ((uniqueItems.Count > 1 && !TopContainer.ConstraintHelper.AreUnique(_parentSectionName, valueDefn.Type, uniqueItems)) ||
                                    (uniqueItems.Count == 1 && !TopContainer.ConstraintHelper.IsUnique(_parentSectionName, valueDefn.Type, uniqueItems[0])))
                                {
                                    foreach (var name in valueDefn.DefinitionItem.GetEntryNames()) { MarkEntryAsDuplicate(name); }
                                }
                            }
                        }
                    }
                }
            }
            foreach (var item in Content) { item.Validate(); }
        }

        public void UpdateRequiredEntriesBlank()
        {
            RequiredEntriesBlank = AreRequiredEntriesBlank();
        }

        /// <summary>
        /// Creates the collection on first use, owned by this line, then replaces its contents; a
        /// null argument just empties it.
        /// </summary>
        public void SetContent(IEnumerable<KeywordEntryStorage> newContent)
        {
            if (this._content == null) { this._content = new ObservableStorageCollection<KeywordEntryStorage>(this); }
            this._content.Clear();
            if (newContent != null) { this._content.AddRange(newContent); }
        }

        /// <summary>
        /// Runs before the container changes: an include moves its registration from the old
        /// container to the new one, so neither keeps a stale name.
        /// </summary>
        protected override void OnTopContainerChanging(KeywordFileStorage value)
        {
            if (IsInclude)
            {
                if (TopContainer != null) { TopContainer.RemoveInclude(_includedFileName); }
                if (value != null) { value.AddInclude(_includedFileName); }
            }
        }

        /// <summary>
        /// If no enclosing section is found, the previously cached section name is kept.
        /// </summary>
        protected override void OnTopContainerChanged()
        {
            Content.ForEach(i => i.UpdateTopContainer());
            var section = StorageHelper.GetParentOfType<KeywordFileSectionStorage>(this);
            if (section != null) { _parentSectionName = section.Name; }
        }

        /// <summary>
        /// A newline is written before every line except the first of the stream, so the output has
        /// no trailing newline. External lines are skipped unless includeExternalContent is set,
        /// and a skipped line leaves isNewStream untouched.
        /// </summary>
        public override void SerializeToText(StreamWriter TXTStorageStream, bool includeExternalContent, ref bool isNewStream)
        {
            if (TXTStorageStream == null) { return; }
            if (!includeExternalContent && IsExternal) { return; }

            if (isNewStream) { isNewStream = false; }
            else { TXTStorageStream.WriteLine(); } // Trailing newline from content of previous line.

            // Matched lines are rebuilt from their entries' text plus any trailing text; null
            // entries are skipped.
            if (Type == SyntaxLineType.Matched)
            {
                using (WaitToReadLock())
                {
                    foreach (var item in Content.Where(i => i != null))
                    {
                        TXTStorageStream.Write(item.ToString());
                    }
                }
                if (TrailingNonValue != null) { TXTStorageStream.Write(TrailingNonValue); }
            }
            else
            {
                if (OriginalLine != null) { TXTStorageStream.Write(OriginalLine); }
            }
        }

        /// <summary>
        /// Adds issues to the caller's list and reports whether the line and every entry with an
        /// issue are valid. Syntax constraints, line-type checks and file references are checked in
        /// turn; issues from the line-type checks do not change the result.
        /// </summary>
        internal override bool ValidateSyntax(List<Issue> issues, string rootFolder)
        {
            int lineNumber = -1;
            // Looks up the line number at most once, with -1 meaning not yet found, since
            // FindLineForStorage may search the container.
            Func<int> GetLine = () =>
            {
                if (-1 == lineNumber) { lineNumber = TopContainer.FindLineForStorage(this); }
                return lineNumber;
            };
            IsValid = true;
            SyntaxIssues.Clear();
            if (LineSyntax != null && LineSyntax.SyntaxConstraint != null)
            {
                foreach (var SynConstraint in LineSyntax.SyntaxConstraint)
                {
                    // A constraint returning true means it was broken; each break becomes an issue
                    // both on this line and in the caller's list, and marks the line invalid.
                    if (SynConstraint.Validate(TopContainer, this.GetAncestor<KeywordFileSectionStorage>(), this))
                    {
                        Issue issue = new Issue(SynConstraint.ErrorMessage, IssueLevelConverter.Convert(SynConstraint.Level), GetLine());
                        SyntaxIssues.Add(issue);
                        issues.Add(issue);
                        IsValid = false;
                    }
                }
            }
            switch (Type)
            {
                case SyntaxLineType.Unmatched:
                    var parentKeywordSection = this.GetAncestor<KeywordFileSectionStorage>();
                    var obsoleteMessage = parentKeywordSection?.GetObsoleteKeywordMessage(OriginalLine);
                    if (obsoleteMessage != null)
                    {
                        issues.Add(new Issue(obsoleteMessage, IssueLevels.Warning, GetLine()));
                    }
                    else
                    {
                        issues.Add(new Issue("Unrecognised line.", IssueLevels.Warning, GetLine()));
                    }
                    break;
                case SyntaxLineType.PreprocessorDirective:
                    var line = OriginalLine.TrimStart('#');
                    // Matches the text after any leading '#' characters against the known
                    // directive names by prefix.
                    var directive = KeywordTemplateInfo.KnownDirectives.FirstOrDefault(d => line.StartsWith(d.Name));
                    if (directive == null)
                    {
                        issues.Add(new Issue("Unrecognised pre-processor directive.", IssueLevels.Warning, GetLine()));
                    }
                    else if (OriginalLine.StartsWith("#INCLUDE "))
                    {
                        // Only "#INCLUDE " directives get checks beyond being recognised. The
                        // checks run in order and only the first failure is reported: empty name,
                        // illegal characters, unquoted spaces, an equation, wrong extension, then
                        // existence.
                        issues.Add(new Issue("The #INCLUDE functionality has been deprecated and will be removed in a future version. Please use FILE= options instead, where available.", IssueLevels.Warning, GetLine()));
                        var include = OriginalLine.Substring("#INCLUDE ".Length).Trim();
                        var fileName = CommonOperations.StripQuotes(include, true);

                        if (String.IsNullOrWhiteSpace(fileName)) { issues.Add(new Issue("#INCLUDE reference is empty.", IssueLevels.Warning, GetLine())); }
                        else if (!fileName.IsValidPath()) { issues.Add(new Issue("File path contains illegal characters.", IssueLevels.Warning, GetLine())); }
                        else if (fileName.Contains(' ') && !CommonOperations.IsQuotedLine(include)) { issues.Add(new Issue("File path that contains spaces must be enclosed in double quotation marks.", IssueLevels.Warning, GetLine())); }
                        else if (fileName.StartsWith("=[")) { issues.Add(new Issue("Equations cannot be used with #INCLUDE directive.", IssueLevels.Warning, GetLine())); }
                        else
                        {
                            // The extension is compared ignoring case and the leading dot; for
                            // example "data.INCX" passes.
                            var extension = Path.GetExtension(fileName).Trim('.');
                            var defaultExtension = Dimensions.FileExtensionFromUnitSystem(TopContainer.ConstraintHelper.UnitSystem).TrimStart('.');
                            if (!extension.Equals("incx", StringComparison.OrdinalIgnoreCase) && !extension.Equals(defaultExtension, StringComparison.OrdinalIgnoreCase))
                            {
                                issues.Add(new Issue($"Only '.incx' or '{defaultExtension}' files can be included.", IssueLevels.Warning, GetLine()));
                            }
                            else
                            {
                                // A relative name is resolved against rootFolder before the
                                // existence check.
                                if (!Path.IsPathRooted(fileName)) { fileName = Path.Combine(rootFolder, fileName); }
                                try
                                {
                                    // GetFullPath is called only to raise the path exceptions
                                    // caught below.
                                    Path.GetFullPath(fileName);  // Checking validity of path.
                                    if (!File.Exists(fileName)) { issues.Add(new Issue($"Referenced file does not exist '{fileName}'.", IssueLevels.Warning, GetLine())); }
                                }
                                catch (PathTooLongException) { issues.Add(new Issue("The specified path is longer than 248 characters (which is maximum allowed limit in Windows).", IssueLevels.Warning, GetLine())); }
                                catch (NotSupportedException) { issues.Add(new Issue("The specified path contains a colon (':') that is not part of a volume identifier (for example, 'c:\\').", IssueLevels.Warning, GetLine())); }
                                catch (SecurityException) { issues.Add(new Issue($"User '{Environment.UserName}' does not have the required permissions to access the file.", IssueLevels.Warning, GetLine())); }
                                catch           { issues.Add(new Issue("The system could not retrieve referenced file path.", IssueLevels.Warning, GetLine())); }
                            }
                        }
                    }
                    break;
                case SyntaxLineType.Matched:
                    if (RequiredEntriesBlank) issues.Add(new Issue("Line has required entries left blank.", IssueLevels.Warning, GetLine()));
                    break;
                default:
                    break;
            }

            // Single entry file references
            if (rootFolder.IsValidPath())
            {
                // Entries flagged as file references are checked unless their syntax marks them
                // Generated, and only when rootFolder is itself a valid path. Path.Combine returns
                // the entry's path unchanged when that path is rooted.
                foreach (var fileRef in Content.Where(p => p.IsFileReference && !(p.EntrySyntax.Relationship == RelationshipTypes.Generated)))
                {
                    var fileName = CommonOperations.StripQuotes(fileRef.EvaluatedValue, true);
                    if (fileName.IsValidPath())
                    {
                        try
                        {
                            var filePath = Path.Combine(rootFolder, fileName);
                            fileName = filePath.NormalizePath(); // Ensure MAX_PATH and other invalid characters processed properly in string before checking Exists
                            // When NormalizePath gives null, GetFullPath on the combined path is
                            // called so that a bad path surfaces as one of the exceptions handled
                            // below.
                            if (fileName == null) { Path.GetFullPath(filePath); }
                            if (!File.Exists(fileName))
                            {
                                // A missing file gets a second try with the unit system's default
                                // extension added; if that file exists, no issue is set for the
                                // entry.
                                if (fileRef.EntrySyntax.AllowDefaultExtension)
                                {
                                    fileName = CommonOperations.EnsureExtension(fileName, Dimensions.FileExtensionFromUnitSystem(TopContainer.ConstraintHelper.UnitSystem));
                                    if (File.Exists(fileName)) { continue; } // Next fileRef
                                }

                                // Issues set on the entry itself reach the caller's list through
                                // the loop over entries with issues at the end.
                                fileRef.Issue = new Issue("Cannot find referenced file '" + fileName + "'", IssueLevels.Warning, GetLine());
                            }
                        }
                        catch (PathTooLongException)
                        {
                            issues.Add(new Issue("The specified path is longer than 248 characters (which is  maximum allowed limit in Windows).", IssueLevels.Warning, GetLine()));
                        }
                        catch (NotSupportedException)
                        {
                            issues.Add(new Issue("The specified path contains a colon (':') that is not part of a volume identifier (for example, 'c:\\').", IssueLevels.Warning, TopContainer.FindLineForStorage(this)));
                        }
                        catch (SecurityException)
                        {
                            issues.Add(new Issue(string.Format("User '{0}' does not have the permissions required to access the file.", Environment.UserName), IssueLevels.Warning, TopContainer.FindLineForStorage(this)));
                        }
                        catch (Exception ex)
                        {
                            string exMsg = string.Format("Cannot validate file reference. {0}", ex.Message);
                            fileRef.Issue = new Issue(exMsg, IssueLevels.Info, TopContainer.FindLineForStorage(this));
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(fileRef.EvaluatedValue))
                    {
                        // Illegal characters mark the entry invalid; a blank value is skipped with
                        // no issue.
                        fileRef.Issue = new Issue("File reference contains illegal characters: \" < > | * ?", IssueLevels.Error, GetLine());
                        fileRef.IsValid = false;
                    }
                }
            }

            // Starts true and is ANDed with the validity of each entry that has an issue, so an
            // entry with only an informational issue can leave the result valid.
            bool inValid = true;

            foreach (var entry in Content.Where(p => p.HasIssue))
            {
                inValid &= entry.IsValid;
                issues.Add(entry.Issue);
            }

            return inValid && IsValid;
        }

        /// <summary>
        /// Same XOR scheme as GetHashCode, over the entries' value hashes.
        /// </summary>
        public override int GetValueHashCode()
        {
            using (WaitToReadLock())
            {
                int hash = 0;
                Content.ForEach(c => hash = hash ^ c.GetValueHashCode());
                return hash;
            }
        }

        /// <summary>
        /// For a list entry, a new entry is appended whenever the syntax accepts empty entries or
        /// the first one already holds a value, and that new entry is returned. If the name is
        /// missing, the syntax is walked from the current entry count, adding each order-important
        /// entry and only the named order-unimportant one, until the named one is added. Example:
        /// entries A and B, syntax A to E, request D with C order-important: C is added blank, then
        /// D is added and returned. If the name never appears, the remaining order-important
        /// entries are added and null is returned.
        /// </summary>
        private KeywordEntryStorage GetEntry(string ItemName)
        {
            KeywordEntryStorage retVal = Content.FirstOrDefault(e => e.EntrySyntax.Name == ItemName);
            if ((retVal != null) && (retVal.EntrySyntax.List))
            {
                if (retVal.EntrySyntax.ListAcceptsEmptyEntries || ((retVal.Value != null) && (retVal.Value.Length > 0)))
                {
                    retVal = new KeywordEntryStorage(retVal.EntrySyntax, true, this, _unitSystem);
                    Content.Add(retVal);
                }
            }
            else if (retVal == null)
            {
                // If line doesn't ordinarily have that entry create it if it's in-order-optional
                for (int index = Content.Count; index < LineSyntax.KeywordEntrySyntax.Length; ++index)
                {
                    if (LineSyntax.KeywordEntrySyntax[index].OrderUnimportant && LineSyntax.KeywordEntrySyntax[index].Name != ItemName) { continue; }
                    var entry = new KeywordEntryStorage(LineSyntax.KeywordEntrySyntax[index], false, this, _unitSystem);
                    Content.Add(entry);
                    if (LineSyntax.KeywordEntrySyntax[index].Name == ItemName)
                    {
                        retVal = entry;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Requesting the last non-optional syntax entry makes GetEntry add every order-important
        /// entry up to it, so a new line has blank slots for all required entries; with no required
        /// entries nothing is added.
        /// </summary>
        private void CreateBlankEntries()
        {
            if (LineSyntax != null)
            {
                var item = LineSyntax.KeywordEntrySyntax.LastOrDefault(p => !p.Optional);
                if (item != null) GetEntry(item.Name);
            }
        }

        /// <summary>
        /// True only for a syntax defining a "ParameterName" value, a line of exactly two entries
        /// and a second entry whose value is a list.
        /// </summary>
        private bool IsThisListParameterDefinitionLine()
        {
            if (LineSyntax != null && LineSyntax.KeywordValueDefinition != null)
            {
                // Seach through the XML definitions fo find any that define a parameter.
                if (LineSyntax.KeywordValueDefinition.FirstOrDefault(kvd => kvd.Type == "ParameterName") != null &&
                   Content != null && Content.Count == 2 && Content[1] != null)
                {
                    // If we are of that type, check the range definition is a list.
                    return KeywordFileStorage.IsListParameter(Content[1].Value);
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first entry with that name is flagged; null or empty names are ignored.
        /// </summary>
        private void MarkEntryAsDuplicate(string entryName)
        {
            if (!string.IsNullOrEmpty(entryName))
            {
                var entry = Content.FirstOrDefault(e => e.EntrySyntax.Name == entryName);
                if (entry != null) { entry.IsDuplicateDefinition = true; }
            }
        }

        private void ClearDuplicateDefinitionFlags()
        {
            foreach (var entry in Content)
            {
                entry.IsDuplicateDefinition = false;
            }
        }

        /// <summary>
        /// For entries that are neither tag-only nor optional, a value that is empty or only
        /// whitespace counts as blank; for example "  " trims to length 0.
        /// </summary>
        private bool AreRequiredEntriesBlank()
        {
            foreach (var entry in Content)
            {
                if (!entry.EntrySyntax.TagOnly && !entry.EntrySyntax.Optional && entry.Value.Trim().Length < 1)
                {
                    return true;
                }
            }
            return false;
        }

        private void ClearDefinitions()
        {
            if (_definitionsAccessLock == null || _definedValuesByType == null) { throw new InvalidOperationException("This line has been created as a placeholder only."); }
            using (_definitionsAccessLock.WaitToWrite())
            {
                foreach (var definedList in _definedValuesByType.Values) { definedList.Clear(); }
            }
        }

        /// <summary>
        /// The early returns cover lines being deserialised, whose syntax is not set yet, and
        /// placeholder lines, which have no lock. Everything derived from the previous syntax is
        /// reset before the new definitions are read, so switching syntax leaves no old types
        /// behind.
        /// </summary>
        private void SetSyntaxDependentProperties()
        {
            if (LineSyntax == null) { return; } // Objects being deserialised are transiently ill defined.
            if (_definitionsAccessLock == null || _definedValuesByType == null) { return; }
            using (_definitionsAccessLock.WaitToWrite())
            {
                ContainsDefinition = false;
                DefinitionTypes = null;
                this._definedValuesByType.Clear();
                _definitionScopesByType = null;
                if (LineSyntax.KeywordValueDefinition != null)
                {
                    ContainsDefinition = LineSyntax.KeywordValueDefinition.Length != 0;
                    DefinitionTypes = LineSyntax.KeywordValueDefinition.Select(d => d.Type).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
                    _definitionScopesByType = new Dictionary<string, DefinitionScopes>();
                    foreach (var def in LineSyntax.KeywordValueDefinition)
                    {
                        // A repeated definition type keeps a single list, and its scope comes from
                        // the last definition of that type.
                        _definedValuesByType[def.Type] = new List<string>();
                        _definitionScopesByType[def.Type] = def.Scope;
                    }
                }
            }
        }

        /// <summary>
        /// Requires Type PreprocessorDirective and text starting with "#INCLUDE ", space included;
        /// the file name is everything after that prefix with quotes stripped.
        /// </summary>
        private void UpdateIncludeFlag()
        {
            IsInclude = (Type == SyntaxLineType.PreprocessorDirective && OriginalLine.StartsWith("#INCLUDE "));
            if (IsInclude) { _includedFileName = CommonOperations.StripQuotes(OriginalLine.Substring("#INCLUDE ".Length), true); }
            else { _includedFileName = null; }
        }

        #region IComparable Function

        /// <summary>
        /// Works as an equality test rather than an ordering: -1 for a non-line or one with a
        /// different dy, 1 for any difference, 0 when equal. Entries must share syntax objects
        /// position by position, values are compared ignoring case, and null equals empty. Example:
        /// "abc" and "ABC" match, "" and null match, while "" and "x" give 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as KeywordLineStorage;

            if (other == null || other.dy != dy) { return -1; }
            if (other.IsExternal != IsExternal) { return 1; }
            if (other.Content.Count != Content.Count) { return 1; }
            for (int i = 0; i < Content.Count; i++)
            {
                if (other.Content[i].EntrySyntax != Content[i].EntrySyntax)
                { return 1; }
                string otherValue = other.Content[i].Value;
                string thisValue = Content[i].Value;

                if (!String.IsNullOrEmpty(otherValue) || !String.IsNullOrEmpty(thisValue))
                {
                    if (String.IsNullOrEmpty(otherValue) || String.IsNullOrEmpty(thisValue))
                    {
                        return 1;
                    }
                    if (!other.Content[i].Value.Equals(Content[i].Value, StringComparison.OrdinalIgnoreCase))
                    { return 1; }
                }
            }
            return 0;
        }

        #endregion
    }
}
