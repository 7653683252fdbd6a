using System.Collections.ObjectModel;

namespace BRANELOR.Cyrarex.DataModels
{
    /// <summary>
    /// A data model with a typed parent and an ordered list of parts.
    /// </summary>
    public class HierarchicalDataModel<TParent, TChild> : DataModelBase
        where TParent : DataModelBase
    {
        public HierarchicalDataModel()
        {
            Children = new ObservableCollection<TChild>();
        }

        public virtual TParent Parent
        {
            get { return GetParent() as TParent; }
        }

        public ObservableCollection<TChild> Children { get; private set; }

        protected override DataModelBase ParentDataModel
        {
            get { return Parent; }
        }
    }
}
