namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using BRANELOR.Cyrarex.Units;
    using Wintellect.Threading.ResourceLocks;

    /// <summary>
    /// Base of every part of a keyword file held in memory (sections, keywords, keyword sections and
    /// lines): its syntax, unit system, place in the tree and read/write lock.
    /// </summary>
    public abstract class KeywordStorageBase : IKeywordSerializable, ISynchronizable, IStorageContent
    {
        /// <summary>The syntax object this storage was built from (line, keyword or section syntax).</summary>
        protected internal object dy;
        protected UnitSystem _unitSystem;
        private IStorageContainer _parent;
        private KeywordFileStorage _topContainer;
        private readonly ResourceLock _lock = new OneManyResourceLock();

        protected KeywordStorageBase()
        {
            SyntaxIssues = new List<Issue>();
        }

        protected KeywordStorageBase(object syntax, UnitSystem unitSystem) : this()
        {
            dy = syntax;
            _unitSystem = unitSystem;
        }

        [XmlIgnore()]
        public List<Issue> SyntaxIssues { get; private set; }

        [XmlIgnore()]
        public IStorageContainer Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                UpdateTopContainer();
            }
        }

        [XmlIgnore()]
        public KeywordFileStorage TopContainer { get { return _topContainer; } }

        public IDisposable WaitToReadLock() { return _lock.WaitToRead(); }

        public IDisposable WaitToWriteLock() { return _lock.WaitToWrite(); }

        /// <summary>The nearest ancestor of type T, or null.</summary>
        public T GetAncestor<T>() where T : class
        {
            return StorageHelper.GetParentOfType<T>(this);
        }

        /// <summary>Re-reads the top container from the parent chain and tells the storage when it changes.</summary>
        internal void UpdateTopContainer()
        {
            var parentStorage = _parent as KeywordStorageBase;
            var newTop = _parent as KeywordFileStorage ?? parentStorage?.TopContainer;
            if (newTop == _topContainer) { return; }
            OnTopContainerChanging(newTop);
            _topContainer = newTop;
            OnTopContainerChanged();
        }

        protected virtual void OnTopContainerChanging(KeywordFileStorage value) { }

        protected virtual void OnTopContainerChanged() { }

        internal abstract KeywordStorageBase Duplicate(bool convertToBase);

        internal abstract KeywordStorageBase DuplicateStructure(int lastLine, ref int currentLine);

        internal abstract void BuildLineList(List<KeywordLineStorage> Lines, bool MatchedOnly);

        public abstract KeywordStorageBase DepthFirstLeaf();

        public abstract KeywordStorageBase GetLastStorageTreeLeaf();

        internal abstract void Merge(KeywordStorageBase Other, UnitSystem UnitSystem);

        public abstract bool ContainsEntry(string Entry);

        public abstract bool ContainsEntry(string Entry, string Value);

        public abstract bool ContainsNonBlankEntry(string Entry);

        internal abstract KeywordEntryStorage FindFirstEntry(string EntryName);

        public abstract int GetValueHashCode();

        internal abstract bool ValidateSyntax(List<Issue> issues, string rootFolder);

        public abstract void SerializeToText(StreamWriter TXTStorageStream, bool includeExternalContent, ref bool isNewStream);

        /// <summary>Keyword storage is kept as keyword text (SerializeToText); no XML form of it is defined.</summary>
        public void SerializeToXML(StreamWriter XMLStorageStream)
        {
            throw new NotSupportedException("Keyword storage is written as text (SerializeToText).");
        }
    }
}
