namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// The children of a storage container. Every item put in the collection gets the container as
    /// its parent.
    /// </summary>
    public class ObservableStorageCollection<T> : ObservableCollection<T> where T : IStorageContent
    {
        private readonly IStorageContainer _owner;

        public ObservableStorageCollection(IStorageContainer owner)
        {
            _owner = owner;
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList()) { Add(item); }
        }

        /// <summary>Runs the action on a snapshot of the items.</summary>
        public void ForEach(Action<T> action)
        {
            foreach (var item in this.ToList()) { action(item); }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item != null) { item.Parent = _owner; }
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            if (item != null) { item.Parent = _owner; }
        }
    }
}
