namespace BRANELOR.Cyrarex
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using BRANELOR.Cyrarex.DataModels.FileModels;

    /// <summary>
    /// A file or folder of the project in the file view.
    /// </summary>
    public class FileItemVM
    {
        public FileItemVM(string path)
        {
            DataModel = new UnManagedFileDM(path);
        }

        public UnManagedFileDM DataModel { get; private set; }

        public override string ToString()
        {
            return DataModel.Name;
        }
    }

    /// <summary>
    /// The files and folders of the open project.
    /// </summary>
    public class FileViewVM : ViewModelBase
    {
        private bool _isVisible = true;
        private FileItemVM _selectedItem;

        public FileViewVM()
        {
            Items = new ObservableCollection<FileItemVM>();
        }

        public ObservableCollection<FileItemVM> Items { get; private set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; SendPropertyChanged("IsVisible"); }
        }

        public FileItemVM SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; SendPropertyChanged("SelectedItem"); }
        }

        /// <summary>
        /// Lists the project's root folder again (nothing when no project is open).
        /// </summary>
        public void Refresh()
        {
            Items.Clear();
            SelectedItem = null;
            if (!ProjectManager.IsInitialized || !Directory.Exists(ProjectManager.RootFolder))
                return;
            foreach (var path in Directory.EnumerateFileSystemEntries(ProjectManager.RootFolder, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.OrdinalIgnoreCase))
                Items.Add(new FileItemVM(path));
        }
    }

    /// <summary>
    /// The help pane: the page it shows (relative to the help folder), whether it is shown and
    /// whether it is the pane in front.
    /// </summary>
    public class HelpViewVM : ViewModelBase
    {
        private string _url;
        private bool _isVisible;
        private bool _isSelected;

        public string URL
        {
            get { return _url; }
            set { _url = value; SendPropertyChanged("URL"); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; SendPropertyChanged("IsVisible"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; SendPropertyChanged("IsSelected"); }
        }
    }

    /// <summary>
    /// Find and replace in the active document: the text looked for, the replacement, and whether
    /// the pane offers replacing.
    /// </summary>
    public class FindAndReplaceVM : ViewModelBase
    {
        private string _searchPattern;
        private string _replacePattern;
        private bool _isReplaceMode;
        private bool _isVisible;

        public event EventHandler Activated;

        public string SearchPattern
        {
            get { return _searchPattern; }
            set { _searchPattern = value; SendPropertyChanged("SearchPattern"); }
        }

        public string ReplacePattern
        {
            get { return _replacePattern; }
            set { _replacePattern = value; SendPropertyChanged("ReplacePattern"); }
        }

        public bool IsReplaceMode
        {
            get { return _isReplaceMode; }
            set { _isReplaceMode = value; SendPropertyChanged("IsReplaceMode"); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; SendPropertyChanged("IsVisible"); }
        }

        /// <summary>
        /// Brings the pane to the front with the search text ready to type.
        /// </summary>
        public void Activate()
        {
            var handler = Activated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The documents open in the main window and the one in front.
    /// </summary>
    public class DocumentHost : ViewModelBase
    {
        private DocumentVM _activeDocument;

        public DocumentHost()
        {
            Documents = new ObservableCollection<DocumentVM>();
        }

        public ObservableCollection<DocumentVM> Documents { get; private set; }

        public DocumentVM ActiveDocument
        {
            get { return _activeDocument; }
            set { _activeDocument = value; SendPropertyChanged("ActiveDocument"); }
        }

        /// <summary>
        /// Opens the file (or brings it to the front when open): a keyword file in the keyword
        /// editor, any other file as text.
        /// </summary>
        public DocumentVM Open(string fileName)
        {
            string fullName = Path.GetFullPath(fileName);
            var document = Documents.FirstOrDefault(d => d.FileItem.FullName.Equals(fullName, StringComparison.OrdinalIgnoreCase));
            if (document == null)
            {
                document = FileTypesSupport.IsKeywordFile(fullName)
                    ? new KeywordFileEditor.KeywordFileVM(fullName)
                    : new TextEditorView.TextEditorVM(fullName);
                Documents.Add(document);
            }
            ActiveDocument = document;
            return document;
        }
    }
}
