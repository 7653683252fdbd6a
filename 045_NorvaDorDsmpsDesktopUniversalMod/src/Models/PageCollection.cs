using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Models
{
    /// <summary>
    /// The module's pages, in tab order; a rename of a page in the collection is reported through
    /// PageNamePropertyChanged.
    /// </summary>
    public class PageCollection : ObservableCollection<Page>
    {
        public event PropertyChangedEventHandler PageNamePropertyChanged;

        /// <summary>
        /// Whether a page is now named name.
        /// </summary>
        public bool Contains(string name)
        {
            return this.Any(p => p.Name == name);
        }

        /// <summary>
        /// Whether a page was named name before its last rename.
        /// </summary>
        public bool Contained(string name)
        {
            return GetByOldName(name) != null;
        }

        public Page GetByOldName(string name)
        {
            return this.FirstOrDefault(p => p.OldName == name);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Page page in e.OldItems)
                    page.PropertyChanged -= Page_PropertyChanged;
            if (e.NewItems != null)
                foreach (Page page in e.NewItems)
                    page.PropertyChanged += Page_PropertyChanged;
            base.OnCollectionChanged(e);
        }

        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Page.Name))
                PageNamePropertyChanged?.Invoke(sender, e);
        }
    }
}
