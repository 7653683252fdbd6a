using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BRANELOR.Cyrarex.DataModels.FileModels;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// A document open in the main window: the file it shows.
    /// </summary>
    public interface IDocumentView
    {
        UnManagedFileDM FileItem { get; }

        void Save();
    }

    /// <summary>
    /// The documents open in the main window.
    /// </summary>
    public class DocumentHost
    {
        public DocumentHost()
        {
            Documents = new ObservableCollection<IDocumentView>();
        }

        public ObservableCollection<IDocumentView> Documents { get; private set; }

        public void RemoveDocument(IDocumentView document)
        {
            Documents.Remove(document);
        }

        /// <summary>
        /// Saves the open documents of those files that have unsaved changes; with askUser the
        /// user is asked first for each. False when the user cancelled.
        /// </summary>
        public bool SaveDirtyDocuments(IEnumerable<string> fileNames, bool askUser)
        {
            var files = new HashSet<string>(fileNames, System.StringComparer.OrdinalIgnoreCase);
            foreach (var document in Documents.Where(d => files.Contains(d.FileItem.FullName) && d.FileItem.IsDirty).ToList())
            {
                if (askUser)
                {
                    var result = MessageBox.Show(Application.Current.MainWindow,
                        string.Format("'{0}' has unsaved changes. Do you want to save it?", document.FileItem.Name),
                        "Cyrarex Wind", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
                    if (result == MessageBoxResult.Cancel)
                        return false;
                    if (result == MessageBoxResult.No)
                        continue;
                }
                document.Save();
            }
            return true;
        }
    }
}
