using System.Collections.ObjectModel;

namespace BRANELOR.Cyrarex.Util
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
    }
}
