using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a bindable collection of a
    /// chart object's children. Each change is passed to the owning object (changedObject) with the collection's
    /// ChangeFlags.
    /// </summary>
    public class ChildObjectCollection<T> : FreezableCollection<T> where T : Freezable
    {
        internal uint ChangeFlags;
        internal WeakReference changedObject;

        public ChildObjectCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += Collection_CollectionChanged;
        }

        public ChildObjectCollection(IEnumerable<T> collection)
            : base(collection)
        {
            ((INotifyCollectionChanged)this).CollectionChanged += Collection_CollectionChanged;
        }

        internal virtual void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IChartNode owner = changedObject != null ? changedObject.Target as IChartNode : null;
            if (owner == null)
                return;
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    if (item is ChartNode node)
                        node.m_owner = owner;
                }
            }
            owner.Decomposition(owner, this, ChangeFlags, null);
        }
    }
}
